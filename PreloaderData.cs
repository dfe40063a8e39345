using BelmeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class containing all data to load.
/// </summary>
public class PreloaderData : MonoBehaviour
{
	/// <summary>
	/// The data that must be loaded before we start going to a level.
	/// </summary>
	public List<RData> m_DataToLoad = new List<RData>();
	
	/// <summary>
	/// Default constructor.
	/// </summary>
	public PreloaderData()
	{
		
	}
	
	/// <summary>
	/// Used to get the RData to be loaded.
	/// </summary>
	/// <returns>The RData to be loaded.</returns>
	public virtual List<RData> GetRDataToLoad()
	{
		// Returns the live list, not a copy, so callers that change it change what gets loaded.
		return m_DataToLoad;
	}
	
	/// <summary>
	/// Precalculate anything to be loaded, while the RData is being loaded.
	/// </summary>
	/// <returns>IEnumerator of the preload.</returns>
	public virtual IEnumerator PreLoad()
	{
		// Base version does no work; subclasses override it to compute things while the RData
		// loads.
		yield break;
	}
	
	/// <summary>
	/// What to unload from previous level.
	/// </summary>
	/// <returns>IEnumerator of the unload.</returns>
	public virtual IEnumerator UnLoad()
	{
		// Base version unloads nothing from the previous level.
		yield break;
	}
}
