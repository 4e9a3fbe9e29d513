/*
 * Starts the store application and drives its lifecycle: Main builds either a default opaque
 * Program or, on flip products, one bordered by a static DesktopWindow, then runs it. OnCreate
 * initialises FLUX, registers event handlers and queues IdleCallbackFunction, which builds the UI
 * roots and controllers, checks whether caches must be dropped and makes the first navigation.
 * Launch requests reach OnAppControlReceived, which parses their extras into an AulEventArgs.
 * Until the first navigation has happened (bFirstEnter), a recognised deep link is only recorded
 * and IdleCallbackFunction acts on it; after that, DeepLinkNavigate runs at once. Hiding, exiting
 * and window focus changes share the AppController.IsTerminate flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Common;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The single application object. Main stores it in MyProgram so that the static event handlers
    /// OnExit and OnHideToBackground, and AppController, can reach it.
    /// </summary>
    class Program : AppstoreUIApplication
    {
        /// <summary>
        /// Assigned in Main before Run is called. OnCreate copies it into AppController.AppInstant,
        /// and OnExit calls Exit on it only when it is non-null.
        /// </summary>
        public static Program MyProgram;
        /// <summary>
        /// Static because Main must create it before any Program exists and pass it to the
        /// constructor as the border interface. It is created only on flip products and stays null
        /// elsewhere, so every use here is guarded by IsFlipProduct. OnTerminate disposes it and
        /// sets it back to null.
        /// </summary>
        private static DesktopWindow desktopWindow = null;
        /// <summary>
        /// Set only by CreateBorder, so it is null on non-flip products. IdleCallbackFunction
        /// checks it before writing the localised title.
        /// </summary>
        private HeaderLayout headerUI;
        /// <summary>
        /// Delegate signature handed to AddIdle, so IdleCallbackFunction runs from the idle queue
        /// instead of inside OnCreate.
        /// </summary>
        private delegate void idleCallbackFunctionDelegate();
        /// <summary>
        /// True until IdleCallbackFunction has made the first navigation. While it is true, deep
        /// links are only recorded and the idle callback navigates. Afterwards OnAppControlReceived
        /// and OnActionDeeplink navigate immediately. The installed-app PayLoad case also closes
        /// the store only while this is still true.
        /// </summary>
        private bool bFirstEnter = true;
        /// <summary>
        /// Set when a launch carries a recognised Sub_Menu, or by OnActionDeeplink. It is reset to
        /// false at the start of each parse of launch extras.
        /// </summary>
        private bool isDeepLink = false;
        /// <summary>
        /// Makes SetupAfterShowMainView return early once the voice-action handler is registered.
        /// It is set only when that branch runs, so on devices without support the remaining setup
        /// steps run again on every call.
        /// </summary>
        private bool bRegisterBixbyCB = false;
        /// <summary>
        /// Caller application id of the most recent launch request that carried an app control. The
        /// "detail" deep link compares it against the home media app, and the voice client id
        /// triggers the setup event.
        /// </summary>
        private string callerID = "";
        /// <summary>
        /// Launch parameters read by DeepLinkNavigate. A new object replaces it for every launch
        /// request that has extra data, and OnActionDeeplink replaces it with the object from its
        /// event.
        /// </summary>
        private AulEventArgs aulEventArgs = null;

        /// <summary>
        /// Holds the delegate created in OnCreate that is passed to AddIdle.
        /// </summary>
        private Delegate idleEventDelegate = null;
        /// <summary>
        /// True between OnPause and OnResume. A re-open launch checks it when deciding whether to
        /// show the Brazil lock view.
        /// </summary>
        private bool bAppPauseStatus = false;

        /// <summary>
        /// Plain holder for launch extras. Every property starts as null and stays null unless its
        /// key arrives, so DeepLinkNavigate can read nulls. For example, a "main" link without
        /// category_id gives a null CategoryId. No extra key in OnAppControlReceived fills Keyword,
        /// so a search keyword only arrives in an object passed to OnActionDeeplink.
        /// </summary>
        public class AulEventArgs
        {
            public AulEventArgs()
            {
                SubMenu = null;
                CallId = null;
                AppId = null;
                CategoryId = null;
                CategoryType = null;
                LauncherType = null;
                RelocateBelow = null;
                Keyword = null;
                Command = null;
            }

            public string SubMenu
            {
                get;
                set;
            }
            
            public string CallId
            {
                get;
                set;
            }
            public string AppId
            {
                get;
                set;
            }
            public string CategoryId
            {
                get;
                set;
            }
            public string CategoryType
            {
                get;
                set;
            }
            public string LauncherType
            {
                get;
                set;
            }
            public string RelocateBelow
            {
                get;
                set;
            }
            public string Keyword
            {
                get;
                set;
            }
            public string Command
            {
                get;
                set;
            }
        }
            
        /// <summary>
        /// Constructor used on non-flip products: an opaque window for the store app id with no
        /// desktop border.
        /// </summary>
        public Program() : base("com.quavilor.tv.store", WindowMode.Opaque)
        {
        }
        
        /// <summary>
        /// Constructor used on flip products. Main must assign the static desktopWindow before
        /// calling it, because the body dereferences that field.
        /// </summary>
        public Program(string appName, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, WindowMode windowMode = WindowMode.Opaque) : base(appName, windowSize, windowPosition, borderInterface, windowMode)
        {
            if(CommonStatusFunction.IsFlipProduct())
            {
                desktopWindow.KeepRatio = true;
            }
        }

        /// <summary>
        /// Title bar for the flip desktop window, holding an apps icon followed by a title text
        /// inside InformationArea. The title starts as a single space and is replaced with
        /// localised text in IdleCallbackFunction once resources are loaded.
        /// </summary>
        internal class HeaderLayout : WindowHeader
        {
            public TextBox Title;
            public ImageBox appsImageBox;
            private DesktopWindow windowDesktop;

            public HeaderLayout(DesktopWindow desktopWindow) : base("P_WindowHeader_01")
            {
                windowDesktop = desktopWindow;
                UnitHeight = OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT;
                Name = "headerUI";
                // InformationArea can be null. In that case the null-conditional Add calls below
                // skip attaching the children, but both children are still created, so Dispose can
                // always reach them.
                if (this.InformationArea != null)
                {
                    this.InformationArea.LayoutParam.Align = Aligns.VCenterHLeft;
                }

                // Icon edge length in layout units, so the icon occupies a 3x3 unit square.
                int icon_size = 3;
                appsImageBox = new ImageBox("C_ImageBox_01")
                {
                    UnitSize = new UnitSize(icon_size, icon_size),
                    ResourceUrl = ResourceManager.GetImagePath() + "window_decorator/flip_ic_apps.svg",
                };
                this.InformationArea?.Add(appsImageBox);

                Title = new TextBox("C_TextBoxSingleLine_01")
                {
                    OverflowOption = TextOverflowOptions.Ellipsis,
                    PointSize = OSDDefines.FONT_SIZE_24,
                    TextColor = Color.Black,
                    Text = " "
                };
                this.InformationArea?.Add(Title);
            }
            /// <summary>
            /// Returns at once on a repeat call. The two children are unparented and disposed only
            /// on explicit disposal, and their fields are nulled afterwards. Other dispose types go
            /// straight to the base class.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                if (Disposed)
                {
                    return;
                }

                if (type == DisposeTypes.Explicit)
                {
                    Title.Unparent();
                    Title.Dispose();
                    Title = null;

                    appsImageBox.Unparent();
                    appsImageBox.Dispose();
                    appsImageBox = null;
                }
                base.Dispose(type);
            }
        }

        /// <summary>
        /// Startup order matters here. base.OnCreate runs first, then FLUX is initialised before
        /// any component or pointing configuration. The flip border is built before the idle
        /// callback so headerUI exists when the title is set. Event handlers are registered before
        /// idle work, so events raised during the first navigation find them.
        /// </summary>
        protected override void OnCreate()
        {
            AppsLogger.Log("OnCreate AppsVersion = " + CommonDefines.AppsVersion);
            HWCLog.LogCheck(CommonDefines.ON_CREATE_START);
            AppsLogger.Log("Start OnCreate");
            base.OnCreate();

            HWCLog.LogCheck(CommonDefines.INIT_FLUX_START);
            AppsLogger.Log(CommonDefines.INIT_FLUX_START);
            // FLUX initialize
            ComponentEntry.Initialize();
            HWCLog.LogCheck(CommonDefines.INIT_FLUX_END);
            AppsLogger.Log(CommonDefines.INIT_FLUX_END);
            // LFD models and devices that support mouse pointing switch the UI to click pointing
            // mode.
            if(CommonStatusFunction.IsLFDModel() || CommonStatusFunction.IsMousePointingSupport())
            {
                AppsLogger.Log("smart monitor product / LFDModel Support Pointing Mode");
                Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode = Tizen.TV.UIFW.UIConfig.UIConfig.PointingMode.CLICK;
            }

            // Flip products also use click pointing, limit the window to at least 90x40 units,
            // forward resize events to views, and create the header and footer bars.
            if(CommonStatusFunction.IsFlipProduct())
            {
                Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode = Tizen.TV.UIFW.UIConfig.UIConfig.PointingMode.CLICK;
                desktopWindow.MinimumUnitSize = new UnitSize(90, 40);
                Window.Instance.Resized += OnResized;
                CreateBorder();
            }
            idleEventDelegate = new idleCallbackFunctionDelegate(IdleCallbackFunction);

            // register callbacks
            EventMediator.On(CommonDefines.EVENT_SETUP_AFTER_SHOW_MAINVIEW, SetupAfterShowMainView);
            // The exit and hide handlers are removed again in OnTerminate.
            EventMediator.On(CommonDefines.EVENT_EXIT_APP, OnExit);
            EventMediator.On(CommonDefines.EVENT_HIDE_APP, OnHideToBackground);
            // MyProgram was assigned in Main before Run, so this is the running instance.
            AppController.AppInstant = Program.MyProgram;
            // When AddIdle reports false, the startup work runs synchronously instead. If
            // AppInstant were null, the lifted comparison null == false evaluates to false, so
            // neither path would run.
            if (AppController.AppInstant?.AddIdle(idleEventDelegate) == false)
            {
                AppsLogger.Log("Error Add Idle function.");
                IdleCallbackFunction();
            }
            AppsLogger.Log("OnCreate End");
            HWCLog.LogCheck(CommonDefines.ON_CREATE_END);
        }
        /// <summary>
        /// Hooked only on flip products. It rebroadcasts the new window size on
        /// EVENT_WINDOW_RESIZED_ON_FLIP so listening views can lay themselves out again.
        /// </summary>
        private void OnResized(object sender, Window.ResizedEventArgs e)
        {
            AppsLogger.Log("args: "+e.ToString()+",width = "+e.WindowSize.Width.ToString()+",height = "+e.WindowSize.Height.ToString());
            EventMediator.Trigger(CommonDefines.EVENT_WINDOW_RESIZED_ON_FLIP, e.WindowSize);
        }
        /// <summary>
        /// Attaches a footer and then the HeaderLayout to the desktop window, keeps the header in
        /// headerUI for the later title update, and calls UpdateLayout so the window accounts for
        /// both bars.
        /// </summary>
        private void CreateBorder()
        {
            FooterLayout footerUI = new FooterLayout(desktopWindow);
            desktopWindow.Footer = footerUI;
            headerUI = new HeaderLayout(desktopWindow);
            desktopWindow.Header = headerUI;
            desktopWindow.UpdateLayout();
        }

        /// <summary>
        /// Entry point. Run enters the application main loop, so the end checkpoint is logged when
        /// the loop returns or after any exception, which is caught and only logged.
        /// </summary>
        private static void Main(string[] args)
        {
            HWCLog.LogCheck(CommonDefines.MAIN_FUNCTION_START);
            AppsLogger.Log("Main function ");
            
            try
            {
                if(CommonStatusFunction.IsFlipProduct())
                {
                    try
                    {
                        var newArray = new string[args == null ? 1 : args.Length + 1];
                        if(args != null && args.Length > 1)
                        {
                            args.CopyTo(newArray, 1);
                        }
                        newArray[0] = string.Empty;
                    }
                    catch(Exception e)
                    {
                        AppsLogger.Log("Bundle exception = "+e.Message);
                    }
                    Size2D windowSize = null;
                    Position2D position = null;
                    // The window must exist before the flip constructor runs, because that
                    // constructor reads the static field.
                    desktopWindow = new DesktopWindow();
                    AppsLogger.Log("Flip desktopwindow~");
                    MyProgram = new Program("com.quavilor.tv.store", windowSize, position, desktopWindow, WindowMode.Opaque);
                }
                else
                {
                    AppsLogger.Log("Start new Program.");
                    MyProgram = new Program();
                }
                // Run receives the original args on both paths.
                if(MyProgram != null)
                {
                    AppsLogger.Log("myProgram.Run");
                    MyProgram.Run(args);
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("Main function exception e = " + e.Message);
            }
            HWCLog.LogCheck(CommonDefines.MAIN_FUNCTION_END);
        }
        /// <summary>
        /// Reached directly from IdleCallbackFunction, and through EVENT_SETUP_AFTER_SHOW_MAINVIEW
        /// from voice-client launches and from DeepLinkNavigate. The bRegisterBixbyCB guard stops
        /// repeated registration of the voice deep-link handler once it has succeeded.
        /// </summary>
        private void SetupAfterShowMainView(object obj)
        {
            if (bRegisterBixbyCB)
            {
                AppsLogger.Log("Already register Bixby callback, just return!");
                return;
            }

            AppsLogger.Log("SetupAfterShowMainView");
            QuickKeyController.Init();
            HomeCategoryManager.Instance.Init();
            try
            {
                // Voice actions are wired only on supported non-LFD devices. The deep-link handler
                // is registered before BixbyMgr.Initialize, and only this branch sets the guard
                // flag. OnTerminate closes the manager and removes the handler.
                if (CommonStatusFunction.IsBixbySupport() && !CommonStatusFunction.IsLFDModel())
                {
                    EventMediator.On("EVENT_BIXBY_ACTION_DEEPLINK", OnActionDeeplink);
                    BixbyMgr.Initialize();
                    AppsLogger.Log("BixbyMgr Initialize");
                    bRegisterBixbyCB = true;
                }
                // The file check feeds only the log line below.
                bool bFileExist = File.Exists("/opt/usr/apps/com.quavilor.tv.store/bin/Tizen.TV.Service.SAFSdk.dll");
                AppsLogger.Log("SAFSDK bFileExist = "+bFileExist.ToString());
            }
            catch(Exception e)
            {
                AppsLogger.Log("exception e = " + e.Message);
            }
            AppsLogger.Log("SetupAfterShowMainView End!");
        }
        /// <summary>
        /// Runs after navigating to SettingView, either on the SDK emulator or for a "setting" deep
        /// link. It does nothing on LFD models. Retail mode skips the setting view-model fetches
        /// but still runs the beta-data and update checks.
        /// </summary>
        private void SetupForSettingPage()
        {
            if(CommonStatusFunction.IsLFDModel())
            {
                return;
            }

            AppsLogger.Log("SetupForSettingPage IN");
            if(!CommonStatusFunction.IsRetailMode())
            {
                // The view model may be missing or of another type. The null-conditional calls
                // below then skip the fetches.
                var settingViewModel = ViewModelContainer.GetViewModel("SettingView") as SettingViewModel;
                string cCode = DeviceInfo.Instance.Countrycode;
                AppsLogger.Log("country code " + cCode);
                if (cCode == "US" && CommonStatusFunction.IsLFDModel())
                {
                    AppsLogger.Log("request copy right data");
                    settingViewModel?.FetchCopyRightData();
                }
                AppsLogger.Log("FetchEUUserCountData");
                settingViewModel?.FetchEUUserCountData();
            }

            BetaTestDataManager.Instance.GetSupportedAppsData();
            CommonOperation.OnCheckYoutubeUpdate();
            AppsLogger.Log("SetupForSettingPage End");
        }
        /// <summary>
        /// First-launch setup, run once from the idle queue, or directly if queuing fails. The
        /// order is deliberate. Root layouts come before the popup, focus and loading controllers
        /// that attach to them. Storage and sign-in are initialised before resources load.
        /// Resources load before the header title is localised. DeviceInfo is initialised before
        /// the downloader and CheckTVSetup, which read its values. Data fetches are started before
        /// the first navigation.
        /// </summary>
        private void IdleCallbackFunction()
        {
            AppsLogger.Log("IdleCallbackFunction IN");
            CommonFunctions.CreateRootLaylout();
            CommonFunctions.CreatePopupRootLaylout();
            PopupController.Init();

            // Init Focus Controller
            StoreFocusController.Init();

            // Init Loding View
            DimView.Instance.Init();
            LoadingView.Instance.Init();
            LoadingView.Instance.ShowLoading();

            StoreLocalStorage.Init();
            SSOWrapper.Init();
            string menuLanguage = "";
            // The system menu language uses the platform's locale format. It is converted with
            // TizenToDotnetLocale before selecting resource assemblies.
            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LocaleLanguage, out menuLanguage);
            AppsLogger.Log("menu language = "+menuLanguage+", TizenToDotnetLocale(menuLanguage) = "+CommonOperation.TizenToDotnetLocale(menuLanguage));
            StoreResources.LoadResourceAssemblies(CommonOperation.TizenToDotnetLocale(menuLanguage));

            // update flip client view title
            if(CommonStatusFunction.IsFlipProduct() && headerUI != null && headerUI.Title != null)
            {
                headerUI.Title.Text = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS");
                headerUI.UpdateLayout();
            }

            // Init Downloader
            DeviceInfo.Instance.Init();
            AppsDownloadMgr.Instance.Init();

            // check SmartHub Reset info
            CheckTVSetup();

            AppsKPILogger.Init();
            CommonStatusFunction.GetNetflixID();

            // Fetch recommend data
            RecommendedAppsCollection.Instance.Init();

            // Fetch my apps data
            MyAppsCollection.Instance.Fetch();

            // read EditorChoice cahce
            EditorChoiceDataManager.Instance.ReadEditorChoiceCacheData();
            AppsLogger.Log("");

            var viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();

            AppsLogger.Log("isDeepLink : " + isDeepLink);
            // Picks the first screen. A deep link recorded by an earlier launch request wins;
            // otherwise the SDK emulator opens settings and everything else opens MainView. For
            // example, a launch with Sub_Menu "detail" sets isDeepLink, and DeepLinkNavigate then
            // runs with bFirstEnter still true, so its "current view" capture blocks are skipped.
            if (isDeepLink && bFirstEnter)
            {
                AppsLogger.Log("DeepLink, Enter handler");
                DeepLinkNavigate();
            }
            else if (CommonStatusFunction.IsSDKEmulator())
            {
                AppsLogger.Log("Enter settingView ");
                viewInfo.navigateViewInfo.ViewID = "SettingView";
                Router.GetInstance().Navigate("SettingView", viewInfo);

                SetupForSettingPage();
            }
            else
            {
                AppsLogger.Log("Enter mainView ");
                Router.GetInstance().Navigate("MainView", viewInfo);
            }
            // From here on, new deep links navigate directly instead of waiting for this callback.
            bFirstEnter = false;
            WasWrapper.Init();

            // Text-to-speech is initialised only if it is on at startup. DeepLinkNavigate repeats
            // this check for later links.
            if (DeviceInfo.Instance.TTSOn)
            {
                AppsTTSWrapper.GetInstance().Init();
            }
            // Direct call for the first launch. The guard inside prevents a second voice-handler
            // registration when the event fires later.
            SetupAfterShowMainView(null);

            CommonOperation.CheckAppSyncAndAutoUpdate();
            AppsLogger.Log("IdleCallbackFunction end");
        }
        /// <summary>
        /// Decides which cached data to drop. If the SmartHub reset flag reads 0, everything is
        /// cleared, the flag is set to 1 and the method returns without saving the current device
        /// values. Otherwise the stored country, language and model are compared with the current
        /// ones, and a stored value that is null or empty counts as no change. The current values
        /// are then saved for the next launch. The firmware value is saved and logged but not
        /// compared.
        /// </summary>
        private void CheckTVSetup()
        {
            HWCLog.LogCheck(CommonDefines.CHECK_TV_SETUP_START);
            AppsLogger.Log("");
            if (VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_RESET) == 0)
            {
                AppsLogger.Log("SmartHub Reset!!!!");
                StoreLocalStorage.Instance.Clear();
                AppsDownloadMgr.Instance.ClearCache();
                // Force update App List cache data
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, "");
                VconfWrapper.SetInt(CommonDefines.DB_SMARTHUB_RESET, 1);

                // After a reset, automatic app update is switched on only on devices without
                // update notifications.
                if (!CommonStatusFunction.IsSupportUpdateNotification())
                {
                    VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, true);
                }
                return;
            }

            string currentCountry = DeviceInfo.Instance.Countrycode;
            string currentLanguage = DeviceInfo.Instance.Lang;
            string currentModelID = DeviceInfo.Instance.Modelid;
            string curInfolinkVersion = DeviceInfo.Instance.Firmcode;

            string lastCounty = (string)StoreLocalStorage.Instance.GetItem("countryCode");
            string lastLanguage = (string)StoreLocalStorage.Instance.GetItem("language");
            string lastModelID = (string)StoreLocalStorage.Instance.GetItem("modelID");
            string lastInfolinkV = (string)StoreLocalStorage.Instance.GetItem("infolinkVersion");

            AppsLogger.Log("lastCountry:" + lastCounty + "  currentCountry:" + currentCountry);
            AppsLogger.Log("lastLanguage:" + lastLanguage + "  currentLanguage:" + currentLanguage);
            AppsLogger.Log("lastModelID:" + lastModelID + "  currentModelID:" + currentModelID);
            AppsLogger.Log("lastInfolinkV:" + lastInfolinkV + "  curInfolinkVersion:" + curInfolinkVersion);

            // A country change drops all local storage and the download cache. For example, stored
            // "DE" with current "FR" gives a full clear. Clear also removes the four identity
            // keys, which the background task below writes again.
            if (!string.IsNullOrEmpty(lastCounty) && currentCountry != lastCounty)
            {
                AppsLogger.Log("country code is diff. clear cache data");
                StoreLocalStorage.Instance.Clear();
                AppsDownloadMgr.Instance.ClearCache();
                // Force update Recommendation data, menu & app list
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, "");
            }
            else if ((!string.IsNullOrEmpty(lastLanguage) && currentLanguage != lastLanguage) ||
                    (!string.IsNullOrEmpty(lastModelID) && currentModelID != lastModelID))
            {
                AppsLogger.Log("language or model id is diff. clear cache data");
                StoreLocalStorage.Instance.RemoveItem("MainContentData");
                StoreLocalStorage.Instance.RemoveItem("RecommendedAppData");
                StoreLocalStorage.Instance.RemoveItem("EditorChioceCacheData");
                StoreLocalStorage.Instance.RemoveItem("RecommendationRowCacheData");
                StoreLocalStorage.Instance.RemoveItem("CategoryPriorityCacheData");
                StoreLocalStorage.Instance.RemoveItem("EUUserCountData");
                AppsDownloadMgr.Instance.ClearCache();
                AppsLogger.Log("in this case,  just clear server data cache,  don't need clear user operation cache.");
            }

            // The four identity values are written on a background task, so this method returns
            // before they are stored. The continuation runs on the UI scheduler and only logs.
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("StoreLocalStorage SetItem start ");
                StoreLocalStorage.Instance.SetItem("countryCode", currentCountry);
                StoreLocalStorage.Instance.SetItem("language", currentLanguage);
                StoreLocalStorage.Instance.SetItem("modelID", currentModelID);
                StoreLocalStorage.Instance.SetItem("infolinkVersion", curInfolinkVersion);
            }).ContinueWith(t =>
            {
                AppsLogger.E("StoreLocalStorage SetItem end ");
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            HWCLog.LogCheck(CommonDefines.CHECK_TV_SETUP_END);
            AppsLogger.Log(CommonDefines.CHECK_TV_SETUP_END);
        }

        /// <summary>
        /// Marks the app as paused before notifying AppController. It then asks views through
        /// EVENT_SAVE_MEMORY to release caches, and clears the Brazil detail deep-link flag.
        /// </summary>
        protected override void OnPause()
        {
            HWCLog.LogCheck(CommonDefines.ON_PAUSE_START);
            AppsLogger.Log("OnPause");
            bAppPauseStatus = true;
            AppController.OnPause();

            // clear something cache data, eg:channel cache, image cache...
            EventMediator.Trigger(CommonDefines.EVENT_SAVE_MEMORY, null);
            base.OnPause();
            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
                BrazilLockController.Instance.BR_DeepLink_Detail = false;
            }

            HWCLog.LogCheck(CommonDefines.ON_PAUSE_END);
        }

        /// <summary>
        /// Clears the pause flag used by re-open launches, and asks views to reset their
        /// thumbnails.
        /// </summary>
        protected override void OnResume()
        {
            HWCLog.LogCheck(CommonDefines.ON_RESUME_START);
            AppsLogger.Log("OnResume");
            bAppPauseStatus = false;

            AppController.OnResume();
            EventMediator.Trigger(CommonDefines.EVENT_RESET_THUMBNAIL, null);
            base.OnResume();
            HWCLog.LogCheck(CommonDefines.ON_RESUME_END);
        }

        /// <summary>
        /// Shutdown sequence. The ad view is closed first. On flip products the header, footer and
        /// window are disposed. The downloader is destroyed before FLUX cleanup. The remaining
        /// steps sit in one try block, so an exception is only logged but also skips every step
        /// after the one that threw.
        /// </summary>
        protected override void OnTerminate()
        {
            HWCLog.LogCheck(CommonDefines.ON_TERMINATE_START);
            AppsLogger.Log("OnTerminate In");
            EventMediator.Trigger(CommonDefines.EVENT_EXIT_AD_VIEW, null);
            AppsLogger.Log("EXIT_AD_VIEW success");
            if(CommonStatusFunction.IsFlipProduct() && desktopWindow != null)
            {
                AppsLogger.Log("Dispose desktopWindow");
                // Header and footer are disposed and detached before the window itself.
                desktopWindow.Header.Dispose();
                desktopWindow.Header = null;
                desktopWindow.Footer.Dispose();
                desktopWindow.Footer = null;
                desktopWindow.Dispose();
                desktopWindow = null;
            }

            // dispose download object
            AppsDownloadMgr.Instance.Destroy();

            // CleanUp
            ComponentEntry.CleanUp();
            AppsLogger.Log("CleanUp");

            // Clean up resources
            try
            {
                // Undoes the voice-action setup made in SetupAfterShowMainView.
                if (CommonStatusFunction.IsBixbySupport())
                {
                    BixbyMgr.Close();
                    AppsLogger.Log("BixbyMgr.Close");
                    EventMediator.Remove("EVENT_BIXBY_ACTION_DEEPLINK", OnActionDeeplink);
                }

                AppController.OnTerminate();
                base.OnTerminate();

                EventMediator.Remove(CommonDefines.EVENT_EXIT_APP, OnExit);
                EventMediator.Remove(CommonDefines.EVENT_HIDE_APP, OnHideToBackground);

                if (BrazilLockController.Instance.IsAgeLockSupport())
                {
                    BrazilLockController.Instance.BR_DeepLink_Detail = false;
                }
                AppsLogger.Log("OnTerminate End");
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnTerminate exception e = " + e.Message);
            }
            HWCLog.LogCheck(CommonDefines.ON_TERMINATE_END);

        }
        /// <summary>
        /// Only logs, then leaves low-memory handling to the base class.
        /// </summary>
        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            AppsLogger.Log("");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
        }

        /// <summary>
        /// Handles each launch request. It records the caller, resets view history for non-voice
        /// callers when the apps tab is supported, and parses extras into a fresh AulEventArgs. A
        /// recognised Sub_Menu becomes a deep link, a missing Sub_Menu means a plain re-open, and
        /// any other Sub_Menu value does nothing. When ReceivedAppControl is null, callerID keeps
        /// its previous value and the method returns after the voice check.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            HWCLog.LogCheck("ON_APP_CONTROL_RECEIVED_START");
            AppsLogger.Log("e.ReceivedAppControl.CallerApplicationId = " + e.ReceivedAppControl?.CallerApplicationId);
            Tizen.Applications.AppControl.ExtraDataCollection extraData = null;
            // Every launch starts with the Brazil detail deep-link flag cleared. Only the "detail"
            // case sets it again.
            BrazilLockController.Instance.BR_DeepLink_Detail = false;
            if (e.ReceivedAppControl != null)
            {
                callerID = e.ReceivedAppControl.CallerApplicationId;
                extraData = e.ReceivedAppControl.ExtraData;
                // With the apps tab, a new request from anything other than the voice client hides
                // the current view and clears history, so it starts from a clean stack. Voice
                // requests keep the history.
                if(CommonStatusFunction.IsAppsTabSupport())
                {
                    EventMediator.Trigger(CommonDefines.EVENT_RESET_SETTING_VIEW_STATUS, null);
                    if(callerID == "org.tizen.voice-client")
                    {
                        AppsLogger.Log("bixby logic");
                    }
                    else
                    {
                        AppsLogger.Log("Clear the view history here");
                        Router.GetInstance().GetCurrentView()?.HideView();
                        Router.GetInstance().ClearHistory(false);
                    }
                }
                else
                {
                    AppsLogger.Log("don't need clear router history.");
                }
            }

            //check bixby is regist most top
            if(callerID == "org.tizen.voice-client")
            {
                AppsLogger.Log("Check Bixby register");
                //check bixby is regist most top
                EventMediator.Trigger(CommonDefines.EVENT_SETUP_AFTER_SHOW_MAINVIEW, null);
            }
            if(extraData == null)
            {
                AppsLogger.Log("datacollection is null. ");
                return;
            }

            // The isDeepLink flag is reset and aulEventArgs replaced before parsing, so nothing
            // from an earlier request carries over. With zero extras, the fresh object stays all
            // null and no further action follows.
            var keys = extraData.GetKeys();
            AppsLogger.Log("key.num = " + extraData.Count());
            isDeepLink = false;
            int eventArgsCount = extraData.Count();
            aulEventArgs = new AulEventArgs();
            if (eventArgsCount > 0)
            {
                if(keys != null)
                {
                    foreach (string key in keys)
                    {
                        AppsLogger.Log("key: " + key);
                        if (key != null)
                        {
                            extraData.TryGet(key, out string value);
                            AppsLogger.Log("key = " + key + ",value = " + value);
                            // Keys are matched exactly, including case, for example
                            // "category_Type". Unknown keys are ignored. Sub_Menu and PayLoad both
                            // write SubMenu, so whichever is processed later wins.
                            switch (key)
                            {
                                case "Sub_Menu":
                                    aulEventArgs.SubMenu = value;
                                    break;
                                case "caller_id":
                                    aulEventArgs.CallId = value;
                                    break;
                                case "widget_id":
                                    aulEventArgs.AppId = value;
                                    break;
                                case "launcherType":
                                    aulEventArgs.LauncherType = value;
                                    break;
                                case "__K_RELOCATE_BELOW":
                                    aulEventArgs.RelocateBelow = value;
                                    break;
                                case "category_id":
                                    aulEventArgs.CategoryId = value;
                                    break;
                                case "category_Type":
                                    aulEventArgs.CategoryType = value;
                                    break;
                                // The value is a JSON string whose "values" object carries
                                // PreviewAppId. That object is serialised and parsed again before
                                // reading the id. An installed app is launched directly and no
                                // deep link is recorded. An app that is not installed becomes a
                                // detail deep link. For example, {"values":{"PreviewAppId":"X"}}
                                // with X absent gives SubMenu "detail" and AppId "X".
                                case "PayLoad": // deeplink case
                                    LitJson.JsonData root = LitJson.JsonMapper.ToObject(value);
                                    if(root == null)
                                    {
                                        break;
                                    }
                               
                                    if(root.ContainsKey("values") && root["values"] != null)
                                    {
                                        AppsLogger.Log("deeplinkData = " + root["values"].ToJson());
                                        LitJson.JsonData deeplinkData = LitJson.JsonMapper.ToObject(root["values"].ToJson());
                                        if (deeplinkData == null || !deeplinkData.ContainsKey("PreviewAppId") || deeplinkData["PreviewAppId"] == null)
                                        {
                                            break;
                                        }

                                        string CPappId = deeplinkData["PreviewAppId"].ToString();
                                        AppsLogger.Log("PreviewAppId = " + CPappId);
                                        AppDB appDB = new AppDB();
                                        AppLaunch launch = new AppLaunch();
                                        DownloadableApp appInfo = null;
                                        // GetDownloadableApp throwing is treated the same as a
                                        // null result, meaning the app is not installed.
                                        try
                                        {
                                            appInfo = appDB.GetDownloadableApp(CPappId);
                                        }
                                        catch(Exception)
                                        {
                                            appInfo = null;
                                            AppsLogger.Log("The app not installed, appid = " + CPappId);
                                        }
                                        AppsLogger.Log("appInfo = " + appInfo);
                                        if(appInfo != null)
                                        {
                                            AppsLogger.Log("Already installed, redirect to CP App and exit Apps");
                                            AppControl appControl = new AppControl()
                                            {
                                                ApplicationId = CPappId,
                                            };
                                            launch.SendLaunchRequest(appControl);
                                            // The store closes itself only when this request is
                                            // its first launch. An already running store stays
                                            // open behind the launched app.
                                            if (bFirstEnter)
                                            {
                                                EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP, null);
                                            }
                                            // Returning here skips SetCallerID and the deep-link
                                            // handling below.
                                            return;
                                        }
                                        else
                                        {
                                            AppsLogger.Log("Not installed case, will deeplink to Apps detail");
                                            aulEventArgs.SubMenu = "detail";
                                            aulEventArgs.AppId = CPappId;
                                            // The window is shown and activated now, so the detail
                                            // deep link that follows is visible.
                                            Window.Instance.Show();
                                            Window.Instance.Activate();
                                        }
                                    }
                                    break;
                                case "Command":
                                    aulEventArgs.Command = value;
                                    break;
                            }
                        }
                    }
                }
                AppsLogger.Log("after get keys, aulEventArgs :" + aulEventArgs + ",aulEventArgs.SubMenu :" + aulEventArgs.SubMenu);
                // The caller id is stored in CommonFunctions on every parse that reaches this
                // point, whatever the Sub_Menu.
                CommonFunctions.SetCallerID(callerID);
                // Eight Sub_Menu values are recognised, one per case in DeepLinkNavigate. On first
                // launch only isDeepLink is set, and IdleCallbackFunction performs the navigation.
                if (aulEventArgs != null &&
                    (aulEventArgs.SubMenu == "main" ||
                    aulEventArgs.SubMenu == "detail" ||
                    aulEventArgs.SubMenu == "setting" ||
                    aulEventArgs.SubMenu == "group" ||
                    aulEventArgs.SubMenu == "hotel" ||
                    aulEventArgs.SubMenu == "search" ||
                    aulEventArgs.SubMenu == "smartHubInfo" ||
                    aulEventArgs.SubMenu == "insufficient"))
                {
                    isDeepLink = true;
                    if (!bFirstEnter)
                    {
                        DeepLinkNavigate();
                    }
                }
                else if (aulEventArgs != null && aulEventArgs.SubMenu == null)
                {
                    if(!bFirstEnter)
                    {
                        AppsLogger.Log("Appstore re-open case!");
                        if(AppController.IsTerminate)
                        {
                            AppController.IsTerminate = false;
                            EventMediator.Trigger(CommonDefines.EVENT_MAIN_SET_FOCUS, null);
                        }
                        Window.Instance.Show();
                        Window.Instance.Activate();
                        AppsLogger.Log("SAFFocusMgr.GetInstance().DeactiveFocusedView = " + SAFFocusMgr.GetInstance().DeactiveFocusedView);
                        AppsLogger.Log("bAppPauseStatus = " + bAppPauseStatus);
                        if (DeviceInfo.Instance.Countrycode == "BR" && bAppPauseStatus && BrazilLockController.Instance.bNeedShowBrazilLockView())
                        {
                            AppsLogger.Log("Enter LockView");
                            BrazilLockController.Instance.NavigateBrazilLockView("main", "");
                        }
                    }
                    // Quitting from the flip menu bar arrives as a launch with Command "Terminate"
                    // and closes the store.
                    if(CommonStatusFunction.IsFlipProduct() && aulEventArgs.Command == "Terminate")
                    {
                        AppsLogger.Log("Terminate : Quit from menu bar on FLIP.");
                        EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP);
                    }
                }
            }
            HWCLog.LogCheck("ON_APP_CONTROL_RECEIVED_END");
        }
        /// <summary>
        /// Hides the store without ending the process. IsTerminate is set so later launches and
        /// deep links know to show the window again, and cached focus is cleared so the store
        /// reopens without stale focus.
        /// </summary>
        private static void OnHideToBackground(object obj)
        {
            AppsLogger.Log("");
            AppController.IsTerminate = true;

            AppsLogger.Log("when hide to background,  clear all the saved foucs!");
            StoreFocusController.ClearCacheFocus();
            Window.Instance.Hide();
        }
        /// <summary>
        /// Hides the window first, then lets AppController clean up before Exit ends the
        /// application main loop. Nothing beyond the hide happens when MyProgram is null.
        /// </summary>
        private static void OnExit(object obj)
        {
            HWCLog.LogCheck("ON_EXIT_START");
            AppsLogger.Log("");
            AppController.IsTerminate = true;
            Window.Instance.Hide();
            if(MyProgram != null)
            {
                AppController.OnExit();
                MyProgram.Exit();
                AppsLogger.Log("myProgram.Exit");
            }
            HWCLog.LogCheck("ON_EXIT_END");
        }

        /// <summary>
        /// Reactivates AppController and restarts KPI page timing whenever the window gains focus.
        /// </summary>
        public override void OnWindowFocusIn()
        {
            AppsLogger.Log("OnWindowFocusIn.");
            AppController.OnActive();
            AppsKPILogger.EnterPageTemp();
        }

        /// <summary>
        /// A focus loss while still visible only pauses KPI page timing. When the store has been
        /// hidden (IsTerminate), the saved focus and the deactivated focused view are cleared
        /// instead.
        /// </summary>
        public override void OnWindowFocusOut()
        {
            AppsLogger.Log("OnWindowFocusOut.");
            AppController.OnDeactive();

            if (AppController.IsTerminate == false)
            {
                AppsKPILogger.LeavePageTemp();
            }

            if (AppController.IsTerminate == true)
            {
                AppsLogger.Log("hide apps to background,  ClearCacheFocus .");
                StoreFocusController.ClearCacheFocus();
                SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            }
        }
        /// <summary>
        /// Handler for voice deep links. It ignores anything that is not an AulEventArgs. It clears
        /// the caller id held by CommonFunctions, while the callerID field keeps the last launch
        /// caller. Unlike OnAppControlReceived, it sets isDeepLink without checking SubMenu.
        /// </summary>
        public void OnActionDeeplink(object obj)
        {
            AppsLogger.Log("OnActionDeeplink");
            AulEventArgs deeplinkData = obj as AulEventArgs;
            if (deeplinkData != null)
            {
                CommonFunctions.SetCallerID("");
                aulEventArgs = deeplinkData;
                isDeepLink = true;
                if (!bFirstEnter)
                {
                    DeepLinkNavigate();
                }
            }
        }
        /// <summary>
        /// Navigates to the target named by aulEventArgs.SubMenu, which must already be set. It
        /// first makes a hidden store visible, closes any popup, resets hotel mode, ensures setup
        /// has run and announces deep-link mode. navigateViewInfo describes the target, and
        /// currentViewInfo records the view being left (its app or category id and focus) so that
        /// view can be restored.
        /// </summary>
        private void DeepLinkNavigate()
        {
            if (AppController.IsTerminate)
            {
                AppsLogger.Log("Appstore was hiden, show first");
                EventMediator.Trigger(CommonDefines.EVENT_MAIN_SET_FOCUS, null);
                Window.Instance.Show();
                Window.Instance.Activate();

                AppController.IsTerminate = false;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                AppsTTSWrapper.GetInstance().Init();
            }

            // Hotel mode is cleared on every deep link, and only the "hotel" case turns it on
            // again.
            DeviceInfo.Instance.IsHotelMode = false;
            if (PopupController.IsPopupShow())
            {
                AppsLogger.Log("DeepLink case,  hide the popup first.");
                PopupController.HideView();
            }

            AppsLogger.Log("Check Bixby register");
            //check bixby is regist most top
            EventMediator.Trigger(CommonDefines.EVENT_SETUP_AFTER_SHOW_MAINVIEW, null);
            AppsLogger.Log("bAppPauseStatus = " + bAppPauseStatus);

            EventMediator.Trigger(CommonDefines.EVENT_ENTER_DEEPLINK_MODE, null);

            var viewInfo = new ViewInfo();
            var appViewInfo = new AppsViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();

            AppsLogger.Log($"aulEventArgs: SubMenu = {aulEventArgs.SubMenu}, AppId = {aulEventArgs.AppId}, Type = {aulEventArgs?.CategoryType}");
            string subMenu = aulEventArgs.SubMenu;
            // A null or unrecognised SubMenu matches no case, so no navigation happens.
            switch (subMenu)
            {
                // Opens MainView, passing CategoryId as the item to focus, and also stores it on
                // AppController. If MainView is already showing, it does not navigate again: it
                // reactivates a deactivated app state and raises the default-focus event with the
                // same info.
                case "main":
                    viewInfo.navigateViewInfo.ViewID = null;
                    appViewInfo.AppID = aulEventArgs.CategoryId;
                    viewInfo.navigateViewInfo.Parameter = appViewInfo;
                    AppController.DeeplinkToMainPublicTVList = aulEventArgs.CategoryId;

                    if (!bFirstEnter)
                    {
                        var currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                        if (currentView != null && currentView.ViewName == "DetailView" &&
                        currentView is DetailView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            info.AppID = (currentView as DetailView).AppId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.focusWidgetID = "deeplink";
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                        else if (currentView != null && currentView.ViewName == "MainView")
                        {
                            AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                            AppsLogger.Log("move focus to PUBLICTV list");
                            if(AppController.AppState.DEACTIVE == AppController.GetAppState())
                            {
                                AppsLogger.Log("AppState is Deactive, set Active first.");
                                RecommendedAppsCollection.Instance.CheckEdenLauncherVariation(null);
                                AppController.SetAppState(AppController.AppState.ACTIVE);
                                StoreFocusController.IsActive = true;
                            }
                            EventMediator.Trigger(CommonDefines.EVENT_MAIN_SET_DEFAULT_FOCUS, appViewInfo);
                            break;
                        }
                        else if (currentView != null && currentView.ViewName == "MainGroupView" &&
                                currentView is MainGroupView)
                        {
                            AppsViewInfo svinfo = new AppsViewInfo();
                            MainGroupView currentSubView = currentView as MainGroupView;
                            svinfo.AppID = currentSubView?.CategoryId;
                            svinfo.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current group category: " + svinfo.AppID);

                            viewInfo.currentViewInfo.Parameter = svinfo;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

                        }
                    }
                    Router.GetInstance().Navigate("MainView", viewInfo);
                    break;
                // Opens DetailView for AppId. The Brazil age-lock flag is set unless the caller is
                // the home media app. If the same app's detail page is already open, it returns
                // without navigating. For example, current "A" with requested "A" returns, while
                // requested "B" navigates and records "A" as the view to return to.
                case "detail":
                    viewInfo.navigateViewInfo.ViewID = "DetailView";
                    appViewInfo.AppID = aulEventArgs.AppId;
                    viewInfo.navigateViewInfo.Parameter = appViewInfo;

                    if (BrazilLockController.Instance.IsAgeLockSupport() && callerID != "com.quavilor.tv.home.media")
                    {
                        BrazilLockController.Instance.BR_DeepLink_Detail = true;
                    }

                    if (!bFirstEnter)
                    {
                        var currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                        if (currentView != null && currentView.ViewName == "DetailView" &&
                        currentView is DetailView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            info.AppID = (currentView as DetailView).AppId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current detail view appId : " + info.AppID);
                            if (info.AppID == aulEventArgs.AppId)
                            {
                                return;
                            }
                            else
                            {
                                viewInfo.currentViewInfo.Parameter = info;
                                viewInfo.currentViewInfo.focusWidgetID = "deeplink";
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }

                        }
                        else if (currentView != null && currentView.ViewName == "MainView")
                        {
                            AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                            AppsViewInfo info = new AppsViewInfo();
                            // Nothing may be focused, for example after hiding cleared the focus,
                            // so the cached focus is used as the return target instead.
                            FluxView currentFocusView = StoreFocusController.GetFocus();
                            if (currentFocusView == null)
                            {
                                currentFocusView = StoreFocusController.GetCacheFocus();
                            }
                            info.FocusWidget = currentFocusView;

                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = currentFocusView;
                        }
                        else if (currentView != null && currentView.ViewName == "MainGroupView" &&
                        currentView is MainGroupView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            MainGroupView currentSubView = currentView as MainGroupView;
                            info.AppID = currentSubView?.CategoryId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current group category: " + info.AppID);

                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                    }
                        
                    Router.GetInstance().Navigate("DetailView", viewInfo);
                    break;
                // Opens SettingView. On first launch the current focus is still recorded. The
                // parental-lock event fires before navigation, and SetupForSettingPage runs after
                // it.
                case "setting":
                    viewInfo.navigateViewInfo.ViewID = "SettingView";
                    appViewInfo.AppID = aulEventArgs.AppId;
                    viewInfo.navigateViewInfo.Parameter = appViewInfo;
                    if (!bFirstEnter)
                    {
                        var currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                        if (currentView != null && currentView.ViewName == "DetailView" &&
                        currentView is DetailView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            info.AppID = (currentView as DetailView).AppId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("Same current detail view appId : " + info.AppID);
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.focusWidgetID = "deeplink";
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                        else if (currentView != null && currentView.ViewName == "MainView")
                        {
                            AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                            AppsViewInfo info = new AppsViewInfo();
                            info.FocusWidget = StoreFocusController.GetFocus();
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                        else if (currentView != null && currentView.ViewName == "MainGroupView" &&
                        currentView is MainGroupView)
                        {
                            AppsViewInfo infor = new AppsViewInfo();
                            MainGroupView currentSubView = currentView as MainGroupView;
                            infor.AppID = currentSubView?.CategoryId;
                            infor.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current group category: " + infor.AppID);
                            viewInfo.currentViewInfo.Parameter = infor;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                    }
                    else
                    {
                        var info = new AppsViewInfo();
                        info.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.currentViewInfo.Parameter = info;
                        viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    }

                    EventMediator.Trigger(CommonDefines.EVENT_DEEPLINK_MENU_PARENTALOCK);
                    Router.GetInstance().Navigate("SettingView", viewInfo);

                    SetupForSettingPage();
                    break;
                // Opens the category group view, passing CategoryId as AppID together with
                // CategoryType.
                case "group":
                    {
                        AppsLogger.Log("categoryId: " + aulEventArgs.CategoryId + ", categoryType" + aulEventArgs.CategoryType);
                        viewInfo.navigateViewInfo.ViewID = "MainGroupView";
                        appViewInfo.AppID = aulEventArgs.CategoryId;
                        appViewInfo.CategoryType = aulEventArgs.CategoryType;

                        var info = new AppsViewInfo();
                        info.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.currentViewInfo.Parameter = info;
                        viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.navigateViewInfo.Parameter = appViewInfo;
                        Router.GetInstance().Navigate("MainGroupView", viewInfo);
                    }
                    break;
                // Only hotel admin models may use this link. Any other model closes the store; an
                // admin model opens MainView in hotel mode.
                case "hotel":
                    if(!CommonStatusFunction.IsHotelAdminModel())
                    {
                        AppsLogger.Log("Sorry, Hotel guest model is not support.");
                        EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP);
                        return;
                    }
                    AppsLogger.Log("This is Hotel admin model");
                    DeviceInfo.Instance.IsHotelMode = true;
                    Router.GetInstance().Navigate("MainView", viewInfo);
                    break;
                // Opens the SmartHub information view and records the current focus for return.
                case "smartHubInfo":
                    {
                        var info = new AppsViewInfo();
                        info.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.currentViewInfo.Parameter = info;
                        viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.navigateViewInfo.ViewID = "SmartHubView";
                        Router.GetInstance().Navigate("SmartHubView", viewInfo);
                    }
                    break;
                // Opens the search view, passing Keyword as the AppID parameter.
                case "search":
                    {
                        viewInfo.navigateViewInfo.ViewID = "SearchAllView";
                        appViewInfo.AppID = aulEventArgs.Keyword;

                        var info = new AppsViewInfo();
                        info.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.currentViewInfo.Parameter = info;
                        viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.navigateViewInfo.Parameter = appViewInfo;
                        Router.GetInstance().Navigate("SearchAllView", viewInfo);
                    }
                    break;
                // Shows the insufficient-storage popup for AppId, with the title and size taken
                // from the server app info, and does not navigate. Nothing is shown when no app
                // info is returned. The temporary focus holder is disposed once ShowPopup returns.
                case "insufficient":
                    {
                        LitJson.JsonData appInfo = WasWrapper.GetAppInfo(aulEventArgs.AppId);
                        if (appInfo != null)
                        {
                            LitJson.JsonData popupData = new LitJson.JsonData();
                            popupData["msgBoxType"] = 34;
                            popupData["appID"] = aulEventArgs.AppId;
                            popupData["appTitle"] = appInfo["app_title"];
                            popupData["size"] = appInfo["app_size"];
                            FluxViewEx cFocusView = new FluxViewEx();
                            cFocusView.FocusWidget = StoreFocusController.GetCacheFocus();
                            if (AppController.IsTerminate)
                            {
                                PopupController.ShowPopup(CommonDefines.PopupType.POPUP_INSUFFICIENT,
                                    cFocusView, popupData);
                            }
                            else
                            {
                                PopupController.ShowPopup(CommonDefines.PopupType.POPUP_INSUFFICIENT,
                                    null, popupData);
                            }
                            cFocusView.Dispose();
                        }
                    }
                    break;
            }
            AppsLogger.Log("DeepLinkNavigate end.");
        }
    }
}
