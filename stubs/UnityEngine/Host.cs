// Not Unity API: the small host API of the engine stand-in, for the start (example/) and the tests.
// It does the engine's part: sets the persistent data folder, loads the first level, runs frames, presses keys and
// resets the engine between tests.
using System;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The real time one frame takes.</summary>
        public static float FrameStep = 0.02f;

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentDataPath = value; }
        }

        /// <summary>The Android application the player runs as: AndroidJavaObject's package manager answers with these.</summary>
        public static string AndroidPackageName = "";
        public static string AndroidApplicationLabel = "";
        public static string AndroidVersionName = "";

        /// <summary>Forgets every object, asset, routine, level builder and the time.</summary>
        public static void Reset()
        {
            Engine.Reset();
            AndroidPackageName = AndroidApplicationLabel = AndroidVersionName = "";
        }

        /// <summary>A level's scene, as its scene file would build it: called when the level loads.</summary>
        public static void RegisterLevel(string a_Name, Action a_Builder)
        {
            Engine.s_LevelBuilders[a_Name] = a_Builder;
        }

        /// <summary>Loads the first level at once, as the player does at start.</summary>
        public static void StartLevel(string a_Name)
        {
            Engine.BuildLevel(a_Name);
        }

        public static void RunFrame()
        {
            Engine.RunFrame(FrameStep);
        }

        public static void RunFrames(int a_Count)
        {
            for (int i = 0; i < a_Count; i++)
                RunFrame();
        }

        /// <summary>Runs frames until that much scaled time has passed.</summary>
        public static void RunFor(float a_Seconds)
        {
            float end = Time.time + a_Seconds;
            while (Time.time < end)
                RunFrame();
        }

        /// <summary>Runs frames until the condition holds; false when it still fails after that many frames.</summary>
        public static bool RunUntil(Func<bool> a_Condition, int a_MaxFrames)
        {
            for (int i = 0; i < a_MaxFrames; i++)
            {
                if (a_Condition())
                    return true;
                RunFrame();
            }
            return a_Condition();
        }

        /// <summary>a_Other enters the trigger a_Trigger: OnTriggerEnter(Collider) on the trigger's scripts.</summary>
        public static void TriggerEnter(Collider a_Trigger, Collider a_Other)
        {
            a_Trigger.gameObject.SendMessage("OnTriggerEnter", a_Other);
        }

        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void PressKey(KeyCode a_Key)
        {
            Input.SetKeyDown(a_Key);
        }
    }
}
