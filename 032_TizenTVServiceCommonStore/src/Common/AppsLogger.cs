using System.IO;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's log: each line names the calling file, member and line.
    /// </summary>
    public static class AppsLogger
    {
        public const string TAG = "CommonStore";

        public enum LogLevel
        {
            LOG_DEBUG,
            LOG_INFO,
            LOG_ERROR,
        }

        public static void Log(object message = null, LogLevel level = LogLevel.LOG_DEBUG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            // Backslashes become slashes first, so the directory is stripped even from backslash
            // paths on a platform whose Path splits only on '/'. A null message prints as nothing.
            string text = Path.GetFileNameWithoutExtension(file.Replace('\\', '/')) + ": " + func + "(" + line + ") > " + (message?.ToString() ?? "");
            switch (level)
            {
                case LogLevel.LOG_ERROR:
                    Tizen.Log.Error(TAG, text);
                    break;
                case LogLevel.LOG_INFO:
                    Tizen.Log.Info(TAG, text);
                    break;
                // LOG_DEBUG, and any value outside the enum, goes to Debug.
                default:
                    Tizen.Log.Debug(TAG, text);
                    break;
            }
        }

        /// <summary>
        /// Passing a LogLevel alone picks this overload over Log(object). Forwarding file, func and
        /// line explicitly keeps the original caller's position instead of this method's, as in the
        /// other forwarding overloads.
        /// </summary>
        public static void Log(LogLevel level, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log("", level, file, func, line);
        }

        public static void I(object message = null, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log(message, LogLevel.LOG_INFO, file, func, line);
        }

        public static void E(object message = null, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log(message, LogLevel.LOG_ERROR, file, func, line);
        }

        public static void LogError(object message = null, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log(message, LogLevel.LOG_ERROR, file, func, line);
        }
    }

    /// <summary>
    /// Launch-time check points (main, create, resume, pause, terminate), written to the log.
    /// </summary>
    public static class HWCLog
    {
        public const string TAG = "HWC";

        /// <summary>
        /// The check point is logged unchanged at info level, without caller details.
        /// </summary>
        public static void LogCheck(string checkPoint)
        {
            Tizen.Log.Info(TAG, checkPoint);
        }
    }
}
