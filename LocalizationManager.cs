using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, read once from the table Resources/Localization/Strings.txt (one
/// "key=text" a line). A key the table lacks gives the key itself.
/// </summary>
public class LocalizationManager
{
	public const string TABLE_PATH = "Localization/Strings";

	private static LocalizationManager m_Instance;
	private Dictionary<string, string> m_Strings = new Dictionary<string, string>();

	public static LocalizationManager Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new LocalizationManager();
			return m_Instance;
		}
	}

	private LocalizationManager()
	{
		TextAsset lTable = Resources.Load(TABLE_PATH, typeof(TextAsset)) as TextAsset;
		foreach (string lLine in lTable.text.Split('\n'))
		{
			int lSeparator = lLine.IndexOf('=');
			if (lSeparator > 0)
				m_Strings[lLine.Substring(0, lSeparator).Trim()] = lLine.Substring(lSeparator + 1).Trim();
		}
	}

	public string GetString(string a_Key)
	{
		string lText;
		return m_Strings.TryGetValue(a_Key, out lText) ? lText : a_Key;
	}
}
