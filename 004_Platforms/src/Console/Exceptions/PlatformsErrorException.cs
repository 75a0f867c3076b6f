/*
 * Exception type that ConsoleLogger.RunException builds, reports to its exceptionReceived
 * subscribers and then throws for library errors; the protected constructor lets runtime
 * serialization rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace Platforms.Console.Exceptions
{
    [Serializable]
    public class PlatformsErrorException : Exception
    {
        public PlatformsErrorException() { }
        public PlatformsErrorException(string message) : base(message) { }
        public PlatformsErrorException(string message, Exception inner) : base(message, inner) { }
        protected PlatformsErrorException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }
}
