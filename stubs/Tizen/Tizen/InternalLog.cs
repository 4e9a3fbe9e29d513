// Stand-in for the platform's Tizen.InternalLog: the same standard-error log as Tizen.Log.
using System.Runtime.CompilerServices;

namespace Tizen
{
    public static class InternalLog
    {
        /// <summary>
        /// The caller's file, member and line are dropped here, whereas the platform puts them
        /// before the message.
        /// </summary>
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("D", tag, message);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("I", tag, message);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("W", tag, message);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("E", tag, message);
    }
}
