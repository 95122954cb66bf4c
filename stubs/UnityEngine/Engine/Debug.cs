// Stand-in for the Unity engine: Debug writes to the console (errors and warnings to stderr) and hands each message to
// Application.logMessageReceivedThreaded; Gizmos draw nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// This is always true here. Unity returns false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message)
        {
            if (type == LogType.Log) Console.Out.WriteLine(message);
            else Console.Error.WriteLine("[" + type + "] " + message);
            if (message is Exception exception) Application.OnLogMessage(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", type);
            else Application.OnLogMessage(message?.ToString(), "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
