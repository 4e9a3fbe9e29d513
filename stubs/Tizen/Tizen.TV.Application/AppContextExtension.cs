// Stand-in for the TV application context extension: the UI type the program declares is logged.
namespace Tizen.TV.Application
{
    public enum UIType
    {
        VISUAL,
        PARTIALVISUAL,
        NOVISUAL,
        NotSet,
        NORMAL,
        Partial,
        NORMAL_FULL,
        NORMAL_PARTIAL,
    }

    public static class AppContextExtension
    {
        public static UIType CurrentUIType { get; private set; }

        /// <summary>The app in front: the device store's "memory/appfw/current_fullscreen_appid".</summary>
        public static string GetFullscreenApplicationId() => DeviceStore.GetString("memory/appfw/current_fullscreen_appid");

        public static void SetUIType(UIType type)
        {
            CurrentUIType = type;
            Log.Write("I", "APPCONTEXT", "ui type " + type);
        }

        /// <summary>The UI type this program declared (the only app that runs here).</summary>
        public static UIType GetUITypeByApplicationId(this string appId) => CurrentUIType;
    }
}
