// Stand-in for Unity's Screen: the window size. No window here: the size is 1024x768 until
// Screen.SetResolution (Unity API; applied at once here) changes it. Host hook: internal Reset().
namespace UnityEngine
{
    public static class Screen
    {
        private const int DefaultWidth = 1024;
        private const int DefaultHeight = 768;

        public static int width { get; private set; } = DefaultWidth;

        public static int height { get; private set; } = DefaultHeight;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
        }
    }
}
