/*
 * Runs the search result page: it turns the view model's category lists into rows of pageData and
 * reports each change to an NScrollViewBridge so the scroll view redraws. Control arrives through
 * EventMediator events registered in the constructor: a text change shows a loading row and starts
 * a fetch; the best-match event replaces that row with the first result row; no-result, error, USB
 * and voice-ordinal events adjust the rows or open popups. Row 0 always holds the loading, best
 * match, partial or no-result row, and ResetPageData keeps it the only row. Other category rows
 * and a go-to-top row are appended after it later. StateMachine.SearchResultViewState flags are
 * shared with the rest of the program, and DestoryView must run to unregister the handlers added
 * here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using System.Globalization;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Search result page view
    /// </summary>
    class SearchResultView : PageViewBase
    {
        /// <summary>
        /// Resolved from the TinyIoC container in the constructor; it stays null if resolution
        /// throws, and later methods use it directly.
        /// </summary>
        private SearchResultViewModel searchResultViewModel = null;
        ViewManager viewManager = null;
        /// <summary>
        /// One-shot timer created by StartPartialToFullTimer; any earlier instance is stopped,
        /// unhooked and disposed before a new one starts, and its own tick disposes it.
        /// </summary>
        private Tizen.NUI.Timer partialToFullTimer = null;
        /// <summary>
        /// Stopped by ClearSearchResultView and released by DestoryView; both steps are skipped
        /// while it is null.
        /// </summary>
        private Tizen.NUI.Timer showEachCategoryTimer = null;
        /// <summary>
        /// Created on first use by ResetPageData or GetScrollViewBridge over the same pageData
        /// list; whether it exists decides if ResetPageData builds a new bridge or only sends
        /// remove/insert notifications.
        /// </summary>
        NScrollViewBridge scrollViewBridge = null;
        /// <summary>
        /// The full-screen no-result row can take focus so SetFocus can land on it; the partial
        /// variant below cannot.
        /// </summary>
        NScrollViewData noResultData = new NScrollViewData("NoResult", "", null) { ScrollType = ScrollTypes.Focus, Focusable = true };
        NScrollViewData partialNoResultData = new NScrollViewData("NoResultPartial", "", null) { ScrollType = ScrollTypes.Focus, Focusable = false };

        /// <summary>
        /// The layout setup below must run before any row is added, because every row later uses
        /// these gaps, sizes and paddings.
        /// </summary>
        public SearchResultView(ViewManager viewManager) : base()
        {
            SearchLogger.Log("-----start");

            this.viewManager = viewManager;

            this.Name = "resultScrollView";
            this.ScrollBarEnabled = false;

            // Enables visibility change handling in the base view.
            this.UseVisibilityChange = true;

            //reset default parameters
            this.GroupUnitGap = 0;
            this.ColumnUnitGap = 0;
            this.GroupDividerUnitSize = 0;
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.BufferAreaUnitSize = 2000;

            // Clears side and top padding on the base class's root layout so rows start at the
            // page edge; a missing element is skipped.
            Layout layout = GetElement("RootLayout") as Layout;
            if (layout != null)
            {
                layout.LayoutParam.Padding.Left = 0;
                layout.LayoutParam.Padding.Right = 0;
                layout.LayoutParam.Padding.Top = 0;
            }

            try
            {
                // A failed resolve is only logged, so construction always completes even when the
                // view model is missing.
                object current = TinyIoC.TinyIoCContainers.Instance.Resolve<SearchResultViewModel>();
                searchResultViewModel = current as SearchResultViewModel;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            // Each handler registered here is removed with the same delegate in DestoryView;
            // adding an event here without removing it there keeps this view reachable from the
            // mediator.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, OnBestMatchDataReady);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, ShowNoResult);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, ShowServerErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, ShowRecoverableServerErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, ShowNetworkErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, LanguageChangeCB);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, TextChangedCB);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, ClearAllData);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, ShowBestMatchLoading);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, VoiceOrdinalSelection);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, OnUpdateUSBData);

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Returns to the landing state: the view is hidden, the state machine is told the landing
        /// page is shown, and the rows are cleared, while the view model data is kept.
        /// </summary>
        public void HideResultView()
        {
            SearchLogger.Log("-----start");

            Hide();

            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;

            this.ClearSearchResultView();

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Marks the full result view as shown; TextChangedCB and OnBestMatchDataReady check this
        /// state to decide whether the landing page must be hidden first.
        /// </summary>
        public void ShowResultView()
        {
            SearchLogger.Log("-----start");

            Show();

            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;

            SearchLogger.Log("-----end");
        }

        public void ResumeView()
        {
            SearchLogger.Log("");

            KpiLogger.Instance.UpdateKpiPGEnterTime("na");
        }

        /// <summary>
        /// Drops focus from every view while the page is paused.
        /// </summary>
        public void PauseView()
        {
            SearchLogger.Log("");
            Tizen.NUI.FocusManager.Instance.ClearFocus();
        }

        /// <summary>
        /// Mediator handler that clears both the rows and the view model data.
        /// </summary>
        private void ClearAllData(object o = null)
        {
            SearchLogger.Log("-----");

            this.ClearSearchResult();
        }

        /// <summary>
        /// Handles a keyword change: old results are cleared first, then a non-empty keyword opens
        /// the result view, shows the loading row and starts either a voice fetch or a best-match
        /// fetch. For {"keyword":""} the results are cleared, the rest ID is reset and nothing is
        /// fetched.
        /// </summary>
        private void TextChangedCB(object o)
        {
            SearchLogger.Log("-----start");
            // Clearing runs before the argument checks so stale rows vanish even when the new
            // keyword is missing.
            this.ClearSearchResult();

            // Returns when the argument is null, has no "keyword" key, or that key holds null.
            if (o == null
                ||
                (o as JsonData)?.ContainsKey("keyword") == false
                ||
                (o as JsonData)?.GetValue("keyword") == null)
            {
                SearchLogger.Log("-----o == null, return !!!");
                return;
            }
            StateMachine.EntryViewState.inputKeyword = (o as JsonData)["keyword"].ToString();

            if (StateMachine.EntryViewState.inputKeyword.Length == 0)
            {
                StateMachine.SearchResultViewState.currentBestMatchParsingRestID = "";
                SearchLogger.Log("keyword is empty, do not show loading , do not search , return !!!");
                return;
            }

            // The landing page is hidden only when it is the view currently shown; in the full or
            // partial view the result view is already visible.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                this.ShowResultView();

                this.viewManager.HideLandingPageView();
            }

            // The loading row replaces every row before the fetch starts, so the best-match event
            // later finds only the loading row to replace.
            this.ShowBestMatchLoading();

            // The voice path runs only when entry was by voice and a voice JSON string is stored;
            // that stored JSON is passed to the view model together with the keyword.
            if (StateMachine.EnterPointState.enterPoint == "voice" && StateMachine.EnterPointState.strJson != "")
            {
                SafeJsonElement voiceJson = SafeJsonElement.Parse(StateMachine.EnterPointState.strJson);
                if (voiceJson != null)
                {
                    searchResultViewModel.FetchVoiceData(StateMachine.EntryViewState.inputKeyword, voiceJson);
                }
                else
                {
                    SearchLogger.Log("----- error !!! JsonHelper parse voice json data == NULL !!!! !!! StateMachine.EnterPointState.strJson = " + StateMachine.EnterPointState.strJson);
                }
            }
            else
            {
                // Starts the best-match request for the keyword; only this branch logs the page
                // change to the full-screen result page.
                searchResultViewModel.FetchBestMatch(
                    StateMachine.EntryViewState.inputKeyword,
                    0
                    );

                KpiLogger.Instance.ChangePage(KpiConstants.PageName.FullscreenResultPage);
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Tears the page down: unregisters each constructor handler, clears the rows and releases
        /// the category timer.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("-----DestoryView start");

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, OnBestMatchDataReady);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, ShowNoResult);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, ShowServerErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, ShowRecoverableServerErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, ShowNetworkErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, LanguageChangeCB);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, TextChangedCB);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, ClearAllData);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, ShowBestMatchLoading);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, OnUpdateUSBData);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, VoiceOrdinalSelection);

            // The timer is released after the rows are cleared, because ClearSearchResultView
            // still calls Stop on it.
            this.ClearSearchResultView();

            if (showEachCategoryTimer != null)
            {
                showEachCategoryTimer.Stop();
                showEachCategoryTimer.Tick -= ShowEachCategoryTimerCB;
                showEachCategoryTimer.Dispose();
                showEachCategoryTimer = null;
            }

            SearchLogger.Log("-----DestoryView end");
        }

        /// <summary>
        /// Logs the screen size and leaves the relayout to the base class.
        /// </summary>
        public override void OnWindowResize()
        {
            SearchLogger.Log("----- SCREEN_W=[" + CommonDefine.SCREEN_W + ", SCREEN_H=[" + CommonDefine.SCREEN_H + "]");

            base.OnWindowResize();
        }

        /// <summary>
        /// Focuses the result page. With setDeault the first item of row 0's inner list gets focus,
        /// whether it is a ResultList or a PartialResultList, and then the scroll view moves to row
        /// 0; without it the focus returns to lastFocusIndex. When neither best match nor no result
        /// is shown, nothing happens.
        /// </summary>
        public override void SetFocus(bool setDeault = false)
        {
            SearchLogger.Log("-----");

            if (StateMachine.SearchResultViewState.isBestMatchShown)
            {
                try
                {
                    SearchLogger.Log(" Set Focus to full search view -------");
                    if (setDeault)
                    {
                        ResultList resultList = GetLoadedItemView(0, 0) as ResultList;

                        if (resultList != null && resultList != null)
                        {
                            resultList.GetList()?.SetFocusTo(0, 0);
                        }
                        else
                        {
                            PartialResultList presultList = GetLoadedItemView(0, 0) as PartialResultList;
                            if (presultList != null && presultList != null && presultList.GetList() != null)
                            {
                                presultList.GetList().SetFocusTo(0, 0);
                            }
                        }

                        // Runs after the inner list focus is set, so focus enters row 0 at its
                        // first item.
                        SetFocusTo(0, 0);

                    }
                    else
                    {
                        SetFocusTo(0, lastFocusIndex);
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }

            }
            else if (StateMachine.SearchResultViewState.isNoResultShown)
            {
                // The no-result row is row 0 and is the only focusable row in the full view.
                SearchLogger.Log("");

                SetFocusTo(0, 0);
            }
        }

        /// <summary>
        /// Makes data the only row. On first use it builds the bridge over pageData and attaches
        /// it; afterwards it removes every row and inserts the new one. With five rows (best match,
        /// three categories, go-to-top) it sends NotifyDataRemoved(0, 0, 5) and then
        /// NotifyDataInserted(0, 0, 1), so pageData.Count is always 1 afterwards.
        /// </summary>
        private void ResetPageData(NScrollViewData data)
        {
            if (scrollViewBridge == null )
            {
                pageData.Clear();
                pageData.Add(data);

                // The handlers are set before SetBridge so the bridge can reach go-to-top and
                // impression handling from the start.
                scrollViewBridge = new NScrollViewBridge(pageData);
                scrollViewBridge.GotoTopHandler = this.GotoTopHandler;
                scrollViewBridge.ListEventHandler = this.ListEventDelegator;
                scrollViewBridge.PListEventHandler = this.PListEventDelegator;
                this.SetBridge(scrollViewBridge);
            }
            else
            {
                SearchLogger.Log("pageData.Count = " + pageData.Count);
                if (pageData.Count > 0)
                {
                    // The count is read before Clear, because the removal notice must name how
                    // many rows went away.
                    int removedCount = pageData.Count;
                    this.pageData.Clear();
                    this.GetScrollViewBridge().NotifyDataRemoved(0, 0, removedCount);
                }

                SearchLogger.Log("pageData Add : " + data.Type);
                this.pageData.Add(data);
                this.scrollViewBridge.NotifyDataInserted(0, 0, 1);
            }
        }

        /// <summary>
        /// Receives best-match parse results. A null argument means the first batch, true means the
        /// last batch of a partial parse, and false means a batch that is not the last. The last
        /// batch swaps only the data of row 0 and returns early; every other case rebuilds the
        /// page, handles focus, USB search, category rows and voice deeplinks.
        /// </summary>
        private void OnBestMatchDataReady(object o)
        {
            SearchLogger.Log("-----");

            bool isHasArg = false;
            bool isBestMatchLastData = true;

            if (o != null)
            {
                isHasArg = true;
                // A non-null argument must be a boxed bool, or this cast throws.
                isBestMatchLastData = (bool)o;
            }

            if (isHasArg && isBestMatchLastData)
            {
                // Clearing the rest ID marks the partial parse as finished.
                StateMachine.SearchResultViewState.currentBestMatchParsingRestID = "";

                NScrollViewData newdata = new NScrollViewData("PartialResult", GetPartialTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
                {
                    ScrollType = ScrollTypes.Partial
                };

                //In Partial ScrollBridge, it will be notified at PartialResultList.FillContent(). To prevent Query version updated by receiving NotifyDataInserted(), NotifyDataChanged() in here.
                pageData.Clear();
                pageData.Add(newdata);
                this.GetScrollViewBridge().NotifyDataChanged(0, 0, 1);

                SearchLogger.Log("add last data");

                return;
            }

            // Each later pass is treated as the first one for this result.
            StateMachine.SearchResultViewState.isFirstInThisResult = true;

            // With a launch from VIF the landing page may still be showing, because no text change
            // came before this event.
            if (StateMachine.EnterPointState.launchFromVIF)
            {
                SearchLogger.Log("launchFromVIF");
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                {
                    SearchLogger.Log("ug list show");
                    this.ShowResultView();

                    viewManager.HideLandingPageView();
                }
            }

            // When an argument is present, isPartParse keeps currentBestMatchParsingRestID, so the
            // rest of the partial parse can still be matched.
            ClearSearchResultView(isHasArg);

            // In recommendation mode the search trend data decides emptiness; otherwise category 0
            // of the view model does. An empty source shows the no-result row instead of a
            // best-match row.
            if ((!StateMachine.VIFState.isRecommendation && searchResultViewModel.CategoryLists[0].GetDataList().Count == 0)
                ||
                (StateMachine.VIFState.isRecommendation && RecommendationRowsCollection.Instance.GetSearchTrendData().Count == 0))
            {
                SearchLogger.Log("----- error !!! best match Collection.GetDataList().Count == 0, return !!! ");

                ShowNoResult(null);

                return;
            }

            try
            {
                NScrollViewData newdata;
                // The partial view gets a "PartialResult" row titled by the query state, filled
                // from trend data in recommendation mode; the full view gets a "Result" row titled
                // by the quoted keyword and named "best_match".
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    if (StateMachine.VIFState.isRecommendation)
                    {
                        newdata = new NScrollViewData("PartialResult", GetPartialTitle(), RecommendationRowsCollection.Instance.GetSearchTrendData())
                        {
                            ScrollType = ScrollTypes.Partial
                        };
                    }
                    else
                    {
                        newdata = new NScrollViewData("PartialResult", GetPartialTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
                        {
                            ScrollType = ScrollTypes.Partial
                        };
                    }
                }
                else
                {
                    newdata = new NScrollViewData("Result", GetBestMatchTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
                    {
                        ScrollType = ScrollTypes.Partial,
                        listName = "best_match"
                    };
                }
                // The flag is cleared before ResetPageData replaces the loading row, so loading is
                // never reported while the real row is being inserted.
                StateMachine.SearchResultViewState.isLoadingViewShow = false;

                ResetPageData(newdata);

                // Set only when ResetPageData returns; if anything above throws, the flag stays
                // false as ClearSearchResultView left it, and SetFocus skips the best-match
                // branch.
                StateMachine.SearchResultViewState.isBestMatchShown = true;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception"+ e);
            }

            // The provider logo is shown only for a third-party voice assistant launched from VIF;
            // every other entry hides it.
            if (StateMachine.EnterPointState.launchFromVIF && StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant)
            {
                ProviderLogo.Instance.ShowHeaderLogo(ProviderLogo.PARTIAL_TOP_PADDING);
            }
            else
            {
                ProviderLogo.Instance.HideHeaderLogo();
            }

            // With a popup open, this return also skips the USB search, the category rows, the
            // voice deeplink and the history focus below.
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("has popup view , no need set focus");
                return;
            }

            if (StateMachine.EntryViewState.isIMEInputFinish || StateMachine.EnterPointState.launchFromVIF)
            {
                SearchLogger.Log("IMEInputFinish: " + StateMachine.EntryViewState.isIMEInputFinish);
                SearchLogger.Log("launchFromVIF: " + StateMachine.EnterPointState.launchFromVIF);
                SearchLogger.Log("isIMEInputFinish is true or launchFromVIF is true, set focus to full search view");
                this.SetFocus();
            }

            // The USB search runs on a thread-pool task that is not awaited, and only when the
            // caller is the search-all app and no recommendation is shown.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && (!StateMachine.VIFState.isRecommendation))
            {

                Task task = Task.Run(() =>
                {
                    SearchLogger.Log("----- start CSFWrapper.Instance.RequestData");
                    CSFWrapper.Instance.RequestData(StateMachine.EntryViewState.inputKeyword, true);
                    SearchLogger.Log("----- end CSFWrapper.Instance.RequestData");
                });
            }
            else
            {
                SearchLogger.Log("--- It's Apps Search, skip CSF Search (USB Search)!");
            }

            // In the full view the other category rows are appended right away, below the
            // best-match row.
            if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                this.StartShowEachCategoryTimer();
            }

            // When VIF asked to play an utterance, a single exact match is opened directly. For a
            // list of four with only index 2 exact, numExactMatched is 1 and idx is 2, so
            // ItemClickedImpl(item, 2) runs and this method returns. With zero or two matches the
            // parent view is shown and the window activated.
            if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
            {
                int numExactMatched = 0;
                int idx = 0;

                bool isOnlyOneExactMatched;

                List<object> currentList = searchResultViewModel.CategoryLists[0].GetDataList();

                BaseModel itemExactMatched = null;
                // Only BaseModel items count; with several matches idx and itemExactMatched hold
                // the last one, but they are used only when exactly one matched.
                for (int i = 0; i < currentList.Count; ++i)
                {
                    var item = currentList[i] as BaseModel;
                    if (item != null && item.isExactMatched)
                    {
                        numExactMatched++;
                        itemExactMatched = item;
                        idx = i;
                    }
                }

                if (numExactMatched == 1)
                {
                    isOnlyOneExactMatched = true;
                }
                else
                {
                    isOnlyOneExactMatched = false;
                }

                if (isOnlyOneExactMatched)
                {
                    StateMachine.EnterPointState.isLaunchMatchedContent = true;
                    SearchLogger.Log("isPlayUtterance is true, 1 exact matched result, deeplink directly");

                    RunDetail.Instance.ItemClickedImpl(itemExactMatched, idx);
                    // This return also skips the history-list focus below.
                    return;
                }
                else
                {
                    SearchLogger.Log("isPlayUtterance is true, more result, show view");
                    viewManager.ShowParentView(null);
                    Window.Instance.Activate();
                }
            }

            //Fix Issue : If searched through recent queries, the focus is not moved and there is no response when the back key is pressed.
            if (StateMachine.EnterPointState.searchFromHistoryList)
            {
                SearchLogger.Log("Landing Page's keyword selection case, set focus is triggered!");
                this.SetFocus();
                // The flag is cleared so the extra focus applies to one search from the history
                // list only.
                StateMachine.EnterPointState.searchFromHistoryList = false;
            }
        }

        /// <summary>
        /// Title of the full-view best-match row: the keyword in the quotation text resource, plus
        /// the fallback message in debug or perf firmware builds when that message is non-empty.
        /// </summary>
        private string GetBestMatchTitle()
        {
            if (StateMachine.VIFState.fallbackMessage != "" && FunctionProvider.Instance.IsDebugOrPerfFirmwareBuildType())
            {
                return CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, StateMachine.EntryViewState.inputKeyword)
                    + " " + StateMachine.VIFState.fallbackMessage;
            }
            else
            {
                return CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, StateMachine.EntryViewState.inputKeyword);
            }
        }

        /// <summary>
        /// Title of the partial row: the current query title, plus the fallback message under the
        /// same conditions as GetBestMatchTitle.
        /// </summary>
        private string GetPartialTitle()
        {
            if (StateMachine.VIFState.fallbackMessage != "" && FunctionProvider.Instance.IsDebugOrPerfFirmwareBuildType())
            {
                return StateMachine.SearchQueryState.currentTitle + " " + StateMachine.VIFState.fallbackMessage;
            }
            else
            {
                return StateMachine.SearchQueryState.currentTitle;
            }
        }

        /// <summary>
        /// Called by the bridge for the go-to-top row: the first item of row 0's list is made the
        /// expected focus before the scroll view moves focus to row 0, so focus lands on that first
        /// item.
        /// </summary>
        private void GotoTopHandler()
        {
            ContentListBase contentList = this.GetLoadedItemView(0, 0) as ContentListBase;

            if (contentList != null)
            {
                contentList.SetExpectedFocusTo(0);
            }

            this.SetFocusTo(0, 0);
        }

        /// <summary>
        /// Returns the bridge, creating it over pageData if needed. Unlike ResetPageData, it keeps
        /// whatever rows pageData already holds.
        /// </summary>
        NScrollViewBridge GetScrollViewBridge()
        {
            if (scrollViewBridge == null)
            {
                scrollViewBridge= new NScrollViewBridge(this.pageData);
                scrollViewBridge.GotoTopHandler = this.GotoTopHandler;
                scrollViewBridge.ListEventHandler = this.ListEventDelegator;
                scrollViewBridge.PListEventHandler = this.PListEventDelegator;
                this.SetBridge(scrollViewBridge);
            }

            return scrollViewBridge;
        }

        /// <summary>
        /// Returns true when the item is behind an adult lock and a PIN popup was opened. The
        /// COMMONSEARCH_PINS_CORRECT handler registered first runs the item once the PIN is
        /// accepted. Programs, channels and VC channels are checked by rating value or multi-rating
        /// JSON; games by rating value through their own wrapper; every other model type returns
        /// false.
        /// </summary>
        private bool IsLock(BaseModel itemModel)
        {
            switch (itemModel)
            {
                case ProgramModel _:
                case ChannelModel _:
                case VCChannelModel _:
                    if (ParentLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue)
                    || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(itemModel.originalMultiRatingJsonString))
                    {
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                        // The handler removes itself before running the item, so one accepted PIN
                        // launches the item once.
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (o) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                            this.Run(itemModel);
                        });

                        PopupManager.Instance.CreatePopup("pippopup", "");

                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case GameModel _:
                    if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue))
                    {
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (o) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                            this.Run(itemModel);
                        });

                        PopupManager.Instance.CreatePopup("game_pinpopup", "");

                        return true;
                    }
                    else
                    {
                        return false;
                    }

                default:
                    //Do nothing
                    break;
            }

            return false;
        }

        /// <summary>
        /// Launches the item through RunDetail; a null item only logs.
        /// </summary>
        private void Run(BaseModel itemModel)
        {
            SearchLogger.Log("----- start");

            if (itemModel == null)
            {
                SearchLogger.Log("-----itemModel == null, return !!! ");
                return;
            }

            SearchLogger.Log("-----type[" + itemModel.type + "], ***** title[" + itemModel.title + "]");

            RunDetail.Instance.LaunchSearchItem(itemModel);

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Returns the inner list of the focused row, or null when focus is outside group 0, past
        /// the rows in pageData, on the go-to-top row, or on a row that is not a ContentListBase.
        /// </summary>
        private NList GetCurList()
        {
            int groupIndex, itemIndex;
            GetFocusedItemIndex(out groupIndex, out itemIndex);

            if (groupIndex != 0 || itemIndex < 0 || itemIndex >= pageData.Count)
            {
                SearchLogger.Log("-----no scrollview item gained focus!");
                return null;
            }

            if (GetLoadedItemView(groupIndex, itemIndex) is GotoTop)
            {
                SearchLogger.Log("-----focus is on go to top icon, shouldn't happened !");
                return null;
            }

            ContentListBase contentList = GetLoadedItemView(groupIndex, itemIndex) as ContentListBase;
            if (contentList != null)
            {
                return contentList.GetList();
            }

            return null;
        }

        /// <summary>
        /// Switches the page from partial to full. Any uint argument skips the UpArrow check; any
        /// other argument needs CheckArrowShowCondition to be true or the page stays partial. Only
        /// row 0 is rebuilt here; the other category rows come from PartialToFullTimerTick.
        /// </summary>
        public void ChangePartialToFull(object o = null)
        {
            SearchLogger.Log("----- start");

            if (o is not uint)
            {
                if (!UpArrow.CheckArrowShowCondition())
                {
                    SearchLogger.Log("----- Ambient or ArtStore app is on, not change to full screen");
                    return;
                }
            }

            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;

            if (StateMachine.SearchResultViewState.isNoResultShown == true)
            {
                // The no-result row is swapped for the focusable full version, and NotifyDataReset
                // tells the bridge that every row changed.
                this.pageData.Clear();
                this.pageData.Add(noResultData);

                GetScrollViewBridge().NotifyDataReset();
            }
            else
            {
                NScrollViewData newdata = new NScrollViewData("Result", GetBestMatchTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
                {
                    ScrollType = ScrollTypes.Partial,
                    listName = "best_match"
                };

                ResetPageData(newdata);
            }

            SearchLogger.Log("----- end");
        }


        /// <summary>
        /// Opens an item chosen by a spoken ordinal counted from the focused item, where 1 is the
        /// focused item. With focus on index 3 and value 2, selectedIndex is 3 + 2 - 1 = 4; that
        /// item is focused, reported to KpiLogger and opened.
        /// </summary>
        private void VoiceOrdinalSelection(object o = null)
        {
            SearchLogger.Log("-----start");

            if (o == null)
            {
                return;
            }

            // A null argument returned above; any other argument must be a boxed int, or this cast
            // throws.
            int value = (int)o;
            SearchLogger.Log("voice select : " + value);

            int groupIndex, itemIndex;
            GetFocusedItemIndex(out groupIndex, out itemIndex);

            SearchLogger.Log("groupIndex : " + groupIndex + ", itemIndex : " + itemIndex);

            // The same focus checks as GetCurList: the focused row must lie in group 0 and inside
            // pageData, and must not be the go-to-top row.
            if (groupIndex != 0 || itemIndex < 0 || itemIndex >= pageData.Count)
            {
                SearchLogger.Log("-----no scrollview item gained focus!");
                return;
            }

            if (GetLoadedItemView(groupIndex, itemIndex) is GotoTop)
            {
                SearchLogger.Log("-----focus is on go to top icon, shouldn't happened !");
                return;
            }

            ResultList resultList = GetLoadedItemView(groupIndex, itemIndex) as ResultList;
            if (resultList != null && resultList != null && resultList.GetList() != null && resultList.GetBridge() != null)
            {
                int g, i;
                resultList.GetList().GetFocusedItemIndex(out g, out i);

                int selectedIndex = i + value - 1;

                // When no BaseModel sits at the computed index, the call only logs and nothing is
                // focused or opened.
                BaseModel itemModel = resultList.GetBridge().GetData(selectedIndex) as BaseModel;
                if (itemModel != null)
                {
                    resultList.GetList().SetFocusTo(0, selectedIndex);

                    KpiLogger.Instance.SendSelectItemKpi(itemModel, 0, selectedIndex,"y");

                    RunDetail.Instance.ItemClickedImpl(itemModel, selectedIndex);

                }
                else
                {
                    SearchLogger.Log("itemModel is null");
                }
            }
            else
            {
                // The partial view's row 0 is a PartialResultList, so the same ordinal logic runs
                // against its list.
                PartialResultList presultList = GetLoadedItemView(groupIndex, itemIndex) as PartialResultList;

                if (presultList != null && presultList != null && presultList.GetList() != null && presultList.GetBridge() != null)
                {
                    int g, i;
                    presultList.GetList().GetFocusedItemIndex(out g, out i);

                    int selectedIndex = i + value - 1;

                    BaseModel itemModel = presultList.GetBridge().GetData(selectedIndex) as BaseModel;
                    if (itemModel != null)
                    {
                        presultList.GetList().SetFocusTo(0, selectedIndex);

                        KpiLogger.Instance.SendSelectItemKpi(itemModel, 0, selectedIndex,"y");

                        RunDetail.Instance.ItemClickedImpl(itemModel, selectedIndex);

                    }
                    else
                    {
                        SearchLogger.Log("itemModel is null");
                    }
                }
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Clears the rows and then the view model data; the rows go first because they are built
        /// from that data.
        /// </summary>
        private void ClearSearchResult()
        {
            SearchLogger.Log("-----");

            this.ClearSearchResultView();

            this.searchResultViewModel.ClearSearchResultData();
        }

        /// <summary>
        /// Removes every row and resets the shared view flags. Rows are removed only when the
        /// bridge exists, so pageData is kept as is before the bridge is made. A partial parse
        /// keeps currentBestMatchParsingRestID so later batches still match.
        /// </summary>
        public void ClearSearchResultView(bool isPartParse = false)
        {
            SearchLogger.Log("-----");

            ProviderLogo.Instance.HideHeaderLogo();

            if (scrollViewBridge != null)
            {
                if (pageData.Count > 0)
                {
                    int removedCount = pageData.Count;
                    this.pageData.Clear();
                    this.GetScrollViewBridge().NotifyDataRemoved(0, 0, removedCount);
                }
            }

            StateMachine.SearchResultViewState.isLoadingViewShow = false;
            StateMachine.SearchResultViewState.isBestMatchShown = false;
            StateMachine.SearchResultViewState.isNoResultShown = false;
            StateMachine.SearchResultViewState.isEachCategoryShown = false;
            StateMachine.SearchResultViewState.isFirstInThisResult = true;

            if (isPartParse == false)
            {
                StateMachine.SearchResultViewState.currentBestMatchParsingRestID = "";
            }

            // Focus restore restarts at row 0 for the next result.
            this.lastFocusIndex = 0;

            if (showEachCategoryTimer != null)
            {
                showEachCategoryTimer.Stop();
            }
        }

        /// <summary>
        /// Shows the no-result row unless category 0 already holds items. The partial view uses the
        /// non-focusable row, and a voice launch that plays an utterance also brings up the parent
        /// view; the full view uses the focusable row. Focus then goes to the page or, for some
        /// entry points, back to the entry field.
        /// </summary>
        private void ShowNoResult(object o)
        {
            SearchLogger.Log("-----");

            if (StateMachine.EnterPointState.launchFromVIF && StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant)
            {
                ProviderLogo.Instance.ShowHeaderLogo(ProviderLogo.PARTIAL_NO_RESULT_TOP_PADDING);
            }
            else
            {
                ProviderLogo.Instance.HideHeaderLogo();
            }

            if (searchResultViewModel.CategoryLists[0].ModelSize > 0)
            {
                SearchLogger.Log("----- error ----- BestMatchTopResultCollection.Instance.ModelSize > 0, not show no result text !!! ");
                return;
            }

            StateMachine.SearchResultViewState.isLoadingViewShow = false;

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, show no result view");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, null);
                    Window.Instance.Activate();
                }

                // ResetPageData leaves the no-result row as the only row.
                ResetPageData(partialNoResultData);
            }
            else
            {
                ResetPageData(noResultData);
            }

            StateMachine.SearchResultViewState.isNoResultShown = true;

            // As in OnBestMatchDataReady, an open popup keeps focus where it is and skips the
            // entry-field focus below.
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("has popup view , no need set focus");
                return;
            }

            if (StateMachine.EntryViewState.isIMEInputFinish || StateMachine.EnterPointState.launchFromVIF)
            {
                SearchLogger.Log("IMEInputFinish: " + StateMachine.EntryViewState.isIMEInputFinish);
                SearchLogger.Log("launchFromVIF: " + StateMachine.EnterPointState.launchFromVIF);
                SearchLogger.Log("isIMEInputFinish is true or launchFromVIF is true, set focus to full search view");
                this.SetFocus();
            }

            // Focus returns to the entry field when entry was from the first-screen recent list,
            // or by voice while the full view is shown.
            if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent"
                ||
                (
                    StateMachine.EnterPointState.enterPoint == "voice"
                    &&
                    StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                ))
            {
                SearchLogger.Log("set focus to entry view");
                KpiLogger.Instance.IMEShowMethod = "launch";
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, null);
            }
        }

        /// <summary>
        /// Replaces every row with the loading row, scrolls to the top and marks loading as shown;
        /// the bridge's static PrePartialResultList is then called.
        /// </summary>
        private void ShowBestMatchLoading(object o = null)
        {
            SearchLogger.Log("show best match loading");

            ResetPageData(loadingData);

            this.ScrollTo(0);

            SearchLogger.Log("---loading show---");
            StateMachine.SearchResultViewState.isLoadingViewShow = true;
            NScrollViewBridge.PrePartialResultList();
        }

        private void ShowCategoryLists()
        {
            SearchLogger.Log("----- start");

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, null);

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Returning false ends the NUI timer after this tick, so the category step runs once.
        /// </summary>
        private bool ShowEachCategoryTimerCB(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("-----");

            this.ShowCategoryLists();

            return false;
        }

        /// <summary>
        /// Appends one row per non-empty category from index 1 below row 0, then the go-to-top row.
        /// If categories 2 and 5 hold items, pageData becomes [row 0, cat 2, cat 5, go-to-top] and
        /// NotifyDataInserted(0, 1, 3) is sent. The notice starts at index 1, so row 0 must already
        /// be in place.
        /// </summary>
        private void StartShowEachCategoryTimer(object para = null)
        {
            // More than one row means the category rows were already appended, so they are not
            // added twice.
            if (pageData.Count > 1)
            {
                SearchLogger.Log("Other Categories have been show. ");
                return;
            }

            SearchLogger.Log("-----");

            // Set before the loop, so the flag is true even when no category had items and only
            // the go-to-top row was added.
            StateMachine.SearchResultViewState.isEachCategoryShown = true;

            try
            {
                int addedCount = 0;
                SearchLogger.Log("result.Count : " + pageData.Count);
                for (int i = 1; i < CommonDefine.CATEGORY_COUNT_MAX; ++i)
                {
                    if (searchResultViewModel.CategoryLists[i].ModelSize > 0)
                    {
                        var domain = searchResultViewModel.DomainList.GetDomainByIndex(i);

                        string type = "Result";
                        // USB domains get the "USBResult" type so UpdateAllUSBTypeRows can find
                        // and remove these rows later.
                        if (domain == "USB_MUSIC" || domain == "USB_PHOTO" || domain == "USB_VIDEO")
                        {
                            type = "USBResult";
                        }

                        NScrollViewData newdata = new NScrollViewData(type, DomainCollection.GetCategoryName(domain), searchResultViewModel.CategoryLists[i].GetDataList())
                        {
                            ScrollType = ScrollTypes.Each,
                            UnitOffset=CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
                            listName = domain
                        };
                        this.pageData.Add(newdata);
                        addedCount++;
                        SearchLogger.Log("Add : " + newdata.Title + ", addedCount = " + addedCount);
                    }
                }
                pageData.Add(gototop);
                addedCount++;
                SearchLogger.Log("result.Count : " + pageData.Count);

                this.GetScrollViewBridge().NotifyDataInserted(0, 1, addedCount);
            }
            catch (StackOverflowException e)
            {
                SearchLogger.Log("Exception: " + e);
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception : " + e);
            }
        }

        /// <summary>
        /// Opens the server error popup with the event argument as its text; an argument that is
        /// not a string gives null.
        /// </summary>
        private void ShowServerErrorPopup(object o)
        {
            SearchLogger.Log("-----");

            PopupManager.Instance.CreatePopup("server_return_error", o as string);
        }

        private void ShowRecoverableServerErrorPopup(object o)
        {
            SearchLogger.Log("-----");

            PopupManager.Instance.CreatePopup("recoverable_server_error Popup", "");
        }

        private void ShowNetworkErrorPopup(object o)
        {
            SearchLogger.Log("-----");

            PopupManager.Instance.CreatePopup("ask_check_network", "");
        }

        /// <summary>
        /// Tells the bridge that every row changed.
        /// </summary>
        private void LanguageChangeCB(object para)
        {
            SearchLogger.Log("-----");

            GetScrollViewBridge().NotifyDataReset();
        }

        /// <summary>
        /// Starts the delay before the partial-to-full work runs, in milliseconds as NUI timers
        /// use; an earlier pending timer is dropped first, so only the latest call fires.
        /// </summary>
        public void StartPartialToFullTimer(uint delay)
        {
            if (partialToFullTimer != null)
            {
                partialToFullTimer.Stop();
                partialToFullTimer.Tick -= PartialToFullTimerTick;
                partialToFullTimer.Dispose();
                partialToFullTimer = null;
            }

            partialToFullTimer = new Timer(delay);
            partialToFullTimer.Tick += PartialToFullTimerTick;
            partialToFullTimer.Start();
        }

        /// <summary>
        /// Runs once when the partial-to-full delay ends: category rows are appended if the page
        /// needs them, the window stops being transparent, the animation is ended, row 0 is
        /// focused, the timer is released and the page enter time is logged. Returning false stops
        /// the NUI timer.
        /// </summary>
        private bool PartialToFullTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("----- start");

            // Category rows are added only when results exist, the caller is the search-all app,
            // they are not shown yet, and at least one domain is known.
            if (StateMachine.SearchResultViewState.isNoResultShown == false
                &&
                CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()
                &&
                StateMachine.SearchResultViewState.isEachCategoryShown == false
                &&
                searchResultViewModel.DomainList.DomainSize() > 0)
            {
                this.StartShowEachCategoryTimer();
            }

            SearchLogger.Log("-----Window.Instance.SetTransparency(false)");
            Window.Instance.SetTransparency(false);
            ViewAnimation.Instance.PartialToFullViewAnimationEnd();

            this.SetFocusTo(0, 0);

            if (partialToFullTimer != null)
            {
                partialToFullTimer.Stop();
                partialToFullTimer.Tick -= PartialToFullTimerTick;
                partialToFullTimer.Dispose();
                partialToFullTimer = null;
            }

            try
            {
                KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.FullscreenResultPage);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("----- Exception " + ex);
            }

            SearchLogger.Log("----- end");

            return false;
        }

        /// <summary>
        /// Dispatches a USB update given as JSON by its "action" field: "UPDATE" refreshes one item
        /// in one category row, "UPDATE_ALL" rebuilds the USB rows, and any other action is only
        /// logged. An argument that is not JsonData is ignored.
        /// </summary>
        private void OnUpdateUSBData(object para)
        {
            SearchLogger.Log("----- start para = " + para);

            JsonData contentData = para as JsonData;
            if (contentData != null)
            {
                SafeJson e = SafeJson.Parse(contentData);
                switch ((string)e["action"])
                {
                    case "UPDATE":
                        // The index is a string parsed with the invariant culture, so a
                        // non-numeric value throws FormatException.
                        UpdateUSBContentRows((string)e["category"], int.Parse((string)e["index"], CultureInfo.InvariantCulture));
                        break;
                    case "UPDATE_ALL":
                        UpdateAllUSBTypeRows((string)e["updateType"]);
                        break;
                    default:
                        SearchLogger.Log("----- action=" + (string)e["action"]);
                        break;
                }
            }

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Finds the first row whose listName equals domainName and asks its list bridge to refresh
        /// the item at index; when no row matches, or that row is not a ResultList, nothing
        /// happens.
        /// </summary>
        private void UpdateUSBContentRows(string domainName, int index)
        {
            SearchLogger.Log("----- start domainName = " + domainName + ", index = " + index);
            int domainIndex = -1;
            for (int i = 0; i < pageData.Count; ++i)
            {
                SearchLogger.Log("----- result["+i+"].listName = "+ pageData[i].listName);
                if (pageData[i].listName == domainName)
                {
                    domainIndex = i;
                    break;
                }
            }

            if (domainIndex > -1)
            { 
                ResultList resultList = GetLoadedItemView(0, domainIndex) as ResultList;
                if (resultList != null)
                {
                    SearchLogger.Log("----- domainindex = "+domainIndex);
                    resultList.GetBridge()?.UpdateItem(index);
                }
            }

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Inserts a USB row for itemType at insertIndex when its category has items and returns
        /// whether it did; it sends no notice, so the caller must notify the bridge once for all
        /// insertions.
        /// </summary>
        private bool InsertUSBData(int insertIndex, string itemType)
        {
            var addIdx = searchResultViewModel.DomainList.Index(itemType);
            SearchLogger.Log("domain : " + itemType + ", index : " + addIdx);
            if (searchResultViewModel.CategoryLists[addIdx].ModelSize > 0)
            {
                NScrollViewData newdata = new NScrollViewData("USBResult", DomainCollection.GetCategoryName(itemType), searchResultViewModel.CategoryLists[addIdx].GetDataList())
                {
                    ScrollType = ScrollTypes.Each,
                    UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
                    listName = itemType
                };
                pageData.Insert(insertIndex, newdata);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Rebuilds the USB rows. Row 0's list is given fresh category 0 data, every USBResult row
        /// is removed with one notice each, and on "REQUEST_DATA_REAY" in a full view with category
        /// rows shown, the music, photo and video rows are inserted again.
        /// </summary>
        private void UpdateAllUSBTypeRows(string updateType)
        {
            SearchLogger.Log("----- start");

            if (pageData.Count > 0)
            {
                if (pageData[0].Type == "Result" || pageData[0].Type == "PartialResult")
                {
                    (this.GetLoadedItemView(0, 0) as ContentListBase)?.GetBridge()?.ResetData(searchResultViewModel.CategoryLists[0].GetDataList());
                }
            }

            // Going backward keeps the indexes of rows not yet visited valid as rows are removed.
            for (int i = pageData.Count - 1; i > 0; i--)//should not remove 0 index.
            {
                SearchLogger.Log("----- data.Type = " + pageData[i].Type);
                if (pageData[i].Type == "USBResult")
                {
                    pageData.RemoveAt(i);
                    if (scrollViewBridge != null) //sometimes not initialized, it could be crashed.
                    {
                        this.GetScrollViewBridge().NotifyDataRemoved(0, i, 1, true);
                    }
                    else
                    {
                        SearchLogger.Log("ScrollView Bridge is null, shouldn't run into here !");
                    }
                }
            }

            SearchLogger.Log("----- updateType = " + updateType);

            if (updateType == "REQUEST_DATA_REAY")
            {
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE &&
                    StateMachine.SearchResultViewState.isEachCategoryShown)
                {//in summary page.
                    int addedCount = 0;
                    // The USB rows go before the last row, the go-to-top row. With [row 0, apps,
                    // go-to-top], idx is 2; if music and video have items they land at 2 and 3,
                    // giving [row 0, apps, music, video, go-to-top] and NotifyDataInserted(0, 2,
                    // 2).
                    int idx = pageData.Count - 1;

                    if (InsertUSBData(idx, "USB_MUSIC"))
                    {
                        addedCount++;
                    }

                    if (InsertUSBData(idx + addedCount, "USB_PHOTO"))
                    {
                        addedCount++;
                    }

                    if (InsertUSBData(idx + addedCount, "USB_VIDEO"))
                    {
                        addedCount++;
                    }


                    if (scrollViewBridge != null) //sometimes not initialized, it could be crashed.
                    {
                        this.GetScrollViewBridge().NotifyDataInserted(0, idx, addedCount);
                    }
                    else
                    {
                        SearchLogger.Log("ScrollView Bridge is null, shouldn't run into here !");
                    }
                }
            }

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Collects impression data for fully visible result rows. ListCount is the number of
        /// categories with items, and rows 0 to ListCount - 1 are checked. A fully shown, named
        /// ResultList at row 1 of three gets group position "2/3", and its items are passed to
        /// CheckContentImpression with the same title, tag and position.
        /// </summary>
        public void GetRowImpressionData(ref Dictionary<string, Dictionary<KpiKey, string>> rowData, ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            SearchLogger.Log("-----");

            int ListCount = 0;
            for (int j = 0; j < searchResultViewModel.CategoryLists.Length; j++)
            {
                if (searchResultViewModel.CategoryLists[j].DataList?.Count > 0)
                {
                    ListCount++;
                }
            }

            for (int i = 0; i < ListCount; ++i)
            {
                ResultList rl = this.GetLoadedItemView(0, i) as ResultList;

                if (rl != null && (rl.CheckRowFullyShow() == true))
                {
                    // Rows without a name are skipped, because the name is the key in rowData.
                    if (string.IsNullOrEmpty(rl.Name) == false)
                    {
                        rowData[rl.Name] = new Dictionary<KpiKey, string>
                    {
                        {KpiKey.group_title, rl.GetList().Name},
                        {KpiKey.group_tag, KpiConstants.searchGroupTagPrefix+rl.GetList()?.Name},
                        {KpiKey.group_pos, (i+1).ToString()+"/"+ListCount.ToString()}
                    };

                        rl.CheckContentImpression(ref contentData, rl.GetList()?.Name, KpiConstants.searchGroupTagPrefix + rl.GetList()?.Name, (i + 1).ToString() + "/" + ListCount.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Collects impression data for the partial view, where only row 0 exists, so its group
        /// position is always "1/1".
        /// </summary>
        public void GetRowImpressionDataPartial(ref Dictionary<string, Dictionary<KpiKey, string>> rowData, ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            SearchLogger.Log("-----");

            PartialResultList rl = this.GetLoadedItemView(0, 0) as PartialResultList;

            if (rl != null && (rl.CheckRowFullyShow() == true)) 
            {
                rowData[rl.Name] = new Dictionary<KpiKey, string>
                {
                    {KpiKey.group_title, rl.GetList().Name},
                    {KpiKey.group_tag, KpiConstants.searchGroupTagPrefix+rl.GetList()?.Name},
                    {KpiKey.group_pos, 1.ToString()+"/"+ 1.ToString()}
                };

                rl.CheckContentImpression(ref contentData, rl.GetList()?.Name, KpiConstants.searchGroupTagPrefix + rl.GetList()?.Name, 1.ToString() + "/" + 1.ToString());
            }
        }
        /// <summary>
        /// Set as the bridge's ListEventHandler: fresh dictionaries are filled from the full-view
        /// rows, passed to KpiLogger and then cleared.
        /// </summary>
        private void ListEventDelegator()
        {
            Dictionary<string, Dictionary<KpiKey, string>> rowData = new Dictionary<string, Dictionary<KpiKey, string>>();
            Dictionary<string, Dictionary<KpiKey, string>> contentData = new Dictionary<string, Dictionary<KpiKey, string>>();

            GetRowImpressionData(ref rowData, ref contentData);

            KpiLogger.Instance.CheckImpressionPerRow(ref rowData, ref contentData);

            rowData.Clear();
            contentData.Clear();
        }

        /// <summary>
        /// Set as the bridge's PListEventHandler: the same steps as ListEventDelegator, but only
        /// the partial view's single row is read.
        /// </summary>
        private void PListEventDelegator()
        {
            Dictionary<string, Dictionary<KpiKey, string>> rowData = new Dictionary<string, Dictionary<KpiKey, string>>();
            Dictionary<string, Dictionary<KpiKey, string>> contentData = new Dictionary<string, Dictionary<KpiKey, string>>();

            GetRowImpressionDataPartial(ref rowData, ref contentData);

            KpiLogger.Instance.CheckImpressionPerRow(ref rowData, ref contentData);

            rowData.Clear();
            contentData.Clear();
        }
    }
}
