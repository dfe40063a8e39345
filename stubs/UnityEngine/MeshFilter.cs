// Stand-in for Unity's MeshFilter: the mesh an object draws. `mesh` is this filter's own copy of
// its shared mesh, made on first access as Unity does, so pooled copies of a prefab change their
// own vertex colours only.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh m_Mesh;

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    if (sharedMesh != null)
                    {
                        m_Mesh.vertices = sharedMesh.vertices;
                        m_Mesh.colors = sharedMesh.colors;
                    }
                    sharedMesh = m_Mesh;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                sharedMesh = value;
            }
        }
    }
}
