/*
 * Yes/no popup that reports the user's answer through a bool callback, then hides itself.
 */
using System;
using UnityEngine;

public class ConfirmationPopup : PopupScreen
{
	private Action<bool> m_Callback;

	public override void InitInfos(object a_Infos)
	{
		// Expects {Action<bool>, string}; only the string reaches PopupScreen for the label.
		object[] l_Objects = (object[])a_Infos;
		m_Callback = (Action<bool>)l_Objects[0];
		base.InitInfos(l_Objects[1]);
	}

	protected override void OnDestroy()
	{
		m_Callback = null;
		base.OnDestroy();
	}

	private void OnClickYes()
	{
		m_Callback.Invoke(true);
		OnClickClose();
	}

	private void OnClickNo()
	{
		m_Callback.Invoke(false);
		OnClickClose();
	}
}
