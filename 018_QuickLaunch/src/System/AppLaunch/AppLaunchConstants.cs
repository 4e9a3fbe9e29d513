/*
 * Application IDs used when launching or querying other apps, kept in one table so launch code
 * refers to names rather than literal strings. The fields are public static but neither readonly
 * nor const, so any code can reassign them at runtime, and every reader then sees the new value.
 */
namespace QuickLaunch.System.AppLaunch
{
    static class AppLaunchConstants
    {
        /// <summary>
        /// ActionHandler uses FunctionOSDAppID, QuickSettingAppID, SmartThingsQuickPanelAppID and
        /// VoiceAppID from this table.
        /// </summary>
        public static string FunctionOSDAppID = "org.tizen.function-osd";
        public static string SmartThingsClientServiceAppID = "com.quavilor.tv.vd-sc-client-service";
        public static string SmartThingsQuickPanelAppID = "com.quavilor.tv.stpreview-quickpanel";
        public static string QuickSettingAppID = "com.quavilor.tv.quicksetting";
        public static string FirstScreenAppID = "com.quavilor.tv.csfs";
        public static string NetworkSettingAppID = "org.tizen.NetworkSetting-Tizen";
        public static string SmartHubConnectionTestAppID = "org.tizen.smarthub-connection-test";
        public static string AlertSysPopupAppID = "org.tizen.alert-syspopup";
        public static string VoiceAppID = "org.tizen.voice-app";
        public static string TVViewerAppID = "org.tizen.tv-viewer";
        public static string MyContentsAppID = "com.quavilor.tv.mycontents";
        public static string CameraAppID = "com.quavilor.tv.camera-launcher";
        public static string TVAccessAppID = "com.quavilor.tv.tvtoluxo";
        public static string TVAccessRunningAppID = "org.tizen.ScreenMirroring-app-tv";
    }
}
