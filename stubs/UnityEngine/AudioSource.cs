// Stand-in for Unity's AudioSource: plays its clip without sound. A source is playing from Play (or
// PlayDelayed, its delay included) until the clip's length has passed as frames go by, or until
// Stop; a looping one until Stop. Audio runs on unscaled time: timeScale does not slow it down.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        bool m_Playing;
        float m_StartTime;

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.realtimeSinceStartup - m_StartTime < clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            m_Playing = true;
            m_StartTime = Time.realtimeSinceStartup + delay;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
