/*
 * Sends library messages to Unity's logger with a prefix for each severity, and turns fatal
 * conditions into thrown exceptions. RunException and RunInputException build the exception, pass
 * it to any exceptionReceived subscribers first, and then throw it, so subscribers see it before
 * the caller's stack unwinds.
 */
using UnityEngine;
using Platforms.Console.Exceptions;
using System;

namespace Platforms.Console.Logger
{
    public static class ConsoleLogger
    {
        public static void Log(object message)
        {
            // The message is joined with string +, so a null message logs only the prefix.
            Debug.unityLogger.Log(LogType.Log, "[Unity Input Platforms] " + message);
        }

        public static void LogWarning(object message)
        {
            Debug.unityLogger.Log(LogType.Warning, "[Unity Input Platforms, WARNING] " + message);
        }

        public static void LogError(object message)
        {
            Debug.unityLogger.Log(LogType.Error, "[Unity Input Platforms, ERROR] " + message);
        }

        /// <summary>
        /// Runs an unity exception logger.
        /// </summary>
        public static void RunException(object message)
        {
            PlatformsErrorException ex = new PlatformsErrorException("[Unity Input Platforms, EXCEPTION ERROR] " + message + "\n\n----- See line that failed below -----\n");
            // The null-conditional call skips notification when nothing has subscribed; if a
            // subscriber throws, its exception escapes in place of this one.
            exceptionReceived?.Invoke(ex);
            throw ex;
        }

        /// <summary>
        /// Runs an unity exception logger.
        /// </summary>
        public static void RunInputException(object message)
        {
            PlatformsErrorInputException ex = new PlatformsErrorInputException("[Unity Input Platforms, EXCEPTION ERROR] " + message + "\n\n----- See line that failed below -----\n");
            exceptionReceived?.Invoke(ex);
            throw ex;
        }

        public delegate void PFExceptionReceived(Exception ex);
        public static event PFExceptionReceived exceptionReceived;
    }
}
