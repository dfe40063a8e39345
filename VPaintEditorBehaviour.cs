/*
 * Hides its GameObject from the Hierarchy whenever enabled, edit mode included.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VPaintEditorBehaviour : MonoBehaviour
{
	public void OnEnable()
	{
		gameObject.hideFlags = HideFlags.HideInHierarchy;
	}
}
