// Stand-in for UnityEngine.Debug (Unity engine): writes the game's log to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        // The context object is what the editor would highlight; here its name goes after the message.
        public static void Log(object message, Object context) { Log(WithContext(message, context)); }
        public static void LogWarning(object message, Object context) { LogWarning(WithContext(message, context)); }
        public static void LogError(object message, Object context) { LogError(WithContext(message, context)); }

        private static string WithContext(object message, Object context)
        {
            return context == null ? message + "" : message + " (" + context.name + ")";
        }

        // Lines are drawn only in the editor's scene view, which this stand-in has not got.
        public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { DrawLine(start, start + dir, Color.white); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { DrawLine(start, start + dir, color); }
    }
}
