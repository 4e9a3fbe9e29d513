/*
 * Starts the home sidebar application on the CoBA framework. Main sets up logging, registers the
 * first-screen component, checks the shared SQLite files, runs any pending reset, sets the
 * component blacklist and a loading order chosen by platform, then fills CoBAInitData and starts
 * CoBA. The Program instance built in InitialzeInitData is the BPIMain that receives the lifecycle
 * callbacks below. smarthubReset links two of them: OnAppControlReceived sets it and exits the
 * app, and OnTerminate performs the reset and clears it. Order in Main matters, since the DB reset
 * extension is only called after CoBA.Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Tizen;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.System;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.Core;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.Home.Sidebar
{
    /// <summary>
    /// Implements BPIMain; its instance fields hold per-process state shared between the lifecycle
    /// callbacks, while the static members serve the startup path in Main.
    /// </summary>
    class Program : BPIMain
    {
        public string Title => "HOME_SIDEBAR";

        private static readonly String LOGTAG = "HOME_SIDEBAR";
        private static readonly String HomeSidbarPackageName = "com.quavilor.tv.home.sidebar";
        /// <summary>
        /// Marker file; the database file is only trusted when this marker also exists.
        /// </summary>
        private static readonly String dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/db_ready";
        private static readonly String dbFile = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/sqlite.db";
        /// <summary>
        /// Set on the first OnAppControlReceived and never cleared, so the process-group setup runs
        /// once per process.
        /// </summary>
        private bool initDone = false;
        /// <summary>
        /// Set when an app control key contains "smarthub_reset" and consumed in OnTerminate, so
        /// the reset work happens during the exit that the same handler requests.
        /// </summary>
        private bool smarthubReset = false;

        public Program() { }

        static void Main(string[] args)
        {
            FSLogger.SetLogTag(LOGTAG);

            FSLogger.CheckTimeC("1 %d1", FSLogger.CurrentTime());
            // Taken after the first timing checkpoint and passed to CoBA.Initialize as the startup
            // reference time.
            long currentTime = FSLogger.CurrentTime();

            BuildConfiguration();
            FSLogger.CheckTimeC("2 %d1", FSLogger.CurrentTime());
            DB.Initialize(HomeSidbarPackageName);
            CheckDBFile();

            FSSystemProperty.IsEdenProfile = true;

            bool isReset = false;
            Vconf.GetInt("memory/eden/smarthub_reset_media", out int vconfValue);
            // A reset runs either when ResetManager reports one or when the vconf key reads 0, and
            // isReset carries that decision past CoBA.Initialize.
            if (Singleton<ResetManager>.GetInstance().IsReset() || vconfValue == 0)
            {
                // Called with false here at startup, while OnTerminate calls DoReset(true) for a
                // reset requested through an app control.
                Singleton<ResetManager>.GetInstance().DoReset(false);
                isReset = true;
            }

            List<string> appList = new List<string>{
                "com.quavilor.tv.coba.edenview",
                "com.quavilor.tv.coba.healthview",
                "com.quavilor.tv.coba.dhcategory",
                "com.quavilor.tv.coba.apps"
            };
            // These component packages are excluded from loading.
            Singleton<ComponentManager>.GetInstance().SetBlackList(appList);
            List<string> componentList;
            // The loading order depends on the platform profile, so the two lists differ in both
            // members and sequence.
            if (FSSystemProperty.IsAndroidTV)
            {
                componentList = new List<string>{
                    "com.quavilor.tv.coba.quaviloraccount",
                    "com.quavilor.tv.cnsearch",
                    "com.quavilor.tv.coba.art",
                    "com.quavilor.tv.CNLifePlus",
                    "com.quavilor.tv.CNGameHome",
                    "com.quavilor.tv.CNMedia",
                    "com.quavilor.tv.coba.newhome",
                    "com.quavilor.tv.coba.privacy_app",
                    "com.quavilor.tv.coba.home-notification",
                    "com.quavilor.tv.coba.setting",
                    "com.quavilor.tv.coba.multiscreen"
                };
            }
            else
            {
                componentList = new List<string>{
                    "com.quavilor.tv.coba.quaviloraccount",
                    "com.quavilor.tv.coba.newhome",
                    "com.quavilor.tv.coba.art",
                    "com.quavilor.tv.gamehome",
                    "com.quavilor.tv.coba.setting",
                    "com.quavilor.tv.coba.multiscreen",
                    "com.quavilor.tv.coba.privacy_app"
                };
            }
            Singleton<ComponentManager>.GetInstance().SetLoadingOrder(componentList);
            CoBAInitData initData = new CoBAInitData();
            // Passed by ref so the defaults written in InitialzeInitData land in the same object
            // handed to CoBA.Initialize.
            InitialzeInitData(ref initData);
            CoBA.Initialize(initData, currentTime);
            if (isReset)
            {
                // Runs only after CoBA.Initialize; if GetExtInstance returns null, the DB reset is
                // skipped without error.
                BPIFactory.GetExtInstance()?.DBReset();
            }
            FSLogger.CheckTimeC("3 %d1", FSLogger.CurrentTime());
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ModelCode, out string modelCode);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Svn, out string svn);
            FSLogger.ErrorC("Home Sidebar CoBA.Initialize END : %s1 / %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, modelCode, svn);

            CoBA.Start(args);

            Singleton<WatchDog>.GetInstance().WatchDogNotify();
        }

        private static void InitialzeInitData(ref CoBAInitData initData)
        {
            // If filled from external package, do not re-initialize
            if (FillExternalPackageInitData(ref initData))
                return;

            initData.packageName = HomeSidbarPackageName;
            initData.presentationPackageName = "com.quavilor.tv.coba.viewdb";
            initData.presentationDllName = "ImplViewDB.dll";
            initData.logTag = LOGTAG;
            initData.fileLogPath = "/run/user/5001/home-sidebar.txt";
            initData.packageOwnerEmail = "sidebar.owner@mail.example";
            initData.loadDepth = 1;
            initData.initialFocusID = "s/setting";
            // This new instance, not any object built in Main, receives OnCreate, OnTerminate and
            // the other callbacks, so initDone and smarthubReset live on it.
            initData.bpiMain = new Program();
        }

        private static void BuildConfiguration()
        {
            FSLogger.DebugC("BuildConfiguration !!!!");
            ComponentManager componentManager = Singleton<ComponentManager>.GetInstance();

            //if preloading contains many heavy components (in terms of binding & initialzation)
            componentManager.AddComponent(SidebarFirstscreen.CLASS_ID, SidebarFirstscreen.Alloc, 10); // CompSideFirstscreen instance should be created within 10ms
        }

        /// <summary>
        /// Case table: marker missing means invalid; marker present but database missing means
        /// invalid; both present means the header check decides. An invalid result deletes both
        /// files. If any step throws, for example while reading the header, deletion of both files
        /// is tried again and a second failure is only logged.
        /// </summary>
        private static void CheckDBFile()
        {
            bool isValidDB = true;
            try
            {
                if (!File.Exists(dbReady))
                {
                    isValidDB = false;
                }
                else if (File.Exists(dbFile))
                {
                    isValidDB = CheckDBHeader();
                }
                else
                {
                    isValidDB = false;
                }

                if (!isValidDB)
                {
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
            }
            catch (Exception)
            {
                try
                {
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
                catch (Exception ex)
                {
                    InternalLog.Error(LOGTAG, ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns false for a file shorter than 16 bytes; otherwise reads the first 16 bytes and
        /// returns the result of IsDBHeader.
        /// </summary>
        private static bool CheckDBHeader()
        {
            byte[] buf = new byte[16];
            using (FileStream fs = File.OpenRead(dbFile))
            {
                long len = fs.Length;
                if (len < 16)
                {
                    InternalLog.Error(LOGTAG, "db len < 16");
                    return false;
                }

                fs.Read(buf, 0, 16);
                if (IsDBHeader(buf))
                {
                    InternalLog.Error(LOGTAG, "DB invalid header");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the buffer against the SQLite header text "SQLite format". Index 6 is not
        /// compared, and neither are indices 13 to 15.
        /// </summary>
        static bool IsDBHeader(byte[] buf)
        {
            return (buf[0] == 'S'
                && buf[1] == 'Q'
                && buf[2] == 'L'
                && buf[3] == 'i'
                && buf[4] == 't'
                && buf[5] == 'e'
                && buf[7] == 'f'
                && buf[8] == 'o'
                && buf[9] == 'r'
                && buf[10] == 'm'
                && buf[11] == 'a'
                && buf[12] == 't');
        }
        /// <summary>
        /// Creates an empty file only when none exists, so repeated calls leave an existing file
        /// untouched. Any exception is logged and not rethrown.
        /// </summary>
        public static void CreateFile(String filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    return;
                }

                FSLogger.CheckTimeC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, filename);
                using (Stream stream = File.Open(filename, FileMode.Create))
                using (BinaryWriter bw = new BinaryWriter(stream))
                {
                }

                FSLogger.InfoC("%s1 is generated", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, filename);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Always returns false, so InitialzeInitData always fills in the built-in defaults.
        /// </summary>
        static bool FillExternalPackageInitData(ref CoBAInitData initData)
        {
            return false;
        }

        public void OnCreate()
        {
            using (CheckTime time = new CheckTime("OnCreate"))
            {
                Singleton<WatchDog>.GetInstance().WatchDogNotify();

                // Started without being awaited, so OnCreate carries on while the ready flag is
                // set and the source managers and KPI logger are created on a pool thread.
                Task.Run(() =>
                {
                    Vconf.SetInt("memory/eden/home_sidebar_ready", 1);
                    SourceAppManager.GetInstance();
                    FSLogger.DebugC("Create SourceAppManager END");
                    global::Tizen.TV.Service.CoBA.Core.Manager.SourceManager.GetInstance();
                    FSLogger.DebugC("Create SourceManager END");
                    Singleton<KPILogger>.GetInstance();
                });

                Singleton<BixbyHandler>.GetInstance().Init();

                FSLogger.DebugC("ResourceRegisterCpuInheritanceDestination: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, DB.PACKAGE_NAME);
                // Registered with zero pid, a null tid pointer and a count of 0. OnTerminate
                // unregisters the same package name.
                ResourcePidInfo pidInfo = new ResourcePidInfo();
                pidInfo.Pid = 0;
                pidInfo.Tid = System.IntPtr.Zero;
                pidInfo.TidCount = 0;
                Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, pidInfo);
            }
        }

        public void OnPause()
        {
            FSLogger.ErrorC("OnPause");
        }

        public void OnResume()
        {
            FSLogger.ErrorC("OnResume");
        }

        public void OnShow()
        {
            FSLogger.ErrorC("OnShow");
        }

        public void OnHide()
        {
            FSLogger.ErrorC("OnHide");
        }

        public void OnLowMemory()
        {
            FSLogger.ErrorC("OnLowMemory");
        }

        public void OnTerminate()
        {
            FSLogger.ErrorC("OnTerminate: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, smarthubReset ? "T" : "F");
            // Only a reset requested through an app control triggers this; clearing the flag
            // afterwards stops a second OnTerminate from resetting again.
            if (smarthubReset)
            {
                Singleton<ResetManager>.GetInstance().DoReset(true);
                Vconf.SetInt("memory/eden/smarthub_reset_sidebar", 1);
                smarthubReset = false;
            }

            // Clears the quick-setting load flag before BixbyHandler and CoBA are shut down.
            Vconf.SetBool(SidebarCommon.QUICKSETTING_LOAD, false);
            Singleton<BixbyHandler>.GetInstance().Finish();
            CoBA.Finish();

            FSLogger.DebugC("ResourceUnregisterCpuInheritanceDestination: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, DB.PACKAGE_NAME);
            Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);

        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.ErrorC("OnAppControlReceive: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.CallerAppId);
            // Only the first app control groups this process under the caller's pid; a failure is
            // logged and initDone stays true, so it is not retried.
            if (!initDone)
            {
                initDone = true;
                try
                {
                    using (Process proc = Process.GetCurrentProcess())
                    {
                        int curPid = proc.Id;
                        int ownerPid = AppManagerExtension.GetLastCallerPid(curPid);
                        FSLogger.ErrorC("SetProcessGroup: OwnerPID [%d1], ChildPID [%d2]", ownerPid, curPid);
                        AppManagerExtension.SetProcessGroup(ownerPid, curPid);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC(ex.Message);
                }
            }

            bool hasAddToHome = false;
            string appIdForAddToHome = "";
            if (e.control != null)
            {
                foreach (KeyValuePair<string, string> item in e.control)
                {
                    FSLogger.DebugC("OnAppControlReceived   %s1 = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, item.Key, item.Value);
                    // Keys are matched by substring, in this order. A key containing both "appId"
                    // and "addToHome" takes the appId branch. Exit is only requested here, so the
                    // loop and the code after it still run.
                    if (item.Key.Contains("smarthub_reset"))
                    {
                        smarthubReset = true;
                        Application.Current.Exit();
                    }
                    else if (item.Key.Contains("DBError"))
                    {
                        FSLogger.ErrorC("DBError");
                        // The database file is deleted only when the marker is missing, which
                        // pairs with the startup check in CheckDBFile.
                        if (File.Exists(dbReady) == false)
                        {
                            File.Delete(dbFile);
                            Application.Current?.Exit();
                        }
                    }
                    else if (item.Key.Contains("appId"))
                    {
                        appIdForAddToHome = item.Value;
                        hasAddToHome = true;
                    }
                    else if (item.Key.Contains("addToHome"))
                    {
                        hasAddToHome = true;
                    }
                    else if (item.Key == "tvkey" || item.Key == "tvkey_uuid" || item.Key == "tvkey_position" || item.Key == "livetv_enable")
                    {
                        // Each matching tvkey-style key launches media with a copy of the whole
                        // control dictionary, so this runs once per matching key.
                        LaunchUtil.LaunchMedia(new Dictionary<string, string>(e.control));
                    }
                }
            }

            // Example: keys appId=X and addToHome give appIdForAddToHome "X", which takes the
            // force-add path; addToHome alone takes the custom-content path, or goes to Home if no
            // add info is stored yet.
            if (hasAddToHome)
            {
                if (!string.IsNullOrEmpty(appIdForAddToHome))
                {
                    // Only when CheckAddApp returns false does the sidebar switch to the media
                    // category page and add the app there.
                    if (Singleton<AddToHomeManager>.GetInstance().CheckAddApp(appIdForAddToHome) == false)
                    {
                        FSLogger.ErrorC("[Force Add] Add %s1 to Media Category", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, appIdForAddToHome);
                        LaunchUtil.LaunchSwitchPage("d/media.category", false);
                        CategoryManager.AddAppToMedia(appIdForAddToHome);
                    }
                }
                else
                {
                    if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.CUSTOM_CONTENT))
                    {
                        Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.CUSTOM_CONTENT);
                    }
                    else
                    {
                        FSLogger.ErrorC("addToHome is requested but there is no add info yet");
                        LaunchUtil.LaunchHome(null);
                    }
                }
            }

            // Written at the end of every app control, but created only once because CreateFile
            // skips an existing file.
            CreateFile("/tmp/home_sidebar_done");
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.ErrorC("OnLocaleChanged : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, changedLocale);
        }
    }
}
