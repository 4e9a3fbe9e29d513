/*
 * Writes debug, info and error lines under one tag. Each line is prefixed with the caller's file
 * name and member name, which CallerFilePath and CallerMemberName fill in at each call site.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The plug-in's log: each line names the calling file and method.
    /// </summary>
    static class LaunchPluginLogger
    {
        private const string TAG = "APPLAUNCHPLUGIN";

        /// <summary>
        /// Backslashes become slashes so GetFileName strips the folders from either kind of path:
        /// "C:\src\AppLaunchPlugin.cs" with "LaunchApp" gives "AppLaunchPlugin.cs: LaunchApp: ".
        /// </summary>
        private static string Where(string file, string func) => Path.GetFileName(file.Replace('\\', '/')) + ": " + func + ": ";

        public static void Log(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "")
        {
            Tizen.Log.Debug(TAG, Where(file, func) + message);
        }

        public static void I(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "")
        {
            Tizen.Log.Info(TAG, Where(file, func) + message);
        }

        public static void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "")
        {
            Tizen.Log.Error(TAG, Where(file, func) + message);
        }
    }
}
