using System;

/// <summary>
/// One UI definition: its name (as in the atlas and font folders, "HD"), the screen size its art
/// was exported for, and the range of screen sizes that use it.
/// </summary>
[Serializable]
public class NGUIRetinaInfo
{
	public string m_ResolutionName = "HD";
	public int m_SizeExportRef = 768;
	public int m_MinHeight = 0;
	public int m_MaxHeight = int.MaxValue;
}
