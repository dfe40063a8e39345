// Stand-in for Unity's Debug: the log goes to the console (Console.Out, errors too), one line per
// message prefixed by its level: "[Log] ", "[Warning] ", "[Error] ", "[Exception] ".
// Host API addition (not Unity's): the static event `messageLogged` is raised with each message's
// LogType and text, so tests can capture the log. Draw* and Break do nothing (no renderer, no editor).
using System;

namespace UnityEngine
{
    // Unity's log levels, in Unity's order.
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        // Host API addition: raised for every message, after it is written to the console.
        public static event Action<LogType, string> messageLogged;

        public static bool developerConsoleVisible { get; set; }

        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(System.Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }

        // Pauses the editor in Unity; no editor here.
        public static void Break()
        {
        }

        // Breaks into a native debugger in Unity; nothing here.
        public static void DebugBreak()
        {
        }

        public static void ClearDeveloperConsole()
        {
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[" + type + "] " + text);
            Action<LogType, string> handler = messageLogged;
            if (handler != null)
            {
                handler(type, text);
            }
        }
    }
}
