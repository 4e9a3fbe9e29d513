/*
 * Builds and drives the store's main page. RenderView hangs a background layout under the root
 * layout; on flip products it adds an open view with a fixed-size inner layout. It renders the
 * header into that parent and asks MainViewModel for data, taken from the cache, from the server,
 * or in retail mode as USB-installed apps only. Mediator events then render the content or the
 * empty view, move focus, scroll lists into view and relayout. Once a list has drawn, or the empty
 * view is shown, a root key handler is attached. The flags bIsShow, bIsFecthing and bFirstEnter
 * carry state between RenderView, ShowView, HideView and the event handlers, and the current lists
 * also feed the KPI page reports.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using System.Text;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Page view whose lifecycle is RenderView once with a non-null ViewInfo, then any number of
    /// ShowView/HideView pairs, with ResumeView restoring focus and DestroyView releasing
    /// everything.
    /// </summary>
    internal class MainView : BaseView
    {
        /// <summary>
        /// Root layout from CommonFunctions.GetRootParent; it hosts mainBgLayout, gets
        /// KeyEventHandler attached once content is ready, and is disposed in DestroyView.
        /// </summary>
        private MainRoot mainRootLayout = null;
        /// <summary>
        /// Container that the header and content views are built into, chosen in RenderView; it
        /// must be set before RenderHeaderView, RenderMainContentView or RenderEmptyView run.
        /// </summary>
        private Layout parentLayout = null;

        private Layout mainBgLayout = null;
        private MainHeaderView headerView = null;
        private MainBannerView bannerView = null;
        private MainContentView contentView = null;

        /// <summary>
        /// Looked up once in the constructor and used for every fetch and for the category list
        /// that deeplink focus matches against.
        /// </summary>
        private MainViewModel mainViewModel = null;
        /// <summary>
        /// Last ViewInfo passed to RenderView or ShowView; SetDefaultFocus reads its navigate and
        /// current parameters, and OnHideToBackground clears it.
        /// </summary>
        private ViewInfo mainViewInfo = null;

        /// <summary>
        /// This field and mainOpenViewLayout are only created on flip products, via
        /// CreateWindowOpenView.
        /// </summary>
        private OpenView windowOpenView = null;
        private Layout mainOpenViewLayout = null;

        /// <summary>
        /// True between ShowView and HideView/DestroyView; OnSetInitialFocus does nothing while it
        /// is false.
        /// </summary>
        private bool bIsShow = false;
        /// <summary>
        /// Result of the last FetchCacheData call, used here only in log output.
        /// </summary>
        private bool bUsingCache = false;
        /// <summary>
        /// Set when a cache or server fetch starts and cleared by HideView, so that ShowView starts
        /// a new fetch only while no content exists and none is in progress.
        /// </summary>
        private bool bIsFecthing = false;
        /// <summary>
        /// Makes the first ShowView defer the enter-page KPI to a 5 second timer, while later
        /// ShowView calls set focus and send the KPI at once.
        /// </summary>
        private bool bFirstEnter = true;
        private static bool bContentExistTempory = false;
        public static bool BContentExistTempory 
        {
            // Set to true by OnShowMainContent and OnShowMainEmpty and never set back to false in
            // this class, so other classes can tell that the main page has shown something.
            get { return bContentExistTempory; }
        }
        /// <summary>
        /// One-shot timer created by StartTimer; only one exists at a time because StartTimer stops
        /// the previous one.
        /// </summary>
        private Timer timer = null;

        public MainView()
        {
            // ViewName has to be assigned before the view model lookup below, because the
            // container is keyed by it.
            ViewName = "MainView";

            mainViewModel = ViewModelContainer.GetViewModel(ViewName, this) as MainViewModel;
        }

        /// <summary>
        /// With a null viewInfo, only the two log checks run and nothing is built or subscribed.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            HWCLog.LogCheck("MAINVIEW_RENDERVIEW_START");
            AppsLogger.Log("RenderView!");
            if (viewInfo != null)
            {
                mainViewInfo = viewInfo;
                //Create layout
                CreatebgLayout();
                // Must follow CreatebgLayout, which creates both candidate layouts; on flip
                // products content goes into the fixed-size open-view layout, otherwise straight
                // into the background layout.
                parentLayout = CommonStatusFunction.IsFlipProduct() ? mainOpenViewLayout : mainBgLayout;
                // Header and content sit directly against each other in the vertical layout.
                parentLayout.LayoutParam.ItemGap = 0;

                //Add listener
                AddEventListener();
                //Render
                RenderHeaderView();
                // Listeners are added before the fetch starts, so any show-content or
                // empty-content event raised during or after it reaches this view.
                FetchData();

                // These six handlers are subscribed only here and removed only in DestroyView, so
                // unlike the three in AddEventListener they stay active while the page is hidden.
                EventMediator.On("EVENT_MAIN_LIST_DRAWDONE", OnMainListDrawDone);
                EventMediator.On("EVENT_MAIN_SET_FOCUS", OnSetInitialFocus);
                EventMediator.On("EVENT_MAIN_SET_DEFAULT_FOCUS", SetDefaultFocus);
                EventMediator.On("EVENT_SCROLL_LIST_ON_SCREEN", ScrollCurrentListOnScreen);
                EventMediator.On("EVENT_HIDE_APP", OnHideToBackground);
                EventMediator.On("EVENT_MAIN_UPDATE_LAYOUT", UpdateLayout);
            }
            HWCLog.LogCheck("MAINVIEW_RENDERVIEW_END");
        }

        /// <summary>
        /// Handler for EVENT_MAIN_UPDATE_LAYOUT; it relayouts the whole tree under the root layout.
        /// </summary>
        private void UpdateLayout(object obj)
        {
            AppsLogger.Log("UpdateLayout");
            CommonFunctions.UpdateLayout(mainRootLayout, "");
        }

        /// <summary>
        /// Creates a transparent vertical layout that fills the root, widened to the UI area, and
        /// adds it to the root before any child is built inside it.
        /// </summary>
        private void CreatebgLayout()
        {
            AppsLogger.Log("");

            mainRootLayout = CommonFunctions.GetRootParent();
            mainBgLayout = new Layout(LayoutTypes.LINEAR_VERTICAL);
            mainBgLayout.Name = "MainBgLayout";
            mainBgLayout.BackgroundColor = Color.Transparent;
            mainBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            mainBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            mainBgLayout.LayoutParam.ExpandWidthToUIArea = true;

            mainRootLayout.Add(mainBgLayout);

            //add flip open view
            if (CommonStatusFunction.IsFlipProduct())
            {
                // The open view is placed inside mainBgLayout, so that layout has to be attached
                // first.
                CreateWindowOpenView();
            }
        }

        /// <summary>
        /// Each of the two parts is created only when its field is null, so repeated calls do not
        /// add duplicates; the open view fills the background layout, and the inner layout has a
        /// fixed size taken from the flip screen constants.
        /// </summary>
        private void CreateWindowOpenView()
        {
            AppsLogger.Log("");
            if (null == windowOpenView)
            {
                windowOpenView = new OpenView("C_OpenView_02");
                windowOpenView.Name = "windowOpenView";
                windowOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
                windowOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;

                // When mainBgLayout is null the open view is created but not attached anywhere.
                mainBgLayout?.Add(windowOpenView);
            }
            if (null == mainOpenViewLayout)
            {
                mainOpenViewLayout = new Layout(LayoutTypes.LINEAR_VERTICAL);
                mainOpenViewLayout.Name = "mainOpenViewLayout";
                mainOpenViewLayout.BackgroundColor = Color.Transparent;
                mainOpenViewLayout.UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP);
                mainOpenViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                mainOpenViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;

                windowOpenView?.Add(mainOpenViewLayout);
            }
        }

        /// <summary>
        /// Calls RemoveEventListener first, so a second call, such as ShowView after RenderView,
        /// re-registers these three handlers instead of adding them again on top.
        /// </summary>
        public void AddEventListener()
        {
            AppsLogger.Log("");
            RemoveEventListener();

            EventMediator.On("EVENT_SHOW_MAIN_CONTENT", OnShowMainContent);
            EventMediator.On("EVENT_SHOW_MAIN_EMPTY_CONTENT", OnShowMainEmpty);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        /// <summary>
        /// Detaches the three handlers that are only meant to run while the page is shown; called
        /// by HideView, DestroyView and AddEventListener.
        /// </summary>
        public void RemoveEventListener()
        {
            AppsLogger.Log("");
            EventMediator.Remove("EVENT_SHOW_MAIN_CONTENT", OnShowMainContent);
            EventMediator.Remove("EVENT_SHOW_MAIN_EMPTY_CONTENT", OnShowMainEmpty);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        /// <summary>
        /// Marks the page shown, restarts the banner ads, and relayouts after a screen rotation. It
        /// then either schedules or sends the enter KPI, re-subscribes the content events and
        /// refetches if needed.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("ShowView");
            bIsShow = true;
            // Overwrites the stored info even with null, which sends SetDefaultFocus to the
            // first-list fallback.
            this.mainViewInfo = viewInfo;

            if (contentView != null)
            {
                AppsLogger.Log("ShowADView");
                contentView.BannerView?.ShowADView();
            }

            if (mainBgLayout != null)
            {
                mainBgLayout.Show();
            }

            // mainRootLayout is read without a null check, so ShowView relies on RenderView having
            // run with a non-null ViewInfo.
            if (mainRootLayout.CheckAngleChange())
            {
                // After a rotation the background, scroll view and content layout are relaid out,
                // and the banner gets the new angle data.
                CommonFunctions.UpdateLayout(mainBgLayout);
                contentView?.ContentScrollView.UpdateLayout();
                CommonFunctions.UpdateLayout(contentView?.BgLayout);
                contentView?.BannerView?.RotateChangeEvent(mainRootLayout.AngleData);
            }

            AppsKPILogger.EnterPageTemp("P01_MAIN");
            if (bFirstEnter == true)
            {
                // The first entry skips the immediate focus because focus on first entry is set
                // when EVENT_MAIN_LIST_DRAWDONE arrives; the KPI goes out from TimerTick after
                // 5000 ms.
                StartTimer(5000);
            }
            else
            {
                SetDefaultFocus();
                EnerMainPageKPI();
            }

            AddEventListener();

            // Covers a fetch that HideView interrupted (it clears bIsFecthing) before any content
            // or empty view arrived, so the next show starts a fresh fetch.
            if (!bContentExist && !bIsFecthing)
            {
                FetchData();
            }
            bFirstEnter = false;
        }

        /// <summary>
        /// Stores the page KPI option before the page is marked hidden, then hides layouts and ads,
        /// detaches the content listeners and removes any loading indicator.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("HideView!");

            UpdateKPIOption();

            bIsShow = false;
            // Clearing this lets the next ShowView fetch again if no content has arrived yet.
            bIsFecthing = false;

            if (mainBgLayout != null)
            {
                mainBgLayout.Hide();
            }

            if (contentView != null)
            {
                AppsLogger.Log("HideADView");
                contentView.BannerView?.HideADView();
            }

            RemoveEventListener();
            LoadingView.Instance.HideLoading();

            AppsKPILogger.LeavePageTemp("P01_MAIN");
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
        }

        /// <summary>
        /// Restores focus to the widget saved in the current view parameter; a parameter that is
        /// not an AppsViewInfo yields a null focus target.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");

            //Resume to last focus
            if (viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                AppsViewInfo currentViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                AppsLogger.Log("focusWidgetID:" + currentViewInfo?.FocusWidgetID);
                StoreFocusController.SetFocus(currentViewInfo?.FocusWidget);
            }
        }

        /// <summary>
        /// Unsubscribes every mediator handler first, so no event reaches views that are about to
        /// be destroyed, then destroys the child views, disposes the layouts from the innermost
        /// outward and finally calls the base teardown.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");

            EventMediator.Remove("EVENT_MAIN_LIST_DRAWDONE", OnMainListDrawDone);
            EventMediator.Remove("EVENT_MAIN_SET_FOCUS", OnSetInitialFocus);
            EventMediator.Remove("EVENT_MAIN_SET_DEFAULT_FOCUS", SetDefaultFocus);
            EventMediator.Remove("EVENT_SCROLL_LIST_ON_SCREEN", ScrollCurrentListOnScreen);
            EventMediator.Remove("EVENT_HIDE_APP", OnHideToBackground);
            EventMediator.Remove("EVENT_MAIN_UPDATE_LAYOUT", UpdateLayout);
            RemoveEventListener();

            if (headerView != null)
            {
                headerView.DestroyView();
                headerView = null;
            }

            if (bannerView != null)
            {
                bannerView.DestroyView();
                bannerView = null;
            }

            if (contentView != null)
            {
                contentView.DestroyView();
                contentView = null;
            }

            if (null != noContentButton)
            {
                noContentButton.FocusGained -= OnFocusGained;
            }

            if (mainBgLayout != null)
            {
                CommonFunctions.ComponentDispose(mainBgLayout);
                mainBgLayout = null;
            }

            if (mainOpenViewLayout != null)
            {
                CommonFunctions.ComponentDispose(mainOpenViewLayout);
                mainOpenViewLayout = null;
            }

            if (windowOpenView != null)
            {
                CommonFunctions.ComponentDispose(windowOpenView);
                windowOpenView = null;
            }

            if (mainRootLayout != null)
            {
                // The key handler is detached before the root is disposed, because it was attached
                // to that layout in OnMainListDrawDone or OnShowMainEmpty.
                mainRootLayout.KeyEvent -= KeyEventHandler;
                CommonFunctions.ComponentDispose(mainRootLayout);
                mainRootLayout = null;
            }

            base.DestroyView();

            bIsShow = false;
        }

        /// <summary>
        /// The header is built only once into parentLayout; later calls leave the existing header
        /// untouched.
        /// </summary>
        private void RenderHeaderView()
        {
            HWCLog.LogCheck("MAINVIEW_RENDER_HEADERVIEW_START");
            if (headerView == null)
            {
                headerView = new MainHeaderView(parentLayout);
                headerView.RenderView();
            }
            HWCLog.LogCheck("MAINVIEW_RENDER_HEADERVIEW_END");
        }

        /// <summary>
        /// Starts loading the page data in one of three ways. Retail mode asks only for
        /// USB-installed apps. Otherwise cached data is used when FetchCacheData returns true, and
        /// if it does not, the loading indicator is shown and the latest data and the EU user-count
        /// data are requested from the server.
        /// </summary>
        private void FetchData()
        {
            AppsLogger.Log("");

            // In retail mode, only get USB installed apps.
            if (CommonStatusFunction.IsRetailMode())
            {
                AppsLogger.Log("Retail mode, just need get USB installed apps.");
                mainViewModel.GetUSBInstalledApp();
                return;
            }

            // The retail path above returns before this point, so bIsFecthing stays false in
            // retail mode.
            bIsFecthing = true;
            bUsingCache = mainViewModel.FetchCacheData();
            if (bUsingCache)
            {
                AppsLogger.Log("Using Cache data");
            }
            else
            {
                AppsLogger.Log("There is no cache data, request server data.");
                LoadingView.Instance.ShowLoading();
                mainViewModel.FetchLatestData();

                AppsLogger.Log("Get EU UserCount data in the first time.");
                mainViewModel.FetchEUUserCountData();
            }
        }

        /// <summary>
        /// Runs when the main lists have finished drawing: it attaches the root key handler and
        /// then applies default focus; any exception is logged and the handler returns normally.
        /// </summary>
        private void OnMainListDrawDone(object obj)
        {
            try
            {
                HWCLog.LogCheck("ON_MAINLIST_DRAW_DONE_START");
                AppsLogger.Log("this.bIsShow:" + bIsShow + ",this.bUsingCache:" + bUsingCache);

                // Keys are handled only from this point, once lists exist that the key paths and
                // focus can act on.
                mainRootLayout.KeyEvent += KeyEventHandler;

                SetDefaultFocus();
                HWCLog.LogCheck("ON_MAINLIST_DRAW_DONE_END");
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception = " + e.ToString());
            }
        }

        /// <summary>
        /// Dropping the stored info makes the next SetDefaultFocus without an argument fall through
        /// to focusing the first list.
        /// </summary>
        private void OnHideToBackground(object obj)
        {
            AppsLogger.Log("");
            mainViewInfo = null;
        }

        /// <summary>
        /// Chooses where focus goes in three tiers. A pending public TV deeplink comes first, then
        /// the focus saved in the current view parameter, then the first visible list.
        /// </summary>
        public void SetDefaultFocus(object obj = null)
        {
            AppsLogger.Log("viewInfo = " + mainViewInfo);
            AppsLogger.Log("AppController.DeeplinkToMainPublicTVList = " + AppController.DeeplinkToMainPublicTVList);
            // This reads as Deeplink != null && ((navigate parameter present) || obj != null);
            // this branch always returns, so when contentView or the category list is not ready
            // the deeplink stays pending and focus is not touched.
            if (AppController.DeeplinkToMainPublicTVList != null && (mainViewInfo != null && mainViewInfo.navigateViewInfo.Parameter != null || obj != null))
            {
                AppsViewInfo viewInfo;
                if (obj != null)
                {
                    AppsLogger.Log("viewInfo.navigateViewInfo.Parameter == " + obj.ToString());
                    viewInfo = (AppsViewInfo)obj;
                }
                else
                {
                    AppsLogger.Log("viewInfo.navigateViewInfo.Parameter == " + mainViewInfo.navigateViewInfo.Parameter.ToString());
                    viewInfo = mainViewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                }
                if (viewInfo != null && viewInfo.AppID != null)
                {
                    try
                    {
                        AppsLogger.Log("deeplink to PUBLICTV list, CategoryId = " + viewInfo.AppID);
                        // The category order is taken to match ListHViewList order; for example
                        // with categories [A, B, C] and AppID equal to C's id, categoryIndex
                        // reaches 2 and list 2 gets focus.
                        List<object> categoryList = mainViewModel.GetCategoriesList();
                        if (contentView != null && contentView.ListHViewList != null && categoryList != null && categoryList.Count > 0)
                        {
                            int categoryIndex = 0;
                            AppsLogger.Log("categoryList.Count = " + categoryList.Count);
                            foreach (MainViewCollection.CategoryItem category in categoryList)
                            {
                                if (category.id == viewInfo.AppID)
                                {
                                    AppsLogger.Log("Find PUBLICTV list in Main list! categoryIndex = " + categoryIndex);
                                    //Set focus to the Public TV list
                                    for (int i = 0; i < contentView.ListHViewList.Count; i++)
                                    {
                                        if (contentView.ListHViewList[i] != null)
                                        {
                                            MainListBaseView mainListBaseView = contentView.ListHViewList[i] as MainListBaseView;
                                            mainListBaseView?.ListHView?.ScrollTo(0, 0);
                                        }
                                    }
                                    MainListBaseView TargetList = contentView.ListHViewList[categoryIndex] as MainListBaseView;
                                    if (TargetList != null && null != TargetList.ListHView)
                                    {
                                        AppsLogger.Log("Set focus to PUBLICTV list success.");
                                        contentView.ContentScrollView.RequestChildOnScreen(TargetList.ListHView, true);
                                        TargetList.ListHView.ScrollTo(0, 0);
                                        StoreFocusController.SetListFocus(TargetList.ListHView, 0, 0);
                                        // Clearing the pending deeplink makes later
                                        // SetDefaultFocus calls use the normal restore path.
                                        AppController.DeeplinkToMainPublicTVList = null;
                                        return;  
                                    }
                                }
                                categoryIndex++;
                            }
                            // Reached when no category id matches, or when the matching list has
                            // no ListHView: focus falls back to the first list and the deeplink is
                            // cleared.
                            AppsLogger.Log("PUBLICTV list is not exist. RecommendedAppsCollection.Instance.GetDataList().Count = " + RecommendedAppsCollection.Instance.GetDataList().Count);
                            OnSetInitialFocus(null);
                            AppController.DeeplinkToMainPublicTVList = null;
                        }
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception = " + e.Message);
                    }
                }
                return;
            }

            // Focus restore order: a saved widget whose name does not contain "Base.", then a
            // saved download-list ID, then the cached focus if it belongs to the main view, and
            // otherwise the first list.
            if (mainViewInfo != null && mainViewInfo.currentViewInfo.Parameter != null)
            {
                AppsLogger.Log("viewInfo.currentViewInfo.Parameter == " + mainViewInfo.currentViewInfo.Parameter?.ToString());
                AppsViewInfo viewInfo = mainViewInfo.currentViewInfo.Parameter as AppsViewInfo;
                AppsLogger.Log("FocusWidget: " + viewInfo?.FocusWidget);
                if (viewInfo != null && viewInfo.FocusWidget != null && viewInfo.FocusWidget.Name != null && !viewInfo.FocusWidget.Name.Contains("Base."))
                {
                    AppsLogger.Log("FocusWidget.Name: " + viewInfo.FocusWidget?.Name);
                    StoreFocusController.SetFocus(viewInfo.FocusWidget);
                }
                else if (viewInfo != null && viewInfo.FocusWidgetID != null && viewInfo.FocusWidgetID.Contains("MainView.DownloadList"))
                {
                    AppsLogger.Log("set focus to " + viewInfo.FocusWidgetID);
                    // The list is looked up by its saved ID and must be a ListHEx before the saved
                    // position is restored.
                    ListBase list = CommonFunctions.FindListByName(viewInfo.FocusWidgetID);
                    if (list != null && list as ListHEx != null)
                    {
                        AppsLogger.Log("set focus to saved item index.");
                        StoreFocusController.SetListFocus(list as ListHEx, -1, -1);//Set focus to last focused position
                    }
                }
                else
                {
                    FluxView lastFocus = StoreFocusController.GetCacheFocus();
                    if (lastFocus != null && lastFocus.Name != null && lastFocus.Name.Contains("MainView"))
                    {
                        AppsLogger.Log("lastFocus.Name: " + lastFocus.Name);
                        StoreFocusController.SetFocus(lastFocus);
                    }
                    else
                    {
                        AppsLogger.Log("the cache focus not belong to Main view.");
                        OnSetInitialFocus(null);
                    }
                }
            }
            else
            {
                AppsLogger.Log("SetDefaultFocus to first list");
                OnSetInitialFocus(null);
            }
        }

        /// <summary>
        /// Only while the page is shown: every list is scrolled to its start, then the first list
        /// that is both present and visible gets focus on item (0, 0); for example, if list 0 is
        /// hidden and list 1 is visible, list 1 is focused.
        /// </summary>
        private void OnSetInitialFocus(object obj)
        {
            AppsLogger.Log("this.bIsShow:" + bIsShow);
            if (bIsShow && contentView != null && contentView.ListHViewList != null)
            {
                for (int i = 0; i < contentView.ListHViewList.Count; i++)
                {
                    if (contentView.ListHViewList[i] != null)
                    {
                        MainListBaseView mainListBaseView = contentView.ListHViewList[i] as MainListBaseView;
                        mainListBaseView?.ListHView?.ScrollTo(0, 0);
                    }
                }
                for (int i = 0; i < contentView.ListHViewList.Count; i++)
                {
                    if (contentView.ListHViewList[i] != null)
                    {
                        MainListBaseView TargetList = contentView.ListHViewList[i] as MainListBaseView;
                        AppsLogger.Log("Current is the " + i + " list.");
                        if (TargetList != null && null != TargetList.ListHView && TargetList.ListHView.Visibility)
                        {
                            AppsLogger.Log("Set focus to first item.");
                            contentView.ContentScrollView.RequestChildOnScreen(TargetList.ListHView, false);
                            TargetList.ListHView.ScrollTo(0, 0);
                            // Resets the list's remembered position to match the item being
                            // focused.
                            TargetList.ListHView.LastGroupIndex = 0;
                            TargetList.ListHView.LastItemIndex = 0;
                            StoreFocusController.SetListFocus(TargetList.ListHView, 0, 0);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the list that last held focus in view after the promoted list appears or
        /// disappears, and brings the last clicked list back into view when coming back from the
        /// detail or group view; contentView is used without a null check in both of those
        /// branches.
        /// </summary>
        private void ScrollCurrentListOnScreen(object obj)
        {
            AppsLogger.Log("StoreFocusController.strDeactiveFocusName = " + StoreFocusController.strDeactiveFocusName);
            // If the promoted list has no data it is hidden, so focus that was in it cannot be
            // restored and the first list gets focus instead.
            if (RecommendedAppsCollection.Instance.GetDataList().Count == 0 && StoreFocusController.strDeactiveFocusName.Contains("MainView.PromotedAppsList"))
            {
                AppsLogger.Log("Last foucs in Promoted list and Promoted list is hide.");
                OnSetInitialFocus(null);
            }
            else if (StoreFocusController.strDeactiveFocusName.Contains("MainView.AppList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.DownloadList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.CategoryList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.GenreList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.DeepLinkList")
                )
            {
                AppsLogger.Log("Promoted list show or hide,  move current list to center.");
                // strDeactiveFocusName is used as a list name here, so it has to match the name
                // FindListByName searches for.
                ListBase List = CommonFunctions.FindListByName(StoreFocusController.strDeactiveFocusName);
                if (List != null)
                {
                    AppsLogger.Log("move list = " + List?.Name);
                    contentView.ContentScrollView.RequestChildOnScreen(List,false);
                }
            }
            //This is for fast return
            else if("DetailView" == CommonFunctions.GetCurrentViewName()||"MainGroupView" == CommonFunctions.GetCurrentViewName())
            {
                // Runs only when neither of the branches above matched and the current view is
                // DetailView or MainGroupView.
                AppsLogger.Log("Last clicked item = " + RecommendedAppsCollection.Instance.MainViewClickedItemName);
                ListBase List = CommonFunctions.FindListByName(RecommendedAppsCollection.Instance.MainViewClickedItemName);
                if (List != null)
                {
                    AppsLogger.Log("move list = " + List?.Name);
                    contentView.ContentScrollView.RequestChildOnScreen(List, false);
                    // The clicked-item name is cleared only after its list was found and moved, so
                    // a failed lookup leaves it for a later attempt.
                    RecommendedAppsCollection.Instance.MainViewClickedItemName = "";
                }
            }
        }
        
        //EVENT_SHOW_MAIN_CONTENT
        private void OnShowMainContent(object obj)
        {
            // Handler for EVENT_SHOW_MAIN_CONTENT: marks content as present, which stops ShowView
            // from fetching again, and builds the content view.
            AppsLogger.Log("");
            bContentExist = true;
            bContentExistTempory = true;
            RenderMainContentView();

            AppsLogger.Log("OnShowMainContent 111");
            AppsLogger.Log("OnShowMainContent end");
        }

        /// <summary>
        /// The content view is built only once into parentLayout from the view model; bannerView
        /// keeps the content's banner so DestroyView can destroy it separately.
        /// </summary>
        private void RenderMainContentView()
        {
            if (contentView == null)
            {
                contentView = new MainContentView(parentLayout);
                contentView.RenderView(mainViewModel);
                bannerView = contentView.BannerView;
            }
        }

        private void ShowPressReturnPopup(object obj)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Attached to the root layout; only key-down events are acted on, and returning true marks
        /// a key as consumed.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString() + " [KeyTime] : " + e.Key.Time.ToString());
            // Exit sets the terminate flag but returns false so the key is not consumed; Back
            // raises the return-popup event, which ShowPressReturnPopup handles while the page is
            // shown, and is consumed. For other keys the quick-key controller is asked only when
            // the developer-mode controller does not take the key.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Exit")
                {
                    AppController.IsTerminate = true;
                }
                else if(e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    AppsLogger.Log("press return key");
                    EventMediator.Trigger("MSG_POPUP_PRESS_RETURN", null);
                    return true;
                }
                else
                {
                    // All other keys are consumed only if QuickKeyController handles them; 1 2 3 4 5
                    // opens the developer mode popup.
                    return DevModeKeyController.Instance.ProcessKey(e.Key.KeyPressedName) || QuickKeyController.Instance.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                }
            }
            return false;
        }

        //EVENT_SHOW_MAIN_EMPTY_CONTENT
        private void OnShowMainEmpty(object obj)
        {
            // Handler for EVENT_SHOW_MAIN_EMPTY_CONTENT: it removes the loading indicator, builds
            // the empty view into parentLayout, relayouts the root, attaches key handling and
            // focuses the no-content button, and then raises the setup event.
            AppsLogger.Log("");
            bContentExist = true;
            bContentExistTempory = true;

            LoadingView.Instance.HideLoading();

            RenderEmptyView(parentLayout);
            CommonFunctions.UpdateLayout(mainRootLayout);

            mainRootLayout.KeyEvent += KeyEventHandler;
            // Subscribed before SetFocus below so the first focus on the button is already
            // announced by OnFocusGained; DestroyView removes this subscription.
            noContentButton.FocusGained += OnFocusGained;
            ShowEmptyView();
            StoreFocusController.SetFocus(noContentButton);

            AppsLogger.Log("Setup After show MainView & Check Bixby register");
            EventMediator.Trigger("EVENT_SETUP_AFTER_SHOW_MAINVIEW", null);

            // Outside retail mode, a developer-mode device also shows the developer message box on
            // top of the empty page.
            if (!CommonStatusFunction.IsRetailMode() && CommonStatusFunction.IsDevelopMode())
            {
                JsonData args = new JsonData();
                args["msgBoxType"] = (int)CommonDefines.MessageBoxStatus.MSGBOX_STATUS_DEVELOPER;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, args);
            }
        }

        /// <summary>
        /// With TTS on, it reads the apps title, the no-content text, the button's text and the
        /// word for button, joined by commas.
        /// </summary>
        private void OnFocusGained(object sender, global::System.EventArgs e)
        {
            AppsLogger.Log("");

            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(StoreResources.GetText("COM_SID_HOME_CEFEB_APPS")).Append(", ")
                    .Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                builder.Append(noContentButton.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(builder.ToString());
            }
        }

        /// <summary>
        /// Attaches the main page category summary to the P01_MAIN KPI page; the summary is null
        /// when no content lists exist, and exceptions are logged rather than thrown.
        /// </summary>
        public override void UpdateKPIOption()
        {
            AppsLogger.Log("");
            try
            {
                JsonData args = GetCategoryListInfoForKPI("P01_MAIN");
                AppsKPILogger.SetPageOptionD("P01_MAIN", args);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message);
            }
        }
        /// <summary>
        /// Stops any earlier timer first so only one timer is running and subscribed.
        /// </summary>
        private void StartTimer(uint millisecond = 5000)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }
        /// <summary>
        /// Unsubscribes and disposes the timer and nulls the field, so StartTimer can safely create
        /// a new one.
        /// </summary>
        private void StopTimer()
        {
            AppsLogger.Log("");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false from a NUI timer tick stops it, so the enter KPI is sent once, 5000 ms
        /// after the first ShowView.
        /// </summary>
        bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");
            EnerMainPageKPI();
            return false;
        }
        /// <summary>
        /// Sends the enter KPI only when a category summary exists, with the "du" field set to "0".
        /// </summary>
        private void EnerMainPageKPI()
        {
            AppsLogger.Log("");
            JsonData argsInside = GetCategoryListInfoForKPI("P01_MAIN_ENTER");
            if (argsInside != null)
            {
                argsInside["du"] = (0.ToString("0") + "");
                AppsKPILogger.EnterThePage("P01_MAIN_ENTER", argsInside);
            }
        }

        /// <summary>
        /// Builds the KPI category summary from the content lists, with every count written as a
        /// decimal string. It returns null if there is no content view or list, if any list is not
        /// a MainListBaseView, or if an exception occurs.
        /// </summary>
        public JsonData GetCategoryListInfoForKPI(string eventName)
        {
            AppsLogger.Log("");
            JsonData args = null;
            if ((contentView == null) || (contentView.ListHViewList == null))
            {
                return args;
            }

            try
            {
                JsonData jstrString = new JsonData();
                int category_sum = 0;
                category_sum = contentView.ListHViewList.Count;
                jstrString["category_sum"] = (category_sum.ToString("0") + "");

                // Banner fields are added for every event except P01_MAIN_ENTER, always with the
                // values "0" and "".
                if (eventName != "P01_MAIN_ENTER")
                {
                    int banner_sum = 0;
                    jstrString["banner_sum"] = (banner_sum.ToString("0") + "");
                    jstrString["banner_titles"] = ("" + "");
                }
                // ac counts promoted, recommendation, app-list and empty rows; gc counts category
                // and genre rows; cg counts deeplink rows; each title is added with a trailing
                // comma.
                int ac_sum = 0;
                string ac_titles = "";
                string da_onoff = "false";
                int da_sum = 0;
                int gc_sum = 0;
                string gc_titles = "";
                int cg_sum = 0;
                string cg_titles = "";

                for (int i = 0; i < contentView.ListHViewList.Count; i++)
                {
                    MainListBaseView listinfo = contentView.ListHViewList[i] as MainListBaseView;
                    // A single list that is not a MainListBaseView makes the whole summary null,
                    // discarding anything counted so far.
                    if (listinfo == null)
                    {
                        return args;
                    }
                    switch (listinfo.CategoryItem.type)
                    {
                        // The promoted row counts once, and only when recommended apps exist, but
                        // it can add two titles, the recommended title and then the basic apps
                        // title.
                        case "PROMOTEDAPPS":
                            if (RecommendedAppsCollection.Instance.GetDataList()?.Count > 0)
                            {
                                ac_sum++;
                                ac_titles += RecommendedAppsCollection.Instance.RecommendedListTitle + ",";
                                if (BasicAppsCollection.Instance.GetDataList()?.Count > 0)
                                {
                                    ac_titles += BasicAppsCollection.Instance.BasicAppsTitle + ",";
                                }
                            }
                            break;

                        case "RECOMMENDATIONROW":
                            ac_sum++;
                            ac_titles += listinfo.TitleText + ",";
                            break;
                        case "APPLIST":
                            ac_sum++;
                            ac_titles += listinfo.TitleText + ",";
                            break;
                        case "DEEPLINK":
                            cg_sum++;
                            cg_titles += listinfo.TitleText + ",";
                            break;
                        // An EMPTY row switches da_onoff to "true" and takes da_sum from the
                        // current My Apps list size, while still counting as one ac row.
                        case "EMPTY":
                            da_onoff = "true";
                            da_sum = MyAppsCollection.Instance.DataList.Count;
                            ac_sum++;
                            ac_titles += listinfo.TitleText + ",";
                            break;

                        case "CATEGORY":
                            gc_sum++;
                            gc_titles += listinfo.TitleText + ",";
                            break;
                        case "GENRE":
                            gc_sum++;
                            gc_titles += listinfo.TitleText + ",";
                            break;

                    }
                }
                jstrString["ac_sum"] = (ac_sum.ToString("0") + "");
                // Titles are cut to their first 98 characters, trailing comma included; for
                // example rows APPLIST "Top", CATEGORY "Games" and DEEPLINK "Watch" give
                // category_sum "3", ac_sum "1" with "Top,", gc_sum "1" with "Games,", and cg_sum
                // "1".
                if (ac_titles.Length > 98)
                {
                    ac_titles = ac_titles.Substring(0, 98);
                }
                jstrString["ac_titles"] = (ac_titles + "");
                jstrString["da_onoff"] = (da_onoff + "");
                jstrString["da_sum"] = (da_sum.ToString("0") + "");
                jstrString["gc_sum"] = (gc_sum.ToString("0") + "");
                jstrString["gc_titles"] = (gc_titles + "");
                jstrString["cg_sum"] = (cg_sum.ToString("0") + "");
                // Deeplink titles go under the key "cg_title", while the other title keys use the
                // plural "titles".
                jstrString["cg_title"] = (cg_titles + "");
                args = jstrString;
                return args;
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message);
                return args;
            }
        }
    }
}
