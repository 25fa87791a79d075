// Stands in for the engine's log (Debug); quiet by default, errors go to stderr.
using System;

namespace UnityEngine
{
    /// <summary>The log. Log and LogFormat print only when UNITY_LOG is set; errors always go to stderr.</summary>
    public static class Debug
    {
        private static readonly bool Verbose = Environment.GetEnvironmentVariable("UNITY_LOG") != null;

        /// <summary>Logs a message.</summary>
        public static void Log(object message)
        {
            if (Verbose)
            {
                Console.Error.WriteLine(message);
            }
        }

        /// <summary>Logs a formatted message.</summary>
        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        /// <summary>Logs an error to stderr.</summary>
        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>Logs an error to stderr.</summary>
        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>Logs an exception to stderr.</summary>
        public static void LogException(Exception exception)
        {
            LogError(exception);
        }
    }
}
