using BelmeZa;

/// <summary>
/// One spider (enemy) effect of the FXEnumToRDataMapper: its prefab and how many copies to preload.
/// </summary>
[System.Serializable]
public class SpiderFXData
{
	public RData m_RData;
	public FXManager.ESpiderFX m_SpiderFX;
	public int m_PreloadCount = 2;
}
