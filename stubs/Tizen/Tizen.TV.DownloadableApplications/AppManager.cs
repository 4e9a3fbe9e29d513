// Stand-in for the TV's web-app service manager: install, update, uninstall and their events. Each
// request is written to standard error. An install or update it accepts runs on the loop's clock:
// start, download progress, download and install done (a second a step), then the package is put in the device store
// ("package/<id>/version", from "was/catalog/<id>/version" or "1.0"), then complete; a cancel ends it
// with the cancel event; an uninstall starts, takes the package out a second later, then complete. Each event goes to the
// request's handler and to every handler monitoring the app (MonitorInstall), before or during the install. Nothing is downloaded.
// A package larger ("was/catalog/<id>/size", bytes) than the device's free space ("was/free_space", bytes; unset: no limit)
// fails at its first download step with the download failed event (error InsufficientStorage).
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
            WAS_EVENT_INSTALL_START,
            EventInstallStart,
            EventUpdateStart,
            EventUpdateProgress,
            EventUpdateComplete,
            EventWgtUpdateStart,
            EventWgtUpdateProgress,
            EventWgtUpdateComplete,
            EventUnknownError,
            EventNetworkError,

            // The same events under the names each caller's generation of the service reads.
            EventDownloadStart = InvokeEventType,
            EventDownloadProgress = DownloadProgressEventType,
            WAS_EVENT_DOWNLOAD_PROGRESS = DownloadProgressEventType,
            EventDownloadFailed = DownloadFailedEventType,
            WAS_EVENT_DOWNLOAD_FAILED = DownloadFailedEventType,
            WAS_EVENT_DOWNLOAD_SUCCESS = DownloadCompleteEventType,
            WAS_EVENT_DOWNLOAD_CANCELED = DownloadCancelEventType,
            EventInstallProgress = InstallProgressEventType,
            WAS_EVENT_INSTALL_PROGRESS = InstallProgressEventType,
            EventInstallComplete = InstallCompleteEventType,
            WAS_EVENT_INSTALL_SUCCESS = InstallCompleteEventType,
            EventInstallFailed = InstallFailedEventType,
            WAS_EVENT_INSTALL_FALIED = InstallFailedEventType,
            EventUninstallStart = UninstallStartEventType,
            EventUninstallComplete = UninstallCompleteEventType,
            EventUninstallFaild = UninstallFailedEventType,
        }

        public enum ErrorCodeEnum
        {
            None,
            InsufficientStorage,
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

        /// <summary>
        /// In this stub a sync request is only written to standard error, and neither
        /// SyncResultNotify nor SyncListNotify is ever raised, whereas the service reports a sync's
        /// result and app list through those events.
        /// </summary>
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

        private sealed class Running
        {
            public string Id;
            public string Title;
            public object Timer;
            public readonly List<InstallEventHandler> Handlers = new List<InstallEventHandler>();
        }

        private static readonly Dictionary<string, Running> running = new Dictionary<string, Running>();

        /// <summary>Listeners that monitor an app, kept from their call on, for each later install or uninstall of it.</summary>
        private static readonly Dictionary<string, List<InstallEventHandler>> monitors = new Dictionary<string, List<InstallEventHandler>>();

        private static void Raise(string id, IEnumerable<InstallEventHandler> own, CallBackEventType type, int progress, ErrorCodeEnum error = ErrorCodeEnum.None)
        {
            var all = new List<InstallEventHandler>(own);
            lock (monitors) if (monitors.TryGetValue(id, out var more)) foreach (var h in more) if (!all.Contains(h)) all.Add(h);
            foreach (var handler in all) handler?.Invoke(id, type, progress, error, IntPtr.Zero);
        }

        private static void Raise(Running run, CallBackEventType type, int progress, ErrorCodeEnum error = ErrorCodeEnum.None)
        {
            InstallEventHandler[] own;
            lock (running) own = run.Handlers.ToArray();
            Raise(run.Id, own, type, progress, error);
        }

        /// <summary>Whether the package's size is over the device's free space.</summary>
        private static bool NoRoom(string id) =>
            long.TryParse(DeviceStore.GetString("was/catalog/" + id + "/size"), out long size) && long.TryParse(DeviceStore.GetString("was/free_space"), out long free) && size > free;

        private static void Start(string id, string title, InstallEventHandler handler)
        {
            if (string.IsNullOrEmpty(id)) return;
            var run = new Running { Id = id, Title = title ?? DeviceStore.GetString("was/catalog/" + id + "/title") };
            lock (running)
            {
                if (running.TryGetValue(id, out Running busy))
                {
                    if (!busy.Handlers.Contains(handler)) busy.Handlers.Add(handler);
                    return;
                }
                run.Handlers.Add(handler);
                running[id] = run;
            }
            Raise(run, CallBackEventType.InvokeEventType, 0);
            Step(run, 0);
        }

        /// <summary>The install's next step a second later, raised under the lock that a cancel (from any thread) takes to end it: none after a cancel.</summary>
        private static void Step(Running run, int step)
        {
            run.Timer = Tizen.Applications.MainLoop.AddTimer(1000, () => { lock (running) Next(); });
            void Next()
            {
                if (running.GetValueOrDefault(run.Id) != run) return;
                step++;
                if (step == 1 && NoRoom(run.Id))
                {
                    running.Remove(run.Id);
                    Raise(run, CallBackEventType.DownloadFailedEventType, 0, ErrorCodeEnum.InsufficientStorage);
                    return;
                }
                if (step < 4) Raise(run, CallBackEventType.DownloadProgressEventType, step * 25);
                else if (step == 4) Raise(run, CallBackEventType.DownloadCompleteEventType, 100);
                else if (step == 5) Raise(run, CallBackEventType.InstallProgressEventType, 100);
                else
                {
                    string version = DeviceStore.GetString("was/catalog/" + run.Id + "/version");
                    if (!string.IsNullOrEmpty(run.Title)) DeviceStore.Set("package/" + run.Id + "/title", run.Title);
                    DeviceStore.Set("package/" + run.Id + "/is_need_update", false);
                    DeviceStore.Set("package/" + run.Id + "/version", string.IsNullOrEmpty(version) ? "1.0" : version);
                    running.Remove(run.Id);
                    Raise(run, CallBackEventType.InstallCompleteEventType, 100);
                    return;
                }
                Step(run, step);
            }
        }

        public void Install(InstallControl installControl, InstallEventHandler handler)
        {
            Request("install", installControl?.Id);
            Start(installControl?.Id, null, handler);
        }

        public void InstallApp(Tizen.Applications.AppControl request, InstallEventHandler handler, IntPtr userData)
        {
            Request("install", request?.ToString());
            string id = null, title = null;
            request?.ExtraData?.TryGet("id", out id);
            request?.ExtraData?.TryGet("title", out title);
            Start(id, title, handler);
        }

        public void Update(InstallControl installControl, InstallEventHandler handler)
        {
            Request("update", installControl?.Id);
            Start(installControl?.Id, null, handler);
        }

        /// <summary>An installed app gets start, leaves the device store a second later, then complete (failed for an app not installed).</summary>
        private static void Remove(string id, InstallEventHandler handler)
        {
            if (id == null) return;
            var own = new[] { handler };
            if (DeviceStore.Contains("package/" + id + "/version")) Raise(id, own, CallBackEventType.UninstallStartEventType, 0);
            Tizen.Applications.MainLoop.AddTimer(1000, () =>
            {
                bool installed = DeviceStore.Contains("package/" + id + "/version");
                if (installed) DeviceStore.Remove("package/" + id + "/version");
                Raise(id, own, installed ? CallBackEventType.UninstallCompleteEventType : CallBackEventType.UninstallFailedEventType, 100);
            });
        }

        public void Uninstall(InstallControl installControl, InstallEventHandler handler)
        {
            Request("uninstall", installControl?.Id);
            Remove(installControl?.Id, handler);
        }

        public void UninstallApp(Tizen.Applications.AppControl request, InstallEventHandler handler, IntPtr userData)
        {
            Request("uninstall", request?.ToString());
            string id = null;
            request?.ExtraData?.TryGet("id", out id);
            Remove(id, handler);
        }

        public void CancelDownload(InstallControl installControl, InstallEventHandler handler)
        {
            Request("cancel", installControl?.Id);
            Running run;
            lock (running)
            {
                if (installControl?.Id == null || !running.TryGetValue(installControl.Id, out run)) return;
                Tizen.Applications.MainLoop.RemoveTimer(run.Timer);
                running.Remove(run.Id);
                if (handler != null && !run.Handlers.Contains(handler)) run.Handlers.Add(handler);
            }
            Raise(run, CallBackEventType.DownloadCancelEventType, 0);
        }

        /// <summary>The handler also gets the events of the app's installs and uninstalls, running or later.</summary>
        public void MonitorInstall(InstallControl installControl, InstallEventHandler handler)
        {
            if (installControl?.Id == null || handler == null) return;
            lock (monitors)
            {
                if (!monitors.TryGetValue(installControl.Id, out var list)) monitors[installControl.Id] = list = new List<InstallEventHandler>();
                if (!list.Contains(handler)) list.Add(handler);
            }
        }

        public void CancelMonitorInstall(InstallControl installControl)
        {
            if (installControl?.Id == null) return;
            lock (monitors) monitors.Remove(installControl.Id);
            lock (running) if (running.TryGetValue(installControl.Id, out Running run)) run.Handlers.Clear();
        }

        public void MultiUninstall(string[] storeIds, int count, InstallEventHandler handler, IntPtr userData)
        {
            Request("uninstall", string.Join(",", storeIds ?? new string[0]));
            foreach (string id in storeIds ?? new string[0]) Remove(id, handler);
        }

        public void CancelMultiUninstall(InstallEventHandler handler, IntPtr userData) => Request("cancel uninstall", "");

        public DebugInfo GetDebugInfo() => new DebugInfo();

        /// <summary>The installs that are running.</summary>
        public List<InstallingApp> GetInstallingApps()
        {
            var apps = new List<InstallingApp>();
            lock (running) foreach (var run in running.Values) apps.Add(new InstallingApp { Id = run.Id, Title = run.Title });
            return apps;
        }

        public int GetDeviceNeedMemoryForOperation(NeedMemoryType type, ref List<DeviceNeedMemory> list, ref int count)
        {
            list = new List<DeviceNeedMemory>();
            count = 0;
            return 0;
        }
    }
}
