// Stand-in for the Messenger plug-in: a static event bus. Listeners are System.Action handlers
// kept by event name; Broadcast calls those of that name; removing a handler that was never added
// does nothing.
using System;
using System.Collections.Generic;

public static class Messenger
{
	static readonly Dictionary<string, Action> s_EventTable = new Dictionary<string, Action>();

	public static void AddListener(string eventType, Action handler)
	{
		Action listeners;
		s_EventTable.TryGetValue(eventType, out listeners);
		s_EventTable[eventType] = listeners + handler;
	}

	public static void RemoveListener(string eventType, Action handler)
	{
		Action listeners;
		if (s_EventTable.TryGetValue(eventType, out listeners))
			s_EventTable[eventType] = listeners - handler;
	}

	public static void Broadcast(string eventType)
	{
		Action listeners;
		if (s_EventTable.TryGetValue(eventType, out listeners) && listeners != null)
			listeners();
	}
}
