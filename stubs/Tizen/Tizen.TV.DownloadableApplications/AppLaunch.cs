// Stand-in for the web-app service's app launcher.
namespace Tizen.TV.DownloadableApplications
{
    public class AppLaunch
    {
        /// <summary>Sends the launch request (written to standard error by the stand-in app control).</summary>
        public void SendLaunchRequest(Tizen.Applications.AppControl appControl)
        {
            Tizen.Applications.AppControl.SendLaunchRequest(appControl);
        }

        /// <summary>A request to end another app: written to standard error.</summary>
        public void TerminateApp(string appId)
        {
            Log.Write("I", "APPCONTROL", "terminate " + appId);
        }
    }
}
