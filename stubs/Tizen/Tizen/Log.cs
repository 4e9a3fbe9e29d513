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

        /// <summary>
        /// The caller's file, member and line are dropped here, whereas the platform's Tizen.Log
        /// writes them before the message, and to the system log rather than to standard error.
        /// </summary>
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("D", tag, message);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("I", tag, message);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("E", tag, message);
        /// <summary>The TV platform's short forms: the tag is the calling file's name.</summary>
        public static void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("E", global::System.IO.Path.GetFileNameWithoutExtension(file.Replace('\\', '/')), message);
        public static void I(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("I", global::System.IO.Path.GetFileNameWithoutExtension(file.Replace('\\', '/')), message);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("F", tag, message);
    }
}
