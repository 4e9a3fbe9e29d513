/*
 * Wraps Tizen's internal log under one fixed tag. The Caller attributes fill in the caller's file
 * path, member name and line number at each call site, so callers pass only the text. Every method
 * except Debug writes at error level. Start and End differ from Err only by a marker prefix.
 */
using System.Runtime.CompilerServices;

namespace CSServiceProvider.Common
{
    internal class SPLog
    {
        /// <summary>
        /// Every entry from this wrapper carries this tag, so filtering the log by it shows all of
        /// this program's output.
        /// </summary>
        private static readonly string LOG_TAG = "CSSP";

        public static void Debug(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Debug(LOG_TAG, text, file, member, line);
        }

        public static void Err(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, text, file, member, line);
        }

        public static void Info(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, text, file, member, line);
        }

        public static void All(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // Splitting on newline turns a multi-line text, such as an exception's ToString
            // output, into one entry per line. Every entry carries the same caller file, member
            // and line.
            string[] results = text.Split("\n");
            foreach (string result in results)
            {
                Tizen.InternalLog.Error(LOG_TAG, result, file, member, line);
            }
        }

        public static void Start(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {

            // The "[Start]" prefix still marks the entry point when the default empty text is
            // used; End does the same with "[End]".
            Tizen.InternalLog.Error(LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {

            Tizen.InternalLog.Error(LOG_TAG, "[End]" + text, file, member, line);
        }
    }
}
