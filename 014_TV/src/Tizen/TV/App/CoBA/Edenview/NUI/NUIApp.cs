/*
 * Runs the home screen's NUI application. The constructor and Main warm up services, settings and
 * fonts before the window manager is ready. OnCreate then wires the window, key registration,
 * power listener, IPC stub and show controller. Lifecycle callbacks share a set of flags
 * (needResume, onResumeFromCreate, hideBySelf, powerOnByChannelKey, isStandByMode) that decide
 * whether OnResume runs the full _OnResume body or skips it because create or a standby wake-up
 * already did that work. App controls supply an entry point that drives the recent-app and
 * show-state decisions, Show and Hide toggle visibility and the launcher showing-state config
 * value, and a background polling task plays the booting sound once the window is full screen and
 * audio is ready.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CNMedia;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.Application;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.DeviceTracker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System.Config;
using CsResource = csfs.ResourceCSFS.Resource;
using static csfs.ResourceCSFS.Resource;
using Newtonsoft.Json;
using Boost = BoostingControl;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Manager;

namespace Tizen.Tv.App.CoBA.Edenview.NUI {
    /// <summary>
    /// OnPowerChange serves the power listener and Received serves the IPC receiver; OnCreate
    /// registers both and OnTerminate removes both.
    /// </summary>
    public class NUIApp : FluxApplication, FSPowerManager.IListener, IReceived {
        /// <summary>
        /// Created in OnCreate. The power-manager task copies its Hide and SetAutoHideEnabled into
        /// GUIDef.SelfHide and GUIDef.AutoHide, so it must exist before that task runs.
        /// </summary>
        private WindowHider windowHider;
        /// <summary>
        /// Starts true, is cleared by Show and set by Hide. _OnPause and SetWindowVisible(false)
        /// call Hide only while this is false and otherwise just write the hidden showing state, so
        /// Hide's side effects run once per show.
        /// </summary>
        public bool Hidden { get; private set; } = true;
        /// <summary>
        /// Set when the TV wakes from standby for a channel-key reason. The next OnResume consumes
        /// it and returns early, and every app control that passes the partial-key check clears it
        /// first.
        /// </summary>
        private bool powerOnByChannelKey = false;
        private CsfsShowController showController = null;
        private ServiceManager serviceManager = null;
        /// <summary>
        /// Lets OnPostResume write the window resource id into the launcher-ready config value only
        /// on the first post-resume of the process.
        /// </summary>
        private bool writeWindowId = false;
        /// <summary>
        /// Hide stores its bySelf argument here, and OnResume clears it. _OnPause reads it to turn
        /// an overlay into a full show state and to tell a self hide apart from a pause while power
        /// is normal.
        /// </summary>
        private bool hideBySelf = false;
        /// <summary>
        /// Guards the one-time BlurCapture setup and the emulator video connection in OnResume.
        /// </summary>
        private bool isFirstResume = true;
        /// <summary>
        /// Passed to AppControlConverter with every app control. It is cleared at the end of the
        /// first _OnResume.
        /// </summary>
        private bool beforeFirstResume = true;
        FSPowerManager pm = null;
        /// <summary>
        /// Created lazily by the first Show and reused afterwards; each Show restarts it.
        /// </summary>
        private Tizen.NUI.Timer showFinishedTimer = null;
        /// <summary>
        /// Public. Here it is only read by OnAppControlReceived, which ignores app controls while
        /// it is true, and cleared by OnPause.
        /// </summary>
        public bool waitPauseWhenHideByPartialKey = false;
        private bool isSmartHubKey = false;
        private string appVersion = null;
        /// <summary>
        /// When false, the next OnResume skips _OnResume because OnCreate or a standby wake-up
        /// already ran it; OnResume then sets it back to true. Hide also resets it to true.
        /// </summary>
        private bool needResume = true;
        /// <summary>
        /// True while the show that OnCreate started by itself is the current one. Show uses it to
        /// send the initial position and to ignore the app-control entry point. Hide, _OnPause and
        /// the non-cold-boot branch of OnCreate clear it.
        /// </summary>
        private bool onResumeFromCreate = true;
        /// <summary>
        /// True between a normal-to-standby and a standby-to-normal power change. While true,
        /// AudioFeedbackHomeOpen does nothing and app controls that would show the home only set
        /// the "booting" in-reference.
        /// </summary>
        private bool isStandByMode = false;
        /// <summary>
        /// Bumped by each TryAudioFeedbackHomeOpen call. A polling task leaves its first loop once
        /// the counter no longer matches the value it started with, so only the newest task keeps
        /// waiting for readiness.
        /// </summary>
        private int audioFeedbackGeneration = 0;

        /// <summary>
        /// IsProjectorReady and IsAvocReady latch once the polling task sees their marker files.
        /// IsFullscreenApp is set by the fullscreen-app change callback, and IsPulseAudioReady
        /// marks a successful booting sound. The standby transition clears the projector, AVOC and
        /// audio flags.
        /// </summary>
        bool IsProjectorReady = false;
        bool IsAvocReady = false;
        bool IsFullscreenApp = false;
        bool IsPulseAudioReady = false;

        /// <summary>
        /// Key whose change notification tells AudioFeedbackHomeOpen when this package becomes the
        /// fullscreen app.
        /// </summary>
        private static readonly string VconfCurFullscreenAppId = "memory/appfw/current_fullscreen_appid";

        /// <summary>
        /// Runs before Main waits for the window manager ready file, so nothing here may need the
        /// window. The steps are a 1000 ms boost request, service pre-initialization, background
        /// setting reads, font warm-up and the first-screen mode check.
        /// </summary>
        public NUIApp() : base(Tizen.NUI.NUIApplication.WindowMode.Transparent) {
            InternalLog.Info($"CSFS", $"NUIApp", $"NUIApp.cs", $".ctor", 130);
            Boost.GetInstance().BoostRequestbyPid(1000, true, false);

            InternalLog.Info($"CSFS", $"serviceManager PreInitialize Start", $"NUIApp.cs", $".ctor", 132);
            serviceManager = new ServiceManager();
            serviceManager.PreInitialize();
            InternalLog.Info($"CSFS", $"serviceManager PreInitialize End", $"NUIApp.cs", $".ctor", 135);

            VconfPreloading();

            InternalLog.Info($"CSFS", $"FontPreInitialize Start", $"NUIApp.cs", $".ctor", 137);
            FontPreInitialize();
            InternalLog.Info($"CSFS", $"FontPreInitialize End", $"NUIApp.cs", $".ctor", 139);

            SetFirstScreenMode();

            // Only creates the WebAppCommon singleton on a pool thread; the instance is not kept,
            // and nothing waits for this task.
            Task.Run(() => {
                _ = Singleton<WebAppCommon>.GetInstance();
            });

            // The view plug-in controller goes through Start, LoadViewPlugin and PreInitialize
            // here, in that order. Its Initialize comes only at the end of OnCreate's GUI start
            // block.
            Singleton<ViewPluginDataController>.GetInstance().Start();
            Singleton<ViewPluginDataController>.GetInstance().LoadViewPlugin();
            Singleton<ViewPluginDataController>.GetInstance().PreInitialize();

            // Second of the service manager's four steps: PreInitialize above, Initialize here,
            // Start in OnCreate and Stop in OnTerminate.
            serviceManager.Initialize();

            // An auto-started hub asks for a further boost: 1000 ms normally and 2000 ms when
            // FSSystemProperty.IsTizenLite is true.
            if (RecentAppManager.GetInstance().IsSmartHubAutoStart()) {
                uint timeout = 1000;
                if (FSSystemProperty.IsTizenLite) {
                    timeout = 2000;
                }
                Boost.GetInstance().BoostRequestbyPid(timeout, true, false);
            }
        }

        /// <summary>
        /// Starts two tasks and returns at once. The first logs the Lite flag and runs CCDB.init.
        /// The second reads each listed setting and feature key and discards the value. Apart from
        /// the reads themselves, the only effect is the write of 1 to the reset-state key.
        /// </summary>
        private static void VconfPreloading()
        {
            FSParallelThread.Task(o =>
            {
                FSLogger.InfoC($"IsTizenLite={(FSSystemProperty.IsTizenLite ? 'T' : 'F')}");
                CCDB.init();
                return null;
            });

            FSParallelThread.Task(o =>
            {
                string[] resetIntKeys =
                {
                    "db/smarthub/reset/firstscreen_reset_ready",
                    "db/factory/factory_reset_count",
                    "db/factory/service_reset_count",
                };
                foreach (var key in resetIntKeys)
                {
                    Vconf.GetInt(key, out int resetValue);
                }

                FSLogger.InfoC($"IsB2BSupport={(FSSystemProperty.IsB2BSupport ? 'T' : 'F')}, IsAppDownloadable={(FSSystemProperty.IsAppDownloadable ? 'T' : 'F')}, FSSystemProperty.IsAndroidTV={(FSSystemProperty.IsAndroidTV ? 'T' : 'F')}");

                string[] boolKeys =
                {
                    "db/menu/security/parental-lock",
                    "db/menu/system/accessibility/slow_key_repeat",
                    "db/setting/accessibility/tts",
                    "db/setting/auto_rotate_screen",
                };
                foreach (var key in boolKeys)
                {
                    Vconf.GetBool(key, out bool boolValue);
                }

                string[] intKeys =
                {
                    "db/homedatacontrol/disclaimer_revised",
                    "db/menu/maintenance_mode",
                    "db/menu/picture/pip/onoff",
                    "db/menu/smart_hub/ontvsetting/auto_start",
                    "db/menu/support/use_mode",
                    "db/menu/system/accessibility/focuszoom",
                    "db/menu/system/accessibility/highcontrast",
                    "db/menu/system/general/sound_feedback",
                    "db/setting/accessibility/font_size",
                    "db/system/country",
                    "db/was/factory_reset",
                    "memory/menu/system/accessibility/graphiczoom",
                    "memory/eden/activate_status",
                    "memory/eden/display_current_source",
                    "memory/eden/first_focus_after_coldboot",
                    "memory/lwas/lwas_ready",
                    "db/home/mute_autoplay_sound",
                    "memory/touch_interactive/touch_interactive_running",
                };
                foreach (var key in intKeys)
                {
                    Vconf.GetInt(key, out int intValue);
                }

                // The only write in this task. It happens on every construction, whatever the keys
                // read before it held.
                Vconf.SetInt("memory/volt/smarthub_reset_state", 1);

                string[] stringKeys =
                {
                    "db/appfw/overlay_home_appid",
                    "db/comss/countrycode",
                    "db/homedatacontrol/disclaimeragrees",
                    "db/menu_widget/regionformat",
                    "db/theme/theme-type",
                    "db/theme/theme-path",
                    "memory/home/ug_back_focus",
                    "memory/appfw/current_fullscreen_appid",
                    "memory/appfw/previous_fullscreen_appid",
                    "memory/boot/dyboost/eden_onfocus",
                    "memory/eden/recent_app_id",
                    "memory/multiscreen/info",
                    "memory/volt/last_service",
                    "db/appfw/home_appid",
                    "memory/was/priority_biu_status",
                };
                foreach (var key in stringKeys)
                {
                    Vconf.GetString(key);
                }

                string[] featureBoolKeys =
                {
                    "com.quavilor/featureconf/android_on_tizen.support",
                    "com.quavilor/featureconf/display_rotator_supported",
                    "com.quavilor/featureconf/frame_portrait_mode_support",
                    "com.quavilor/featureconf/product.rotation_accessory_support",
                    "com.quavilor/featureconf/sensor.rotation_support",
                    "com.quavilor/featureconf/the_wall_support",
                    "com.quavilor/featureconf/uifw.support_animation",
                    "com.quavilor/featureconf/luxo.lighthome_support",
                };
                foreach (var key in featureBoolKeys)
                {
                    system_info.GetCustomBoolean(key);
                }

                system_info.GetCustomInt("com.quavilor/featureconf/pbp_hdmi.layout_support");

                string[] featureStringKeys =
                {
                    "com.quavilor/featureconf/product.chipset",
                    "com.quavilor/featureconf/theme.default",
                    "com.quavilor/featureconf/uifw.theme_type",
                };
                foreach (var key in featureStringKeys)
                {
                    system_info.GetCustomString(key);
                }

                Boost.GetInstance();
                return null;
            });
        }

        /// <summary>
        /// Works in three timed blocks: pre-create work before base.OnCreate, window and service
        /// wiring after it, then GUI start. The tail decides whether the home shows straight from
        /// create or waits for an OnResume.
        /// </summary>
        protected override void OnCreate() {
            FSLogger.ErrorC($"NUIApp.OnCreate");
            appVersion = base.Version;
            FSLogger.ErrorC($"HOMEAPP_VERSION: [{appVersion}]");

            Singleton<BootingKPI>.GetInstance().SetCreateStart();
            FSLogger.CheckTimeC($"NUIApp.OnCreate - START");

            using (new CheckTime($"CT:PreCreate", $"OnCreate", "NUIApp.cs", 172)) {
                FSLogger.ErrorC("UsePreCompiledShader Start");
                VisualFactory.Instance.UsePreCompiledShader();
                FSLogger.ErrorC("UsePreCompiledShader END");

                // Pairs with serviceManager.Stop in OnTerminate.
                serviceManager.Start();

                PresetController.RegisterPresets();
            }

            base.OnCreate();

            using (new CheckTime($"CT:PostCreate", $"OnCreate", "NUIApp.cs", 183)) {
                // The page state the view plug-ins read: the thread of this loop, the model's PIG auto play, the window's focus
                // and the tile that got the focus.
                CurrentState.MainThreadId = Thread.CurrentThread.ManagedThreadId;
                // The feature flag is read once here. Later changes to it are not seen by
                // CurrentState.
                CurrentState.PIGAutoplaySupport = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay_support");
                Tizen.NUI.Window.Instance.FocusChanged += (sender, e) => CurrentState.WindowFocused = e.FocusGained;
                Tile.FocusGained += tile => CurrentState.FocusedTile = tile;
                // WindowHider must be built before the task below reads its Hide and
                // SetAutoHideEnabled methods.
                windowHider = new WindowHider(Tizen.NUI.Window.Instance, this);
                KeyRegistrant.GetInstance().Start(Tizen.NUI.Window.Instance);
                // Key events are ignored from here until _OnResume calls TVWindow.ReceiveKeyEvent.
                TVWindow.IgnoreKeyEvent(Tizen.NUI.Window.Instance);

                // Runs on a worker thread, so pm and GUIDef.SelfHide can still be null for a while
                // after OnCreate. That is why code here checks pm for null and calls SelfHide with
                // a null-conditional invoke.
                FSParallelThread.Task(o => {
                    GUIDef.AutoHide = windowHider.SetAutoHideEnabled;
                    GUIDef.SelfHide = windowHider.Hide;

                    pm = new FSPowerManager();
                    pm.SetListener(this);
                    return null;
                });

                Singleton<IPC_Stub>.GetInstance().Initialize();

                showController = new CsfsShowController();
                // OnTerminate removes these two handlers with new delegates built from the same
                // instance and methods; delegate equality makes those removals match these
                // additions.
                showController.WindowVisible += new Action<bool, bool>(SetWindowVisible);
                showController.OnRenderThreadBoostUpCB += new Action(RunRenderThreadBoostUp);

                var AudioFeedback = Singleton<Tizen.TV.Service.ViewPlugin.Page.AudioFeedback>.GetInstance();

                // _OnPause writes /tmp/firstscreen_done through the show controller, so a missing
                // file means no earlier pause has written it. Combined with auto_start equal to 1,
                // that marks a cold boot and cold-boot mode.
                if (!File.Exists("/tmp/firstscreen_done")) {
                    FSLogger.DebugC("File not created!");
                    Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int autoStart);
                    if (autoStart == 1) {
                        CurrentState.IsColdBoot = true;
                        CurrentState.ColdbootMode = true;
                    }
                }


                // Both singletons must be registered before the Resolve calls below and in later
                // callbacks. Resolve<WidgetManager> without a null check appears in Show, Hide
                // paths and the timer tick.
                Singleton.Register(new WidgetManager());
                Singleton.Register(new ViewController());
                Singleton.Resolve<ViewController>().SetShowController(showController);
            }
            // GUI start. The widget loader is started here only for Android TV; elsewhere it is
            // started by the non-cold-boot branch below or by the first show's timer tick.
            using (var bg = new CheckTime($"GUI Start", $"OnCreate", "NUIApp.cs", 220)) {
                if (GUIDef.ANDROID_TV_FLAG) Singleton.Resolve<WidgetManager>().InitWidgetLoader();

                NewPageModel.GetInstance().EnableUiUpdate();

                bg.Check($"GUI Start - 1");

                Singleton.Resolve<ViewController>().Start();

                bg.Check($"GUI Start - 2");
                NewPageModel.GetInstance().SyncRange = 4;
                // Sends CompleteAppLifecycle each time the page loading completion fires.
                CurrentState.pageLoadingCompleted += () => GUIDef.SendBpiEvent(BPIEvent.CompleteAppLifecycle);

                Singleton<ViewPluginDataController>.GetInstance().Initialize();
            }
            // On Android TV the first display uses dummy focus at the initial position, and the TV
            // auth widget is invoked.
            if (GUIDef.ANDROID_TV_FLAG) {
                GUIDef.DUMMY_FOCUS = true;
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetInitialPosition, true);
                CNMediaAPI.Instance().InvokeTVAuthWidget();
            }
            FSLogger.CheckTimeC($"NUIApp.OnCreate - END");
            HomeUpdateViewControl.GetInstance();

            // Registered after WidgetManager exists, because Received resolves it for message
            // boxes and toasts.
            Singleton<IPC_Stub>.GetInstance().RegisterListener(this);

            // On a cold boot whose show status is already Show, _OnResume runs from here with
            // onResumeFromCreate set, and needResume is then cleared. The OnResume that follows
            // therefore only resets needResume to true. It sets IsInstantOn only when not
            // cold-booting, which here it is, so IsInstantOn stays off.
            if (CurrentState.IsColdBoot && showController.CheckShowStatus() == CsfsShowController.ShowStatus.Show)
            {
                onResumeFromCreate = true;
                _OnResume();
                needResume = false;

                Singleton.Resolve<ViewController>().SetWaitDPI06Ready();
            }
            else {
                needResume = true;
                onResumeFromCreate = false;

                Tizen.NUI.Window.Instance.Lower();
                Singleton.Resolve<WidgetManager>().InitWidgetLoader();
            }

            FSLogger.InfoC("SetBackgroundColor - start");
            // Set after the show/lower decision, as the last window step of OnCreate.
            Tizen.NUI.Window.Instance.BackgroundColor = Tizen.NUI.Color.Transparent;
            FSLogger.InfoC("SetBackgroundColor - done");
            Singleton<BootingKPI>.GetInstance().SetCreateEnd();
        }

        protected override void OnTerminate() {
            // Undoes OnCreate's wiring inside a deadlock check: key registration, IPC listener,
            // view controller, power listener, show controller handlers, services and audio
            // feedback, then base.OnTerminate.
            using (new CheckDeadlock("NUIApp.OnTerminate", $"OnTerminate", $"NUIApp.cs", 269)) {
                FSLogger.ErrorC($"NUIApp.OnTerminate");
                FSLogger.ErrorC($"HOMEAPP_VERSION: [{appVersion}]");
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FullscreenAppId, out string cur_full_app);
                FSLogger.InfoC($"FullscreenAppId : {cur_full_app}");
                // AvocSetNewHome(0) is sent unless tv-viewer is the fullscreen app at termination.
                if (cur_full_app != "org.tizen.tv-viewer") {
                    FSLogger.InfoC($"AvocSetNewHome(0)");
                    Avocd.AvocSetNewHome(0);
                }
                CurrentState.CurrentShowState = "none";

                KeyRegistrant.GetInstance().UnregisterKey();
                Singleton<IPC_Stub>.GetInstance().UnregisterListener(this);
                Singleton.Resolve<ViewController>().Stop();

                // pm can still be null if the worker task from OnCreate never ran.
                pm?.RemoveListener(this);
                pm = null;

                showController.WindowVisible -= new Action<bool, bool>(SetWindowVisible);
                showController.OnRenderThreadBoostUpCB -= new Action(RunRenderThreadBoostUp);

                serviceManager.Stop();
                Singleton<Tizen.TV.Service.ViewPlugin.Page.AudioFeedback>.GetInstance().Finish();

                base.OnTerminate();
            }
        }

        /// <summary>
        /// Shared resume body. OnResume calls it when needResume is true; OnCreate calls it on a
        /// shown cold boot; SetWindowVisible calls it on a keep-visible show while in standby. The
        /// two callers outside OnResume then clear needResume so the next OnResume does not repeat
        /// this work.
        /// </summary>
        private void _OnResume()
        {
            FSLogger.CheckTimeC($"NUIApp.OnResume - START");
            FSLogger.ErrorC($"HOMEAPP_VERSION: [{appVersion}]");
            FSLogger.ErrorC($"NUIApp.OnResume");
            base.OnResume();
            // The recent-app check and show-state choice run here only without app-control args or
            // for the power_key entry point. OnAppControlReceived already ran them for the other
            // entry points when it decided to show.
            if (GUIDef.ArgsAppControl == null || GUIDef.ArgsAppControl.control?.GetOrDefault("entry_point", null) == "power_key")
            {
                CheckRecentApp();
                SetShowStateMode();
            }
            // In SmartHub mode the AV session is taken exclusively (released in _OnPause), and
            // audio is muted when the policy key is 1.
            if (CurrentState.CurrentMode == ShowMode.SmartHub)
            {
                Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(true);

                Vconf.GetInt("db/home/mute_autoplay_sound", out int homeAudioMuteByPolicy);
                if (homeAudioMuteByPolicy == 1)
                {
                    FSLogger.InfoC("Mute Audio since AutoPlay Sound is off");
                    Singleton<TVServiceController>.GetInstance().MuteAudio(1);
                }
            }

            if (!GUIDef.ANDROID_TV_FLAG)
            {
                // The TVS window hint becomes "1" only for a SmartHub show on the media tile, not
                // paused with show, with an unsupported recent app and remote-key input. _OnPause
                // sets it back to "0".
                if (CurrentState.CurrentMode == ShowMode.SmartHub && CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID && !CurrentState.PausedWithShow && CurrentState.ShownWithRecentApp == RecentAppSupportType.NotSupportedApp
                    && Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
                {
                    CurrentState.WindowHintTvsState = "1";
                }

                var aot = GUIDef.ArgsAppControl?.control;
                // A smarthub_key entry resets the page to its initial state.
                if (CurrentState.CurrentMode == ShowMode.SmartHub && aot != null && aot.ContainsKey("entry_point") && aot["entry_point"] == "smarthub_key")
                {
                    Singleton.Resolve<ViewController>()?.PageInitState(true);
                }
            }

            using (new CheckTime($"NUIApp.ReceiveKeyEvent", "_OnResume", "NUIApp.cs", 338))
            {
                TVWindow.ReceiveKeyEvent(Tizen.NUI.Window.Instance);
            }
            // Pre-resume runs before post-resume, so the view controller's pre-resume and the PIP
            // switch-off happen before Show.
            using (new CheckTime($"NUIApp.OnResume", "_OnResume", "NUIApp.cs", 343))
            {
                OnPreResume();
                OnPostResume();
            }

            // From here on, AppControlConverter is told that the first resume has passed.
            beforeFirstResume = false;
            FSLogger.CheckTimeC($"NUIApp.OnResume - END 1");
        }

        /// <summary>
        /// Boosts for 5000 ms and starts the DPI06 wait, then does the one-time first-resume setup.
        /// Everything else is skipped when the wake-up came from a channel key. After that it
        /// either consumes needResume or runs _OnResume, and finishes with focus-independent work:
        /// hints, relocation, AVOC events and the update view.
        /// </summary>
        protected override void OnResume()
        {
            FSLogger.ErrorC($"HOMEAPP_VERSION: [{appVersion}]");
            Boost.GetInstance().BoostRequestbyPid(5000, true, true);
            Singleton.Resolve<ViewController>().StartWaitDPI06Ready();

            if (isFirstResume)
            {
                FSLogger.ErrorC("BlurCapture.Initialize Start");
                BlurCapture.Instance.Initialize();
                FSLogger.ErrorC("BlurCapture.Initialize END");

                if (FSSystemProperty.IsSdkEmulator) {
                    FSLogger.ErrorC("[SdkEmulator] SetXWindow at first resume");
                    Singleton<TVServiceController>.GetInstance().ConnectToVideo(true, false);
                }
                isFirstResume = false;
            }
            FSLogger.CheckTimeC($"NUIApp.OnResume - START");
            // Consumed once. The return comes before activate_status is set, so a channel-key boot
            // leaves the home without the rest of resume.
            if (powerOnByChannelKey)
            {
                powerOnByChannelKey = false;
                FSLogger.InfoC($"NUIApp.OnResume - Skip by channel key boot");
                return;
            }
            // Set to 1 here and back to 0 in _OnPause.
            Vconf.SetInt("memory/eden/activate_status", 1);
            CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.NOW;
            KeyRegistrant.GetInstance().TryRegisterHomeKey();

            AudioFeedbackHomeOpen();
            
            // needResume false means OnCreate or SetWindowVisible already ran _OnResume for this
            // show. Example: a warm show from standby sets IsInstantOn to true, while a cold boot
            // leaves it unchanged.
            if (!needResume)
            {
                needResume = true;

                if (!CurrentState.IsColdBoot)
                {
                    CurrentState.IsInstantOn = true;
                }
            }
            else
            {
                _OnResume();
            }

            // A self hide affects only the pause that follows it; each resume clears the mark.
            hideBySelf = false;

            if (CurrentState.CurrentMode == ShowMode.SmartHub)
            {
                // Settings items disabled here are enabled again in _OnPause.
                ManageSettings.DisableItems();
            }

            // Both window hints are set to "1" on each resume; SetWindowVisible sets them to "0"
            // when it shows the window in standby.
            windowHider.SetBufferFlushHint("1");
            windowHider.SetDeiconifyUpdateHint("1");

            // On Android TV cold boot the home window is relocated below tv-viewer. If that throws
            // InvalidOperationException, ApplicationWindowAppeared retries once tv-viewer's window
            // appears.
            if (GUIDef.ANDROID_TV_FLAG && CurrentState.IsColdBoot)
            {
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    try
                    {
                        AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
                        FSLogger.InfoC("RelocateBelow Succeeded.");
                    }
                    catch (InvalidOperationException)
                    {
                        AppWindowExtension.WindowAppeared += ApplicationWindowAppeared;
                        FSLogger.InfoC("RelocateBelow Failed.");
                    }
                });
            }

            SetDeviceTracker();

            if (CurrentState.CurrentMode == ShowMode.SmartHub)
            {
                // Cold boot takes the AVOC cold-boot setting path. Otherwise AVOC events are
                // registered with a false second argument, where SetWindowVisible's standby path
                // passes true.
                if (CurrentState.IsColdBoot)
                {
                    Singleton<FSAVMuteControl>.GetInstance().AvocSettingByColdboot();
                }
                else
                {
                    Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(true, false);
                }
            }

            AppControlConverter.SetInReference("resume");

            FSLogger.CheckTimeC($"NUIApp.OnResume - END 2");
            HomeUpdateViewControl.GetInstance().RequestHomeUpdateView("Resume");
            Singleton<BootingKPI>.GetInstance().SetShow();
        }

        /// <summary>
        /// One-shot retry for the relocation OnResume could not do. Windows of other apps are
        /// ignored, and the handler removes itself after the first tv-viewer window whether or not
        /// the relocation succeeds.
        /// </summary>
        private void ApplicationWindowAppeared(object sender, AppWindowEventArgs args) {
            if (args.ApplicationId != "org.tizen.tv-viewer")
            {
                return;
            }
            try
            {
                AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
                FSLogger.InfoC("RelocateBelow Succeeded.");
            }
            catch (InvalidOperationException)
            {
                FSLogger.ErrorC("RelocateBelow Failed.");
            }
            AppWindowExtension.WindowAppeared -= ApplicationWindowAppeared;
        }

        private void CheckRecentApp()
        {
            // The result feeds SetShowStateMode, the TVS hint in _OnResume and Show's
            // partial-or-full choice.
            CurrentState.ShownWithRecentApp = IsRecentAppAllowed();
            FSLogger.InfoC($"ShownWithRecentApp = {FSLogger.GetEnumName(CurrentState.ShownWithRecentApp)}");
        }

        private void SetDeviceTracker()
        {
            // Only a smarthub_key entry triggers the DISPLAY_SMART_HUB operation. A non-zero
            // return and any exception are logged and otherwise ignored.
            try
            {
                var control = GUIDef.ArgsAppControl?.control;
                if (control != null && control.ContainsKey("entry_point") && control["entry_point"] == "smarthub_key")
                {
                    var stApiRet = STApi.OperationCall("DISPLAY_SMART_HUB");
                    if (stApiRet != 0)
                    {
                        FSLogger.ErrorC($"SmartHub operation ret:[{stApiRet}]");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"SmartHub operation. error:[{e.Message}]");
            }
        }

        private void OnPreResume()
        {
            FSLogger.CheckTimeC($"NUIApp.OnResume - PreResume");
            Singleton.Resolve<ViewController>()?.OnPreResume();

            FSVconfSetting.TurnOffPIP();
        }

        private void OnPostResume()
        {
            FSLogger.CheckTimeC($"NUIApp.OnResume - PostResume");
            using (new CheckTime($"NUIApp.OnPostResume", $"OnPostResume", "NUIApp.cs", 499))
            {
                FSLogger.DebugC($"NUIApp.OnPostResume");
                Show();
                if (!writeWindowId)
                {
                    int id = -1;
                    using (new CheckTime($"GetResourceID", $"OnPostResume", "NUIApp.cs", 506))
                    {
                        // The id is fetched and stored only once per process; writeWindowId blocks
                        // later writes.
                        id = TVWindow.GetResourceID(Tizen.NUI.Window.Instance);
                    }
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.LauncherReadyValue, id);
                    writeWindowId = true;
                }
            }
        }

        /// <summary>
        /// Full-home mode is left when the current mode shows full screen or is idle. The saved
        /// focus tile is taken before _OnPause clears CurrentState.FocusedTile. Shown and
        /// IsInstantOn are reset last.
        /// </summary>
        protected override void OnPause()
        {
            FSLogger.CheckTimeC($"NUIApp.OnPause - START");
            FSLogger.ErrorC($"HOMEAPP_VERSION: [{appVersion}]");
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.FullScreen
                || CurrentState.CurrentMode == ShowMode.Idle)
            {
                Singleton<FSAVMuteControl>.GetInstance().ExitFullHome(true);
            }
            if (waitPauseWhenHideByPartialKey)
            {
                // Clearing this lets app controls be handled again after the pause it was waiting
                // for.
                waitPauseWhenHideByPartialKey = false;
            }
            FocusPosition.LastFocusComponent = CurrentState.FocusedTile; //save current focus for restore on next time.

            // The menu is hidden before the pause body, and the view controller's OnPause comes
            // after it.
            Singleton.Resolve<ViewController>()?.HideMenu();
            _OnPause();
            Singleton.Resolve<ViewController>()?.OnPause();

            CurrentState.Shown = false;
            CurrentState.IsInstantOn = false;
            FSLogger.CheckTimeC($"NUIApp.OnPause - END");
        }

        public void _OnPause()
        {
            using (new CheckTime($"_OnPause", $"_OnPause", "NUIApp.cs", 540))
            {
                FSLogger.ErrorC($"NUIApp._OnPause");
                Vconf.SetInt("memory/eden/activate_status", 0);

                // Clearing the args makes the next _OnResume see no app control and run its
                // recent-app check, and makes IsRecentAppAllowed treat a non-standby resume as
                // return-or-exit.
                if (GUIDef.ArgsAppControl != null)
                {
                    GUIDef.ArgsAppControl.control?.Clear();
                    GUIDef.ArgsAppControl = null;
                }

                // A self hide from an overlay mode reports a full show state.
                if (hideBySelf && CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Overlay)
                {
                    CurrentState.CurrentShowState = "full";
                }

                CurrentState.WindowHintTvsState = "0";

                // True only when the power manager exists, the pause is not a self hide and power
                // is NORMAL. Example: pressing a key that launches another app while the TV is on
                // marks PausedWithShow, unless the menu was open for multiview_key, which resets
                // to idle and full instead.
                bool isPowerChangeOnResume = pm != null && !hideBySelf && pm.PowerState() == FSPowerManager.State.NORMAL;
                if (isPowerChangeOnResume)
                {
                    if (CurrentState.CurrentMode == ShowMode.Menu && CurrentState.PARTIAL_UI_TYPE == "multiview_key")
                    {
                        CurrentState.CurrentShowState = "full";
                        CurrentState.CurrentMode = ShowMode.Idle;
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_MULTIVIEWINFO, null);
                    }
                    else
                    {
                        CurrentState.PausedWithShow = true;
                    }
                }

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HomeDestroy, null);

                // Any non-overlay mode is reported as full on pause.
                if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.Overlay)
                {
                    CurrentState.CurrentShowState = "full";
                }
                // Hide runs only if the home is still shown; otherwise only the showing-state
                // config value is cleared.
                if (!Hidden)
                {
                    Hide();
                }
                else
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.LauncherShowingState, 0);
                }
                using (new CheckTime($"ClearFocus", $"_OnPause", "NUIApp.cs", 584))
                {
                    FocusManager.Instance.ClearFocus();
                }
                CurrentState.FocusedTile = null;

                // create file to notify completion
                showController.CreateFirstscreenFile("/tmp/firstscreen_done");

                // Runs after focus is cleared and the first-screen marker file is requested.
                base.OnPause();
                Singleton<Vdb>.GetInstance().SetCustomKey("vs_hide", true);

                Singleton<FSAVMuteControl>.GetInstance().CurrentSource = null;
                CurrentState.IsResumeByReturnOrExit = false;

                ManageSettings.EnableItems();

                Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(false);

                // After any pause, later shows are no longer treated as coming from create.
                onResumeFromCreate = false;

                FSLogger.InfoC($"No Reapplyresolution");

                Singleton<BootingKPI>.GetInstance().SendBootingInfo();
                FSLogger.ErrorC("NUIApp._OnPause - END");
            }
        }

        /// <summary>
        /// Called from OnPostResume. It marks the home shown, re-enables auto hide and chooses a
        /// focus strategy. Without PausedWithShow it uses the initial position or restores focus
        /// through the system page. With PausedWithShow it uses focus-on-show on Lite memory, the
        /// initial position for smarthub_key, or the last focused view type. It finishes by setting
        /// showing state 1 and restarting the show-finished timer.
        /// </summary>
        public void Show()
        {
            Hidden = false;
            GUIDef.DUMMY_FOCUS = false;

            Singleton.Resolve<ViewController>()?.OnShow();
            GUIDef.SetAutoHide(true);

            FSLogger.InfoC($"CurrentState.PausedWithShow[{(CurrentState.PausedWithShow ? 'T' : 'F')}]");

            string ke = "";
            // The entry point is read only for the log line, and is ignored for the show started
            // by create.
            if (!onResumeFromCreate && GUIDef.ArgsAppControl?.control?.ContainsKey("entry_point") == true)
            {
                ke = GUIDef.ArgsAppControl?.control["entry_point"];
            }

            FSLogger.InfoC($"wf:{(CurrentState.WindowFocused ? 'T' : 'F')} fv:{FSLogger.GetEnumName(CurrentState.FocusedViewType())} ke:{ke} ps:{(pm != null ? FSLogger.GetEnumName(pm.PowerState()) : "pm not ready")}");

            if (!CurrentState.PausedWithShow)
            {
                // Without window focus, dummy focus is turned on so the first focus is visible;
                // smarthub_key also asks for the initial position.
                if (!CurrentState.WindowFocused)
                {
                    // To display focus for the first time
                    GUIDef.DUMMY_FOCUS = true;

                    if (isSmartHubKey)
                    {
                        FSLogger.InfoC("isSmartHubKey. focus to page");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetInitialPosition, true);
                    }
                }

                if (onResumeFromCreate)
                {
                    FSLogger.InfoC("onResumeFromCreate");
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetInitialPosition, true);
                }
                else
                {
                    if (pm != null && pm.PowerState() == FSPowerManager.State.STANDBY)
                    {
                        Singleton.Resolve<ViewController>()?.PageInitState(false);
                    }

                    Singleton.Resolve<ViewController>()?.SetCallByResume(true);

                    FocusPosition.SetFocusOnShow();
                    FocusPosition.LastFocusComponent = null;
                    Singleton.Resolve<ViewController>()?.ShowSystemPage();

                    Singleton.Resolve<ViewController>()?.SetCallByResume(false);
                }
            }
            else
            {
                if (GUIDef.LITE_MEMORY_SUPPORT)
                {
                    if (!CurrentState.WindowFocused)
                    {
                        GUIDef.DUMMY_FOCUS = true;
                    }
                    FocusPosition.SetFocusOnShow();
                    FSLogger.InfoC("isSmartHubKey. focus to page");
                }
                else
                {
                    if (isSmartHubKey)
                    {
                        if (!CurrentState.WindowFocused)
                        {
                            GUIDef.DUMMY_FOCUS = true;
                        }
                        FSLogger.InfoC("isSmartHubKey. focus to page");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetInitialPosition, true);
                    }
                    else if (CurrentState.WindowFocused)
                    {
                        FSLogger.InfoC($"FocusTo -> {FSLogger.GetEnumName(CurrentState.FocusedViewType())}");
                        Singleton.Resolve<ViewController>()?.FocusTo(CurrentState.FocusedViewType());
                    }
                }
            }

            // The smarthub_key mark from the last app control is used by one show only.
            isSmartHubKey = false;

            //set current state to show.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.LauncherShowingState, 1);

            Singleton.Resolve<WidgetManager>().CheckDelayedMessageBox();

            using (new CheckTime($"BPIEvent.Show", $"Show", "NUIApp.cs", 684))
            {
                GUIDef.SendBpiEvent(BPIEvent.ShowStart);
                showController.TriggerFirstScreenReadyDone();
                // The tick returns false, so each Start fires once. Its work happens only if the
                // home is still shown 1000 ms later.
                if (showFinishedTimer == null)
                {
                    showFinishedTimer = new Tizen.NUI.Timer(1000);
                    showFinishedTimer.Tick += (_, __) =>
                    {
                        FSLogger.DebugC("");
                        if (!Hidden)
                        {
                            Singleton.Resolve<WidgetManager>().InitWidgetLoader();
                            GUIDef.SendBpiEvent(BPIEvent.ShowEnd);
                            showController.ShowFinished(Singleton.Resolve<ViewController>()?.NeedToWaitDPIReady() ?? false);
                        }
                        return false; //no repeat.
                    };
                }
                // Stopping before starting restarts the delay. Example: two Shows 600 ms apart
                // give one tick, 1000 ms after the second.
                showFinishedTimer.Stop();
                showFinishedTimer.Start();
            }
            FSLogger.InfoC($"CurrentState.CurrentShowState {CurrentState.CurrentShowState}");
        }

        /// <summary>
        /// Marks the home hidden, clears the showing state, hides the view controller and lets
        /// WindowHider finish the hide with its two flags. It then makes the next OnResume run
        /// _OnResume in full and records whether the hide was a self hide.
        /// </summary>
        public void Hide(bool bySelf = false, bool byRequest = false)
        {
            Hidden = true;

            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.LauncherShowingState, 0);
            using (new CheckTime($"Hide", $"Hide", "NUIApp.cs", 714))
            {
                Singleton.Resolve<ViewController>()?.Hide();
                windowHider.OnHideFinished(bySelf, byRequest);
            }
            onResumeFromCreate = false;
            needResume = true;
            hideBySelf = bySelf;
        }

        protected override void OnLowMemory(LowMemoryEventArgs lowMemoryEventArgs) {
            FSLogger.ErrorC($"NUIApp.OnLowMemory");
            // The flag is set before the base handler runs and is not cleared in this class.
            CurrentState.LowMemory = true;
            base.OnLowMemory(lowMemoryEventArgs);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs eventArgs) {
            FSLogger.ErrorC($"NUIApp.OnLocaleChanged");
            base.OnLocaleChanged(eventArgs);

            Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
        }

        /// <summary>
        /// Ignored while waiting for a partial-key pause. The converter turns the event into args
        /// and a reply flag, and RPC-port requests are dropped. The entry point is stored, and when
        /// the show controller decides to show, the recent-app state and show mode are set and the
        /// window is made visible, unless in standby. A reply is sent last when requested.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLogger.ErrorC($"NUIApp.OnAppControlReceived");

            if (waitPauseWhenHideByPartialKey)
            {
                FSLogger.ErrorC($"Skip OnAppControlReceived by waitPauseWhenHideByPartialKey");
                return;
            }

            powerOnByChannelKey = false;
            base.OnAppControlReceived(e);
            AppControlEventArgs args = AppControlConverter.OnAppControlReceived(e, out var sendReply, beforeFirstResume);

            if (args != null)
            {
                string request = null;
                string updateViewTimeOut = null;
                if (args != null)
                {
                    // RPC-port requests are cleared and dropped before GUIDef.ArgsAppControl
                    // changes, and no reply is sent for them.
                    if (args.control.ContainsKey("__K_RPC_PORT")) {
                        FSLogger.InfoC($"skip __K_RPC_PORT");
                        args.control.Clear();
                        args = null;
                        return;
                    }

                    // Any real app control cancels the paused-with-show state.
                    CurrentState.PausedWithShow = false;
                    updateViewTimeOut = args.control.GetOrDefault("updateview_timeout", null);
                    // Only the exact value "true" hides the update view.
                    if (updateViewTimeOut == "true")
                    {
                        HomeUpdateViewControl.GetInstance().SetUpdateViewVisible(false);
                    }
                    request = args.control.GetOrDefault("entry_point", null);
                    // Recorded for the next Show, which consumes it.
                    isSmartHubKey = request == "smarthub_key";
                }
                GUIDef.ArgsAppControl = args;

                Singleton.Resolve<ViewController>()?.OnAppControlReceived();
                var show = showController.OnAppControlReceived(args);

                if (show)
                {
                    // power_key is left to _OnResume, which runs the same recent-app check for it.
                    if (request != "power_key")
                    {
                        CheckRecentApp();

                        // A partial_menu show state keeps its mode.
                        if (CurrentState.CurrentShowState != "partial_menu")
                        {
                            SetShowStateMode(request);
                        }
                    }

                    // In standby the window stays as it is and only the "booting" in-reference is
                    // set; otherwise the window is shown and raised.
                    if (isStandByMode)
                    {
                        AppControlConverter.SetInReference("booting");
                    }
                    else
                    {
                        SetWindowVisible(true);
                    }
                    Vconf.SetInt("memory/eden/activate_status", 1);
                }

                // Runs whether or not the app control led to a show.
                CheckCategoryPriority(request);


                if (sendReply)
                {
                    FSLogger.InfoC("ReplyToLaunchRequest");
                    AppControl replyAppControl = new AppControl();
                    e.ReceivedAppControl?.ReplyToLaunchRequest(replyAppControl, AppControlReplyResult.Succeeded);
                }
            }
        }

        /// <summary>
        /// Picks "partial" or "full" for CurrentShowState. Outside overlay modes it checks the
        /// media tile, remote-key input, recent app and media app; in overlay modes it changes
        /// state only for smarthub_key. Example: on the media tile, with remote-key input, with the
        /// previous fullscreen app equal to the recent app, a supported recent app, not paused, not
        /// Android TV and the media app running, the state is "partial". Any one failing gives
        /// "full".
        /// </summary>
        private void SetShowStateMode(string entrypoint = "")
        {
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.Overlay)
            {
                // True when the previous fullscreen app differs from the stored recent app id.
                bool isFG = Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp != RecentAppManager.GetInstance().GetRecentAppId();
                bool isCharacteristicInput = Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey();
                bool isSelectedMediaPage = CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID;

                FSLogger.DebugC($"CurrentState.CurrentMode -> {FSLogger.GetEnumName(CurrentState.CurrentMode)} ShownWithRecentApp -> {FSLogger.GetEnumName(CurrentState.ShownWithRecentApp)}");

                CurrentState.CurrentShowState = (isSelectedMediaPage && isCharacteristicInput && !isFG && !GUIDef.ANDROID_TV_FLAG
                    && CurrentState.ShownWithRecentApp == RecentAppSupportType.SupportedApp && !CurrentState.PausedWithShow && CommonApp.IsRunning("com.quavilor.tv.home.media")) ?
                    "partial" : "full";

                // Menu mode is kept; every other non-overlay mode becomes SmartHub.
                if (CurrentState.CurrentMode != ShowMode.Menu)
                {
                    CurrentState.CurrentMode = ShowMode.SmartHub;
                }
            }
            else
            {
                if (entrypoint == "smarthub_key")
                {
                    FSLogger.DebugC($"CurrentState.CurrentMode -> {FSLogger.GetEnumName(CurrentState.CurrentMode)} ShownWithRecentApp -> {FSLogger.GetEnumName(CurrentState.ShownWithRecentApp)}");

                    // Unlike the branch above, the tile, input and previous-app checks are not
                    // applied here.
                    CurrentState.CurrentShowState = (!GUIDef.ANDROID_TV_FLAG && CurrentState.ShownWithRecentApp == RecentAppSupportType.SupportedApp &&
                        !CurrentState.PausedWithShow && CommonApp.IsRunning("com.quavilor.tv.home.media")) ? "partial" : "full";

                    CurrentState.CurrentMode = ShowMode.SmartHub;
                }
            }
        }

        private void CheckCategoryPriority(string entryPoint)
        {
            if ((onResumeFromCreate && entryPoint == "return_key_artapp") || (!needResume && entryPoint == "source_key"))
            {
                FSLogger.InfoC($"onResumeFromCreate={(onResumeFromCreate ? 'T' : 'F')}, needResume={(needResume ? 'T' : 'F')}");
                FocusPosition.SetFocusOnShow();
                FocusPosition.LastFocusComponent = null;
            }
        }

        public void RunRenderThreadBoostUp()
        {
            RenderThreadBoostUp();
        }

        /// <summary>
        /// Driven by the show controller's WindowVisible event and by OnAppControlReceived. Showing
        /// always shows and raises the window, and a keep-visible show in standby also runs the
        /// resume body early. Hiding hides the window, runs Hide if still shown, leaves standby
        /// full-home and clears focus.
        /// </summary>
        public void SetWindowVisible(bool visible, bool keepVisible = false)
        {
            FSLogger.InfoC($"visible={(visible ? 'T' : 'F')}, keepVisible={(keepVisible ? 'T' : 'F')}");
            if (visible)
            {
                Tizen.NUI.Window.Instance.Show();
                Tizen.NUI.Window.Instance.Raise();
                // Resuming here while in standby means the next OnResume, when the display turns
                // on, only resets needResume. Overlay modes fall back to idle with a full state
                // first.
                if (keepVisible && pm != null && pm.PowerState() == FSPowerManager.State.STANDBY)
                {
                    CurrentState.PausedWithShow = false;

                    windowHider.SetBufferFlushHint("0");
                    windowHider.SetDeiconifyUpdateHint("0");

                    if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Overlay)
                    {
                        CurrentState.CurrentShowState = "full";
                        CurrentState.CurrentMode = ShowMode.Idle;
                    }

                    _OnResume();

                    needResume = false;

                    if (CurrentState.CurrentMode == ShowMode.SmartHub)
                    {
                        Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(true, true);
                    }

                    // A forced collection runs after this early resume unless in debug mode.
                    if (!FSSystemProperty.IsDebugMode)
                    {
                        global::System.GC.Collect();
                    }

                    GUIDef.SendBpiEvent(BPIEvent.AppLifecycle);
                }
            }
            else
            {
                Tizen.NUI.Window.Instance.Hide();

                if (!Hidden)
                {
                    // Called with byRequest true, so WindowHider sees a requested, non-self hide.
                    Hide(false, true);
                }
                else
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.LauncherShowingState, 0);
                }

                // fg -> bg. called when display off
                if (pm != null && pm.PowerState() == FSPowerManager.State.STANDBY)
                {
                    Singleton<FSAVMuteControl>.GetInstance().ExitStandbyFullHome();
                }

                // Focus is cleared inside a deadlock check only when a tile holds it.
                if (CurrentState.FocusedTile != null)
                {
                    using (new CheckDeadlock($"NUIApp.OnPause: ClearFocus", "SetWindowVisible", "NUIApp.cs", 907))
                    {
                        Tizen.NUI.FocusManager.Instance.ClearFocus();
                    }
                    CurrentState.FocusedTile = null;
                }
            }
        }

        /// <summary>
        /// Standby to normal clears standby mode. If the home was shown, it may mark an instant-on,
        /// and for a channel-key wake-up it launches tv-viewer and skips the next resume. Normal to
        /// standby clears the audio-readiness flags and captures the recent-app state. Other
        /// transitions only reach the show controller, which is told about every change last.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {

            // standby -> normal
            if (current == FSPowerManager.State.NORMAL && previous == FSPowerManager.State.STANDBY)
            {
                isStandByMode = false;

                if (CurrentState.Shown)
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DisplayWillBeOn, out int displayWillBeOn);
                    PowerWakeupReason wakeupReason = Deviced.DevicePowerGetWakeupReason(); // Check Wakeup Reason

                    FSLogger.DebugC($"[{FSLogger.GetEnumName(previous)} -> {FSLogger.GetEnumName(current)}] wakeupReason: {FSLogger.GetEnumName(wakeupReason)}, autoStart: {displayWillBeOn}");

                    // IsInstantOn is set at once and cleared again by a worker task if ambient
                    // mode is on. Until that task runs, readers can see true.
                    if (displayWillBeOn == 1 && !needResume)
                    {
                        CurrentState.IsInstantOn = true;
                        FSParallelThread.Task(o => {
                            if (Deviced.GetAmbientMode() == AmbientMode.On)
                            {
                                CurrentState.IsInstantOn = false;
                            }
                            return null;
                        });
                    }

                    // A channel-key wake-up with the display turning on clears the recent app and
                    // arms powerOnByChannelKey so the coming OnResume returns early.
                    if (IsPowerOnByChannelKey(wakeupReason) && displayWillBeOn == 1)
                    {
                        FSLogger.ErrorC($"Clear Recent App ID (Power On By Channel Key)");
                        RecentAppManager.GetInstance().SetRecentAppID("");
                        CurrentState.ShownWithRecentApp = RecentAppSupportType.NotSupportedApp;
                        CurrentState.WakeupByChannelKeyInvoke();
                        powerOnByChannelKey = true;

                        // Only rejection and timeout count as retries. Example: reject, then
                        // success, exits on the second pass with ExitStandbyFullHome. Any other
                        // exception also ends the loop as if it had succeeded. Two rejections
                        // leave launchRetry at 2 and force a self hide.
                        int launchRetryMax = 2;
                        int launchRetry = 0;
                        while (launchRetry < launchRetryMax)
                        {
                            bool launchReject = false;
                            try
                            {
                                FSLogger.ErrorC($"Launch tv-viewer (Power On By Channel Key, Try: {launchRetry})");
                                AppControl appcontrol = new AppControl();
                                appcontrol.ApplicationId = "org.tizen.tv-viewer";
                                AppControl.SendLaunchRequest(appcontrol, null);
                            }
                            catch (Exception e)
                            {
                                FSLogger.ErrorC($"Exception: {e.Message}");
                                if (e is Tizen.Applications.Exceptions.LaunchRejectedException || e is TimeoutException)
                                {
                                    FSLogger.ErrorC($"[{launchRetry}] Launch Reject. {e.Message}");
                                    launchReject = true;
                                    launchRetry++;
                                }
                            }
                            if (!launchReject)
                            {
                                Singleton<FSAVMuteControl>.GetInstance().ExitStandbyFullHome();
                                break;
                            }
                        }
                        if (launchRetry == launchRetryMax)
                        {
                            FSLogger.ErrorC("Failed to launch tv-viewer. Force Pause Home");
                            GUIDef.SelfHide?.Invoke(true);
                            Singleton<FSAVMuteControl>.GetInstance().ExitStandbyFullHome();
                        }
                    }
                }
            }
            // normal -> standby
            else if (current == FSPowerManager.State.STANDBY && previous == FSPowerManager.State.NORMAL)
            {
                IsAvocReady = false;
                IsPulseAudioReady = false;

                isStandByMode = true;

                IsProjectorReady = false;
                // The recent-app state is captured on entering standby unless the csfs id is the
                // fullscreen app.
                string fullAppId = AppContextExtension.GetFullscreenApplicationId();
                if (fullAppId != "com.quavilor.tv.csfs")
                {
                    CurrentState.ShownWithRecentApp = IsRecentAppAllowed();
                }
            }

            showController.OnPowerChange(current, previous);
        }

        /// <summary>
        /// Returns true for KEY, IR_JACK, MAX, EWS, ALARM_1, ALARM_2, EXTERNAL and POWERBUTTON.
        /// CEC, KEEP, RTC and every other reason give false.
        /// </summary>
        private bool IsPowerOnByChannelKey(PowerWakeupReason wakeupReason)
        {
            PowerWakeupReason reason = wakeupReason;
            switch (reason)
            {
                case PowerWakeupReason.KEY:
                case PowerWakeupReason.IR_JACK:
                case PowerWakeupReason.MAX:
                case PowerWakeupReason.EWS:
                case PowerWakeupReason.ALARM_1:
                case PowerWakeupReason.ALARM_2:
                case PowerWakeupReason.EXTERNAL:
                case PowerWakeupReason.POWERBUTTON:
                    return true;
                case PowerWakeupReason.CEC:
                case PowerWakeupReason.KEEP:
                case PowerWakeupReason.RTC:
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Decides whether the previous fullscreen app is offered as a recent app. It reads the
        /// entry point, resolves which app was really in front, applies the block list and the
        /// model policy, skips non-media pages, and turns a supported but not running app into
        /// LoadingApp. As side effects it sets IsResumeByReturnOrExit,
        /// TVServiceController.PreviousFullScreenApp and, on rejection, an empty recent app id.
        /// </summary>
        private RecentAppSupportType IsRecentAppAllowed()
        {
            // This local shadows the isSmartHubKey field, which is not changed here.
            bool isSmartHubKey = false;
            bool isReturn = false;
            bool isPowerKey = false;

            var aot = GUIDef.ArgsAppControl?.control;
            if (aot != null)
            {
                // Only smarthub_key, return_key_artapp, exit_key and power_key are recognised;
                // other entry points set nothing.
                if (aot.ContainsKey("entry_point"))
                {
                    switch (aot["entry_point"])
                    {
                        case "smarthub_key":
                            isSmartHubKey = true;
                            break;
                        case "return_key_artapp":
                            isReturn = true;
                            break;
                        case "exit_key":
                            CurrentState.IsResumeByReturnOrExit = true;
                            break;
                        case "power_key":
                            isPowerKey = true;
                            break;
                    }
                }
                else if (aot.ContainsKey("__COBA_REQUEST_FOCUS_ON__"))
                {
                    CurrentState.IsResumeByReturnOrExit = true;
                }
            }
            else if (!isStandByMode)
            {
                // No app control outside standby counts as a return or exit.
                CurrentState.IsResumeByReturnOrExit = true;
            }

            string currentFullScreenAppID = AppContextExtension.GetFullscreenApplicationId();
            // When the home itself, pillarbox, or art-app on a power key is in front, the app
            // before it is used instead. That is the previous fullscreen id, unless that is the
            // csfs id too, in which case the stored recent app id is used, or "" when it is null.
            if (currentFullScreenAppID == "com.quavilor.tv.csfs" || currentFullScreenAppID == "com.quavilor.tv.pillarbox" || (isPowerKey && currentFullScreenAppID == "org.tizen.art-app"))
            {
                var previousFullScreenAppId = Vconf.GetString("memory/appfw/previous_fullscreen_appid");
                var recentAppId = Vconf.GetString("memory/eden/recent_app_id") ?? "";
                currentFullScreenAppID = previousFullScreenAppId != "com.quavilor.tv.csfs" ? previousFullScreenAppId : recentAppId;
            }
            // hbbtv is replaced by its last launched app id, which may be null or empty and is
            // then rejected below.
            if (currentFullScreenAppID == "org.tizen.hbbtv")
            {
                currentFullScreenAppID = Vconf.GetString("db/hbbtv/last_app_tizen_id");
                FSLogger.InfoC($"currentFullScreenAppID is org.tizen.hbbtv. Replace with deeplink id ({currentFullScreenAppID})");
            }

            if (GUIDef.MULTIVIEW_SUPPORT_FOR_RECENT)
            {
                   // A non-empty multiscreen recent id wins and is cleared after one use.
                   var multiscreenRecentAppId = RecentAppManager.GetInstance().GetMultiScreenRecentAppId();
                   if (!string.IsNullOrEmpty(multiscreenRecentAppId))
                   {
                          FSLogger.InfoC($"currentFullScreenAppID is {currentFullScreenAppID}. Replace with multiscreen ({multiscreenRecentAppId})");
                          currentFullScreenAppID = multiscreenRecentAppId;
                          RecentAppManager.GetInstance().ClearMultiScreenRecentAppId();
                   }
            }

            Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp = currentFullScreenAppID;

            // Null, empty or blocked ids give NotSupportedApp and clear the stored recent app.
            if (string.IsNullOrEmpty(currentFullScreenAppID) || RecentAppManager.GetInstance().IsBlockedApp(currentFullScreenAppID))
            {
                RecentAppManager.GetInstance().SetRecentAppID("");
                return RecentAppSupportType.NotSupportedApp;
            }

            FSLogger.InfoC($"SelectedPage: {CurrentStateManager.SelectedPageTile?.ID}, CategoryIdByPriority: {FocusPosition.CategoryIdByPriority ?? ""}");
            FSLogger.InfoC($"Entry - Home: {(isSmartHubKey ? 'T' : 'F')}, ReturnArtApp: {(isReturn ? 'T' : 'F')}, ReturnOrExit: {(CurrentState.IsResumeByReturnOrExit ? 'T' : 'F')}");
            RecentAppManager.Policy policy = RecentAppManager.GetInstance().GetPolicy();
            
            // On models whose policy is not Supported, Na rejects the app and any other policy
            // lets RecentAppManager decide, without the page or running checks below.
            if (policy != RecentAppManager.Policy.Supported)
            {
                FSLogger.InfoC($"Not supported model. Policy: {FSLogger.GetEnumName(policy)}");
                if (policy == RecentAppManager.Policy.Na)
                {
                    RecentAppManager.GetInstance().SetRecentAppID("");
                    return RecentAppSupportType.NotSupportedApp;
                }
                else
                {
                    return RecentAppManager.GetInstance().GetRecentAppInfo(ref currentFullScreenAppID);
                }
            }

            // A return from art-app, or a selected non-media page, ends here. smarthub_key keeps
            // the current ShownWithRecentApp unless the priority category is the media tile. Every
            // other entry gives NotSupportedApp.
            if (isReturn || (!string.IsNullOrEmpty(CurrentStateManager.SelectedPageTile?.ID) && CurrentStateManager.SelectedPageTile.ID != GUIDef.MEDIA_TILE_ID))
            {
                if (isSmartHubKey) {
                    // When other categories are selected by user on smarthub_key entry point, not to display Mediaplay activation window
                    if (string.IsNullOrEmpty(FocusPosition.CategoryIdByPriority) || FocusPosition.CategoryIdByPriority != GUIDef.MEDIA_TILE_ID) {
                        return CurrentState.ShownWithRecentApp;
                    }
                } else {
                    return RecentAppSupportType.NotSupportedApp;
                }
            }

            var recentAppSupportType = RecentAppManager.GetInstance().GetRecentAppInfo(ref currentFullScreenAppID, CurrentState.IsResumeByReturnOrExit);

            // The id may have been changed by GetRecentAppInfo through ref before this running
            // check.
            bool isRunning = CommonApp.IsRunning(currentFullScreenAppID);
            FSLogger.InfoC($"GetFullscreenApplicationId: {currentFullScreenAppID} isRunning: {(isRunning ? 'T' : 'F')}");
            // A running app keeps its type except on a power key. Otherwise SupportedApp becomes
            // LoadingApp and other types pass through unchanged.
            if (isRunning && !isPowerKey)
            {
                return recentAppSupportType;
            }
            else
            {
                // partial ui preload
                return (recentAppSupportType == RecentAppSupportType.SupportedApp) ? RecentAppSupportType.LoadingApp : recentAppSupportType;
            }
        }

        /// <summary>
        /// Polls every 100 ms with no time limit, so Main blocks until the file exists.
        /// </summary>
        private static void WaitForReady(string readyFile)
        {
            FSLogger.CheckTimeC($"Wait {readyFile}");
            while (true)
            {
                if (File.Exists(readyFile))
                {
                    break;
                }

                Thread.Sleep(100);
                FSLogger.DebugC($"Waiting for {readyFile}...");
            }
            FSLogger.CheckTimeC($"{readyFile} done");
        }

        /// <summary>
        /// The app is constructed before the window manager ready file is waited for, so
        /// constructor work overlaps that wait. Run starts the lifecycle, and the using block
        /// disposes the app when Run returns.
        /// </summary>
        static void Main(string[] args)
        {
            InternalLog.Info($"CSFS", $"Main Start !!!", $"NUIApp.cs", $"Main", 1163);
            using (var app = new NUIApp())
            {
                Singleton<BootingKPI>.GetInstance().SetMainStart();
                FSSystemProperty.IsEdenProfile = true;

                WaitForReady("/run/.wm_ready");

                Singleton<BootingKPI>.GetInstance().SetMainEnd();
                app.Run(args);
            }
        }

        /// <summary>
        /// "Pause" hides as a self hide, and does nothing while SelfHide is not yet set; a DB process's
        /// message box and toast are shown by the widget manager.
        /// </summary>
        public void Received(string process, string funcName, Bundle data) {
            // Function names other than these three are ignored.
            switch (funcName)
            {
                case "Pause":
                    FSLogger.InfoC($"{funcName}");
                    GUIDef.SelfHide?.Invoke(true);
                    break;
                case "ShowMessageBox":
                    Singleton.Resolve<WidgetManager>()?.ShowMessageBox(process, data);
                    break;
                case "ShowToastPopup":
                    Singleton.Resolve<WidgetManager>()?.ShowToastPopup(process, data);
                    break;
            }
        }

        #region ColdBooting

        /// <summary>
        /// Ready only when the volume-init file exists and the standby file does not. Example: both
        /// files present gives false and logs "True False".
        /// </summary>
        private bool AvocReady()
        {
            bool volumeInitReady = File.Exists("/run/.volume_init_ready");
            bool notStandby = !File.Exists("/run/.state_standby");

            if (volumeInitReady && notStandby)
            {
                FSLogger.InfoC("Success ===> avoc ready");
                return true;
            }
            else
            {
                FSLogger.InfoC($"Wait ===> avoc not ready, {(volumeInitReady ? "True" : "False")} {(notStandby ? "True" : "False")}");
                return false;
            }
        }

        private bool ProjectorReady()
        {
            if (File.Exists("/run/.prj_ready"))
            {
                FSLogger.InfoC("Success ===> projector ready");
                return true;
            }
            else
            {
                FSLogger.InfoC($"Wait ===> projector not ready");
                return false;
            }
        }

        /// <summary>
        /// Needs both IsFullscreenApp and IsAvocReady. On projectors IsProjectorReady is required
        /// as well, and on other models it is not checked.
        /// </summary>
        private bool PulseAudioReady()
        {
            if (IsFullscreenApp && IsAvocReady)
            {
                if (FSSystemProperty.IsProjector)
                {
                    if (IsProjectorReady)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Skipped in standby. It clears IsFullscreenApp and subscribes to fullscreen-app changes,
        /// then tries the booting sound at once. Any case that leaves IsPulseAudioReady false
        /// starts the polling task.
        /// </summary>
        private void AudioFeedbackHomeOpen()
        {
            if (isStandByMode) return;

            IsFullscreenApp = false;

            FSLogger.InfoC($"Wait ===> Fullscreen");
            Vconf.NotifyKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId, IntPtr.Zero);

            // IsFullscreenApp was just cleared, so this passes only if the change callback has
            // already set it again.
            if (PulseAudioReady())
            {
                var AudioFeedback = Singleton<Tizen.TV.Service.ViewPlugin.Page.AudioFeedback>.GetInstance();
                if (AudioFeedback.Play(AudioFeedback.Pattern.LIBERTY_VIEW_BOOTING_EFFECT))
                {
                    FSLogger.InfoC("Success ===> Play!!!");
                    IsPulseAudioReady = true;
                }
            }

            // IsPulseAudioReady is reset only on entering standby, so after one successful sound
            // later resumes do not poll or play again until a standby cycle.
            if (!IsPulseAudioReady)
            {
                TryAudioFeedbackHomeOpen();
            }
        }

        /// <summary>
        /// Marshals the native key node and reads its string value; only a value equal to
        /// Globals.PACKAGE_ID sets IsFullscreenApp. The subscription is removed after the first
        /// notification, whatever the value.
        /// </summary>
        public void OnVconfCurFullScreenAppId(IntPtr node, IntPtr userData)
        {
            var keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string vconfValue = Marshal.PtrToStringAnsi(keyNode.strValue);
            if (!string.IsNullOrEmpty(vconfValue) && vconfValue.Equals(Globals.PACKAGE_ID))
            {
                FSLogger.InfoC($"Success ===> Fullscreen");
                IsFullscreenApp = true;
            }
            Vconf.IgnoreKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId);
        }

        /// <summary>
        /// Bumps the generation and polls on a pool thread. The first loop waits for
        /// IsFullscreenApp and then the readiness checks. The second loop retries the sound every
        /// 300 ms while the home stays shown.
        /// </summary>
        private void TryAudioFeedbackHomeOpen()
        {
            int generation = Interlocked.Increment(ref audioFeedbackGeneration);
            Task.Run(() =>
            {
                // The first loop ends when a newer polling task has started, when the home is
                // hidden after having been shown, or once IsFullscreenApp is true and every
                // readiness check has passed. Projector readiness is checked before AVOC, one per
                // 300 ms tick.
                bool seenShown = false;
                while (true)
                {
                    // Sleeping first means the earliest check comes 300 ms after the call.
                    Thread.Sleep(300);
                    if (generation != Volatile.Read(ref audioFeedbackGeneration))
                    {
                        return;
                    }
                    if (CurrentState.Shown)
                    {
                        seenShown = true;
                    }
                    else if (seenShown)
                    {
                        break;
                    }
                    // With the home fullscreen, each tick does at most one check. Example on a
                    // projector: the projector file is checked first, the AVOC files are checked
                    // on later ticks, and the loop breaks on the tick after both have latched.
                    if (IsFullscreenApp)
                    {
                        if (!CurrentState.Shown)
                        {
                            break;
                        }
                        if (FSSystemProperty.IsProjector && !IsProjectorReady)
                        {
                            if (ProjectorReady())
                            {
                                IsProjectorReady = true;
                            }
                        }
                        else if (!IsAvocReady)
                        {
                            if (AvocReady())
                            {
                                IsAvocReady = true;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // The sound is retried only while the home is shown. A hide during polling leaves
                // IsPulseAudioReady false, so the next AudioFeedbackHomeOpen starts a new task.
                for (; CurrentState.Shown; Thread.Sleep(300))
                {
                    var AudioFeedback = Singleton<Tizen.TV.Service.ViewPlugin.Page.AudioFeedback>.GetInstance();
                    if (AudioFeedback.Play(AudioFeedback.Pattern.LIBERTY_VIEW_BOOTING_EFFECT))
                    {
                        FSLogger.InfoC("Success ===> Play!!!");
                        IsPulseAudioReady = true;
                        break;
                    }
                    else
                    {
                        FSLogger.InfoC("Wait ===> Pulse Audio not ready");
                    }
                }

                //Already hide
                if (!CurrentState.Shown)
                {
                    FSLogger.InfoC($"Skip ===> already hide");
                }
            });
        }
        #endregion ColdBooting

        #region FirstScreenBooting

        /// <summary>
        /// Does nothing unless the first-screen mode key is other than 1. In that case it deletes
        /// the major indicator file, stores 1 so the work runs once, and resets the sidebar and
        /// media DB readiness.
        /// </summary>
        private void SetFirstScreenMode()
        {
            FSLogger.ErrorC("SetFirstScreenMode for CSFS_RW");
            Vconf.GetInt("db/home/firstscreen_mode", out int firstScreenMode);
            if (firstScreenMode == 1)
            {
                FSLogger.ErrorC($"firstscreen_mode is {firstScreenMode}");
            }
            else
            {
                string majorIndicatorFile = "/opt/share/webappservice/common/.major_shu";
                if (File.Exists(majorIndicatorFile))
                {
                    FSLogger.ErrorC($"Delete File: {majorIndicatorFile}");
                    File.Delete(majorIndicatorFile);
                }

                Vconf.SetInt("db/home/firstscreen_mode", 1);
                DeleteDBReadyFile("com.quavilor.tv.home.sidebar");
                DeleteDBReadyFile("com.quavilor.tv.home.media");
            }
        }

        private void DeleteDBReadyFile(string appId)
        {
            // Deletes the app's db_ready file if present. A running app is also sent a DBError
            // launch request.
            string dbReadyFile = $"/home/owner/apps_rw/{appId}/shared/trusted/db_ready";
            FSLogger.ErrorC($"Remove DB Ready File: {dbReadyFile}");
            if (File.Exists(dbReadyFile))
            {
                File.Delete(dbReadyFile);
            }

            if (CommonApp.IsRunning(appId))
            {
                DBErrorAppControl(appId);
            }

        }

        /// <summary>
        /// Retries by recursion on any exception. Example: failures at retryCount 0 through 3
        /// retry, and the fifth failure, at retryCount 4, is logged and ends the chain, so at most
        /// five requests are tried. The extra data is added only when ExtraData is not null.
        /// </summary>
        private void DBErrorAppControl(string appId, int retryCount = 0)
        {
            try
            {
                FSLogger.ErrorC($"Send AppControl Event for DBError: {appId}, {retryCount}");
                AppControl appControl = new AppControl();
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
                    FSLogger.Exception(e);
                    return;
                }
                DBErrorAppControl(appId, retryCount + 1);
            }

        }
        #endregion

        #region Diagnose

        /// <summary>
        /// Creates an empty file unless it already exists; any exception is logged.
        /// </summary>
        private void CreateFile(string filename)
        {
            FSLogger.ErrorC($"Create File: {filename}");
            try
            {
                if (File.Exists(filename))
                {
                    FSLogger.ErrorC($"File.Exists[{filename}]");
                    return;
                }

                FSLogger.CheckTimeC(filename);
                Stream f = File.Open(filename, FileMode.Create);
                // Disposing the writer also closes the stream it wraps, leaving an empty file.
                using (BinaryWriter writer = new BinaryWriter(f))
                {

                }
                FSLogger.InfoC($"{filename} is generated");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
        #endregion Diagnose
    }
}
