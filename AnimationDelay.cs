/*
 * Plays the attached animation once, delay seconds after Start.
 */
using UnityEngine;

public class AnimationDelay : MonoBehaviour {
	
	public float delay;
	
	void Start () {
		Invoke("PlayAnimation",delay);
	}
	
	void PlayAnimation(){
		animation.Play();
	}
}
