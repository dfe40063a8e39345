using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI definitions the game ships (asset "RetinaConfig" beside the RData config): the reference
/// one and the others, and whether the screen size is its height (landscape) or its width.
/// </summary>
public class NGUIRetinaSettings : ScriptableObject
{
	public NGUIRetinaInfo m_ResolutionRef = new NGUIRetinaInfo();
	public List<NGUIRetinaInfo> m_Resolutions = new List<NGUIRetinaInfo>();
	public bool m_LanscapeOrientation = true;
}
