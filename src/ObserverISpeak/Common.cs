/*
 * Static logging and assertion helpers that forward to Unity's Debug log. Every method is marked
 * Conditional, so calls to them, including evaluation of their arguments, are removed when the
 * calling code is compiled without the DEBUG or ASSERT symbol.
 */
using Logger = UnityEngine.Debug;
using UnityEngine;
using System.Diagnostics;

namespace ObserverISpeak
{
    // Customized logger
    public class Common
    {
        [Conditional("DEBUG")]
        public static void Log(object message)
        {
            Logger.Log(message);
        }

        [Conditional("DEBUG")]
        public static void Log(string format, params object[] args)
        {
            // Formats with string.Format, so a format string whose placeholders exceed the given
            // arguments throws FormatException.
            Logger.Log(string.Format(format, args));
        }

        [Conditional("DEBUG")]
        public static void LogWarning(object message, Object context)
        {
            Logger.LogWarning(message, context);
        }

        [Conditional("DEBUG")]
        public static void LogWarning(Object context, string format, params object[] args)
        {
            Logger.LogWarning(string.Format(format, args), context);
        }

        /// <summary>
        /// Logs only when condition is false, so it reads as a check that should hold rather than a
        /// trigger.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Warning(bool condition, object message)
        {
            if (!condition)
            {
                Logger.LogWarning(message);
            }
        }

        [Conditional("DEBUG")]
        public static void Warning(bool condition, object message, Object context)
        {
            if (!condition)
            {
                Logger.LogWarning(message, context);
            }
        }

        [Conditional("DEBUG")]
        public static void Warning(bool condition, Object context, string format, params object[] args)
        {
            if (!condition)
            {
                Logger.LogWarning(string.Format(format, args), context);
            }
        }

        /// <summary>
        /// Throws a UnityException when the condition is false; with ASSERT undefined the check
        /// disappears and execution simply continues.
        /// </summary>
        [Conditional("ASSERT")]
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                throw new UnityException();
            }
        }

        [Conditional("ASSERT")]
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new UnityException(message);
            }
        }

        [Conditional("ASSERT")]
        public static void Assert(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                throw new UnityException(string.Format(format, args));
            }
        }
    }
}
