// Stand-in for Unity's Material: shader properties by name. Nothing renders; the values are kept
// in dictionaries so they can be read back (GetColor, GetTextureOffset). An unset colour reads as
// clear (0,0,0,0), an unset offset as (0,0).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        // A copy of source's properties, as Unity's Material(Material) does.
        public Material(Material source)
        {
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color color;
            return m_Colors.TryGetValue(propertyName, out color) ? color : default(Color);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_TextureOffsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return m_TextureOffsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }
    }
}
