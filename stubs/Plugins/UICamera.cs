// Stand-in for NGUI's UICamera: the component on a UI camera that hands touches to the widgets it
// draws. AllowInputs is the game's own patch of NGUI: false, the camera's UI takes no input.
// Click is the stand-in for a touch: the widget's UICamera is the nearest one among its parents.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public bool AllowInputs { get; set; } = true;

	/// <summary>
	/// Not NGUI API: the host's touch on a widget. The widget needs an enabled Collider, as NGUI's
	/// raycast does; its UICamera must be enabled, allow input and sit on an enabled Camera. Then the
	/// widget's scripts get "OnClick", as NGUI sends it. False when the touch reaches nothing.
	/// </summary>
	public static bool Click(GameObject a_Widget)
	{
		if (!a_Widget.activeInHierarchy)
			return false;
		Collider collider = a_Widget.GetComponent<Collider>();
		UICamera uiCamera = a_Widget.GetComponentInParent<UICamera>();
		if (collider == null || !collider.enabled || uiCamera == null || !uiCamera.isActiveAndEnabled || !uiCamera.AllowInputs)
			return false;
		Camera camera = uiCamera.GetComponent<Camera>();
		if (camera == null || !camera.enabled)
			return false;
		a_Widget.SendMessage("OnClick");
		return true;
	}
}
