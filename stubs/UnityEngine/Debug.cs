// Stand-in for UnityEngine.Debug: logs to the console (errors to standard error) and counts errors.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Errors and exceptions logged since the last reset, for the host and tests to read.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Always true here, while in Unity it is false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static event Action<string, string, LogType> LogMessageReceived;

        internal static void ClearErrors() { Errors.Clear(); }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                Errors.Add(text);
                Console.Error.WriteLine(type + ": " + text);
            }
            else
            {
                Console.WriteLine(type == LogType.Warning ? "Warning: " + text : text);
            }
            LogMessageReceived?.Invoke(text, "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// Context arguments are ignored here, while Unity uses them to link the console entry to
        /// that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// DrawLine and Break do nothing here, while in Unity they draw in the Scene view and pause
        /// the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void Break() { }
    }
}
