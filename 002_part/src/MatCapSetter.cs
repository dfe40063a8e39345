using UnityEngine;

/// <summary>
/// Marks a dressed hero for the matcap shading of its parts.
/// </summary>
public class MatCapSetter : MonoBehaviour
{
}
