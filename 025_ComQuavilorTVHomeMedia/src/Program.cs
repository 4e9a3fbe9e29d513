/*
 * Starts a TV home media category process and handles the requests it receives while running. Main
 * checks the on-disk SQLite database and deletes it together with its ready marker when it is not
 * usable. It then applies any pending reset, registers components and the category loading order,
 * and starts CoBA with the static initData, whose bpiMain is a new Program. OnAppControlReceived
 * reads app-control key/value pairs to add apps or sources to the media category, handle TV key
 * add/remove, exit for a reset or a database error, and forward focus requests. Adds that need the
 * category page loaded are parked in storeId/sourceCompId, and OnBPIEvent carries them out on
 * READY.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.System;

namespace Com.Quavilor.TV.Home.Media
{
    /// <summary>
    /// Implements both the BPI lifecycle callbacks and the BPI event listener, so the instance
    /// built in initData can register itself with BPIFactory and get READY after asking for a page
    /// load; its instance fields carry state from an app-control request to that event.
    /// </summary>
    internal class Program : BPIMain, OnBPIListener
    {
        public string Title { get => "HOME_MEDIA"; }

        private static readonly string LOGTAG = "HOME_MEDIA";
        private static readonly string HomeMediaPackageName = "com.quavilor.tv.home.media";

        /// <summary>
        /// Marker whose presence means the database was finished; CheckDBFile and the DBError
        /// branch both treat a database without this marker as unusable.
        /// </summary>
        private static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted/db_ready";
        private static readonly string dbFile = "/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted/sqlite.db";

        private static readonly string MyCategory = "d/media.category";
        /// <summary>
        /// Vconf key set to 1 on the first app-control request only.
        /// </summary>
        private static readonly string HomeMediaDone = "memory/eden/home_media_done";

        /// <summary>
        /// Static initializers run in textual order, so LOGTAG and HomeMediaPackageName must stay
        /// declared above this field or initData would get null for them.
        /// </summary>
        private static CoBAInitData initData = new CoBAInitData()
        {
            packageName = HomeMediaPackageName,
            packageOwnerEmail = "owner@mail.example",

            presentationDllName = "ImplViewDB.dll",
            presentationPackageName = "com.quavilor.tv.coba.viewdb",

            resourcePackageName = HomeMediaPackageName,
            logTag = LOGTAG,
            fileLogPath = "/run/user/5001/home-media.txt",

            bpiMain = new Program(),
        };

        /// <summary>
        /// Guards the one-time setup in OnAppControlReceived; it is set before the process-group
        /// call, so a failure there is logged and never retried.
        /// </summary>
        bool initDone = false;
        /// <summary>
        /// Set by a smarthub_reset request and read in OnTerminate, which runs the reset after the
        /// exit that the request triggers.
        /// </summary>
        bool smarthubReset = false;

        /// <summary>
        /// Cached media category found on first need; both add paths look it up only while it is
        /// null.
        /// </summary>
        Component category = null;
        private string storeId = null;
        /// <summary>
        /// Pending ids that wait for the category page to load; OnBPIEvent consumes each one on
        /// READY and clears it.
        /// </summary>
        private string sourceCompId = null;

        public Program() : base()
        {

        }

        /// <summary>
        /// Logs creation, posts the watchdog creation through FSEventManager, and creates the
        /// service singletons on a background task in a fixed order so OnCreate does not wait for
        /// them. CPU inheritance registration runs synchronously and is undone in OnTerminate.
        /// </summary>
        public void OnCreate()
        {
            FSLogger.Error("%s1", "OnCreate");

            FSEventManager.Send(o =>
            {
                Singleton<WatchDog>.GetInstance();
            });

            Task.Run(() =>
            {
                Singleton<TVServiceManager>.GetInstance().InitializeServiceListCache();
                FSLogger.Debug("%s1", "Create TVServiceManager END");

                SourceManager.GetInstance();
                FSLogger.Debug("%s1", "Create SourceManager END");

                Singleton<MbrManager>.GetInstance();
                FSLogger.Debug("%s1", "Create MbrManager END");

                Singleton<TVKeyManager>.GetInstance();
                FSLogger.Debug("%s1", "Create TVKeyManager END");

                Singleton<KPILogger>.GetInstance();
            });
            FSLogger.Debug("ResourceRegisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
            Tizen.System.Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, new Tizen.System.ResourcePidInfo());
        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.Error($"OnAppControlReceive: {e}");
            FSLogger.Error("OnAppControlReceive: %s1", e.CallerAppId);

            // One-time setup on the first request: flags the vconf key, then puts this process in
            // the process group of its last caller.
            if (!initDone)
            {
                Vconf.SetInt(HomeMediaDone, 1);

                initDone = true;
                try
                {
                    // The using block releases the Process handle; any exception from the pid
                    // lookups is only logged.
                    using (Process p = Process.GetCurrentProcess())
                    {
                        int pid = p.Id;
                        int ownerPID = AppManagerExtension.GetLastCallerPid(pid);
                        FSLogger.Error("SetProcessGroup: OwnerPID [%d1], ChildPID [%d2]", ownerPID, pid);
                        AppManagerExtension.SetProcessGroup(ownerPID, pid);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.Message);
                }
            }

            // Collects the addToHome* keys so they can be read together after the loop, whatever
            // order they arrive in; tvKeyPayload stays null unless a tvkey key is seen.
            Dictionary<string, string> launcherPayload = new Dictionary<string, string>();
            Dictionary<string, string> tvKeyPayload = null;

            if (e.control != null)
            {
                foreach (var temp in e.control)
                {
                    FSLogger.Debug("OnAppControlReceived   %s1 = %s2", temp.Key, temp.Value);

                    // Substring match, so any key containing "appId" takes this branch before the
                    // exact-match branches below are tried.
                    if (temp.Key.Contains("appId"))
                    {
                        // With no media category yet, the method returns at once, so the remaining
                        // keys, the add-to-home and TV key steps and the marker file at the end
                        // are all skipped.
                        if (category is null)
                        {
                            List<Component> category_list = new List<Component>();
                            AppListManager.GetInstance().GetComponents(MyCategory, ref category_list);
                            if (category_list.Count == 0)
                            {
                                FSLogger.Exception(new Exception(MyCategory + " category has not created yet!!"));
                                return;
                            }

                            category = category_list.FirstOrDefault();
                        }

                        // The app id is parked rather than added now; registering for events and
                        // requesting the category page leads to READY in OnBPIEvent, which adds
                        // it. A later appId key in the same request overwrites it.
                        storeId = temp.Value;
                        BPIFactory.GetInstance()?.RegisterEvent(this);
                        BPIFactory.GetExtInstance()?.RequestLoadPage(category.Node);
                    }
                    else if (temp.Key.Contains("smarthub_reset"))
                    {
                        // Only flags the reset and exits; OnTerminate performs the reset.
                        smarthubReset = true;
                        Application.Current?.Exit();
                    }
                    else if (temp.Key.Contains("DBError"))
                    {
                        FSLogger.Error("DBError");
                        // The database file is deleted only when the ready marker is missing, so a
                        // finished database survives a DBError report; the exit follows in that
                        // case only.
                        if (!File.Exists(dbReady))
                        {
                            System.IO.File.Delete(dbFile);
                            Application.Current?.Exit();
                        }
                    }
                    else if (temp.Key == "addToHomeType" || temp.Key == "addToHomeId" || temp.Key == "addToHomeFrom" || temp.Key == "addToHomeSourceType")
                    {
                        FSLogger.Debug("%s1: %s2", temp.Key, temp.Value);
                        launcherPayload.Add(temp.Key, temp.Value);
                    }
                    else if (temp.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        FSLogger.Debug("%s1: %s2", temp.Key, temp.Value);
                        var groupTag = temp.Value;
                        // Looks up the component id stored for the group tag and, if one is found,
                        // posts a launch of the fixed app with that id as the focus parameter; an
                        // empty tag or id does nothing.
                        if (!string.IsNullOrEmpty(groupTag))
                        {
                            PreviewManager previewManager = new PreviewManager();
                            string id = "";
                            previewManager.Get(groupTag, "ComponentID", ref id);

                            FSLogger.Debug("GroupTag: %s1, ComponentID: %s2", groupTag, id);
                            if (!string.IsNullOrEmpty(id))
                            {
                                FSEventManager.Send(obj =>
                                {
                                    Dictionary<string, string> launcherParam = new Dictionary<string, string>();
                                    launcherParam.Add("__COBA_REQUEST_FOCUS_GROUPTAG__", id);

                                    AppLauncher.LaunchApp("com.quavilor.tv.csfs", launcherParam);
                                });
                            }
                        }
                    }
                    else if (temp.Key == "tvkey" || temp.Key == "tvkey_uuid" || temp.Key == "tvkey_position")
                    {
                        // The dictionary is created on the first TV key entry, so a non-null
                        // tvKeyPayload later means at least one such key arrived.
                        if (tvKeyPayload == null)
                        {
                            tvKeyPayload = new Dictionary<string, string>();
                        }
                        tvKeyPayload.Add(temp.Key, temp.Value);
                        FSLogger.Debug($"TVKey  ({temp.Key}: {temp.Value})");
                    }
                    else if (temp.Key == "livetv_enable")
                    {
                        // Stores the option, then launches home with a copy of the whole control
                        // map unless __NO_RAISE_WINDOW is "enable".
                        Singleton<TVKeyManager>.GetInstance().SetTVKeyOption(temp.Key, temp.Value);
                        LaunchHomeByTVKey(new Dictionary<string, string>(e.control));
                    }
                    else if (temp.Key == "vconfReg")
                    {
                        // The value is JSON mapping each key to a list of strings; each entry goes
                        // to LauncherVconfManager, and a null result is skipped.
                        Dictionary<string, List<string>> vconfRegList = JsonMap.Deserialize<Dictionary<string, List<string>>>(temp.Value);
                        if (vconfRegList != null)
                        {
                            foreach (var list in vconfRegList)
                            {
                                Singleton<LauncherVconfManager>.GetInstance().SetLauncherVconf(list.Key, list.Value);
                            }
                        }
                    }
                    else if (temp.Key == "EOS")
                    {
                        // The value is a JSON list of content names passed on as a whole; a null
                        // result is skipped.
                        List<string> eosContentList = JsonMap.Deserialize<List<string>>(temp.Value);
                        if (eosContentList != null)
                        {
                            Singleton<LauncherVconfManager>.GetInstance().CategoryServiceEnd(eosContentList);
                        }
                    }
                }
            }

            if (launcherPayload.Count > 0)
            {
                try
                {
                    launcherPayload.TryGetValue("addToHomeType", out string addToHomeType);
                    launcherPayload.TryGetValue("addToHomeId", out string addToHomeId);

                    // Both the id and the type are required; otherwise the payload is ignored
                    // without an error.
                    if (!string.IsNullOrEmpty(addToHomeId) && !string.IsNullOrEmpty(addToHomeType))
                    {
                        AddToHomeManager.AddToHomeFrom addToHomeFrom = AddToHomeManager.AddToHomeFrom.LauncherApi;
                        // Source requests take one of two paths: with addToHomeSourceType the id
                        // is converted and parked until READY; without it but with addToHomeFrom
                        // it is added at once. With neither, nothing happens.
                        if (addToHomeType == "source" || addToHomeType == "sourceBG")
                        {
                            if (launcherPayload.TryGetValue("addToHomeSourceType", out string addToHomeSourceType))
                            {
                                Singleton<KPILogger>.GetInstance().SetExtraReference("fromCategory");

                                // Parsed with invariant culture, so "3" becomes (SourceType)3; a
                                // non-number throws and lands in the catch below.
                                SourceType sourceType = (SourceType)int.Parse(addToHomeSourceType, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                                FSLogger.Debug("%s1 : %s2", FSLogger.GetEnumName(sourceType), addToHomeId);
                                // Replaces the raw id with a component id built from the source's
                                // class id and that raw id, and this is what is parked.
                                addToHomeId = Component.ComponentID(SourceIDConverter.SourceClassID(sourceType), addToHomeId);

                                // Same lazy category lookup as the appId branch; a failure here
                                // also returns before the TV key step and the marker file.
                                if (category is null)
                                {
                                    List<Component> category_list = new List<Component>();
                                    AppListManager.GetInstance().GetComponents(MyCategory, ref category_list);
                                    if (category_list.Count == 0)
                                    {
                                        FSLogger.Exception(new Exception(MyCategory + " category has not created yet!!"));
                                        return;
                                    }

                                    category = category_list.FirstOrDefault();
                                }

                                sourceCompId = addToHomeId;
                                BPIFactory.GetInstance()?.RegisterEvent(this);
                                BPIFactory.GetExtInstance()?.RequestLoadPage(category.Node);
                            }
                            else if (launcherPayload.TryGetValue("addToHomeFrom", out string addToHomeFromString))
                            {
                                // Enum.Parse throws on an unknown name, which is caught below and
                                // aborts this add.
                                addToHomeFrom = Enum.Parse<AddToHomeManager.AddToHomeFrom>(addToHomeFromString);
                                if (addToHomeFrom == AddToHomeManager.AddToHomeFrom.LauncherApi)
                                {
                                    // Only adds that came through the launcher API record the
                                    // source id in the custom key.
                                    Singleton<Vdb>.GetInstance().SetCustomKey("AddedToHomeSourceID", addToHomeId);
                                }
                                FSLogger.Debug("AddSourceToMediaLauncher: %s1, %s2, %s3", addToHomeId, FSLogger.GetEnumName(addToHomeFrom), addToHomeType);
                                Singleton<KPILogger>.GetInstance().SetExtraReference("source");

                                // The background flag is true only for the "sourceBG" type.
                                CategoryManager.AddSourceToMediaLauncher(addToHomeId, addToHomeFrom, (addToHomeType == "sourceBG"));
                            }
                        }
                        else if (addToHomeType == "app")
                        {
                            FSLogger.Debug("AddAppToMediaLauncher: %s1", addToHomeId);
                            Singleton<KPILogger>.GetInstance().SetExtraReference("apps");

                            // App adds are applied at once, unlike appId requests, which wait for
                            // READY.
                            CategoryManager.AddAppToMediaLauncher(addToHomeId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Can not add to launcher: %s1", ex.Message);
                    FSLogger.Error(ex);
                }
            }

            // Runs only when both tvkey and tvkey_uuid arrived; tvkey_position is collected but
            // not read here. tvKeyPayload is non-null only when e.control was, so the copies below
            // have a source.
            if (tvKeyPayload != null && tvKeyPayload.TryGetValue("tvkey", out string key) && tvKeyPayload.TryGetValue("tvkey_uuid", out string uuid))
            {
                try
                {
                    if (key == "add")
                    {
                        // A missing profile is logged but does not stop the add; profileInfo may
                        // then be null.
                        if (!Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(uuid, out TVKeyManager.TVKeyProfileInfo profileInfo) || profileInfo == null)
                        {
                            FSLogger.Error("There is no data for %s1. (Add Component. Cache will be updated later)", uuid);
                        }

                        // For uuid "abc" the component is built from "s/livetv" and "TVKEY/abc";
                        // add and remove use the same form so they match.
                        var compID = Component.ComponentID("s/livetv", "TVKEY/" + uuid);
                        FSLogger.Error("[%s1] id: %s2, compID: %s3", key, uuid, compID);
                        if (!AppListManager.GetInstance().CheckComponent(compID))
                        {
                            // A launcherPosition of -1 selects GoogleVoiceAssistant; any other
                            // value, or a null profile, selects LauncherUI.
                            CategoryManager.AddSourceToMediaLauncher(compID, profileInfo?.launcherPosition == -1 ? AddToHomeManager.AddToHomeFrom.GoogleVoiceAssistant : AddToHomeManager.AddToHomeFrom.LauncherUI);
                        }
                        else
                        {
                            FSLogger.Error("%s1 is already exist", compID);
                        }

                        // Home is launched after an add even when the component already existed.
                        LaunchHomeByTVKey(new Dictionary<string, string>(e.control));
                    }
                    else if (key == "remove")
                    {
                        var compID = Component.ComponentID("s/livetv", "TVKEY/" + uuid);
                        FSLogger.Error("[%s1] id: %s2, compID: %s3", key, uuid, compID);
                        // Removal is skipped when the component is absent, and home is launched
                        // either way.
                        if (AppListManager.GetInstance().CheckComponent(compID))
                        {
                            AppListManager.GetInstance().RemoveComponent(compID);
                        }

                        LaunchHomeByTVKey(new Dictionary<string, string>(e.control));
                    }
                    else
                    {
                        FSLogger.Info("%s1 is not handled command", key);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                }
            }

            // Empty marker file written at the end of each request that gets this far; CreateFile
            // returns early when it already exists.
            CreateFile("/tmp/home_media_done");
        }

        /// <summary>
        /// OnPause, OnResume, OnShow and OnHide only log the callback name.
        /// </summary>
        public void OnPause()
        {
            FSLogger.Error("%s1", "OnPause");
        }

        public void OnResume()
        {
            FSLogger.Error("%s1", "OnResume");
        }

        public void OnShow()
        {
            FSLogger.Error("%s1", "OnShow");
        }

        public void OnHide()
        {
            FSLogger.Error("%s1", "OnHide");
        }

        /// <summary>
        /// Reads the low-memory policy from config. With 2, the process exits unless the configured
        /// category loading order value equals MyCategory; with 4, it exits when the
        /// activate_status vconf is 0. Any other value does nothing.
        /// </summary>
        public void OnLowMemory()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.Feature_HomeLowMemKillPolicy, out int homeLowMemKillPolicy);
            FSLogger.Error("OnLowMemory : %d1", homeLowMemKillPolicy);

            switch (homeLowMemKillPolicy)
            {
                case 2:
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Feature_HomeCategoryLoadingOrder, out string currCategory);
                    FSLogger.Info("Current Category : %s1", currCategory);
                    if (currCategory != MyCategory)
                    {
                        FSLogger.Error("Exit on Low Memory : Soft Warning");
                        Application.Current?.Exit();
                    }
                    break;
                case 4:
                    Vconf.GetInt("memory/eden/activate_status", out int activate_status);
                    FSLogger.Info("Home is Active : %d1", activate_status);
                    if (activate_status == 0)
                    {
                        FSLogger.Error("Exit on Low Memory : Hard Warning");
                        Application.Current?.Exit();
                    }
                    break;
            }
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Error("changedLocale : %s1", changedLocale);
        }

        /// <summary>
        /// Runs the pending smarthub reset before CoBA.Finish, then undoes the CPU inheritance
        /// registration made in OnCreate.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.Error("OnTerminate: %s1", smarthubReset ? "T" : "F");
            if (smarthubReset)
            {
                Singleton<ResetManager>.GetInstance().DoReset(true);
                smarthubReset = false;
            }
            CoBA.Finish();
            FSLogger.Debug("ResourceUnregisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
            Tizen.System.Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);
        }

        /// <summary>
        /// Order matters: components are registered and the database is checked before
        /// CoBA.Initialize, so an unusable database file is deleted before use. do_reset stays true
        /// if either reset path ran, and DBReset is issued only after Initialize. The firstscreen
        /// marker is written just before CoBA.Start.
        /// </summary>
        private static void Main(string[] args)
        {
            FSLogger.Error("%s1", "Main");

            BuildConfiguration();
            SetCompList();
            Singleton<PreviewSyncManager>.GetInstance().Start();
            DB.Initialize(HomeMediaPackageName);

            CheckDBFile();
            FSSystemProperty.IsEdenProfile = true;
            bool do_reset = false;
            // Both reset paths can run in one start: a pending ResetManager reset with false, and
            // a zero smarthub_reset_media vconf with true.
            if (Singleton<ResetManager>.GetInstance().IsReset())
            {
                Singleton<ResetManager>.GetInstance().DoReset(false);
                do_reset = true;
            }

            Vconf.GetInt("memory/eden/smarthub_reset_media", out int smarthub_reset_media);
            if (smarthub_reset_media == 0)
            {
                Singleton<ResetManager>.GetInstance().DoReset(true);
                do_reset = true;
            }

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Network_SettingStatus, out string networkSettingStatus);
            // During first setup a no-recent flag is created through ResetManager.
            if (networkSettingStatus == "PNP_SETUP")
            {
                Singleton<ResetManager>.GetInstance().CreateNoRecentFlag();
            }

            // Fixed category loading order handed to ComponentManager before CoBA is initialized.
            List<string> category_loading_order = new List<string>() { "com.quavilor.tv.ContentsBrowser", "com.quavilor.tv.coba.newhome", "com.quavilor.tv.coba.dhcategory", "com.quavilor.tv.coba.adagent", "com.quavilor.tv.coba.apps" };
            Singleton<ComponentManager>.GetInstance().SetLoadingOrder(category_loading_order);

            CoBA.Initialize(initData);

            if (do_reset)
            {
                BPIFactory.GetExtInstance()?.DBReset();
            }
            CreateFile("/tmp/firstscreen_ready");

            CoBA.Start(args);

            FSLogger.Error("%s1", "Main END");
        }

        /// <summary>
        /// Registers the first-screen and system-layer component classes with their Alloc methods.
        /// </summary>
        private static void BuildConfiguration()
        {
            FSLogger.Error("%s1", "BuildConfiguration !!!!");
            ComponentManager component = Singleton<ComponentManager>.GetInstance();
            component.AddComponent(MediaFirstscreen.CLASS_ID, MediaFirstscreen.Alloc);
            component.AddComponent(MediaSystemLayer.CLASS_ID, MediaSystemLayer.Alloc);
            FSLogger.Error("%s1", "BuildConfiguration END!!!!");
        }

        /// <summary>
        /// Creates an empty marker file if it is absent; its existence is the signal, and any
        /// exception is logged and swallowed.
        /// </summary>
        public static void CreateFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    return;
                }

                FSLogger.CheckTime("%s1", filename);
                // Disposing the BinaryWriter also closes fs, leaving a zero-length file since
                // nothing is written.
                var fs = File.Open(filename, FileMode.Create);
                using (BinaryWriter binWriter = new BinaryWriter(fs))
                {
                }

                FSLogger.Info("%s1 is generated", filename);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        private static void SetCompList()
        {
        }

        /// <summary>
        /// Keeps the database only when the ready marker and the database file both exist and the
        /// header check passes. In every other case, and on any exception during the check, both
        /// files are deleted; a failure of that second delete is logged.
        /// </summary>
        private static void CheckDBFile()
        {
            bool dbReadyFile = true;

            try
            {
                if (!System.IO.File.Exists(dbReady))
                {
                    dbReadyFile = false;
                }
                else if (File.Exists(dbFile))
                {
                    dbReadyFile = CheckDBHeader();
                }
                else
                {
                    dbReadyFile = false;
                }

                if (!dbReadyFile)
                {
                    System.IO.File.Delete(dbReady);
                    System.IO.File.Delete(dbFile);
                }
            }
            catch (Exception)
            {
                try
                {
                    System.IO.File.Delete(dbReady);
                    System.IO.File.Delete(dbFile);
                }
                catch (Exception ex)
                {
                    InternalLog.Error(LOGTAG, ex.Message);
                }
            }
        }

        /// <summary>
        /// Files shorter than 16 bytes are rejected before reading; otherwise the first 16 bytes
        /// are read and passed to IsDBHeader. Returns false when the header does not match.
        /// </summary>
        private static bool CheckDBHeader()
        {
            //https://www.sqlite.org/fileformat.html
            byte[] arrayBytes = new byte[16];

            using (var fstream = File.OpenRead(dbFile))
            {
                long fileSize = fstream.Length;
                if (fileSize < 16)
                {
                    InternalLog.Error(LOGTAG, "db len < 16");
                    return false;
                }

                fstream.Read(arrayBytes, 0, 16);
                if (IsDBHeader(arrayBytes))
                {
                    InternalLog.Error(LOGTAG, "DB valid header");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares characters at fixed offsets in the first 13 bytes with the text that opens an
        /// SQLite 3 database file.
        /// </summary>
        private static bool IsDBHeader(byte[] buf)
        {
            return buf[0] == 'S' && buf[1] == 'Q' && buf[2] == 'L' && buf[3] == 'i' &&
                        buf[4] == 't' && buf[5] == 'e' && buf[7] == 'f' && buf[8] == 'o' &&
                        buf[9] == 'r' && buf[10] == 'm' && buf[11] == 'a' && buf[12] == 't';
        }

        /// <summary>
        /// Suppresses the home launch when the payload has __NO_RAISE_WINDOW set to "enable";
        /// otherwise it forwards the payload to LaunchHome.
        /// </summary>
        private void LaunchHomeByTVKey(Dictionary<string, string> payload)
        {
            if (payload.TryGetValue("__NO_RAISE_WINDOW", out string value) && value == "enable")
            {
                FSLogger.Debug("__NO_RAISE_WINDOW is enable. Do not launch csfs");
                return;
            }
            LaunchHome(payload);
        }

        /// <summary>
        /// The app id to launch comes from config; a null payload uses the launch overload without
        /// parameters.
        /// </summary>
        private void LaunchHome(Dictionary<string, string> payload = null)
        {
            FSLogger.Debug("");

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Feature_CSFSLaunchID, out string compID);
            if (payload == null)
            {
                AppLauncher.LaunchApp(compID);
            }
            else
            {
                AppLauncher.LaunchApp(compID, payload);
            }
        }

        /// <summary>
        /// On READY it unregisters first, so a later READY does not repeat the adds. It then adds
        /// any parked store app and source and clears each id so each one is added once. Other
        /// events are ignored.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug("%s1", FSLogger.GetEnumName(e));
            switch (e)
            {
                case BPIEvent.READY:
                    BPIFactory.GetInstance()?.UnregisterEvent(this);
                    if (!String.IsNullOrEmpty(storeId))
                    {
                        CategoryManager.AddAppToMedia(storeId);
                        storeId = null;
                    }

                    if (!String.IsNullOrEmpty(sourceCompId))
                    {
                        CategoryManager.AddSourceToMediaLauncher(sourceCompId, AddToHomeManager.AddToHomeFrom.LauncherApi);
                        sourceCompId = null;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
