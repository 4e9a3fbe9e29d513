// Stand-in for the TV's web-app service manager: install, update, uninstall and their events. Nothing
// is downloaded or installed: each request is written to standard error.
using System;
using System.Collections.Generic;

namespace Tizen.TV.DownloadableApplications
{
    public class InstallingApp
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsHiddenInstall { get; set; }
    }

    public class AppManager
    {
        public enum CallBackEventType
        {
            InvokeEventType,
            DownloadProgressEventType,
            DownloadCompleteEventType,
            DownloadFailedEventType,
            DownloadCancelEventType,
            DownloadRedirectedEventType,
            AllDownloadCompleteEventType,
            InstallProgressEventType,
            InstallCompleteEventType,
            InstallFailedEventType,
            UninstallStartEventType,
            UninstallCompleteEventType,
            UninstallFailedEventType,
            WAS_EVENT_DOWNLOAD_PROGRESS,
            WAS_EVENT_DOWNLOAD_FAILED,
            WAS_EVENT_DOWNLOAD_SUCCESS,
            WAS_EVENT_DOWNLOAD_CANCELED,
            WAS_EVENT_INSTALL_START,
            WAS_EVENT_INSTALL_PROGRESS,
            WAS_EVENT_INSTALL_SUCCESS,
            WAS_EVENT_INSTALL_FALIED,
            EventDownloadStart,
            EventDownloadProgress,
            EventDownloadFailed,
            EventInstallStart,
            EventInstallProgress,
            EventInstallComplete,
            EventInstallFailed,
            EventUninstallStart,
            EventUninstallComplete,
            EventUninstallFaild,
            EventUpdateStart,
            EventUpdateProgress,
            EventUpdateComplete,
            EventWgtUpdateStart,
            EventWgtUpdateProgress,
            EventWgtUpdateComplete,
            EventUnknownError,
            EventNetworkError,
        }

        public enum ErrorCodeEnum
        {
            None,
        }

        public enum AppSyncStatus
        {
            SyncNone,
            Syncing,
            SCHEDULED,
            SCHEDULED_IMMEDIATELY,
            IN_PROGRESS,
            AGREEMENT_ACCEPT_PENDING,
            Stop,
            NotReady,
            NotYetInSync,
            InSync,
            Retry,
            Finish,
            Fail,
            ClearInProgress,
            UpdateInProgress,
        }

        public enum SyncResult
        {
            Success,
            NoAppsToSync,
            Fail,
        }

        public class SyncResultEventArgs : EventArgs
        {
            public SyncResult Result { get; set; }
        }

        public class SyncApp
        {
            public string StoreId { get; set; }
            public string Title { get; set; }
            public string AppIcon { get; set; }
            public string AppPanelIcon { get; set; }
            public bool IsHiddenInstall { get; set; }
            public int IsDisplay { get; set; }
            public int State { get; set; }
        }

        public class MgrListEventArgs : EventArgs
        {
            public int Count { get; set; }
            public List<SyncApp> AppsList { get; set; } = new List<SyncApp>();
        }

        public delegate void SyncEventHandler(object sender, SyncResultEventArgs e);

        public delegate void SyncListEventHandler(object sender, MgrListEventArgs e);

        /// <summary>Raised when the service reports the result of an app sync.</summary>
        public event SyncEventHandler SyncResultNotify;

        /// <summary>Raised when the service reports the synced app list.</summary>
        public event SyncListEventHandler SyncListNotify;

        public void AppSync(IntPtr userData) => Request("sync", "");

        public int GetAppSyncStatus(out AppSyncStatus status)
        {
            status = (AppSyncStatus)DeviceStore.GetInt("was/app_sync_status");
            return 0;
        }

        public enum NeedMemoryType
        {
            Internal,
            External,
        }

        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorCode, IntPtr userData);

        public class DebugInfo
        {
            public string AppsDBStatus { get; set; } = "";
            public string NetworkStatus { get; set; } = "";
            public string HubsiteStatus { get; set; } = "";
            public string SyncStatus { get; set; } = DeviceStore.GetString("was/sync_status");
            public string ServerType { get; set; } = "";
            public string Duid { get; set; } = "";
            public string Country { get; set; } = "";
            public string ModelId { get; set; } = "";
            public string Mac { get; set; } = "";
            public string FirmwareVer { get; set; } = "";
            public string SefVer { get; set; } = "";
            public string WPBaseline { get; set; } = "";
            public string LocalTime { get; set; } = "";
            public string ProductType { get; set; } = "";
            public string CategoryType { get; set; } = "";
            public string ChipInfo { get; set; } = "";
            public string Lineup { get; set; } = "";
            public string LocalSet { get; set; } = "";
            public string WebAppLaunchFail { get; set; } = "";
            public string WebRunTimeDataBase { get; set; } = "";
        }

        public class DeviceNeedMemory
        {
            public string DevicePath { get; set; }
            public long NeedMemory { get; set; }
        }

        private static void Request(string what, string id)
        {
            global::System.Console.Error.WriteLine("WAS: " + what + " " + id);
        }

        public void Install(InstallControl installControl, InstallEventHandler handler) => Request("install", installControl?.Id);

        public void InstallApp(Tizen.Applications.AppControl request, InstallEventHandler handler, IntPtr userData) => Request("install", request?.ToString());

        public void Update(InstallControl installControl, InstallEventHandler handler) => Request("update", installControl?.Id);

        public void Uninstall(InstallControl installControl, InstallEventHandler handler) => Request("uninstall", installControl?.Id);

        public void UninstallApp(Tizen.Applications.AppControl request, InstallEventHandler handler, IntPtr userData) => Request("uninstall", request?.ToString());

        public void CancelDownload(InstallControl installControl, InstallEventHandler handler) => Request("cancel", installControl?.Id);

        public void MonitorInstall(InstallControl installControl, InstallEventHandler handler)
        {
        }

        public void CancelMonitorInstall(InstallControl installControl)
        {
        }

        public void MultiUninstall(string[] storeIds, int count, InstallEventHandler handler, IntPtr userData) => Request("uninstall", string.Join(",", storeIds ?? new string[0]));

        public void CancelMultiUninstall(InstallEventHandler handler, IntPtr userData) => Request("cancel uninstall", "");

        public DebugInfo GetDebugInfo() => new DebugInfo();

        /// <summary>Nothing is installing.</summary>
        public List<InstallingApp> GetInstallingApps() => new List<InstallingApp>();

        public int GetDeviceNeedMemoryForOperation(NeedMemoryType type, ref List<DeviceNeedMemory> list, ref int count)
        {
            list = new List<DeviceNeedMemory>();
            count = 0;
            return 0;
        }
    }
}
