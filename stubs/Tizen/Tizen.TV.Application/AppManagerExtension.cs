// Stand-in for the TV application manager extension: a pause request to another app is written to
// the log as a request; nothing else runs here.
namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        public static void PauseApp(string appId)
        {
            Log.Write("I", "APPCONTROL", "pause app=" + appId);
        }
    }
}
