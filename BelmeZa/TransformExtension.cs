using UnityEngine;

namespace BelmeZa
{
	public static class TransformExtension
	{
		/// <summary>
		/// Puts the transform under a_Parent with its local position, rotation and scale kept, so it
		/// sits where it sat relative to its old parent.
		/// </summary>
		public static void SetParentKeepLocalInfo(this Transform a_Transform, Transform a_Parent)
		{
			Vector3 lPosition = a_Transform.localPosition;
			Quaternion lRotation = a_Transform.localRotation;
			Vector3 lScale = a_Transform.localScale;
			a_Transform.parent = a_Parent;
			a_Transform.localPosition = lPosition;
			a_Transform.localRotation = lRotation;
			a_Transform.localScale = lScale;
		}
	}
}
