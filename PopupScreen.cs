/*
 * Base popup: InitInfos expects a string for the label, and closing hides the screen through
 * ScreenManager.
 */
using UnityEngine;
using BelmeZa;

public class PopupScreen : UIScreen
{
	public UILabel m_TextLabel;

	public override void InitInfos(object a_Infos)
	{
		m_TextLabel.text = (string)a_Infos;
		base.InitInfos(a_Infos);
	}

	protected void OnClickClose()
	{
		ScreenManager.Instance.HideScreen(this);
	}
}
