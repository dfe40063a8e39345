/*
 * On enable, resets the material's _Color to white and records the time. After delay seconds, each
 * frame sets _Color from the gradient at the elapsed time past the delay divided by life.
 */
using UnityEngine;

public class MainColorOverTime : MonoBehaviour {
	
	public Gradient colorOverLife;
	public float life = 1.0f;
	public float delay;
	private float spawnTime;
	private Color initialColor;
	
	void OnEnable(){
		spawnTime = Time.time;
		renderer.material.SetColor("_Color", Color.white);
	}
	
	void Update () {
		if(Time.time-spawnTime > delay){
			// Example: with delay 0.5 and life 2, 1.5 s after enable the gradient is sampled at
			// 0.5.
			Color color = colorOverLife.Evaluate((Time.time-delay-spawnTime)/(life));
			renderer.material.SetColor("_Color",color);
		}
	}
}
