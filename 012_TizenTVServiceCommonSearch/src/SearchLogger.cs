using System.IO;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service
{
    /// <summary>
    /// The search logger: each line carries the calling file, method and line, under the tag COMMONSEARCH.
    /// Log is the debug level, I the info level, E the error level.
    /// </summary>
    public static class SearchLogger
    {
        private const string TAG = "COMMONSEARCH";

        public const string START = "-----start";
        public const string END = "-----end";
        public const string START_LOG = "---start---";
        public const string END_LOG = "---end---";
        public const string START_WITH = "-----start with";

        private static string Format(string message, string file, string func, int line)
        {
            return Path.GetFileName(file) + ": " + func + "(" + line + ") > " + message;
        }

        public static void Log(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(TAG, Format(message, file, func, line));
        }

        public static void I(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(TAG, Format(message, file, func, line));
        }

        public static void E(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(TAG, Format(message, file, func, line));
        }
    }
}
