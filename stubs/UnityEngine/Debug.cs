// Stand-in for the Unity engine: UnityEngine.Debug, logging to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        /// <summary>
        /// Unlike Unity, which logs a warning or error type, this stub only adds a text prefix.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
