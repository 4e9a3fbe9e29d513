/*
 * Tracks one store app's install state and installed-app details for the UI. Reset fetches the
 * app's data from WasWrapper: package info by native package name for built-in beta apps, app info
 * for all others. It copies that data through UpdateInstalledFlags and sets the status to
 * Installed, or to None when no data object comes back. UpdateFromInstallCB moves progress and
 * status forward as install events arrive. InstallStatus, InstallProgress, IsLock, IsNeedUpdate
 * and AppIconUrl raise a ModelBase property change only when their value actually changes. Writing
 * their backing fields directly raises no event.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class AppModel : ModelBase
    {
        /// <summary>
        /// Key for every WasWrapper lookup. UpdateInstalledFlags also checks incoming data against
        /// it for apps that are not built-in.
        /// </summary>
        public string AppId { get; set; }

        private AppInstallStatus installStatus;
        public const string ProPertyChange_InstallStatus = "InstallStatus";

        /// <summary>
        /// -1 means no progress is known. Reset and a successful install both set it back to -1,
        /// and GetAppIconWhileInstallFromServer checks it against 50.
        /// </summary>
        private int installProgress = -1;
        public const string ProPertyChange_InstallProgress = "InstallProgress";


        // store data
        public string app_title { get; set; }
        public int app_featured { get; set; }
        public string app_installed_path { get; set; }
        public string app_size { get; set; }
        public string app_tizen_id { get; set; }
        public bool is_multi_screen2 { get; set; }
        /// <summary>
        /// Backing field of IsNeedUpdate. Assigning it directly, as UpdateInstalledFlags and Reset
        /// do, raises no UpdateStatus event.
        /// </summary>
        public bool is_need_update { get; set; }
        public bool is_removable { get; set; }
        public bool is_hidden { get; set; }
        public int installed_source_type { get; set; }
        /// <summary>
        /// Backing field of AppIconUrl. An empty value lets GetAppIconWhileInstallFromServer fetch
        /// an icon during install.
        /// </summary>
        public string appIconUrl { get; set; }

        /// <summary>
        /// Backing field of IsLock. Reset clears it directly, so that reset raises no LockStatus
        /// event.
        /// </summary>
        private bool is_lock;
        public const string ProPertyChange_LockStatus = "LockStatus";
        public const string PropertyChange_UpdateStatus = "UpdateStatus";
        public const string ProPertyChange_AppIconUrl = "AppIconUrl";


        public string app_widget_category { get; set; }

        /// <summary>
        /// Set by UpdateInstalledFlags from the installed path. Cleared by Reset when no data is
        /// found.
        /// </summary>
        public bool IsUsbInstall { get; set; }
        public bool IsReinstall { get; set; }

        /// <summary>
        /// Text of the data's app_age_limit. Set on every full refresh, but on app sync only when
        /// the lock status changes.
        /// </summary>
        public string LimitedAge { get; set; }

        // AppModel methods
        public AppModel(string appId = "" )
        {
            AppsLogger.Log("New AppModel, appId = " + appId);
            this.AppId = appId;
            this.installStatus = AppInstallStatus.Status_None;
            this.installProgress = -1;
            this.app_title = "";
            this.app_featured = 0;
            this.app_installed_path = "";
            this.app_size = "1";
            this.app_tizen_id = "";
            this.is_multi_screen2 = false;
            this.is_need_update = false;
            this.is_removable = true;
            this.is_hidden = false;
            this.installed_source_type = 0;
            this.appIconUrl = "";
            this.IsUsbInstall = false;
            this.IsReinstall = false;
            app_widget_category = "";
        }

        /// <summary>
        /// Loads current state first. Then, only on devices with age lock support, registers for
        /// app sync completion so lock data can be refreshed later.
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("");
            Reset();
            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
                Flux.SAF.EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
            }
            
        }

        /// <summary>
        /// Runs after an app sync. It skips apps whose status is None. It needs both is_lock and
        /// app_age_limit to be present, and it touches IsLock and LimitedAge only when the lock
        /// value differs. Any exception is logged and not passed on to the event source.
        /// </summary>
        void OnAppSyncFinished(object obj)
        {
            try
            {

                AppsLogger.Log("Update AppModel lock status after AppSync complete. appid = " + AppId);

                if (InstallStatus != AppInstallStatus.Status_None)
                {
                    AppsLogger.Log("installed app");

                    JsonData resultData = null;
                    resultData = WasWrapper.GetAppInfo(AppId);
                    if (resultData != null && resultData.IsObject && resultData["is_lock"] != null && resultData["app_age_limit"] != null)
                    {

                        // Casting the JSON value to bool fails for a non-boolean value; that
                        // exception lands in the catch below.
                        bool newLockStatus = (bool)resultData["is_lock"];
                        AppsLogger.Log("newLockStatus = " + newLockStatus);
                        if (newLockStatus != this.IsLock)
                        {

                            AppsLogger.Log("Update app lock status,  oldLockStatus = " + this.IsLock + ", newLockStatus = " + newLockStatus + ", appid = " + AppId);
                            AppsLogger.Log("Update app lock status,  old LimitedAge = " + this.LimitedAge + ", new LimitedAge = " + resultData["app_age_limit"]);

                            IsLock = newLockStatus;
                            LimitedAge = resultData["app_age_limit"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("OnAppSyncFinished Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Status_Installing covers both the download and the install phases of
        /// UpdateFromInstallCB.
        /// </summary>
        public enum AppInstallStatus
        {
            Status_None = 0,
            Status_Installing = 1,
            Status_ReInstalling = 2,
            Status_Installed = 3
        };

        /// <summary>
        /// Assigning the value it already holds is a no-op and raises no event.
        /// </summary>
        public AppInstallStatus InstallStatus
        {
            get
            {
                return installStatus;
            }
            set
            {
                if (installStatus != value)
                {
                    installStatus = value;
                    RaisePropertyChanged(ProPertyChange_InstallStatus, value);
                }
            }
        }

        /// <summary>
        /// Notifies only on change, so repeated progress events with the same percentage raise no
        /// event.
        /// </summary>
        public int InstallProgress
        {
            get
            {
                return installProgress;
            }
            set
            {
                if (installProgress != value)
                {
                    installProgress = value;
                    RaisePropertyChanged(ProPertyChange_InstallProgress, value);
                }
            }
        }

        public bool IsLock
        {
            get
            {
                return is_lock;
            }
            set
            {    
                AppsLogger.Log("Test 000");
                if (is_lock != value)
                {
                    AppsLogger.Log("Test 111");
                    is_lock = value;
                    RaisePropertyChanged(ProPertyChange_LockStatus, value);
                }
            }
        }

        /// <summary>
        /// The first log line records the old value, before the comparison.
        /// </summary>
        public bool IsNeedUpdate
        {
            get
            {
                return is_need_update;
            }
            set
            {
                AppsLogger.Log("IsNeedUpdate : " + is_need_update);
                if (is_need_update != value)
                {
                    AppsLogger.Log("IsNeedUpdate : value changed, value = " + value);
                    is_need_update = value;
                    RaisePropertyChanged(PropertyChange_UpdateStatus, value);
                }
            }
        }

        public string AppIconUrl
        {
            get
            {
                return appIconUrl;
            }
            set
            {
                if (appIconUrl != value)
                {
                    AppsLogger.Log("Test update url");
                    appIconUrl = value;
                    RaisePropertyChanged(ProPertyChange_AppIconUrl, value);
                }
            }
        }

        /// <summary>
        /// Refreshes this model from the platform. On a data object it fills the fields, sets
        /// Installed and returns early. On an exception, a null result or a non-object result it
        /// falls through and sets None.
        /// </summary>
        public void Reset()
        {
            JsonData app = null;
            try
            {
                AppsLogger.Log("this.AppId = " + AppId);

                // Set through the field, so clearing progress raises no InstallProgress event.
                installProgress = -1;
                if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
                {
                    app = WasWrapper.GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(AppId));
                }
                else
                {
                    app = WasWrapper.GetAppInfo(AppId);
                }
                AppsLogger.Log("AppId: " + AppId + ", data:" + app);

                if (app != null && app.IsObject)
                {
                    UpdateInstalledFlags(app);
                    InstallStatus = AppInstallStatus.Status_Installed;
                    AppsLogger.Log("Reset end.");
                    return;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Reset Exception = " + e.Message);
            }

            // The fields are cleared only when nothing came back. A non-object result keeps the
            // previous field values. AppIconUrl goes through its property, so listeners see the
            // icon reset.
            if (app == null)
            {
                this.is_lock = false;
                this.is_need_update = false;
                this.IsUsbInstall = false;
                this.is_multi_screen2 = false;
                this.AppIconUrl = "";
            }
            InstallStatus = AppInstallStatus.Status_None;

            AppsLogger.Log("End!");
        }

        /// <summary>
        /// Handles one install callback. It needs non-null eventType and app_id keys and does not
        /// compare app_id with AppId. Example: a download progress event with progress 60 sets
        /// InstallProgress to 60 and the status to Installing, then fetches an icon if no URL is
        /// set yet.
        /// </summary>
        public void UpdateFromInstallCB(JsonData data)
        {
            if (data == null)
            {
                AppsLogger.Log("data is empty!!!");
                return;
            }
            if (data["eventType"] == null)
            {
                AppsLogger.Log("eventType is empty!!!");
                return;
            }
            if (data["app_id"] == null)
            {
                AppsLogger.Log("app_id is empty!!!");
                return;
            }
            string eventType = (string)data["eventType"];
            switch (eventType)
            {
                case "EVENT_DOWNLOAD_PROGRESS":
                    AppsLogger.I(data.ToString());
                    InstallProgress = (int)data["progress"];
                    InstallStatus = AppInstallStatus.Status_Installing;
                    GetAppIconWhileInstallFromServer();
                    break;

                case "EVENT_DOWNLOAD_SUCCESS":
                    AppsLogger.I(data.ToString());
                    // Stays at 100 through the install phase until install success sets it back to
                    // -1.
                    InstallProgress = 100;
                    InstallStatus = AppInstallStatus.Status_Installing;
                    GetAppIconWhileInstallFromServer();
                    break;

                case "EVENT_INSTALL_PROGRESS":
                    // Ignores any progress value in the event and holds 100. Because progress is
                    // set before the icon check, that check passes the 50 threshold.
                    InstallProgress = 100;
                    GetAppIconWhileInstallFromServer();
                    InstallStatus = AppInstallStatus.Status_Installing;
                    break;

                case "EVENT_INSTALL_SUCCESS":
                    AppsLogger.Log(data);
                    InstallProgress = -1;
                    // Reloads the data from the same source Reset uses. Filling the fields before
                    // setting Installed means listeners see complete data when the status event
                    // fires.
                    if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
                    {
                        string pkgname = BetaTestDataManager.Instance.GetNativeAppPackageName(AppId);
                        UpdateInstalledFlags(WasWrapper.GetPackageInfo(pkgname));
                    }
                    else
                    {
                        UpdateInstalledFlags(WasWrapper.GetAppInfo(AppId));
                    }
                    InstallStatus = AppInstallStatus.Status_Installed;
                    break;

                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                    AppsLogger.Log(data);
                    // Reset queries again, so an app that is still present returns to Installed
                    // and an absent one goes to None.
                    Reset();
                    break;

                case "EVENT_UNINSTALL_SUCCESS":
                    AppsLogger.Log(data);
                    if (BetaTestDataManager.Instance.betaAppReviewDictionary.ContainsKey(AppId))
                    {
                        BetaTestDataManager.Instance.betaAppReviewDictionary.Remove(AppId);
                    }
                    // The stored list is removed and written back only if entries remain, so an
                    // empty dictionary leaves no stored item.
                    StoreLocalStorage.Instance.RemoveItem(BetaTestDataManager.Instance.localKey);
                    if (BetaTestDataManager.Instance.betaAppReviewDictionary.Count > 0)
                    {
                        string jsonList = JsonHelper.Convert2Json(BetaTestDataManager.Instance.betaAppReviewDictionary);
                        StoreLocalStorage.Instance.SetItem(BetaTestDataManager.Instance.localKey, jsonList);
                    }
                    AppsLogger.Log("remove active code");
                    Reset();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Fetches an icon once progress reaches 50 while no URL is set. Example: at 30 nothing
        /// happens; at 55 it fetches. Once a non-empty URL is set, later events skip the fetch,
        /// while an empty result is tried again on the next event.
        /// </summary>
        private void GetAppIconWhileInstallFromServer()
        {

            AppsLogger.Log("AppId = " + this.AppId + ",appIconUrl = " + appIconUrl);

            // progress >= 50% and iconurl is not vaild
            if ( this.installProgress>=50  &&  string.IsNullOrEmpty(this.appIconUrl)) {

                this.AppIconUrl = CommonFunctions.GetDownloadAppIconWhileInstallFromServer(AppId);
                AppsLogger.Log("AppIconUrl = " + this.AppIconUrl);
            }


        }

        /// <summary>
        /// Copies installed-app data into the model. It rejects null data, and for apps that are
        /// not built-in it rejects data whose app_id differs from AppId. Built-in apps skip the id
        /// check because their data is package info.
        /// </summary>
        void UpdateInstalledFlags(JsonData data)
        {

            AppsLogger.Log(" this.AppId = " + AppId);

            if (data == null || (!BetaTestDataManager.Instance.IsBuiltInApp(AppId) && AppId != data["app_id"].ToString()))
            {
                AppsLogger.Log("wrong appid!");
                return;
            }

            // common
            app_title = data["app_title"]?.ToString();
            app_featured = (int)data["app_featured"];
            app_installed_path = data["app_installed_path"]?.ToString();
            app_size = data["app_size"]?.ToString();
            app_tizen_id = data["app_tizen_id"]?.ToString();

            // Boolean.Parse throws when a key is missing or its text is not a boolean. Reset
            // catches that exception; UpdateFromInstallCB does not.
            IsLock = Boolean.Parse(data["is_lock"]?.ToString());
            LimitedAge = data["app_age_limit"]?.ToString();

            is_multi_screen2 = Boolean.Parse(data["is_multi_screen2"]?.ToString());
            is_need_update = Boolean.Parse(data["is_need_update"]?.ToString());
            is_removable = Boolean.Parse(data["is_removable"]?.ToString());
            is_hidden = Boolean.Parse(data["is_hidden"]?.ToString());
            installed_source_type = (int)data["installed_source_type"];


            
            AppsLogger.Log("5");
            this.IsReinstall = false;

            // Built-in apps take their icon straight from iconPath; others build it from the data
            // with GetDownloadAppThumbnail.
            if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
            {
                AppIconUrl = data["iconPath"]?.ToString();
            }
            else
            {
                AppIconUrl = CommonFunctions.GetDownloadAppThumbnail(data);
            }

            AppsLogger.Log("this.AppId = " + AppId + ", this.AppIconUrl = " + AppIconUrl);

            // Any installed path that contains "/opt/media" marks the app as installed from USB.
            if (app_installed_path.IndexOf("/opt/media") > -1)
            {
                IsUsbInstall = true;
            }
            else
            {
                IsUsbInstall = false;
            }

            app_widget_category = data["app_widget_category"]?.ToString();
            

            AppsLogger.Log("UpdateInstalledFlags end!");
        }
    }
}
