/*
 * Static logging entry points that forward a message, tag and call-site details to Tizen's
 * internal log at info, warning, debug or error level. Each level is a reassignable delegate, and
 * the caller-info parameters on its signature let the compiler fill in file, member and line at
 * every call site.
 */
using System.Runtime.CompilerServices;

namespace QuickLaunch
{
    public class Log
    {
        private const string LOG_TAG = "QuickLaunchApp";
        private const string COLOR_RESTORE = "\x1b[0m";

        public const string COLOR_RED     = "\x1b[31m";
        public const string COLOR_GREEN   = "\x1b[32m";
        public const string COLOR_YELLOW  = "\x1b[33m";
        public const string COLOR_BLUE    = "\x1b[34m";
        public const string COLOR_MAGENTA = "\x1b[35m";
        public const string COLOR_CYAN    = "\x1b[36m";

        /// <summary>
        /// Every call takes a color argument, but none of the lambdas below use it, and tag falls
        /// back to the app tag when omitted.
        /// </summary>
        public delegate void ContentLog(object errText = null, string color = "", string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        /// <summary>
        /// The message object is cast to string, so passing a non-string value such as an int
        /// throws InvalidCastException instead of logging.
        /// </summary>
        public static ContentLog I = new ContentLog((object str, string color, string tag, string file, string func, int line) => { Tizen.InternalLog.Info(tag, (string)str, file, func, line); });
        public static ContentLog W = new ContentLog((object str, string color, string tag, string file, string func, int line) => { Tizen.InternalLog.Warn(tag, (string)str, file, func, line); });
        public static ContentLog D = new ContentLog((object str, string color, string tag, string file, string func, int line) => { Tizen.InternalLog.Debug(tag, (string)str, file, func, line); });
        public static ContentLog E = new ContentLog((object str, string color, string tag, string file, string func, int line) => { Tizen.InternalLog.Error(tag, (string)str, file, func, line); });

        public static ContentLog C = I;
        public static ContentLog C_R = I;
        public static ContentLog C_B = I;
        public static ContentLog C_G = I;
        public static ContentLog C_Y = I;
        public static ContentLog C_M = I;
        public static ContentLog C_C = I;
    }
}
