// Stand-in for the platform's ApplicationManager: an app runs when the device store's
// "app/<id>/running" is true (nothing but this program runs here).
namespace Tizen.Applications
{
    public static class ApplicationManager
    {
        public static bool IsRunning(string applicationId) => DeviceStore.GetBool("app/" + applicationId + "/running");
    }
}
