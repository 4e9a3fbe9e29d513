// Stand-in for the CoBA core's category manager: an app or source added to the media category is
// kept as added and written to the log.
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public static class CategoryManager
    {
        public static void AddAppToMedia(string appId)
        {
            Singleton<AddToHomeManager>.GetInstance().addedApps.Add(appId);
            Log.Write("I", "CATEGORY", "add app " + appId + " to media");
        }

        public static void AddAppToMediaLauncher(string appId)
        {
            Singleton<AddToHomeManager>.GetInstance().addedApps.Add(appId);
            Log.Write("I", "CATEGORY", "add app " + appId + " to media launcher");
        }

        public static void AddSourceToMediaLauncher(string sourceId, AddToHomeManager.AddToHomeFrom from, bool background = false)
        {
            Singleton<AddToHomeManager>.GetInstance().addedApps.Add(sourceId);
            Log.Write("I", "CATEGORY", "add source " + sourceId + " to media launcher from " + from + (background ? " (background)" : ""));
        }
    }
}
