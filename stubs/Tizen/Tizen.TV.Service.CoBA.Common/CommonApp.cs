// Stand-in for the CoBA service library's app helpers: an app runs when the device store's
// "app/<id>/running" is true.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class CommonApp
    {
        public static bool IsRunning(string appId) => Tizen.Applications.ApplicationManager.IsRunning(appId);
    }
}
