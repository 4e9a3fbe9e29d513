/*
 * Writes the billing code's log lines under the "CSBilling" tag, with the caller's file, member
 * and line filled in by the caller-info attributes. All four methods write at error level through
 * InternalLog.Error. They differ only in name, except that Start puts "[Start]" before the text.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingLogger
    {
        private static readonly string TAG = "CSBilling";

        /// <summary>
        /// Callers pass only the text; passing file, member or line explicitly would replace the
        /// caller's own location in the log.
        /// </summary>
        public static void Debug(string text,
        [CallerFilePath] string file = "",
        [CallerMemberName] string member = "",
        [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void Err(string text,
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void Info(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void Start(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            // With no text, this logs just "[Start]" with the caller's member, file and line.
            InternalLog.Error(TAG, "[Start]" + text, file, member, line);
        }
    }
}
