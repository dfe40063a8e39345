namespace BelmeZa
{
	/// <summary>
	/// Marks a manager class. The flag is kept as given (true on ApplicationManager).
	/// </summary>
	public class AllalorManagerAttribute : System.Attribute
	{
		public bool m_Value;

		public AllalorManagerAttribute()
		{
		}

		public AllalorManagerAttribute(bool a_Value)
		{
			m_Value = a_Value;
		}
	}
}
