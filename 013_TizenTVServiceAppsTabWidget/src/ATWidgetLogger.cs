/*
 * Forwards info, debug and error messages to InternalLog under one fixed tag, with the calling
 * file, member and line supplied by the compiler through the caller-info attributes.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class ATWidgetLogger
    {
        private static string TAG = "APPS#";
        /// <summary>
        /// Each method checks this switch before logging; it starts true and nothing in this class
        /// changes it, so every message is forwarded.
        /// </summary>
        private static bool bUseAppsTAG = true;

        public ATWidgetLogger() { }

        public static void Info(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (bUseAppsTAG)
            {
                InternalLog.Info(TAG, text, file, member, line);
            }
        }


        public static void Debug(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (bUseAppsTAG)
            {
                InternalLog.Debug(TAG, text, file, member, line);
            }
        }

        public static void Error(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (bUseAppsTAG)
            {
                InternalLog.Error(TAG, text, file, member, line);
            }
           
        }

    }
}
