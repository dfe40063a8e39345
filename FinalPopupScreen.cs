using UnityEngine;

/// <summary>
/// The completion popup: opened without init values, it shows the title and description keys that
/// HeroSelector2 sets on ApplicationManager, through LocalizationManager.
/// </summary>
public class FinalPopupScreen : PopupScreen
{
	public UILabel m_TitleLabel;

	private bool m_HasInfos;

	public override void InitInfos(object a_Infos)
	{
		m_HasInfos = true;
		base.InitInfos(a_Infos);
	}

	private void Start()
	{
		if (!m_HasInfos)
		{
			m_TitleLabel.text = LocalizationManager.Instance.GetString(ApplicationManager.Instance.m_FinalPopupTitle);
			m_TextLabel.text = LocalizationManager.Instance.GetString(ApplicationManager.Instance.m_FinalPopupDescription);
		}
	}
}
