/*
 * Keeps app tiles in step with app install, update, uninstall and USB storage changes, and sends
 * install, update, uninstall and cancel requests to the WAS layer. Init subscribes handlers to
 * four vconf keys and one EventMediator event, and each handler and public request method hands
 * its work to the ATThreadManager worker thread. Install and update-all requests write a JSON
 * record tagged "AppsTab" to the app-icon vconf key; the handler for that key acts only on records
 * tagged "AppStore". Update-all fills a shared queue that a repeating timer drains one app per
 * tick. The public USB fields are set by callers and are read and then cleared by the USB handler.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using LitJson;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// InstallManager class.
    /// </summary>
    public class InstallManager
    {
        /// <summary>
        /// Created eagerly when the class loads. Because the constructor is private, Instance is
        /// the only way to reach it, and Init must still be called before any notification is
        /// handled.
        /// </summary>
        private static InstallManager instance = new InstallManager();

        /// <summary>
        /// Delegate for USB change.
        /// </summary>
        public delegate void AppsUSBDelegate();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static InstallManager Instance
        {
            get
            {
                // Always returns the same object, so every caller shares the flags, the timer and
                // the update queue.
                return instance;
            }
        }

        /// <summary>
        /// Gets the flag for USB change.
        /// </summary>
        public bool bUSBChanged;

        /// <summary>
        /// Gets the event type of USB change.
        /// </summary>
        public StorageEvent USBEventType;

        /// <summary>
        /// Gets the event handler for app tile status change.
        /// </summary>
        private event EventHandler<object> appTileEventHandlers;

        /// <summary>
        /// event handler for app tile status change..
        /// </summary>
        public event EventHandler<object> AppStatusNotifyEvent
        {
            // The public event only forwards subscriptions to the private delegate, which keeps
            // raising it inside this class.
            add
            {
                appTileEventHandlers += value;
            }

            remove
            {
                appTileEventHandlers -= value;
            }
        }
        
        /// <summary>
        /// Holds the timer while an update-all run is draining UpdateAllAppList and is null
        /// otherwise. CreateTimer replaces it and StopTimer tears it down.
        /// </summary>
        private Timer UpdateAllTimer;

        /// <summary>
        /// App ids still waiting to be updated, in order. UpdateAllApp adds ids without duplicates
        /// and TimerTick takes them from the front.
        /// </summary>
        private List<string> UpdateAllAppList = new List<string>();

        /// <summary>
        /// Set by the first Init and never cleared, so the subscriptions are made only once for the
        /// life of the process.
        /// </summary>
        private bool bInited;

        /// <summary>
        /// Does nothing on purpose. All registration happens in Init so that creating the singleton
        /// has no side effects.
        /// </summary>
        private InstallManager()
        {
            //no thing
        }

        /// <summary>
        /// Init.
        /// </summary>
        public void Init()
        {
            // A later call only logs, so each handler below is registered by the first call alone.
            if (!bInited)
            {
                AppsCommonLogger.Error("Init");
                // The vconf callbacks receive native pointers that the handlers ignore. Handlers
                // that need the new value read the key again with VconfWrapper.GetString.
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_CHANGE, this.OnUSBAppChange);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, this.OnAppChangeFromAppstore);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_INSTALL, this.OnInstalledApp);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_UNINSTALL, this.OnUnInstallApp);
                // The mediator payload is treated as an app id string by OnRemoveDownloadedApp.
                EventMediator.On("EVENT_REMOVE_APP_FROM_DOWNLOADED", OnRemoveDownloadedApp);
                bInited = true;
            }
            else
            {
                AppsCommonLogger.Info("It has been inited.");
            }
        }

        /// <summary>
        /// Acts only when a caller has set bUSBChanged and a USBEventType other than None before
        /// the key changes. It compares the downloaded list before and after a refresh. For
        /// example, if the list is {a,b} before and {a,b,d} after an insert, only d's tile is
        /// updated. If it is {a,b,c} before and {a} after a removal, b and c have their tiles
        /// cleared.
        /// </summary>
        private void OnUSBAppChange(IntPtr node, IntPtr userData)
        {
            try
            {
                // The catch covers only exceptions that come out of the SendTaskToWorkerThread
                // call itself. The work inside the delegate runs on the worker thread.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    if (bUSBChanged && USBEventType != StorageEvent.None)
                    {
                        AppsCommonLogger.Error("OnUSBAppChange USBEventType = " + USBEventType.ToString());
                        // Snapshot of the app ids listed before the refresh, keyed and valued by
                        // the id. Dictionary.Add throws if the same id appears twice in
                        // sectionData0.
                        Dictionary<string, string> appDic = new Dictionary<string, string>();
                        //get orginal added app
                        if ((WASAppListManager.Instance.downloadedCategory != null) && (WASAppListManager.Instance.downloadedCategory.sectionData0.Count > 0))
                        {
                            foreach (var info in WASAppListManager.Instance.downloadedCategory.sectionData0)
                            {
                                string appId = info.extra_app_id;
                                appDic.Add(appId, appId);
                            }
                        }

                        AppsCommonLogger.Error("USB app changed,  refresh downloaded list.");
                        // Must run after the snapshot and before the comparison, so that
                        // sectionData0 holds the new list while appDic still holds the old one.
                        WASAppListManager.Instance.UpdateDownloadList();

                        // On insert, an id that is in the refreshed list but not in the snapshot
                        // is newly visible, so its installed properties are refreshed and it gets
                        // its own notification.
                        if (USBEventType == StorageEvent.Inserted)
                        {
                            AppsCommonLogger.Info("Add USB,  add some app in Downloaded list");
                            if ((WASAppListManager.Instance.downloadedCategory != null) && (WASAppListManager.Instance.downloadedCategory.sectionData0.Count > 0))
                            {
                                foreach (var info in WASAppListManager.Instance.downloadedCategory.sectionData0)
                                {
                                    if (!appDic.ContainsKey(info.extra_app_id))
                                    {
                                        AppsCommonLogger.Info("new added app,  need notify status change. appid = " + info.extra_app_id);
                                        AppTileDataManager.Instance.UpdatePropertyForInstalledApp(info.extra_app_id);
                                        AppTileDataManager.Instance.NotifyTileDataChanged(info.extra_app_id);
                                    }
                                }
                            }
                        }
                        else if (USBEventType == StorageEvent.Removed)
                        {
                            // On removal, every id still present after the refresh is struck from
                            // the snapshot, so appDic ends up holding only the apps that
                            // disappeared.
                            AppsCommonLogger.Info("Remove USB,  remove some app in Downloaded list");
                            if ((WASAppListManager.Instance.downloadedCategory != null) && (WASAppListManager.Instance.downloadedCategory.sectionData0.Count > 0))
                            {
                                foreach (var info in WASAppListManager.Instance.downloadedCategory.sectionData0)
                                {
                                    if (appDic.ContainsKey(info.extra_app_id))
                                    {
                                        appDic.Remove(info.extra_app_id);
                                    }
                                }
                            }

                            foreach (var item in appDic)
                            {
                                AppsCommonLogger.Info("removed app,  need notify status change. appid = " + item.Key);
                                // Resets seven installed-state properties on each vanished app
                                // with an empty value and a false flag, then sends one change
                                // notification per app.
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.install_progress, string.Empty, false, -1);
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.is_installed, string.Empty, false, -1);
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.subtitle, string.Empty, false, -1);
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.is_reinstall, string.Empty, false, -1);
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.is_lock, string.Empty, false, -1);
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.is_need_update, string.Empty, false, -1);
                                AppTileDataManager.Instance.UpdateTileProperty(item.Key, AppTileDataManager.PropertyType.is_usb_installed, string.Empty, false, -1);
                                AppTileDataManager.Instance.NotifyTileDataChanged(item.Key);
                            }
                        }

                        // Clearing both fields means later changes to the key do nothing until a
                        // caller sets the USB fields again.
                        bUSBChanged = false;
                        USBEventType = StorageEvent.None;
                    }

                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Removes the tile of the app whose id arrives as the mediator payload. A null payload is
        /// ignored, and a payload that is not a string throws an InvalidCastException inside the
        /// worker delegate.
        /// </summary>
        private void OnRemoveDownloadedApp(object obj)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    if (obj != null)
                    {
                        string appid = (string)obj;
                        AppsCommonLogger.Info("OnRemoveDownloadedApp appid = " + appid);
                        WASAppListManager.Instance.RemoveInsatalledApp(appid);
                    }

                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Reads the uninstalled app id from the uninstall key. It changes tiles only when a
        /// DOWNLOADED tile exists for that id, so a notification for an id without such a tile only
        /// logs.
        /// </summary>
        private void OnUnInstallApp(IntPtr node, IntPtr userData)
        {

            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
            {
                AppsCommonLogger.Error("OnAppUnInstall start.");
                // An empty or missing value skips all the tile work, but both log lines still run.
                string appId = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_UNINSTALL);
                if (!string.IsNullOrEmpty(appId))
                {
                    if (AppTileDataManager.Instance.IsTileExist(appId, "DOWNLOADED"))
                    {
                        WASAppListManager.Instance.RemoveInsatalledApp(appId);
                        // After the list entry is removed, the tile's is_installed and subtitle
                        // are reset and listeners are notified once.
                        AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_installed, string.Empty, false, -1);
                        AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.subtitle, string.Empty, false, -1);
                        AppTileDataManager.Instance.NotifyTileDataChanged(appId);
                    }
                    else
                    {
                        AppsCommonLogger.Error("Already removed this app,  don't need do anything.");
                    }
                }
                AppsCommonLogger.Error("OnAppUnInstall end.");
                return null;
            }, null);
        }

        /// <summary>
        /// Runs when the install key names an app. If the app already has a DOWNLOADED tile, or
        /// InstallingAppManager still tracks it as installing (InstallApp, UpdateApp or a reinstall
        /// put it there), the tile is refreshed and the app leaves the installing set. Otherwise
        /// the app info is fetched from WAS, a new tile is built, and its age lock, installed flag
        /// and subtitle are set.
        /// </summary>
        private void OnInstalledApp(IntPtr node, IntPtr userData)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    AppsCommonLogger.Error("OnInstallApp start.");
                    string appId = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_INSTALL);
                    if (AppTileDataManager.Instance.IsTileExist(appId, "DOWNLOADED") || InstallingAppManager.Instance.IsAppInstalling(appId))
                    {
                        AppsCommonLogger.Error("Already installed this app,  update property for it.");
                        AppTileDataManager.Instance.UpdatePropertyForInstalledApp(appId);
                        AppTileDataManager.Instance.NotifyTileDataChanged(appId);
                        // Removing the app here is what lets later InstallApp or UpdateApp calls
                        // for the same id pass their "already installing" check.
                        InstallingAppManager.Instance.RemoveInstallingApp(appId);
                    }
                    else
                    {
                        JsonData appInfo = WasWrapper.GetAppInfo(appId);
                        TileData tile = WASAppListManager.Instance.GetNewTileData(appInfo);
                        // The tile is added only when GetNewTileData returns one that is not
                        // hidden. The property updates below run either way.
                        if ((tile != null) && (tile.is_hidden == false))
                        {
                            WASAppListManager.Instance.AddInsatallApp(tile, "AppInstalled");
                        }

                        bool bAgeLock = false;
                        // The age lock defaults to false and is set only when app_age_limit is
                        // present and BrazilLockManager says that limit needs a lock.
                        if (appInfo["app_age_limit"] != null)
                        {
                            string appAgeLimit = appInfo["app_age_limit"].ToString();
                            if (BrazilLockManager.Instance.IsNeedAgeLock(appAgeLimit))
                            {
                                bAgeLock = true;
                            }
                        }

                        AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_agelock, string.Empty, bAgeLock, -1);
                        AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_installed, string.Empty, true, -1);
                        // The subtitle is the localized "installed" text looked up by its string
                        // id.
                        AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.subtitle, AppsLanguageResources.GetText("COM_TV_SID_INSTALLED"), false, -1);
                        AppTileDataManager.Instance.NotifyTileDataChanged(appId);

                        AppsCommonLogger.Error("OnInstallApp end.");
                    }

                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// update app with time interval.
        /// </summary>
        public void UpdateAllApp()
        {
            // Collects every downloaded app that WAS reports as needing an update and is not
            // already installing, then starts the timer that feeds UpdateApp one id at a time.
            AppsCommonLogger.Error(string.Empty);

            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    // Walks the downloaded section as it stands when the worker runs and makes one
                    // WAS info query per tile.
                    foreach (TileData item in WASAppListManager.Instance.downloadedCategory.sectionData0)
                    {
                        string appId = item.extra_app_id;
                        JsonData appInfo = WasWrapper.GetAppInfo(appId);
                        if (appInfo != null)
                        {
                            bool bUpdate;
                            // A missing key gives null, which TryParse rejects, so that app is
                            // skipped. TryParse ignores letter case, so "True" and "false" are
                            // both read.
                            bool bSuccess = bool.TryParse(appInfo["is_need_update"]?.ToString(), out bUpdate);
                            if (bSuccess == true)
                            {
                                if ((bUpdate == true) && InstallingAppManager.Instance.IsAppInstalling(appId) == false)
                                {
                                    AppsCommonLogger.Error(appId + " is need to update");
                                    // The duplicate check keeps an id from being queued twice if
                                    // update-all runs again before the queue is empty.
                                    if (!UpdateAllAppList.Contains(appId))
                                    {
                                        UpdateAllAppList.Add(appId);
                                    }
                                }
                            }
                        }
                    }

                    AppsCommonLogger.Error("UpdateAllAppList.Count: " + UpdateAllAppList.Count);

                    // With a 400 ms interval and three queued apps, updates start at about 400,
                    // 800 and 1200 ms. The tick at about 1600 ms finds the queue empty and stops
                    // the timer.
                    UpdateAllWithTimeInterval(400);

                    AppsCommonLogger.Error("OnUpdateAllClicked End!");
                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("OnUpdateAllClicked fail . " + e.Message);
            }
        }

        /// <summary>
        /// update app with time interval.
        /// </summary>
        /// <param name="milliSec">timer interval.</param>
        public void UpdateAllWithTimeInterval(uint milliSec)
        {
            AppsCommonLogger.Error(string.Empty);
            // Stopping first makes sure only one timer drains the queue. Calling this again
            // restarts the interval from zero.
            StopTimer();
            CreateTimer(milliSec);
        }

        /// <summary>
        /// System.Timers.Timer repeats by default and raises Elapsed on a thread-pool thread, so
        /// TimerTick keeps firing until StopTimer runs.
        /// </summary>
        private void CreateTimer(uint milliSec)
        {
            AppsCommonLogger.Error("milliSec = " + milliSec);

            // Also stopped here so that a direct call cannot leave an older timer still attached
            // to TimerTick.
            StopTimer();
            UpdateAllTimer = new Timer(milliSec);
            UpdateAllTimer.Elapsed += this.TimerTick;
            UpdateAllTimer.Start();
        }

        /// <summary>
        /// Stops the timer, detaches the handler and disposes it. Setting the field to null makes
        /// repeated calls do nothing.
        /// </summary>
        private void StopTimer()
        {
            if (UpdateAllTimer != null)
            {
                UpdateAllTimer.Stop();
                UpdateAllTimer.Elapsed -= this.TimerTick;
                UpdateAllTimer.Dispose();

                UpdateAllTimer = null;
            }
        }

        /// <summary>
        /// Each tick handles only the front id. It asks UpdateApp to start that update, writes an
        /// UpdateApp record to the app-icon key, and then drops the id from the queue. An empty
        /// queue or an exception stops the timer; after an exception, the ids that were not reached
        /// stay queued for a later run.
        /// </summary>
        private void TimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Error("Add time interval to avoid installing at the same time");
            try
            {
                if (UpdateAllAppList == null || UpdateAllAppList.Count <= 0)
                {
                    StopTimer();
                    AppsCommonLogger.Error("UpdateAll complete");
                    return;
                }


                if (UpdateAllAppList != null)
                {
                    string appId = UpdateAllAppList[0];
                    // UpdateApp only queues work for the worker thread, so the tick goes on before
                    // the update request reaches WAS.
                    UpdateApp(appId);
                    AppsCommonLogger.Error("model.Id = " + appId + ", update handling start");

                    // One UpdateApp entry with an empty icon and the app id. The record as a whole
                    // becomes {"From":"AppsTab","UpdateApp":[{"appIcon":"","appId":id}]}.
                    JsonData cacheStruct = new JsonData()
                    {
                        {"appIcon", ""},
                        { "appId", appId }
                    };

                    JsonData appIconData = new JsonData();
                    appIconData.Add("From", "AppsTab");
                    appIconData["UpdateApp"] = new JsonData();
                    appIconData["UpdateApp"].SetJsonType(JsonType.Array);
                    appIconData["UpdateApp"].Add(cacheStruct);

                    // The write triggers OnAppChangeFromAppstore, which returns early because the
                    // record's From value is "AppsTab" and not "AppStore".
                    VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, appIconData.ToJson());

                    // List.Remove deletes the first match, which is the front entry just handled,
                    // because the queue holds no duplicates.
                    UpdateAllAppList.Remove(appId);
                    AppsCommonLogger.Error("Update Waiting Count: " + UpdateAllAppList.Count);
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("OnUpdateAllClicked fail . " + ex.Message);
                StopTimer();
            }
        }

        /// <summary>
        /// check whether there is app need update.
        /// </summary>
        /// <returns>whether there is app need update or not</returns>
        public bool CheackHasAppNeedToUpdate()
        {
            // Does the same test as UpdateAllApp, but synchronously on the caller's thread, and
            // returns true at the first app that needs an update and is not installing. An empty
            // or missing section, or any exception, gives false.
            try
            {
                AppsCommonLogger.Error(string.Empty);
                if (WASAppListManager.Instance.downloadedCategory == null || WASAppListManager.Instance.downloadedCategory.sectionData0.Count < 1)
                {
                    AppsCommonLogger.Error("there is no app in downloadedCategory.sectionData0");
                    return false;
                }

                foreach (TileData item in WASAppListManager.Instance.downloadedCategory.sectionData0)
                {
                    string appId = item.extra_app_id;
                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        bool bUpdate;
                        // A value that is missing or cannot be parsed is not counted as needing an
                        // update.
                        bool bSuccess = bool.TryParse(appInfo["is_need_update"]?.ToString(), out bUpdate);
                        if (bSuccess == true)
                        {
                            if (bUpdate == true)
                            {
                                if (InstallingAppManager.Instance.IsAppInstalling(appId) == false)
                                {
                                    AppsCommonLogger.Error(appId + " is need to update");
                                    return true;
                                }
                                else
                                {
                                    AppsCommonLogger.Error(appId + " is installng");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("CheckWhetherNeedUpdate fail . " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Reads the record in the app-icon key and acts only when From is exactly "AppStore",
        /// compared with case. It checks the sections in a fixed order: InstallAppIcon, RemoveApp,
        /// ReinstallApp, UpdateApp. Only the first one present is handled.
        /// </summary>
        private void OnAppChangeFromAppstore(IntPtr node, IntPtr userData)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    JsonData cacheAppIcon = GetAppIcon();
                    if (cacheAppIcon == null)
                    {
                        AppsCommonLogger.Error("cacheAppIcon is null");
                        return null;
                    }

                    string from = cacheAppIcon["From"]?.ToString();
                    AppsCommonLogger.Error("from =" + from);
                    if (string.IsNullOrEmpty(from) || !from.Equals("AppStore"))
                    {
                        AppsCommonLogger.Error("From is null/ It is not from AppStore");
                        return null;
                    }

                    if (cacheAppIcon["InstallAppIcon"] != null)
                    {
                        AppsCommonLogger.Error("Install app.");

                        TileData app = new TileData();
                        // One TileData is filled from the first entry that has both appId and
                        // appIcon, and the loop breaks after that entry, so at most one app is
                        // added per record.
                        foreach (JsonData item in cacheAppIcon["InstallAppIcon"])
                        {
                            if (item != null && item["appId"] != null && item["appIcon"] != null)
                            {
                                app.extra_app_id = item["appId"].ToString();
                                app.type = "VPATDownloadaedAppTile";
                                app.title = item["appTitle"]?.ToString();
                                // An empty icon string means no icon was supplied, so the icon is
                                // fetched through the server download helper.
                                if (item["appIcon"].ToString() == "")
                                {
                                    app.focused_icon = AppsCommonFunction.Instance.GetDownloadAppIconWhileInstallFromServer(app.extra_app_id);
                                }
                                else
                                {
                                    app.focused_icon = item["appIcon"].ToString();
                                }

                                AppsCommonLogger.Error("installingApp appId = " + item["appId"].ToString() + ", appIcon = " + item["appIcon"].ToString());

                                // The new tile starts at progress 0 with its progress display on,
                                // until install events update it.
                                app.install_progress = 0;
                                app.is_need_show_progress = true;
                                WASAppListManager.Instance.AddInsatallApp(app, "AppStartInstall");
                                new InstallControl(item["appId"].ToString());
                                WASEventMonitor.Instance.MonitorAppEvent(item["appId"].ToString());
                                WASEventMonitor.Instance.StartInstallEvent(item["appId"].ToString());
                                break;
                            }
                        }
                    }
                    else if (cacheAppIcon["RemoveApp"] != null)
                    {
                        AppsCommonLogger.Error("Remove app.");
                        // Unlike the install and update sections, removal goes through every entry
                        // that has an appId.
                        foreach (JsonData item in cacheAppIcon["RemoveApp"])
                        {
                            if (item != null && item["appId"] != null)
                            {
                                AppsCommonLogger.Error("Remove appId = " + item["appId"].ToString());
                                WASEventMonitor.Instance.MonitorAppEvent(item["appId"].ToString());
                                WASAppListManager.Instance.RemoveInsatalledApp(item["appId"].ToString());
                            }
                        }
                    }
                    else if (cacheAppIcon["ReinstallApp"] != null)
                    {
                        AppsCommonLogger.Error("ReinstallApp");
                        foreach (JsonData item in cacheAppIcon["ReinstallApp"])
                        {
                            if (item != null && item["appId"] != null)
                            {
                                string appId = item["appId"].ToString();

                                AppsCommonLogger.Error("ReinstallApp appId = " + appId);
                                // A reinstall marks the app as installing and sets is_reinstall.
                                // When the install key later names the app, OnInstalledApp takes
                                // its first branch because the app is still tracked as installing.
                                InstallingAppManager.Instance.AddInstallingApp(appId);
                                AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_reinstall, string.Empty, true, -1);
                                WASEventMonitor.Instance.MonitorAppEvent(appId);
                                WASEventMonitor.Instance.StartInstallEvent(appId);
                            }
                        }

                    }
                    else if (cacheAppIcon["UpdateApp"] != null)
                    {
                        AppsCommonLogger.Error("Update app.");

                        TileData app = new TileData();
                        // Like the install section, only the first entry with both appId and
                        // appIcon is handled. No tile is added; the app is only marked installing
                        // and monitored.
                        foreach (JsonData item in cacheAppIcon["UpdateApp"])
                        {
                            if (item != null && item["appId"] != null && item["appIcon"] != null)
                            {
                                string appId = item["appId"].ToString();

                                app.extra_app_id = appId;
                                app.focused_icon = item["appIcon"].ToString();
                                app.type = "VPATDownloadaedAppTile";

                                if (item["appIcon"].ToString() == "")
                                {
                                    app.focused_icon = AppsCommonFunction.Instance.GetDownloadAppIconWhileInstallFromServer(app.extra_app_id);
                                }
                                else
                                {
                                    app.focused_icon = item["appIcon"].ToString();
                                }

                                AppsCommonLogger.Error("installingApp appId = " + appId + ", appIcon = " + item["appIcon"].ToString());

                                InstallingAppManager.Instance.AddInstallingApp(app.extra_app_id);
                                WASEventMonitor.Instance.MonitorAppEvent(appId);
                                WASEventMonitor.Instance.StartInstallEvent(appId);

                                break;
                            }
                        }
                    }
                    else
                    {
                        AppsCommonLogger.Error("error occur.");
                    }

                    AppsCommonLogger.Error("OnAppChangeFromAppstore end.");

                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Clear cache app.
        /// </summary>
        public void ClearAppIconCache()
        {
            try
            {
                AppsCommonLogger.Error("ClearAppIconCache");

                // After this write, GetAppIcon finds an empty value and returns null.
                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, string.Empty);

                AppsCommonLogger.Error("ClearAppIconCache end");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Get cache app.
        /// </summary>
        /// <returns>cache app list</returns>
        public JsonData GetAppIcon()
        {
            try
            {
                AppsCommonLogger.Error("GetAppIcon");

                // A missing or empty value gives null, and so does JSON that LitJson cannot parse,
                // because the exception is caught and logged.
                string appIconValue = VconfWrapper.GetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON);
                if (string.IsNullOrEmpty(appIconValue))
                {
                    AppsCommonLogger.Error("There is no cached icon.");
                }
                else
                {
                    return JsonMapper.ToObject(appIconValue);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Install app.
        /// </summary>
        /// <param name="appID">app id.</param>
        /// <param name="path">path info for GAME.</param>
        /// <param name="bPremiumGame">flag of premium GAME.</param>
        /// <param name="bMultiScreen">flag of Multiscreen.</param>
        /// <param name="title">app title.</param>
        /// <param name="iconUrl">app icon.</param>
        /// <param name="bReinstall">flag of reinstall for app.</param>
        public void InstallApp(string appID, string path = "", bool bPremiumGame = false, bool bMultiScreen = false, string title = "", string iconUrl = "", bool bReinstall = false)
        {
            try
            {
                // On the worker thread, the app is rejected if it is already installing. Otherwise
                // it is marked installing, its install events are monitored, and an AppControl
                // carrying its id is passed to WAS. The routing depends on whether the app is a
                // beta-test app, a known built-in app, or a normal app.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    AppsCommonLogger.Error("appID: " + appID + ",path :" + path + " ,iconUrl:" + iconUrl);

                    if (InstallingAppManager.Instance.IsAppInstalling(appID) == true)
                    {
                        AppsCommonLogger.Error("[InstallController] installApp already installing");
                        // Returning here also skips SaveInstalledAppIcon, so a rejected request
                        // leaves the app-icon key unchanged.
                        return null;
                    }

                    InstallingAppManager.Instance.AddInstallingApp(appID);
                    AppControl appControl = new AppControl();
                    // The null-conditional Add skips the extra data if ExtraData is null.
                    appControl.ExtraData?.Add("id", appID);

                    AppsCommonLogger.Error("bReinstall = " + bReinstall);
                    if (bReinstall)
                    {
                        appControl.ExtraData?.Add("reinstall", "true");
                    }

                    WASEventMonitor.Instance.MonitorAppEvent(appID);
                    WASEventMonitor.Instance.StartInstallEvent(appID);
                    if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
                    {
                        AppsCommonLogger.Error("Install Beta Test app, appID = " + appID);

                        // A beta-test app that is also built in gets the built_in_app and
                        // install_now flags. Other beta-test apps are sent with only the id and,
                        // if set, the reinstall flag.
                        if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                        {
                            AppsCommonLogger.Error("install built in app.");
                            appControl.ExtraData?.Add("built_in_app", "true");
                            appControl.ExtraData?.Add("install_now", "true");
                        }
                        else
                        {
                            AppsCommonLogger.Error("Install Beta Test was app.");
                        }

                        WasWrapper.InstallApp(appControl, null);
                    }
                    else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID))
                    {
                        AppsCommonLogger.Error("reinstall built in app.");
                        appControl.ExtraData?.Add("built_in_app", "true");
                        appControl.ExtraData?.Add("install_now", "true");
                        WasWrapper.InstallApp(appControl, null);
                    }
                    else
                    {
                        AppsCommonLogger.Error("Install normal was app");
                        WasWrapper.InstallApp(appControl, null);
                    }

                    AppsCommonLogger.Error(string.Empty);

                    // Written after the install request, as a ReinstallApp or an InstallAppIcon
                    // record tagged "AppsTab".
                    SaveInstalledAppIcon(appID, iconUrl, title, bReinstall);
                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// update app.
        /// </summary>
        /// <param name="appID">app id.</param>
        public void UpdateApp(string appID)
        {
            // Has the same guard as InstallApp: an app already installing is skipped. Otherwise
            // the app is marked installing and its events are monitored before WAS is asked to
            // update it.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
            {
                AppsCommonLogger.Error(string.Empty);
                if (InstallingAppManager.Instance.IsAppInstalling(appID) == true)
                {
                    AppsCommonLogger.Error("[InstallController] UpdateApp already installing");
                    return null;
                }

                InstallingAppManager.Instance.AddInstallingApp(appID);
                WASEventMonitor.Instance.MonitorAppEvent(appID);
                WASEventMonitor.Instance.StartInstallEvent(appID);
                WasWrapper.UpdateApp(new InstallControl(appID), null);

                AppsCommonLogger.Error("UpdateApp");
                return null;
            }, null);

           
        }

        /// <summary>
        /// Overwrites the app-icon key with one record. For example, a normal install of app x with
        /// no icon or title writes
        /// {"From":"AppsTab","InstallAppIcon":[{"appId":"x","appIcon":"","appTitle":""}]}. With
        /// bReinstall the array is named ReinstallApp instead.
        /// </summary>
        private void SaveInstalledAppIcon(string appId, string appIcon, string appTitle, bool bReinstall = false)
        {
            try
            {
                AppsCommonLogger.Error("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon);
                JsonData appInfoJson = new JsonData();
                appInfoJson.Add("appId", appId);
                appInfoJson.Add("appIcon", appIcon);
                appInfoJson.Add("appTitle", appTitle);

                JsonData appIconJson = new JsonData();
                appIconJson.Add("From", "AppsTab");
                if (bReinstall)
                {
                    appIconJson["ReinstallApp"] = new JsonData();
                    // SetJsonType makes the property a JSON array before Add is called, so it
                    // serializes as a one-element list.
                    appIconJson["ReinstallApp"].SetJsonType(JsonType.Array);
                    appIconJson["ReinstallApp"].Add(appInfoJson);
                }
                else
                {
                    appIconJson["InstallAppIcon"] = new JsonData();
                    appIconJson["InstallAppIcon"].SetJsonType(JsonType.Array);
                    appIconJson["InstallAppIcon"].Add(appInfoJson);
                }

                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, appIconJson.ToJson());

                AppsCommonLogger.Error("SaveInstalledAppIcon End.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// uninstall app.
        /// </summary>
        /// <param name="appID">app id.</param>
        public void UninstallApp(string appID)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    // Monitoring starts before any of the uninstall calls below. Tiles are not
                    // changed here; OnUnInstallApp updates them when the uninstall key changes.
                    WASEventMonitor.Instance.MonitorAppEvent(appID);

                    AppsCommonLogger.Error("UninstallApp start.");

                    // Beta-test apps and built-in apps go through the id-based UninstallApp
                    // overload only when WAS reports that the method exists. Any other case falls
                    // through to the InstallControl overload.
                    if (BetaTestDataManager.Instance.IsBetaTestApp(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
                    {
                        AppsCommonLogger.Error("Uninstall beta test app.");
                        WasWrapper.UninstallApp(appID, true, WASEventMonitor.Instance.RegisterWasEventNotify);
                    }
                    else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
                    {
                        AppsCommonLogger.Error("After Leave,  Uninstall built in app.");
                        WasWrapper.UninstallApp(appID, true, WASEventMonitor.Instance.RegisterWasEventNotify);
                    }
                    else
                    {
                        AppsCommonLogger.Error("use original api to Uninstall was app");

                        InstallControl info = new InstallControl(appID);
                        // The fallback path always sets IsForced on the request.
                        info.IsForced = true;
                        WasWrapper.UninstallApp(info, null);
                    }

                    AppsCommonLogger.Error("UninstallApp end.");

                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// cancel the installation of app.
        /// </summary>
        /// <param name="appID">app id.</param>
        public void CancelInstallApp(string appID)
        {
            // Cancels only apps currently tracked as installing, and is refused while an app sync
            // is clearing or updating, or when the app is in the sync list. The app is not removed
            // from the installing set here.
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object o)
                {
                    AppsCommonLogger.Error("CancelInstallApp appID = " + appID);
                    if (InstallingAppManager.Instance.IsAppInstalling(appID) == true)
                    {
                        Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus syncState = AppSyncManager.GetAppSyncState();
                        AppsCommonLogger.Error("syncState = " + syncState.ToString());
                        // Either in-progress sync state makes the cancel a logged no-op.
                        if (syncState == Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus.ClearInProgress || syncState == Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus.UpdateInProgress)
                        {
                            AppsCommonLogger.Error("Sync not complete, can not cancel");
                            return null;
                        }

                        if (AppSyncManager.ValidateAppidInAppSyncList(appID) == true)
                        {
                            AppsCommonLogger.Error("This app is in AppSynclist,  can't cancel install.");
                            return null;
                        }

                        InstallControl infomation = new InstallControl(appID);
                        WASEventMonitor.Instance.MonitorAppEvent(appID);
                        WasWrapper.CancelInstallApp(infomation, null);

                        AppsCommonLogger.Error("CancelInstallApp() ");
                    }

                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }
    }
}
