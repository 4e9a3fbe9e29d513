// Stand-in for the platform's Tizen.Log: writes "L/TAG: message" to standard error.
using System.Runtime.CompilerServices;

namespace Tizen
{
    public static class Log
    {
        internal static void Write(string level, string tag, string message)
        {
            global::System.Console.Error.WriteLine(level + "/" + tag + ": " + message);
        }

        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("V", tag, message);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("D", tag, message);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("I", tag, message);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("W", tag, message);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("E", tag, message);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("F", tag, message);
    }
}
