/*
 * Builds and drives the view tree of a transparent overlay window and reacts to app-wide events.
 * The constructor builds the tree on the window's default layer, plus three animation players and
 * a 10 second exit timer. Initialize subscribes to singleton events and root key input and starts
 * the timer; Terminate undoes this. Show and hide arrive only through the LifeCycleManager event,
 * so internal hides (self pause, keys, timer tick) go out to that singleton and come back through
 * OnLifeCycleChanged. Most user activity restarts the exit timer, and its tick hides the app.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using QuickLaunch.Common.System;
using QuickLaunch.View;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.LifeCycle;
using QuickLaunch.Animation;
using QuickLaunch.Action.Pause;
using QuickLaunch.Source;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Accessibility;
using QuickLaunch.View.AIHint.View;

namespace QuickLaunch.Main
{
    internal class MainManager : IMainManager
    {
        /// <summary>
        /// Root of the view tree; every other view hangs beneath it, so it must exist before the
        /// other Create methods run.
        /// </summary>
        private RootLayout rootLayout = null;
        private ContainerLayout mainContainerLayout = null;
        /// <summary>
        /// Focus is parked on this view to take it away from the list, as during AI hint loading
        /// and in Terminate.
        /// </summary>
        private FocusDummyView focusDummmyView = null;

        private MainLayout mainLayout = null;
        private QuickLaunchLayout quickLaunchLayout = null;
        private BottomPaddingLayout bottomPaddingLayout = null;

        /// <summary>
        /// Auto-exit timer; it stays null until CreateExitTimer, and every timer helper checks for
        /// null before using it.
        /// </summary>
        private Timer exitTimer = null;

        private AnimationPlayer backgroundAnimation = null;
        private AnimationPlayer mainLayoutOpacityAnimation = null;
        private AnimationPlayer mainLayoutPositionYAnimation = null;
        /// <summary>
        /// Easing curve used only by the slide-in position animation; Destroy disposes it on its
        /// own.
        /// </summary>
        private AlphaFunction mainLayoutPositionYAlphaFunction = null;

        /// <summary>
        /// Order matters: the focus dummy and the container attach to rootLayout, and the main
        /// layout attaches to the container, so each step needs the view made by the one before it.
        /// </summary>
        public MainManager()
        {
            Log.E("MainManager Create");
            // initialize root view
            CreateRootView();

            CreateFocusDummyView();

            // initialize main window layout
            CreateContainerLayout();

            // create animation
            CreateAnimation();

            // create main layout
            CreateMainLayout();

            // create exit timer
            CreateExitTimer();

            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Call after construction. The current high contrast state is applied with launchCase true
        /// before subscribing, so the layout starts correct even if no change event ever fires.
        /// </summary>
        public void Initialize()
        {
            Log.E("");

            // sync high contrast state
            OnHighContrastEvent(Singleton<AccessibilityManager>.GetInstance().IsHighContrast(), true);

            // register process for SELFPAUSE state
            Singleton<PauseHandler>.GetInstance().OnSelfPause += this.OnSelfPause;

            // regist high contrast event
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += this.OnHighContrastEvent;

            // regist toast popup event
            Singleton<ToastPopupController>.GetInstance().OnToastPopupEvent += this.OnToastPopupEvent;

            // regist life cycle event
            Singleton<LifeCycleManager>.GetInstance().OnLifeCycleChanged += this.OnLifeCycleChanged;

            // regist AI hint loading event
            Singleton<AIHintLoadingViewManager>.GetInstance().OnAIHintLoading += this.OnAIHintLoading;

            // initialize quick launch layout
            quickLaunchLayout.Initialize();
            // add list event
            quickLaunchLayout.OnListEvent += this.OnQuickLaunchListEvent;
            // The handler always returns false, so keys are observed here but still passed on.
            rootLayout.KeyEvent += new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(this.OnRootKeyEvent);

            rootLayout.UpdateLayout();

            // register exit event timer
            RegisterExitTimer();

            StartExitTimer();
        }

        /// <summary>
        /// Reverses Initialize: the timer is stopped before its tick handler is removed so no tick
        /// lands mid-teardown, then focus is parked on the dummy view and the main layout is left
        /// fully transparent.
        /// </summary>
        public void Terminate()
        {
            Log.E("");

            // stop timer
            StopExitTimer();
            // unregister exit event timer
            UnregisterExitTimer();

            rootLayout.KeyEvent -= this.OnRootKeyEvent;

            // remove list event
            quickLaunchLayout.OnListEvent -= this.OnQuickLaunchListEvent;
            quickLaunchLayout.Terminate();

            // destroy animation
            backgroundAnimation.DestroyAnimation();
            mainLayoutOpacityAnimation.DestroyAnimation();
            mainLayoutPositionYAnimation.DestroyAnimation();

            // unregist AI hint loading event
            Singleton<AIHintLoadingViewManager>.GetInstance().OnAIHintLoading -= this.OnAIHintLoading;

            // unregist life cycle event
            Singleton<LifeCycleManager>.GetInstance().OnLifeCycleChanged -= this.OnLifeCycleChanged;

            // unregist toast popup event
            Singleton<ToastPopupController>.GetInstance().OnToastPopupEvent -= this.OnToastPopupEvent;

            // unregist high contrast event
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= this.OnHighContrastEvent;

            // unregist self pause event
            Singleton<PauseHandler>.GetInstance().OnSelfPause -= this.OnSelfPause;

            // Dummy view for killing app focus
            KillAppFocus();

            mainLayout.Opacity = 0.0f;
        }

        public GadgetLayout GetGadgetLayout()
        {
            return quickLaunchLayout.GetGadgetLayout();
        }

        public void UpdateMainLayout()
        {
            mainLayout.UpdateLayout();
        }

        /// <summary>
        /// Only zero versus non-zero matters: zero hides the bottom padding layout and any other
        /// value shows it; the main layout is then laid out again.
        /// </summary>
        public void UpdateMainContainerLayout(int padding)
        {
            if(padding == 0)
            {
                bottomPaddingLayout.Hide();
            }
            else
            {
                bottomPaddingLayout.Show();
            }

            // update main layout
            mainLayout.UpdateLayout();
        }

        public void UpdateRootLayout()
        {
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// While loading shows, focus moves to the dummy view, off the list. When it hides, focus
        /// returns to the root and then to the last list index. The exit timer restarts in both
        /// cases.
        /// </summary>
        private void OnAIHintLoading(bool show)
        {
            Log.E($"{show}");

            if(show)
            {
                focusDummmyView.Focusable = true;
                FocusManager.Instance.SetCurrentFocusView(focusDummmyView);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(rootLayout);
                FocusToLastIndex();
            }
            StartExitTimer();
        }

        /// <summary>
        /// A visible toast pauses the auto-exit countdown. When it closes, focus is restored to the
        /// last index and the countdown starts again.
        /// </summary>
        private void OnToastPopupEvent(bool show, ToastPopupType type, string message = "")
        {
            Log.E($"{show}, {type}, {message}");

            if(show)
            {
                // stop timer
                StopExitTimer();
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(rootLayout);
                FocusToLastIndex();
                StartExitTimer();
            }
        }

        /// <summary>
        /// Subscribers of the accessibility event get launchCase false; only Initialize passes
        /// true.
        /// </summary>
        private void OnHighContrastEvent(bool isHighContrast, bool launchCase = false)
        {
            Log.E($"OnHighContrastEvent {isHighContrast}");

            quickLaunchLayout.UpdateHighContrast(isHighContrast, launchCase);
        }

        /// <summary>
        /// Goes through LifeCycleManager instead of calling HideApp directly, so it comes back
        /// through OnLifeCycleChanged; SelfPause then takes the immediate-hide path.
        /// </summary>
        private void OnSelfPause()
        {
            Log.E("OnSelfPause");

            Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.SelfPause);
        }

        /// <summary>
        /// Final teardown that disposes the views, animations and timer; after it, the other
        /// members would touch disposed objects.
        /// </summary>
        public void Destroy()
        {
            Log.E("");

            quickLaunchLayout.Destroy();

            // destroy animation
            backgroundAnimation.DestroyAnimation();
            mainLayoutOpacityAnimation.DestroyAnimation();
            mainLayoutPositionYAnimation.DestroyAnimation();
            mainLayoutPositionYAlphaFunction.Dispose();

            // destroy layout
            EraseUtil.DisposeAndErase(ref rootLayout);
            EraseUtil.DisposeAndErase(ref mainContainerLayout);
            EraseUtil.DisposeAndErase(ref mainLayout);
            EraseUtil.DisposeAndErase(ref quickLaunchLayout);
            EraseUtil.DisposeAndErase(ref bottomPaddingLayout);
            EraseUtil.DisposeAndErase(ref focusDummmyView);

            // destroy exit timer
            DestroyExitTimer();
        }

        private void UpdateIndex()
        {
            Log.E("UpdateIndex");

            quickLaunchLayout.UpdateIndex();
        }

        private void FocusToLastIndex()
        {
            Log.E("FocusToLastIndex");

            quickLaunchLayout.FocusToLastIndex();
        }

        /// <summary>
        /// Entry point for every show and hide, wired to the LifeCycleManager event in Initialize.
        /// </summary>
        private void OnLifeCycleChanged(QLLifeCycle lifeCycle, ExitReason exitReason, bool exitApp)
        {
            Log.E($"{lifeCycle}, exit reason : {exitReason}, exit app : {exitApp}");

            switch (lifeCycle)
            {
                case QLLifeCycle.ShowApp:
                    ShowApp();
                    break;
                case QLLifeCycle.HideApp:
                    HideApp(exitReason, exitApp);
                    break;
                default:
                    Log.E("It's not defined.");
                    break;
            }
        }

        /// <summary>
        /// Activates and shows the window, plays the fade and slide-in, then starts the countdown
        /// so an idle overlay closes itself.
        /// </summary>
        private void ShowApp()
        {
            Log.E("Show App");

            Window.Instance.Activate();
            Window.Instance.Show();
            ShowAnimation();
            StartExitTimer();
        }

        /// <summary>
        /// Reasons that need an instant exit skip the animation: the window is hidden and lowered
        /// at once, and LifeCycleManager.Terminate raises OnTerminated. Other reasons fade out, and
        /// the reason and exit flag are handed to the animation player.
        /// </summary>
        private void HideApp(ExitReason exitReason, bool exitApp)
        {
            Log.E("Hide App");

            if(IsHideAppWithoutAnimationCase(exitReason))
            {
                Window.Instance.Hide();
                Window.Instance.Lower();
                Singleton<LifeCycleManager>.GetInstance().Terminate();
            }
            else
            {
                HideAnimation(exitReason, exitApp);
            }
        }

        /// <summary>
        /// Example: RemoteKey is not listed, so a Back key hide fades out, while PowerOff hides at
        /// once.
        /// </summary>
        private bool IsHideAppWithoutAnimationCase(ExitReason exitReason)
        {
            return exitReason == ExitReason.PowerOff
            || exitReason == ExitReason.Terminate
            || exitReason == ExitReason.SelfPause;
        }

        public void ShowRootView()
        {
            Log.E("ShowRootView");

            rootLayout.Show();
        }

        public void HideRootView()
        {
            Log.E("HideRootView");

            rootLayout.Hide();
        }

        /// <summary>
        /// Sets up the window as a transparent overlay that does not take window focus, then makes
        /// rootLayout fill it and take key focus.
        /// </summary>
        private void CreateRootView()
        {
            Log.E("CreateRootView");

            // initailize window layer
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");
            Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");
            Window.Instance.SetTransparency(true);
            Window.Instance.Type = WindowType.Normal;
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetAcceptFocus(false);

            // initialize window view
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Free);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.BackgroundColor = Utility.Hex2Color(0x10171Au, 0);
            // Clips children to the root's bounds, so the main layout is cut off while it sits
            // offset below during the slide-in.
            rootLayout.ClippingMode = ClippingModeType.ClipToBoundingBox;

            rootLayout.Focusable = true;
            // The root must hold focus for OnRootKeyEvent to receive keys.
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
        }

        /// <summary>
        /// Acts only on key-down; key-up events fall straight through.
        /// </summary>
        private bool OnRootKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.E("OnRootKeyEvent " + e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    // Return does nothing here and does not restart the exit timer.
                    case "Return":
                        break;

                    case "XF86Back":
                    case "XF86Exit":
                    case "XF86Home":
                    case "XF86AndroidMenu":
                    case "XF86BTVoice":
                    case "XF86ChannelGuide":
                        Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.RemoteKey);
                        break;

                    case "XF86RaiseChannel":
                    case "XF86LowerChannel":
                        // Channel keys close the overlay only when SourceCheckManager allows it;
                        // otherwise they are ignored and the timer is not restarted.
                        if(Singleton<SourceCheckManager>.GetInstance().IsChannelKeyCase())
                        {
                            Log.E("Hide App by channel key");
                            Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.ChannelKey);
                        }

                        break;
                    case "XF86More":
                        UpdateIndex();
                        break;
                    default:
                        // Any other key counts as user activity and restarts the exit countdown.
                        StartExitTimer();
                        break;
                }
            }

            return false;
        }

        private void CreateContainerLayout()
        {
            Log.E("CreateContainerLayout");

            mainContainerLayout = new ContainerLayout(Aligns.Bottom);

            // add container layout to root view
            rootLayout.Add(mainContainerLayout);
        }

        private void CreateMainLayout()
        {
            Log.E("CreateMainLayout");

            // initialize main layout
            mainLayout = new MainLayout();

            // add main layout to container layout
            mainContainerLayout.Add(mainLayout);

            CreateQuickLaunchLayout();
        }

        private void CreateQuickLaunchLayout()
        {
            Log.E("CreateQuickLaunchLayout");

            // initialize quicklaunch layout
            quickLaunchLayout = new QuickLaunchLayout();

            // add quicklaunch container to main layout
            mainLayout.Add(quickLaunchLayout);

            // initialize bottom padding layout
            bottomPaddingLayout = new BottomPaddingLayout();
            // add bottom padding layout to main layout
            mainLayout.Add(bottomPaddingLayout);
        }

        /// <summary>
        /// Created only once; the interval is in milliseconds, so 10000 gives a 10 second
        /// countdown.
        /// </summary>
        private void CreateExitTimer()
        {
            Log.E("CreateExitTimer");

            if (exitTimer == null)
            {
                // initialize exit event timer
                exitTimer = new Timer(10000);
            }
        }

        /// <summary>
        /// Does nothing if the timer is missing or the quick launch layout asks to hold the
        /// countdown; otherwise it calls Start again.
        /// </summary>
        public void StartExitTimer()
        {
            if (exitTimer != null)
            {
                if(quickLaunchLayout.IsEnforceStopExitTimerCase())
                {
                    Log.E("Don't start exit timer.");
                    return;
                }

                Log.E("StartExitTimer");
                exitTimer.Start();
            }
        }

        public void StopExitTimer()
        {
            if (exitTimer != null)
            {
                Log.E("StopExitTimer");
                exitTimer.Stop();
            }
        }

        /// <summary>
        /// Tick handler is attached separately from creation so Initialize and Terminate can pair
        /// it with the other subscriptions.
        /// </summary>
        private void RegisterExitTimer()
        {
            if (exitTimer != null)
            {
                Log.E("RegisterExitTimer");
                exitTimer.Tick += OnExitTImerTick;
            }
        }

        private void UnregisterExitTimer()
        {
            if (exitTimer != null)
            {
                Log.E("UnregisterExitTimer");
                exitTimer.Tick -= OnExitTImerTick;
            }
        }

        private void DestroyExitTimer()
        {
            if (exitTimer != null)
            {
                Log.E("DestroyExitTimer");
                exitTimer.Dispose();
            }
        }

        /// <summary>
        /// Requests the hide through LifeCycleManager, then stops the timer; the return value of
        /// true would keep the timer repeating, so the explicit stop is what ends it.
        /// </summary>
        private bool OnExitTImerTick(object source, Timer.TickEventArgs e)
        {
            Log.E("OnExitTImerTick");
            Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.ExitTimer);
            StopExitTimer();

            return true;
        }

        /// <summary>
        /// Any list event counts as user activity and restarts the countdown.
        /// </summary>
        private void OnQuickLaunchListEvent()
        {
            StartExitTimer();
        }

        /// <summary>
        /// Durations are in milliseconds: 200 for the background and opacity fades, 500 for the
        /// vertical slide.
        /// </summary>
        private void CreateAnimation()
        {
            Log.E("CreateAnimation");

            // initialize animation
            backgroundAnimation = new AnimationPlayer(200, "backgroundLayout");
            mainLayoutOpacityAnimation = new AnimationPlayer(200, "mainLayout");
            mainLayoutPositionYAnimation = new AnimationPlayer(500, "mainLayout position y");
            // The two points are cubic Bezier control points, giving a quick start that eases into
            // the final position.
            mainLayoutPositionYAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        }

        private void ShowAnimation()
        {
            Log.E("");

            // Places the main layout below its final spot by the bottom padding height, then lays
            // it out, so the slide has a start offset; the slide then animates Y up to 0.
            mainLayout.UnitPositionY = bottomPaddingLayout.UnitSizeHeight;
            mainLayout.UpdateLayout();

            if (mainLayoutOpacityAnimation != null)
            {
                mainLayoutOpacityAnimation.AnimateOpacityTo(mainLayout, 0.0f, 1.0f);
            }

            if (mainLayoutPositionYAnimation != null && mainLayoutPositionYAlphaFunction != null)
            {
                mainLayoutPositionYAnimation.AnimatePositionYTo(mainLayout, 0, mainLayoutPositionYAlphaFunction);
            }
        }

        private void HideAnimation(ExitReason exitReason, bool exitApp)
        {
            Log.E("");

            if (mainLayoutOpacityAnimation != null)
            {
                // Only opacity is animated on hide; the exit reason and flag ride along with the
                // fade.
                mainLayoutOpacityAnimation.AnimateOpacityTo(mainLayout, 1.0f, 0.0f, exitReason:exitReason, exitApp:exitApp);
            }
        }
        /// <summary>
        /// Needs rootLayout, so it runs after CreateRootView.
        /// </summary>
        private void CreateFocusDummyView()
        {
            focusDummmyView = new FocusDummyView();
            this.rootLayout.Add(focusDummmyView);
        }

        public void ShowAIHint()
        {
            quickLaunchLayout.OnAIHintShowChanged(true);
        }

        public void HideAIHint()
        {
            quickLaunchLayout.OnAIHintShowChanged(false);
        }

        /// <summary>
        /// The manual variants forward the same flag as ShowAIHint and HideAIHint.
        /// </summary>
        public void ShowAIHintManually()
        {
            quickLaunchLayout.OnAIHintShowChanged(true);
        }

        public void HideAIHintManually()
        {
            quickLaunchLayout.OnAIHintShowChanged(false);
        }

        public void ShowAppsList()
        {
            quickLaunchLayout.OnAppsLIstShowChanged(true);
        }

        public void HideAppsList()
        {
            quickLaunchLayout.OnAppsLIstShowChanged(false);
        }

        public void UpdateShowingMode()
        {
            quickLaunchLayout.UpdateShowingMode();
        }

        /// <summary>
        /// Making the dummy focusable and focusing it takes key focus away from the root and list.
        /// </summary>
        private void KillAppFocus()
        {
            focusDummmyView.Focusable = true;
            FocusManager.Instance.SetCurrentFocusView(focusDummmyView);
        }

        /// <summary>
        /// Returns the dummy view to non-focusable after KillAppFocus or AI hint loading made it
        /// focusable.
        /// </summary>
        public void UpdateFocusDummyView()
        {
            focusDummmyView.Focusable = false;
        }

        public void SetCurrentFocus(CurrentFocus focus)
        {
            quickLaunchLayout.SetCurrentFocus(focus);
        }

        public void SetCurrentFocusToAIHint()
        {
            quickLaunchLayout.SetFocusToAIHint(0);
        }

        public void SetGadgetLeftPadding(int padding)
        {
            quickLaunchLayout.SetGadgetLeftPadding(padding);
        }
    }
}
