using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The live enemies (the skull warriors out of the pool) and the arena gates that wait on them.
/// </summary>
public static class EnemyManager
{
	internal static readonly List<GameObject> mGates = new List<GameObject>();

	public static int EnemyCount()
	{
		return SkullWarriorUtil.SkullWarriors.Count;
	}

	public static void RegisterGate(GameObject aGate)
	{
		mGates.Add(aGate);
	}

	public static void UnRegisterGate(GameObject aGate)
	{
		mGates.Remove(aGate);
	}
}
