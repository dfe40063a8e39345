/*
 * Scrolls this renderer's main texture offset by Time.time times axisSpeed every frame.
 */
using UnityEngine;

public class AnimateMaterialOffset : MonoBehaviour {
	
	public Vector2 axisSpeed;
	
	void Start () {
		
	}
	
	void Update () {
		renderer.material.SetTextureOffset("_MainTex", Time.time*axisSpeed);
	}
}
