// Stand-in for UnityEngine (CoreModule): Debug, ILogger/ILogHandler/Logger, LogType.
// Messages print to standard output, one WriteLine each: logs as they are, warnings prefixed
// "Warning: ", errors and failed asserts "Error: ", exceptions "Exception: " (their stack trace
// goes to standard error).
using System;
using System.Globalization;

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
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    // Writes to the console; the host and tests read these lines.
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        static readonly object s_Lock = new object();

        static string Prefix(LogType t) => t switch
        {
            LogType.Warning => "Warning: ",
            LogType.Error => "Error: ",
            LogType.Assert => "Error: ",
            LogType.Exception => "Exception: ",
            _ => ""
        };

        /// <summary>
        /// The context argument is ignored, and no stack trace is added to the message. Unity
        /// passes context to the editor console to highlight the object. A format with placeholders
        /// but no arguments prints here as written, while Unity always runs string.Format on it,
        /// which throws FormatException for such a format.
        /// </summary>
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            lock (s_Lock) Console.Out.WriteLine(Prefix(logType) + text);
        }

        public void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            lock (s_Lock)
            {
                Console.Out.WriteLine("Exception: " + exception.GetType().FullName + ": " + exception.Message);
                Console.Error.WriteLine(exception.ToString());
            }
        }
    }

    public class Logger : ILogger
    {
        const string kNoTagFormat = "{0}";
        const string kTagFormat = "{0}: {1}";

        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType != LogType.Exception) return logType <= filterLogType;
            return false;
        }

        static string GetString(object message)
        {
            if (message == null) return "Null";
            if (message is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return message.ToString();
        }

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, kNoTagFormat, GetString(message));
        }
        public void Log(LogType logType, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, kNoTagFormat, GetString(message));
        }
        public void Log(LogType logType, string tag, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, kTagFormat, tag, GetString(message));
        }
        public void Log(LogType logType, string tag, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, kTagFormat, tag, GetString(message));
        }
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag, message);
        public void Log(string tag, object message, Object context) => Log(LogType.Log, tag, message, context);
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag, message);
        public void LogWarning(string tag, object message, Object context) => Log(LogType.Warning, tag, message, context);
        public void LogError(string tag, object message) => Log(LogType.Error, tag, message);
        public void LogError(string tag, object message, Object context) => Log(LogType.Error, tag, message, context);

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args);
        }
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args);
        }
        public void LogException(Exception exception)
        {
            if (logEnabled) logHandler.LogException(exception, null);
        }
        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }
    }

    public static class Debug
    {
        static readonly ILogger s_Logger = new Logger(new ConsoleLogHandler());

        public static ILogger unityLogger => s_Logger;
        /// <summary>
        /// This is fixed at true. Unity returns true only in the editor or in a development build.
        /// </summary>
        public static bool isDebugBuild => true;
        /// <summary>
        /// This is a plain stored flag that changes nothing. In Unity, setting it shows or hides
        /// the development console in development builds.
        /// </summary>
        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => s_Logger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Log, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Log, context, format, args);
        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => s_Logger.Log(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, context, format, args);
        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => s_Logger.Log(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Error, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Error, context, format, args);
        public static void LogException(Exception exception) => s_Logger.LogException(exception, null);
        public static void LogException(Exception exception, Object context) => s_Logger.LogException(exception, context);

        public static void LogAssertion(object message) => s_Logger.Log(LogType.Assert, message);
        /// <summary>
        /// These Assert overloads always run. Unity marks Debug.Assert
        /// [Conditional("UNITY_ASSERTIONS")], so its compiler drops the calls from builds where
        /// that symbol is not defined.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed");
        }
        public static void Assert(bool condition, object message)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message);
        }
        public static void Assert(bool condition, object message, Object context)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message, context);
        }
        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition) s_Logger.LogFormat(LogType.Assert, format, args);
        }

        // Gizmo lines are only drawn in the editor's scene view; nothing shows here.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

        /// <summary>
        /// This does nothing, while Unity's Debug.Break pauses the editor's play mode.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// This does nothing, while Unity clears the development console in development builds.
        /// </summary>
        public static void ClearDeveloperConsole() { }
    }
}
