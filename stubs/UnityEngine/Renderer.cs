// Stand-in for Unity's Renderer: a component that draws nothing here. `material` is this renderer's
// own copy of its shared material, made on first access as Unity does, so changing it changes no
// other object.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material m_Material;

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    sharedMaterial = m_Material;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                sharedMaterial = value;
            }
        }
    }
}
