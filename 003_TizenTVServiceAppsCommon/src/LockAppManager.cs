namespace Tizen.TV.Service.AppsCommon
{
    using LitJson;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using static Tizen.TV.System.Vconf;
  using global::System.Text;
using global::System.Text.Json.Nodes;
using global::System;
using global::System.Diagnostics;
using global::System.Text.Json;

    /// <summary>
    /// AppStatus
    /// </summary>
    public class AppInstallStatus
    {
        /// <summary>
        /// Const value of "AppInstalled".
        /// </summary>
        public const string AppInstalled = "AppInstalled";
        /// <summary>
        /// Const value of "AppRemoved".
        /// </summary>
        public const string AppRemoved = "AppRemoved";
        /// <summary>
        /// Const value of "AppStartInstall".
        /// </summary>
        public const string AppStartInstall = "AppStartInstall";
        /// <summary>
        /// Const value of "AppStartMultiInstall".
        /// </summary>
        public const string AppStartMultiInstall = "AppStartMultiInstall";
        /// <summary>
        /// Const value of "LockApp".
        /// </summary>
        public const string LockApp = "LockApp";
        /// <summary>
        /// Const value of "UpdateApp".
        /// </summary>
        public const string UpdateApp = "UpdateApp";
        /// <summary>
        /// Const value of "AppInstalling".
        /// </summary>
        public const string AppInstalling = "AppInstalling";
        /// <summary>
        /// Const value of "AppReinstall".
        /// </summary>
        public const string AppReinstall = "AppReinstall";
        /// <summary>
        /// Const value of "AppNone".
        /// </summary>
        public const string AppNone = "AppNone";
    }

    /// <summary>
    /// Provides the names of the processes in the systems.
    /// </summary>
    public class ProcessType
    {
        /// <summary>
        /// Const value of "Business Process".
        /// </summary>
        public const string BusinessProcess = "Business Process";

        /// <summary>
        /// Const value of "Presentation Process".
        /// </summary>
        public const string PresentationProcess = "Presentation Process";
    }

    /// <summary>
    /// Monitor the app lock status.
    /// </summary>
    public class LockAppManager
    {
        /// <summary>
        /// Created eagerly when the type is first used, and the private constructor makes Instance
        /// the only way to reach it.
        /// </summary>
        private static LockAppManager instance = new LockAppManager();

        /// <summary>
        /// Gets the instance of the lockAppManager.
        /// </summary>
        public static LockAppManager Instance
        {
            get
            {
                return instance;
            }
        }

        // Record which process(Presentation Process, Business Process) hold the LockAppManager
        private string processType = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="LockAppManager"/> class.
        /// </summary>
        private LockAppManager()
        {
            AppsCommonLogger.Info();
        }

        /// <summary>
        /// Initializes the LockAppManager.
        /// </summary>
        /// <param name="currentProcess">Save "Business Process/ Presentation Process", which process LockAppManager is running.</param>
        public void Init(string currentProcess = "")
        {
            AppsCommonLogger.Error();
            // Until Init runs, neither app-icon writes nor parental lock changes reach the tiles.
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, this.OnAppStatusChanged);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK, this.OnParentalLockChanged);
            // Stays empty when the caller passes no process name.
            processType = currentProcess;
        }

        private void OnParentalLockChanged(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Error(" ");
            // The tile refresh runs as a task on the ATThreadManager worker thread, not inside the
            // vconf callback. The null return is the task result, which nothing here reads.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate(object o)
                {
                    AppTileDataManager.Instance.UpdatePropertyForParentalLock();
                    return null;
                },
                null);
        }

        /// <summary>
        /// Receives the update lock/unlock app status from AppTab.
        /// </summary>
        /// <param name="node">VconfValue which is the SetAppLock status.</param>
        /// <param name="userData">User input parameters.</param>
        private void OnAppStatusChanged(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Error();

            try
            {
                string vconfAppIcon = VconfWrapper.GetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, true);
                if (string.IsNullOrEmpty(vconfAppIcon))
                {
                    AppsCommonLogger.Error("There is no vconfAppIcon.");
                    return;
                }

                // Expected shape: {"From":"AppStore","LockApp":[{"appId":"A","appLock":"true"}]};
                // each LockApp entry becomes one SetAppLockStatus call.
                JsonData root = JsonMapper.ToObject(vconfAppIcon);
                string from = root["From"]?.ToString();
                AppsCommonLogger.Error("from =" + from);

                // The AppTab and AppStore changed AppStatus by the LockAppManager's interface.
                if (string.IsNullOrEmpty(from) || !from.Equals("AppStore"))
                {
                    AppsCommonLogger.Error("From is null/ It is not from AppStore");
                    return;
                }

                string lockAppId = "";
                bool lockStatus = false;
                // Only the LockApp array is read; other entries in the same value, such as
                // UpdateApp, are ignored.
                if (root["LockApp"] != null)
                {
                    foreach (JsonData data in root["LockApp"])
                    {
                        lockAppId = data["appId"].ToString();
                        // bool.Parse accepts "true" or "false" in any case and throws on anything
                        // else. The catch below then ends the loop, but entries already applied
                        // stay applied.
                        lockStatus = bool.Parse(data["appLock"].ToString());

                        AppsCommonLogger.Error("lockStatus:" + lockStatus.ToString() + ", lockAppId:" + lockAppId);
                        SetAppLockStatus(lockAppId, lockStatus);
                    }
                }
                
            }
            catch (Exception e)
            {
                // Parse and lookup errors are logged and swallowed so the vconf callback never
                // throws.
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Set the app in the lock status.
        /// </summary>
        /// <param name="appId">App ID</param>
        /// <param name="bLocked"> bLocked=1 lock app,bLock=0 unlock app</param>
        public void SetAppLockStatus(string appId, bool bLocked)
        {
            try
            {
                AppsCommonLogger.Info("SetAppLockStatus appId = " + appId + ", bLocked = " + bLocked.ToString());
                // The property is set before the notify so listeners read the new lock value.
                // Errors are logged and not rethrown to the caller.
                AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.is_lock, "", bLocked);
                AppTileDataManager.Instance.NotifyTileDataChanged(appId);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
    
        }
    }
}
