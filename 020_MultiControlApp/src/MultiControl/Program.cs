/*
 * Runs the application lifecycle for the multi-control app. Main builds Program and runs it, and
 * the platform then calls the overridden lifecycle hooks. OnAppControlReceived reads the "mode" or
 * "reason" extra and picks a branch. A branch may do one-time setup through AppInit, swap the
 * guest, host and guide layers held by ConfigurationHandler, or start developer test hooks.
 * Instance flags carry state between launches so that OnPause and OnResume know which layer to
 * remove or restore. Process-wide handlers log every thrown exception and write unhandled ones to
 * a file before exiting.
 */
using System;
using System.Text;
using System.Runtime.ExceptionServices;
using System.IO;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using MultiControlApp.Util;
using MultiControlApp.MCF;
using MultiControlApp.View;
using MultiControlApp.MultiControl;
using MultiControlApp.ExternEvent;
using MultiControlApp.Common;
using MultiControlApp.Popups;
using MultiControlApp.DataAnalytics;
namespace MultiControl
{
    internal sealed class Program : FluxApplication
    {
        /// <summary>
        /// Resource directory of the package, captured in OnCreate and handed to MCResourceManager
        /// when AppInit runs.
        /// </summary>
        static string resourcePath;
        /// <summary>
        /// Passed to UpdatingPopup in the POPUP launch branch.
        /// </summary>
        private TizenSynchronizationContext context;
        /// <summary>
        /// OnCreate clears this and OnPause sets it. OnResume re-runs the precondition check only
        /// when it is true and the role is not GUEST.
        /// </summary>
        bool resumeFromBackground = false;
        /// <summary>
        /// Guard that makes AppInit do its work once per process. OnCreate resets it.
        /// </summary>
        bool appInit = false;
        readonly string MENU_APP_ID = "org.tizen.menu";
        /// <summary>
        /// While true, the CONFIGURATION branch runs LaunchConfiguration and marks McfAgent as host
        /// before showing the host layer.
        /// </summary>
        bool firstlaunch = true;
        /// <summary>
        /// The GUIDE launch sets this to true and the CONFIGURATION launch clears it. While true,
        /// OnResume skips the precondition recheck and restores the guide layer instead of the host
        /// or guest layer.
        /// </summary>
        private bool isGuideLaunch = false;
        /// <summary>
        /// The POPUP launch sets this to true. Any later mode other than SOURCE_CHANGED_PC clears
        /// it. While true, OnPause keeps the window layers, so the popup survives going to the
        /// background.
        /// </summary>
        private bool isSesPopupLaunch = false;


        /// <summary>
        /// Opaque window mode. The exception handlers are attached here, before Run is called, so
        /// failures during the later lifecycle callbacks are also logged.
        /// </summary>
        public Program() : base(NUIApplication.WindowMode.Opaque)
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledException);
            AppDomain.CurrentDomain.FirstChanceException += new EventHandler<FirstChanceExceptionEventArgs>(CurrentDomainFirstChanceException);
        }

        protected override void OnPreCreate()
        {
            Logger.Info(".");
            // The MainthreadInvoker singleton is created before the base pre-create step runs.
            MainthreadInvoker.Instance.Create();
            base.OnPreCreate();
        }

        protected override void OnCreate()
        {
            Logger.Error("OnCreate");

            // Both flags are reset so a freshly created process starts with setup pending and is
            // not treated as a resume.
            resumeFromBackground = false;

            appInit = false;

            resourcePath = Application.Current.DirectoryInfo.Resource;

            // The flag is set and ComponentEntry is initialized before base.OnCreate, so they are
            // in place when the base creation runs.
            Tizen.TV.UIFW.UIConfig.ResourceUtility.IsFlux = true;

            ComponentEntry.Initialize();

            Window.Instance.Title = "MC_DEFAULT_WINDOW";

            base.OnCreate();
        }

        /// <summary>
        /// Called from the CONFIGURATION, SES_UPDATED and GUIDE branches, the wake-up reason branch
        /// and the default launch, so whichever launch arrives first does the setup. appInit is set
        /// only at the very end, so an exception part way through leaves it false and the next
        /// launch retries from the start.
        /// </summary>
        void AppInit()
        {
            if (appInit == false)
            {
                Logger.Start("START");
                // The stored layout file (LayoutPath joined with LayoutFileName) is deleted once
                // per process, before any controller is constructed.
                FileManager.RemoveFile(AppDataSerializer.LayoutPath + AppDataSerializer.LayoutFileName);

                HeartBeat.Instance.Message = Application.Current.Version;
                // HeartBeat is started with the app version as its message and 10 as its argument.
                // OnTerminate stops it.
                HeartBeat.Instance.Start(10);

                Logger.Debug(MyRole.Instance.CurrentRole.ToString());
                Logger.Debug(DeviceProfile.Instance.ToString());
                // DeviceProfile is initialized synchronously, so its host-mode data is ready
                // before the launch branches read IsHostModeActivated.
                DeviceProfile.Instance.InitializeSync();

                MCResourceManager.Instance.ResourcePath = resourcePath;

                // Discarding the singleton forces MultiController to be constructed now rather
                // than on first use. KPIAgent is built the same way below.
                _ = MultiController.Instance;

                _ = KPIAgent.Instance;

                // DeviceIdAndVersion is created with the device ID exposed by McfAgent after the
                // controllers above exist.
                DeviceIdAndVersion.Instance.Create(McfAgent.MyDeviceID);

                appInit = true;
            }
        }

        /// <summary>
        /// Replies only when the caller asked for a reply. It sends a new AppControl carrying
        /// ReplyKey=MCAppLaunchSuccess with a Succeeded result. It runs only at the end of
        /// OnAppControlReceived, so every branch that returns early sends no reply.
        /// </summary>
        void SendReplyMsgToSvcApp(AppControlReceivedEventArgs e)
        {
            Logger.Start("START");

            if (e.ReceivedAppControl != null)
            {
                if (e.ReceivedAppControl.IsReplyRequest)
                {
                    var appControl = new Tizen.Applications.AppControl();
                    if (appControl == null)
                        return;
                    if (appControl.ExtraData == null)
                        return;

                    Logger.Info("Send Reply MCAppLaunchSuccess to MC SVC App");
                    appControl.ExtraData.Add("ReplyKey", "MCAppLaunchSuccess");
                    e.ReceivedAppControl.ReplyToLaunchRequest(appControl, AppControlReplyResult.Succeeded);
                }
            }
        }

        /// <summary>
        /// Tears the app down in a fixed order: broadcast the disconnect, stop the agents when
        /// setup was allowed, then clean up components before the base termination.
        /// </summary>
        protected override void OnTerminate()
        {
            Logger.Error("OnTerminate");

            // For Safety to prevent any possible socket/EDGE/invalid states remained
            EventNotifier.Instance.BroadCast(EventType.MCCONNCECTION, MCConnectionState.Disconnected);

            // When the precondition check failed, the teardown of McfAgent and HeartBeat is
            // skipped, and only the broadcast and component cleanup run.
            if (AppLaunchPreConditions.Instance.preCheckFail == false)
            {
                // Deinitialize is called only when McfAgent reports Initialized, so a process that
                // never brought the agent up does not touch it.
                if (McfAgent.Initialized)
                    McfAgent.Instance.Deinitialize();

                HeartBeat.Instance.Stop();
            }


            ComponentEntry.CleanUp();
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            // App Entry Point, App Starts Here, Called First on launch
            Logger.Error("Main");

            var app = new Program();
            app.Run(args);
        }

        void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The exception text is built once and reused for both the log entry and the file.
            StringBuilder logs = new StringBuilder();
            logs.Clear();
            logs.Append(e.ExceptionObject.ToString());

            try
            {
                Logger.Error(logs.ToString());
                // The text is written to a fixed file under the user runtime directory,
                // overwriting any earlier dump.
                File.WriteAllText("/run/user/5001/com.example.tv.MultiControlApp_Exception.log", logs.ToString());
            }
            catch (Exception ex)
            {
                // A failure while logging or writing is only logged, so the process still reaches
                // the exit below.
                Logger.Error(ex.Message);
            }
            // The process always terminates with exit code 1 after an unhandled exception.
            Environment.Exit(1);
        }

        /// <summary>
        /// Fires for every thrown exception, including ones that are caught and handled later.
        /// Entries here are therefore not all failures.
        /// </summary>
        void CurrentDomainFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            Logger.Debug("==========");
            Logger.Error("ex = " + e.Exception.Message);
            Logger.Error("st = " + e.Exception.StackTrace);
            Logger.Debug("==========");
        }

        /// <summary>
        /// The collection runs twice with a wait for finalizers in between. Objects kept alive only
        /// until their finalizer runs are reclaimed by the second pass.
        /// </summary>
        void FullGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Logger.Error("");
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Info(".");
            base.OnLocaleChanged(e);
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            Logger.Info(".");
            base.OnLowMemory(e);
            // The full collection runs after the base low-memory handling.
            FullGC();
        }

        protected override void OnDeviceOrientationChanged(DeviceOrientationEventArgs e)
        {
            base.OnDeviceOrientationChanged(e);
        }

        protected override void OnPause()
        {
            Logger.Start("START");
            Logger.Info("Application is going into Background");

            // Layers are kept when the launch was the update popup. Otherwise they are all
            // removed, and ConfigurationHandler.isLayerless then drives their restore in OnResume.
            if (!isSesPopupLaunch)
            {
                Logger.Info("RemoveAllLayers");
                ConfigurationHandler.Instance.RemoveAllLayers();
            }

            // With multi-control inactive, going to the background exits the app instead of
            // leaving it suspended.
            if (!MultiController.Instance.MultiControlStatus)
            {
                Program.Current.Exit();
            }
            resumeFromBackground = true;

            base.OnPause();
        }

        /// <summary>
        /// Dispatch rules: a null AppControl or null ExtraData ends the call with no reply. The OSD
        /// test operation is handled first. After that a "mode" extra takes priority over a
        /// "reason" extra. With neither extra, the idle default launch runs.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Start("START");
            if (e.ReceivedAppControl == null)
                return;
            if (e.ReceivedAppControl.ExtraData == null)
                return;

            Logger.Info(e.ReceivedAppControl.Operation?.ToString());
            // The OSD test returns before the factory-reset cleanup, the setup and the reply.
            if ("__OSD_TEST__".Equals(e.ReceivedAppControl.Operation))
            {
                e.ReceivedAppControl.ExtraData.TryGet("mode", out string osdTestValue);
                new OSDTester(osdTestValue).Run();
                return;
            }

            // The factory-reset layout cleanup runs on every launch except the OSD test, before
            // the mode is examined.
            AppDataSerializer.FactoryResetLayoutCleanUp();
            if (e.ReceivedAppControl.ExtraData.TryGet("mode", out string value))
            {
                Logger.Info("Launch Type : " + value);

                if (value.Equals("POPUP"))
                {
                    // The popup is anchored to the view that currently has focus. The flag is set
                    // so OnPause keeps the layers.
                    UpdatingPopup? updatingPopup = new UpdatingPopup(context, FocusManager.Instance.GetCurrentFocusView());
                    updatingPopup.Activate();
                    isSesPopupLaunch = true;
                    return;
                }
                if (value.Equals("SOURCE_CHANGED_PC"))
                {
                    // The window is hidden, and a toast is shown only if some device is still
                    // connected. Multi-control is then disabled through the proxy. The return
                    // comes before the isSesPopupLaunch reset, so that flag keeps its value.
                    Window.Instance.Hide();
                    if (McfProxy.Instance.AnyConnectedDevice())
                    {
                        Logger.Info("Source Changed to PC : Show Disconnected popup");
                        ToastPopup.Instance.Show(OSDTextHelper.SourceChangedDisconnectText());
                    }
                    else
                    {
                        Logger.Info("Source Changed to PC : But no device connected");
                    }
                    Logger.Info("Source Changed [PC] - Setting MC Disable, isMCEnable = 0");
                    EventNotifier.Instance.Proxy.SetMultiControlEnable(false);
                    return;
                }

                isSesPopupLaunch = false;

                if (value.Equals("CONFIGURATION"))
                {
                    // Preconditions are checked before AppInit. On failure the window is made
                    // transparent and the call returns early. Setup is never done, and OnTerminate
                    // later skips the agent teardown because preCheckFail is set.
                    if (!AppLaunchPreConditions.Instance.CheckMultiControlPreConditions())
                    {
                        // CheckMultiControlPreConditions will set AppLaunchPreConditions.Instance.preCheckFail
                        // if fail, show toast  and return for pre check failures

                        Window.Instance.SetTransparency(true);
                        // currentwindow.SetTransparency(true) didnt work in 20 tizen , so workaround
                        Window.Instance.BackgroundColor = Tizen.NUI.Color.Transparent;
                        Logger.Error("MultiControl PreConditions FAIL");

                        return;
                    }
                    isGuideLaunch = false;
                    AppInit();

                    // Two guest paths come before the host path. Either host mode is not
                    // activated, or the role is already GUEST. Both show the guest layer with
                    // focus on its text tile and return without a reply.
                    if (!DeviceProfile.Instance.IsHostModeActivated)
                    {
                        Logger.Info("Already in Guest Mode...........................");
                        if (!Window.Instance.IsVisible())
                        {
                            Window.Instance.Show();
                        }
                        Logger.Info(McfAgent.Instance.connectedDevices.Count.ToString() + " - number of connected devcies");
                        ConfigurationHandler.Instance.MoveNext(StateTrigger.Launch);
                        Window.Instance.RemoveLayer(ConfigurationHandler.Instance.guideLayer);
                        Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                        ConfigurationHandler.Instance.isLayerless = false;
                        SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.guestConfigurationView?.textTile);
                        return;
                    }

                    if(MyRole.Instance.CurrentRole == Role.GUEST)
                    {
                        Logger.Info("Already in Guest Mode...........................");
                        if (!Window.Instance.IsVisible())
                        {
                            Window.Instance.Show();
                        }
                        Logger.Info(McfAgent.Instance.connectedDevices.Count.ToString() + " - number of connected devcies");
                        ConfigurationHandler.Instance.MoveNext(StateTrigger.Launch);
                        // The role can be GUEST while host mode is activated, so the host layer
                        // may still be attached and is removed as well.
                        Window.Instance.RemoveLayer(ConfigurationHandler.Instance.hostLayer);
                        Window.Instance.RemoveLayer(ConfigurationHandler.Instance.guideLayer);
                        Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                        ConfigurationHandler.Instance.isLayerless = false;

                        SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.guestConfigurationView?.textTile);
                        return;
                    }

                    // Only the first configuration launch runs the launch and show state triggers
                    // and marks the agent as host.
                    if(firstlaunch)
                    {
                        LaunchConfiguration();
                        McfAgent.Instance.isHost=true;
                    }

                    if (!Window.Instance.IsVisible())
                    {
                        Window.Instance.Show();
                    }

                    // The guest and guide layers are detached before the host layer is added, so
                    // only one configuration layer is attached at a time.
                    Window.Instance.RemoveLayer(ConfigurationHandler.Instance.guestLayer);
                    Window.Instance.RemoveLayer(ConfigurationHandler.Instance.guideLayer);
                    Window.Instance.AddLayer(ConfigurationHandler.Instance.hostLayer);
                    ConfigurationHandler.Instance.isLayerless = false;

                    //here focus is forcefully set to textile again
                    Logger.Info("Checking if updating pop is shown for ses update, focus is not force set to texttile");
                    // With the cancel popup showing, focus is left where it is. A null
                    // hostConfigurationView makes the ?. yield null, and null == false is false,
                    // so focus is also left alone then.
                    if (ConfigurationHandler.Instance.hostConfigurationView?.iscancelpopupshown == false)            
                    SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.hostConfigurationView?.textTile);
                    // Any guide opened earlier by a GUIDE launch is deactivated once the host
                    // configuration is shown.
                    ConfigurationHandler.Instance.guideFromWorkspace?.Deactivate();
                }
                else if (value.Equals("SES_UPDATED"))
                {
                    Logger.Info("LAUNCH_TYPE_SES_UPDATED case");
                    AppInit();
                    Logger.Info($"ConfigurationHandler.Instance.isLayerless {ConfigurationHandler.Instance.isLayerless}");
                    // isLayerless means OnPause removed the layers while the app was in the
                    // background. The window is then hidden so an update launch does not pop it to
                    // the front.
                    if (ConfigurationHandler.Instance.isLayerless)
                    {
                        Logger.Info("SES Update launch, when App is background");
                        Window.Instance.Hide();
                    }
                    McfAgent.Instance.HandleSesUpdateCompleted();
                    return;
                }
                else if (value.Equals("EXIT"))
                {
                    // Exit is requested, but execution still continues to the reply and base call
                    // below.
                    Program.Current.Exit();
                }
                else if (value.Equals("DEV_MODE_ON"))
                {
                    // Switching simulator mode also hides the window.
                    MultiControlProperty.Instance.SimulatorMode = Simulator.ON;
                    Window.Instance.Hide();
                }
                else if (value.Equals("DEV_MODE_OFF"))
                {
                    MultiControlProperty.Instance.SimulatorMode = Simulator.OFF;
                    Window.Instance.Hide();
                }
                else if (value.Equals("DEV_SHOW_WINDOW"))
                {
                    LaunchTransparentWindow();
                }
                else if (value.Equals("DEV_FORCE_DISCONNECT"))
                {
                    MultiController.Instance.ForceDisconnect();
                }
                else if (value.Equals("GUIDE"))
                {
                    if (!Window.Instance.IsVisible())
                    {
                        Window.Instance.Show();
                    }
                    AppInit();
                    isGuideLaunch = true;
                    ConfigurationHandler.Instance.guideFromWorkspace = new GuideFromWorkspace();
                    Window.Instance.RemoveLayer(ConfigurationHandler.Instance.guestLayer);
                    // In host mode the host layer may be attached, so it is detached before the
                    // guide layer is added.
                    if (DeviceProfile.Instance.IsHostModeActivated) //needed only for host mode case. For guest mode case, not added to window. Only called RemoveAllLayers
                        Window.Instance.RemoveLayer(ConfigurationHandler.Instance.hostLayer);
                    Window.Instance.AddLayer(ConfigurationHandler.Instance.guideLayer);
                    ConfigurationHandler.Instance.isLayerless = false;
                    SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.guideFromWorkspace.MultiControlSetupButton);
                }
                else if (value.Equals("DEV_EDGE_LIST"))
                {
                    MultiController.Instance.PrintEdgeStatus();
                }
                else if (value.Equals("GUESTVIEW"))
                {
                    // Shows the guest layer like the guest configuration paths do, but focus goes
                    // to the about button instead of the text tile.
                    if (!Window.Instance.IsVisible())
                    {
                        Window.Instance.Show();
                    }
                    Logger.Info(McfAgent.Instance.connectedDevices.Count.ToString() + " - number of connected devcies");
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.Launch);
                    if (DeviceProfile.Instance.IsHostModeActivated) // If just Moved to Guest Mode from host, call to RemoveLayer
                        Window.Instance.RemoveLayer(ConfigurationHandler.Instance.hostLayer);
                    Window.Instance.RemoveLayer(ConfigurationHandler.Instance.guideLayer);
                    Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                    ConfigurationHandler.Instance.isLayerless = false;
                    SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.guestConfigurationView?.buttonAbout);
                }
                else if (value.Equals("DEV_FAKE_SERVICE_AVAILABLE")
                    || value.Equals("DEV_FAKE_SERVICE_UNAVAILABLE")
                    || value.Equals("DEV_FAKE_MCF_INTERNAL_ERROR")
                    )
                {
                    // The three fake event modes are routed to TestMcfEvent, which turns them into
                    // runtime test calls on McfAgent.
                    TestMcfEvent(value);
                }


            }
            else if (e.ReceivedAppControl.ExtraData.TryGet("reason", out string reasonValue))
            {
                Logger.Info("reason: " + reasonValue);
                // For a connect request, each extra is logged only when present. The Bluetooth
                // MAC, the required Wi-Fi interface and the connection flag are then copied into
                // WakeUpConnectionParams for the wake-up connection.
                if (reasonValue.Equals("mcf_connect_request_received"))
                {
                    if (e.ReceivedAppControl.ExtraData.TryGet("app_id", out string appId))
                        Logger.Info("appId: " + appId);
                    if (e.ReceivedAppControl.ExtraData.TryGet("bt_mac", out string btMac))
                        Logger.Info("btMac: " + btMac);
                    if (e.ReceivedAppControl.ExtraData.TryGet("network_type", out string networkType))
                        Logger.Info("networkType: " + networkType);
                    if (e.ReceivedAppControl.ExtraData.TryGet("topology", out string topology))
                        Logger.Info("topology: " + topology);
                    if (e.ReceivedAppControl.ExtraData.TryGet("required_wifi_interface", out string requiredWifiInterface))
                        Logger.Info("required_wifi_interface: " + requiredWifiInterface);
                    if (e.ReceivedAppControl.ExtraData.TryGet("is_wifi_interface_connected", out string isWifiInterfaceConnected))
                        Logger.Info("is_wifi_interface_connected: " + isWifiInterfaceConnected);
                    WakeUpConnectionParams.WakeUpBtMac = btMac;
                    WakeUpConnectionParams.RequiredWifiInterface = requiredWifiInterface;
                    WakeUpConnectionParams.IsSameAP = isWifiInterfaceConnected;

                    AppInit();
                    // The wake-up launch stays invisible. The forced collection that follows frees
                    // heap before connecting.
                    Window.Instance.Hide();

                    // this will generate more free space for the heap, low memory killer can kill other app during MC wake up connecting.
                    FullGC();
                    Logger.Info("idle launch. Guest for MCF WakeUp case.");
                    Logger.Info(McfAgent.Instance.ToString());
                    // The flag records that a wake-up request arrived. The request is handled
                    // right away only when McfAgent is already initialized and its service is
                    // available. Otherwise only the flag records it.
                    McfAgentStatus.McfWakeUpRequestReceived = true;
                    if (McfAgent.Initialized && McfAgent.Instance.ServiceAvailable)
                    {
                        // When MC App already running case
                        Logger.Error("MC App already running case, MCF init & service already available. Call directly HandleMcfWakeUpRequest");
                        McfAgent.Instance.HandleMcfWakeUpRequest();
                    }
                    else
                    {
                        Logger.Error("MC App launch 1st time, Start from OnCreate case");
                    }
                }
            }
            else // Default value, no mode NULL
            {
                // this will generate more free space for the heap, low memory killer can kill other app during MC wake up connecting.
                AppInit();
                Window.Instance.Hide();
                FullGC();
                Logger.Info("idle launch. guest.");
            }
            if (isGuideLaunch)
            {
                Logger.Info("Guide mode will be launched");
            }
            else
            {
                Logger.Info(McfAgent.Instance.ToString());
                isGuideLaunch = false;
            }
            // Reached by every branch that did not return early, including EXIT and the developer
            // modes.
            SendReplyMsgToSvcApp(e);
            base.OnAppControlReceived(e);
        }

        protected override void OnResume()
        {
            // Guide launches skip the precondition recheck and the early return, so the guide
            // layer can be restored even after a failed check.
            if (!isGuideLaunch)
            {
                Logger.Info("OnResume App");

                // For MCF Lazy Init, Cehck MC Preconditions again, MCF will init if prechecks are success
                if (resumeFromBackground && !(MyRole.Instance.CurrentRole == Role.GUEST))
                {
                    Logger.Info("MC App going to resume from pause state, Check Preconditions again only for Host Mode resume");
                    AppLaunchPreConditions.Instance.CheckMultiControlPreConditions();
                }

                // A failed check returns before the layer restore, the SES check and the base
                // resume.
                if (AppLaunchPreConditions.Instance.preCheckFail)
                {
                    // CheckMultiControlPreConditions will set AppLaunchPreConditions.Instance.preCheckFail
                    // if fail, show toast and return for pre check failures

                    return;
                }
            }

            // Layers are restored only after screen mirroring and only if OnPause removed them.
            // The layer is chosen by the same rules the launch branches use: guide, then guest
            // when host mode is off or the role is GUEST, otherwise host.
            if (MultiController.Instance.RenderViewAfterScreenMirroring && ConfigurationHandler.Instance.isLayerless)
            {
                ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);

                if (isGuideLaunch)
                {
                    Window.Instance.AddLayer(ConfigurationHandler.Instance.guideLayer);
                }
                else
                {
                    if (!DeviceProfile.Instance.IsHostModeActivated)
                    {
                        Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                    }
                    else
                    {
                        if (MyRole.Instance.CurrentRole == Role.GUEST)
                        {
                            Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                        }
                        else
                        {
                            Window.Instance.AddLayer(ConfigurationHandler.Instance.hostLayer);
                        }
                    }
                }
                Logger.Info("--Disable View resume After Screen Mirroring Ends--" + MultiController.Instance.RenderViewAfterScreenMirroring.ToString());
                // The flag is cleared so the restore runs once per mirroring session.
                MultiController.Instance.RenderViewAfterScreenMirroring = false;
            }
            // Every resume that gets past the precondition gate checks whether the SES update is
            // in progress.
            McfProxy.Instance.CheckIfSesIsUpating();
            base.OnResume();
        }

        /// <summary>
        /// Used only on the first CONFIGURATION launch. It initializes components again, makes sure
        /// the window is visible, and then fires Launch before Show, in that order, on the
        /// configuration state machine.
        /// </summary>
        void LaunchConfiguration()
        {
            Logger.Info(McfAgent.Instance.ToString());

            ComponentEntry.Initialize();

            if (!Window.Instance.IsVisible())
            {
                Window.Instance.Show();
            }

            ConfigurationHandler.Instance.MoveNext(StateTrigger.Launch);
            ConfigurationHandler.Instance.MoveNext(StateTrigger.Show);

        }

        void LaunchView()
        {
            Logger.Info(McfAgent.Instance.ToString());
            ComponentEntry.Initialize();
            if (!Window.Instance.IsVisible())
            {
                Window.Instance.Show();
            }
        }

        /// <summary>
        /// Used by DEV_SHOW_WINDOW. It gives the window a red background and shows it so its area
        /// is visible on screen.
        /// </summary>
        void LaunchTransparentWindow()
        {
            Logger.Info(".");
            Window.Instance.BackgroundColor = Tizen.NUI.Color.Red;
            Window.Instance.Show();
        }

        /// <summary>
        /// Maps a fake-event mode string to the matching McfAgent runtime test setter. Any other
        /// string does nothing.
        /// </summary>
        void TestMcfEvent(string mode)
        {
            if (mode.Equals("DEV_FAKE_SERVICE_AVAILABLE"))
            {
                McfAgent.Instance.SetServiceAvailableRunTimeTest(true);
            }
            else if (mode.Equals("DEV_FAKE_SERVICE_UNAVAILABLE"))
            {
                McfAgent.Instance.SetServiceAvailableRunTimeTest(false);
            }
            else if (mode.Equals("DEV_FAKE_MCF_INTERNAL_ERROR"))
            {
                McfAgent.Instance.SetConnectionInternalErrorRuntimeTest(true);
            }
        }
    }
}
