// Stand-in for the platform's ApplicationManager: an app runs when the device store's
// "app/<id>/running" is true (nothing but this program runs here).
namespace Tizen.Applications
{
    public static class ApplicationManager
    {
        /// <summary>An installed app ("package/&lt;id&gt;/version" is set), else null.</summary>
        public static ApplicationInfo GetInstalledApplication(string applicationId) => DeviceStore.Contains("package/" + applicationId + "/version") ? new ApplicationInfo(applicationId) : null;

        public static bool IsRunning(string applicationId) => DeviceStore.GetBool("app/" + applicationId + "/running");
    }
}
