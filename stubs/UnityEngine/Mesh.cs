// Stand-in for Unity's Mesh: vertex positions and vertex colours only. As in Unity the array
// properties hand out and take copies, and colours must match the vertex count (or be empty).
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Color[] m_Colors = new Color[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (m_Colors.Length != 0 && m_Colors.Length != m_Vertices.Length)
                {
                    m_Colors = new Color[0];
                }
            }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set
            {
                Color[] copy = value == null ? new Color[0] : (Color[])value.Clone();
                if (copy.Length != 0 && copy.Length != m_Vertices.Length)
                {
                    Debug.LogError("Mesh.colors is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                    return;
                }
                m_Colors = copy;
            }
        }
    }
}
