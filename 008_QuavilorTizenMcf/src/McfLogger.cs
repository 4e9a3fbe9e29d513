/*
 * Writes every MCF binding log line under one fixed tag so that the lines can be filtered
 * together. The caller attributes let the compiler fill in the calling file, member and line.
 */
using System.Runtime.CompilerServices;


namespace Quavilor.Tizen.Mcf
{
    // Uses Logging of MCF module
    internal class McfLogger
    {
        // Specifies LOG_TAG of module.
        internal static readonly string LogTag = "MCF_CSAPI";

        /// <summary>
        /// Callers pass only msg, because an explicit file, func or line replaces the recorded call
        /// site.
        /// </summary>
        internal static void Debug(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            global::Tizen.Log.Debug(LogTag, msg, file, func, line);
        }

        internal static void Info(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            global::Tizen.Log.Info(LogTag, msg, file, func, line);
        }

        internal static void Error(string msg, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            global::Tizen.Log.Error(LogTag, msg, file, func, line);
        }
    }
}
