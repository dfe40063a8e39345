// Stand-in for Unity's Time: the host's frames move it by a fixed step (Host.FrameStep seconds of
// real time, scaled by timeScale for time and deltaTime).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float a_Step)
        {
            frameCount++;
            unscaledDeltaTime = a_Step;
            realtimeSinceStartup += a_Step;
            deltaTime = a_Step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
