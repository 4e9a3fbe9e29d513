using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Starts installing an app: only with the network up, and for an app that needs an account
    /// (or on a TV whose configuration enforces sign-in) only while signed in (else the sign-in
    /// message box is shown).
    /// </summary>
    public static class InstallMgr
    {
        public static void InstallApp(string appId, string title, string size, bool isUsbInstall, string iconUrl, FluxViewEx lastFocus = null, bool isReinstall = false)
        {
            AppsLogger.Log("appId = " + appId + ", reinstall = " + isReinstall);
            if (!NetWorkWrapper.CheckNetWork(lastFocus ?? StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }
            bool enforceLogin = string.Equals(DeviceInfo.Instance.IsEnforceLogin, "true", global::System.StringComparison.OrdinalIgnoreCase);
            if ((enforceLogin || IsNeedLogin(appId)) && SSOWrapper.GetSSOLoginState() == (int)SsoLoginType.SIGN_OUT)
            {
                JsonData param = new JsonData();
                param["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso;
                param["appID"] = appId;
                param["icon"] = iconUrl ?? "";
                param["appTitle"] = title ?? "";
                param["size"] = size ?? "";
                param["bUsbInstall"] = isUsbInstall.ToString();
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocus, param);
                return;
            }
            InstallWrapper.InstallApp(appId, "", false, false, title, iconUrl, isReinstall);
        }

        private static bool IsNeedLogin(string appId)
        {
            JsonData info = WasWrapper.GetAppInfo(appId);
            return info != null && info.IsObject && info.Keys.Contains("is_need_login") && info["is_need_login"] != null
                && info["is_need_login"].ToString().ToLower() == "true";
        }
    }

    /// <summary>
    /// Uninstalls one app or several at once through the web-app service.
    /// </summary>
    public static class UninstallMgr
    {
        /// <summary>True while a multiple uninstall runs.</summary>
        public static bool IsMultiUninstall = false;

        public static void UninstallApp(string appId)
        {
            AppsLogger.Log("appId = " + appId);
            WasWrapper.UninstallApp(appId, false, OnUninstallEvent);
            NotifyStart(appId);
        }

        /// <summary>Tells the views and my apps that the app is being removed.</summary>
        private static void NotifyStart(string appId)
        {
            JsonData data = new JsonData();
            data["app_id"] = appId;
            data["appID"] = appId;
            data["eventType"] = "EVENT_UNINSTALL_START";
            EventMediator.Trigger("EVENT_UNINSTALL_START", data);
        }

        /// <summary>appList: the apps, each with its "app_id".</summary>
        public static void MultiUninstallApps(JsonData appList)
        {
            if (appList == null || !appList.IsArray || appList.Count == 0)
            {
                return;
            }
            string[] ids = new string[appList.Count];
            for (int i = 0; i < appList.Count; i++)
            {
                ids[i] = appList[i]["app_id"].ToString();
            }
            IsMultiUninstall = true;
            WasWrapper.MultiUninstallApps(ids, ids.Length, OnUninstallEvent, global::System.IntPtr.Zero);
            foreach (string id in ids)
            {
                NotifyStart(id);
            }
        }

        private static void OnUninstallEvent(string storeId, Tizen.TV.DownloadableApplications.AppManager.CallBackEventType type, int progress, Tizen.TV.DownloadableApplications.AppManager.ErrorCodeEnum errorCode, global::System.IntPtr userData)
        {
            AppsLogger.Log("app = " + storeId + ", event = " + type + ", error = " + errorCode);
            if (type == Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.UninstallCompleteEventType
                || type == Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.UninstallFailedEventType)
            {
                IsMultiUninstall = false;
                JsonData data = new JsonData();
                data["appID"] = storeId;
                data["eventType"] = type == Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.UninstallCompleteEventType ? "EVENT_UNINSTALL_SUCCESS" : "EVENT_UNINSTALL_FAILED";
                EventMediator.Trigger((string)data["eventType"], data);
            }
        }
    }

    /// <summary>
    /// Watches for apps removed by other means (uninstall events of the web-app service).
    /// </summary>
    public static class UninstallWrapper
    {
        public static void Init()
        {
            AppsLogger.Log("");
        }
    }
}
