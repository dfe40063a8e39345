// Stand-in for Unity's AudioClip: a sound asset, kept as its name and its length in seconds (no
// samples); a blank placeholder is a clip with only a length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
#pragma warning disable 649 // set by the asset reader
        [SerializeField]
        float m_Length;
#pragma warning restore 649

        public float length { get { return m_Length; } }
    }
}
