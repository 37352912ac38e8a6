/*
 * Extension methods that let any object log through Debuger, tagged by the value of its public
 * LOG_TAG field or, without one, by its type name. Every method is marked
 * Conditional("EnableLog"), so calls are dropped unless that symbol is defined. Only the Log
 * overloads also check Debuger.EnableLog at run time.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Custom.Log
{
    public static class DebugerExtension
    {
        [Conditional("EnableLog")]
        public static void Log(this object obj, string message)
        {
            if (Debuger.EnableLog)
                Debuger.Log(GetLogTag(obj), message);
        }

        [Conditional("EnableLog")]
        public static void Log(this object obj, string format, params object[] args)
        {
            if (Debuger.EnableLog)
            {
                // The message is formatted only after the run-time check passes.
                var message = String.Format(format, args);
                Debuger.Log(GetLogTag(obj), message);
            }
        }

        [Conditional("EnableLog")]
        public static void LogWarning(this object obj, string message)
        {
            Debuger.LogWarning(GetLogTag(obj), message);
        }

        [Conditional("EnableLog")]
        public static void LogWarning(this object obj, string format, params object[] args)
        {
            var message = String.Format(format, args);
            Debuger.LogWarning(GetLogTag(obj), message);
        }

        [Conditional("EnableLog")]
        public static void LogError(this object obj, string message)
        {
            Debuger.LogError(GetLogTag(obj), message);
        }

        [Conditional("EnableLog")]
        public static void LogError(this object obj, string format, params object[] args)
        {
            var message = String.Format(format, args);
            Debuger.LogError(GetLogTag(obj), message);
        }

        private static string GetLogTag(object obj)
        {
            // GetField without binding flags finds only public fields; the value must be a string,
            // or the cast throws.
            var field = obj.GetType().GetField("LOG_TAG");
            if (field != null)
                return (string)field.GetValue(obj);

            return obj.GetType().Name;
        }
    }
}
