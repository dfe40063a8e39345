// Stand-in for NGUI's UIButton: on a click (the "OnClick" message UICamera sends) it calls the
// handlers wired in its onClick list. isEnabled is its collider's state, so a disabled button takes
// no touch.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get
		{
			Collider collider = GetComponent<Collider>();
			return collider != null && collider.enabled;
		}
		set
		{
			Collider collider = GetComponent<Collider>();
			if (collider != null)
				collider.enabled = value;
		}
	}

	void OnClick()
	{
		foreach (EventDelegate handler in onClick)
			handler.Execute();
	}
}
