// Stand-in for Unity's UnityEngine.Debug and its logger: prints to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        /// <summary>
        /// Fixed at true here; Unity gives false in a player built without the development option.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        /// <summary>
        /// Does nothing here; Unity clears the developer console of a development build.
        /// </summary>
        public static void ClearDeveloperConsole() { }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            Console.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public interface ILogger
    {
        void Log(LogType logType, object message);
        void Log(string tag, object message);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public void Log(LogType logType, object message) => Debug.Write(logType, message?.ToString() ?? "Null", Environment.StackTrace);
        public void Log(string tag, object message) => Log(LogType.Log, tag + ": " + message);
        public void LogException(Exception exception) => Debug.LogException(exception);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
