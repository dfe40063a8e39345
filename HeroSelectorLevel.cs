using UnityEngine;

/// <summary>
/// The hero-selector level's script, on its GameObject named "Script"; m_IsInTransition is set while
/// the level's 3D scene moves between heroes.
/// </summary>
public class HeroSelectorLevel : MonoBehaviour
{
	public bool m_IsInTransition;
}
