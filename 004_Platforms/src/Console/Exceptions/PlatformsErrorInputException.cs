/*
 * Exception type that ConsoleLogger.RunInputException builds, reports to its exceptionReceived
 * subscribers and then throws for input-manager errors.
 */
using System;
using System.Runtime.Serialization;

namespace Platforms.Console.Exceptions
{
    [Serializable]
    public class PlatformsErrorInputException : Exception
    {
        /// <summary>
        /// The parameterless constructor gives a fixed default message instead of the base class
        /// one.
        /// </summary>
        public PlatformsErrorInputException() : base("There is an error with the input manager.") { }
        public PlatformsErrorInputException(string message) : base(message) { }
        public PlatformsErrorInputException(string message, Exception inner) : base(message, inner) { }
        protected PlatformsErrorInputException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }
}
