/// <summary>
/// The game's analytics: the pages the player views, written to the log.
/// </summary>
public class AnalycticManager
{
	private static AnalycticManager m_Instance;

	public static AnalycticManager Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new AnalycticManager();
			return m_Instance;
		}
	}

	public void LogPageView(string a_Page)
	{
		Debug.Log("[Analytics] Page view: " + a_Page);
	}
}
