/*
 * After delay seconds, keeps each vertex's existing RGB every frame and sets its alpha from the
 * gradient at the elapsed time past the delay divided by life.
 */
using UnityEngine;

public class VertexColorOverTime : MonoBehaviour 
{
	public Gradient colorOverLife;
	public float life = 1.0f;
	public float delay;
	private float spawnTime;

	void OnEnable(){
		spawnTime = Time.time;
	}

	void Update () {
		if(Time.time-spawnTime > delay){
			// MeshFilter.mesh gives this object its own mesh instance, so other users of the
			// shared mesh are not changed.
			Mesh mesh = GetComponent<MeshFilter>().mesh;
			Vector3[] vertices  = mesh.vertices;
			Color[] colors      = new Color[vertices.Length];
			Color color = colorOverLife.Evaluate((Time.time-delay-spawnTime)/(life));
		
			for(int i = 0; i < vertices.Length; i++)
			{
				// The mesh must already have one colour per vertex, since its RGB is read by the
				// same index.
				colors[i] = new Vector4(mesh.colors[i].r,mesh.colors[i].g,mesh.colors[i].b, color.a);
			}
		
			mesh.colors = colors;
		}
	}
}
