using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The app last used before the home ("memory/eden/recent_app_id") and whether the home may
    /// show it with the recent-app preview.
    /// </summary>
    public class RecentAppManager
    {
        public enum Policy
        {
            Na,
            Supported,
            NotSupported,
        }

        private static readonly string VconfRecentAppId = "memory/eden/recent_app_id";
        private static readonly string VconfMultiScreenInfo = "memory/multiscreen/info";
        private static RecentAppManager instance = null;

        public static RecentAppManager GetInstance()
        {
            if (instance == null)
            {
                instance = new RecentAppManager();
            }
            return instance;
        }

        /// <summary>
        /// Smart Hub opens by itself at power on: "db/menu/smart_hub/ontvsetting/auto_start" is 1.
        /// </summary>
        public bool IsSmartHubAutoStart()
        {
            Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int autoStart);
            return autoStart == 1;
        }

        /// <summary>
        /// The model's policy: the feature "com.quavilor/featureconf/home.recent_app_policy"
        /// (0 none, 1 supported, 2 not supported).
        /// </summary>
        public Policy GetPolicy()
        {
            int policy = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/home.recent_app_policy");
            return policy == 1 ? Policy.Supported : policy == 2 ? Policy.NotSupported : Policy.Na;
        }

        public string GetRecentAppId()
        {
            return Vconf.GetString(VconfRecentAppId) ?? "";
        }

        public void SetRecentAppID(string appId)
        {
            Vconf.SetString(VconfRecentAppId, appId ?? "");
        }

        /// <summary>
        /// The home itself and the TV viewer are never shown as the recent app.
        /// </summary>
        public bool IsBlockedApp(string appId)
        {
            return appId == "com.quavilor.tv.csfs" || appId == "org.tizen.tv-viewer";
        }

        /// <summary>
        /// Stores the app as the recent one; it is supported when it is installed. After Return or
        /// Exit the app left on purpose, so it is not offered.
        /// </summary>
        public RecentAppSupportType GetRecentAppInfo(ref string appId, bool isResumeByReturnOrExit = false)
        {
            SetRecentAppID(appId);
            if (isResumeByReturnOrExit || !Tizen.TV.Application.AppManagerExtension.IsApplicationInstalled(appId))
            {
                return RecentAppSupportType.NotSupportedApp;
            }
            return RecentAppSupportType.SupportedApp;
        }

        public string GetMultiScreenRecentAppId()
        {
            return Vconf.GetString(VconfMultiScreenInfo) ?? "";
        }

        public void ClearMultiScreenRecentAppId()
        {
            Vconf.SetString(VconfMultiScreenInfo, "");
        }
    }
}
