/*
 * Connects the store UI to the web app install service and turns that service's progress reports
 * into store events. InstallApp, UpdateApp and CancelInstallApp check the request and pass it to
 * WasWrapper, always with RegisterWasEventNotify as the callback. That callback moves each report
 * onto the UI task scheduler and hands it to InstallCallback. InstallCallback maps the service
 * event code to a CallbackEvent name, updates the AppModel, shows toasts, voice guide text or
 * failure popups, and then rebroadcasts the event both by name and on a per-app "EVENT_ID_"
 * channel. Several methods write a one-entry JSON record to the VCONF_APPSTORE_APP_ICON key to
 * add, update or remove apps-tab entries. Init must run first to subscribe to activation, WAS
 * install and launch-wrapper update events; on activation, installs already in progress are listed
 * and monitored, optionally after a one-shot timer delay, so their reports follow the same path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Debug = System.Diagnostics.Debug;
using LitJson;
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.DownloadableApplications;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// 封装应用的安装、更新、取消安装以及安装状态的监听，
    /// 并将安装事件转换后分发给界面。
    /// </summary>
    public class InstallWrapper
    {
        /// <summary>
        /// Ids handed to WasWrapper.UnmonitorWebAppInstallStatus by UnmonitorApp; entries are held
        /// as object and turned into id strings with ToString.
        /// </summary>
        private static List<object> monitorAppList = new List<object>();
        /// <summary>
        /// The only delay timer for MonitorStatus; CreateTimer and RemoveTimer stop and dispose any
        /// previous instance first, so at most one is alive.
        /// </summary>
        private static Timer GetInstallingAppTimer = null;

        /// <summary>
        /// Init
        /// </summary>
        public static void Init()
        {
            // Init keeps no state of its own; it only registers the three handlers below, while
            // InstallNotifyCallback is called directly by InstallApp rather than through a
            // subscription.
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // 订阅Active，显示安装中列表。
            EventMediator.On("EVENT_ON_ACTIVE", GetInstallingApps);

            AppsLogger.Log("1", AppsLogger.LogLevel.LOG_ERROR);

            // 订阅在WASDownload中安装的应用。
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_INSTALL, OnWASAppInstall);

            AppsLogger.Log("2", AppsLogger.LogLevel.LOG_ERROR);

            // install not from AppStore
            EventMediator.On("EVENT_LAUNCH_WRAPPER_UPDATE_EVENT", InstallCallback);

            AppsLogger.Log("3", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// SE：安装事件监听
        /// </summary>
        private static void InstallNotifyCallback(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The "as" cast turns any non-JsonData argument into null, which the guard below
            // rejects before anything is emitted.
            JsonData data = obj as JsonData;
            AppsLogger.Log("InstallNotifyCallback:" + data);
            try
            {
                // These checks reject keys whose value is null; any exception from reading keys or
                // parsing values further down is logged by the catch at the end, and no event is
                // triggered.
                if (null == data || null == data["eventType"] || null == data["appID"])
                {
                    AppsLogger.Log("eventType || appID is empty!!!");
                    return;
                }

                // eventType must be the name of a SyncEvent member, as InstallApp supplies through
                // ToString(); any other text makes Enum.Parse throw, and the catch logs it.
                CommonDefines.SyncEvent eventType = (CommonDefines.SyncEvent)Enum.Parse(typeof(CommonDefines.SyncEvent), data["eventType"].ToString());
                string appID = data["appID"].ToString();
                string emitEvent = string.Empty;

                switch (eventType)
                {
                    case CommonDefines.SyncEvent.InstallButtonClicked:
                        AppsLogger.Log("InstallButtonClicked event");
                        emitEvent = CommonDefines.CallbackEvent.DOWNLOAD_START;
                        // The payload is changed in place, so listeners see the callback event
                        // name instead of the SyncEvent name that came in.
                        data["eventType"] = emitEvent;

                        // This case needs path, title, icon and both flags; InstallApp always sets
                        // them, and the flags are read back by parsing the string form of the
                        // stored bool.
                        string path = data["path"].ToString();
                        string title = data["title"].ToString();
                        string icon = data["icon"].ToString();
                        bool bPremiumGame = bool.Parse(data["bPremiumGame"].ToString());
                        bool bMultiScreen = bool.Parse(data["bMultiScreen"].ToString());
                        AppsLogger.Log("appID:" + appID + ",eventType:" + emitEvent + ",path:" + path + ",bPremiumGame:"+ bPremiumGame + ",bMultiScreen:" +bMultiScreen
                            +",title:" + title + ",icon:" + icon);
                        // The app is added to MyApps with Installing status and progress 0 before
                        // InstallApp sends the request to WasWrapper, so the UI can show it before
                        // the first service callback.
                        AddAppToMyapps(appID, path, title, icon);
                        break;
                    case CommonDefines.SyncEvent.RattingButtonClicked:
                        AppsLogger.Log("RattingButtonClicked event");
                        // The rating case only renames the event; starNum passes through to
                        // listeners unchanged.
                        emitEvent = CommonDefines.CallbackEvent.SYNC_RATTING_STATE;
                        data["eventType"] = emitEvent;
                        AppsLogger.Log("appID:" + appID + ",eventType:" + emitEvent + ",starNum:" + data["starNum"]);
                        break;

                    default:
                        AppsLogger.Log("Unknow event");
                        break;
                }

                // The default case leaves emitEvent empty, so unknown event types are logged and
                // dropped without any trigger.
                if (emitEvent != string.Empty)
                {
                    // Each event goes out twice: by name for general listeners and on the per-app
                    // channel. For example, appID "abc" also triggers "EVENT_ID_abc".
                    EventMediator.Trigger(emitEvent, data);
                    EventMediator.Trigger("EVENT_ID_" + appID, data);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("InstallNotifyCallback exception e = " + e.Message);
            }
        }


        //---------to show toast when update app
        private static void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode
            , IntPtr userData)
        {
            // The empty task exists only to give a continuation that runs on the UI task
            // scheduler. That way InstallCallback, which changes models and shows toasts and
            // popups, never runs on the thread that called this callback.
            Task.Factory.StartNew(() =>
            {
                return;
            }).ContinueWith((t) =>
            {
            AppsLogger.Log("storeId = " + storeId + ", type = " + type + ", progress = " + progress);
            // Both enum values are stored as ints because InstallCallback casts eventType back to
            // CallBackEventType; the id goes under "app_id", the key InstallCallback requires.
            JsonData data = new JsonData() {
                ["app_id"] = storeId,
                ["eventType"] = (int)type,
                ["progress"] = progress,
                ["errorCode"] = (int)errorcode,
            };
            InstallCallback(data);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// 注意此处我们自定义了eventType，为了技术层面的区分，我们可以做个映射转换
        //请在下面InstallCallback方法中做转化
        /// </summary>
        /// <param name="obj">包含下面数据格式的JsonData对象</param>
        /// app_id:string
        /// eventType:CallBackEventType
        /// progress:int
        /// errorcode:ErrorCodeEnum
        private static void InstallCallback(object obj)
        {
            // Payloads reach here from RegisterWasEventNotify or from
            // "EVENT_LAUNCH_WRAPPER_UPDATE_EVENT"; both must carry app_id and a numeric eventType,
            // and checks run in order data, eventType, app_id.
            JsonData data = obj as JsonData;
            AppsLogger.Log(data);
            if (null == data)
            {
                AppsLogger.Log("data is empty!!!");
                return;
            }

            if (null == data["eventType"])
            {
                AppsLogger.Log("eventType is empty!!!");
                return;
            }

            if (null == data["app_id"])
            {
                AppsLogger.Log("app_id is empty!!!");
                return;
            }

            // bLaunchUpdate stays 0 unless the payload carries it, and RegisterWasEventNotify
            // never does. At 1, start, complete and failure are reported with toasts, and failures
            // skip the popup and the apps-tab removal.
            int bLaunchUpdate = 0;
            if (data.ContainsKey("bLaunchUpdate") && null != data["bLaunchUpdate"])
            {
                // The explicit int conversion means bLaunchUpdate must be stored as a number, not
                // as a string or bool.
                bLaunchUpdate = (int)data["bLaunchUpdate"];
            }
            AppsLogger.Log("bLaunchUpdate : " + bLaunchUpdate);

            // The model is fetched once here and used by the switch cases and by
            // UpdateFromInstallCB after them.
            AppModel appModel = AppModelContainer.GetAppModel((string)data["app_id"]);
            // eventType is still the numeric CallBackEventType at this point; each mapped case
            // overwrites it with a CallbackEvent string before the triggers at the end.
            switch ((AppManager.CallBackEventType)(int)data["eventType"])
            {
                case AppManager.CallBackEventType.InvokeEventType:
                    // InvokeEventType marks the start of a request; it is reported to listeners as
                    // DOWNLOAD_PROGRESS and resets the model's progress to 0.
                    data["eventType"] = CommonDefines.CallbackEvent.DOWNLOAD_PROGRESS;
                    if (true == appModel.IsReinstall && DeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder sb = new StringBuilder();
                        string startString = StoreResources.GetText(SIDConstants.SID_COM_SID_START);
                        // When the language code contains "en", the literal "started" replaces the
                        // localized start text, giving for example "Title <reinstall text>
                        // started".
                        if(DeviceInfo.Instance.Lang.Contains("en"))
                        {
                            startString = "started";
                        }
                        sb.Append(appModel.app_title).Append(" ").Append(StoreResources.GetText(SIDConstants.SID_TV_SID_REINSTALL)).Append(" ").Append(startString);
                        // The voice guide text is built only for reinstalls while TTS is on; in
                        // every other case nothing is spoken.
                        VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
                    }
                    appModel.InstallProgress = 0;
                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eStartUpdate);
                    }
                    break;
                case AppManager.CallBackEventType.DownloadProgressEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.DOWNLOAD_PROGRESS;
                    break;
                case AppManager.CallBackEventType.DownloadCompleteEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.DOWNLOAD_SUCCESS;
                    break;
                case AppManager.CallBackEventType.DownloadFailedEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.DOWNLOAD_FAILED;
                    // Launch-wrapper updates only get a failure toast. Other failures show the
                    // error popup unless CommonOperation.DetailShowErrorPopup is true, and then
                    // always remove the app from the apps tab.
                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateFailed);
                    }
                    else
                    {
                        AppsLogger.Log("CommonOperation.DetailShowErrorPopup : " + CommonOperation.DetailShowErrorPopup);
                        if (false == CommonOperation.DetailShowErrorPopup)
                        {
                            ShowInstallFailPopup(data);
                        }
                        // The removal happens even when the popup is skipped, so a failed download
                        // never leaves a stale apps-tab entry.
                        RemoveAppFromAppsTab(appModel.AppId);
                    }
                    break;
                case AppManager.CallBackEventType.DownloadCancelEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.DOWNLOAD_CANCELED;
                    // A cancelled download always removes the apps-tab entry, whatever
                    // bLaunchUpdate is.
                    RemoveAppFromAppsTab(appModel.AppId);
                    break;
                case AppManager.CallBackEventType.InstallProgressEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.INSTALL_PROGRESS;
                    break;
                case AppManager.CallBackEventType.InstallCompleteEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.INSTALL_SUCCESS;
                    if (true == appModel.IsReinstall && DeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder sb = new StringBuilder();
                        // The "{0}" placeholder in the completion text is replaced with a space,
                        // so the sentence reads "Title <reinstall> <complete>".
                        sb.Append(appModel.app_title).Append(" ").Append(StoreResources.GetText(SIDConstants.SID_TV_SID_REINSTALL)).Append(" ").Append(StoreResources.GetText(SIDConstants.SID_TV_SID_MIX_COMPLETE).Replace("{0}", " "));
                        VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
                    }
                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateComplete);
                    }
                    // For a beta test app, a successful install marks the beta build installed and
                    // updates its activation state. For any other app, its review entry is dropped
                    // and the stored copy is rewritten.
                    if (true == BetaTestDataManager.Instance.IsBetaTestApp(appModel.AppId))
                    {
                        AppsLogger.Log("Install BetaTest app success.");
                        BetaTestDataManager.Instance.betaAppDictionary[appModel.AppId].IsBetaVersionInstalled = true;
                        BetaTestDataManager.Instance.UpdateActivationStateAfterInstall(appModel.AppId);
                    }
                    else
                    {
                        if (BetaTestDataManager.Instance.betaAppReviewDictionary.ContainsKey(appModel.AppId))
                        {
                            BetaTestDataManager.Instance.betaAppReviewDictionary.Remove(appModel.AppId);
                        }

                        // remove local file 
                        StoreLocalStorage.Instance.RemoveItem(BetaTestDataManager.Instance.localKey);

                        // save local file
                        if (BetaTestDataManager.Instance.betaAppReviewDictionary.Count > 0)
                        {
                            // The stored item was removed just before; it is written back only if
                            // entries remain, so an empty review dictionary leaves no stored item
                            // at all.
                            string json = JsonHelper.Convert2Json(BetaTestDataManager.Instance.betaAppReviewDictionary);
                            StoreLocalStorage.Instance.SetItem(BetaTestDataManager.Instance.localKey, json);
                        }

                        AppsLogger.Log("leave beta app,remove BetaAppActivationCode");
                    }

                    // remove AutoUpdateFailedDict when install autoupdate success
                    if (AutoUpdateWrapper.AutoUpdateFailedDict.ContainsKey(appModel.AppId))
                    {
                        AppsLogger.Log("remove UpdateFailed appID = " + appModel.AppId);
                        // A successful install clears any earlier auto-update failure record for
                        // this app, so it is no longer treated as failed.
                        AutoUpdateWrapper.AutoUpdateFailedDict.Remove(appModel.AppId);
                    }
                    break;
                case AppManager.CallBackEventType.InstallFailedEventType:
                    data["eventType"] = CommonDefines.CallbackEvent.INSTALL_FAILED;
                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateFailed);
                    }
                    else
                    {
                        if (false == CommonOperation.DetailShowErrorPopup)
                        {
                            ShowInstallFailPopup(data);
                        }
                        RemoveAppFromAppsTab(appModel.AppId);
                    }
                    break;
                case AppManager.CallBackEventType.DownloadRedirectedEventType:
                    // This case and the ones below do not overwrite eventType, so it keeps its
                    // numeric code through UpdateFromInstallCB and the triggers at the end.
                    AppsLogger.Log("Need check more about this event!");
                    break;
                case AppManager.CallBackEventType.AllDownloadCompleteEventType:
                    //此事件以appid="all"的方式发送，客户端我们应该忽略，因为所有的sync app的安装完成也将发送INSTALL_COMPLETE_EVENT
                    break;
                case AppManager.CallBackEventType.UninstallStartEventType:
                    //SE未使用此事件
                    break;
                case AppManager.CallBackEventType.UninstallCompleteEventType:
                    //SE未使用此事件
                    break;
                case AppManager.CallBackEventType.UninstallFailedEventType:
                    //SE未使用此事件
                    break;
            }

            // The model is updated from the converted payload before any trigger, so handlers that
            // read the AppModel see the new state.
            appModel.UpdateFromInstallCB(data);

            // The id is copied under "appID", the key that InstallNotifyCallback and the other
            // events in this class use, so listeners can read either key.
            data["appID"] = data["app_id"];

            // As in InstallNotifyCallback, the event goes out by name and on the "EVENT_ID_" +
            // app_id channel.
            EventMediator.Trigger((string)data["eventType"], data);
            string eventType = "EVENT_ID_" + data["app_id"];
            AppsLogger.I("trigger ID:" + eventType);
            EventMediator.Trigger(eventType, data);
        }

        public static void DisplayToastWhileUpdating(CommonDefines.ToastType type, string appId = null)
        {
            // The text depends on the toast type; eStartUpdate, eUpdateComplete and eUpdateFailed
            // use one fixed resource string each, and eUpdating is built from the model's
            // progress.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Clear();

            switch (type)
            {
                case CommonDefines.ToastType.eStartUpdate:
                    strBuilder.Append(StoreResources.GetText(SIDConstants.SID_TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME));
                    break;
                case CommonDefines.ToastType.eUpdating:
                    // eUpdating needs an appId with an existing model; without one, the builder
                    // stays empty and an empty toast text is passed on.
                    if (appId != null) {
                        AppModel appModel = AppModelContainer.GetAppModel(appId);
                        if (appModel != null) {
                            strBuilder.Append(StoreResources.GetText(SIDConstants.SID_COM_SID_UPDATING_MSG));
                            // "&#x200e;" is the left-to-right mark entity, which keeps the
                            // percentage next to the text. Turkish puts the sign first: progress
                            // 45 shows "(%45)", other languages show "(45%)".
                            if(DeviceInfo.Instance.GetLanguageCode().Equals("tr_TR"))
                            {
                                strBuilder.Append("&#x200e;").Append("(%").Append(appModel.InstallProgress).Append(")");
                            }
                            else
                            {
                                strBuilder.Append("&#x200e;").Append("(").Append(appModel.InstallProgress).Append("%)");
                            }
                        }
                    }
                    break;
                case CommonDefines.ToastType.eUpdateComplete:
                    strBuilder.Append(StoreResources.GetText(SIDConstants.SID_TV_UPDATE_COMPLETED));
                    break;
                case CommonDefines.ToastType.eUpdateFailed:
                    strBuilder.Append(StoreResources.GetText(SIDConstants.SID_TV_SID_APPS_CAAUG_UPDATE_FAILED_PLZ_TRY_AGAIN_LATER));
                    break;
            }

            // The toast is shown only when IsSupportUpdateNotification returns false; when
            // notifications are supported, nothing is displayed for any type.
            if(!CommonStatusFunction.IsSupportUpdateNotification())
            {
                AppsLogger.Log("No need to display toast in SupportUpdateNotification country.");
                ToastPopupView.Instance.ShowView(strBuilder.ToString(), type);
            }
        }

        /// <summary>
        /// WAS：应用通过WASDownload客户端下载应用后的事件监听
        /// 下载安装应用后，我们可以在此设置一些标记
        /// </summary>
        private static void OnWASAppInstall(IntPtr node, IntPtr userData)
        {
            // The installed app id is read back from the same vconf key whose change called this
            // handler.
            string appId = VconfWrapper.GetString(CommonDefines.MEMORY_WAS_APP_INSTALL, true);
            JsonData data = new JsonData();
            data["appID"] = appId;
            AppsLogger.Log("OnWASAppInstall appID = " + appId);

            // Two broadcasts follow: an install/uninstall event carrying the app id, and a WAS app
            // change event carrying AppModelContainer.EventAppInstalled.
            EventMediator.Trigger(CommonDefines.B2BEvent.APP_INSTALL_UNINSTALL, data);
            EventMediator.Trigger("EVENT_WAS_APP_CHANGE", AppModelContainer.EventAppInstalled);
        }

        /// <summary>
        /// 安装应用
        /// </summary>
        /// <param name="appID">应用ID</param>
        /// <param name="path">安装路径</param>
        public static void InstallApp(string appID, string path = "", bool bPremiumGame = false, bool bMultiScreen = false, string title = "", string iconUrl = "", bool bReinstall = false)
        {
            AppsLogger.Log("appID: " + appID + ",path :" + path + " ,iconUrl:" + iconUrl);
            // A request for an app that WasWrapper already reports as installing is ignored, so
            // repeated clicks send nothing twice.
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("[InstallController] installApp already installing");
                return;
            }
            // The payload has the shape InstallNotifyCallback expects, with eventType as the
            // SyncEvent member name that its Enum.Parse reads back.
            JsonData data = new JsonData() {
                ["eventType"] = CommonDefines.SyncEvent.InstallButtonClicked.ToString(),
                ["appID"] = appID,
                ["path"] = path,
                ["bPremiumGame"] = bPremiumGame,
                ["bMultiScreen"] = bMultiScreen,
                ["title"] = title,
                ["icon"] = iconUrl
            };

            // This runs synchronously before the service request, so the model and MyApps entry
            // exist before any install callback arrives.
            InstallNotifyCallback(data);
            var appControl = new Tizen.Applications.AppControl();
            // The app control carries the request as extra data: "id" always, "reinstall" on
            // request, and the branch-specific keys added below.
            appControl.ExtraData?.Add("id", appID);
            AppsLogger.Log("bReinstall = " + bReinstall);
            if(bReinstall)
            {
                appControl.ExtraData?.Add("reinstall", "true");
            }

            // Beta test apps get the built-in flags only if built in. Apps in BuiltInAppDictionary
            // always get them. Normal apps get "install_path" only when a path was given. Every
            // branch uses RegisterWasEventNotify.
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
            {
                AppsLogger.Log("Install Beta Test app, appID = " + appID);
                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    AppsLogger.Log("install built in app.");
                    appControl.ExtraData?.Add("built_in_app", "true");
                    appControl.ExtraData?.Add("install_now", "true");
                }
                else
                {
                    AppsLogger.Log("Install Beta Test was app.");
                }
                WasWrapper.InstallApp(appControl, RegisterWasEventNotify);
            }
            else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID))
            {
                AppsLogger.Log("reinstall built in app.");
                appControl.ExtraData?.Add("built_in_app", "true");
                appControl.ExtraData?.Add("install_now", "true");
                WasWrapper.InstallApp(appControl, RegisterWasEventNotify);
            }
            else
            {
                AppsLogger.Log("Install normal was app");
                if (!String.IsNullOrEmpty(path))
                {
                    appControl.ExtraData?.Add("install_path", path);
                }
                WasWrapper.InstallApp(appControl, RegisterWasEventNotify);
            }

            // This check runs after the request; an app that is already installed is marked as a
            // reinstall, which makes InstallCallback speak the reinstall start and completion
            // messages.
            if (WasWrapper.IsInstalledApp(appID))
            {
                AppsLogger.Log("This is reinstall case.");
                AppModelContainer.GetAppModel(appID).IsReinstall = true;
            }

            AppsLogger.Log("");
            // The icon record is written on every install request, under "ReinstallApp" when
            // bReinstall is set and under "InstallAppIcon" otherwise.
            SaveInstalledAppIcon(appID, iconUrl, title, bReinstall);
        }

        private static void SaveInstalledAppIcon(string appId, string appIcon, string appTitle, bool bReinstall = false)
        {
            try
            {
                AppsLogger.Log("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon);
                // The record written has the form
                // {"From":"AppStore","InstallAppIcon":[{"appId":..,"appIcon":..,"appTitle":..}]},
                // with the array key "ReinstallApp" in the reinstall case.
                var paramDict = new JsonData();
                paramDict.Add("appId", appId);
                paramDict.Add("appIcon", appIcon);
                paramDict.Add("appTitle", appTitle);
                JsonData currentJsonData = new JsonData();
                currentJsonData.Add("From", "AppStore");
                if (bReinstall)
                {
                    currentJsonData["ReinstallApp"] = new JsonData();
                    currentJsonData["ReinstallApp"].SetJsonType(JsonType.Array);
                    currentJsonData["ReinstallApp"].Add(paramDict);
                }
                else
                {
                    currentJsonData["InstallAppIcon"] = new JsonData();
                    currentJsonData["InstallAppIcon"].SetJsonType(JsonType.Array);
                    currentJsonData["InstallAppIcon"].Add(paramDict);
                }

                // Each call overwrites the key with a one-entry record rather than adding to what
                // is there; errors in building or writing it are only logged.
                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, currentJsonData.ToJson());
                AppsLogger.Log("SaveInstalledAppIcon End.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
        }

        public static void RemoveAppFromAppsTab(string appId)
        {
            try
            {
                AppsLogger.Log("RemoveAppFromAppsTab appId = " + appId);
                // The record has the form {"From":"AppStore","RemoveApp":[{"appId":..}]} and, like
                // the install record, replaces whatever the key held before.
                var paramDict = new JsonData();
                paramDict.Add("appId", appId);
                AppsLogger.Log("cachedApp is empty");
                JsonData currentJsonData = new JsonData();
                currentJsonData.Add("From", "AppStore");
                currentJsonData["RemoveApp"] = new JsonData();
                currentJsonData["RemoveApp"].SetJsonType(JsonType.Array);
                currentJsonData["RemoveApp"].Add(paramDict);

                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, currentJsonData.ToJson());
                AppsLogger.Log("RemoveAppFromAppsTab End.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// 更新app
        /// </summary>
        /// <param name="appID">应用ID</param>
        public static void UpdateApp(string appID)
        {
            AppsLogger.Log("");
            // As in InstallApp, an app that is already installing is not updated again.
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("[InstallController] UpdateApp already installing");
                return;
            }

            var param = new InstallControl(appID);
            WasWrapper.UpdateApp(param, RegisterWasEventNotify);
            AppsLogger.Log("UpdateApp");

            // Empty icon and title still write an "InstallAppIcon" record, with empty strings for
            // those fields.
            SaveInstalledAppIcon(appID, "", "");

            // The model is set to Installing with progress 0 here instead of waiting for the first
            // service callback.
            AppModel appModel = AppModelContainer.GetAppModel(appID);
            appModel.InstallProgress = 0;
            appModel.InstallStatus = AppModel.AppInstallStatus.Status_Installing;

            JsonData data = new JsonData();
            data["eventType"] = CommonDefines.CallbackEvent.DOWNLOAD_START;
            data["appID"] = appID;
            // Only the generic DOWNLOAD_START event is triggered here, not the per-app "EVENT_ID_"
            // channel.
            EventMediator.Trigger(CommonDefines.CallbackEvent.DOWNLOAD_START, data);
        }

        /// <summary>
        /// UI: 取消应用下载安装
        /// </summary>
        /// <param name="appID">应用ID</param>
        public static void CancelInstallApp(string appID)
        {
            AppsLogger.Log("CancelInstallApp appID = " + appID);
            // Cancelling does nothing unless WasWrapper reports the app as installing.
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppManager.AppSyncStatus syncState = SyncWrapper.GetAppSyncState();
                AppsLogger.Log("syncState = " + syncState);
                // Cancellation is refused while the app sync state is SyncNone or Syncing, for
                // apps in the auto-update or app-sync lists, and once progress reaches 99; for
                // example, progress 99 returns without cancelling.
                if (syncState == AppManager.AppSyncStatus.SyncNone
                    || syncState == AppManager.AppSyncStatus.Syncing)
                {
                    AppsLogger.Log("Sync not complete, can not cancel");
                    return;
                }

                if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appID))
                {
                    AppsLogger.Log("This app is in autoupdatelist,  can't cancel install.");
                    return;
                }

                if (SyncWrapper.ValidateAppidInAppSyncList(appID))
                {
                    AppsLogger.Log("This app is in AppSynclist,  can't cancel install.");
                    return;
                }

                if (AppModelContainer.GetAppModel(appID).InstallProgress >= 99)
                {
                    AppsLogger.Log("Downloading is finished, can not cancel");
                    return;
                }
                var param = new InstallControl(appID);
                // The cancel outcome comes back through RegisterWasEventNotify as
                // DownloadCancelEventType, which removes the apps-tab entry.
                WasWrapper.CancelInstallApp(param, RegisterWasEventNotify);
                AppsLogger.Log("CancelInstallApp() ");
            }
        }

        public static void GetInstallingApps(object obj)
        {
            try
            {
                // With update notifications supported, the query is delayed by the timer, 2000 ms
                // by default; otherwise it runs at once.
                if(CommonStatusFunction.IsSupportUpdateNotification())
                {
                    AddTimeIntervalToGetInstallingApp();
                }
                else 
                {
                    MonitorStatus();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetInstallingApps e = " + e.Message);
            }
        }

        /*
            Here we should add time interval when e.g. update notification pops up at the entry of the app.
            Because that WasWrapper.IsInstallingApp() will return false always before last update ends for a moment,
            So the update process will display as many times as the notification pops up
        */
        private static void AddTimeIntervalToGetInstallingApp(uint milliSec = 2000)
        {
            AppsLogger.Log("Add time interval to make sure that GetInstallingApp() can get value.");
            // Any pending timer is discarded first, so repeated activations restart the delay
            // instead of stacking queries.
            RemoveTimer(null);

            CreateTimer(milliSec);
        }

        private static void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec);
            RemoveTimer(null);

            // TimerTick returns false, so the timer fires once and then stops.
            GetInstallingAppTimer = new Timer(milliSec);
            GetInstallingAppTimer.Tick += TimerTick;

            GetInstallingAppTimer.Start();
        }

        private static void RemoveTimer(object obj)
        {
            // The handler is detached and the timer disposed before the field is cleared, so a
            // dropped timer never calls TimerTick again.
            if (null != GetInstallingAppTimer)
            {
                GetInstallingAppTimer.Stop();
                GetInstallingAppTimer.Tick -= TimerTick;
                GetInstallingAppTimer.Dispose();
                GetInstallingAppTimer = null;
            }
        }

        private static void MonitorStatus()
        {
            AppsLogger.Log("GetInstallingApps IN.");
            JsonData installingList = null;
            // The service query runs on a worker task. The results are handled in a continuation
            // on the UI scheduler, which reads installingList only after the query task has
            // finished.
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("GetInstallingApps in child thread"); 
                installingList = WasWrapper.GetInstallingApps();
                AppsLogger.Log("installingList = " + installingList);
            }).ContinueWith((t) =>
            {
                AppsLogger.Log("send InstallingApps data to Main thread.");
                // A null or empty list skips all per-app work and only logs the end.
                if (null != installingList && installingList.Count > 0)
                {
                    foreach (JsonData element in installingList)
                    {
                        // Entries without app_id are skipped. Those with one must also carry
                        // app_title, because its ToString result is used below.
                        if (null != element["app_id"])
                        {
                            string id = element["app_id"].ToString();
                            string title = element["app_title"].ToString();

                            AppsLogger.Log("is_hidden_install = " + element["is_hidden_install"]);
                            AppsLogger.Log(id + " is installing.");
                            // Hidden installs are neither monitored nor shown, and neither are
                            // apps in the auto-update or app-sync lists.
                            if (null != element["is_hidden_install"] && bool.Parse(element["is_hidden_install"].ToString()) == true)
                            {
                                AppsLogger.Log("it is hidden app, no need display on screen");
                            }
                            else if (!AutoUpdateWrapper.ValidateAppidInAutoUpdateList(id) && !SyncWrapper.ValidateAppidInAppSyncList(id))
                            {
                                // Monitoring routes this app's progress reports through
                                // RegisterWasEventNotify into InstallCallback.
                                MonitorAppInstallStatus(id);
                                // When notifications are supported and WasWrapper no longer
                                // reports the app as installing, an "UpdateApp" record with an
                                // empty icon is written to the icon key.
                                if (CommonStatusFunction.IsSupportUpdateNotification() && !WasWrapper.IsInstallingApp(id))
                                {
                                    var paramDict = new JsonData() { { "appIcon", "" }, { "appId", id } };
                                    JsonData currentJsonData = new JsonData();
                                    currentJsonData.Add("From", "AppStore");
                                    currentJsonData["UpdateApp"] = new JsonData();
                                    currentJsonData["UpdateApp"].SetJsonType(JsonType.Array);
                                    currentJsonData["UpdateApp"].Add(paramDict);

                                    VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, currentJsonData.ToJson());
                                }
                                // The MyApps entry is added only if it is not already in the
                                // download list, which avoids duplicates across repeated
                                // activations.
                                if(!MyAppsCollection.Instance.ValidateAppidInDownloadList(id))
                                {
                                    AddAppToMyapps(id, "", title);
                                }
                            }
                        }
                    }
                }
                AppsLogger.Log("GetInstallingApps END.");
            }, Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private static bool TimerTick(object source, EventArgs e)
        {
            // Each tick runs the same query as the immediate path in GetInstallingApps.
            MonitorStatus();

            // return true to continue the timer
            // return false to stop this timer    
            return false;
        }

        public static void MonitorAppInstallStatus(string appID)
        {
            AppsLogger.Log("Monitor appId = " + appID);
            var param = new InstallControl(appID);
            // The monitor uses the same callback as install, update and cancel, so monitored apps
            // produce the same events.
            WasWrapper.MonitorWebAppInstallStatus(param, RegisterWasEventNotify);
        }

        public static void AddSyncApp(ListItemModel model)
        {
            // Sync apps are added to MyApps with an empty path, so IsUsbInstall is false for them.
            AddAppToMyapps(model.Id, "", model.MainText, model.Icon);

            // If this event is triggered by install button in DetailView, just sync state to update UI.
            BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
            // The extra DOWNLOAD_START event is sent only when the current view is a DetailView
            // showing this same app, so its UI can update.
            if (null != currentView && currentView.ViewName == "DetailView")
            {
                if (currentView is DetailView)
                {
                    string strCurrentDetailAppid = (currentView as DetailView).AppId;
                    if (strCurrentDetailAppid == model.Id)
                    {
                        AppsLogger.Log("strCurrentDetailAppid = " + strCurrentDetailAppid);
                        JsonData data = new JsonData();
                        data["appID"] = model.Id;
                        data["eventType"] = "EVENT_DOWNLOAD_START";
                        EventMediator.Trigger("EVENT_DOWNLOAD_START", data);
                    }
                }
            }
        }

        private static void AddAppToMyapps(string appID, string path = "", string title = "", string icon = "")
        {
            AppsLogger.Log("appID = " + appID);
            // Only the id and title go into the list item; the icon, path and install status are
            // stored on the shared AppModel.
            ListItemModel model = new ListItemModel();
            model.Id = appID;
            model.MainText = title;

            AppModel app = AppModelContainer.GetAppModel(appID);
            app.AppIconUrl = icon;
            app.InstallProgress = 0;
            app.InstallStatus = AppModel.AppInstallStatus.Status_Installing;
            app.app_installed_path = path;
            app.app_title = title;

            // A path containing "/opt/media" marks a USB install; an empty path gives IndexOf -1,
            // so IsUsbInstall becomes false.
            if(path.IndexOf("/opt/media") > -1)
            {
                app.IsUsbInstall = true;
            }
            else
            {
                app.IsUsbInstall = false;
            }
            // The list item is added after the model is updated, so the model already holds
            // Installing status and progress 0 when the item appears.
            MyAppsCollection.Instance.AddData(model);
        }

        private static void ShowInstallFailPopup(JsonData data)
        {
            try
            {
                AppsLogger.Log("");
                // Both app_id and errorCode must be present; otherwise no popup is shown.
                if(null == data || null == data["app_id"] || null == data["errorCode"])
                {
                    AppsLogger.Log("app_id or errorCode is null");
                    return;
                }
                
                string id = data["app_id"].ToString();
                // Apps installed by auto-update or app sync never show this popup.
                if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(id))
                {
                    AppsLogger.Log("This app is in autoupdatelist,  don't need show fail popup. appId = " + id);
                    return;
                }

                if (SyncWrapper.ValidateAppidInAppSyncList(id))
                {
                    AppsLogger.Log("This app is in AppSynclist,  don't need show fail popup. appId = " + id);
                    return;
                }
                string fileName = "";

                AppManager.AppSyncStatus state = SyncWrapper.GetAppSyncState();
                AppsLogger.Log("syncState : " + state);

                AppsLogger.Log("WasWrapper.IsSkipTVSyncCheck : " + WasWrapper.IsSkipTVSyncCheck);
                // The popup is shown only if WasWrapper.IsSkipTVSyncCheck is true and the app sync
                // state is neither SyncNone nor Syncing.
                if (false == WasWrapper.IsSkipTVSyncCheck || state == AppManager.AppSyncStatus.SyncNone || state == AppManager.AppSyncStatus.Syncing)
                {
                    AppsLogger.Log("no need show error popup while TVSync not complete or appsync not complete");
                    return;
                }

                AppsLogger.Log("ShowInstallFailPopup appId = " + id);
                fileName = AppModelContainer.GetAppModel(id)?.app_title;
                AppsLogger.Log(data);
                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (int)CommonDefines.MESSAGEBOX_TYPE.INSTALL_APP_ERROR;
                // The error text puts the title before the code: title "Foo" with code 5 gives "
                // (Foo: 5)", and an empty title gives " (5)".
                if(fileName == "")
                {
                    popupData["errorCode"] = " (" + data["errorCode"] + ")";
                }
                else
                {
                    popupData["errorCode"] = " (" + fileName + ": " + data["errorCode"] + ")";
                }
                // The message box type INSTALL_APP_ERROR and the error text are the only popup
                // data passed on.
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupData, null);
            }
            catch(Exception e)
            {
                AppsLogger.Log("ShowInstallFailPopup exception = " + e.Message);
            }
        }

        public static void UnmonitorApp()
        {
            AppsLogger.Log("");
            // For each stored id, an InstallControl is built from the id string and its install
            // status monitor is released through WasWrapper.
            if (monitorAppList.Count > 0)
            {
                foreach (var app in monitorAppList)
                {
                    AppsLogger.Log("app id : " + app);
                    var param = new InstallControl(app.ToString());
                    WasWrapper.UnmonitorWebAppInstallStatus(param);
                    monitorAppList.Remove(app);
                }
            }
        }
    }
}
