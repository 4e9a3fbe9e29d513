// Stand-in for the platform's application manager: an app is installed when the device store has
// its "package/<id>/version"; its label is "package/<id>/label".
using System;

// Stand-in for the platform's ApplicationManager: an app runs when the device store's
// "app/<id>/running" is true (nothing but this program runs here).
namespace Tizen.Applications
{
    public static class ApplicationManager
    {
        public static ApplicationInfo GetInstalledApplication(string applicationId)
        {
            if (!DeviceStore.Contains("package/" + applicationId + "/version")) throw new ArgumentException("Not installed: " + applicationId);
            return new ApplicationInfo(applicationId);
        }
    }

    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string View = "http://tizen.org/appcontrol/operation/view";
        public static bool IsRunning(string applicationId) => DeviceStore.GetBool("app/" + applicationId + "/running");
    }
}
