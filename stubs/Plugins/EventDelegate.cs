// Stand-in for NGUI's EventDelegate: a handler wired in the inspector, the method of that name on the
// target script, called with no argument.
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	/// <summary>Calls the method (of any access, declared on the target's class or a base class).</summary>
	public void Execute()
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method != null)
			{
				((Action)Delegate.CreateDelegate(typeof(Action), target, method))();
				return;
			}
		}
		Debug.LogError("EventDelegate: no method " + methodName + "() on " + target.GetType().Name);
	}
}
