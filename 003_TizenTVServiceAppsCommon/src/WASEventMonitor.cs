/*
 * Singleton that turns web app install and uninstall callbacks into tile property changes for the
 * apps UI. MonitorAppEvent registers RegisterWasEventNotify once per app id. Each callback is
 * handed to the worker thread, where a switch on the event type updates AppTileDataManager
 * properties and ends with NotifyTileDataChanged so listeners redraw the tile once per event.
 * Failures also update InstallingAppManager or the "Downloaded" row and may show a popup. A
 * download start can begin an update request, which is published as JSON on the same vconf key
 * that LockAppManager watches.
 */
namespace Tizen.TV.Service.AppsCommon
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Text.Json;
    using global::System.Text.Json.Nodes;
  using LitJson;
  using Tizen.TV.DownloadableApplications;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// Monitor the app's install event.
    /// </summary>
    public class WASEventMonitor
    {
        private static WASEventMonitor instance = new WASEventMonitor();

        /// <summary>
        /// Gets the instance of the WASEventMonitor.
        /// </summary>
        public static WASEventMonitor Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Used as a set of app ids; key and value are the same id. The field is private and this
        /// class only adds to it, so an id stays monitored for the life of the process.
        /// </summary>
        private Dictionary<string, string> MonitoredAppDic = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WASEventMonitor"/> class.
        /// </summary>
        private WASEventMonitor()
        {
            AppsCommonLogger.Info();
        }

        /// <summary>
        /// Init the WASEventMonitor.
        /// </summary>
        public void Init()
        {
            AppsCommonLogger.Info();
        }

        /// <summary>
        /// To monitor the app's install event.
        /// </summary>
        /// <param name="appId">App ID.</param>
        public void MonitorAppEvent(string appId)
        {
            try
            {
                AppsCommonLogger.Info("MonitorAppEvent appId = " + appId);
                // A repeat request for the same id is only logged, which stops a second callback
                // registration and duplicate tile updates for every event.
                if (MonitoredAppDic.ContainsKey(appId))
                {
                    AppsCommonLogger.Error("Already monitor this app,  don't need monitor again.");
                }
                else
                {
                    // The id is recorded before registering, so if MonitorWebAppInstallStatus
                    // throws, the catch logs it and later calls for that id will not try to
                    // register again.
                    MonitoredAppDic.Add(appId, appId);
                    WasWrapper.MonitorWebAppInstallStatus(new InstallControl(appId), this.RegisterWasEventNotify);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Start install event.
        /// </summary>
        /// <param name="appId">App ID</param>
        public void StartInstallEvent(string appId)
        {
            try
            {
                AppsCommonLogger.Info( "appid = " + appId);
                // Clears the update badge, shows the progress bar and sets progress to 0. The
                // single notify after all three updates lets listeners see the whole change at
                // once.
                AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_need_update, "", false);
                AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_need_show_progress, "", true);
                AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.install_progress, "", true, 0);
                AppTileDataManager.Instance.NotifyTileDataChanged(appId);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Monitor the install event of WAS.
        /// </summary>
        /// <param name="storeId">Store ID.</param>
        /// <param name="type">Event Type.</param>
        /// <param name="progress">Progress Value.</param>
        ///  <param name="errorcode">Error Code.</param>
        ///  <param name="userData">User input.</param>
        public void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            try
            {


                // The switch runs inside a delegate passed to the worker thread rather than in the
                // callback itself. The event arguments are captured by the closure.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate(object s)
                {
                    AppsCommonLogger.Error("storeId = " + storeId + ", type = " + type.ToString() + ", progress = " + progress.ToString() + ", errorcode = " + errorcode.ToString());
                    switch (type)
                    {
                        case AppManager.CallBackEventType.EventDownloadStart:
                            {
                                // Runs before the progress properties are set; it may add the app
                                // to the installing list and clear its update flag (see
                                // CheckAndStartWASUpdateEvent).
                                CheckAndStartWASUpdateEvent(storeId);
                                AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_need_show_progress, "", true);
                                AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.install_progress, "", true, progress);
                                AppTileDataManager.Instance.NotifyTileDataChanged(storeId);
                                break;
                            }

                        case AppManager.CallBackEventType.EventDownloadProgress:
                            // Passes through the progress value reported by the download.
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.install_progress, "", true, progress);
                            AppTileDataManager.Instance.NotifyTileDataChanged(storeId);
                            break;

                        case AppManager.CallBackEventType.EventInstallStart:
                            // During the install phase the bar is pinned at 100 whatever progress
                            // value is reported, because the download part is finished.
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.install_progress, "", true, 100);
                            AppTileDataManager.Instance.NotifyTileDataChanged(storeId);
                            break;

                        case AppManager.CallBackEventType.EventInstallProgress:
                            // Same as install start: progress stays at 100 until complete or
                            // failed.
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.install_progress, "", true, 100);
                            AppTileDataManager.Instance.NotifyTileDataChanged(storeId);
                            break;
                        case AppManager.CallBackEventType.EventDownloadFailed:
                        case AppManager.CallBackEventType.EventInstallFailed:
                        case AppManager.CallBackEventType.EventUnknownError:
                        case AppManager.CallBackEventType.EventNetworkError:
                            AppsCommonLogger.Error("Failed to install app,  hide progress and remove from Downloaded list. appId = " + storeId);// Need to notify running AppStore Apps to remove app in "Downloaded" category list
                            // notify progress hide
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_need_show_progress, "", false);
                            // Any failure, download or install, resets the tile's progress,
                            // subtitle and reinstall state before working out whether the app is
                            // still installed.
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.install_progress, "", false);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.subtitle, "", false);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_reinstall, "", false);
                            JsonData appJson = WasWrapper.GetAppInfo(storeId);
                            if (appJson != null)
                            {
                              // The stored flag may be text or a boolean. "0" or "False" give
                              // false; anything else, e.g. "1" or "True", gives true.
                              bool isNeedUpdate = (appJson["is_need_update"].ToString() == "0" || appJson["is_need_update"].ToString() == "False") ? false : true;
                              AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_need_update, "", isNeedUpdate);
                              // A non-null app info means an earlier copy is still present (for
                              // example a failed update), so the tile stays installed.
                              AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_installed, "", true);
                            }
                            else
                            {
                                // No app info: the tile is marked as not installed.
                                AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_installed, "", false);
                            }
                            AppTileDataManager.Instance.NotifyTileDataChanged(storeId);

                            // An app still installed stays in the downloaded row and only leaves
                            // the installing list. Otherwise an event asks listeners to drop it
                            // from the row.
                            if (WasWrapper.IsInstalledApp(storeId) == true)
                            {
                                InstallingAppManager.Instance.RemoveInstallingApp(storeId);
                                AppsCommonLogger.Error("app is installed. don`t remove it from downloadedRow");
                            }
                            else
                            {
                                EventMediator.Trigger("EVENT_REMOVE_APP_FROM_DOWNLOADED", storeId);
                            }
                            // Passes the enum member name of the error code as text; the popup
                            // method decides whether anything is shown.
                            DisplayInstallFailedPopup(storeId, errorcode.ToString());
                            break;

                        case AppManager.CallBackEventType.EventInstallComplete:
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_need_show_progress, "", false);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.install_progress, "", false);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_installed, "", true);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_reinstall, "", false);
                            // The subtitle is set to the localized "installed" text here, while
                            // failure and uninstall clear it to an empty string.
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.subtitle, AppsLanguageResources.GetText("COM_TV_SID_INSTALLED"), false);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_need_update, "", false);
                            AppTileDataManager.Instance.NotifyTileDataChanged(storeId);
                            // Removal from the installing list comes after the tile notify, so the
                            // finished state is published first.
                            InstallingAppManager.Instance.RemoveInstallingApp(storeId);

                            break;
                        case AppManager.CallBackEventType.EventUninstallComplete:
                            // Deletion feedback is given once the uninstall completes;
                            // EventUninstallStart below does nothing.
                            EventMediator.Trigger("EVENT_REMOVE_APP_FROM_DOWNLOADED", storeId);
                            // The toast is shown before the tile is marked uninstalled.
                            DisplayToastWhileDeleted();
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.is_installed, "", false);
                            AppTileDataManager.Instance.UpdateTileProperty(storeId, AppTileDataManager.PropertyType.subtitle, "", false);
                            AppTileDataManager.Instance.NotifyTileDataChanged(storeId);
                            break;
                        // An uninstall failure only shows a toast; tile properties are left as
                        // they were.
                        case AppManager.CallBackEventType.EventUninstallFaild:
                            DisplayToastWhileDeleteFailed();
                            break;
                        case AppManager.CallBackEventType.EventUninstallStart:
                            break;
                        case AppManager.CallBackEventType.EventUpdateStart:
                        case AppManager.CallBackEventType.EventUpdateProgress:
                        case AppManager.CallBackEventType.EventUpdateComplete:
                        case AppManager.CallBackEventType.EventWgtUpdateStart:
                        case AppManager.CallBackEventType.EventWgtUpdateProgress:
                        case AppManager.CallBackEventType.EventWgtUpdateComplete:
                        // Update and widget update events share the default branch: they are
                        // logged and change no tile state.
                        default:
                            AppsCommonLogger.Error( "Need check more about this event! type = " + type.ToString());
                            break;
                    }
                    return null;
                },
                null);
            }
            catch (Exception ex)
            {
                // Catches only exceptions raised while the task is being handed to the worker
                // thread.
                AppsCommonLogger.Error( "Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Check and update the WAS App status.
        /// </summary>
        /// <param name="appId">App ID</param>
        public void CheckAndStartWASUpdateEvent(string appId)
        {
            AppsCommonLogger.Error();
            // All three must hold: update notifications are supported, the app is not already
            // installing, and its tile reports an update. Because && short-circuits, the tile
            // lookup is skipped when either earlier check fails.
            if (AppsCommonFunction.IsSupportUpdateNotification() && !InstallingAppManager.Instance.IsAppInstalling(appId) &&
                 AppTileDataManager.Instance.GetUpdatePropertyForApp(appId))
            {
                AppsCommonLogger.Error("StartWASUpdateEvent");
                // Add to installed app list in UpdateNow, else auto update will auto update the app again.
                InstallingAppManager.Instance.AddInstallingApp(appId);
                // Clears the badge at once so the tile stops offering the update that is now being
                // requested.
                AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_need_update, "", false);
                // App Icon path will be handled in Business Process
                JsonData updateAppJson = new JsonData
                {
                    { "appIcon", "" },
                    { "appId", appId }
                };

                // LockAppManager's handler on this vconf key returns early unless "From" is
                // "AppStore", so a request tagged "AppsTab" changes no lock state there.
                JsonData root = new JsonData { { "From", "AppsTab" } };

                root[AppInstallStatus.UpdateApp] = new JsonData();
                // The value under the UpdateApp key must be a JSON array. For app "X" the result
                // is {"From":"AppsTab","UpdateApp":[{"appIcon":"","appId":"X"}]}.
                root[AppInstallStatus.UpdateApp].SetJsonType(JsonType.Array);

                root[AppInstallStatus.UpdateApp].Add(updateAppJson); 

                // Writing the serialized JSON to the vconf key publishes the update request to
                // whatever watches that key.
                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, root.ToJson());
            }
        }

        private void DisplayInstallFailedPopup(string appId, string errorCode)
        {
            // Each guard below returns quietly. They are checked in order: tab in foreground,
            // non-null arguments, app not in the sync list, sync state.
            try
            {
                // Display popup when AppsTab is in Foreground.
                if (!AppsCommonFunction.Instance.IsAppsTabResumeState())
                {
                    AppsCommonLogger.Error("AppsTab is not resumed. No need display popup");
                    return;
                }

                // Parameters validation
                if (appId == null || errorCode == null)
                {
                    AppsCommonLogger.Error("app_id or errorCode is null");
                    return;
                }


                // Apps in the sync list report their failures through sync, so no popup is shown
                // for them.
                if (AppSyncManager.ValidateAppidInAppSyncList(appId))
                {
                    AppsCommonLogger.Error("This app is in AppSynclist,  don't need show fail popup. appId = " + appId);
                    return;
                }
                // Only while sync state is complete or failure, need to show fail popup.
                AppManager.AppSyncStatus syncState = AppSyncManager.GetAppSyncState();
                AppsCommonLogger.Error("syncState : " + syncState.ToString());
                // Only NotYetInSync and InSync suppress the popup; any other state goes on to
                // invoke the service.
                if (syncState == AppManager.AppSyncStatus.NotYetInSync || syncState == AppManager.AppSyncStatus.InSync)
                {
                    AppsCommonLogger.Error("no need show error popup while TVSync not complete or appsync not complete");
                    return;
                }

                // Invoke service AppsTabMessageBoxPopupInfo
                string serviceName = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["type"] = "14";
                parameters["command"] = "AppsTabMessageBoxPopupInfo";
                JsonObject extraParams = new JsonObject();
                extraParams["errorCode"] = errorCode;
                // The parameter map holds only strings, so the error code is wrapped in a JSON
                // object and serialized, e.g. {"errorCode":"<enum name>"}.
                parameters["extraParams"] = AppsJsonNode.ToFullString(extraParams);

                // Invoke service
                Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceName, parameters);
            }
            catch (Exception e)
            {
                // Failures while building or invoking the popup are logged, so the event handler
                // keeps running.
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// When deletion is complete, dispaly toast.
        /// </summary>
        private void DisplayToastWhileDeleted()
        {
            AppsCommonLogger.Error();
            // Shown as a system-modal toast when uninstall completes.
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(AppsLanguageResources.GetText("COM_TV_SID_DELETED_SUCCESSFULLY"), ToastPopup.Type.SystemModal));
        }

        /// <summary>
        /// When deletion is fail, dispaly toast.
        /// </summary>
        private void DisplayToastWhileDeleteFailed()
        {
            // Shown as a system-modal toast, like the success toast, with localized text asking
            // the user to try later.
            AppsCommonLogger.Error();
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(AppsLanguageResources.GetText("COM_TV_SID_UNABLE_DELETE_TRY_LATER"), ToastPopup.Type.SystemModal));
        }
    }
}
