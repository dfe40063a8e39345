// Stand-in for Unity's Input: keyboard state the host drives. There is no real keyboard; the
// host API (same assembly) calls these internal hooks:
//   SetKeyDown(key) - a tap: GetKeyDown and GetKey are true until the next EndFrame, then the key
//                     is released and GetKeyUp is true for one frame;
//   EndFrame()      - called after each frame: moves the state on by one frame;
//   Reset()         - forgets every key (engine reset).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_DownThisFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_UpThisFrame = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return s_DownThisFrame.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_DownThisFrame.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_UpThisFrame.Contains(key);
        }

        internal static void SetKeyDown(KeyCode key)
        {
            s_DownThisFrame.Add(key);
        }

        internal static void EndFrame()
        {
            s_UpThisFrame.Clear();
            s_UpThisFrame.UnionWith(s_DownThisFrame);
            s_DownThisFrame.Clear();
        }

        internal static void Reset()
        {
            s_DownThisFrame.Clear();
            s_UpThisFrame.Clear();
        }
    }
}
