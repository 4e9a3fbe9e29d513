/*
 * Wraps Tizen.Log with one fixed tag. The caller-info attributes are filled in at each call site
 * at compile time, so every entry records the calling file, member and line rather than this
 * class.
 */
using System.Runtime.CompilerServices;
using Log = Tizen.Log;

namespace MultiControlService.Common
{
    internal class Logger
    {
        /// <summary>
        /// Every level uses this one tag, so all output from the service can be filtered together.
        /// </summary>
        internal readonly static string LogTag = "MULTI_CONTROL_SERVICE";
        /// <summary>
        /// Start and End log at Info level with the default texts "START" and "END", which mark
        /// method entry and exit.
        /// </summary>
        internal static void Start(string msg = "START", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Info(LogTag, msg, file, func, line);
        }

        internal static void End(string msg = "END", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Info(LogTag, msg, file, func, line);
        }

        /// <summary>
        /// Passing file, func or line explicitly overrides the caller-supplied values in the log
        /// entry.
        /// </summary>
        internal static void Debug(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Debug(LogTag, msg, file, func, line);
        }

        internal static void Info(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Info(LogTag, msg, file, func, line);
        }

        internal static void Error(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Error(LogTag, msg, file, func, line);
        }
    }
}
