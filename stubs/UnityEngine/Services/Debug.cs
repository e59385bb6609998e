// Stand-in for UnityEngine.Debug: messages go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(string.Format(format, args));
        /// <summary>
        /// Unity adds no such prefix to the text; it records the level separately.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
    }
}
