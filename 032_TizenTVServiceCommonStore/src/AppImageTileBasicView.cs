/*
 * Shows one app as an image tile that tracks that app's install state, progress and info icons.
 * SetAppID looks up the app's model in AppModelContainer, moves the PropertyChanged subscription
 * from the previous model to the new one, and then draws the current install state. Model change
 * events then go to UpdateInstallStatus, SetProgressValue or UpdateItemIcons. Download and Setting
 * tiles also redraw their icons when the parental lock event fires or the age-lock vconf key
 * changes; DestroyView removes those listeners and the model subscription. Related tiles take
 * their lock icon from the age set by SetAppAge rather than from the model.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Extends the base tile with app-specific state: the bound model, a progress circle that is
    /// created only when first needed, and the info-tray icon list.
    /// </summary>
    public class AppImageTileBasicView : ImageTileBasicView
    {
        public ListItemModel ItemData { get; set; }
        public int groupIndex { get; set; }
        public int itemIndex { get; set; }
        /// <summary>
        /// Defaults to -1; in this class it is read only for logging.
        /// </summary>
        public int listIndex = -1;
        protected AppModel appModel;
        protected ProgressCircle progressBar;
        /// <summary>
        /// Read only by UpdateItemContents for Related tiles, to decide whether to show the lock
        /// icon.
        /// </summary>
        private string appAge = "";
        /// <summary>
        /// An empty string means no model is bound, so SetAppID and DestroyView skip unsubscribing.
        /// </summary>
        public string appID = "";
        // Constructors
        public AppImageTileBasicView(BasicItemType type) : base(type)
        {
            AppsLogger.I("type = " + type.ToString());
            // Only these two types listen for lock changes, and DestroyView uses the same type
            // check to remove the listeners.
            if (type == BasicItemType.Type_C_ImageTileBasic_01_Download || type == BasicItemType.Type_C_ImageTileBasic_02_Setting)
            {
                EventMediator.On("EVENT_PARENTALLOCK_STATUS_CHANGED", OnParentalLockStatusChanged);
                if (BrazilLockController.Instance.IsAgeLockSupport())
                {
                    VconfWrapper.NotifyKeyChanged(CommonDefines.DB_AGE_LOCK, OnAgeLockChanged, null);
                }
            }
        }
        /// <summary>
        /// Stores the age without redrawing the tile, so it takes effect at the next
        /// UpdateItemContents, for example the one SetAppID triggers.
        /// </summary>
        public void SetAppAge(string age)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            appAge = age;
        }
        /// <summary>
        /// Rebinds the tile to another app: it unsubscribes from the old model, subscribes to the
        /// new one and refreshes the install state, so it can be called again on a reused tile.
        /// </summary>
        public void SetAppID(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            if (appID != "")
            {
                AppsLogger.Log("In SetAppID : Remove previous bind callback.", AppsLogger.LogLevel.LOG_ERROR);
                // Re-fetches the old model by the old id, because appModel may already point at another
                // model or be null.
                appModel = AppModelContainer.GetAppModel(appID);
                if (appModel != null)
                {
                    appModel.PropertyChanged -= OnPropertyChanged;
                }
            }
            appID = appId;
            // When the container has no model for this id, appModel stays null and no handler is
            // attached.
            appModel = AppModelContainer.GetAppModel(appID);
            if (appModel != null)
            {
                AppsLogger.Log("new AppIconUrl :" + appModel.AppIconUrl, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("Bind callback.", AppsLogger.LogLevel.LOG_ERROR);
                appModel.PropertyChanged += OnPropertyChanged;
            }
            UpdateInstallStatus();
        }
        /// <summary>
        /// Because this is declared with new rather than override, this cleanup runs only when it
        /// is called through an AppImageTileBasicView reference; a call through the base type runs
        /// base.DestroyView alone.
        /// </summary>
        protected new void DestroyView()
        {

            AppsLogger.Log("DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            if (appID != "")
            {
                AppsLogger.Log("In DestroyView function : Remove previous bind callback.", AppsLogger.LogLevel.LOG_ERROR);
                appModel = AppModelContainer.GetAppModel(appID);
                if (appModel != null)
                {
                    appModel.PropertyChanged -= OnPropertyChanged;
                }
            }
            if (itemType == BasicItemType.Type_C_ImageTileBasic_01_Download || itemType == BasicItemType.Type_C_ImageTileBasic_02_Setting)
            {
                EventMediator.Remove("EVENT_PARENTALLOCK_STATUS_CHANGED", OnParentalLockStatusChanged);
                VconfWrapper.IgnoreKeyChanged(CommonDefines.DB_AGE_LOCK, OnAgeLockChanged);
            }
            // Clearing the id stops a later SetAppID from trying to unsubscribe from a model this
            // tile no longer listens to.
            appID = "";
            appModel = null;
            base.DestroyView();
        }

        /// <summary>
        /// Sends each model property change to the matching refresh. Lock, update and icon changes
        /// are handled only for Download and Setting tiles; other property names are ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            AppsLogger.Log("this.itemType :" + this.itemType.ToString() + ",this.appID :" + appID + ",e.PropertyName = " + e.PropertyName + ",listIndex =" + listIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (e.PropertyName == "InstallStatus")
            {
                UpdateInstallStatus();
            }
            else if (e.PropertyName == "InstallProgress")
            {
                SetProgressValue(appModel.InstallProgress);
            }
            else if (e.PropertyName == "LockStatus" && (itemType == BasicItemType.Type_C_ImageTileBasic_01_Download || itemType == BasicItemType.Type_C_ImageTileBasic_02_Setting))
            {
                // Update lock status
                UpdateItemIcons();
            }
            else if (e.PropertyName == "UpdateStatus" && (itemType == BasicItemType.Type_C_ImageTileBasic_01_Download || itemType == BasicItemType.Type_C_ImageTileBasic_02_Setting))
            {
                //Update app update status
                UpdateItemIcons();
            }
            else if (e.PropertyName == "AppIconUrl" && (itemType == BasicItemType.Type_C_ImageTileBasic_01_Download || itemType == BasicItemType.Type_C_ImageTileBasic_02_Setting))
            {
                // Update App Icon & lock status & update status
                AppsLogger.Log("this.appID :" + appID + ", model.AppIconUrl ==> " + appModel.AppIconUrl, AppsLogger.LogLevel.LOG_ERROR);
                // An empty URL leaves the current image in place instead of blanking it.
                if (appModel.AppIconUrl != "")
                {
                    base.MainImageResourceURL = appModel.AppIconUrl;
                }
                UpdateItemIcons();
            }
        }
        /// <summary>
        /// Maps the model status to the tile's state: Installed hides the progress and draws the
        /// installed contents, Installing shows progress with the not-installed contents,
        /// ReInstalling shows progress with the installed contents, and None hides the progress
        /// with the not-installed contents. Any other status changes nothing.
        /// </summary>
        protected void UpdateInstallStatus()
        {
            AppsLogger.Log("model.InstallStatus = " + appModel.InstallStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installed)
            {
                AppsLogger.Log("model id ==> " + appModel.AppId, AppsLogger.LogLevel.LOG_ERROR);
                HideProgress();
                UpdateItemContents(true);
            }
            else if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing)
            {
                SetProgressValue(appModel.InstallProgress);
                UpdateItemContents(false);
            }
            else if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling)
            {
                SetProgressValue(appModel.InstallProgress);
                UpdateItemContents(true);
            }
            else if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_None)
            {
                HideProgress();
                UpdateItemContents(false);
            }
        }
        /// <summary>
        /// Creates the circle once, centers it, and adds it to the AdditionalInfo2 element; any
        /// exception is logged and not passed on.
        /// </summary>
        private void CreateProgress()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (progressBar == null)
            {
                AppsLogger.Log("before create progress", AppsLogger.LogLevel.LOG_ERROR);
                try
                {
                    progressBar = new ProgressCircle("C_ProgressCircle_01");
                    // Both dimensions use the same width constant, so the circle is square.
                    progressBar.UnitSize = new UnitSize(OSDDefines.PROGRESS_CIRCLE_W, OSDDefines.PROGRESS_CIRCLE_W);
                    progressBar.ParentOrigin = ParentOrigin.Center;
                    progressBar.PivotPoint = PivotPoint.Center;
                    progressBar.PositionUsesPivotPoint = true;
                    AppsLogger.Log("creating progress", AppsLogger.LogLevel.LOG_ERROR);
                    progressBar.UpdateLayout();
                    GetElement("AdditionalInfo2").Add(progressBar);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                AppsLogger.Log("after create progress", AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// Resetting the value and text to 0 means the circle never reappears showing a stale
        /// percentage.
        /// </summary>
        private void HideProgress()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (progressBar != null)
            {
                progressBar.Hide();
                progressBar.CurrentValue = 0;
                progressBar.CurrentValueText = "0";
            }
        }
        private void SetProgressValue(int value)
        {
            try
            {
                AppsLogger.Log(value, AppsLogger.LogLevel.LOG_ERROR);
                // A value of -1 means there is no progress to show, so the circle is hidden
                // instead of being set.
                if (value == -1)
                {
                    HideProgress();
                    return;
                }
                if (progressBar == null)
                {
                    CreateProgress();
                }
                // Checked again because CreateProgress swallows its errors and can leave the field
                // null.
                if (progressBar != null)
                {
                    progressBar.Show();
                    progressBar.CurrentValue = value;
                    progressBar.CurrentValueText = value.ToString();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// Builds the info-tray icons from the install flag. For Related tiles the lock icon comes
        /// first when appAge calls for it, and the install icon follows when installed. For
        /// example, installed with a locking age gives [lock, install], and not installed with no
        /// locking age gives an empty list. Download and Setting tiles are redrawn from the model
        /// only when installed; otherwise they keep their current icons.
        /// </summary>
        private void UpdateItemContents(bool bInstall)
        {
            try
            {
                AppsLogger.Log("bInstall = " + bInstall.ToString() + ",itemType:" + itemType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                List<string> args = new List<string>();
                args.Clear();
                if (bInstall)
                {
                    if (itemType == BasicItemType.Type_C_ImageTileBasic_01_Related)
                    {
                        AppsLogger.Log("updateDetailList icon : " + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        if (BrazilLockController.Instance.IsNeedShowLockImage(appAge))
                        {
                            args.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                        }
                        args.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_install"));
                        InfoTrayResourceURLList = args;
                        GetElement("AdditionalArea")?.UpdateLayout();
                    }
                    else if (itemType == BasicItemType.Type_C_ImageTileBasic_01_Download || itemType == BasicItemType.Type_C_ImageTileBasic_02_Setting)
                    {
                        UpdateItemIcons();
                    }
                }
                else
                {
                    if (itemType == BasicItemType.Type_C_ImageTileBasic_01_Related)
                    {
                        if (BrazilLockController.Instance.IsNeedShowLockImage(appAge))
                        {
                            args.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                        }
                        InfoTrayResourceURLList = args;
                        GetElement("AdditionalArea")?.UpdateLayout();
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception :" + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// Rebuilds the whole icon list from the model in a fixed order (update, lock, screen
        /// mirroring, USB) and replaces the tray contents with it.
        /// </summary>
        private void UpdateItemIcons()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (appModel == null)
            {
                AppsLogger.Log("model is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            List<string> iconsList = new List<string>();
            if (appModel.is_need_update)
            {
                iconsList.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
            }
            // With age lock supported, the lock flag and age limit of an installed app are read
            // again from its stored app info and written back into the model before the lock icon
            // is chosen.
            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
                AppsLogger.Log("refresh model.IsLock :" + appModel.IsLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                try
                {
                    if (WasWrapper.IsInstalledApp(appModel.AppId))
                    {
                        LitJson.JsonData jsonData = WasWrapper.GetAppInfo(appModel.AppId);
                        if (jsonData != null)
                        {
                            // bool.Parse throws unless the value is a true or false string; the
                            // catch below logs the error and leaves any field not yet written at
                            // its previous value.
                            bool isLock = bool.Parse(jsonData["is_lock"].ToString());
                            appModel.IsLock = isLock;
                            appModel.LimitedAge = jsonData["app_age_limit"]?.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            AppsLogger.Log(" IsLock :" + appModel.IsLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // The age-lock check comes first. Otherwise, outside hotel mode, a locked app shows
            // the lock icon only while parental lock is on. In every other case no lock icon is
            // added.
            if (BrazilLockController.Instance.IsNeedShowLockImage(appModel.LimitedAge))
            {
                AppsLogger.Log("case 1", AppsLogger.LogLevel.LOG_ERROR);
                iconsList.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
            else if (!DeviceInfo.Instance.IsHotelMode && appModel.IsLock)
            {
                AppsLogger.Log("case 2", AppsLogger.LogLevel.LOG_ERROR);
                if (!DeviceInfo.Instance.bParentalLock)
                {
                    AppsLogger.Log("bParentalLock : " + DeviceInfo.Instance.bParentalLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    iconsList.Remove(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                }
                else
                {
                    iconsList.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                }
            }
            else if (iconsList.Contains(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock")))
            {
                iconsList.Remove(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }

            if (appModel.is_multi_screen2)
            {
                iconsList.Add(ResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
            }
            if (appModel.IsUsbInstall)
            {
                iconsList.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));
            }

            try
            {
                AppsLogger.Log(" icons.Count :" + iconsList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // An empty list clears the tray by setting null, and the layout is refreshed only
                // when there are icons to show.
                if (iconsList.Count > 0)
                {
                    InfoTrayResourceURLList = iconsList;
                    GetElement("AdditionalArea")?.UpdateLayout();
                }
                else
                {
                    AppsLogger.Log("There is no icon.", AppsLogger.LogLevel.LOG_ERROR);
                    InfoTrayResourceURLList = null;
                }
            }
            catch (Exception e)
            {
                AppsLogger.E("UpdateItemIcons e = " + e.Message);
            }
        }

        /// <summary>
        /// The vconf node and user data are ignored, because a key change only triggers a full icon
        /// rebuild.
        /// </summary>
        private void OnAgeLockChanged(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            UpdateItemIcons();
        }
        /// <summary>
        /// The event payload is ignored, because the current lock state is read again from
        /// DeviceInfo inside UpdateItemIcons.
        /// </summary>
        private void OnParentalLockStatusChanged(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            UpdateItemIcons();
        }
    }
}
