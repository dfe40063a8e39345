// Stand-in for Unity's AnimationClip: an asset file, {"type": "AnimationClip", "m_Length": 0.5,
// "m_Events": [{"time": 0.2, "functionName": "Method", "intParameter": 1}]}, with its length and
// its events; it moves nothing.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];

        public float length { get { return m_Length; } }

        internal AnimationEvent[] events { get { return m_Events; } }
    }
}
