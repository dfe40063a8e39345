// Stand-in for Unity's Mesh: vertex positions and vertex colours only.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Color[] colors { get; set; } = new Color[0];
    }
}
