// Stand-in for Unity's Application: always playing, not a web player; persistentDataPath is a folder
// the host sets; LoadLevelAsync loads a level on a later frame (see Engine's levels).
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static string persistentDataPath { get; internal set; } = "";
        public static string loadedLevelName { get; internal set; } = "";

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.RequestLevel(levelName);
        }
    }
}
