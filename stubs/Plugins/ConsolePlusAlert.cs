// Stand-in for the ConsolePlus plug-in's alert: while error alerts are on, each error or exception
// logged raises an alert over the game (here, a line on the console).
using System;
using UnityEngine;

public static class ConsolePlusAlert
{
	public static void ActivateAlertError(bool a_Active)
	{
		Debug.messageLogged -= OnLog;
		if (a_Active)
			Debug.messageLogged += OnLog;
	}

	static void OnLog(LogType a_Type, string a_Message)
	{
		if (a_Type == LogType.Error || a_Type == LogType.Exception)
			Console.WriteLine("[ConsolePlus] alert: " + a_Message);
	}
}
