using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The app sync of the web-app service (apps of the TV account installed on this TV): its
    /// state, its progress and the apps it installs.
    /// </summary>
    public static class SyncWrapper
    {
        /// <summary>Progress of the running sync, in percent.</summary>
        public static int WASAppSyncProgerss = 0;

        private static readonly List<string> syncAppList = new List<string>();

        public static void Init()
        {
            WASAppSyncProgerss = 0;
            syncAppList.Clear();
        }

        public static AppManager.AppSyncStatus GetAppSyncState()
        {
            JsonData info = WasWrapper.GetDebugInfo();
            if (info != null && info.IsObject && info.Keys.Contains("sync_status") && info["sync_status"] != null
                && Enum.TryParse(info["sync_status"].ToString(), out AppManager.AppSyncStatus status))
            {
                return status;
            }
            return AppManager.AppSyncStatus.SyncNone;
        }

        /// <summary>Starts the sync; its end comes as EVENT_APP_SYNC_COMPLETED.</summary>
        public static void StartSync()
        {
            AppsLogger.Log("sync state = " + GetAppSyncState());
            if (GetAppSyncState() == AppManager.AppSyncStatus.SyncNone)
            {
                WASAppSyncProgerss = 100;
                EventMediator.Trigger("EVENT_APP_SYNC_COMPLETED", null);
            }
        }

        /// <summary>Whether the app is being installed by the sync.</summary>
        public static bool ValidateAppidInAppSyncList(string appId)
        {
            return appId != null && syncAppList.Contains(appId);
        }
    }

    /// <summary>
    /// Automatic updates of installed apps: which apps are being updated and which failed.
    /// </summary>
    public static class AutoUpdateWrapper
    {
        /// <summary>Apps whose automatic update failed, with the error code.</summary>
        public static Dictionary<string, string> AutoUpdateFailedDict = new Dictionary<string, string>();

        private static readonly List<string> autoUpdateList = new List<string>();

        public static void Init()
        {
            autoUpdateList.Clear();
        }

        /// <summary>
        /// Takes the apps being updated from the installing apps that are hidden installs: START
        /// while there are any, else INIT.
        /// </summary>
        public static CommonDefines.AUTO_UPDATE_STATE CheckAppAutoUpdateState()
        {
            autoUpdateList.Clear();
            JsonData installing = WasWrapper.GetInstallingApps();
            if (installing == null || !installing.IsArray)
            {
                return CommonDefines.AUTO_UPDATE_STATE.INIT;
            }
            foreach (JsonData app in installing)
            {
                if (app.Keys.Contains("is_hidden_install") && app["is_hidden_install"] != null && app["is_hidden_install"].ToString().ToLower() == "true")
                {
                    autoUpdateList.Add(app["app_id"].ToString());
                }
            }
            return autoUpdateList.Count > 0 ? CommonDefines.AUTO_UPDATE_STATE.START : CommonDefines.AUTO_UPDATE_STATE.INIT;
        }

        /// <summary>Follows the install events of the apps being updated.</summary>
        public static void MonitorAppAutoUpdate()
        {
            CheckAppAutoUpdateState();
            foreach (string appId in autoUpdateList)
            {
                InstallWrapper.MonitorAppInstallStatus(appId);
            }
        }

        public static bool ValidateAppidInAutoUpdateList(string appId)
        {
            return appId != null && autoUpdateList.Contains(appId);
        }
    }

    /// <summary>
    /// The apps waiting for an update and the memory the update needs on each device.
    /// </summary>
    public static class AutoUpdateViewModel
    {
        public static BaseCollection autoUpdateCollection = new BaseCollection();

        public static BaseCollection AutoUpdateCollection => autoUpdateCollection;

        /// <summary>Reads, per device, the memory still needed for the updates.</summary>
        public static void GetDeviceNeedMemory()
        {
            autoUpdateCollection = new BaseCollection();
            JsonData result = WasWrapper.GetDeviceNeedMemory((int)AppManager.NeedMemoryType.Internal);
            if (result == null || !result.Keys.Contains("devicelist"))
            {
                return;
            }
            foreach (JsonData device in result["devicelist"])
            {
                autoUpdateCollection.DataList.Add(device);
            }
        }
    }
}
