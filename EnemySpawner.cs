/*
 * Places enemies around a spawner. SpawnEnemy takes one from the pool by its RData name, puts it
 * at a random point in a flat circle around the spawner, links it back to the spawner, restarts a
 * child smoke effect, plays a sound and records the time. WaveEntry holds a count range per enemy
 * type and rolls how many remain.
 */
using UnityEngine;
using BelmeZa;

public static class EnemySpawnerUtil
{
	/// <summary>
	/// Links the spawner only when the object has a SkullWarriorBase; other objects are left
	/// unchanged.
	/// </summary>
	public static void SetSpawner(this GameObject aObject, EnemySpawner aSpawner)
	{
		SkullWarriorBase lSkullWarriorBase = aObject.GetComponent<SkullWarriorBase>();
		if(null != lSkullWarriorBase)
		{
			lSkullWarriorBase.Spawn = aSpawner;
		}
	}
	
	[System.Serializable]
	public class WaveEntry
	{
		public IntRange AmountRange;
		public RData    EnemyRData;
		
		public int AmountLeft
		{
			get;
			set;
		}
		
		public void ResetAmountLeft()
		{
			// Integer Random.Range excludes its upper bound, so the +1 makes Max inclusive; for
			// example, a range of 2-4 yields 2, 3 or 4.
			AmountLeft = Random.Range(AmountRange.Min, AmountRange.Max + 1);
		}
	}
}

public class EnemySpawner : MonoBehaviour 
{
	public bool         m_WireGizmo;
	public float        m_GizmoAlpha       = 0.95f;
	public Color        m_GizmoColor       = default(Color);
	public float        m_SpawnRadius      = 1.0f;
	[HideInInspector]
	public float        mLastSpawnTime;
	
	public void SpawnEnemy(RData aEnemy)
	{
		// The pool is keyed by the RData's name.
		GameObject lEnemyObject = PoolManager.Instance.GetObjectForType(aEnemy.name, false);
		lEnemyObject.SetSpawner(this);
		// Example: with radius 2 and a circle point of (0.5, -1), the offset is (0.5, 0, -1), so
		// enemies spawn at the spawner's height.
		Vector2 lSpawnCircle = Random.insideUnitCircle * m_SpawnRadius;
		lEnemyObject.transform.position = new Vector3(lSpawnCircle.x, 0, lSpawnCircle.y) + transform.position;
		// Rotate adds to the current rotation, so a reused pooled object gets a random yaw on top
		// of its previous one.
		lEnemyObject.transform.Rotate(0, Random.value * 360.0f, 0);
		
		// Needs a direct child named "SmokePoof". It is switched off and on again around the move
		// so that it restarts at the new enemy's position.
		Transform lSmokePoof = this.transform.FindChild("SmokePoof");
		lSmokePoof.gameObject.SetActive(false);
		lSmokePoof.transform.position = lEnemyObject.transform.position;
		lSmokePoof.gameObject.SetActive(true);

		MonoSingleton<CustomAudioManager>.Instance.PlaySFX("target");
		
		// Time.time of the latest spawn; public but hidden in the inspector.
		mLastSpawnTime = Time.time;
	}
	
	void OnDrawGizmos()
	{
		if(true == m_WireGizmo)
		{
			Gizmos.color = new Color(m_GizmoColor.r, m_GizmoColor.g, m_GizmoColor.b, 1.0f);
			Gizmos.DrawWireSphere(this.transform.position, m_SpawnRadius);
		}
		else
		{
			Gizmos.color = new Color(m_GizmoColor.r, m_GizmoColor.g, m_GizmoColor.b, m_GizmoAlpha);
			Gizmos.DrawSphere(this.transform.position, m_SpawnRadius);
		}
	}	
}
