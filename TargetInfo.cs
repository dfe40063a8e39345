using UnityEngine;

/// <summary>
/// The marker shown on the target of an attack command; Destroy removes it.
/// </summary>
public class TargetInfo : MonoBehaviour
{
	public void Destroy()
	{
		Destroy(gameObject);
	}
}
