// Stand-in for the TV application manager extension: a pause request to another app is written to
// the log as a request; nothing else runs here.
namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        /// <summary>Installed when the device store holds a version for it ("package/<id>/version").</summary>
        public static bool IsApplicationInstalled(string appId) => DeviceStore.GetString("package/" + appId + "/version") != "";

        public static void PauseApp(string appId)
        {
            Log.Write("I", "APPCONTROL", "pause app=" + appId);
        }
    }
}
