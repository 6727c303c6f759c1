// Stand-in for the Unity engine: Debug, the logger and UnityException (each log is one line on Console.Out).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        ILogHandler logHandler { get; set; }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }
        public ILogHandler logHandler { get; set; }
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            return logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType;
        }
        public void Log(object message) { Write(LogType.Log, message, null); }
        public void Log(LogType logType, object message) { Write(logType, message, null); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { Write(logType, string.Format(format, args), context); }
        public void LogException(Exception exception, Object context) { if (logEnabled) Debug.Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
        internal void Write(LogType t, object message, Object context)
        {
            // Both the context and the logHandler are ignored in this stub, and every allowed
            // message goes straight to Debug.Emit; in Unity, Logger passes each message and its
            // context to its logHandler, so replacing logHandler redirects the output.
            if (IsLogTypeAllowed(t)) Debug.Emit(t, message == null ? "Null" : message.ToString(), "");
        }
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger(null);
        public static ILogger unityLogger { get { return s_Logger; } }
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in non-development player
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        internal static void Emit(LogType type, string message, string stack)
        {
            string prefix = type == LogType.Warning ? "[Warning] " : type == LogType.Error ? "[Error] " : type == LogType.Exception ? "[Exception] " : type == LogType.Assert ? "[Error] " : "";
            Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stack ?? "", type);
        }

        public static void Log(object message) { s_Logger.Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { s_Logger.Write(LogType.Log, message, context); }
        public static void LogWarning(object message) { s_Logger.Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { s_Logger.Write(LogType.Warning, message, context); }
        public static void LogError(object message) { s_Logger.Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { s_Logger.Write(LogType.Error, message, context); }
        public static void LogException(Exception exception) { s_Logger.LogException(exception, null); }
        public static void LogException(Exception exception, Object context) { s_Logger.LogException(exception, context); }
        public static void LogAssertion(object message) { s_Logger.Write(LogType.Assert, message, null); }
        public static void LogFormat(string format, params object[] args) { s_Logger.Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { s_Logger.Write(LogType.Log, string.Format(format, args), context); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.Write(LogType.Error, string.Format(format, args), null); }
        public static void Assert(bool condition) { if (!condition) s_Logger.Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) s_Logger.Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, string message) { if (!condition) s_Logger.Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) s_Logger.Write(LogType.Assert, message, context); }
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, unlike Unity, which shows the lines in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        /// <summary>
        /// Break and ClearDeveloperConsole do nothing here, while in Unity Break pauses the editor.
        /// </summary>
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}
