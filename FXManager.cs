using System.Collections;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Plays the effects: each is a pooled prefab that the FXEnumToRDataMapper asset names; the spider
/// effects are preloaded into the PoolManager at Start.
/// </summary>
public class FXManager : MonoSingleton<FXManager>
{
	public enum EHeroFX
	{
		NORMAL_HIT,
	}

	public enum ESpiderFX
	{
		PROTECTOR_FX,
	}

	public FXEnumToRDataMapper m_FXMapper;

	void Start()
	{
		foreach (SpiderFXData lData in m_FXMapper.m_SpiderFXData)
		{
			PoolManager.Instance.AddPrefabToPool(lData.m_RData, null, lData.m_PreloadCount);
		}
	}

	/// <summary>
	/// Takes the effect from the pool at aPosition, facing aDirection. With aAutoPool it goes back to
	/// the pool after aDuration seconds; otherwise the caller gives it back with AddToPool.
	/// </summary>
	public PlayingFX PlaySpiderFX(ESpiderFX aFX, Vector3 aPosition, Vector3 aDirection, float aDuration, bool aAutoPool)
	{
		GameObject lFX = PoolManager.Instance.GetObjectForType(m_FXMapper.GetSpiderFXRData(aFX).name, aPosition, Quaternion.LookRotation(aDirection));
		if (aAutoPool)
		{
			StartCoroutine(PoolAfter(lFX, aDuration));
		}
		return lFX.GetComponent<PlayingFX>();
	}

	public void AddToPool(GameObject aFX)
	{
		PoolManager.Instance.PoolObject(aFX);
	}

	private IEnumerator PoolAfter(GameObject aFX, float aDelay)
	{
		yield return new WaitForSeconds(aDelay);
		AddToPool(aFX);
	}
}
