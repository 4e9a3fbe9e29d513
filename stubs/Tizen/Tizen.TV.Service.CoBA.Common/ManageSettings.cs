// Stand-in for the CoBA service library's settings manager: the settings items the home disables while
// it is shown; each request is written to the log.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class ManageSettings
    {
        public static void DisableItems() => Log.Write("I", "SETTINGS", "disable items");

        public static void EnableItems() => Log.Write("I", "SETTINGS", "enable items");
    }
}
