using System.Text.Json;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Names the popup requests, the launch kinds and the keys the plug-in reads.
    /// </summary>
    static class LaunchPluginDefines
    {
        /// <summary>NONE and COUNT bound the real popup types.</summary>
        public enum PopupType
        {
            NONE,
            PinPopup,
            CSFUpdatePopup,
            COUNT
        }

        public enum LaunchType
        {
            eEmpty,
            eDeeplink,
            eForce,
            eNative,
            ePreload,
            eBackground,
            eBackgroundAndDeeplink
        }

        /// <summary>The game hub's list of supported cloud games (JSON with a "cloudgamelist" array).</summary>
        public const string DB_GAMINGHUB_SUPPORTED_CLOUDGAMES = "db/gaminghub/supported_cloudgames";

        public static readonly JsonSerializerOptions SerializerOption_Indented = new JsonSerializerOptions { WriteIndented = true };
    }

    /// <summary>
    /// Imported by the popup files with "using static"; the plug-in's shared values live in
    /// LaunchPluginDefines.
    /// </summary>
    static class LaunchDefines
    {
    }

    /// <summary>
    /// The result a popup reports to its caller.
    /// </summary>
    enum ToastMessageCode
    {
        DISMISS,
        CHILD_LOCK_UNLOCK_APP
    }

    /// <summary>
    /// Popup sizes in units; the screen size is taken from the popup root layout when it is made.
    /// </summary>
    static class LaunchPluginOSDDefines
    {
        public static int Multi_SCREEN_W = 1920;
        public static int Multi_SCREEN_H = 1080;
        public const int PIN_POPUP_W = 1920;
        public const int PIN_POPUP_H = 500;
    }
}
