/*
 * Hosts the search UI as a plugin that a host application drives through the UIPlugIn lifecycle
 * calls: Init, SetData, Show, Hide, Pause, Resume and Destroy. The constructor starts background
 * tasks that warm up singletons, load the text-resource assemblies for the menu language and start
 * voice support. Init records the caller ID in a static field, builds the ViewManager on the
 * supplied root layout, optionally starts TTS, and registers window and EventMediator handlers.
 * Show, SetData, Resume and Destroy branch on whether the caller is the search-all app and on the
 * shared StateMachine.EnterPointState flags. Show returns early while viewMgr is null, so Init has
 * to run before it can show anything.
 */
using System;
using System.Diagnostics;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;
using Tizen.TV.FLUX.Component.Extension;
using SearchTextResources.TextResources;
using System.Runtime.Loader;
using System.Globalization;
using System.Threading.Tasks;
using Tracing_CS;

namespace Tizen.TV.Service.CommonSearch
{
    public class CommonSearch : UIPlugIn
    {
        #pragma warning disable 1591
        private delegate void SealEventHandler(object sender, bool isReady);
        /// <summary>
        /// Static, so every instance shares it; Init sets it, and Show, Destroy, OnExit, SetData
        /// and the key handler compare it with the search-all and store app names.
        /// </summary>
        private static string callerID;
        private object parentObject;
        private ViewManager viewMgr;
        private UIPlugInEventHandler hideHandler;
        /// <summary>
        /// Holds the handlers combined through the SealReadyEvent accessors below.
        /// </summary>
        private SealEventHandler sealReadyCallbacks;
        /// <summary>
        /// Set to true only by Show on the non-preloading path, and cleared by Hide and Pause;
        /// Show's preloading branch and the Search key read it.
        /// </summary>
        private bool isCommonSearchLaunched = false;
        /// <summary>
        /// Each of these flags guards a one-off init step: the code sets the flag before running
        /// the step, so later Show, Resume or delayed-init calls skip it.
        /// </summary>
        private bool isVoiceInit = false;
        private bool isBixbyInit = false;
        /// <summary>
        /// Set by SetData the first time the search-all caller passes data; after that, a
        /// preloading request only sets doNotShow.
        /// </summary>
        private bool isPreloaded = false;
        private bool isDevicePowerStateChangedCallbackRegistered = false;
        /// <summary>
        /// Static so that Destroy can unsubscribe the same delegate that
        /// RegisterStateChangedCallbackSync added.
        /// </summary>
        private static EventHandler<PowerStateChangedEventArgs> DevicePowerStateChangedCallback;
        /// <summary>
        /// Reset and possibly set by each SetData call for the search-all caller; while true, Show
        /// returns at once.
        /// </summary>
        private bool doNotShow = false;
        #pragma warning restore 1591

        /// <summary>
        /// Constructor
        /// </summary>
        public CommonSearch()
        {
            SearchLogger.Log("commonsearch constructor");
            FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor START");
            try
            {
                // Four independent fire-and-forget tasks; each catches and logs its own
                // exceptions, so a failure in one does not stop the others or the constructor.
                _ = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 111");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 111");
                        // Earlier getting this values
                        TVStatusGetter.Instance.UpdateInfoFromVconf();
                        // Each Instance read is discarded, so the only effect is whatever work
                        // those getters do, which happens here on the background task.
                        _ = ImageCachePluginWrapper.Instance;
                        _ = RecentSelectionImageCache.Instance;
                        _ = ParentLockPluginWrapper.Instance;
                        _ = FunctionProvider.Instance.IsSupportUMD();

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 111");
                        SearchLogger.Log("commonsearch task out 111");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });
                _ = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 444");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 444");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch get current appid start ");
                        // Looks up the app ID of the current process, so the search storage and
                        // recommendation singletons are created only when running inside the
                        // search-all app.
                        var appid = ApplicationManager.GetAppId(Process.GetCurrentProcess().Id);
                        Process.GetCurrentProcess().Dispose();
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch get current appid end");
                        if (appid == CommonFunction.GetSearchAllAppName())
                        {
                            _ = SearchStorage.Instance;
                            _ = RecommendationRowsCollection.Instance;
                        }

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 444");
                        SearchLogger.Log("commonsearch task out 444");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });
                _ = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 555");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 555");
                        SearchLogger.Log("start load text resources dll");
                        // Resource assemblies sit under shared/res/ in the path from
                        // GetCommonSearchPath; the culture-specific satellite goes in a subfolder
                        // named after the .NET culture.
                        var LoadPath = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/";
                        SearchLogger.Log("Load dll path: " + LoadPath);
                        // callerID is set in Init, so if this task runs before Init it is still
                        // null, the comparison fails, and the main SearchTextResources assembly is
                        // loaded.
                        if (callerID != CommonFunction.GetSearchAllAppName())
                        {
                            SearchLogger.Log("store need to load SearchTextResources dll");
                            _ = AssemblyLoadContext.Default.LoadFromAssemblyPath(LoadPath + "SearchTextResources.dll");
                        }
                        else
                        {
                            SearchLogger.Log(
                                "search all do not need to load SearchTextResources dll");
                        }
                        SystemSettings.GetValueString(SystemSettingsKey.MenuLanguage, out string menuLanguage);
                        // The Tizen menu-language value is converted to a .NET culture name, which
                        // is used both as the satellite folder name and for the CultureInfo below.
                        var dotnetLanguage = CommonFunction.TizenToDotnetLocale(menuLanguage);
                        SearchLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + dotnetLanguage);
                        // For a culture name such as fr-FR this loads
                        // shared/res/fr-FR/SearchTextResources.resources.dll; if the file is
                        // missing, the exception skips the Culture assignment and is logged below.
                        _ = AssemblyLoadContext.Default.LoadFromAssemblyPath(LoadPath + dotnetLanguage + "/SearchTextResources.resources.dll");
                        SearchLogger.Log("end load text resources dll");

                        // Setting Resources.Culture makes later string lookups resolve against the
                        // satellite assembly loaded above.
                        Resources.Culture = new CultureInfo(dotnetLanguage);
                        SearchLogger.Log("Resources.Culture.englishName = " + Resources.Culture.EnglishName);
                        // Reading one resource string makes the resource lookup run now, on this
                        // task, instead of at the first lookup elsewhere.
                        _ = Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 555");
                        SearchLogger.Log("commonsearch task out 555");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });
                _ = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in vvv");
                        // Init runs the same guarded block, so whichever task first sees
                        // isVoiceInit false calls InitVoice.
                        if (!isVoiceInit)
                        {
                            isVoiceInit = true;
                            InitVoice();
                        }

                        SearchLogger.Log("commonsearch task out vvv");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }

            FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor END");
        }

        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }

        private event SealEventHandler SealReadyEvent
        {
            add
            {
                this.sealReadyCallbacks += value;
            }

            remove => this.sealReadyCallbacks -= value;
        }

        /// <summary>
        /// Stores the caller ID and hide callback, builds the search root on parentView, starts TTS
        /// when the system supports it, and then runs InitCommonSearch to register events.
        /// parentView must be a RootLayout: when it is not null, the cast below throws for any
        /// other type, and Init does not catch that.
        /// </summary>
        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler hideAction)
        {
            SearchLogger.Log("commonsearch init");
            SearchLogger.Log("commonsearch version : " + FunctionProvider.Instance.GetCommonSearchVer());
            // The same guarded voice init as in the constructor, repeated here as a background
            // task.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in vvv");
                        if (!isVoiceInit)
                        {
                            isVoiceInit = true;
                            InitVoice();
                        }

                        SearchLogger.Log("commonsearch task out vvv");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });

            SearchLogger.Log("callerID : " + callerID);
            // The parameter shadows the static field, so the class name is needed to assign the
            // field; CommonFunction keeps its own copy through SetCallerID.
            CommonSearch.callerID = callerID;
            CommonFunction.SetCallerID(callerID);
            // Only the store caller sets up the FLUX component extensions.
            if (callerID == CommonFunction.GetStoreAppName())
            {
                SearchLogger.I("launch form store123");
                ComponentExtensionEntry.Initialize();
                /// ComponentExtension Setting
            }

            // hideHandler is invoked by OnExit and OnForceExit, so a null hideAction makes those
            // handlers throw.
            this.hideHandler = hideAction;
            this.parentObject = parentView;

            if (this.parentObject != null)
            {
                SearchLogger.Log("----- parentObject != null, preloadng == false case, call RootView.UpdateLayout() at here, try to optimize 301 performance ");

                // Reuses an existing ViewManager, so a second Init on the same instance builds a
                // new search root on the same manager.
                if (viewMgr == null)
                {
                    SearchLogger.Log("create main view");
                    this.viewMgr = new ViewManager();
                }

                this.viewMgr.CreateSearchRoot((RootLayout)this.parentObject);
            }

            if (SystemSettingsWrapper.Instance.GetTtsSupport())
            {
                SearchLogger.Log("start init tts");
                TtsWrapper.GetInstance().Init();
                SearchLogger.Log("end init tts");
                // Recording the init in the shared state lets Destroy call Deinitialize only when
                // TTS was actually started.
                StateMachine.EnterPointState.isTTSInit = true;
            }
            else
            {
                SearchLogger.Log("tts not support, not init TtsWrapper in launch time for saving performance, init it after UI-302");
            }

            InitCommonSearch();

            SearchLogger.Log("-----");
        }

        public override void Render(object viewinfo = null)
        {
        }

        /// <summary>
        /// Starts the voice-hint preload, registers window and mediator handlers, and asks
        /// TVStatusGetter to check whether data needs resetting, before dealing with the view. If
        /// no ViewManager exists yet (Init got a null parent), one is created without a root.
        /// Otherwise, RenderView runs only when a parent layout was supplied.
        /// </summary>
        private void InitCommonSearch()
        {
            SearchLogger.Log("Init");
            // Fire-and-forget: this is an async void method, so InitCommonSearch continues before
            // the voice hints are preloaded.
            DoInitAsyncWithOnCreate();

            RegisterEvent();

            TVStatusGetter.Instance.CheckIfNeedRestData();

            if (this.viewMgr == null)
            {
                SearchLogger.Log("create main view");
                this.viewMgr = new ViewManager();
            }
            else if (this.parentObject != null)
            {
                this.viewMgr.RenderView();
            }
        }

        /// <summary>
        /// Passes the current viewMgr to BixbyMgr, so the result depends on whether Init has
        /// already created it. Exceptions are logged, not rethrown.
        /// </summary>
        public void InitBixby()
        {
            SearchLogger.Log("");
            try
            {
                FunctionProvider.Instance.PerformanceCheck("INIT_BIXBY_START");
                BixbyMgr.Instance.Init(this.viewMgr);
                FunctionProvider.Instance.PerformanceCheck("INIT_BIXBY_END");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// If VoiceInteractionMgr.Init throws, PreloadRestPlugin is skipped and the exception is
        /// only logged.
        /// </summary>
        public void InitVoice()
        {
            SearchLogger.Log("");
            try
            {
                FunctionProvider.Instance.PerformanceCheck("INIT_VOICE_START");
                VoiceInteractionMgr.Instance.Init();
                ServerAPI.Instance.PreloadRestPlugin();
                FunctionProvider.Instance.PerformanceCheck("INIT_VOICE_END");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Subscribes AOVController's power-state handler to device state changes. The delegate is
        /// kept in the static field because Destroy unsubscribes it with -=.
        /// </summary>
        private void RegisterStateChangedCallbackSync()
        {
            FunctionProvider.Instance.PerformanceCheck("POWER_STATE_CALLBACK_REGISTER_START");

            DevicePowerStateChangedCallback = new EventHandler<PowerStateChangedEventArgs>(AOVController.Instance.OnPowerStateChanged);
            Deviced.StateChanged += DevicePowerStateChangedCallback;

            FunctionProvider.Instance.PerformanceCheck("POWER_STATE_CALLBACK_REGISTER_END");
        }

        /// <summary>
        /// Window focus and key handlers are always removed. Network events and the three mediator
        /// handlers are removed only when isExit is true, so Hide and Pause keep exit and language
        /// events alive while the window handlers are off.
        /// </summary>
        private void RemoveRegisteredEvent(bool isExit)
        {
            try
            {
                Window.Instance.FocusChanged -= WindowFocusChanged;
                Window.Instance.KeyEvent -= KeyEventHandler;

                if (isExit == true)
                {
                    NetworkUtil.Instance.UnregisterNetworkEvent();

                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, this.OnLocaleChanged);
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_EXIT, this.OnExit);
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FORCE_EXIT, this.OnForceExit);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Show and Resume call RemoveRegisteredEvent(true) just before this, so each handler is
        /// subscribed once rather than added again on every show.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                Window.Instance.FocusChanged += WindowFocusChanged;
                Window.Instance.KeyEvent += KeyEventHandler;

                EventMediator.On(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, this.OnLocaleChanged);
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_EXIT, this.OnExit);
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_FORCE_EXIT, this.OnForceExit);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// The first task only logs; the voice hints are preloaded in its continuation, which runs
        /// on the default scheduler.
        /// </summary>
        private async void DoInitAsyncWithOnCreate()
        {
            await Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("Starting to init async jobs...");
            }).ContinueWith(t =>
            {
                VoiceHintCollection.Instance.PreloadVoiceHint();
            });
        }

        /// <summary>
        /// Waits three seconds, then runs Bixby init and power-callback registration in a
        /// continuation on the UI task scheduler. The flags stop a later Show, Resume or delayed
        /// call from repeating either step.
        /// </summary>
        private async void DoInitAsync()
        {
            await Task.Delay(3000);
            await Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to init async jobs...");
                }).ContinueWith(t =>
                {
                    if (!isBixbyInit)
                    {
                        isBixbyInit = true;
                        InitBixby();
                    }

                    if (!isDevicePowerStateChangedCallbackRegistered)
                    {
                        isDevicePowerStateChangedCallbackRegistered = true;
                        RegisterStateChangedCallbackSync();
                    }

                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// For the search-all caller, this first starts Bixby and power-state setup, either at once
        /// or after a delay. It then re-registers handlers and decides from the entry-point state
        /// whether to hide, skip, or show and activate the window. Setup still happens when viewMgr
        /// is null, because that check comes after it.
        /// </summary>
        public override void Show(object viewinfo = null)
        {
            SearchLogger.Log("show commonsearch");
            if (doNotShow == true)
            {
                SearchLogger.Log("Do not show flag is set!! return!");
                return;
            }

            // Preloading that did not come from home initializes Bixby synchronously; every other
            // search-all show defers it through DoInitAsync.
            if (callerID == CommonFunction.GetSearchAllAppName())
            {
                if (StateMachine.EnterPointState.preloading == true && StateMachine.EnterPointState.launchFromHome == false)
                {
                    if (!isBixbyInit)
                    {
                        isBixbyInit = true;
                        SearchLogger.Log("Bixby module will be init sync mode!");
                        InitBixby();
                        // The tunable channel list is requested only in the same once-only step as
                        // the synchronous Bixby init.
                        Tuning.Instance.GetVCTuableCHListAsnyc();
                    }

                    if (!isDevicePowerStateChangedCallbackRegistered)
                    {
                        isDevicePowerStateChangedCallbackRegistered = true;
                        RegisterStateChangedCallbackSync();
                    }
                }
                else
                {
                    DoInitAsync();
                }
            }

            if (viewMgr == null)
            {
                SearchLogger.Log("main view is null, please invoke create search first");
                return;
            }

            // Clears any handlers left from an earlier show before subscribing again.
            RemoveRegisteredEvent(true);
            RegisterEvent();

            // Example: launched from Bixby with no need to show results and a full view type, so
            // the root and window are hidden and nothing else runs in Show.
            if (StateMachine.EnterPointState.launchFromBixby && !StateMachine.BixbyActionType.isNeedShowSearchResultView
                && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                /* [Bixby Launching Abnormal with Keyword] */
                /*
                If it is Bixby scenario with launchFromBixby and keyword, and still no any search result
                then it is still in preloading now, need to hide Search UI Root layout.
                */
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, hide root view");
                this.viewMgr.HideWindow();
                Window.Instance.Hide();
                return;
            }

            // The launch time is updated on both the preloading and the visible paths.
            TimeMgr.UpdateLaunchTime();
            if (StateMachine.EnterPointState.preloading == false)
            {
                SearchLogger.Log("MainView.mainViewData.preloading == false");

                // Launches from the voice interface or from Bixby end here, leaving the window
                // unchanged; ShowSearchViewByEnterPoint is not called for them.
                if (StateMachine.EnterPointState.launchFromVIF == true)
                {
                    SearchLogger.Log("StateMachine.EnterPointState.launchFromVIF == true");
                    return;
                }

                if (StateMachine.EnterPointState.launchFromBixby == true)
                {
                    SearchLogger.Log("StateMachine.EnterPointState.launchFromBixby == true");
                    return;
                }

                viewMgr.ShowSearchViewByEnterPoint();

                // A partial result view that is launched again switches to the full view; the
                // partial-to-full event is triggered, and the launchFromBixby flag is cleared.
                if (this.viewMgr.GetSearchRootLayout() != null
                    && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    // no more to load ui resource
                    SearchLogger.Log("launch partial UI, then launch from eden again, it should show full search view");
                    StateMachine.EnterPointState.isReLaunchFromHidePartial = true;
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL);
                    StateMachine.EnterPointState.launchFromBixby = false;
                }

                isCommonSearchLaunched = true;
                SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + StateMachine.SearchResultViewState.shownViewType.ToString());

                // The window is made opaque and shown when any of these is true: the caller is not
                // search-all; the device lacks UMD support and has no recent searches; every
                // landing-page image is loaded; or the view is not the initial landing page.
                // Example: search-all caller with UMD support, landing page, 3 of 5 images loaded,
                // so none holds and the window stays as it was.
                if (callerID != CommonFunction.GetSearchAllAppName()
                    || ((!FunctionProvider.Instance.IsSupportUMD() && RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 0)
                    || CommonFunction.GetLandingPageImageloadedCount() >= CommonFunction.GetLandingPageImageCount()
                    || StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE))
                {
                    if (StateMachine.EnterPointState.preloading == false)
                    {
                        SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                        Window.Instance.SetTransparency(false);
                        Window.Instance.Show();
                        Window.Instance.Activate();
                    }
                }
            }
            else
            {
                SearchLogger.Log("MainView.mainViewData.preloading == true");
                SearchLogger.Log("preloading time UTC timestamp = " + TimeMgr.GetLaunchedTime().ToString());
                // While preloading, TV info and voice listening are refreshed unless this is a
                // sidebar preload.
                if (!StateMachine.EnterPointState.isSidebarPreloading)
                {
                    BixbyMgr.Instance.GetTVInfo();
                    VoiceInteractionMgr.Instance.EnsureVIFListening();
                }

                // Once the search UI has been shown and not since hidden or paused, a preload
                // request does nothing more.
                if (isCommonSearchLaunched == true)
                {
                    SearchLogger.Log("search all has been show before , don't need do preload action");
                    return;
                }

                // A preload that arrives during a forced exit keeps the root view and window
                // hidden.
                if (StateMachine.EnterPointState.isDoingForceExit == true)
                {
                    this.viewMgr.HideWindow();
                    Window.Instance.Hide();
                }
            }
        }

        /// <summary>
        /// Clears the launched flag and removes only the window handlers, so the exit and language
        /// mediator handlers still fire while hidden. The ViewManager is kept for a later Show.
        /// </summary>
        public override void Hide(object viewinfo = null)
        {
            SearchLogger.Log("hide commonsearch");

            isCommonSearchLaunched = false;

            RemoveRegisteredEvent(false);

            if (this.viewMgr != null)
            {
                SearchLogger.Log("main view did not destory now");
                this.viewMgr.HideView();
            }
        }

        /// <summary>
        /// Removes every handler, stops slive listening, disposes the image downloader, and ends
        /// TTS only if Init started it. For the search-all caller it also stops Bixby, stops voice
        /// listening and removes the power callback. viewMgr is set to null, so a later Show
        /// returns early until Init runs again.
        /// </summary>
        public override void Destroy(object viewinfo = null)
        {
            try
            {
                SearchLogger.Log("destory commonsearch");
                RemoveRegisteredEvent(true);
                Tuning.Instance.RemoveSliveEventListener();

                ImageDownloadManager.Instance.Dispose();
                if (StateMachine.EnterPointState.isTTSInit == true)
                {
                    SearchLogger.Log("call tts Deinitialize");
                    TtsWrapper.GetInstance().Deinitialize();
                    StateMachine.EnterPointState.isTTSInit = false;
                }
                else
                {
                    SearchLogger.Log("tts not init, not need call tts Deinitialize");
                }

                if (callerID == CommonFunction.GetSearchAllAppName())
                {
                    BixbyMgr.Instance.Deinitialize();
                    VoiceInteractionMgr.Instance.StopVIFListening();

                    SearchLogger.Log("[AOV] deregister power event...");
                    // Unsubscribes the delegate stored by RegisterStateChangedCallbackSync.
                    Deviced.StateChanged -= DevicePowerStateChangedCallback;
                    SearchLogger.Log("[AOV] deregister power event... end.");
                }

                if (this.viewMgr != null)
                {
                    SearchLogger.Log("main view did not destory now");
                    this.viewMgr.DestoryView();
                    this.viewMgr = null;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Handles COMMONSEARCH_EXIT. For callers other than search-all it clears the REST ID being
        /// parsed and sends a page-out KPI using pgExitMethod, which the key handler sets to
        /// "return" or "exit". It then asks the host to hide the plugin.
        /// </summary>
        public void OnExit(object o)
        {
            SearchLogger.Log("commonsearch version is:" + FunctionProvider.Instance.GetCommonSearchVer());

            if (callerID != CommonFunction.GetSearchAllAppName())
            {
                StateMachine.SearchResultViewState.currentParsingRestID = "";
                KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
            }

            this.hideHandler(null, null);
        }

        /// <summary>
        /// Handles COMMONSEARCH_FORCE_EXIT by asking the host to hide the plugin, without the
        /// cleanup OnExit does.
        /// </summary>
        public void OnForceExit(object o)
        {
            SearchLogger.Log("");
            this.hideHandler(null, null);
        }

        /// <summary>
        /// Focus changes during preloading are ignored. Otherwise the new focus state goes to an
        /// open detail view, and the view is then activated or deactivated. Losing focus also
        /// clears the focus manager's focus.
        /// </summary>
        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("WINDOW_FOCUS_CHANGED_" + e.FocusGained + "_START");
            SearchLogger.Log("windows focus status: " + e.FocusGained);
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            if (StateMachine.EnterPointState.preloading)
            {
                SearchLogger.Log("window active when preload, do nothing");
                return;
            }

            if (StateMachine.DetailViewState.isShown == true)
            {
                if (DHDetailView.Instance.DHdetailInstance != null)
                {
                    SearchLogger.Log("-----send windows focus state to ContentsBrowserDetail");
                    DHDetailView.Instance.DHdetailInstance.WinFocusChange(e.FocusGained);
                }
            }

            if (e.FocusGained)
            {
                if (this.viewMgr != null)
                {
                    this.viewMgr.Active();
                }
            }
            else
            {
                SearchLogger.Log("windows deactive");
                if (this.viewMgr != null)
                {
                    this.viewMgr.Deactive();
                    FocusManager.Instance.ClearFocus();
                }
            }

            FunctionProvider.Instance.PerformanceCheck("WINDOW_FOCUS_CHANGED_" + e.FocusGained + "_END");
        }

        /// <summary>
        /// Only key-down events are handled. Back and Exit can trigger COMMONSEARCH_EXIT through
        /// the mediator. Afterwards every key-down is passed to QuickKeyController unless a detail
        /// view is shown; the early return in the Search case skips that.
        /// </summary>
        private void KeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        // In the partial result view, Back exits and records "return" as the KPI
                        // exit method. In the full view it clears the keyword, refocuses the entry
                        // view and triggers clearing of the full view's data.
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            KpiLogger.Instance.pgExitMethod = "return";
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                        else
                        {
                            viewMgr.SetEntryViewKeyword("");
                            viewMgr.SetFocusToEntryView();
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
                        }

                        break;
                    case "XF86Search":
                        // Search is ignored until Show has run the visible path, and it exits only
                        // for the search-all caller.
                        if (!isCommonSearchLaunched)
                        {
                            SearchLogger.Log("common search did not shown, do nothing");
                            return;
                        }

                        if (callerID == CommonFunction.GetSearchAllAppName())
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }

                        break;
                    case "XF86Exit":
                        // The exit method is recorded on every Exit key press, but the exit event
                        // is triggered only from the partial result view.
                        KpiLogger.Instance.pgExitMethod = "exit";
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }

                        break;

                    default:
                        break;
                }

                if (StateMachine.DetailViewState.isShown == false)
                {
                    QuickKeyController.Instance.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                }
            }
        }

        /// <summary>
        /// Re-registers all handlers, resumes and activates the view, and, for the search-all
        /// caller, runs any voice init or power-callback registration that has not happened yet.
        /// </summary>
        public override void Resume(object viewinfo = null)
        {
            SearchLogger.Log("ResumeView");
            RemoveRegisteredEvent(true);
            RegisterEvent();

            if (viewMgr != null)
            {
                viewMgr.ResumeView();
                viewMgr.Active();
            }

            if (callerID == CommonFunction.GetSearchAllAppName())
            {
                if (!isVoiceInit)
                {
                    isVoiceInit = true;
                    InitVoice();
                }

                if (!isDevicePowerStateChangedCallbackRegistered)
                {
                    isDevicePowerStateChangedCallbackRegistered = true;
                    RegisterStateChangedCallbackSync();
                }
            }
        }

        /// <summary>
        /// Clears the launched flag, removes only the window handlers, deactivates and pauses the
        /// view, and also pauses the detail view when one is shown.
        /// </summary>
        public override void Pause(object viewinfo = null)
        {
            SearchLogger.Log("PauseView");

            isCommonSearchLaunched = false;

            RemoveRegisteredEvent(false);

            if (viewMgr != null)
            {
                viewMgr.Deactive();
                viewMgr.PauseView();
            }

            SearchLogger.Log("StateMachine.DetailViewState.isShown = " + StateMachine.DetailViewState.isShown.ToString());
            if (StateMachine.DetailViewState.isShown == true)
            {
                DHDetailView.Instance.PauseView();
            }
        }

        /// <summary>
        /// For callers other than search-all, a non-null data value becomes the keyword; a
        /// non-string value is stored as null by the as cast. For search-all, the outcome depends
        /// on whether a preload has happened before and whether this call is a preload.
        /// </summary>
        public override void SetData(object data)
        {
            SearchLogger.Log("invoke this callback to cook data");

            if (callerID != CommonFunction.GetSearchAllAppName())
            {
                if (data != null)
                {
                    StateMachine.EnterPointState.strKeyWords = data as string;
                    SearchLogger.Log("show commonsearch with keyword : " + StateMachine.EnterPointState.strKeyWords);
                }
            }
            else
            {
                bool isPreloadingNow = StateMachine.EnterPointState.CheckPreloading(data);

                doNotShow = false;

                // Already preloaded and preloading again: only voice listening is refreshed, and
                // doNotShow makes the next Show return without touching the existing entry state.
                if (isPreloaded == true && isPreloadingNow == true)
                {
                    // If starts from eden case and preloadLLT flag true, it needs to show before nbo.
                    // So set Do not show flag and just preloading voice connection.
                    SearchLogger.Log("Preloaded before, and preloading case, set do not show flag.");
                    VoiceInteractionMgr.Instance.EnsureVIFListening();
                    doNotShow = true;
                    return;
                }

                // In the other three cases, the entry state is cleared and rebuilt from data, and
                // isPreloaded ends up true.
                if (isPreloaded == true && isPreloadingNow == false)
                {
                    SearchLogger.Log("Preloaded before, and is *NOT* preloading case, proceed...");
                    StateMachine.EnterPointState.ClearState();
                    if (data != null)
                    {
                        StateMachine.EnterPointState.ChangeState(data);
                    }
                }
                else if (isPreloaded == false && isPreloadingNow == true)
                {
                    SearchLogger.Log("*NOT* Preloaded before, and preloading case, proceed...");
                    isPreloaded = true;
                    StateMachine.EnterPointState.ClearState();
                    if (data != null)
                    {
                        StateMachine.EnterPointState.ChangeState(data);
                    }
                }
                else
                {
                    SearchLogger.Log("*NOT* Preloaded before, and is *NOT* preloading case, proceed...");
                    isPreloaded = true;
                    StateMachine.EnterPointState.ClearState();
                    if (data != null)
                    {
                        StateMachine.EnterPointState.ChangeState(data);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public override object GetData()
        {
            return null;
        }

        public override void SetFocus(object viewinfo = null)
        {
        }

        /// <summary>
        /// Handles COMMONSEARCH_MENU_LANGUAGE_CHANGED. It reloads the satellite resource assembly
        /// for the new menu language and switches Resources.Culture. Even if the load fails it
        /// still sets the culture, then notifies listeners of the language change and of the
        /// current OSD reversal flag.
        /// </summary>
        public void OnLocaleChanged(object o)
        {
            //Set locale setting
            SystemSettings.GetValueString(SystemSettingsKey.MenuLanguage, out string menuLanguage);
            var dotnetLanguage = CommonFunction.TizenToDotnetLocale(menuLanguage);
            SearchLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + dotnetLanguage);
            try
            {
                _ = AssemblyLoadContext.Default.LoadFromAssemblyPath(FunctionProvider.Instance.GetCommonSearchPath()
                    + "shared/res/" + dotnetLanguage + "/SearchTextResources.resources.dll");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }

            Resources.Culture = new CultureInfo(dotnetLanguage);

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE);

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_OSD_REVERSE, FunctionProvider.Instance.IsOSDReversed());
        }

        /// <summary>
        /// Only records a trace value and logs; a tracing failure is caught, so the log line still
        /// runs.
        /// </summary>
        private static void Main(string[] args)
        {
            try
            {
                Tracer.TraceValue(0, "SEARCHALL:MAIN");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
            SearchLogger.Log("main function");
        }
    }
}
