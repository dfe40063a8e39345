/*
 * In the editor, draws a sphere of m_Radius at this object's position. It is a fully opaque wire
 * sphere when m_WireGizmo is set, otherwise a solid sphere with m_GizmoAlpha as its alpha.
 */
using UnityEngine;

public class EditorGuizmo : MonoBehaviour
{
	public bool          m_WireGizmo;
	public float         m_GizmoAlpha   = 0.95f;
	/// <summary>
	/// Only the RGB of this colour is used; the alpha is always replaced when drawing.
	/// </summary>
	public Color         m_GizmoColor   = default(Color);
	public float         m_Radius       = 1.0f;

	void OnDrawGizmos()
	{
		if(true == m_WireGizmo)
		{
			Gizmos.color = new Color(m_GizmoColor.r, m_GizmoColor.g, m_GizmoColor.b, 1.0f);
			Gizmos.DrawWireSphere(this.transform.position, m_Radius);
		}
		else
		{
			Gizmos.color = new Color(m_GizmoColor.r, m_GizmoColor.g, m_GizmoColor.b, m_GizmoAlpha);
			Gizmos.DrawSphere(this.transform.position, m_Radius);
		}
	}
}
