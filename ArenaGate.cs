using UnityEngine;

/// <summary>
/// A gate of an arena; mStayClosed keeps it shut once the arena behind it is cleared.
/// </summary>
public class ArenaGate : MonoBehaviour
{
	public bool mStayClosed;
}
