using System.Runtime.CompilerServices;

/// <summary>
/// The app's log for files that read it through "using static Log": E() and the string.ErrorLog()
/// extension write at error level under the app's tag, like QuickLaunch.Log.E.
/// </summary>
internal static class Log
{
    private const string LOG_TAG = "QuickLaunchApp";

    public enum Level
    {
        Debug,
        Info,
        Warn,
        Error
    }

    public static void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
    {
        Tizen.InternalLog.Error(LOG_TAG, message, file, func, line);
    }

    public static void ErrorLog(this string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
    {
        Tizen.InternalLog.Error(LOG_TAG, message, file, func, line);
    }
}
