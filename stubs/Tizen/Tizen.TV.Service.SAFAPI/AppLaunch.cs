// Stand-in for the SAF app launcher: a request to end another app is written to standard error.
namespace Tizen.TV.Service.SAFAPI
{
    public class AppLaunch
    {
        public void TerminateApp(string appId)
        {
            Log.Write("I", "APPCONTROL", "terminate " + appId);
        }
    }
}
