/*
 * Hosts the QuickLaunch TV application: it wires platform lifecycle callbacks to a set of
 * singleton managers and the main UI. OnCreate only pre-initializes the singletons, starts async
 * data loading and builds the UI. The full Initialize pass runs on an app control or on resume.
 * OnPause and OnTerminate undo it through Terminate. QuickLaunchContext.IsInitialized is the
 * shared flag that lets these paths run repeatedly without double work, and extra data on each app
 * control can divert a launch into a hide, toast, KPI or gadget-unload action instead.
 * ViewConstants supplies the layout sizes used by the views.
 */
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using System;
using QuickLaunch.Config;
using QuickLaunch.TextResource;
using QuickLaunch.LifeCycle;
using QuickLaunch.Gadget;
using System.Globalization;
using System.IO;
using Tizen.TV.Application.Utility;
using QuickLaunch.Source;
using QuickLaunch.System.AppLaunch;
using QuickLaunch.System.AutoRotation;
using MainFactory = QuickLaunch.Main.MainFactory;
using static QuickLaunch.Main.MainFactory;
using QuickLaunch.Common.System.Power;
using QuickLaunch.Accessibility;
using QuickLaunch.TTS;
using QuickLaunch.Apps.Model;
using QuickLaunch.System;
using QuickLaunch.Common.System.Key;
using Tizen.TV.System;
using QuickLaunch.Action.Pause;
using QuickLaunch.Kpi;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Common.System.USB;
using QuickLaunch.Common;
using QuickLaunch.Data.ActionMap;
using QuickLaunch.Data.AIHint;

namespace QuickLaunch
{
    internal class Program : FluxApplication
    {
        /// <summary>
        /// Holds the whole manifest line containing "infolink", not just its value. It stays empty
        /// until AppInfoLog finds one, so the manifest is re-read on each call until then.
        /// </summary>
        private string Infolink = string.Empty;
        private string BuildId= string.Empty;
        /// <summary>
        /// The caller of the latest app control, kept so OnResume can tell whether the resume was
        /// caused by the alert system popup.
        /// </summary>
        private string callerApp;
        public const string VCONF_REMOCON_KEY_EVENT_INFO = "memory/window_system/key_event_info";
        public const string VCONF_MENU_LANGUAGE = "db/menu_widget/language";
        public const string KEY_CODE_MORE = "148";

        public Program() : base(Tizen.NUI.NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            // OnCreate deliberately stops short of Initialize. Managers are created and the UI is
            // built, but nothing is shown until OnAppControlReceived or OnResume calls Initialize.
            Log.E("OnCreate ++");
            Log.E(Application.Current.ApplicationInfo.ApplicationId ?? "");
            AppInfoLog();
            // AppInfoLog runs before base.OnCreate, so the version and build lines are logged even
            // if framework setup fails afterwards.
            base.OnCreate();
            IsAllScalable = true;

            // Registers the FLUX components before PreInitialize and CreateUI, which build views
            // that depend on them.
            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();

            // Do Pre-Initialize operations for the optimized QuickLaunch
            PreInitialize();
            PreInitializeAsync();
            PreInitializeGadget(true);
            CreateUI();
            Log.E("OnCreate --");
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.E("OnAppControlReceived ++");
            Log.E(Application.Current.ApplicationInfo.ApplicationId ?? "");

            base.OnAppControlReceived(e);
            Log.E("OnAppControlReceived " + e.ReceivedAppControl.CallerApplicationId);
            // Stored before the extra-data loop so the caller checks below and a later OnResume
            // see the same caller.
            callerApp = e.ReceivedAppControl.CallerApplicationId;
            AppInfoLog();
            AppControl.ExtraDataCollection extraDataCollection = e.ReceivedAppControl.ExtraData;
            // Keys are handled in collection order, and the first one matching a terminal case
            // returns at once, so later keys and Initialize are skipped. Only launch_focus_app
            // falls through and lets the normal launch continue.
            foreach (string key in extraDataCollection.GetKeys())
            {
                extraDataCollection.TryGet(key, out string value);
                Log.E("key : " + key + ", value : " + value);

                if (IsNudgePopupButtonClicked(callerApp, key, value))
                {
                    Singleton<QuickLaunch.Gadget.GadgetManager>.GetInstance().SendSTNudgeEvent();
                    return;
                }
                if (IsQLPreloading(key, value))
                {
                    // A preload request keeps the app hidden, so the process is warm but
                    // QuickLaunch never appears.
                    Singleton<QuickLaunch.LifeCycle.LifeCycleManager>.GetInstance().HideApp(ExitReason.Preloading, true);
                    return;
                }
                if (IsQLBixbyResult(key, value))
                {
                    Singleton<QuickLaunch.Kpi.KPIDataLogger>.GetInstance().BixbyData(value);
                    Singleton<QuickLaunch.LifeCycle.LifeCycleManager>.GetInstance().HideApp(ExitReason.BixbyResult, true);
                    return;
                }
                if (IsSTResult(callerApp, key, value))
                {
                    // A SmartThings result can arrive after QuickLaunch has been terminated. The
                    // toast is shown only while the context is still initialized and is dropped
                    // otherwise.
                    if(Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().IsInitialized)
                    {
                        Singleton<QuickLaunch.Action.ToastPopup.ToastPopupController>.GetInstance().ShowQuickLaunchToast(value);
                    }
                    else
                    {
                        Log.E(value + " is late. So don't show it.");
                    }
                    return;
                }
                if (IsLaunchFocusAppExist(key, value))
                {
                    // Sets the item to return focus to on this launch. Terminate resets it to
                    // None, so it only affects the current session.
                    Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().ReturnAppsItem = GetAppsItemName(value);
                }
                else if (IsGadgetUnload(key, value))
                {
                    // Returns even when the value was empty, so a gadget_unload request never
                    // triggers Initialize.
                    return;
                }
            } 
            // False marks this as a launch-time gadget pre-initialize rather than the one done in
            // OnCreate, and it must happen before Initialize brings the gadgets up.
            PreInitializeGadget(false);
            Initialize();
            Log.E("OnAppControlReceived --");
        }

        private void AppInfoLog()
        {
            try
            {
                // The manifest is parsed at most until Infolink is set. Later calls only log the
                // cached lines.
                if(string.IsNullOrEmpty(Infolink))
                {
                    string line = string.Empty;
                    string manifest = Application.Current.DirectoryInfo.Resource;
                    // Removes the "res/" segment from the resource directory to reach the
                    // application root, where tizen-manifest.xml lives.
                    manifest = manifest.Replace("res/", "") + "tizen-manifest.xml";
                    Log.E("read : " + manifest);
                    using (StreamReader reader = new StreamReader(manifest))
                    {
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.Contains("infolink"))
                            {
                                Infolink = line;
                            } else if (line.Contains("build-info"))
                            {
                                BuildId = line;
                                // The scan stops at build-info, so an infolink line appearing
                                // after it would not be found.
                                break;
                            }
                        }
                    }
                }
            } 
            catch (Exception ex)
            {
                // A missing or unreadable manifest only costs the log lines, and the lifecycle
                // callbacks continue.
                Log.E(ex.Message);
            }
            Log.E("Version:" + Application.Current.Version + ", infolink:" + Infolink);
            Log.E("build-info:" + BuildId);
        }

        private bool IsLaunchFocusAppExist(string key, string value)
        {
            return key == "launch_focus_app";
        }

        private AppsItemName GetAppsItemName(string value)
        {
            try
            {
                // Parsing is case-sensitive and also accepts a numeric string. A null, empty or
                // unknown name throws, and the catch maps it to AppsItemName.None.
                AppsItemName id = (AppsItemName)Enum.Parse(typeof(AppsItemName), value);
                Log.E($"{id}");
                return id;
            }
            catch (Exception ex)
            {
                Log.E(ex.Message);
                return AppsItemName.None;
            }
        }

        private bool IsNudgePopupButtonClicked(string callerApp, string key, string value)
        {
            // Only the button at index "0" of the alert system popup counts as the nudge action.
            // Any other button value falls through to the normal launch.
            bool ret = callerApp == "org.tizen.alert-syspopup" && key == "button" && value == "0";
            Log.E($"IsNudgePopupButtonClicked : {ret}");
            return ret;
        }

        private bool IsQLPreloading(string key, string value)
        {
            bool ret = key == "launch_type" && value == "preload";
            Log.E($"IsQLPreloading : {ret}");
            return ret;
        }

        private bool IsQLBixbyResult(string key, string value)
        {
            // Only the key is checked. The value is the Bixby payload, which the caller forwards
            // to the KPI logger before hiding the app.
            bool ret = key == "bixbyresult";
            Log.E($"ISQLBixbyResult : {ret}");
            return ret;
        }

        private bool IsSTResult(string appId, string key, string value)
        {

            // Both the caller and the key must match, so a ResultText key from any other app is
            // ignored and the launch continues.
            bool ret = appId == AppLaunchConstants.SmartThingsClientServiceAppID && key == "ResultText";
            Log.E($"IsSTResult : {ret}, key : {key}, value : {value}");
            return ret;
        }

        private bool IsGadgetUnload(string key, string value)
        {
            // Has a side effect despite its name: a non-empty value is passed to
            // GadgetManager.Unload before true is returned.
            if(key == "gadget_unload")
            {
                if(!string.IsNullOrEmpty(value))
                {
                    Singleton<QuickLaunch.Gadget.GadgetManager>.GetInstance().Unload(value);
                }
                return true;
            }
            return false;
        }

        protected override void OnPause()
        {
            Log.E("OnPause");
            // Pausing fully terminates the managers. The next OnResume rebuilds them through
            // Initialize.
            Terminate();
        }

        protected override void OnTerminate()
        {
            Log.E("OnTerminate");
            // Terminate runs before DestroyUI because it still calls MainManager to hide views and
            // reset the layout.
            Terminate();
            DestroyUI();

            Singleton<KPIDataLogger>.GetInstance().OnTerminate();
            base.OnTerminate();
        }

        /// <summary>
        /// Subscribed to LifeCycleManager.OnTerminated in Initialize and removed in Terminate, so
        /// the lifecycle manager can request a terminate while QuickLaunch is running.
        /// </summary>
        private void OnTerminated()
        {
            Log.E("");
            Terminate();
        }

        protected override void OnResume()
        {
            Log.E("OnResume " + callerApp);

            // A resume caused by the alert popup that launched the app last only hides the root
            // view. It returns before Initialize and before base.OnResume.
            if(callerApp == AppLaunchConstants.AlertSysPopupAppID)
            {
                MainManager.HideRootView();
                return;
            }
            else
            {
                Initialize();
            }
            base.OnResume();
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);

            Log.E("OnLocaleChanged " + e.Locale);
            try
            {
                // Converts the Tizen locale string into a .NET culture name for the text
                // resources.
                TextResource.TextResource.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale));
            }
            catch
            {
                Log.E("Failed to change Culture");
                // Any failure, including an unknown culture name, falls back to English so the
                // resources still have a usable culture.
                TextResource.TextResource.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale("en-US"));
            }
            // The app exits after every locale change instead of relaying out, so the next launch
            // builds its views with the new culture.
            Application.Current.Exit();
        }

        //////////////////////////// Initialize & Terminate ////////////////////////////
        //  |     onCreate    -->    onPause   -->    onResume    -->    onDestroy
        // Pre-     Initialize    Terminate     Initialize    Terminate
        //

        private void PreInitialize()
        {
            Log.E("PreInitialize ++");
            // Create singleton objects & Pre-Initialize
            EnvironmentConfig.PreInitialize();
            SupportConfig.PreInitialize();
            // Only constructs each singleton. Their Initialize calls are deferred to Initialize so
            // a hidden or preloaded process does little work.
            Singleton<QuickLaunchContext>.GetInstance();
            Singleton<LifeCycleManager>.GetInstance();
            Singleton<QLModeController>.GetInstance();
            Singleton<PowerManager>.GetInstance();
            Singleton<QuickLaunch.Gadget.GadgetManager>.GetInstance();
            Singleton<QuickLaunch.Common.Voice>.GetInstance();
            Singleton<KPIDataLogger>.GetInstance();
            Singleton<SourceCheckManager>.GetInstance();
            Singleton<AutoRotationController>.GetInstance();
            Singleton<TTSManager>.GetInstance();
            Singleton<AccessibilityManager>.GetInstance();
            Singleton<KeyMonitor>.GetInstance();
            Singleton<USBManager>.GetInstance();
            Singleton<PauseHandler>.GetInstance();
            Log.E("PreInitialize --");
        }

        private void PreInitializeAsync()
        {
            Log.E("PreInitializeAsync ++");
            // Starts loading the action map without waiting, so OnCreate is not blocked by it.
            Singleton<ActionMapRepository>.GetInstance().InitializeAsync();
            Log.E("PreInitializeAsync --");
        }

        private void PreInitializeGadget(bool bOnCreate)
        {
            Log.E($"PreInitializeGadget ++ bOnCreate: {bOnCreate}");
            Singleton<QuickLaunch.Gadget.GadgetManager>.GetInstance().PreInitialize(bOnCreate);
            Log.E("PreInitializeGadget --");
        }

        private void Initialize()
        {
            Log.E("Initialize");
            // Initialize the single objects which have been pre-initialized
            if (Singleton<QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("Already initialized. So no need to initialize");
                return;
            }

            // The context is initialized first, which presumably sets the flag that the guards in
            // Initialize, Terminate and CreateUI read.
            Singleton<QuickLaunchContext>.GetInstance().Initialize();
            Singleton<LifeCycleManager>.GetInstance().OnTerminated += OnTerminated;
            Singleton<QLModeController>.GetInstance().Initialize();
            Singleton<QuickLaunch.Gadget.GadgetManager>.GetInstance().Initialize();
            Singleton<QuickLaunch.Common.Voice>.GetInstance().Initialize();
            Singleton<KPIDataLogger>.GetInstance().Initialize();
            Singleton<SourceCheckManager>.GetInstance().Initialize();
            Singleton<AutoRotationController>.GetInstance().Initialize();
            Singleton<TTSManager>.GetInstance().Initialize();
            Singleton<AccessibilityManager>.GetInstance().Initialize();
            MainManager.Initialize();
            // The root view is shown before LifeCycleManager.ShowApp, so content is ready when the
            // app is brought forward.
            MainManager.ShowRootView();
            Singleton<LifeCycleManager>.GetInstance().ShowApp();
            Singleton<PowerManager>.GetInstance().Initilaize();
            Singleton<KeyMonitor>.GetInstance().Initialize();
            Singleton<USBManager>.GetInstance().Initialize();
            Singleton<PauseHandler>.GetInstance().Initialize();
            
            // Sends a show=1 launch event with the current Bixby and terms-agreement state.
            // Terminate sends the matching show=0.
            SendKPIAppLaunch(1);
        }

        private void Terminate()
        {
            Log.E("Terminate");
            // Mirrors the Initialize guard, so repeated pause and terminate callbacks tear down
            // only once.
            if (!Singleton<QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("It's not initialized. So no need to terminate");
                return;
            }

            // Terminate the single objects which have been initialized
            Singleton<QuickLaunchContext>.GetInstance().Terminate();
            Singleton<PauseHandler>.GetInstance().Terminate();
            // Detaching here stops a lifecycle terminate event from re-entering Terminate while
            // teardown is in progress.
            Singleton<LifeCycleManager>.GetInstance().OnTerminated -= OnTerminated;
            Singleton<USBManager>.GetInstance().Terminate();
            // The app is hidden before MainManager and the managers below are torn down.
            Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.Terminate, true);
            MainManager.Terminate();
            Singleton<ToastPopupController>.GetInstance().Terminate();
            Singleton<AccessibilityManager>.GetInstance().Terminate();
            Singleton<TTSManager>.GetInstance().Terminate();
            Singleton<AutoRotationController>.GetInstance().Terminate();
            Singleton<SourceCheckManager>.GetInstance().Terminate();
            Singleton<KeyMonitor>.GetInstance().Terminate();
            Singleton<AIHintRepository>.GetInstance().Terminate();
            Singleton<QuickLaunch.Gadget.GadgetManager>.GetInstance().Terminate();
            Singleton<PowerManager>.GetInstance().Terminate();
            Singleton<QLModeController>.GetInstance().Terminate();
            // The show=0 event is sent before KPIDataLogger.Terminate, while the logger can still
            // send it.
            SendKPIAppLaunch(0);
            Singleton<KPIDataLogger>.GetInstance().Terminate();

            // Reset data
            Singleton<QuickLaunchContext>.GetInstance().ReturnAppsItem = AppsItemName.None;

            // Restores the apps list and the default bottom padding, so the next Initialize starts
            // from the standard layout.
            MainManager.ShowAppsList();
            MainManager.UpdateMainContainerLayout(ViewConstants.PaddingBottom);
        }

        private static void Main(string[] args)
        {
            // Initialized before the Program instance exists, ahead of any lifecycle callback.
            FSEventManager.Initialize();

            var program = new Program();
            program.Run(args);
        }

        private void CreateUI()
        {
            // The UI is built once per process. A context that is already initialized means the
            // views exist.
            if (Singleton<QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("Already initialized. So no need to create UI");
                return;
            }
            Log.E("CreateUI ++");
            // The culture is set before the factory builds the views, so their text is created in
            // the menu language.
            SetCultureInfo();
            Singleton<MainFactory>.GetInstance().Create();
            Log.E("CreateUI --");
        }

        private void DestroyUI()
        {
            Log.E("DestroyUI");
            MainManager.Destroy();
        }

        private bool IsRemoconTriggered()
        {
            string data = null;
            try
            {
                // The result is a substring match, so any stored key info containing "148" counts,
                // including longer codes that merely contain those digits.
                data = Vconf.GetString(VCONF_REMOCON_KEY_EVENT_INFO);
                if (data != null)
                {
                    Log.I("VCONF_KEYCODE : " + data);
                    return data.Contains(KEY_CODE_MORE);
                }
            }catch (Exception e)
            {
                Log.E("Get Key Code Exception: " + e.ToString());
            }
            return false;
        }

        private void SetCultureInfo()
        {
            string data = null;
            try
            {
                // A null or unreadable language setting leaves the resource culture unchanged.
                // Errors are logged but not rethrown.
                data = Vconf.GetString(VCONF_MENU_LANGUAGE);
                if (data != null)
                {
                    Log.E("VCONF_MENU_LANGUAGE: " + data);
                    TextResource.TextResource.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(data));
                }
            }
            catch (Exception e)
            {
                Log.E("SetCultureInfo Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// The value of on becomes the "show" field of the EV001 event: 1 from Initialize, 0 from
        /// Terminate. The three fields are set before SendKPIAsync so they go out together.
        /// </summary>
        private void SendKPIAppLaunch(int on)
        {
            Singleton<KPIDataLogger>.GetInstance().SetData(Data.KPI.KPIDataConstants.KPIDataCategory.EV001, "show", on);
            Singleton<KPIDataLogger>.GetInstance().SetData(Data.KPI.KPIDataConstants.KPIDataCategory.EV001, "bixby_ready", Singleton<QuickLaunch.Common.Voice>.GetInstance().IsBixbyReady ? 1 : 0);
            Singleton<KPIDataLogger>.GetInstance().SetData(Data.KPI.KPIDataConstants.KPIDataCategory.EV001, "tnc", EnvironmentConfig.IsTnCAgreed() ? 1 : 0);
            Singleton<KPIDataLogger>.GetInstance().SendKPIAsync(Data.KPI.KPIDataConstants.KPIDataCategory.EV001);
        }
    }

    /// <summary>
    /// Layout sizes shared by the views. They are mutable static fields rather than constants, so
    /// derived values are computed once, from the initial values, when the type initializes.
    /// </summary>
    internal static class ViewConstants
    {
        public static int ItemSize = 8;
        public static int VoiceItemSize = 7;
        public static int SuggestionItemWidth = 4;
        public static int SuggestionItemHeight = 5;

        public static int PaddingLeft = 10;
        public static int PaddingBottom = 4;

        /// <summary>
        /// Static fields initialize in declaration order, so these sums see the values above. With
        /// ItemSize 8, AIHintListHeight is 10 and AppsListHeight is 12.
        /// </summary>
        public static int AIHintListHeight = ItemSize + 2;
        public static int AppsListHeight = ItemSize + 4;
        public static int ListHeight = ItemSize;
        public static int AIHintListGap = 2;
        public static int AIHintItemHeight = 10;
        public static int GuideMessgeLayoutHeight = 7;

        /// <summary>
        /// With AIHintListHeight 10 and GuideMessgeLayoutHeight 7, this gives 10 * 2 + 7 = 27.
        /// </summary>
        public static int EntireHeight = (AIHintListHeight) * 2 + GuideMessgeLayoutHeight;
        /// <summary>
        /// With PaddingBottom 4, this gives 135 - 4 = 131. Changing PaddingBottom later does not
        /// update it.
        /// </summary>
        public static int MainLayoutHeight = 135 - PaddingBottom;
        public static int QuickLaunchToastPaddingBottom = 14;

        /// <summary>
        /// Upper bounds for the AI hint list and its items, with separate limits for landscape and
        /// portrait. AIHintItemMin is the shared lower bound.
        /// </summary>
        public static int AIHintListLandscapeMax = 140;
        public static int AIHintListPortaitMax = 122;
        public static int AIHintItemLandscapeMax = 45;
        public static int AIHintItemPortraitMax = 39;
        public static int AIHintItemMin = 14;
 
        public static uint PeriodAnimation = 16;
        public static int AnimationPostionXMove = 5;
    }
}
