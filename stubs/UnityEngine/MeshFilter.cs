// Stand-in for Unity's MeshFilter: the mesh an object draws. No mesh data is loaded: each filter
// starts with its own blank mesh, so pooled copies of a prefab change their own vertex colours only.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
    }
}
