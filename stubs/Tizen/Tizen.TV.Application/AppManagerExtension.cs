// Stand-in for the TV application manager extension: a pause request to another app is written to
// the log as a request; process groups are logged; nothing else runs here.
namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        /// <summary>Raised when the platform reports that an application process changed state.</summary>
        public static event global::System.EventHandler<AppStateChangeEventArgs> appStateChanged;

        /// <summary>The app that first asked the given app to start: the device store's "app/&lt;id&gt;/caller".</summary>
        public static string GetOriginalCallerAppId(string appId) => DeviceStore.GetString("app/" + appId + "/caller");

        /// <summary>Installed when the device store holds a version for it ("package/<id>/version").</summary>
        public static bool IsApplicationInstalled(string appId) => DeviceStore.GetString("package/" + appId + "/version") != "";

        public static void PauseApp(string appId)
        {
            Log.Write("I", "APPCONTROL", "pause app=" + appId);
        }

        /// <summary>The process that launched the given one: this machine has no launcher, so 0.</summary>
        public static int GetLastCallerPid(int pid) => 0;

        public static void SetProcessGroup(int ownerPid, int childPid)
        {
            Log.Write("I", "APPCONTROL", "process group owner=" + ownerPid + " child=" + childPid);
        }
    }

    public class AppStateChangeEventArgs : global::System.EventArgs
    {
        public int Pid { get; set; }
        public int State { get; set; }
    }
}
