/*
 * Static logging front end. Each helper tags messages with LogTag and lets the compiler fill in
 * the caller's file, member and line. The helpers then forward through replaceable delegates that
 * default to Tizen's Log.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen;

namespace MultiControlApp.Common
{
    public class Logger
    {
        internal static readonly string LogTag = "MULTI_CONTROL.App";

        /// <summary>
        /// Start and End log at info level and differ from Info only in their default message.
        /// </summary>
        internal static void Start(string msg = "START", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => PrintInfo(LogTag, msg, file, func, line);

        internal static void End(string msg = "END", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => PrintInfo(LogTag, msg, file, func, line);

        internal static void Debug(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => PrintDebug(LogTag, msg, file, func, line);

        internal static void Info(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => PrintInfo(LogTag, msg, file, func, line);

        internal static void Error(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => PrintError(LogTag, msg, file, func, line);

        /// <summary>
        /// Public static fields rather than methods, so assigning a new delegate redirects output
        /// for every helper that routes through it.
        /// </summary>
        public static Action<string, string, string, string, int> PrintDebug = (tag, msg, file, func, line) => Log.Debug(tag, msg, file, func, line);
        public static Action<string, string, string, string, int> PrintInfo = (tag, msg, file, func, line) => Log.Info(tag, msg, file, func, line);
        public static Action<string, string, string, string, int> PrintError = (tag, msg, file, func, line) => Log.Error(tag, msg, file, func, line);
    }
}
