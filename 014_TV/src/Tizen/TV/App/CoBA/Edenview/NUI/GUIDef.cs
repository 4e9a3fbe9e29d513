using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's shared UI settings and hooks: the launch request being handled, the window
    /// hider's auto-hide and self-hide, and the device flags the UI branches on.
    /// </summary>
    public static class GUIDef
    {
        public static bool ANDROID_TV_FLAG => FSSystemProperty.IsAndroidTV;
        public static bool LITE_MEMORY_SUPPORT => FSSystemProperty.IsTizenLite;
        public static string MEDIA_TILE_ID => "d/media.category";

        /// <summary>
        /// The set is in maintenance mode: "db/menu/maintenance_mode" is 1.
        /// </summary>
        public static bool MAINTENANCE_MODE
        {
            get
            {
                Vconf.GetInt("db/menu/maintenance_mode", out int mode);
                return mode == 1;
            }
        }

        /// <summary>
        /// The recent app may come from the multi-view screen.
        /// </summary>
        public static bool MULTIVIEW_SUPPORT_FOR_RECENT => Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/multiview_support");

        /// <summary>
        /// The launch request being handled; cleared on pause.
        /// </summary>
        public static AppControlEventArgs ArgsAppControl { get; set; }

        /// <summary>
        /// Set while no view has real focus, so the first key shows the focus.
        /// </summary>
        public static bool DUMMY_FOCUS { get; set; }

        public static Action<bool> AutoHide { get; set; }
        public static Action<bool> SelfHide { get; set; }

        public static void SetAutoHide(bool enable)
        {
            AutoHide?.Invoke(enable);
        }

        public static void SendBpiEvent(BPIEvent e)
        {
            BPIFactory.GetInstance().RaiseEvent(e);
        }
    }
}
