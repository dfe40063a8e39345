using UnityEngine;

/// <summary>
/// The component on an effect's prefab: FXManager hands it out while the effect plays and takes its
/// GameObject back to the pool.
/// </summary>
public class PlayingFX : MonoBehaviour
{
}
