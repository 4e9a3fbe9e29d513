// Stand-in for the platform's ApplicationManager: an app runs when the device store's
// "app/<id>/running" is true (nothing but this program runs here); this process is the app
// "application/id"; terminating an app is written to standard error; an app is installed when the
// store has its "package/<id>/version" (its label is "package/<id>/label").
using System;

namespace Tizen.Applications
{
    public static class ApplicationManager
    {
        /// <summary>Raised when the platform reports that a running application ended.</summary>
        public static event global::System.EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminated;

        /// <summary>An installed app ("package/&lt;id&gt;/version" is set), else null.</summary>
        public static ApplicationInfo GetInstalledApplication(string applicationId) => DeviceStore.Contains("package/" + applicationId + "/version") ? new ApplicationInfo(applicationId) : null;

        public static bool IsRunning(string applicationId) => DeviceStore.GetBool("app/" + applicationId + "/running");

        public static string GetAppId(int processId) => DeviceStore.GetString("application/id");

        public static void TerminateBackgroundApplication(ApplicationRunningContext context)
        {
            global::System.Console.Error.WriteLine("TERMINATE: " + context.ApplicationId);
            DeviceStore.Set("app/" + context.ApplicationId + "/running", false);
        }
    }
}
