using UnityEngine;
using BelmeZa;

/// <summary>
/// The pooled enemy: it knows the spawner it came from, and it is listed in
/// SkullWarriorUtil.SkullWarriors from the time it is taken from the pool until it is given back.
/// </summary>
public class SkullWarriorBase : BaseAttackableObject, IPoolObject
{
	public EnemySpawner Spawn
	{
		get;
		set;
	}

	public void OnUnpool()
	{
		// A copy taken back from the used list (onlyPool) is unpooled again without a pool in between.
		if (!SkullWarriorUtil.SkullWarriors.Contains(this))
		{
			SkullWarriorUtil.SkullWarriors.Add(this);
		}
	}

	public void OnPool()
	{
		SkullWarriorUtil.SkullWarriors.Remove(this);
	}
}
