// Stand-in for Unity's AnimationState: one clip of an Animation, its time, speed and length.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        readonly AnimationClip m_Clip;
        internal bool m_Playing;

        internal AnimationState(AnimationClip a_Clip)
        {
            m_Clip = a_Clip;
        }

        public float speed { get; set; } = 1f;

        public float time { get; set; }

        public float length { get { return m_Clip.length; } }

        /// <summary>Moves the time on; the events crossed call their method; past an end the state stops.</summary>
        internal void Advance(float a_DeltaTime, GameObject a_Target)
        {
            float from = time, to = time + a_DeltaTime * speed;
            bool forward = speed >= 0f, ended = forward ? to >= length : to <= 0f;
            foreach (AnimationEvent e in m_Clip.events)
                if (forward ? e.time >= from && (e.time < to || ended && e.time <= length) : e.time <= from && (e.time > to || ended && e.time >= 0f))
                    a_Target.SendMessage(e.functionName, e.intParameter);
            if (ended)
                Stop();
            else
                time = to;
        }

        internal void Stop()
        {
            m_Playing = false;
            time = 0f;
        }
    }
}
