// Stand-in for Unity's legacy Animation component: it plays the clips it lists (Play() the default
// one, as enabling it does with playAutomatically), one at a time, on the engine's frames in scaled
// time. A state runs from its time at its speed until it passes either end of its clip, then stops
// and rewinds; the clip events it crosses call their method, with their int, on the GameObject's
// scripts. Nothing is moved on screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        static readonly List<Animation> s_Playing = new List<Animation>();

        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        Dictionary<string, AnimationState> m_States;
        public bool playAutomatically;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip clip in m_Animations)
                        if (clip != null)
                            m_States[clip.name] = new AnimationState(clip);
                    if (m_Animation != null && !m_States.ContainsKey(m_Animation.name))
                        m_States[m_Animation.name] = new AnimationState(m_Animation);
                }
                return m_States;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return States.TryGetValue(name, out state) ? state : null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in States.Values)
                    if (state.m_Playing)
                        return true;
                return false;
            }
        }

        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        void OnEnable()
        {
            if (playAutomatically)
                Play();
        }

        /// <summary>Plays the clip from the state's time and speed and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            foreach (AnimationState other in States.Values)
                if (other != state)
                    other.Stop();
            state.m_Playing = true;
            if (!s_Playing.Contains(this))
                s_Playing.Add(this);
            return true;
        }

        /// <summary>The engine's frame: every playing state of an active Animation moves on.</summary>
        internal static void Sample(float a_DeltaTime)
        {
            foreach (Animation animation in s_Playing.ToArray())
            {
                if (animation.m_Destroyed || !animation.isPlaying)
                    s_Playing.Remove(animation);
                else if (animation.isActiveAndEnabled)
                    foreach (AnimationState state in new List<AnimationState>(animation.States.Values))
                        if (state.m_Playing)
                            state.Advance(a_DeltaTime, animation.gameObject);
            }
        }
    }
}
