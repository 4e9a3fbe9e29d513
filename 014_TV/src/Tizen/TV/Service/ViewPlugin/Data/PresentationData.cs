/*
 * Loads the sidebar's SQLite presentation data, and the data of each category's owning app, into
 * entity trees held by EntityManager. It then keeps those trees in step with change notices the
 * apps send over IPC. Start-up takes two calls: PreInitialize starts a background load of the root
 * and the default-focus category, and Initialize joins that thread, then either builds the first
 * view models or falls back to a synchronous load. The static CCDB.PATH selects the database for
 * every read, so each load or lookup sets it first, and foreground code joins the loader thread
 * before touching it. Incoming messages are queued and drained on a NUI timer, held back while key
 * events are pending, then sent to updates, navigation requests or reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Edenview.NUI;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    /// <summary>
    /// Singleton that also listens for disclaimer changes, so it can launch the game app late, and
    /// receives IPC messages through IReceived. Its fields are shared between the main thread and
    /// the short-lived loader threads, which run one at a time and are joined before foreground
    /// loads.
    /// </summary>
    public class PresentationData : Singleton<PresentationData>, IDisclaimerChangedListener, IReceived
    {
        #region Fields
        /// <summary>
        /// Holds one SQLiteBusinessDB per database path, created on first load by CreateDBControl
        /// and always read as businessDB[CCDB.PATH]. Removing an entry (ResetAndTerminate, DBReset)
        /// makes the next load create a new one. EntityFromUID treats a missing key as a database
        /// that is not loaded.
        /// </summary>
        private Dictionary<string, IBusinessData> businessDB = new Dictionary<string, IBusinessData>();
        /// <summary>
        /// Processes that sent UpdateAll during a reset boot. The reset only completes once both
        /// the sidebar process and the default-focus category's app are in it; ClearReset then
        /// empties it.
        /// </summary>
        private List<string> resetProcessList = new List<string>();
        private EntityManager entityManager = null;
        /// <summary>
        /// Class ID of the category that gets focus. It starts as the media tile and is replaced by
        /// the root's extension.default_focus value whenever the root row is built.
        /// </summary>
        private string sidebarDefaultFocus = DataDef.MEDIA_TILE_ID;
        /// <summary>
        /// Set only by RequestCreateDBItems when the root row loads. Category loads fail without
        /// it, because they map UID 1 of their own database to this entity.
        /// </summary>
        private CompCSFS rootEntity = null;
        /// <summary>
        /// Set when the root reloads during a reset before the default category's app has reported,
        /// so that app's later UpdateAll sends the page switch instead of DBChanged.
        /// </summary>
        private bool skipSwitchPage = false;
        private bool isReset = false;
        /// <summary>
        /// True while the game app's launch waits for the disclaimer agreement; OnDisclaimerChanged
        /// clears it when it launches the app.
        /// </summary>
        private bool checkGameProcessLaunch = false;
        /// <summary>
        /// Written by the loader thread and read by Initialize only after Join. True means the root
        /// loaded in the background and only the view models remain to be built.
        /// </summary>
        private bool hasEntityMap = false;
        /// <summary>
        /// True when the loader thread already loaded the default category, so the next category
        /// DBChanged does not rebuild that category's children view model; that call clears the
        /// flag whichever category it is for.
        /// </summary>
        private bool skipDefaultCategoryVM = false;
        private CompCSFS currentCategoryEntity = null;
        /// <summary>
        /// At most one background loader exists at a time. DBChanged and EntityFromUID join it
        /// before setting CCDB.PATH, so a foreground load never runs interleaved with it.
        /// </summary>
        private Thread dbLoadingThread = null;
        private readonly string GAME_PROCESS = "com.quavilor.tv.home.game";
        /// <summary>
        /// Cache for GetDBPath(string), so each app's database path string is built once.
        /// </summary>
        private Dictionary<string, string> dicAppIdtoPath = new Dictionary<string, string>();
        /// <summary>
        /// Cleared the first time a Recent tile's element at position 1 is marked current. All
        /// three element converters share it, so that start-up choice happens once per instance.
        /// </summary>
        private bool isColdBootRecent = true;
        #endregion

        /// <summary>
        /// First start-up step, called before Initialize. It points CCDB.PATH at the sidebar
        /// database, deletes the data folders when a reset is pending, and starts
        /// DefaultFocusDBLoading on its own thread. Returns false only when one of these steps
        /// throws.
        /// </summary>
        internal bool PreInitialize()
        {
            try
            {
                FSLogger.ErrorC("PreInitialize");

                CCDB.PATH = this.GetDBPath(DataDef.SIDEBAR_PROCESS);

                FSLogger.ErrorC("Get CCDB.PATH");
                FSLogger.ErrorC("End Get CCDB.Path. Init [{0}]", CCDB.RawInitCompleted ? "true" : "false");

                // The reset state is read here so the folder deletion runs before any database is
                // opened; the loader thread reads it again for itself.
                isReset = Singleton<ResetManager>.GetInstance().IsReset();

                if (isReset)
                {
                    // Both data folders are cleared before the loader thread starts, so it cannot
                    // read a database that is about to be deleted.
                    Singleton<ResetManager>.GetInstance().DeleteAllFiles(DB.PATH_DATA);
                    Singleton<ResetManager>.GetInstance().DeleteAllFiles(DB.PATH_SHARED_TRUSTED);
                }

                entityManager = Singleton<EntityManager>.GetInstance();
                hasEntityMap = false;

                // The root and default category load off the caller's thread; Initialize joins
                // this thread, and hasEntityMap carries its result.
                dbLoadingThread = new Thread(DefaultFocusDBLoading);
                dbLoadingThread.Start();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception {0}", e?.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Second start-up step. After joining the PreInitialize loader it registers for IPC
        /// messages and checks the sidebar database. Unless a reset still waits for the sidebar's
        /// UpdateAll, it either loads the root synchronously through DBChanged, when the background
        /// load failed or was skipped, or builds view models from the loaded root and loads the
        /// other categories on a new background thread.
        /// </summary>
        internal void Initialize()
        {
            try
            {
                FSLogger.ErrorC("Initialize. hasEntityMap: {0}, isReset: {1}", hasEntityMap ? "true" : "false", isReset ? "true" : "false");

                // The join must come before any field the loader writes (hasEntityMap, rootEntity,
                // currentCategoryEntity) is read. Clearing the reference keeps later Joins from
                // waiting on a finished thread.
                dbLoadingThread?.Join();
                dbLoadingThread = null;

                // From here on, messages from the category apps reach Received on this instance.
                Singleton<IPC_Stub>.GetInstance().RegisterListener(this);

                // Runs the integrity and version check on the sidebar database; a failed check
                // deletes its ready file and signals the app.
                string defaultDBPath = CheckDBPath(DataDef.SIDEBAR_PROCESS);

                if (isReset)
                {
                    Singleton<ResetManager>.GetInstance().FinishReset();
                }

                // During a reset the sidebar database was just deleted. If the sidebar process has
                // not yet sent UpdateAll, the root is loaded later from UpdateAll instead of here.
                if (isReset && !resetProcessList.Contains(DataDef.SIDEBAR_PROCESS))
                {
                    return;
                }

                // hasEntityMap is false on a reset boot, when the ready file is missing, the
                // header is bad, or the root load failed in the loader thread; each case leads to
                // a full synchronous load here.
                if (hasEntityMap == false)
                {
                    this.DBChanged(DataDef.SIDEBAR_PROCESS, DataDef.ROOT_ID);
                }
                else
                {
                    this.CreateInitViewModel();
                    // The other categories' databases load in the background. DBChanged and
                    // EntityFromUID join this thread before their own loads.
                    dbLoadingThread = new Thread(CateogryDBLoading);
                    dbLoadingThread.Start();
                }

                FSLogger.ErrorC("END Initialize");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

        }

        /// <summary>
        /// Thread body started by PreInitialize. On a normal boot it checks and loads the sidebar
        /// database's root row, which also sets rootEntity and sidebarDefaultFocus, then loads the
        /// default-focus category from its app's database. hasEntityMap turns true only when the
        /// root loaded. The default-category step only sets skipDefaultCategoryVM and, when auto
        /// start is off, currentCategoryEntity; its failures are logged without touching
        /// hasEntityMap.
        /// </summary>
        private void DefaultFocusDBLoading()
        {
            FSLogger.ErrorC("Start");
            isReset = Singleton<ResetManager>.GetInstance().IsReset();
            entityManager = Singleton<EntityManager>.GetInstance();
            // On a reset boot the databases were deleted, so nothing loads here and Initialize
            // takes the synchronous path.
            if (isReset) this.hasEntityMap = false;
            else
            {
                try
                {
                    if (!CheckDBValidity(DataDef.SIDEBAR_PROCESS))
                    {
                        FSLogger.ErrorC("fail to CheckDBFile");
                        hasEntityMap = false;
                        return;
                    }

                    Entity parentEntity = this.DBLoading(GetDBPath(DataDef.SIDEBAR_PROCESS), DataDef.ROOT_ID);
                    // Both are checked because DBLoading returns null after its retries run out,
                    // and rootEntity is only set once RequestCreateDBItems has built the root.
                    if (rootEntity == null || parentEntity == null)
                    {
                        FSLogger.ErrorC("parentEntity is null");
                        hasEntityMap = false;
                        return;
                    }
                    FSLogger.ErrorC("LoadDB = {{{0}}}", DataDef.SIDEBAR_PROCESS);

                    hasEntityMap = true;

                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception {0}", e?.Message);
                    hasEntityMap = false;
                    return;
                }

                try
                {
                    List<CompCSFS> parentChildren = entityManager.GetChildren(rootEntity);
                    Entity parentDefaultItem;
                    // sidebarDefaultFocus here already holds the value read from the root just
                    // loaded, so a default_focus stored in the database wins over the media
                    // default.
                    if (parentChildren != null && (parentDefaultItem = parentChildren.Find(x => x.ClassID == sidebarDefaultFocus)) != null)
                    {
                        FSLogger.ErrorC("LoadDB = {{{0}}}", sidebarDefaultFocus);
                        // The category's own app database must have a ready file and a valid
                        // header; GetAppID reads the category's bp_id and falls back on words in
                        // its ID.
                        if (CheckDBValidity(GetAppID(parentDefaultItem)))
                        {
                            CompCSFS defaultFocusEntity = this.DBLoading(GetDBPath(GetAppID(parentDefaultItem)), sidebarDefaultFocus);

                            if (defaultFocusEntity == null)
                            {
                                skipDefaultCategoryVM = false;
                            }
                            else
                            {
                                // The default category is loaded now, so its first DBChanged need
                                // not build its children view model again.
                                skipDefaultCategoryVM = true;

                                // With auto start value 0 the default category becomes the current
                                // one. Any other value leaves currentCategoryEntity as it was, and
                                // CreateInitViewModel activates the window only for the value 1.
                                Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int vconfAutoStart);
                                if (vconfAutoStart == 0)
                                {
                                    currentCategoryEntity = defaultFocusEntity;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception {0}", e?.Message);
                }
            }

        }


        /// <summary>
        /// Background loader started by Initialize. For every root child except the default-focus
        /// one, which the first loader handled, it loads the owning app's database when
        /// CheckDBValidity passes. Categories whose app is the sidebar process are skipped. Any
        /// exception ends the whole loop and is only logged.
        /// </summary>
        private void CateogryDBLoading()
        {
            try
            {
                var parentChildren = entityManager.GetChildren(rootEntity);
                if (parentChildren != null)
                {
                    for (int i = 0; i < parentChildren.Count; i++)
                    {
                        if (sidebarDefaultFocus.Equals(parentChildren[i].ClassID))
                        {
                            continue;
                        }

                        string defaultEntityID = GetAppID(parentChildren[i]);
                        if (!string.IsNullOrWhiteSpace(defaultEntityID) && (defaultEntityID != DataDef.SIDEBAR_PROCESS))
                        {
                            if (CheckDBValidity(defaultEntityID))
                            {
                                this.DBLoading(GetDBPath(defaultEntityID), parentChildren[i].ClassID);
                            }

                        }
                    }
                }


            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Fail CategoryDBLoading {0}", e?.Message);
            }
        }

        /// <summary>
        /// Builds the first view models from a root the background thread loaded. It sets the root,
        /// builds the children's view models with 0 as second argument (category loads pass 1) and
        /// notifies the root. With auto start 1 or B2B support it activates the window on the
        /// default-focus category; otherwise it starts EntityManager's view model loading. A
        /// missing root is only logged.
        /// </summary>
        private void CreateInitViewModel()
        {
            if (rootEntity == null)
            {
                FSLogger.Exception(new Exception("Root is Null"));
                return;
            }
            entityManager.SetRoot();
            entityManager.CreateChildrenViewModel(rootEntity, 0);
            entityManager.TryNotifyDataChanged(rootEntity);

            Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int startSmartHub);
            FSLogger.ErrorC("auto_start = {0}", startSmartHub);


            // Auto start 1 and B2B both open the default category directly; only the remaining
            // case uses StartVMLoading.
            if (startSmartHub == 1)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WindowActive, sidebarDefaultFocus);
            }
            else
            {
                if (FSSystemProperty.IsB2BSupport)
                {
                    FSLogger.InfoC("Launch DefaultBP[{0}]",sidebarDefaultFocus);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WindowActive, sidebarDefaultFocus);
                }
                else
                {
                    entityManager.StartVMLoading();
                }
            }
        }

        /// <summary>
        /// Collects the apps to relaunch after a reset: one entry per distinct app of the visible
        /// root categories. The default-focus category's app is remembered as the one launched
        /// synchronously. The game app is added when the list lacks it but its database passes
        /// CheckDBValidity and the disclaimer is agreed by default; otherwise its launch waits for
        /// OnDisclaimerChanged. With needToCheckResetFlag, only apps whose reset flag file is out
        /// of date are launched.
        /// </summary>
        private void DoReset(bool needToCheckResetFlag = false)
        {
            var parentChildren = entityManager.GetChildren(DataDef.ROOT_ID);

            List<string> appIdList = new List<string>();
            string syncAppID = null;

            if (parentChildren != null)
            {
                foreach (var parentChild in parentChildren)
                {
                    Tile tile = entityManager.GetTile(parentChild);
                    if (tile == null || !tile.Visible)
                    {
                        // Hidden or missing tiles are skipped, so their apps are not relaunched
                        // unless a visible category uses the same app.
                        FSLogger.ErrorC("{0}, Visible : {1}", tile?.ID, tile == null ? "-" : (tile.Visible ? "T" : "F"));
                        continue;
                    }

                    string appID = GetAppID(tile);
                    // Duplicates are dropped, so two categories served by one app launch it once.
                    // syncAppID is only set when the default-focus tile is the first tile of its
                    // app; if another tile of that app comes earlier, syncAppID stays null and
                    // every launch is asynchronous.
                    if (!string.IsNullOrEmpty(appID) && !appIdList.Contains(appID))
                    {
                        appIdList.Add(appID);
                        if (sidebarDefaultFocus.Equals(tile.ID))
                        {
                            syncAppID = appID;
                        }
                    }
                }
            }

            #region Check Game Process
            try
            {
                // The game app is considered even when no visible category lists it, as long as
                // its database passes CheckDBValidity.
                if (!appIdList.Contains(GAME_PROCESS))
                {
                    if (CheckDBValidity(GAME_PROCESS))
                    {
                        if (Disclaimer.GetInstance().IsDisclaimerAgreeDefault())
                        {
                            FSLogger.InfoC("Add GameProcess");
                            appIdList.Add(GAME_PROCESS);
                        }
                        else
                        {
                            // The handler stays registered until OnDisclaimerChanged sees the
                            // agreement and removes it.
                            Disclaimer.GetInstance().RegisterEventHandler(this);
                            checkGameProcessLaunch = true;
                        }
                    }
                }
            }
            catch
            {
                FSLogger.ErrorC("Fail to check game DB");
            }
            #endregion

            LaunchApps(syncAppID, appIdList, needToCheckResetFlag);
        }

        /// <summary>
        /// With needToCheckResetFlag the FR and SR version values are read on the calling thread
        /// and the launches run in an FSParallelThread task. Each app's exception is caught on its
        /// own, so one failure does not stop the rest. Without the flag, all apps launch in order
        /// on the caller's thread, and AppControlSendLaunchRequest handles its own failures.
        /// </summary>
        private void LaunchApps(string syncAppID, List<string> appIdList, bool needToCheckResetFlag)
        {
            if (needToCheckResetFlag)
            {
                Singleton<FSConfigAdapter>.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.WIDGET_FR_VERSION_INT, out int vconfFR);
                Singleton<FSConfigAdapter>.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.WIDGET_SR_VERSION_INT, out int vconfSR);
                FSParallelThread.Task(
                    delegate (object o)
                    {
                        foreach (string appId in appIdList)
                        {
                            try
                            {
                                if (CheckResetFlag(appId, vconfFR, vconfSR))
                                {
                                    AppControlSendLaunchRequest(syncAppID, appId);
                                }
                            }
                            catch
                            {
                                FSLogger.ErrorC("Fail to AppControlSendLaunchRequest");
                            }
                        }

                        return null;
                    }, null);
            }
            else
            {
                foreach (string appId in appIdList)
                {
                    AppControlSendLaunchRequest(syncAppID, appId);
                }
            }
        }

        /// <summary>
        /// Launches only the game app, and only once. The flag is cleared before the launch and the
        /// handler unregistered after it, so later disclaimer changes do nothing. Calls that arrive
        /// while the disclaimer is still not agreed keep waiting.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            if (checkGameProcessLaunch && Disclaimer.GetInstance().IsDisclaimerAgreeDefault())
            {
                checkGameProcessLaunch = false;
                List<string> appIdList = new List<string> { GAME_PROCESS };
                LaunchApps(null, appIdList, false);
                Disclaimer.GetInstance().UnregisterEventHandler(this);
            }
        }

        /// <summary>
        /// Launches one app with the ICULoadDisable extra, at most twice. The app named by
        /// syncAppID uses the blocking launch call; all others launch asynchronously. A rejected
        /// launch or a timeout gets one more try, and any other exception ends the attempts.
        /// Example: a timeout on the first try leaves count at 1 and tries again; a second timeout
        /// leaves count 0 and the loop ends.
        /// </summary>
        private void AppControlSendLaunchRequest(string syncAppID, string appID)
        {
            FSLogger.ErrorC("appID: {0}", appID);
            // A null or empty app ID is ignored, so callers may pass an unset ID without a check.
            if (string.IsNullOrEmpty(appID)) return;

            int count = 2;
            while (count > 0)
            {
                count -= 1;
                try
                {
                    FSLogger.DebugC("{0}", count);
                    var appControl = new AppControl()
                    {
                        ApplicationId = appID,
                    };
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("ICULoadDisable", "ICULoadDisable");
                    }
                    if (syncAppID == appID)
                    {
                        AppControl.SendLaunchRequest(appControl, null);
                    }
                    else
                    {
                        AppControl.SendLaunchRequestAsync(appControl, null);
                    }
                    // Reaching this line means the launch call returned, so count 0 ends the loop
                    // without a second try.
                    count = 0;
                }
                catch (Tizen.Applications.Exceptions.LaunchRejectedException)
                {
                    FSLogger.ErrorC("{0} is rejected", appID);
                }
                catch (TimeoutException e)
                {
                    FSLogger.InfoC("AppControl TimeoutException: {0}", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    count = 0;
                }
            }
        }

        private bool CheckResetFlag(string appId, int vconfFR, int vconfSR)
        {
            using (CheckTime ct = new CheckTime("CheckResetDB"))
            {
                FSLogger.InfoC("CheckResetDB[{0}]", appId);
                bool launch = true;
                if (!string.IsNullOrEmpty(appId))
                {
                    var resetFlagFilePath = GetResetFlagFilePath(appId);
                    if (resetFlagFilePath != null)
                    {
                        if (File.Exists(resetFlagFilePath))
                        {
                            using (StreamReader sr = new StreamReader(resetFlagFilePath))
                            {
                                try
                                {
                                    int FR = int.Parse(sr.ReadLine());
                                    int SR = int.Parse(sr.ReadLine());

                                    if (FR == vconfFR && SR == vconfSR)
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        FSLogger.InfoC("Reset");
                                        launch = true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    FSLogger.ErrorC("Exception: {0}", e.Message);
                                }
                            }
                        }
                    }
                }
                return launch;
            }
        }

        /// <summary>
        /// Creates the business database object for a path only once, but calls CreateEntityMap for
        /// that path on every load.
        /// </summary>
        private void CreateDBControl(string dbPath)
        {
            FSLogger.InfoC("CCDB.PATH: {0}", dbPath);
            if (!businessDB.ContainsKey(dbPath))
            {
                businessDB[dbPath] = new SQLiteBusinessDB(false);
            }
            entityManager.CreateEntityMap(dbPath);
            FSLogger.InfoC("End CreateDBControl");
        }

        public void SyncSystemViewModel()
        {
            FSLogger.InfoC("");
            entityManager.SyncHighPriorityViewModel();
        }

        /// <summary>
        /// Re-reads the root row of the sidebar database by UID 1. This class uses UID 1 as the
        /// root's key; category loads also map UID 1 of their own database to the root.
        /// </summary>
        public void UpdateRoot()
        {
            this.UpdateItem(DataDef.SIDEBAR_PROCESS, "1");
        }

        /// <summary>
        /// Loads one component and its descendants from the database at dbPath. It points CCDB.PATH
        /// at the file, ensures the business database and entity map exist, reads the rows for
        /// componentID and passes them to RequestCreateDBItems. A null result or an exception
        /// sleeps RETRY_SLEEP_TIME and retries by recursion; once retryCount passes
        /// DataDef.RETRYCOUNT the result is null. Example: with RETRYCOUNT 3, loads run at counts 0
        /// to 3 and the call at count 4 returns null. CCDB.PATH is left pointing at dbPath.
        /// </summary>
        private CompCSFS DBLoading(string dbPath, string componentID, int retryCount = 0)
        {
            using (CheckTime ct = new CheckTime("DBLoading = " + componentID + ", " + dbPath))
            {
                CompCSFS parentEntity = null;
                try
                {
                    if (retryCount > DataDef.RETRYCOUNT)
                    {
                        FSLogger.ErrorC("Fail to Loading");
                        return null;
                    }
                    // Every later read in this call, including businessDB[CCDB.PATH] and the
                    // entity creation in RequestCreateDBItems, goes through this global. It must
                    // therefore be set before CreateDBControl and the query.
                    CCDB.PATH = dbPath;
                    FSLogger.ErrorC("success. Set DB Path");
                    this.CreateDBControl(dbPath);
                    FSLogger.ErrorC("success. Create DB Control");
                    using (ControlDBHandler handler = new ControlDBHandler())
                    {
                        // Reads the rows stored for componentID; RequestCreateDBItems accepts the
                        // result only when it holds exactly one row.
                        var list = businessDB[CCDB.PATH].GetEntityList(handler, componentID);
                        FSLogger.ErrorC("success. read DB Data");
                        parentEntity = this.RequestCreateDBItems(list, handler, componentID);
                        FSLogger.ErrorC("success. Create AllEntity {0}", parentEntity?.ID ?? "parent is null");
                    }
                    if (parentEntity == null && retryCount <= DataDef.RETRYCOUNT)
                    {
                        FSLogger.ErrorC("ErrorDB.RetryCount {0}", retryCount);
                        Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                        parentEntity = DBLoading(dbPath, componentID, ++retryCount);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("ErrorDB.RetryCount {0}, {1}", retryCount, e?.Message);
                    Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                    parentEntity = DBLoading(dbPath, componentID, ++retryCount);
                }

                return parentEntity;
            }

        }

        /// <summary>
        /// Reloads a component from an app's database and updates the view models. For the root it
        /// rebuilds the root children's view models, notifies the root and the System and Partial
        /// UI launcher categories, and switches to the default-focus page; during a reset that
        /// switch waits until the default category's app has reported. For a category it retries a
        /// null result, makes the category current and builds its children's view models, skipping
        /// this once for a default category the loader thread already loaded. Loading the default
        /// category ends a pending reset.
        /// </summary>
        public void DBChanged(string appID, string componentID, int retryCount = 0, bool focusToPage = false)
        {
            try
            {
                FSLogger.ErrorC("Start DBChanged - [{0}]", appID);
                // The loader thread sets CCDB.PATH and fills the same maps, so it must finish
                // before this load begins.
                this.dbLoadingThread?.Join();

                string dbPath = GetDBPath(appID);

                CompCSFS parentEntity = this.DBLoading(dbPath, componentID);
                if (componentID == DataDef.ROOT_ID)
                {
                    entityManager.SetRoot();
                    entityManager.CreateChildrenViewModel(rootEntity, 0, true);
                    entityManager.TryNotifyDataChanged(rootEntity);


                    CompCSFS systemEntity = entityManager.GetCategoryEntity(DataDef.SYSTEM_TILE_ID);
                    if (systemEntity != null)
                    {
                        entityManager.TryNotifyDataChanged(systemEntity);
                    }

                    CompCSFS partialEntity = entityManager.GetCategoryEntity(DataDef.PARTIAL_UI_LAUNCHER_ID);
                    if (partialEntity != null)
                    {
                        entityManager.TryNotifyDataChanged(partialEntity);
                    }

                    // After the root is rebuilt, a boosting request is made for the sidebar
                    // process.
                    BoostingControl.GetInstance().BoostingRequestByAppId(DataDef.SIDEBAR_PROCESS);

                    // Example of a reset boot: the sidebar's UpdateAll arrives first, so this root
                    // reload finds the default category's app missing from resetProcessList, sets
                    // skipSwitchPage and returns. When that app's UpdateAll arrives later,
                    // UpdateAll sends the page switch and clears the reset.
                    if (isReset)
                    {
                        var defaultFocusTile = entityManager.GetCategoryTile(sidebarDefaultFocus);
                        if (defaultFocusTile != null && resetProcessList.Contains(GetAppID(defaultFocusTile)))
                        {
                            FSLogger.ErrorC("SwitchPage-[{0}]", sidebarDefaultFocus);
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WindowActive, sidebarDefaultFocus);
                            FSLogger.ErrorC("WindowFocused[{0}] ID[{1}]", CurrentState.WindowFocused ? "T" : "F", CurrentState.FocusedTile?.ID);
                            // focusToPage is only true on the calls from UpdateAll and DBReset.
                            // The move request is sent only when the window has focus but no tile
                            // does.
                            if (focusToPage && CurrentState.WindowFocused && CurrentState.FocusedTile == null)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MoveRequest, true);
                            }
                            ClearReset();
                        }
                        else
                        {
                            skipSwitchPage = true;
                            // Returning here only skips the END log; the root view models were
                            // already rebuilt above.
                            return;
                        }
                    }
                    else
                    {
                        FSLogger.ErrorC("SwitchPage-[{0}]", sidebarDefaultFocus);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WindowActive, sidebarDefaultFocus);
                    }
                }
                else
                {
                    if (parentEntity == null)
                    {
                        // Example: calls at retryCount 0 to 3 each rerun CheckDBPath and
                        // DBChanged, and the call at 4 logs and gives up. That makes at most five
                        // loads, each with DBLoading's own retries inside.
                        if (retryCount > 3)
                        {
                            FSLogger.Exception(new Exception("Parent is null!!! " + retryCount));
                            return;
                        }
                        else
                        {
                            FSLogger.ErrorC("Parent is null");
                            // The integrity check runs again before the next try; a failed check
                            // removes the ready file and signals the app.
                            CheckDBPath(appID);
                            this.DBChanged(appID, componentID, retryCount + 1);
                            return;
                        }

                    }
                    currentCategoryEntity = parentEntity;

                    // The flag is cleared whichever category this call is for, so it only spares
                    // the first category load after it was set.
                    if (skipDefaultCategoryVM)
                    {
                        if (currentCategoryEntity.ID != sidebarDefaultFocus)
                        {
                            entityManager.CreateChildrenViewModel(parentEntity, 1);
                        }

                        skipDefaultCategoryVM = false;
                    }
                    else
                    {
                        entityManager.CreateChildrenViewModel(parentEntity, 1);
                    }

                    // Loading the default-focus category ends the reset phase; ClearReset does
                    // nothing on a normal boot.
                    if (sidebarDefaultFocus == componentID)
                    {
                        ClearReset();
                    }

                }

                FSLogger.ErrorC("END DBChanged - [{0}]", appID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }



        }
        public string GetSidebarDefaultFocus()
        {
            return sidebarDefaultFocus;
        }

        /// <summary>
        /// Removes an app's ready file, which makes CheckDBValidity fail for that app from now on,
        /// then launches the app with the DBError extra.
        /// </summary>
        private void DeleteDBReadyFile(string appId)
        {
            var dbReadyFilePath = GetDBReadyPath(appId);
            FSLogger.ErrorC("Remove DB Ready File: {0}", dbReadyFilePath);

            if (File.Exists(dbReadyFilePath))
            {
                File.Delete(dbReadyFilePath);
            }

            this.DBErrorAppControl(appId);
        }

        /// <summary>
        /// Retries a failed launch by recursion. Example: failures at retryCount 0 to 3 each try
        /// again, and a failure at 4 is logged, so there are at most five launch attempts.
        /// </summary>
        private void DBErrorAppControl(string appId, int retryCount = 0)
        {
            try
            {
                FSLogger.ErrorC("Send AppControl Event for DBError: {0}, {1}", appId, retryCount);
                var appControl = new AppControl();
                appControl.ApplicationId = appId;
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("DBError", "1");
                    appControl.ExtraData.Add("ICULoadDisable", "ICULoadDisable");
                }
                AppControl.SendLaunchRequest(appControl, null);
            }
            catch (Exception e)
            {
                if (retryCount > 3)
                {
                    FSLogger.Exception(new Exception(e.Message));
                }
                else
                {
                    this.DBErrorAppControl(appId, retryCount + 1);
                }
            }
        }

        /// <summary>
        /// Prepares the IPC proxy for an app and, when its database file exists, runs an SQLite
        /// integrity check and compares GetDBVersion with SQLiteBusinessDB.DBVersion. A failure of
        /// either deletes the ready file and signals the app. The returned path comes from
        /// IPCManager, not from GetDBPath.
        /// </summary>
        public string CheckDBPath(string appId)
        {
            FSLogger.InfoC("[Start] Check DB: {0}", appId);

            Singleton<IPCManager>.GetInstance().ProxyInit(appId);
            string dbPath = GetDBPath(appId);
            string defaultDbPath = CCDB.PATH;
            CCDB.PATH = dbPath;
            if (!File.Exists(dbPath))
            {
                FSLogger.InfoC("No DB File: Skip Integrity Check({0})", dbPath);
            }
            else
            {
                IPragmaCommand pragmaCommand = new SQLitePragmaCommand();
                if ((!pragmaCommand.IsIntegrityCheckOK()) || (pragmaCommand.GetDBVersion() != SQLiteBusinessDB.DBVersion))
                {
                    DeleteDBReadyFile(appId);
                }
            }
            CCDB.PATH = defaultDbPath;

            FSLogger.InfoC("[End] Check DB: {0}", appId);
            return Singleton<IPCManager>.GetInstance().DBPath();


        }

        /// <summary>
        /// Ends the reset phase once: it clears the flag, the deferred page switch and the list of
        /// reported processes. Later calls do nothing until the next reset boot.
        /// </summary>
        private void ClearReset()
        {
            if (isReset)
            {
                isReset = false;
                FSLogger.DebugC("ClearReset");
                this.skipSwitchPage = false;
                resetProcessList.Clear();
            }
        }

        public void DestroyPreCateogryItems(Tile preCategoryParent)
        {
            entityManager.DestroyAllChildrenVM(preCategoryParent);
        }

        /// <summary>
        /// Builds the database path from the app ID with a fixed folder prefix and file name, and
        /// caches it per ID. A null appID throws in the dictionary lookup.
        /// </summary>
        public string GetDBPath(string appID)
        {
            if (!dicAppIdtoPath.TryGetValue(appID, out var path))
            {
                path = "/home/owner/apps_rw/" + appID + "/shared/trusted/sqlite.db";
                dicAppIdtoPath.Add(appID, path);
            }

            return path;
        }

        /// <summary>
        /// Same path layout as GetDBPath(string), but built from the entity's bp_id (or its ID
        /// fallback) and not cached. A null entity gives null.
        /// </summary>
        public string GetDBPath(Entity entity)
        {
            if (entity == null)
            {
                return null;
            }

            return "/home/owner/apps_rw/" + GetAppID(entity) + "/shared/trusted/sqlite.db";
        }

        /// <summary>
        /// Path of the ready marker file that CheckDBValidity requires and DeleteDBReadyFile
        /// removes.
        /// </summary>
        public string GetDBReadyPath(string appID)
        {
            return "/home/owner/apps_rw/" + appID + "/shared/trusted/db_ready";
        }

        /// <summary>
        /// Path of the file CheckResetFlag reads: two lines holding the FR and SR version numbers.
        /// </summary>
        public string GetResetFlagFilePath(string appID)
        {
            return "/home/owner/apps_rw/" + appID + "/shared/trusted/.resetflag";
        }

        /// <summary>
        /// Builds entities from the rows read for one component, which must be exactly one row;
        /// zero or two rows log the count and give null. For the root it creates the root entity,
        /// takes its default focus, stores it as rootEntity and builds all descendants, then
        /// registers the System and Partial UI launcher categories. For a category it finds the
        /// entity under the root in the sidebar database's map, maps UIDs in this database to the
        /// root and the category, and builds descendants only if the category map accepts it.
        /// Returns the created or found entity, or null.
        /// </summary>
        private CompCSFS RequestCreateDBItems(List<TableEntity> list, ControlDBHandler handler, string componentID)
        {
            if (list == null || list.Count != 1)
            {
                FSLogger.ErrorC("RequestCreateDBItems fail [{1}][{0}]", list?.Count ?? -1, componentID);
                return null;
            }

            PresentationDataBase tileData = GetTileData(handler, list[0]);
            if (tileData == null)
            {
                FSLogger.Exception(new Exception("tileData is null"));
                return null;
            }

            CompCSFS parentEntity = null;
            FSLogger.InfoC("[{0}]-[{1}]", componentID, tileData.componentID);

            if (componentID == DataDef.ROOT_ID)
            {
                parentEntity = entityManager.CreateEntity(CCDB.PATH, null, tileData, true, true);
                if (parentEntity == null)
                {
                    FSLogger.ErrorC("parentEntity is null");
                    return null;
                }

                // The default focus is read before the children are built, so
                // DefaultFocusDBLoading's lookup afterwards uses the value stored in the database.
                this.UpdateSideBarDefaultFocus(parentEntity);

                rootEntity = parentEntity;

                this.CreateAll(handler, parentEntity, tileData);
            }
            else
            {
                // Category entities are created by the root load from the sidebar database, so a
                // category load before the root exists finds nothing and returns null.
                parentEntity = entityManager.GetEntity(GetDBPath(DataDef.SIDEBAR_PROCESS), componentID, DataDef.ROOT_ID);
                if (parentEntity == null || rootEntity == null)
                {
                    FSLogger.Exception(new Exception("Please Create SideBarItem " + componentID));
                    return null;
                }

                if (tileData.componentID == null)
                {
                    return null;
                }

                // Mapping UID 1 to the root lets a category app's notices about UID 1 resolve to
                // the root, where UpdateItem and UpdateChild limit what such apps may change.
                entityManager.UpdateUIDEntityMap(CCDB.PATH, 1, rootEntity);
                entityManager.UpdateUIDEntityMap(CCDB.PATH, tileData.UID, parentEntity);

                // When UpdateCategoryEntityMap returns false no descendants are built, but the
                // category entity is still returned.
                if (entityManager.UpdateCategoryEntityMap(tileData.componentID, parentEntity))
                {
                    this.CreateAll(handler, parentEntity, tileData);
                }
            }

            // The System and Partial UI launcher categories have rows in the sidebar database.
            // They join the category map here, and DBChanged notifies them after each root reload.
            if (componentID == DataDef.ROOT_ID)
            {
                // Add System LAUNCH category
                var systemTableEntityList = businessDB[CCDB.PATH].GetEntityList(handler, DataDef.SYSTEM_TILE_ID);
                if (systemTableEntityList?.Count > 0)
                {
                    PresentationDataBase systemTileData = GetTileData(handler, systemTableEntityList[0]);
                    if (systemTileData != null)
                    {
                        FSLogger.InfoC("RequestCreateDBItems [{0}]", systemTileData.componentID);
                        CompCSFS systemEntity = entityManager.GetEntity(GetDBPath(DataDef.SIDEBAR_PROCESS), DataDef.SYSTEM_TILE_ID, DataDef.ROOT_ID);
                        entityManager.UpdateCategoryEntityMap(systemTileData.componentID, systemEntity);
                    }
                }

                // Add PARTIAL_UI_LAUNCHER category
                var partialTableEntityList = businessDB[CCDB.PATH].GetEntityList(handler, DataDef.PARTIAL_UI_LAUNCHER_ID);
                if (partialTableEntityList?.Count > 0)
                {
                    PresentationDataBase partialTileData = GetTileData(handler, partialTableEntityList[0]);
                    if (partialTileData != null)
                    {
                        FSLogger.InfoC("RequestCreateDBItems [{0}]", partialTileData.componentID);
                        CompCSFS partialEntity = entityManager.GetEntity(GetDBPath(DataDef.SIDEBAR_PROCESS), DataDef.PARTIAL_UI_LAUNCHER_ID, DataDef.ROOT_ID);
                        entityManager.UpdateCategoryEntityMap(partialTileData.componentID, partialEntity);
                    }
                }
            }
            FSLogger.InfoC("Done RequestCreateDBItems [{0}]", componentID);

            return parentEntity;
        }

        /// <summary>
        /// Reads the bp_id from the tile's extension object. When it is blank, the app is chosen
        /// from words in the tile ID, checked in the order media, game, art, else the sidebar
        /// process. Example: a tile ID containing both "media" and "game" maps to the media app,
        /// and a null tile gives the sidebar process. The result is never null or empty.
        /// </summary>
        public string GetAppID(Tile tile)
        {
            var appID = "";
            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                appID = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, DataDef.EXT_BP_ID);
            }

            if (string.IsNullOrWhiteSpace(appID))
            {
                FSLogger.InfoC("bp_id is null");

                if (tile?.ID?.Contains("media") == true)
                {
                    appID = "com.quavilor.tv.home.media";
                }
                else if (tile?.ID?.Contains("game") == true)
                {
                    appID = "com.quavilor.tv.home.game";
                }
                else if (tile?.ID?.Contains("art") == true)
                {
                    appID = "com.quavilor.tv.home.art";

                }
                else
                {
                    appID = DataDef.SIDEBAR_PROCESS;
                }
            }
            FSLogger.DebugC("bp_id : {0}", appID);
            return appID;
        }

        /// <summary>
        /// Uses the same fallback order as the Tile overload, but parses the entity's UIJson for
        /// DataDef.BP_ID and takes the media and game app IDs from DataDef. The parsed JsonMap is
        /// disposed after reading.
        /// </summary>
        private string GetAppID(Entity entity)
        {
            var appID = "";
            if (entity?.CurrentElement?.UIJson != null)
            {
                JsonMap jobj = new JsonMap();
                jobj.Parse(entity.CurrentElement.UIJson);
                appID = (string)jobj.GetValueStr(jobj.GetNode(DataDef.BP_ID));
                jobj.Dispose();
            }

            if (string.IsNullOrWhiteSpace(appID))
            {
                FSLogger.ErrorC("bp_id is null");

                if (entity?.ID?.Contains("media") == true)
                {
                    appID = DataDef.MEDIA_PROCESS;
                }
                else if (entity?.ID?.Contains("game") == true)
                {
                    appID = DataDef.GAME_PROCESS;
                }
                else if (entity?.ID?.Contains("art") == true)
                {
                    appID = "com.quavilor.tv.home.art";

                }
                else
                {
                    appID = DataDef.SIDEBAR_PROCESS;
                }
            }
            FSLogger.DebugC("bp_id : {0}", appID);
            return appID;
        }

        /// <summary>
        /// Resolves a notice's process and UID text to an entity in that process's loaded database.
        /// It joins the loader thread and then sets CCDB.PATH to that database, which later reads
        /// in the caller rely on; this happens even when the UID then fails to parse. Returns null
        /// for blank input, a database not yet loaded, a non-numeric UID or an unknown one. UID
        /// stays 0 unless parsing succeeds.
        /// </summary>
        private CompCSFS EntityFromUID(string process, string strUID, out int UID)
        {
            UID = 0;

            if (string.IsNullOrWhiteSpace(process) || string.IsNullOrWhiteSpace(strUID))
            {
                FSLogger.ErrorC("process = {0}, strUID = {1}", process, strUID);
                return null;
            }

            string path = GetDBPath(process);

            if (!businessDB.ContainsKey(path))
            {
                FSLogger.ErrorC("DB does not exist. Path : {0}", path);
                return null;
            }

            dbLoadingThread?.Join();
            CCDB.PATH = path;
            if (!int.TryParse(strUID, out UID))
            {
                return null;
            }

            CompCSFS entity = entityManager.GetEntity(CCDB.PATH, UID);
            if (entity == null)
            {
                return null;
            }

            return entity;
        }

        /// <summary>
        /// Re-reads one row by UID from the database EntityFromUID selected and updates the
        /// matching entity. A category app naming the root is ignored. An exception retries by
        /// recursion, repeating EntityFromUID, and the method returns once retryCount passes
        /// RETRYCOUNT.
        /// </summary>
        private void UpdateItem(string process, string strUID, int retryCount = 0)
        {
            using (CheckTime ct = new CheckTime("UpdateItem, " + process + "'s " + strUID))
            {
                CompCSFS entity = EntityFromUID(process, strUID, out int UID);
                if (entity != null)
                {
                    if (entity.ID == DataDef.ROOT_ID && process != DataDef.SIDEBAR_PROCESS)
                    {
                        return;
                    }

                    try
                    {
                        if (retryCount > DataDef.RETRYCOUNT)
                        {
                            FSLogger.ErrorC("Fail UpdateItem");
                            return;
                        }
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {
                            TableEntity dbEntity = businessDB[CCDB.PATH].GetEntity(handler, UID);
                            if (dbEntity == null)
                            {
                                FSLogger.ErrorC("Can Not find {0} from DB !!", UID);
                                return;
                            }

                            PresentationDataBase tmpData = GetTileData(handler, dbEntity);
                            if (tmpData != null)
                            {
                                entityManager.UpdateItem(entity, tmpData, true, true, true);
                            }

                        }
                    }

                    catch (Exception e)
                    {
                        FSLogger.ErrorC("ErrorDB.retryCount = {0} , {1}", retryCount, e?.Message);
                        this.UpdateItem(process, strUID, ++retryCount);
                    }

                }
            }

        }

        /// <summary>
        /// Updates an entity without new tile data, passing null data and false as the fourth
        /// argument where the UID overload of UpdateItem passes true. ProcessRecivedData only calls
        /// it for the sidebar process.
        /// </summary>
        private void SelectedDoneItem(string process, string strUID)
        {
            using (CheckTime ct = new CheckTime("SelectedDoneItem, " + process + "'s " + strUID))
            {
                CompCSFS entity = EntityFromUID(process, strUID, out int UID);
                if (entity != null)
                {
                    if (entity.ID == DataDef.ROOT_ID && process != DataDef.SIDEBAR_PROCESS)
                    {
                        return;
                    }

                    entityManager.UpdateItem(entity, null, true, false, true);
                }
            }
        }


        /// <summary>
        /// Applies the entity data carried in the notice itself, without reading the database. Each
        /// entry with a UID of 0 or more is converted and applied with false as last argument, and
        /// the entity named by parentUID is notified once at the end. An entry naming the root from
        /// a category app, or a conversion exception, returns at once, which skips the remaining
        /// entries and the parent notice. Entries with a null row or a negative UID are logged and
        /// skipped.
        /// </summary>
        private void UpdateItem(string process, string parentUID, List<EntityData> entityDataList)
        {
            if (entityDataList == null)
            {
                return;
            }

            for (int i = 0; i < entityDataList.Count; i++)
            {
                if (entityDataList[i].entityData?.UID >= 0)
                {
                    using (CheckTime ct = new CheckTime(process + "'s " + entityDataList[i].entityData.UID))
                    {
                        CompCSFS entity = EntityFromUID(process, entityDataList[i].entityData.UID.ToString(), out int UID);
                        if (entity != null)
                        {
                            if (entity.ID == DataDef.ROOT_ID && process != DataDef.SIDEBAR_PROCESS)
                            {
                                return;
                            }

                            try
                            {
                                PresentationDataBase tileData = GetTileData(entityDataList[i]);

                                if (tileData != null)
                                {
                                    entityManager.UpdateItem(entity, tileData, true, true, false);
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.ErrorC("ErrorDB.retryCount = {0}", e?.Message);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    FSLogger.ErrorC("entityData.entityData is null or invalid UID");
                }
            }

            CompCSFS parentEntity = EntityFromUID(process, parentUID, out int parentUID2);
            if (parentEntity != null)
            {
                entityManager.TryNotifyDataChanged(parentEntity);
            }
        }

        /// <summary>
        /// Handles an app's UpdateAll. On a normal boot only the sidebar's notice acts: it
        /// relaunches the category apps whose reset flag files are out of date. During a reset it
        /// records the process. The sidebar's notice reloads the root and relaunches all category
        /// apps; the default category app's notice sends any deferred page switch and ends the
        /// reset if the sidebar has already reported. Notices from other apps are only recorded.
        /// </summary>
        private void UpdateAll(string process, string strUID)
        {
            using (CheckTime ct = new CheckTime("UpdateAll, " + process + "'s " + strUID))
            {
                if (!isReset)
                {
                    if (process == DataDef.SIDEBAR_PROCESS)
                    {
                        this.DoReset(true);
                    }
                    return;
                }
                resetProcessList.Add(process);
                if (process == DataDef.SIDEBAR_PROCESS)
                {
                    FSLogger.DebugC("DBChanged - {0}", process);
                    string newDefaultDbPath = this.CheckDBPath(DataDef.SIDEBAR_PROCESS);
                    this.DBChanged(DataDef.SIDEBAR_PROCESS, DataDef.ROOT_ID, 0, true);
                    // Without the flag check, DoReset launches every listed app whatever its reset
                    // flag file says.
                    this.DoReset();

                    return;
                }

                // If no default category tile is found, or the process is not its app, the notice
                // is only recorded.
                var defaultFocusTile = entityManager.GetCategoryTile(sidebarDefaultFocus);
                if (defaultFocusTile != null && process == this.GetAppID(defaultFocusTile))
                {
                    FSLogger.ErrorC("skipSwitchPage[{0}] WindowFocused[{1}] ID[{2}]", skipSwitchPage ? "T" : "F", CurrentState.WindowFocused ? "T" : "F", CurrentState.FocusedTile?.ID);
                    // skipSwitchPage is only set when the root reload ran before this app
                    // reported, so the switch is sent here instead of from DBChanged.
                    if (skipSwitchPage)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WindowActive, sidebarDefaultFocus);
                        if (CurrentState.WindowFocused && CurrentState.FocusedTile == null)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MoveRequest, true);
                        }
                    }
                    if (resetProcessList.Contains(DataDef.SIDEBAR_PROCESS))
                    {
                        ClearReset();
                    }
                }




            }
        }

        /// <summary>
        /// Applies child-list changes (add, remove, insert, reorder, refresh) to the entity named
        /// by the notice and notifies it. When a category app names the root, only the category
        /// mapping changes: the first child's componentID is looked up under the root, its UID in
        /// this database is mapped to it, and the root is notified. Exceptions are logged and end
        /// the call.
        /// </summary>
        private void UpdateChild(string process, string strUID, List<EntityData> childEntityDataList, List<int> needToUpdateUIDList)
        {
            CompCSFS entity;
            using (CheckTime ct = new CheckTime("UpdateChild, " + process + "'s " + strUID))
            {
                entity = EntityFromUID(process, strUID, out int UID);
                if (entity != null)
                {
                    try
                    {
                        if (entity.ID == DataDef.ROOT_ID && process != DataDef.SIDEBAR_PROCESS)
                        {
                            if (childEntityDataList != null && childEntityDataList.Count > 0)
                            {
                                var singleEntity = entityManager.GetEntity(CCDB.PATH, childEntityDataList[0].entityData?.componentID, DataDef.ROOT_ID);
                                if (singleEntity != null)
                                {
                                    entityManager.UpdateUIDEntityMap(CCDB.PATH, childEntityDataList[0].entityData.UID, singleEntity);
                                    entityManager.TryNotifyDataChanged(rootEntity);

                                    FSLogger.DebugC("Updated Category of ParentUID({0}) only: {1}", UID, process);
                                }
                            }

                            return;
                        }

                        this.AddandRemoveChild(entity, UID, childEntityDataList, needToUpdateUIDList);
                        entityManager.TryNotifyDataChanged(entity);
                    }

                    catch (Exception e)
                    {
                        FSLogger.ErrorC("ErrorDB.retryCount = {0}", e?.Message);
                        return;
                    }

                }
            }


        }

        /// <summary>
        /// Activates the window on the page of the named entity; an entity with an empty ID is only
        /// logged.
        /// </summary>
        private void RequestLoadPage(string process, string strUID)
        {
            var target = EntityFromUID(process, strUID, out int UID);

            if (target != null)
            {
                FSLogger.DebugC("target : {0}", target.ID);
                if (string.IsNullOrEmpty(target.ID))
                {
                    FSLogger.ErrorC("EntityID is NUll");
                }
                else ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WindowActive, new ViewEventArgs(target.ID, true));
            }
        }

        /// <summary>
        /// Ignored in maintenance mode. The timeout flag is true only for the exact text "True", so
        /// "true" or a missing value gives false.
        /// </summary>
        private void RequestMove(string process, string strUID, string strTimeout)
        {
            if (GUIDef.MAINTENANCE_MODE)
            {
                return;
            }

            var target = EntityFromUID(process, strUID, out int UID);

            if (target != null)
            {
                bool timeout = (strTimeout == "True");

                FSLogger.DebugC("target : {0}", target.ID);
                DataEventHandler.GetInstance().SendDataEvent(DataEvent.RequestMove, new DataEventArgs(target, timeout));
            }
        }

        /// <summary>
        /// Forwards a menu request for the named entity; an unknown UID sends nothing.
        /// </summary>
        private void RequestMenu(string process, string strUID)
        {
            var target = EntityFromUID(process, strUID, out int UID);

            if (target != null)
            {
                FSLogger.DebugC("target : {0}", target.ID);
                DataEventHandler.GetInstance().SendDataEvent(DataEvent.RequestMenu, target);
            }
        }

        /// <summary>
        /// Unlike the move and menu requests, this sends the entity's tile rather than the entity.
        /// </summary>
        private void SetFocus(string process, string strUID)
        {
            var target = EntityFromUID(process, strUID, out int UID);

            if (target != null)
            {
                FSLogger.DebugC("target : {0}", target.ID);
                DataEventHandler.GetInstance().SendDataEvent(DataEvent.SetFocus, entityManager.GetTile(target));
            }
        }

        /// <summary>
        /// Reads the entity, element and menu item tables of the current database in three bulk
        /// queries. Every entity row is converted to presentation data and handed to EntityManager
        /// under its UID. Returns how many rows converted; rows that fail conversion are skipped,
        /// and an empty or unreadable entity table or any exception gives 0.
        /// </summary>
        private int LoadAllDBData(ControlDBHandler handler)
        {
            try
            {
                var tableEntityList = GetAllEntityListFromDB(handler);
                if (tableEntityList == null || tableEntityList.Count == 0)
                {
                    FSLogger.ErrorC("Failed to load all db data: No TableEntity DB Datas");
                    return 0;
                }

                var tableElementList = GetAllElementListFromDB(handler);
                var tableMenuItemList = GetAllMenuItemListFromDB(handler);

                int pdbCount = 0;
                foreach (var tableEntity in tableEntityList)
                {
                    var pdb = GetTileData(tableEntity, tableElementList, tableMenuItemList);
                    if (pdb != null)
                    {
                        entityManager.AddPresentationDataBase(tableEntity.UID, pdb);
                        pdbCount++;
                    }
                }

                FSLogger.InfoC("{0} PresentationDataBase datas are loaded", pdbCount);
                return pdbCount;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return 0;
            }
        }

        /// <summary>
        /// Builds all descendants of parentEntity from the current database. The presentation data
        /// cache is cleared, filled by LoadAllDBData, used by CreateAllEntity and cleared again, so
        /// it only holds this database's rows during the build. Watchdog notices bracket both slow
        /// steps. A parent without a child entity list builds nothing.
        /// </summary>
        private void CreateAll(ControlDBHandler handler, CompCSFS parentEntity, PresentationDataBase parentTileData)
        {
            using (CheckTime ct = new CheckTime($"[Load Data ({CCDB.PATH})] CreateAllImpl: UID({parentTileData?.UID}) / EntityID({parentTileData?.componentID})"))
            {
                if (parentTileData == null || string.IsNullOrEmpty(parentTileData.childEntityList))
                {
                    FSLogger.ErrorC("Failed to create all");
                    return;
                }

                entityManager.ClearPresentationDataBase();

                using (CheckTime ctLoadDB = new CheckTime("Load All DB Data"))
                {
                    entityManager.AppWatchDogNotify("LoadDB_Start");

                    int pdbCount = this.LoadAllDBData(handler);
                    // A count of 0 is only logged; CreateAllEntity still runs.
                    if (pdbCount == 0)
                    {
                        FSLogger.ErrorC("Failed to load db datas: {0}(P:{1}), {2}", parentTileData.UID, parentTileData.parentUID, parentTileData.componentID);
                    }
                    else
                    {
                        FSLogger.InfoC("Loaded all PresentationDataBase datas: Count({0})", pdbCount);
                    }

                    entityManager.AppWatchDogNotify("LoadDB_End");
                }

                using (new CheckTime("Create All Entity"))
                {
                    entityManager.AppWatchDogNotify("CreateAllEntity_Start");
                    entityManager.CreateAllEntity(handler, parentEntity, parentTileData.UID);
                    entityManager.AppWatchDogNotify("CreateAllEntity_End");
                }

                entityManager.ClearPresentationDataBase();
            }
        }

        /// <summary>
        /// Takes extension.default_focus from the root's UIJson. A missing or empty value leaves
        /// the current default focus unchanged.
        /// </summary>
        private void UpdateSideBarDefaultFocus(Entity entity)
        {
            if (entity.CurrentElement?.UIJson == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return;
            }

            JsonMap jobj = new JsonMap();
            jobj.Parse(entity.CurrentElement.UIJson);
            string newFocus = (string)jobj.GetValueStr(jobj.GetNode("extension.default_focus")) ?? "";
            jobj.Dispose();
            if (!string.IsNullOrEmpty(newFocus))
            {
                FSLogger.InfoC("Set defaultFocus: {0}", newFocus);
                sidebarDefaultFocus = newFocus;
            }
        }

        /// <summary>
        /// Converts the notified children to presentation data and passes the whole list, with the
        /// UIDs to update, to UpdateEntityChildren for CCDB.PATH's database. Children that fail
        /// conversion are left out. A missing or empty list still reaches UpdateEntityChildren as
        /// an empty list.
        /// </summary>
        private void AddandRemoveChild(CompCSFS parentEntity, int parentUID, List<EntityData> entityDataList, List<int> needToUpdateUIDList)
        {
            try
            {
                if (parentEntity == null)
                {
                    FSLogger.ErrorC("[AddandRemoveChild Exception] parentEntity is null: ParentUID({0})", parentUID);
                    return;
                }

                FSLogger.InfoC("[AddandRemoveChild] ParentUID({0}) / ParentEntityID({1})", parentUID, parentEntity.ID);

                List<PresentationDataBase> allChildEntities = new List<PresentationDataBase>();

                if (entityDataList == null || entityDataList.Count == 0)
                {
                    FSLogger.ErrorC("[AddandRemoveChild Info] No Child Entities of ParentUID({0})", parentUID);
                }
                else
                {
                    for (int i = 0; i < entityDataList.Count; i++)
                    {
                        var childTileData = GetTileData(entityDataList[i]);

                        if (childTileData == null)
                        {
                            FSLogger.ErrorC("[AddandRemoveChild Exception] No Child Data: ParentUID({0})", parentUID);
                            continue;
                        }

                        FSLogger.InfoC("parent[{2}]'s ChildList[{0}] - [{1}][{3}]", i, entityDataList[i].entityData.UID, entityDataList[i].entityData.parentUID, entityDataList[i].entityData.componentID);
                        allChildEntities.Add(childTileData);
                    }
                }

                entityManager.UpdateEntityChildren(CCDB.PATH, parentEntity, allChildEntities, needToUpdateUIDList);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Fail AddandRemoveChild {0}", e?.Message);
            }

        }

        /// <summary>
        /// A database counts as usable only if its ready file exists, the database file exists and
        /// is at least HEADER_SIZE bytes long, and its first bytes pass IsDBHeader. Any failed step
        /// or exception gives false.
        /// </summary>
        public bool CheckDBValidity(string appID)
        {
            try
            {
                string dbReadyFilePath = GetDBReadyPath(appID);
                if (!File.Exists(dbReadyFilePath))
                {
                    FSLogger.ErrorC("need to create ready file");
                    return false;
                }
                FSLogger.InfoC("Exists - DB_readyFile");

                string dbFilePath = GetDBPath(appID);
                if (!File.Exists(dbFilePath))
                {
                    FSLogger.ErrorC("need to create db file");
                    return false;
                }

                byte[] buf = new byte[DataDef.HEADER_SIZE];
                FSLogger.InfoC("Create buf");

                using (var fs = File.OpenRead(dbFilePath))
                {
                    long fileSize = fs.Length;
                    if (fileSize < DataDef.HEADER_SIZE)
                    {
                        return false;
                    }

                    fs.Read(buf, 0, DataDef.HEADER_SIZE);
                    FSLogger.InfoC("Read buf");
                    if (IsDBHeader(buf))
                    {
                        return true;
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.Error(e);
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Compares bytes 0 to 5 and 7 to 12 of the header with DataDef's constants; byte 6 is not
        /// compared. buf must hold at least 13 bytes.
        /// </summary>
        private bool IsDBHeader(byte[] buf)
        {
            return (buf[0] == DataDef.SQLITE_HEADER_0 && buf[1] == DataDef.SQLITE_HEADER_1 && buf[2] == DataDef.SQLITE_HEADER_2 && buf[3] == DataDef.SQLITE_HEADER_3 && buf[4] == DataDef.SQLITE_HEADER_4 && buf[5] == DataDef.SQLITE_HEADER_5 && buf[7] == DataDef.SQLITE_HEADER_7 && buf[8] == DataDef.SQLITE_HEADER_8 && buf[9] == DataDef.SQLITE_HEADER_9 && buf[10] == DataDef.SQLITE_HEADER_10 && buf[11] == DataDef.SQLITE_HEADER_11 && buf[12] == DataDef.SQLITE_HEADER_12);
        }

        /// <summary>
        /// True only for the single Recent tile component ID; null gives false.
        /// </summary>
        private bool IsRecentTile(string id)
        {
            if (id == null)
            {
                return false;
            }
            return (id == "s/livetv.recent_pig@Recent");
        }

        #region Converter
        /// <summary>
        /// Converts an entity received in a notice into presentation data. An entity without
        /// element data gives data with Elements unset. When element conversion fails, the element
        /// count, index and list are reset on the received object and Elements stays unset. Any
        /// exception, including null input, is logged and gives null.
        /// </summary>
        private PresentationDataBase GetTileData(EntityData entityData)
        {
            try
            {
                if (entityData == null || entityData.entityData == null)
                {
                    throw new Exception("EntityData is null");
                }

                var parentTableEntity = entityData.entityData;
                PresentationDataBase pdb = new PresentationDataBase()
                {
                    componentID = parentTableEntity.componentID,
                    parentUID = parentTableEntity.parentUID,
                    childEntityList = parentTableEntity.childEntityList,
                    childElementList = parentTableEntity.childElementList,
                    Visible = parentTableEntity.visible,
                    UID = parentTableEntity.UID,
                };

                if (entityData.elementDataList == null || entityData.elementDataList.Count == 0)
                {
                    FSLogger.InfoC("No data: ParentUID({0}), EntityUID({1}), EntityID({2})", parentTableEntity.parentUID, parentTableEntity.UID, parentTableEntity.componentID);
                    return pdb;
                }

                List<PresentationElement> convertedElements = GetPresentationElements(entityData);

                if (convertedElements == null || convertedElements.Count == 0)
                {
                    FSLogger.Exception(new Exception($"Failed to convert presentation elements: ElementCount({entityData.elementDataList.Count})"));
                    entityData.entityData.elementCount = 0;
                    entityData.entityData.elementIndex = 0;
                    entityData.entityData.childElementList = null;
                }
                else
                {
                    pdb.Elements = convertedElements;
                }

                FSLogger.InfoC("ParentUID({0}), EntityUID({1}), EntityID({2}), ElementCount({3})", entityData.entityData.parentUID, entityData.entityData.UID, entityData.entityData.componentID, pdb.Elements?.Count ?? -1);

                return pdb;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("ParentUID({0}), EntityUID({1}), EntityID({2})", entityData?.entityData?.parentUID ?? -1, entityData?.entityData?.UID ?? -1, entityData?.entityData?.componentID);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Builds one element per received ElementData: the first uses the entity's own UIJson, the
        /// rest their element's UIJson. Counts that disagree with the lists are corrected on the
        /// received data, and an out-of-range element index is reset to 0. The element at that
        /// index becomes current, except on the first conversion of the Recent tile since start,
        /// where position 1 does. Example: a Recent tile with three elements and index 0 marks
        /// element 1 the first time and element 0 after that.
        /// </summary>
        private List<PresentationElement> GetPresentationElements(EntityData entityData)
        {
            try
            {
                if (entityData == null || entityData.entityData == null)
                {
                    throw new Exception("EntityData is null");
                }

                var parentEntity = entityData.entityData;
                List<ElementData> childElementList = entityData.elementDataList;
                if (childElementList == null || childElementList.Count == 0)
                {
                    throw new Exception("ElementData List is empty");
                }

                if (entityData.entityData.elementCount != childElementList.Count)
                {
                    FSLogger.Exception(new Exception($"Element Count({entityData.entityData.elementCount}) != ElementDataList Count({childElementList.Count}). Element Count is reset as({childElementList.Count})"));
                    entityData.entityData.elementCount = childElementList.Count;
                }

                if (entityData.entityData.elementIndex >= childElementList.Count)
                {
                    FSLogger.Exception(new Exception($"Element Index({entityData.entityData.elementIndex}) is invalid. Index Reset({entityData.entityData.elementIndex}): ElementDataList Count({childElementList.Count})"));
                    entityData.entityData.elementIndex = 0;
                }

                List<PresentationElement> allChildElements = new List<PresentationElement>();

                var setIndex = entityData.entityData.elementIndex;
                int i = 0;
                foreach (var childData in childElementList)
                {
                    PresentationElement presentationElement = null;
                    if (i == 0)
                    {
                        presentationElement = new PresentationElement() { UIJson = parentEntity.UIJson, Menu = null };
                    }
                    else
                    {
                        presentationElement = new PresentationElement() { UIJson = childData.elementData.UIJson, Menu = null };
                    }

                    // The Recent rule marks position 1 and clears isColdBootRecent; a Recent tile
                    // with a single element marks none and leaves the flag set for the next
                    // conversion.
                    if (isColdBootRecent && IsRecentTile(parentEntity.componentID))
                    {
                        if (i == 1)
                        {
                            presentationElement.IsCurrentElement = true;
                            isColdBootRecent = false;
                        }
                        else
                        {
                            presentationElement.IsCurrentElement = false;
                        }
                    }
                    else
                    {
                        presentationElement.IsCurrentElement = (i == setIndex ? true : false);
                    }

                    // Menu counts are made to match the received lists: a null list forces the
                    // count to 0, a different count is set to the list's size, and menus are built
                    // only for non-empty lists.
                    if (childData.menuItemDataList == null)
                    {
                        if (childData.elementData.menuItemCount != 0)
                        {
                            FSLogger.Exception(new Exception($"MenuItem Count({childData.elementData.menuItemCount}) But, MenuItemDataList is NULL. MenuItem Count Reset({childData.elementData.menuItemCount})"));
                            childData.elementData.menuItemCount = 0;
                        }
                    }
                    else
                    {
                        if (childData.elementData.menuItemCount != childData.menuItemDataList.Count)
                        {
                            FSLogger.Exception(new Exception($"MenuItem Count({childData.elementData.menuItemCount}) != MenuItemDataList Count({childData.menuItemDataList.Count}). MenuItem Count is reset as({childData.menuItemDataList.Count})"));
                            childData.elementData.menuItemCount = childData.menuItemDataList.Count;
                        }

                        if (childData.menuItemDataList.Count > 0)
                        {
                            presentationElement.Menu = childData.menuItemDataList.ConvertAll(x => new PresentationMenuItem(x));
                            FSLogger.DebugC("MenuItemCount({0})", presentationElement.Menu.Count);
                        }
                    }

                    allChildElements.Add(presentationElement);
                    FSLogger.DebugC("ElementCount({0}), ElementUID({1}) of EntityUID({2})", allChildElements.Count, childData.elementData.UID, entityData.entityData.UID);
                    i++;
                }

                FSLogger.InfoC("ParentUID({0}), EntityUID({1}), ElementCount({2}), ElementIndex({3})", entityData.entityData.parentUID, entityData.entityData.UID, entityData.elementDataList.Count, setIndex);
                return allChildElements;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("ParentUID({0}), EntityUID({1}), EntityID({2})", entityData?.entityData?.parentUID ?? -1, entityData?.entityData?.UID ?? -1, entityData?.entityData?.componentID);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Same as the notice overload, but for a row from the bulk table read. elementCount 0
        /// gives data with Elements unset, and a failed conversion is only logged, without changing
        /// the row.
        /// </summary>
        private PresentationDataBase GetTileData(TableEntity entityData, List<TableElement> elementDataList, List<TableMenuItem> menuitemDataList)
        {
            try
            {
                if (entityData == null)
                {
                    throw new Exception("TableEntity(DB Entity) is null");
                }

                var parentTableEntity = entityData;
                PresentationDataBase pdb = new PresentationDataBase()
                {
                    componentID = parentTableEntity.componentID,
                    parentUID = parentTableEntity.parentUID,
                    childEntityList = parentTableEntity.childEntityList,
                    childElementList = parentTableEntity.childElementList,
                    Visible = parentTableEntity.visible,
                    UID = parentTableEntity.UID,
                };

                if (entityData.elementCount == 0)
                {
                    FSLogger.InfoC("No data: ParentUID({0}), EntityUID({1}), EntityID({2})", parentTableEntity.parentUID, parentTableEntity.UID, parentTableEntity.componentID);
                    return pdb;
                }

                List<PresentationElement> convertedElements = GetPresentationElements(entityData, elementDataList, menuitemDataList);

                if (convertedElements == null || convertedElements.Count == 0)
                {
                    FSLogger.ErrorC("[Exception] Element(Count[{0}], List[{1}])", entityData.elementCount, entityData.childElementList);
                    FSLogger.Exception(new Exception("Failed to convert presentation elements"));
                }
                else
                {
                    pdb.Elements = convertedElements;
                }

                FSLogger.InfoC("ParentUID({0}), EntityUID({1}), EntityID({2}), ElementCount({3})", entityData.parentUID, entityData.UID, entityData.componentID, pdb.Elements?.Count ?? -1);

                return pdb;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("ParentUID({0}), EntityUID({1}), EntityID({2})", entityData?.parentUID ?? -1, entityData?.UID ?? -1, entityData?.componentID);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds an entity's elements from the bulk tables. Element 0 comes from the entity
        /// row's own element columns, with UID 0, followed by the element rows whose UIDs appear in
        /// childElementList separated by underscores. Example: elementCount 3 and list "12_15" give
        /// the entity's element, then elements 12 and 15; if 15 is missing it is logged and
        /// skipped, and the mismatch of 3 against 2 is logged. UIDs match as text against
        /// UID.ToString(), so a token like "012" does not match 12.
        /// </summary>
        private List<PresentationElement> GetPresentationElements(TableEntity entityData, List<TableElement> dbElementDataList, List<TableMenuItem> dbMenuitemDataList)
        {
            try
            {
                if (entityData == null)
                {
                    throw new Exception("TableEntity(DB Entity) is null");
                }

                if (entityData.elementCount == 0)
                {
                    throw new Exception("Failed to get GetPresentationElement List: No Element Data Info");
                }

                List<TableElement> childElementData = new List<TableElement>();
                TableElement parentElementData = new TableElement()
                {
                    entityUID = entityData.UID,
                    elementID = entityData.elementID,
                    UIJson = entityData.UIJson,
                    elementFocusable = entityData.elementFocusable,
                    menuItemCount = entityData.menuItemCount,
                    childMenuItemList = entityData.childMenuItemList,
                    UID = 0
                };
                childElementData.Add(parentElementData);

                if (entityData.elementCount > 1)
                {
                    var elements = entityData.childElementList?.Split('_');
                    if (elements == null || elements.Length == 0)
                    {
                        FSLogger.ErrorC("[Exception] Failed to get child element list: EntityUID({0}), ChildElement(Count[{1}], List[{2}])", entityData.UID, entityData.elementCount, entityData.childElementList);
                    }
                    else
                    {
                        foreach (var elementUID in elements)
                        {
                            // A null element list makes Find throw, and the catch turns that into
                            // a null result for the whole entity.
                            var ted = dbElementDataList.Find(o => o.UID.ToString() == elementUID);
                            if (ted == null)
                            {
                                FSLogger.ErrorC("[Exception] Can not find TableElement({0}): EntityUID({1}), ChildElement(Count[{2}], List[{3}])", elementUID, entityData.UID, entityData.elementCount, entityData.childElementList);
                            }
                            else childElementData.Add(ted);
                        }
                    }
                }

                if (entityData.elementCount != childElementData.Count)
                {
                    FSLogger.ErrorC("[Exception] Element Count of Entity({0}) != ElementDataList Count({1})", entityData.elementCount, childElementData.Count);
                    FSLogger.Exception(new Exception("(Element Count of Entity) != (ElementDataList Count)"));
                }

                List<PresentationElement> allChildElements = new List<PresentationElement>();

                int elementIndex = 0;
                // An element index past the end is reset to 0 instead of failing the tile.
                if (entityData.elementIndex >= childElementData.Count)
                {
                    FSLogger.ErrorC("[Exception] Element Index({0}) >= ElementData Count({1}): Set Element Index => 0", entityData.elementIndex, childElementData.Count);
                    FSLogger.Exception(new Exception("Element Index >= ElementData Count: Reset Element Index => 0"));

                    elementIndex = 0;
                }
                else
                {
                    elementIndex = entityData.elementIndex;
                }

                foreach (var childData in childElementData)
                {
                    var presentationElement = new PresentationElement()
                    {
                        UIJson = childData.UIJson,
                        Menu = null
                    };
                    if (isColdBootRecent && IsRecentTile(entityData.componentID))
                    {
                        if (allChildElements.Count == 1)
                        {
                            presentationElement.IsCurrentElement = true;
                            isColdBootRecent = false;
                        }
                        else
                        {
                            presentationElement.IsCurrentElement = false;
                        }
                    }
                    else
                    {
                        // allChildElements.Count before the Add is this element's position, so the
                        // element at elementIndex becomes current.
                        presentationElement.IsCurrentElement = (elementIndex == allChildElements.Count ? true : false);
                    }

                    // Elements without menu items keep Menu null; a menu list present with a count
                    // of 0 is only logged.
                    if (childData.menuItemCount == 0)
                    {
                        if (childData.childMenuItemList != null)
                        {
                            FSLogger.ErrorC("[Exception] MenuItem Count({0}) But, MenuItemDataList is NOT NULL: EntityUID({1}), ElementUID({2})", childData.menuItemCount, childData.entityUID, childData.UID);
                            FSLogger.Exception(new Exception("MenuItem Count is not 0. But, MenuItemDataList is NOT NULL"));
                        }
                    }
                    else
                    {
                        presentationElement.Menu = GetPresentationMenuItems(childData, dbMenuitemDataList);
                        if (presentationElement.Menu == null || (presentationElement.Menu.Count != childData.menuItemCount))
                        {
                            FSLogger.ErrorC("[Exception] {0} != {1}", presentationElement.Menu?.Count ?? -1, childData.menuItemCount);
                            FSLogger.Exception(new Exception("MenuItem Count is different"));
                        }
                    }

                    allChildElements.Add(presentationElement);

                    FSLogger.DebugC("ElementCount({0}), ElementUID({1}) of EntityUID({2})", allChildElements.Count, childData.UID, entityData.UID);
                }

                FSLogger.InfoC("ParentUID({0}), EntityUID({1}), ElementIndex({2})", entityData.parentUID, entityData.UID, elementIndex);
                return allChildElements;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("ParentUID({0}), EntityUID({1}), EntityID({2})", entityData?.parentUID ?? -1, entityData?.UID ?? -1, entityData?.componentID);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Looks up an element's menu items by the underscore-separated UIDs in childMenuItemList,
        /// keeping their listed order and skipping UIDs that are not found. A zero count or an
        /// empty list throws, and that or any other failure gives null.
        /// </summary>
        private List<PresentationMenuItem> GetPresentationMenuItems(TableElement elementData, List<TableMenuItem> dbMenuitemDataList)
        {
            try
            {
                if (elementData == null)
                {
                    throw new Exception("TableElement(DB Element) is null");
                }

                if (elementData.menuItemCount == 0 || string.IsNullOrEmpty(elementData.childMenuItemList))
                {
                    throw new Exception("Failed to get PresentationMenuItem List: No MenuItem Data Info");
                }

                var menuItemUids = elementData.childMenuItemList.Split('_');
                if (menuItemUids == null || menuItemUids.Length == 0)
                {
                    throw new Exception("Failed to get PresentationMenuItem List: Invalid Child MenuItem List");
                }

                var menuItemDataList = new List<TableMenuItem>();
                foreach (var menuItemUID in menuItemUids)
                {
                    var dataTableMenuItem = dbMenuitemDataList.Find(o => o.UID.ToString() == menuItemUID);
                    if (dataTableMenuItem == null)
                    {
                        FSLogger.ErrorC("[Exception] {0}, {1}", menuItemUID, elementData.childMenuItemList);
                        FSLogger.Exception(new Exception("Can not find MenuItem data"));
                    }
                    else menuItemDataList.Add(dataTableMenuItem);
                }

                return menuItemDataList.ConvertAll(x => new PresentationMenuItem(x));
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("EntityUID({0}), ElementUID({1}), MenuItemCount({2}), MenuItemList({3})", elementData?.entityUID ?? -1, elementData?.UID ?? -1, elementData?.menuItemCount ?? -1, elementData?.childMenuItemList);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Row-by-row variant used when one component is loaded or one item updated; its elements
        /// and menus come from further queries through the handler. On a failed conversion the
        /// row's element count, index and list are reset in memory and Elements stays unset.
        /// </summary>
        private PresentationDataBase GetTileData(ControlDBHandler handler, TableEntity dbEntity)
        {
            try
            {
                if (dbEntity == null)
                {
                    throw new Exception("Invalid DB Entity");
                }

                PresentationDataBase pdb = new PresentationDataBase()
                {
                    componentID = dbEntity.componentID,
                    parentUID = dbEntity.parentUID,
                    childEntityList = dbEntity.childEntityList,
                    childElementList = dbEntity.childElementList,
                    Visible = dbEntity.visible,
                    UID = dbEntity.UID,
                };

                if (dbEntity.elementCount == 0)
                {
                    FSLogger.InfoC("No data: ParentUID({0}), EntityUID({1}), EntityID({2})", dbEntity.parentUID, dbEntity.UID, dbEntity.componentID);
                    return pdb;
                }

                List<PresentationElement> convertedElements = GetPresentationElements(handler, dbEntity);

                if (convertedElements == null || convertedElements.Count == 0)
                {
                    FSLogger.Exception(new Exception($"Failed to convert presentation elements: ElementCount({dbEntity.elementCount})"));
                    dbEntity.elementCount = 0;
                    dbEntity.elementIndex = 0;
                    dbEntity.childElementList = null;
                }
                else
                {
                    pdb.Elements = convertedElements;
                }

                FSLogger.InfoC("ParentUID({0}), EntityUID({1}), EntityID({2}), ElementCount({3})", dbEntity.parentUID, dbEntity.UID, dbEntity.componentID, pdb.Elements?.Count ?? -1);

                return pdb;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("ParentUID({0}), EntityUID({1}), EntityID({2})", dbEntity?.parentUID ?? -1, dbEntity?.UID ?? -1, dbEntity?.componentID);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// An entity with one element becomes a single current element built from its own row, with
        /// its menu read under element UID 0. With more elements the sorted child element rows are
        /// read, and position j is current when it equals elementIndex, with the same once-only
        /// Recent rule at position 1. An empty sorted list gives an empty result, which GetTileData
        /// treats as a failure. Exceptions sleep and retry by recursion until retryCount passes
        /// RETRYCOUNT, then give null.
        /// </summary>
        private List<PresentationElement> GetPresentationElements(ControlDBHandler handler, TableEntity dbEntity, int retryCount = 0)
        {
            try
            {
                if (retryCount > DataDef.RETRYCOUNT)
                {
                    FSLogger.Exception(new Exception($"Failed to get element list: EntityUID({dbEntity?.UID}) / RetryCount({retryCount})"));
                    return null;
                }

                if (dbEntity == null)
                {
                    FSLogger.Exception(new Exception($"DB Entity is null: EntityUID({dbEntity?.UID}) / RetryCount({retryCount})"));
                    return null;
                }

                List<PresentationElement> allChildEntities = new List<PresentationElement>();
                //Elements for one enity(parent or child)
                if (dbEntity.elementCount == 1)
                {
                    PresentationElement pe = new PresentationElement() { UIJson = dbEntity.UIJson, IsCurrentElement = true, Menu = null };
                    if (dbEntity.menuItemCount > 0)
                    {
                        // Element UID 0 is passed for the entity's own element, the same UID the
                        // bulk path gives that element.
                        pe.Menu = GetPresentationMenuItems(handler, dbEntity, dbEntity.menuItemCount, 0);
                    }
                    allChildEntities.Add(pe);
                }
                //Multiple elements for each category enitity(parent)
                else
                {
                    var elementIndex = dbEntity.elementIndex;
                    var sortedChildList = businessDB[CCDB.PATH].GetSortedChildElementList(handler, dbEntity.UID);
                    if (sortedChildList == null || sortedChildList.Count == 0)
                    {
                        FSLogger.ErrorC("Invalid element list: EntityUID({0}) / ElementCount({1}) / ElementList({2})", dbEntity.UID, dbEntity.elementCount, dbEntity.childElementList);
                        return allChildEntities;
                    }

                    var j = 0;
                    foreach (var childEntity in sortedChildList)
                    {
                        PresentationElement pe = new PresentationElement() { UIJson = childEntity.UIJson, Menu = null };
                        if (isColdBootRecent && IsRecentTile(dbEntity.componentID))
                        {
                            if (j == 1)
                            {
                                pe.IsCurrentElement = true;
                                isColdBootRecent = false;
                            }
                            else
                            {
                                pe.IsCurrentElement = false;
                            }
                        }
                        else
                        {
                            pe.IsCurrentElement = (elementIndex == j ? true : false);
                        }

                        if (childEntity.menuItemCount > 0)
                        {
                            pe.Menu = GetPresentationMenuItems(handler, dbEntity, childEntity.menuItemCount, childEntity.UID);
                        }
                        allChildEntities.Add(pe);
                        j++;
                    }
                }

                return allChildEntities;
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Retry get tile data({0}): EntityUID({1}) / RetryCount({2})", e?.Message, dbEntity?.UID ?? -1, retryCount);
                Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                return GetPresentationElements(handler, dbEntity, ++retryCount);
            }
        }

        /// <summary>
        /// Reads the sorted menu items of one element of the entity from the current database. A
        /// zero count gives null without a query, and exceptions retry the same way as
        /// GetPresentationElements.
        /// </summary>
        private List<PresentationMenuItem> GetPresentationMenuItems(ControlDBHandler handler, TableEntity dbEntity, int menuItemCount, int elementUID, int retryCount = 0)
        {
            try
            {
                if (retryCount > DataDef.RETRYCOUNT)
                {
                    FSLogger.Exception(new Exception($"Failed to get menuitem list: EntityUID({dbEntity?.UID}) / ElementUID({elementUID}) / RetryCount({retryCount})"));
                    return null;
                }

                if (dbEntity == null)
                {
                    FSLogger.Exception(new Exception($"DB Entity or DB Element is null: EntityUID({dbEntity?.UID}) / ElementUID({elementUID}) / RetryCount({retryCount})"));
                    return null;
                }

                if (menuItemCount == 0)
                {
                    FSLogger.InfoC("No MenuItem data: EntityUID({0}) / ElementUID({1}) / RetryCount({2})", dbEntity?.UID ?? -1, elementUID, retryCount);
                    return null;
                }

                var menuItemList = businessDB[CCDB.PATH].GetSortedChildMenuItemList(handler, dbEntity.UID, elementUID);

                return menuItemList?.ConvertAll(x => new PresentationMenuItem(x));
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Retry get menuitem data({0}): EntityUID({1}) / ElementUID({2}) / RetryCount({3})", e?.Message, dbEntity?.UID ?? -1, elementUID, retryCount);
                Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                return GetPresentationMenuItems(handler, dbEntity, menuItemCount, elementUID, ++retryCount);
            }


        }

        /// <summary>
        /// Reads the sorted child entity rows of a parent. Each failure sleeps RETRY_SLEEP_TIME and
        /// tries again until the count passes RETRYCOUNT, then gives null.
        /// </summary>
        private List<TableEntity> GetChildEntityListFromDB(ControlDBHandler handler, int parentEntityUID, int retryCount = 0)
        {
            try
            {
                if (retryCount > DataDef.RETRYCOUNT)
                {
                    FSLogger.ErrorC("[Exception] ParentUID({0}) / RetryCount({1})", parentEntityUID, retryCount);
                    FSLogger.Exception(new Exception("Failed to get child entity datas from DB"));
                    return null;
                }

                return businessDB[CCDB.PATH].GetSortedSiblingEntityList(handler, parentEntityUID);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Retry get child entity datas: {0}, ParentUID({1}), RetryCount({2})", e?.Message, parentEntityUID, retryCount);
                Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                return GetChildEntityListFromDB(handler, parentEntityUID, ++retryCount);
            }
        }

        /// <summary>
        /// Bulk read of every entity row in the current database, retried like
        /// GetChildEntityListFromDB. A null result after the last failure makes LoadAllDBData
        /// report no data.
        /// </summary>
        private List<TableEntity> GetAllEntityListFromDB(ControlDBHandler handler, int retryCount = 0)
        {
            try
            {
                if (retryCount > DataDef.RETRYCOUNT)
                {
                    FSLogger.ErrorC("[Exception] RetryCount({0})", retryCount);
                    FSLogger.Exception(new Exception("Fail to get all entity datas from DB"));
                    return null;
                }

                return businessDB[CCDB.PATH].GetEntityList(handler);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Retry get all entity datas: {0}, RetryCount({1})", e?.Message, retryCount);
                Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                return GetAllEntityListFromDB(handler, ++retryCount);
            }
        }

        /// <summary>
        /// Bulk read of every element row. A null result makes the bulk converter fail for every
        /// entity with more than one element, leaving those without Elements.
        /// </summary>
        private List<TableElement> GetAllElementListFromDB(ControlDBHandler handler, int retryCount = 0)
        {
            try
            {
                if (retryCount > DataDef.RETRYCOUNT)
                {
                    FSLogger.ErrorC("[Exception] RetryCount({0})", retryCount);
                    FSLogger.Exception(new Exception("Fail to get all element datas from DB"));
                    return null;
                }

                return businessDB[CCDB.PATH].GetElementList(handler);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Retry get all element datas: {0}, RetryCount({1})", e?.Message, retryCount);
                Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                return GetAllElementListFromDB(handler, ++retryCount);
            }
        }

        /// <summary>
        /// Bulk read of every menu item row. A null result makes every bulk menu lookup fail,
        /// leaving those elements' Menu null.
        /// </summary>
        private List<TableMenuItem> GetAllMenuItemListFromDB(ControlDBHandler handler, int retryCount = 0)
        {
            try
            {
                if (retryCount > DataDef.RETRYCOUNT)
                {
                    FSLogger.ErrorC("[Exception] RetryCount({0})", retryCount);
                    FSLogger.Exception(new Exception("Fail to get all menuitem datas from DB"));
                    return null;
                }

                return businessDB[CCDB.PATH].GetMenuItemList(handler);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Retry get all menuitem datas: {0}, RetryCount({1})", e?.Message, retryCount);
                Thread.Sleep(DataDef.RETRY_SLEEP_TIME);
                return GetAllMenuItemListFromDB(handler, ++retryCount);
            }
        }
        #endregion Databse Table, EntityData, and Converter
        #region Stub
        /// <summary>
        /// Deserializes a notice's CHILDLIST bytes into EntityData objects with BinaryFormatter,
        /// limited by EntityDataBinder to the allowed types, and logs each entity and element. Null
        /// bytes, a rejected type or any other failure is logged and gives null; an empty list is
        /// returned unchanged.
        /// </summary>
        private List<EntityData> GetEntityDataList(DBBPIType type, string process, string UID, byte[] dataArray)
        {
            try
            {
                if (dataArray == null)
                {
                    throw new Exception("Serialized Data is null");
                }

                List<EntityData> entityDataList = null;
                using (CheckTime ct = new CheckTime($"Deserialize Notified Data, {process}'s Notified UID({UID})"))
                {
                    var inStream = new MemoryStream(dataArray);
                    IFormatter formatter = new BinaryFormatter() { Binder = new EntityDataBinder() };
                    inStream.Seek(0, SeekOrigin.Begin);
                    entityDataList = (List<EntityData>)formatter.Deserialize(inStream);
                }

                if (entityDataList != null && entityDataList.Count > 0)
                {
                    FSLogger.DebugC("[Notified UID({0}):{1}] Received update data: Update EntityData Count({2}), {3}", UID, FSLogger.GetEnumName(type), entityDataList.Count, process);
                    foreach (EntityData entityData in entityDataList)
                    {
                        if (entityData.entityData?.UID >= 0)
                        {
                            FSLogger.DebugC("[Notified UID({0}):{1}] EntityUID({2}), ElementCount({3})", UID, FSLogger.GetEnumName(type), entityData.entityData.UID, entityData.elementDataList?.Count ?? -1);
                        }
                        else
                        {
                            FSLogger.ErrorC("entityData.entityData.UID is not valid");
                        }

                        if (entityData.elementDataList?.Count > 0)
                        {
                            foreach (ElementData elementData in entityData.elementDataList)
                            {
                                FSLogger.DebugC("[Notified UID({0}):{1}] EntityUID({2}), ElementCount({3}), UIJson({4})", UID, FSLogger.GetEnumName(type), entityData.entityData?.UID ?? -1, entityData.elementDataList?.Count ?? -1, elementData.elementData.UIJson);
                            }
                        }
                    }
                }

                return entityDataList;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] {0}, {1}, {2}", FSLogger.GetEnumName(type), process, UID);
                FSLogger.Exception(e);
                return null;
            }
        }


        #endregion

        /// <summary>
        /// Messages waiting to be processed, in arrival order. Received fills it and
        /// UnprocessedReceivedData drains it.
        /// </summary>
        private Queue<ReceivedData> ReceivedDataQueue = new Queue<ReceivedData>();
        /// <summary>
        /// Created on the first message with a 100 ms interval. Its Tick returns
        /// UnprocessedReceivedData's result, so it keeps ticking while messages are held back and
        /// stops once the queue is empty.
        /// </summary>
        private Tizen.NUI.Timer dequeueTimer = null;
        /// <summary>
        /// Ticks in a row on which processing was put off for pending key events. The retryCount
        /// parameters of the retry helpers hide this field inside those methods.
        /// </summary>
        private int retryCount = 0;
        /// <summary>
        /// Counts projector touch blocks, so the log line is written only every fifth time.
        /// </summary>
        private int iPrintCount = 0;

        /// <summary>
        /// IPC entry point. It queues the message, then stops the timer and tries to process the
        /// queue at once. If something is left, the deferral count is reset and the timer
        /// restarted, so each new message restarts the 10-tick allowance. Messages without a bundle
        /// are dropped.
        /// </summary>
        public void Received(string process, string funcName, Bundle data)
        {
            FSLogger.InfoC("[{0}]-[{1}]", process, funcName);
            if (data == null)
            {
                return;
            }
            ReceivedData entityData = new ReceivedData(process, funcName, data);
            ReceivedDataQueue.Enqueue(entityData);

            if (dequeueTimer == null)
            {
                dequeueTimer = new Tizen.NUI.Timer(100);
                dequeueTimer.Tick += (source, e) => this.UnprocessedReceivedData();
            }
            dequeueTimer.Stop();
            if (this.UnprocessedReceivedData())
            {
                retryCount = 0;
                dequeueTimer.Start();
            }
        }

        /// <summary>
        /// Processes queued messages in order until the queue is empty (returns false) or
        /// processing is held back (returns true). While the window has focus, pending key events
        /// hold it back for up to 10 ticks, then one message goes through and the count starts
        /// again. Example: with keys pending on every tick, ticks 1 to 10 defer, tick 11 processes
        /// one message, and after that one message goes through every 10 ticks. On a projector with
        /// a touch input device, pending keys hold it back with no limit.
        /// </summary>
        private bool UnprocessedReceivedData()
        {
            bool keyCheck = true;
            while (true)
            {
                if (ReceivedDataQueue.Count <= 0)
                {
                    FSLogger.InfoC("Success, Count  == 0");
                    return false;
                }

                if (CurrentState.WindowFocused)
                {
                    keyCheck = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();

                    var currentDevice = Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice;
                    var isTouchCondition = (currentDevice == CursorMgrUtilExtension.DevClass.INPUT_DEV_SMARTTHINGS_TP ||
                                            currentDevice == CursorMgrUtilExtension.DevClass.INPUT_DEV_CONTROLLER_TP);
                    if (FSSystemProperty.IsProjector && keyCheck && isTouchCondition)
                    {
                        iPrintCount++;
                        if (iPrintCount % 5 == 0)
                        {
                            FSLogger.InfoC("Block Deque temporarily due to touch");
                            iPrintCount = 0;
                        }
                        return true;
                    }

                    if (keyCheck && retryCount < 10)
                    {
                        FSLogger.InfoC("Break CheckNotArrivedKeyEvent. retryCount {0}", retryCount);
                        retryCount++;
                        break;
                    }
                }

                retryCount = 0;
                var pop = ReceivedDataQueue.Dequeue();
                this.ProcessRecivedData(pop.Process, pop.FuncName, pop.Data);
                // The bundle is disposed as soon as its handler returns, so handlers must not keep
                // it.
                pop.Data.Dispose();
                pop = null;
            }

            return true;
        }

        /// <summary>
        /// Dispatches one message by function name. ResetAndTerminate and DBReset need only the
        /// process; every other message requires a UID. DBChanged notices carry a DBBPIType,
        /// serialized entity data in CHILDLIST (required for UPDATE) and an optional UPDATELIST.
        /// UPDATE applies the data directly, and the child-list types go to UpdateChild. UpdateAll
        /// always acts on root UID "1", and OnSelectedDone is accepted only from the sidebar
        /// process.
        /// </summary>
        private void ProcessRecivedData(string process, string funcName, Bundle data)
        {
            if (funcName == "ResetAndTerminate")
            {
                // The DB process deleted its broken database and ends: its data is dropped and it
                // is launched again to write it anew.
                FSLogger.ErrorC("ResetAndTerminate: {0}", process);
                businessDB.Remove(GetDBPath(process));
                AppControlSendLaunchRequest(null, process);
                return;
            }
            if (funcName == "DBReset")
            {
                // The DB process made its database anew: it is read again, and its categories with it (the default
                // category's view model, built at start from the old one, is built again too).
                FSLogger.ErrorC("DBReset: {0}", process);
                businessDB.Remove(GetDBPath(process));
                skipDefaultCategoryVM = false;
                CheckDBPath(process);
                if (process == DataDef.SIDEBAR_PROCESS)
                {
                    this.DBChanged(process, DataDef.ROOT_ID, 0, true);
                }
                // For a category app, every root category it owns is reloaded. For the sidebar
                // process no category passes the condition, since its root was reloaded just
                // above.
                foreach (var category in entityManager.GetChildren(DataDef.ROOT_ID) ?? new List<CompCSFS>())
                {
                    if (process != DataDef.SIDEBAR_PROCESS && GetAppID(entityManager.GetTile(category)) == process)
                    {
                        this.DBChanged(process, category.ID);
                    }
                }
                return;
            }
            data.TryGetItem("UID", out string UID);
            if (string.IsNullOrEmpty(UID))
            {
                FSLogger.ErrorC("UID is empty");
                return;
            }

            FSLogger.InfoC("[{0}/{2}]-[{1}]", process, funcName, UID);
            switch (funcName)
            {
                case "DBChanged":
                    {

                        data.TryGetItem("DBBPITYPE", out string strDbbpiType);
                        if (string.IsNullOrEmpty(strDbbpiType))
                        {
                            FSLogger.Exception(new Exception("DBBPITYPE is empty"));
                            break;
                        }
                        // The DBBPITYPE text is parsed as an integer and cast to the enum; a value
                        // matching none of the cases below does nothing.
                        DBBPIType type = (DBBPIType)int.Parse(strDbbpiType);

                        List<EntityData> entityList = null;
                        List<int> needToUpdateUIDList = null;

                        data.TryGetItem("CHILDLIST", out byte[] childEntityByte);
                        // For types other than UPDATE the entity list may be missing; it then
                        // stays null and UpdateChild receives no children.
                        if (childEntityByte == null)
                        {
                            if (type == DBBPIType.UPDATE)
                            {
                                FSLogger.Exception(new Exception($"[Notify Type({type})] Failed to get serialized data"));
                                break;
                            }
                        }
                        else
                        {
                            entityList = GetEntityDataList(type, process, UID, childEntityByte);
                            if (entityList == null || entityList.Count == 0)
                            {
                                FSLogger.Exception(new Exception($"No Update List[{FSLogger.GetEnumName(type)}:NotifiedUID({UID})] {process}"));
                                break;
                            }
                        }

                        data.TryGetItem("UPDATELIST", out string needToUpdateUIDListStr);
                        // Example: "5_9" gives [5, 9]. A non-numeric token, as in "5_x", drops the
                        // whole list to null.
                        if (needToUpdateUIDListStr != null)
                        {
                            try
                            {
                                var reulst = needToUpdateUIDListStr.Split('_');
                                if (reulst != null)
                                {
                                    needToUpdateUIDList = new List<int>();
                                    foreach (var r in reulst)
                                    {
                                        if (r != null)
                                        {
                                            int parsedResult = int.Parse(r);
                                            needToUpdateUIDList.Add(parsedResult);
                                        }
                                    }
                                }
                                FSLogger.InfoC("UPDATELIST[{0}] Count[{1}]", needToUpdateUIDListStr, needToUpdateUIDList?.Count ?? 0);
                            }
                            catch
                            {
                                FSLogger.ErrorC("needToUpdateUIDList = null");
                                needToUpdateUIDList = null;
                            }
                        }

                        switch (type)
                        {
                            case DBBPIType.UPDATE:
                                this.UpdateItem(process, UID, entityList);
                                break;
                            case DBBPIType.ADD_CHILD:
                            case DBBPIType.REMOVE_CHILD:
                            case DBBPIType.REFRESH:
                            case DBBPIType.INSERT_CHILD:
                            case DBBPIType.REORDER:
                                this.UpdateChild(process, UID, entityList, needToUpdateUIDList);
                                needToUpdateUIDList?.Clear();
                                break;
                        }

                        break;
                    }
                case "RequestMove":
                    {
                        data.TryGetItem("TIMEOUT", out string str_timeout);
                        FSLogger.DebugC("RequestMove : {0}, {1}, {2}", process, UID, str_timeout);
                        this.RequestMove(process, UID, str_timeout);
                        break;
                    }
                case "RequestMenu":
                    {
                        FSLogger.DebugC("RequestMenu : {0}, {1}", process, UID);
                        this.RequestMenu(process, UID);
                        break;
                    }
                case "RequestLoadPage":
                    {
                        FSLogger.DebugC("RequestLoadPage : {0}, {1}", process, UID);
                        this.RequestLoadPage(process, UID);

                        break;
                    }
                case "SetFocus":
                    {
                        FSLogger.DebugC("SetFocus : {0}, {1}", process, UID);
                        SetFocus(process, UID);

                        break;
                    }

                case "UpdateAll":
                    {
                        FSLogger.DebugC("UpdateAll : {0}, {1}", process, UID);
                        // The notice's UID is only checked for presence; UpdateAll always works on
                        // UID "1".
                        this.UpdateAll(process, "1");
                        break;
                    }
                case "OnSelectedDone":
                    {
                        FSLogger.DebugC("OnSelectedDone : {0}, {1}", process, UID);

                        if (!process.Equals(DataDef.SIDEBAR_PROCESS))
                        {
                            FSLogger.DebugC("OnSelectedDone can be called from {0}: {1}, {2}", DataDef.SIDEBAR_PROCESS, process, UID);
                            break;
                        }
                        this.SelectedDoneItem(process, UID);

                        break;
                    }
            }

        }

        /// <summary>
        /// One queued IPC message: the sending process, the function name, and the bundle, which is
        /// disposed after processing.
        /// </summary>
        private class ReceivedData
        {
            public ReceivedData(string process, string funcName, Bundle data)
            {
                Process = process;
                FuncName = funcName;
                Data = data;
            }

            public string Process { get; set; }

            public string FuncName { get; set; }

            public Bundle Data { get; set; }
        }

        /// <summary>
        /// Limits the types BinaryFormatter may create from a notice. A type must resolve by name
        /// and assembly and pass IsAllowed; otherwise deserialization fails with
        /// SerializationException, which GetEntityDataList turns into a null list.
        /// </summary>
        private sealed class EntityDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Unexpected type: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, and generics only as List&lt;&gt; or
            /// Nullable&lt;&gt; with allowed arguments. Primitives, enums, string, decimal and
            /// DateTime are allowed outright, and any other type must come from one of the
            /// assemblies holding EntityData, ElementData and the table row types. Example:
            /// List&lt;EntityData&gt; passes, while Dictionary&lt;string,int&gt; fails at its
            /// generic definition.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    var def = type.GetGenericTypeDefinition();
                    if (def != typeof(List<>) && def != typeof(Nullable<>))
                    {
                        return false;
                    }
                    return type.GetGenericArguments().All(IsAllowed);
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                {
                    return true;
                }
                return type.Assembly == typeof(EntityData).Assembly || type.Assembly == typeof(ElementData).Assembly
                    || type.Assembly == typeof(TableEntity).Assembly || type.Assembly == typeof(TableElement).Assembly
                    || type.Assembly == typeof(TableMenuItem).Assembly;
            }
        }

    }
}
