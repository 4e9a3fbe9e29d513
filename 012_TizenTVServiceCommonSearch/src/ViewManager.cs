/*
 * Builds and drives the on-screen search UI: a root layout holding a background layer for the
 * landing and result pages, plus a separate layer for the text entry view. Layout and focus
 * respond to app lifecycle calls (create, render, show, pause, resume, activate, deactivate,
 * destroy) and to events raised through EventMediator. Shared state lives in the static
 * StateMachine and CommonDefine fields, such as the shown view type, IME visibility and screen
 * size. The key handlers and the other methods read and write that state. CreateSearchRoot must
 * run before RenderView, and RenderView before any method that touches bgView or entryViewBg;
 * several entry points call both when parentView is still null. The UI switches between a bottom
 * partial strip with a transparent window and a full-screen view with a header entry area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SearchTextResources.TextResources;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using TinyIoC;
using Tizen.TV.Application;
using Tizen.TV.System.Information;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.CommonSearch
{
    public class ViewManager
    {
        /// <summary>
        /// isActive pairs Active with Deactive, so a repeated call of either returns early.
        /// ShowSearchViewByEnterPoint also sets it for callers other than the search-all app.
        /// </summary>
        public bool isPressExitKey = false;
        public bool isActive = false;

        /// <summary>
        /// Root of the search view tree: a RelativeLayout that fills its RootLayout parent. A null
        /// value means CreateSearchRoot has not run yet, and UpdateVIFState and
        /// ShowSearchViewByEnterPoint use that test to build the view on demand.
        /// </summary>
        Layout parentView = null;

        /// <summary>
        /// Holds the landing page and the result page. It takes the page-level key events, and its
        /// top padding reserves room for the entry area in full view. IMEAnimation moves its
        /// UnitPositionX sideways when the input panel appears.
        /// </summary>
        Layout bgView = null;

        /// <summary>
        /// Separate layer that holds the entry view, so the whole entry area can be hidden in
        /// partial mode without touching bgView.
        /// </summary>
        Layout entryViewBg = null;

        /// <summary>
        /// Focus captured in Deactive and restored by Active or SetFocusForActive. It stays null
        /// until the first Deactive, and a null value selects the default-focus branches.
        /// </summary>
        View currentFocusView = null;

        EntryView entryView = null;
        LandingPageView landingPageView = null;
        SearchResultView searchResultView = null;

        /// <summary>
        /// Set by the back key and the home key handlers. PauseView reads them to pause the child
        /// pages, and ResumeView reads them to resume the pages and then clear both flags.
        /// </summary>
        bool isPausedByXF86Back = false;
        bool isPausedByXF86Home = false;

        /// <summary>
        /// Last target X passed to IMEAnimation. Repeated targets are skipped by comparing against
        /// it, and ResizeAll reapplies it after a window resize while the IME is shown.
        /// </summary>
        int bgViewLastPositionX = 0;

        /// <summary>
        /// Makes entryView.IMEShowProcess run once per show cycle. IMEAnimation clears it again
        /// when the panel slides back to zero.
        /// </summary>
        bool isFirstlyIMEShow = false;

        /// <summary>
        /// Pending one-shot timer that moves focus to the entry view after launch. HideView and the
        /// timer's own tick stop it, dispose it and null it.
        /// </summary>
        Tizen.NUI.Timer showIMETimer = null;
        /// <summary>
        /// Subscribes the lifecycle and navigation handlers for the life of this object. The
        /// detail-background handler is subscribed later in RenderView, and DestoryView removes
        /// these subscriptions.
        /// </summary>
        public ViewManager()
        {
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, new _EventHandler(ShowParentView));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, new _EventHandler(UpdateVIFState));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, new _EventHandler(SetEntryViewKeyword));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, new _EventHandler(TrySetFocus));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS_ON_UG, new _EventHandler(TrySetFocusOnUG));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, new _EventHandler(ChangePartialToFull));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, new _EventHandler(VoiceNavigation));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, new _EventHandler(IMEAreaResize));
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_DISPLAY_ROTATED, new _EventHandler(DisplayRotated));
            // Loads the search colour table before any view is created, so the theme colour chip
            // names used on the layouts below can be resolved.
            ColorChipTable.Instance.UpdateColorChipTable(ResourceManager.SEARCH_CUSTOM_COLORTABLE);
        }

        /// <summary>
        /// Returns the RootLayout that CreateSearchRoot attached parentView to. The result is null
        /// before CreateSearchRoot runs, and also when the parent is not a RootLayout, because the
        /// `as` cast yields null.
        /// </summary>
        public RootLayout GetSearchRootLayout()
        {
            SearchLogger.Log("-----start");
            if (parentView != null)
            {
                if (parentView.GetParent() != null)
                {
                    return parentView.GetParent() as RootLayout;
                }
            }
            SearchLogger.Log("return null");
            return null;
        }

        /// <summary>
        /// Opacity 0 is the partial-view setting: the root turns IsScalable on and stops inheriting
        /// it, and any other value reverses both. The screen size is then copied straight from the
        /// root's unit size without swapping width and height, unlike CreateSearchRoot.
        /// </summary>
        public void SetSearchRootLayoutOpacity(float opactiy)
        {
            SearchLogger.Log("-----start" + " set opactiy = " + opactiy.ToString());
            if (parentView != null)
            {
                if (parentView.GetParent() != null)
                {
                    RootLayout rootLayout = parentView.GetParent() as RootLayout;
                    if (rootLayout != null)
                    {
                        rootLayout.Opacity = opactiy;
                        // The comparison is an exact float match, so only a value of exactly 0
                        // takes the partial branch; 0.01 counts as visible.
                        if (opactiy == 0)
                        {
                            rootLayout.IsScalable = true;
                            rootLayout.InheritIsScalable = false;
                        }
                        else
                        {
                            rootLayout.IsScalable = false;
                            rootLayout.InheritIsScalable = true;
                        }
                        CommonDefine.SCREEN_W = rootLayout.UnitSizeWidth;
                        CommonDefine.SCREEN_H = rootLayout.UnitSizeHeight;
                        SearchLogger.Log("-----" + " SCREEN_W=[" + CommonDefine.SCREEN_W + "], SCREEN_H=[" + CommonDefine.SCREEN_H + "]");

                    }
                }
            }
        }

        /// <summary>
        /// Moves the whole search root vertically. SetPartialView uses it to place the partial
        /// strip at the bottom of the screen and to return to 0 for full view.
        /// </summary>
        public void SetSearchRootLayoutePositionY(int value)
        {
            SearchLogger.Log("-----start");
            RootLayout rootLayout = parentView?.GetParent() as RootLayout;
            if (rootLayout != null)
            {
                SearchLogger.Log("set search rootlayout PositionY = " + value);
                rootLayout.UnitPositionY = value;
            }
        }

        /// <summary>
        /// Changing the padding has no visible effect until the layout pass runs, so UpdateLayout
        /// follows right away.
        /// </summary>
        public void SetBgViewTopPadding(int value)
        {
            SearchLogger.Log("-----start");
            if (bgView != null)
            {
                SearchLogger.Log("set sbgView.LayoutParam.Padding.Top = " + value);
                bgView.LayoutParam.Padding.Top = value;
                FunctionProvider.Instance.UpdateLayout(bgView);
            }
        }

        /// <summary>
        /// parentView is created only once. When no parent is passed and parentView already has
        /// one, the method returns at once, and the screen size and the Resized subscription stay
        /// as they were. When no parent is passed and parentView is unattached, a new RootLayout on
        /// the default layer becomes its parent. Every call that gets past that check adds another
        /// OnWindowResized subscription.
        /// </summary>
        public void CreateSearchRoot(RootLayout parent)
        {
            SearchLogger.Log("-----start");
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_START");

            if (parentView == null)
            {
                parentView = new Layout(LayoutTypes.RelativeLayout);
                parentView.Name = "searchRootView";
                parentView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                parentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                parentView.LayoutParam.Align = Aligns.TopLeft;
                parentView.LayoutParam.ExpandWidthToUIArea = true;
                // Touches anywhere on the root close the thumbnail info toast.
                parentView.TouchEvent += ParentView_TouchEvent;
                parentView.ThemeBackgroundColorChip = "CC_Home_BG_Main_Life";
            }

            if (parent == null)
            {
                if (parentView.GetParent() == null)
                {
                    // The third constructor argument is passed as true; the RootLayout is aligned
                    // top-left on the window's default layer.
                    parent = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.AbsoluteLayout, true)
                    {
                        Name = "rootLayout"
                    };
                    parent.LayoutParam.Align = Aligns.TopLeft;
                }
                else
                {
                    SearchLogger.Log("Re-create Case return");
                    return;
                }
            }

            SearchLogger.Log("parent.UnitSizeWidth = " + parent.UnitSizeWidth);
            SearchLogger.Log("parent.UnitSizeHeight = " + parent.UnitSizeHeight);
            // The Sero flag decides which orientation the screen size is normalised to below. It
            // is also stored for other code that reads StateMachine.
            StateMachine.EnterPointState.isSeroTV = TVStatusGetter.Instance.IsSeroTv();
            if (StateMachine.EnterPointState.isSeroTV)
            {
                // On a Sero TV, width takes the smaller side and height the larger. A 1920x1080
                // parent gives SCREEN_W 1080 and SCREEN_H 1920; the else branch gives 1920 and
                // 1080.
                CommonDefine.SCREEN_W = parent.UnitSizeWidth < parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
                CommonDefine.SCREEN_H = parent.UnitSizeWidth > parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
            }
            else
            {
                CommonDefine.SCREEN_W = parent.UnitSizeWidth > parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
                CommonDefine.SCREEN_H = parent.UnitSizeWidth < parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
            }
            SearchLogger.Log("SCREEN_W = " + CommonDefine.SCREEN_W);
            SearchLogger.Log("SCREEN_H = " + CommonDefine.SCREEN_H);
            // Later window size changes recompute the screen size in OnWindowResized and relayout
            // every page through ResizeAll.
            Window.Instance.Resized += OnWindowResized;

            // parentView is added only after the screen size is known, and the layout pass runs on
            // the parent so children size against the new metrics.
            parent.Add(parentView);
            FunctionProvider.Instance.UpdateLayout(parent);
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_END");

            SearchLogger.Log("-----end");
        }
        /// <summary>
        /// Returning true consumes the touch, so it does not reach views underneath the search
        /// root.
        /// </summary>
        private bool ParentView_TouchEvent(object source, View.TouchEventArgs e)
        {
            SearchLogger.Log("----");
            ThumbInfoToastView.Instance.HideInfo();
            return true;
        }

        /// <summary>
        /// The window reports its size in pixels, and it is converted to layout units before the
        /// shared screen size is updated, because every layout value here is in units.
        /// </summary>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            SearchLogger.Log("---start---");
            CommonDefine.SCREEN_W = DisplayMetrics.Instance.PixelToUnit(e.WindowSize.Width);
            CommonDefine.SCREEN_H = DisplayMetrics.Instance.PixelToUnit(e.WindowSize.Height);
            ResizeAll();
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Reapplies size-dependent state after the screen size changes. If the IME is shown,
        /// bgView is put back at its last offset and the panel is reopened. Next come the landing
        /// page, then, in partial mode, the strip's Y position and a re-sent IME width, then the
        /// result page. Last, the domain list update event fires.
        /// </summary>
        private void ResizeAll()
        {
            SearchLogger.Log("----- SCREEN_W=[" + CommonDefine.SCREEN_W + "], SCREEN_H=[" + CommonDefine.SCREEN_H + "]");
            if (StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("Animation bgView UnitPositionX to " + bgViewLastPositionX);
                // In this branch bgView has to exist already, because it is dereferenced without a
                // null check.
                bgView.UnitPositionX = bgViewLastPositionX;
                entryView?.ShowInputPanel();
            }
            landingPageView?.OnWindowResize();
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- update partial view Y position for portrait mode ");
                // The partial strip is anchored to the bottom, so a change in screen height, such
                // as a rotation to portrait, moves its top edge.
                SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - CommonDefine.PARTIAL_SCREEN_HEIGHT);
                // The current IME width is sent again through the mediator, which includes this
                // class's IMEAreaResize, so offsets tied to the IME are worked out again for the
                // new size.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, StateMachine.EntryViewState.currentIMEAreaWidth);
            }
            searchResultView?.OnWindowResize();

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Builds the content tree under parentView once. Nothing is built when parentView is null
        /// or bgView already exists, but the detail-background subscription is added on every call.
        /// bgView is added before entryViewBg, so the entry layer comes later in the child order.
        /// For a VIF launch the entry view is left out here and is created lazily later. The result
        /// view is always created.
        /// </summary>
        public void RenderView()
        {
            SearchLogger.Log("start");

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, new _EventHandler(CreateDetailViewBg));

            if (parentView != null && bgView == null)
            {
                if (bgView == null)
                {
                    bgView = new Layout(LayoutTypes.AbsoluteLayout);
                    bgView.Name = "bgView";
                    bgView.Focusable = true;
                    bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                    bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                    bgView.LayoutParam.Align = Aligns.TopLeft;
                    // Starts in full-view mode, where the page content sits below the entry area.
                    // SetPartialView later sets this padding to 0 for the partial strip.
                    bgView.LayoutParam.Padding.Top = CommonDefine.ENTRY_VIEW_AREA_UNIT_H;
                    // Back, Home and arrow keys that reach the background are handled in
                    // KeyEventHandler.
                    bgView.KeyEvent += KeyEventHandler;
                    // Colour blending is set to linear when Skia renders; the value comes straight
                    // from the ColorMode enum.
                    bgView.SetColorMode(ColorMode.LinearWhenUsingSkia);
                    parentView.Add(bgView);
                }

                // A layout pass runs here so bgView has its size before the entry layer and the
                // pages are added.
                FunctionProvider.Instance.UpdateLayout(parentView);

                if (entryViewBg == null)
                {
                    entryViewBg = new Layout(LayoutTypes.AbsoluteLayout);
                    entryViewBg.Name = "entryViewBg";
                    entryViewBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                    entryViewBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                    entryViewBg.LayoutParam.Align = Aligns.TopLeft;
                    entryViewBg.LayoutParam.Padding.Top = 0;
                    entryViewBg.KeyEvent += EntryViewBg_KeyEvent;

                    parentView.Add(entryViewBg);
                }

                // The header logo background is created under parentView alongside the two layers.
                ProviderLogo.Instance.CreateHeaderLogoBg(parentView);

                if (!StateMachine.EnterPointState.launchFromVIF)
                {
                    // The landing page exists only when the search-all app is the caller. Other
                    // callers go straight to results, so landingPageView can stay null, and every
                    // use of it checks for null.
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        CreateLandingView();
                    }
                    CreateEntryView();
                }
                CreateResultView();

                FunctionProvider.Instance.UpdateLayout(parentView);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Down on the entry layer moves focus into the result list when full results with a best
        /// match are shown, and into the landing page otherwise. Back hides the search view. Every
        /// other key, and any key release, returns false so the event keeps propagating.
        /// </summary>
        private bool EntryViewBg_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        {
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown)
                            {
                                SetFocusToSearchResultView();
                            }
                            else
                            {
                                SetFocusToLandingPageView();
                            }
                            return true;
                        }
                    case "XF86Back":
                        {
                            HideViewByPressReturnBack();
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Requires bgView, so RenderView must have run first. It wires the list, visibility and
        /// key handlers that DestoryView later unhooks.
        /// </summary>
        private void CreateLandingView()
        {
            SearchLogger.Log("---start---");
            landingPageView = new LandingPageView();
            landingPageView.ListEvent += PageView_ListEvent;
            landingPageView.ItemVisibilityChanged += LandingPageView_ItemVisibilityChanged;
            landingPageView.KeyEvent += LandingPageView_KeyEvent;
            bgView.Add(landingPageView);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Handles left and right moves between the page's horizontal items for detent key devices.
        /// It does so only when the first list (index 0) has focus at a valid item index; in every
        /// other case it returns false and the default navigation takes over. Before the page-level
        /// focus moves, the focus inside the target item's own list is set first, so the item opens
        /// on its first or last entry depending on the direction.
        /// </summary>
        private bool LandingPageView_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            SearchLogger.Log("e.Key.DeviceClass : " + e.Key.DeviceClass);
            SearchLogger.Log("e.Key.DeviceSubClass : " + e.Key.DeviceSubClass);
            if (e.Key.State == Key.StateType.Down)
            {
                PageViewBase pageViewBase = source as PageViewBase;
                if (pageViewBase == null)
                {
                    SearchLogger.Log("----- source is null or not PageViewBase type !!!");
                    return false;
                }

                int curFocusListIndex, curScrollViewItemIndex;
                pageViewBase.GetFocusedItemIndex(out curFocusListIndex, out curScrollViewItemIndex);
                // A negative item index means nothing is focused, and a list index other than 0 is
                // outside the row this handler manages. Either way the key is left unhandled.
                if (curFocusListIndex != 0 || curScrollViewItemIndex < 0)
                {
                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                    return false;
                }

                // The USB keyboard flag is refreshed on each key press that reaches this point.
                // KeyEventHandler later reads it to choose between text-field navigation and
                // opening the input panel.
                if (FunctionProvider.IsUSBKeyboard(e))
                {
                    StateMachine.EntryViewState.isUSBKeyboard = true;
                }
                else
                {
                    StateMachine.EntryViewState.isUSBKeyboard = false;
                }
                SearchLogger.Log("StateMachine.EntryViewState.isUSBKeyboard = " + StateMachine.EntryViewState.isUSBKeyboard);
                if (FunctionProvider.IsDetentKeyDevice(e))
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            {
                                int curItemIdx = curScrollViewItemIndex;
                                // If GetBridge returns null, the lifted comparison against a null
                                // int? is false, so the code goes on to move focus. At the last
                                // item (count - 1) the key is consumed and nothing moves.
                                if (curItemIdx == pageViewBase.GetBridge()?.GetItemCount(0) - 1)
                                {
                                    return true;
                                }

                                // The next item can be a content list, a voice hint list or a
                                // recent-keyword list. Each one is tried in turn, and the first
                                // matching type gets its inner focus set to its first entry.
                                ContentListBase lastItemView1 = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex + 1) as ContentListBase;
                                if (lastItemView1 != null)
                                {
                                    lastItemView1.GetList()?.SetFocusTo(0, 0);
                                }
                                else
                                {
                                    VoiceHintList voiceHintList = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex + 1) as VoiceHintList;
                                    if (voiceHintList != null)
                                    {
                                        voiceHintList.SetFocusToFirstItem();
                                    }
                                    else
                                    {
                                        RecentSearchKeywordList recentSearchKeywordList = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex + 1) as RecentSearchKeywordList;
                                        if (recentSearchKeywordList != null)
                                        {
                                            recentSearchKeywordList.SetFocusToFirstItem();
                                        }
                                    }
                                }
                                // Example: with item 2 focused, the inner focus of item 3 is set
                                // first, and then the page focus moves to item 3.
                                pageViewBase.SetFocusTo(0, curScrollViewItemIndex + 1);
                                return true;
                            }
                        case "Left":
                            {
                                // From item 1, Left goes to the entry view rather than to item 0.
                                // Otherwise the previous item's inner focus is set to its last
                                // entry, and the page focus then moves back one.
                                if (curScrollViewItemIndex == 1)
                                {
                                    SetFocusToEntryView();
                                }
                                else
                                {
                                    ContentListBase lastItemView = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex - 1) as ContentListBase;
                                    if (lastItemView != null && lastItemView != null && lastItemView.GetList() != null && lastItemView.GetBridge() != null)
                                    {
                                        // GetItemCount(0) - 1 picks the last entry. For a list of
                                        // 5 entries, focus lands on index 4.
                                        lastItemView.GetList().SetFocusTo(0, lastItemView.GetBridge().GetItemCount(0) - 1);
                                    }
                                    else
                                    {
                                        VoiceHintList voiceHintList = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex - 1) as VoiceHintList;
                                        if (voiceHintList != null)
                                        {
                                            voiceHintList.SetFocusToLastItem();
                                        }
                                        else
                                        {
                                            RecentSearchKeywordList recentSearchKeywordList = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex - 1) as RecentSearchKeywordList;
                                            if (recentSearchKeywordList != null)
                                            {
                                                recentSearchKeywordList.SetFocusToLastItem();
                                            }
                                        }
                                    }

                                    pageViewBase.SetFocusTo(0, curScrollViewItemIndex - 1);
                                }
                                return true;
                            }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Logs every index pair. It then checks only the first entry of each list, using item 0
        /// (the top of the landing page) as the marker. When item 0 scrolls into view, the entry
        /// header background is cleared and the go-to-top item is removed. When it scrolls out, the
        /// header background is set and the go-to-top item is added. The incoming case is tested
        /// first, so it wins when both lists start with item 0.
        /// </summary>
        private void LandingPageView_ItemVisibilityChanged(object sender, IList<(int groupIndex, int itemIndex)> incomingItemIndex, IList<(int groupIndex, int itemIndex)> outgoingItemIndex)
        {
            foreach (var v in incomingItemIndex)
            {
                var (grpIdx, itemIdx) = v;

                SearchLogger.Log($"incomingItemIndex : groupIndex = {grpIdx}, itemIndex = {itemIdx}");
            }
            foreach (var v in outgoingItemIndex)
            {
                var (grpIdx, itemIdx) = v;

                SearchLogger.Log($"outgoingItemIndex : groupIndex = {grpIdx}, itemIndex = {itemIdx}");
            }

            if (incomingItemIndex.Count > 0 && incomingItemIndex[0].itemIndex == 0)
            {
                SearchLogger.Log("Clear Entryview BackgroundImage.");
                if (entryView != null)
                {
                    entryView.BackgroundImage = null;
                }

                landingPageView.RemoveGotoTopItem();
            }
            else if (outgoingItemIndex.Count > 0 && outgoingItemIndex[0].itemIndex == 0)
            {
                SearchLogger.Log("Set Entryview BackgroundImage.");
                if (entryView != null)
                {
                    entryView.BackgroundImage = ResourceManager.GetHeaderBg();
                }

                landingPageView.AddGotoTopItem();
            }
        }

        /// <summary>
        /// Shared by the landing page and the result page. HIDE_INFO collapses an item's info panel
        /// and tells the bridge the item's size changed, so the page can relayout around it.
        /// FOCUS_SELECTED records the focused item and then moves the real focus into the selected
        /// item. The choice depends on its runtime type, tested in a fixed order, and the first
        /// match returns.
        /// </summary>
        private void PageView_ListEvent(object sender, ListEventArgs e)
        {
            SearchLogger.Log("e.EventType : " + e.EventType);
            SearchLogger.Log("e.data[0].GetType : " + e.data[0]?.GetType());
            PageViewBase pageViewBase = sender as PageViewBase;

            if (pageViewBase == null)
            {
                SearchLogger.Log("----- sender is null or not PageViewBase type !!!");
                return;
            }

            switch (e.EventType)
            {
                case ListEventType.HIDE_INFO:
                    ContentListBase hideInfoItem = e.data[0] as ContentListBase;
                    if (hideInfoItem != null)
                    {
                        hideInfoItem.HideInfo();
                        hideInfoItem.UpdateLayout();
                        // Invoking the bridge's SizeChanged with the shrunk item lets the page
                        // recompute positions. Without it, the items that follow would keep the
                        // old gap.
                        pageViewBase.GetBridge().SizeChanged?.Invoke(hideInfoItem);
                    }

                    break;
                case ListEventType.FOCUS_SELECTED:
                    int curFocusListIndex;
                    // The second out argument writes straight into the page's lastFocusIndex
                    // field, so the page remembers which item was selected.
                    pageViewBase.GetFocusedItemIndex(out curFocusListIndex, out pageViewBase.lastFocusIndex);

                    ContentListBase contentListBase = e.data[0] as ContentListBase;
                    if (contentListBase != null && contentListBase != null)
                    {
                        contentListBase.SetFocusToList();
                        contentListBase.ShowInfo();
                        contentListBase.UpdateLayout();

                        // The focus highlight is morphed to the content list's new height, read
                        // after ShowInfo and UpdateLayout, so it wraps the expanded item.
                        pageViewBase.PlayFocusedItemMorphing(contentListBase.UnitSizeHeight);
                        return;
                    }
                    PartialResultList domainListBase = e.data[0] as PartialResultList;

                    if (domainListBase != null && domainListBase != null && domainListBase.GetList() != null)
                    {
                        SearchLogger.Log("list Name : " + domainListBase.Name);
                        // A partial-result list takes focus through the FocusManager on its inner
                        // list view, and then shows its info panel.
                        FocusManager.Instance.SetCurrentFocusView(domainListBase.GetList());
                        domainListBase.ShowInfo();
                        return;
                    }

                    GotoTop gotoTop = e.data[0] as GotoTop;
                    if (gotoTop != null && gotoTop != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(gotoTop.gotoTopIcon);
                        return;
                    }

                    VoiceHintList voiceHintList = e.data[0] as VoiceHintList;
                    if (voiceHintList != null && voiceHintList != null)
                    {
                        voiceHintList.SetFocusToList();
                        return;
                    }

                    RecentSearchKeywordList recentSearchKeywordList = e.data[0] as RecentSearchKeywordList;
                    if (recentSearchKeywordList != null && recentSearchKeywordList != null)
                    {
                        recentSearchKeywordList.SetFocusToList();
                        return;
                    }
                    SearchOptionsList searchOptionsList = e.data[0] as SearchOptionsList;
                    if (searchOptionsList != null && searchOptionsList != null)
                    {
                        searchOptionsList.SetFocus();
                        return;
                    }

                    SearchNoResult searchNoResult = e.data[0] as SearchNoResult;
                    if (searchNoResult != null && searchNoResult != null)
                    {
                        searchNoResult.SetFocusToButton();
                        break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The argument is expected to be a detail type string. Any other value, including a
        /// non-string that casts to null, creates the detail root under parentView. Only
        /// "AppsDetail" skips it, but the layout pass still runs.
        /// </summary>
        private void CreateDetailViewBg(Object para)
        {
            if (parentView != null)
            {
                string detailtype = para as string;
                SearchLogger.Log("----- detailtype == " + detailtype);
                if (detailtype != "AppsDetail")
                {
                    DHDetailView.Instance.CreateRootView(parentView);
                }

                FunctionProvider.Instance.UpdateLayout(parentView);
            }
            else
            {
                SearchLogger.Log("----- parentView == null ");
            }
        }

        /// <summary>
        /// Runs when a voice (VIF) result arrives. It first clears anything on top (detail view,
        /// popup, IME panel) and builds the view tree if it does not exist. A landing state is
        /// switched to the result page. The method then picks full or partial presentation, and
        /// finally raises the window to notification level in both cases.
        /// </summary>
        public void UpdateVIFState(Object o = null)
        {
            SearchLogger.Log("start");

            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("showing detail view on partial or full result view. try to hide for detail view.");
                DHDetailView.Instance.HideDetail();
            }

            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }

            if (StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("hide IME panel");
                // The IME-shown flag implies entryView exists. The panel is hidden before the tree
                // check that follows.
                entryView.HideInputPanel();
            }

            if (parentView == null)
            {
                SearchLogger.Log("parentView is empty, need create root view and render view");
                CreateSearchRoot(null);
                RenderView();
            }

            string keyword = StateMachine.EntryViewState.inputKeyword;

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                searchResultView?.ShowResultView();
                HideLandingPageView();
                bgView?.UpdateLayout();
            }

            // Full view is chosen when the voice result asks for full screen, or when the view is
            // already something other than partial and the window is visible. For example, a query
            // arriving while full results are on screen refreshes full view rather than dropping
            // to the strip.
            if (StateMachine.VIFState.isFullscreenNeeded || (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE && Window.Instance.IsVisible()))
            {
                SearchLogger.Log("============= Refresh the full search view ===========");
                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = true;
                SetPartialViewPostionY(false);
                ShowParentView(null);
                Window.Instance.Activate();

                // Puts the spoken keyword into the entry view and marks input finished. It runs
                // after the parent view is shown so the entry layer is visible.
                ShowSearchViewFromBixby(keyword);
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING);
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.FullscreenResultPage);
            }
            else
            {
                // While the utterance is still playing, the strip is laid out and starts loading,
                // but the window stays hidden.
                if (StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("============= isPlayUtterance is true ===========");
                    SetPartialViewPostionY(true);
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING);
                    //prevent popup showing while query is played
                    HideParentView(null);
                }
                else
                {
                    SearchLogger.Log("============= Show or refresh partial view ===========");
                    SetPartialViewPostionY(true);
                    ShowParentView(null);
                    Window.Instance.Activate();
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING);
                }
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.PartialResultPage);
            }

            AOVController.Instance.RaiseUpWindowToNotiLevel();
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Partial mode puts the root at SCREEN_H - PARTIAL_SCREEN_HEIGHT with no top padding,
        /// because the entry area is hidden. For example, SCREEN_H 1080 with a partial height of
        /// 400 puts the strip at Y 680. Full mode puts the root at 0 and pads bgView by the entry
        /// area height.
        /// </summary>
        public void SetPartialView(bool isPartialView)
        {
            SearchLogger.Log("isPartialView " + isPartialView);
            if (isPartialView)
            {

                SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - CommonDefine.PARTIAL_SCREEN_HEIGHT);

                SetBgViewTopPadding(0);
            }
            else
            {
                SetSearchRootLayoutePositionY(0);

                SetBgViewTopPadding(CommonDefine.ENTRY_VIEW_AREA_UNIT_H);
            }
        }

        /// <summary>
        /// When no search root layout exists yet, nothing changes, including shownViewType. Partial
        /// mode records the new view type, uses opacity 0 (which also turns scaling on), moves the
        /// strip, hides the entry layer and picks a background by AOV mode. Full mode reverses the
        /// opacity, position and background. Background and UI-type calls run inside try blocks, so
        /// a failure there is only logged.
        /// </summary>
        private void SetPartialViewPostionY(bool isPartialView)
        {
            SearchLogger.Log("start");
            RootLayout searchRootLayout = GetSearchRootLayout();
            if (searchRootLayout != null)
            {
                if (isPartialView == true)
                {
                    StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE;
                    SetSearchRootLayoutOpacity(0);
                    SetPartialView(true);
                    HideEntryView();
                    SearchLogger.Log("----- not display rootlayout background image");
                    if (AOVController.Instance.IsAOVModeOn())
                    {
                        SearchLogger.Log("[AOV] it is AOV mode, set Opacity 60%...");
                        // In AOV mode the strip gets a fixed colour with alpha 0.6 instead of the
                        // theme colour chip.
                        searchRootLayout.BackgroundColor = new Color(0.024f, 0.149f, 0.212f, 0.6f);
                    }
                    else
                    {
                        SearchLogger.Log("----- display theme color chip ");
                        searchRootLayout.ThemeBackgroundColorChip = "CC_BG1198";
                    }

                    try
                    {
                        searchRootLayout.BackgroundEnabled = false;
                        AppContextExtension.SetUIType(UIType.NORMAL_PARTIAL);
                    }
                    catch(Exception e)
                    {
                        SearchLogger.Log("----- error : " + e);
                    }
                }
                else
                {
                    SetSearchRootLayoutOpacity(1);
                    SetPartialView(false);
                    SearchLogger.Log("-----  clear theme background color chip ");
                    searchRootLayout.ClearBackground();
                    
                    try
                    {
                        searchRootLayout.BackgroundEnabled = true;
                        AppContextExtension.SetUIType(UIType.NORMAL_FULL);
                    }
                    catch(Exception e)
                    {
                        SearchLogger.Log("----- error : " + e);
                    }
                }

                // The UI type is read back only to log what the system now reports for the search
                // app.
                UIType uiType = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + uiType);
            }
        }

        /// <summary>
        /// The window's transparency is set to match the current view type before the window is
        /// hidden, so it reappears with the right setting.
        /// </summary>
        public void HideParentView(Object e)
        {
            SearchLogger.Log("");
            if (parentView != null)
            {
                SearchLogger.Log("call parentView.Hide()");
                parentView.Hide();
            }

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(true)");
                Window.Instance.SetTransparency(true);
            }
            else
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }
            SearchLogger.Log("call Window.Instance.Hide()");
            Window.Instance.Hide();
        }
        /// <summary>
        /// A partial strip needs a transparent window so content behind it stays visible, but an
        /// open detail view forces it opaque again. The window level is restored. During preloading
        /// the window is not shown, and only the view tree becomes visible.
        /// </summary>
        public void ShowParentView(Object o)
        {
            SearchLogger.Log("");
            if (parentView != null)
            {
                SearchLogger.Log("call parentView.Show()");
                parentView.Show();
            }

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(true)");
                Window.Instance.SetTransparency(true);
            }
            else
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("detail view is shown call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            AOVController.Instance.RestoreWindowLevel();
            if (!StateMachine.EnterPointState.preloading)
            {
                SearchLogger.Log("call Window.Instance.Show()");
                Window.Instance.Show();
            }
        }

        /// <summary>
        /// Stops and disposes any pending IME timer so its tick cannot move focus after the view is
        /// hidden. It also closes the popup and the TV info panel and hides parentView. The window
        /// itself is not hidden here.
        /// </summary>
        public void HideView()
        {
            SearchLogger.Log("HideView");
            if (showIMETimer != null)
            {
                showIMETimer.Stop();
                showIMETimer.Tick -= ShowIMETimerTick;
                showIMETimer.Dispose();
                showIMETimer = null;
            }
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }

            TvInfoView.Instance.HideTvInfo();

            if (parentView != null)
            {
                parentView.Hide();
            }
        }

        public void HideWindow()
        {
            SearchLogger.Log("hide window, hide rootview, hide parentview");
        }
        /// <summary>
        /// Unhooks the mediator handlers, then tears down the children inside one try block. The
        /// order is the logo, then HideView (which stops the timer), then key handlers, then the
        /// entry, result and landing pages, then the info and detail singletons, and last the IoC
        /// container. An exception is logged, and every step after the one that threw is skipped.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("DestoryView");

            //for showdetail
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, new _EventHandler(CreateDetailViewBg));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, new _EventHandler(UpdateVIFState));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, new _EventHandler(SetEntryViewKeyword));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, new _EventHandler(TrySetFocus));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS_ON_UG, new _EventHandler(TrySetFocusOnUG));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, new _EventHandler(ChangePartialToFull));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, new _EventHandler(VoiceNavigation));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, new _EventHandler(IMEAreaResize));
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_DISPLAY_ROTATED, new _EventHandler(DisplayRotated));
            try
            {
                //remove logo
                ProviderLogo.Instance.DestroyHeaderLogo();
                HideView();
                if (bgView != null)
                {
                    bgView.KeyEvent -= KeyEventHandler;
                }

                if (entryView != null)
                {
                    entryView.DestoryView();
                }

                if (searchResultView != null)
                {
                    // The global FocusManager subscription was added in CreateResultView. It is
                    // removed here, together with the result view's own handlers, before that view
                    // is destroyed.
                    FocusManager.Instance.FocusChanged -= Instance_FocusChanged;
                    searchResultView.KeyEvent -= SearchResultView_KeyEvent;
                    searchResultView.ListEvent -= PageView_ListEvent;
                    searchResultView.DestoryView();

                }

                if (landingPageView != null)
                {
                    landingPageView.ItemVisibilityChanged -= LandingPageView_ItemVisibilityChanged;
                    landingPageView.KeyEvent -= LandingPageView_KeyEvent;
                    landingPageView.ListEvent -= PageView_ListEvent;
                    landingPageView.DestroyView();

                    // The landing page is also removed from bgView and disposed. The other pages
                    // are only told to destroy themselves.
                    landingPageView.Unparent();
                    landingPageView.Dispose();
                }

                ThumbInfoView.Instance.DestroyInfoView();

                DHDetailView.Instance.DestroyDetail();
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, new _EventHandler(ShowParentView));

                TinyIoCContainers.Instance.Dispose();
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }
        /// <summary>
        /// Results are hidden before the landing page is shown. The landing page is created lazily
        /// only while the window is visible. bgView is relaid out afterwards so the page change
        /// takes effect.
        /// </summary>
        public void ShowLandingPageView(Boolean isRequestAgain = true)
        {
            SearchLogger.Log("---start----");
            HideResultView();
            if (landingPageView == null && Window.Instance.IsVisible())
            {
                CreateLandingView();
            }

            if (landingPageView != null)
            {
                landingPageView.ShowView();
            }
            FunctionProvider.Instance.UpdateLayout(bgView);
            SearchLogger.Log("---end----");
        }

        /// <summary>
        /// Hides the landing page if one exists. bgView is relaid out only when the
        /// FunctionProvider singleton is available.
        /// </summary>
        public void HideLandingPageView()
        {
            SearchLogger.Log("---start----");
            landingPageView?.HideView();
            if (FunctionProvider.Instance != null)
            {
                FunctionProvider.Instance.UpdateLayout(bgView);
            }
            SearchLogger.Log("---end----");
        }

        public void HideResultView()
        {
            if (searchResultView != null)
            {
                searchResultView.HideResultView();
            }
        }

        /// <summary>
        /// Normal launch path. It builds the view if preloading left nothing built, and creates the
        /// landing page for the search-all caller. It shows the root and the entry layer, then
        /// either applies keywords passed by another app or, for other callers, sets up focus and a
        /// delayed IME panel. Any exception is logged and swallowed, so a partly shown view can
        /// remain.
        /// </summary>
        public void ShowSearchViewByEnterPoint()
        {
            SearchLogger.Log("");
            try
            {
                if (parentView == null)
                {
                    SearchLogger.Log("----- scenario : launch search preloading == true ->  launch search normally ,  need create and render view ");
                    CreateSearchRoot(null);
                    RenderView();
                }

                if (!StateMachine.EnterPointState.launchFromVIF)
                {
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        if (landingPageView == null)
                        {
                            CreateLandingView();
                        }
                    }
                }

                if (parentView != null)
                {
                    parentView.Show();
                    SearchLogger.Log("EnterPointState => " + StateMachine.EnterPointState.enterPoint);
                    //launch from explore more, show search result view first instead of landingpage because network issues
                    if (StateMachine.EnterPointState.enterPoint == "ug")
                    {
                        SearchLogger.Log("launch from explore more(CB), do not show landingpage");
                        landingPageView?.Hide();
                    }
                }

                ShowEntryView();

                SearchLogger.Log("StateMachine.EnterPointState.enterPoint = " + StateMachine.EnterPointState.enterPoint);
                // Eden launches and launches from other apps carry keywords, which
                // ShowResultsWithKeywords applies.
                if (StateMachine.EnterPointState.launchFromEden || StateMachine.EnterPointState.launchFromOtherApps)
                {
                    ShowResultsWithKeywords();
                }
                else
                {
                    SearchLogger.Log("CommonFunction.GetCallerID() = " + CommonFunction.GetCallerID());
                    if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                    {//case for apps store
                        //when launch from store, need update two conditions manually;
                        isActive = true;
                        if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName()) //apps store case, launch from specific apps like detail
                        {
                            // For other callers the detail state is reset and the root is relaid
                            // out before the KPI enter time for the full result page is recorded.
                            StateMachine.DetailViewState.isShown = false;
                            if (parentView != null)
                            {
                                FunctionProvider.Instance.UpdateLayout(parentView.GetParent() as RootLayout);
                            }
                            KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.FullscreenResultPage);
                        }

                        // When input is not finished, focus is parked on bgView and the search
                        // prompt is spoken. The timer brings up the entry view 800 ms later, so
                        // the voice guide is not cut off by the IME.
                        if (!StateMachine.EntryViewState.isIMEInputFinish)
                        {
                            SearchLogger.Log("it need ime panel to input");
                            SearchLogger.Log("inited ime panel, read search tts");
                            FunctionProvider.Instance.VoiceGuide(SearchTextResources.TextResources.Resources.COM_TV_SID_SEARCH);
                            SearchLogger.Log("set focus to bg view first");
                            FocusManager.Instance.SetCurrentFocusView(bgView);
                            //for store, we need ime panel show later for voice guide issue
                            SearchLogger.Log("for store, we need ime panel show later for voice guide issue");
                            // The timer is assigned to the field so HideView can cancel it if the
                            // view goes away first.
                            showIMETimer = new Tizen.NUI.Timer(800);
                            showIMETimer.Tick += ShowIMETimerTick;
                            showIMETimer.Start();
                        }
                        else
                        {
                            SearchLogger.Log("it has finished input, move focus to search result view");
                            SetFocusToSearchResultView();
                        }
                    }
                    else
                    {
                        SearchLogger.Log("callerID is com.quavilor.tv.searchall");
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Moves focus to the entry view and applies any pending launch keywords once, then clears
        /// them so they are not applied again. Returning false tells the NUI timer not to repeat.
        /// The field is nulled after disposal so HideView does not touch the disposed timer.
        /// </summary>
        private bool ShowIMETimerTick(object source, EventArgs e)
        {
            SearchLogger.Log("set focus to entry view");
            KpiLogger.Instance.IMEShowMethod = "launch";
            SetFocusToEntryView();

            if (!string.IsNullOrEmpty(StateMachine.EnterPointState.strKeyWords))
            {
                SetEntryViewKeyword(StateMachine.EnterPointState.strKeyWords);
                StateMachine.EnterPointState.strKeyWords = "";
            }

            showIMETimer.Stop();
            showIMETimer.Dispose();
            showIMETimer = null;

            return false;
        }

        /// <summary>
        /// A Bixby launch that needs no result view keeps the window hidden. Otherwise the parent
        /// view is shown, and the child pages are resumed only if a back or home press caused the
        /// pause, after which both flags are reset. The final relayout calls
        /// parentView.GetParent(), so CreateSearchRoot must have run before this path.
        /// </summary>
        public void ResumeView()
        {
            SearchLogger.Log("");

            if (StateMachine.EnterPointState.launchFromBixby && !StateMachine.BixbyActionType.isNeedShowSearchResultView)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, hide root view");
                HideWindow();
                Window.Instance.Hide();
            }
            else
            {
                ShowParentView(null);
                SearchLogger.Log("isPausedByXF86Back : " + isPausedByXF86Back);
                SearchLogger.Log("isPausedByXF86Home : " + isPausedByXF86Home);
                if (isPausedByXF86Back || isPausedByXF86Home)
                {
                    searchResultView?.ResumeView();
                    landingPageView?.ResumeView();
                    isPausedByXF86Back = false;
                    isPausedByXF86Home = false;
                }
                FunctionProvider.Instance.UpdateLayout(parentView.GetParent() as RootLayout);
            }
        }

        /// <summary>
        /// Hides the root and sends the page-out KPI with the stored exit method. After a back
        /// press the entry header background is cleared, which requires entryView to exist. The
        /// child pages are paused only when a back or home press caused the pause.
        /// </summary>
        public void PauseView()
        {
            SearchLogger.Log("call rootView.Hide()");
            if (parentView != null)
            {
                parentView.Hide();
                KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
            }
            if (isPausedByXF86Back)
            {
                entryView.BackgroundImage = null;
            }
            if (isPausedByXF86Back || isPausedByXF86Home)
            {
                landingPageView?.PauseView();
                searchResultView?.PauseView();
            }
        }

        /// <summary>
        /// The parental lock check runs on every call, before the guard. After that, isActive makes
        /// repeated calls do nothing until Deactive runs. With a detail view open, focus is left
        /// alone. Popups are closed except in two cases where they must stay visible. Focus is then
        /// set according to how search was launched.
        /// </summary>
        public void Active()
        {
            SearchLogger.Log("main view active");

            if (VconfWrapper.Instance.IsParentalLockChanged())
            {
                SearchLogger.Log("Parental Lock changed, need update thumbnail.");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_PARENTAL_LOCK_STATE);
            }

            if (isActive)
            {
                SearchLogger.Log("view has actived, do nothing");
                return;
            }
            isActive = true;

            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("currently it is showing other lib's detail view, do nothing");
                return;
            }

            if (PopupManager.Instance.isPopupCreated)
            {
                //network popup should keep!
                if (PopupManager.Instance.currentPopupType == "ask_check_network" && StateMachine.EnterPointState.enterPoint == "ug")
                {
                    SearchLogger.Log("network popup!!! do not hide popup");
                }
                else if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("----- partial view play scenario with popup -> popup should not hide");
                }
                else
                {
                    SearchLogger.Log("hide current popup");
                    PopupManager.Instance.HideCurrentPopup();
                }
            }

            SearchLogger.Log("StateMachine.EnterPointState.enterPoint = " + StateMachine.EnterPointState.enterPoint);
            if (StateMachine.EnterPointState.launchFromVIF)
            {
                SearchLogger.Log("launchFromVIF is True");
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    HideEntryView();
                }
                // When a popup stayed open, focus is left on it instead of moving into the result
                // list.
                if (!PopupManager.Instance.isPopupCreated)
                {
                    SetFocusToSearchResultView();
                }
                else
                {
                    SearchLogger.Log("----- partial view play scenario with popup -> should focus on popup instead of search result list");
                }
            }
            else if (StateMachine.EnterPointState.launchFromBixby)
            {
                if (!StateMachine.BixbyActionType.isNeedShowSearchResultView)
                {
                    SearchLogger.Log("bixby launch search and not need show view, do nothing");
                    return;
                }
            }
            else if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent" || StateMachine.EnterPointState.enterPoint == "voice")
            {
                if (currentFocusView == null)
                {
                    SearchLogger.Log(StateMachine.EnterPointState.enterPoint + " launch search all, do nothing");
                    return;
                }
                else
                {
                    SearchLogger.Log("cur focus view name : " + currentFocusView.Name);
                }
                if (currentFocusView.Name != "TextField")
                {
                    if (currentFocusView?.Name == "bgView")
                    {
                        if (searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown && !StateMachine.EntryViewState.isIMEShown)
                        {
                            SearchLogger.Log("----- set focus to result list");
                            SetFocusToSearchResultView();
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(currentFocusView);
                        }
                    }
                    else
                    {
                        FocusManager.Instance.SetCurrentFocusView(currentFocusView);
                    }
                    return;
                }
            }
            else
            {
                SearchLogger.Log("normal launch search case, set focus");
                SetFocusForActive();
            }
        }

        /// <summary>
        /// Records the current focus so Active can restore it later. It closes a popup if one
        /// exists, or otherwise sends the IME exit KPI while the panel is shown, and hides the TV
        /// info panel.
        /// </summary>
        public void Deactive()
        {
            if (!isActive)
            {
                SearchLogger.Log("view has deactived, do nothing");
                return;
            }
            isActive = false;
            SearchLogger.Log("main view deactive");

            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }
            else if (StateMachine.EntryViewState.isIMEShown)
            {
                entryView.SendKpiEV006();
            }

            TvInfoView.Instance.HideTvInfo();

            currentFocusView = FocusManager.Instance.GetCurrentFocusView();

            SearchLogger.Log("cur focus view name : " + currentFocusView?.Name);

            isActive = false;
        }

        /// <summary>
        /// With no saved focus, the target is picked in this order: entry view for a store caller
        /// with best match and IME, then result list with a best match, then entry view when there
        /// are no results, then the first result for "ug" unless a popup is open, and the landing
        /// page otherwise. With a saved focus, a bgView focus goes to the results when possible,
        /// and a text field reopens the IME.
        /// </summary>
        public void SetFocusForActive()
        {
            SearchLogger.Log("currentFocusView:" + currentFocusView?.Name
                + ", shownViewType:" + StateMachine.SearchResultViewState.shownViewType);
            if (currentFocusView == null)
            {
                SearchLogger.Log("no focus widget, set focus to recent keywords");
                KpiLogger.Instance.IMEShowMethod = "launch";
                //single app store case
                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName() && StateMachine.SearchResultViewState.isBestMatchShown && StateMachine.EntryViewState.isIMEShown)
                {
                    SearchLogger.Log("apps store case");
                    SetFocusToEntryView();
                }
                else if (searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown)
                {
                    SetFocusToSearchResultView();
                }
                else if (searchResultView != null && StateMachine.SearchResultViewState.isNoResultShown)
                {
                    SetFocusToEntryView();
                }
                else if (StateMachine.EnterPointState.enterPoint == "ug") //launch from explore more case, should hide landinage and set focus on SearchResultView for network popup issues
                {
                    SearchLogger.Log("launch from explore more(CB), do not show landingpage and set focus on SearchResultView");

                    if (PopupManager.Instance.isPopupCreated)
                    {
                        SearchLogger.Log("network error !!! do not set focus");

                    }
                    else
                    {
                        searchResultView?.SetFocusTo(0, 0);
                    }
                }
                else
                {
                    // The flag is set before the landing page takes focus, so the page can tell
                    // this is the first focus after launch.
                    StateMachine.SearchResultViewState.isFirstInLandingPage = true;
                    SetFocusToLandingPageView();
                }
            }
            else if (currentFocusView?.Name == "bgView" && searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown && !StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("----- set focus to result list");
                SetFocusToSearchResultView();
            }
            else
            {
                SearchLogger.Log("currentFocusView.Name : " + currentFocusView.Name);
                // The text field is restored by reopening the IME panel, which requires entryView
                // to exist whenever the panel is flagged as shown.
                if (currentFocusView.Name == "TextField" && StateMachine.EntryViewState.isIMEShown)
                {
                    entryView.ShowInputPanel();
                }
                else
                {
                    // if osd reversed and hide search by pressing XF86Home
                    if (StateMachine.EnterPointState.enterPoint == "ug") //launch from explore more, hide landinage
                    {
                        SearchLogger.Log("After Hiding Search by Pressing XF86HOME, launch from explore more(CB), hide landingpage and set focus on SearchResultView");
                        landingPageView?.Hide();
                        searchResultView?.SetFocusTo(0, 0);
                    }
                    else
                    {
                        TrySetFocus();
                    }
                }
            }
        }

        public void SetFocusToEntryView()
        {
            SearchLogger.Log("");
            if (entryView != null)
            {
                entryView.SetFocus();
            }
        }
        public void SetFocusToSearchResultView()
        {
            SearchLogger.Log("");
            if (searchResultView != null)
            {
                searchResultView.SetFocus(false);
            }
        }

        public void SetFocusToLandingPageView()
        {
            SearchLogger.Log("");
            if (landingPageView != null)
            {
                landingPageView.SetFocus(true);
            }
        }

        /// <summary>
        /// Also registered as the mediator handler for setting the keyword. It creates the entry
        /// view if needed, sets the keyword and makes the entry layer visible. Passing "" clears
        /// the field, which the back-key paths rely on.
        /// </summary>
        public void SetEntryViewKeyword(object keyword)
        {
            SearchLogger.Log("keyword : " + keyword);
            if (entryView == null)
            {
                CreateEntryView();
            }
            if (entryView != null)
            {
                entryView.SetKeyword(keyword);
                ShowEntryView();
            }
        }

        /// <summary>
        /// Needs entryViewBg from RenderView. The entry view is rendered before it is added, and
        /// its layer is then relaid out.
        /// </summary>
        private void CreateEntryView()
        {
            SearchLogger.Log("");
            entryView = new EntryView(this);
            entryView.RenderView();
            entryViewBg.Add(entryView);
            FunctionProvider.Instance.UpdateLayout(entryViewBg);
        }

        /// <summary>
        /// Needs bgView. This subscribes to the global FocusChanged event, so the subscription
        /// outlives the view until DestoryView removes it.
        /// </summary>
        private void CreateResultView()
        {
            SearchLogger.Log("");
            searchResultView = new SearchResultView(this);
            bgView.Add(searchResultView);
            searchResultView.ListEvent += PageView_ListEvent;
            searchResultView.KeyEvent += SearchResultView_KeyEvent;
            
            FocusManager.Instance.FocusChanged += Instance_FocusChanged;
        }

        /// <summary>
        /// Ignored in partial mode. Moving focus from a list or the go-to-top icon onto
        /// "best_match" clears the entry header background. Moving from "best_match" into an NList
        /// sets it again. Types are matched by their runtime class name. entryView must exist
        /// whenever focus moves in full view.
        /// </summary>
        private void Instance_FocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                return;
            }

            SearchLogger.Log("e.Previous.Name : " + e.Previous?.Name);
            SearchLogger.Log("e.Previous.GetType : " + e.Previous?.GetType().Name);
            SearchLogger.Log("e.Current.Name : " + e.Current?.Name);
            SearchLogger.Log("e.Current.GetType : " + e.Current?.GetType().Name);
            if (e.Previous != null)
            {
                if (e.Previous.GetType().Name == "NList" || e.Previous.Name == "gotoTopIcon")
                {
                    if (e.Current?.Name == "best_match")
                    {
                        SearchLogger.Log("Clear Entryview BackgroundImage.");
                        entryView.BackgroundImage = null;
                    }
                }
            }
            if(e.Previous?.Name == "best_match")
            {
                if (e.Current?.GetType().Name == "NList")
                {
                    SearchLogger.Log("Set Entryview BackgroundImage.");
                    entryView.BackgroundImage = ResourceManager.GetHeaderBg();
                }
            }
        }

        /// <summary>
        /// Works like the landing page key handler, but Left from item 0 goes to the entry view,
        /// and ResultList items receive an expected inner focus instead of a direct one. It also
        /// handles the voice-control key, which reads a navigation action and a step count from
        /// system settings. That path moves page focus and still returns false, so the event keeps
        /// propagating.
        /// </summary>
        private bool SearchResultView_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            SearchLogger.Log("e.Key.DeviceClass : " + e.Key.DeviceClass);
            SearchLogger.Log("e.Key.DeviceSubClass : " + e.Key.DeviceSubClass);
            if (e.Key.State == Key.StateType.Down)
            {
                PageViewBase pageViewBase = source as PageViewBase;
                if (pageViewBase == null)
                {
                    SearchLogger.Log("----- source is null or not PageViewBase type !!!");
                    return false;
                }

                int curFocusListIndex, curScrollViewItemIndex;
                pageViewBase.GetFocusedItemIndex(out curFocusListIndex, out curScrollViewItemIndex);
                SearchLogger.Log("curScrollViewItemIndex = " + curScrollViewItemIndex);
                if (curFocusListIndex != 0 || curScrollViewItemIndex < 0)
                {
                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                    return false;
                }

                if (FunctionProvider.IsUSBKeyboard(e))
                {
                    StateMachine.EntryViewState.isUSBKeyboard = true;
                }
                else
                {
                    StateMachine.EntryViewState.isUSBKeyboard = false;
                }
                SearchLogger.Log("StateMachine.EntryViewState.isUSBKeyboard = " + StateMachine.EntryViewState.isUSBKeyboard);
                if (FunctionProvider.IsDetentKeyDevice(e))
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            {
                                int curItemIdx = curScrollViewItemIndex;
                                // At the last result row (count - 1) Right is consumed without
                                // moving. A null bridge makes the comparison false.
                                if (curItemIdx == pageViewBase.GetBridge()?.GetItemCount(0) - 1)
                                {
                                    SearchLogger.Log("----- error~ curScrollViewItemIndex index is last item num !!!");
                                    return true;
                                }

                                ResultList resultList = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex + 1) as ResultList;
                                if (resultList != null)
                                {
                                    resultList.SetExpectedFocusTo(0);
                                }
                                pageViewBase.SetFocusTo(0, curScrollViewItemIndex + 1);
                                return true;
                            }
                        case "Left":
                            {
                                if (curScrollViewItemIndex == 0)
                                {
                                    SetFocusToEntryView();
                                }
                                else
                                {
                                    ResultList resultList = pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex - 1) as ResultList;
                                    if (resultList != null && resultList != null && resultList.GetBridge() != null)
                                    {
                                        // Moving left lands on the last entry of the previous row;
                                        // a row of 6 results gets expected focus index 5.
                                        resultList.SetExpectedFocusTo(resultList.GetBridge().GetItemCount(0) - 1);
                                    }
                                    pageViewBase.SetFocusTo(0, curScrollViewItemIndex - 1);
                                }
                                return true;
                            }
                    }
                }
                if (e.Key.KeyPressedName == "XF86VoiceControl")
                {
                    SearchLogger.Log("-----start");
                    // resultNum stays -1 for every action except MOVE_NTH, and that selects the
                    // plain page-focus branch below.
                    int resultNum = -1;
                    string ourkey = string.Empty;
                    SystemSettings.GetValueString(SystemSettingsKey.I18nSndrVoiceNavigationAction, out ourkey);
                    int step;
                    SystemSettings.GetValueInt(SystemSettingsKey.I18nSndrVoiceNavigationStep, out step);
                    SearchLogger.Log($"action={ourkey}, step={step}");
                    int key_index = curScrollViewItemIndex;
                    switch (ourkey)
                    {
                        case "MOVE_DOWN_BY_N":
                            {
                                // Example: focused row 2 with step 3 gives row 5, accepted when
                                // pageData holds 6 rows and rejected with 5 rows.
                                key_index = key_index + step;
                                if (key_index >= pageViewBase.pageData.Count)
                                {
                                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                                    return false;
                                }
                            }
                            break;
                        case "MOVE_UP_BY_N":
                            {
                                // Example: row 2 with step 3 gives -1, which is rejected.
                                key_index = key_index - step;
                                if (key_index < 0)
                                {
                                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                                    return false;
                                }
                            }
                            break;
                        case "MOVE_NTH":
                            {
                                // resultNum takes the step, unless the focused row is a content
                                // list with an inner list, in which case it becomes 0. key_index
                                // is not changed in this case.
                                resultNum = step;
                                if ((pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex) as ContentListBase)?.GetList() != null)
                                {
                                    resultNum = 0;
                                }
                            }
                            break;
                        case "MOVE_LEFT_BY_N":
                        case "MOVE_RIGHT_BY_N":
                        default: break;
                    }
                    // A non-negative resultNum also sets the inner focus of the row that was
                    // focused when the key arrived.
                    if (resultNum >= 0)
                    {
                        pageViewBase.SetFocusTo(0, key_index);
                        (pageViewBase.GetLoadedItemView(0, curScrollViewItemIndex) as ContentListBase)?.GetList()?.SetFocusTo(0, resultNum);
                    }
                    else
                    {
                        pageViewBase.SetFocusTo(0, key_index);
                    }

                    SearchLogger.Log("-----end");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies keywords passed in at launch, if any, once an entry view exists. If they already
        /// match the entry field, only focus moves to the results. Otherwise focus is parked on
        /// bgView, the keyword is set, input is marked finished, the IME is hidden, and the pending
        /// keywords are cleared so they are not applied twice.
        /// </summary>
        private void ShowResultsWithKeywords()
        {
            SearchLogger.Log("beign");
            if (!string.IsNullOrEmpty(StateMachine.EnterPointState.strKeyWords) && entryView != null)
            {
                DHDetailView.Instance.HideDetail();

                SearchLogger.Log("----- StateMachine.EnterPointState.strKeyWords = " + StateMachine.EnterPointState.strKeyWords);
                SearchLogger.Log("----- entryView.inputfield.Text = " + entryView.GetKeyword());
                if (StateMachine.EnterPointState.strKeyWords == entryView.GetKeyword())
                {
                    //maybe from context receive, no need search
                    SearchLogger.Log("keywords are same to inputbox,  set focus to search result view");
                    SetFocusToSearchResultView();
                }
                else
                {
                    SearchLogger.Log("----- refresh full search view");
                    //Refresh Full search view
                    FocusManager.Instance.SetCurrentFocusView(bgView);
                    SetEntryViewKeyword(StateMachine.EnterPointState.strKeyWords);
                    StateMachine.EntryViewState.isIMEInputFinish = true;
                    entryView.HideInputPanel();
                    StateMachine.EnterPointState.strKeyWords = "";
                }
            }
        }
        /// <summary>
        /// keyword must not be null, because its Length is read. An empty string only closes the
        /// detail view and makes sure the entry view exists. A non-empty keyword is placed in the
        /// entry, with input marked finished and the IME hidden.
        /// </summary>
        public void ShowSearchViewFromBixby(string keyword)
        {
            SearchLogger.Log("beign");
            DHDetailView.Instance.HideDetail();
            if (entryView == null)
            {
                CreateEntryView();
            }
            if (keyword.Length > 0 && entryView != null)
            {
                //Refresh Full search view
                SetEntryViewKeyword(keyword);

                StateMachine.EntryViewState.isIMEInputFinish = true;
                entryView.HideInputPanel();
            }
        }
        /// <summary>
        /// Handles keys that reach bgView. The USB keyboard flag is refreshed on every event,
        /// presses and releases alike. Back either exits search (for other callers, or in partial
        /// mode) or hides the view. Home only marks the pause reason. The arrow keys reopen the
        /// input panel in full view. Only Back returns true, so every other key keeps propagating.
        /// </summary>
        private bool KeyEventHandler(object sender, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            if (FunctionProvider.IsUSBKeyboard(e))
            {
                StateMachine.EntryViewState.isUSBKeyboard = true;
            }
            else
            {
                StateMachine.EntryViewState.isUSBKeyboard = false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        {
                            if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                            {
                                // For other callers, Back clears the keyword, the focus and the
                                // result data before the exit event, so search does not reopen
                                // with stale content.
                                SetEntryViewKeyword("");
                                FocusManager.Instance.ClearFocus();
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
                                KpiLogger.Instance.pgExitMethod = "return";
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                            }
                            else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                KpiLogger.Instance.pgExitMethod = "return";
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                            }
                            else
                            {
                                HideViewByPressReturnBack();
                            }
                            return true;
                        }
                    case "XF86Home":
                        {
                            // Only recorded here; PauseView and ResumeView read it to pause and
                            // resume the child pages.
                            isPausedByXF86Home = true;
                            break;
                        }
                    case "Up":
                        {
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                // do nothing
                                break;
                            }
                            else if (StateMachine.EntryViewState.isUSBKeyboard) // In case of typing keyword with USB keyboard, push Up key to focus on textfield.
                            {
                                SetFocusToEntryView();
                                break;
                            }
                            else
                            {
                                SearchLogger.Log("ShowInputPanel");
                                entryView?.ShowInputPanel();
                            }
                            break;
                        }
                    case "Left":
                        {
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                // do nothing
                                break;
                            }
                            else if (FunctionProvider.Instance.IsOSDReversed())
                            {
                                // do nothing
                                break;
                            }
                            else if (StateMachine.EntryViewState.isUSBKeyboard) // In case of typing keyword with USB keyboard, push Left key to move in textfield.
                            {
                                break;
                            }
                            else
                            {
                                SearchLogger.Log("ShowInputPanel");
                                entryView?.ShowInputPanel();
                            }
                            break;
                        }
                    case "Right":
                        {
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                // do nothing
                                break;
                            }
                            else if (!FunctionProvider.Instance.IsOSDReversed())
                            {
                                //do nothing
                                break;
                            }
                            else if (StateMachine.EntryViewState.isUSBKeyboard) // In case of typing keyword with USB keyboard, push Right key to move in textfield.
                            {
                                break;
                            }
                            else
                            {
                                SearchLogger.Log("ShowInputPanel");
                                entryView?.ShowInputPanel();
                            }
                            break;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Marks the pause as caused by Back, stops the video player and hides the window. It then
        /// resets the landing page content and scroll, clears the results and focus, returns the
        /// view type to the landing state and clears the keyword. searchResultView must exist here,
        /// and clearing the keyword also makes the entry layer visible.
        /// </summary>
        private void HideViewByPressReturnBack()
        {
            isPausedByXF86Back = true;
            // terminate video player
            TerminateVideoPlayerApp();
            //hide searchview
            Window.Instance.Hide();
            //keywords focused to default
            landingPageView?.SetContentDefault();
            landingPageView?.ScrollTo(0, 0);
            searchResultView.ClearSearchResultView(false);
            FocusManager.Instance.ClearFocus();
            //reset to default
            SearchLogger.Log("Change StateMachine.SearchResultViewState.shownViewType FROM " + StateMachine.SearchResultViewState.shownViewType + " TO " + StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE);
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
            SetEntryViewKeyword("");

            KpiLogger.Instance.pgExitMethod = "return";
        }

        /// <summary>
        /// Stops the video player app only if it is running. Any exception from the application
        /// manager is logged and swallowed, so hiding search carries on.
        /// </summary>
        private static void TerminateVideoPlayerApp()
        {
            try
            {
                string appId = "org.tizen.mycontent-video-player-tv";
                SearchLogger.E("Terminate " + appId);
                bool videoplayerRunning = ApplicationManager.IsRunning(appId);
                SearchLogger.E("videoplayerRunning = [" + videoplayerRunning + "]");
                if (videoplayerRunning)
                {
                    using (var runningContext = new ApplicationRunningContext(appId))
                    {
                        SearchLogger.E(runningContext.ApplicationId + "state is " + runningContext.State);
                        ApplicationManager.TerminateBackgroundApplication(runningContext);
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Hides the whole entry layer, which must already exist from RenderView.
        /// </summary>
        private void HideEntryView()
        {
            SearchLogger.Log("");
            entryViewBg.Hide();
        }

        /// <summary>
        /// The layer is shown before the entry view is lazily created into it.
        /// </summary>
        private void ShowEntryView()
        {
            SearchLogger.Log("");
            entryViewBg.Show();
            if (entryView == null)
            {
                CreateEntryView();
            }
        }

        //for AL event to set current focus
        private void TrySetFocus(Object para = null)
        {
            // When given, para must be a boxed bool; any other type throws on the cast. A null
            // leaves the flag false.
            Boolean cleanOldRecentKeywords = false;
            if (para != null)
            {
                cleanOldRecentKeywords = (Boolean)para;
            }
            // In the landing state the focus goes to landingPageView, which only the search-all caller has.
            // Otherwise searchResultView must exist.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                landingPageView?.SetFocus(cleanOldRecentKeywords);
            }
            else
            {
                searchResultView.SetFocus(cleanOldRecentKeywords);
            }
        }

        //for AL event to  set current focus on ug
        private void TrySetFocusOnUG(Object para = null)
        {
            // In the landing state, focus goes to the landing page's UG section and the
            // recommendation flag is cleared. In full results, the IME is hidden and the keyword
            // cleared first, then the same section gets focus. Other view types are left
            // unchanged.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                landingPageView?.SetFocusToUG();
                StateMachine.VIFState.isRecommendation = false;
            }
            else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
            {
                entryView.HideInputPanel();
                entryView.SetKeyword("");
                landingPageView?.SetFocusToUG();
            }
        }

        //change partial view to full, just for a transition from partial view to full view.
        private void ChangePartialToFull(Object o = null)
        {
            // Converts the partial strip to full view. The result area is cleared or converted
            // first, then the UI type and opacity switch to full; an exception there aborts before
            // any layout change. The header logo, padding and background follow. A recommendation
            // result shows the landing page at Y 0 and returns early. Otherwise the root is
            // animated or snapped to full size, and the result view's timer and the entry keyword
            // finish the switch.
            SearchLogger.Log("----- start");

            //1. Clear search area
            if (StateMachine.VIFState.isRecommendation)
            {
                searchResultView.ClearSearchResultView(false);
                StateMachine.EntryViewState.inputKeyword = "";
            }
            else
            {
                searchResultView.ChangePartialToFull(o);
            }

            //2. Change backgournd to full view mode and add header logo to search rootlayout by creating an animation
            searchResultView.ChangePartialToFull(o);

            try
            {
                AppContextExtension.SetUIType(UIType.NORMAL_FULL);
                SetSearchRootLayoutOpacity(1);

                UIType uiType = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + uiType);
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }

            ProviderLogo.Instance.PartialToFull();

            SetBgViewTopPadding(CommonDefine.ENTRY_VIEW_AREA_UNIT_H);
            // Default animation duration in ms. A uint argument replaces it, and 0 skips the
            // animation and snaps the root to Y 0 directly.
            uint duration = 500;
            if(o is uint)
            {
                SearchLogger.Log("----- animation delay is set to "+ duration);
                duration = (uint)o;
            }
            if (GetSearchRootLayout() != null)
            {
                if (StateMachine.VIFState.isRecommendation)
                {
                    // The recommendation path returns before the result timer and the keyword
                    // reset below, so neither runs for it.
                    GetSearchRootLayout().ClearBackground();
                    GetSearchRootLayout().BackgroundEnabled = true;
                    SetSearchRootLayoutePositionY(0);
                    ShowLandingPageView();

                    StateMachine.VIFState.isRecommendation = false;
                    return;
                }
                else
                {
                    if(duration != 0)
                    {
                        ViewAnimation.Instance.PartialToFullViewAnimationStart(GetSearchRootLayout());
                    }

                    //update search container and layout
                    SearchLogger.Log("----- clear theme background color chip ");
                    GetSearchRootLayout().ClearBackground();
                    try
                    {
                        GetSearchRootLayout().BackgroundEnabled = true;
                    }
                    catch(Exception e)
                    {
                        SearchLogger.Log("----- error : " + e);
                    }

                    if(duration == 0)
                    {
                        SetSearchRootLayoutePositionY(0);
                    }
                }

            }

            // The result view finishes its own switch after the same duration the root animation
            // uses.
            searchResultView.StartPartialToFullTimer(duration);
            SetEntryViewKeyword(StateMachine.EntryViewState.inputKeyword);
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Only the "MORE" action in partial mode does anything: it sends the view-more KPIs and
        /// switches to full view with the default 500 ms animation. A null or non-string argument,
        /// or any other action, is ignored.
        /// </summary>
        private void VoiceNavigation(Object o = null)
        {
            SearchLogger.Log("-----start");
            if (o == null)
            {
                return;
            }
            string action = o as string;
            SearchLogger.Log("action : " + action);
            if (action == "MORE" && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                KpiLogger.Instance.SendKpiEV004("viewmore");
                KpiLogger.Instance.SendKpiPageOut("viewmore", false);
                ChangePartialToFull();
            }
            SearchLogger.Log("-----end");
        }

        private void IMEAreaResize(Object para = null)
        {
            if (para == null)
            {
                return;
            }
            // para must be a boxed int width. In a reversed layout the offset is negated, so a
            // 400-unit IME moves bgView to -400 instead of 400.
            int imeAreaWidth = (int)para;
            SearchLogger.Log("ime area width = " + imeAreaWidth);
            if (FunctionProvider.Instance.IsOSDReversed())
            {
                IMEAnimation("UnitPositionX", 0 - imeAreaWidth);
            }
            else
            {
                IMEAnimation("UnitPositionX", imeAreaWidth);
            }
        }

        /// <summary>
        /// Animates bgView only when the target differs from the last one. It takes 300 ms when
        /// both the old and new positions are positive (a size change of a shown IME) and 500 ms
        /// otherwise. For example, 0 to 400 takes 500 ms and 400 to 450 takes 300 ms, while -400 to
        /// -450 in a reversed layout also takes 500 ms. Reaching 0 runs the hide step, and the
        /// first non-zero target runs the show step once. entryView must exist.
        /// </summary>
        public void IMEAnimation(string property, int targetValue)
        {
            SearchLogger.Log("TargetValue => " + targetValue);
            if (bgViewLastPositionX != targetValue)
            {
                SearchLogger.Log("Last position => " + bgViewLastPositionX + " | Animation " + property + " to " + targetValue);
                if (bgViewLastPositionX > 0 && targetValue > 0)
                {
                    SearchLogger.Log("IME change size!!!");
                    //IME change size
                    ViewAnimation.Instance.AnimateTo(bgView, property, targetValue, 300);
                }
                else
                {
                    SearchLogger.Log("IME show or hide!!!");
                    //IME show or hide
                    ViewAnimation.Instance.AnimateTo(bgView, property, targetValue, 500);
                }
                // The new target is stored before the entry view is notified, so ResizeAll
                // restores this value even if the animation is still running.
                bgViewLastPositionX = targetValue;
                if (targetValue == 0)
                {
                    entryView.IMEHideProcess();
                    isFirstlyIMEShow = false;
                }
                else if (targetValue != 0 && !isFirstlyIMEShow)
                {
                    entryView.IMEShowProcess();
                    isFirstlyIMEShow = true;
                }
            }
        }

        /// <summary>
        /// Recomputes the screen size for a rotation only while the window is hidden; a visible
        /// window gets its resize through OnWindowResized instead. para must be a boxed bool. On a
        /// Sero TV the smaller side becomes the width, so a 1920x1080 window gives SCREEN_W 1080
        /// and SCREEN_H 1920; the else branch keeps 1920 and 1080. All pages are then resized.
        /// </summary>
        private void DisplayRotated(Object para = null)
        {
            SearchLogger.Log("---start---");
            if (para == null)
            {
                return;
            }
            if (Window.Default.IsVisible() == false)
            {
                bool isSeroTV = (bool)para;
                SearchLogger.Log("isSeroTV = " + isSeroTV);
                if (isSeroTV)
                {
                    CommonDefine.SCREEN_W = TVWindow.GetWindowUnitSize(Window.Default).Width > TVWindow.GetWindowUnitSize(Window.Default).Height ? TVWindow.GetWindowUnitSize(Window.Default).Height : TVWindow.GetWindowUnitSize(Window.Default).Width;
                    CommonDefine.SCREEN_H = TVWindow.GetWindowUnitSize(Window.Default).Width > TVWindow.GetWindowUnitSize(Window.Default).Height ? TVWindow.GetWindowUnitSize(Window.Default).Width : TVWindow.GetWindowUnitSize(Window.Default).Height;
                }
                else
                {
                    CommonDefine.SCREEN_W = TVWindow.GetWindowUnitSize(Window.Default).Width > TVWindow.GetWindowUnitSize(Window.Default).Height ? TVWindow.GetWindowUnitSize(Window.Default).Width : TVWindow.GetWindowUnitSize(Window.Default).Height;
                    CommonDefine.SCREEN_H = TVWindow.GetWindowUnitSize(Window.Default).Width > TVWindow.GetWindowUnitSize(Window.Default).Height ? TVWindow.GetWindowUnitSize(Window.Default).Height : TVWindow.GetWindowUnitSize(Window.Default).Width;
                }
                ResizeAll();
            }
            SearchLogger.Log("---end---");
        }
    }
}
