// Stand-in for Unity's Input: keyboard state the host drives. There is no real keyboard; the
// host API (same assembly) calls these internal hooks:
//   SetKeyDown(key) - a tap: GetKeyDown is true until the next EndFrame;
//   EndFrame()      - called after each frame: the keys pressed are released;
//   Reset()         - forgets every key (engine reset).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_DownThisFrame = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return s_DownThisFrame.Contains(key);
        }

        internal static void SetKeyDown(KeyCode key)
        {
            s_DownThisFrame.Add(key);
        }

        internal static void EndFrame()
        {
            s_DownThisFrame.Clear();
        }

        internal static void Reset()
        {
            s_DownThisFrame.Clear();
        }
    }
}
