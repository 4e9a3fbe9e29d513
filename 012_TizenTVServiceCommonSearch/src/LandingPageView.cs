/*
 * Builds and maintains the search landing page as a vertical list of typed rows held in pageData,
 * a list of NScrollViewData: recent selections, voice hints, recommendation ("UG") rows or a
 * loading row, and a search option row. The constructor fills the list before wrapping it in a
 * bridge, and each later change edits pageData first and then tells the bridge which range was
 * inserted, removed or changed. Recommendation rows are refetched through RecommendAPI, and the
 * result arrives by an EventMediator event. When UMD is supported, an hourly timer triggers this
 * refetch. History and assistant events add, refresh or drop rows, and bridge callbacks collect
 * KPI impression data for the rows on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using TextResources = SearchTextResources.TextResources;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
    class LandingPageView : PageViewBase
    {
        private NScrollViewData banner = new NScrollViewData("Banner", "", null)
        {
            ScrollType = ScrollTypes.Snap,
            Focusable = false
        };

        /// <summary>
        /// Hourly timer that refetches recommendation rows; it is created only when UMD is
        /// supported, and DestroyView stops, unhooks and disposes it.
        /// </summary>
        private Timer requestRecommendationTimer;
        /// <summary>
        /// Holds a recent-selection change other than Delete until the page is next shown or a list
        /// item appears; it is applied once and then reset to None.
        /// </summary>
        private CommonDefine.HistoryChangeType recentViewedActionType;

        public LandingPageView()
        {
            SearchLogger.Log("in");

            Name = "landingPageScrollView";

            // set view attribute
            ScrollBarEnabled = false;
            UseVisibilityChange = true;

            GroupUnitGap = 0;
            ColumnUnitGap = 2;
            GroupDividerUnitSize = 0;

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // The promotion background is used only without UMD; with UMD the recommendation rows
            // fill the page instead.
            if (!FunctionProvider.Instance.IsSupportUMD())
            {
                BackgroundImage = ResourceManager.GetSearchPromotionBg();
            }

            BufferAreaUnitSize = 2000;

            // set root layout attribute
            Layout rootLayout = GetElement("RootLayout") as Layout;
            // Clearing the left, right and top padding lets the rows span the whole width and
            // start at the top edge.
            if (rootLayout != null)
            {
                rootLayout.LayoutParam.Padding.Left = 0;
                rootLayout.LayoutParam.Padding.Right = 0;
                rootLayout.LayoutParam.Padding.Top = 0;
            }

            // prepare data
            PrepareLandingPageData();

            // set bridge
            NScrollViewBridge bridge = new NScrollViewBridge(pageData);
            // The bridge wraps the same pageData list, so it must be built after
            // PrepareLandingPageData; every later edit to pageData must be followed by a matching
            // Notify call on it.
            bridge.GotoTopHandler = GotoTopHandler;
            bridge.UGListEventHandler = UGListEventHandler;
            bridge.RecentSearchSelectionListEventHandler = RecentSearchSelectionListEventHandler;
            SetBridge(bridge);

            lastFocusIndex = 0;

            // register event handler
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_VOICE_HINT_LIST, OnVoiceAssistantChanged);

            KpiLogger.Instance.ChangePage(KpiConstants.PageName.LandingPage);

            ListEvent += LandingPageView_ListEvent;
            VisibilityChanged += LandingPageView_VisibilityChanged;
        }

        /// <summary>
        /// Applies any deferred recent-selection change once the page becomes visible again, then
        /// clears it so it is not applied twice.
        /// </summary>
        private void LandingPageView_VisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            if(e.Visibility == true)
            {
                SearchLogger.Log("");
                RecentSelectionChangedState(recentViewedActionType);
                recentViewedActionType = CommonDefine.HistoryChangeType.None;
            }
        }

        /// <summary>
        /// Same deferred update as on visibility, triggered when the list reports an item shown;
        /// whichever comes first applies the action, and the second sees None and changes nothing.
        /// </summary>
        private void LandingPageView_ListEvent(object sender, NList.ListEventArgs e)
        {
            if(e.EventType == NList.ListEventType.ItemShown)
            {
                SearchLogger.Log("");
                RecentSelectionChangedState(recentViewedActionType);
                recentViewedActionType = CommonDefine.HistoryChangeType.None;
            }
        }

        public void PauseView()
        {
            SearchLogger.Log("");
        }

        public void ResumeView()
        {
            SearchLogger.Log("");
        }

        /// <summary>
        /// Closes the KPI page session for the landing page and opens a new one, so each showing is
        /// counted as its own impression period.
        /// </summary>
        public void ShowView()
        {
            SearchLogger.Log("");

            Show();

            // for Stage_25: LandingPage Kpi Impression Summary & Page out
            KpiLogger.Instance.SendKpiPageOut("na", false);
            KpiLogger.Instance.ChangePage(KpiConstants.PageName.LandingPage);
        }

        public void HideView()
        {
            SearchLogger.Log("");

            Hide();

            KpiLogger.Instance.SendKpiPageOut("na", true);
        }

        /// <summary>
        /// The hourly Tick handler is removed before disposal, and the field is nulled so
        /// OnUgDataReady does not restart a disposed timer.
        /// </summary>
        public void DestroyView()
        {
            SearchLogger.Log("");

            if (requestRecommendationTimer != null)
            {
                requestRecommendationTimer.Stop();
                requestRecommendationTimer.Tick -= RequestRecommendationTimer_Tick;
                requestRecommendationTimer.Dispose();
                requestRecommendationTimer = null;
            }
        }

        /// <summary>
        /// Focus moves only while the landing page is the shown view type, so late data callbacks
        /// cannot pull focus from other views. With setDeault the first content row is chosen
        /// (index 1 when row 0 is a Banner), and otherwise the last remembered row.
        /// </summary>
        public override void SetFocus(bool setDeault = false)
        {
            // For Stage_44: Recommend VUI hints at entry UI
            // Delay SetFocus after cleared recent search history
            //---------------
            if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                return;
            //---------------

            SearchLogger.Log("-----");

            if (setDeault)
            {
                int focusIndex = 0;
                if (pageData.Count > 0 && pageData[0].Type == "Banner")
                    focusIndex = 1;
                SearchLogger.Log("-----focusIndex = " + focusIndex);

                //-------------------
                // for Stage_24: UG has default focus index
                // Based on kpi demands, Default focus should be the recently viewed row.
                ContentListBase ugList = GetLoadedItemView(0, focusIndex) as ContentListBase;
                // The row at focusIndex is tried as a content list, then as a voice hint list,
                // then as a recent keyword list; the first type that matches gets its first item
                // focused before the page focuses the row itself.
                if ((ugList != null) && ugList != null)
                {
                    ugList.GetList()?.SetFocusTo(0, 0);
                }
                else
                {
                    VoiceHintList voiceHintList = GetLoadedItemView(0, focusIndex) as VoiceHintList;
                    if ((voiceHintList != null) && voiceHintList != null)
                    {
                        voiceHintList.SetFocusToFirstItem();
                    }
                    else
                    {
                        RecentSearchKeywordList rskList = GetLoadedItemView(0, focusIndex) as RecentSearchKeywordList;
                        if ((rskList != null) && rskList != null)
                        {
                            rskList.SetFocusToFirstItem();
                        }
                    }
                }
                //---------------------

                SetFocusTo(0, focusIndex);
            }
            else
            {
                SetFocusTo(0, lastFocusIndex);
            }
        }

        /// <summary>
        /// Focuses the first loaded UG row whose first item carries one of the two search-trend
        /// group tags, starting at its first item. If no such row is loaded, focus stays where it
        /// is.
        /// </summary>
        public void SetFocusToUG()
        {
            // Based on kpi demand, default focus should be the recently viewed row.
            // Focus the UG, if there is no Recently Viewed
            for (int i = 0; i < pageData.Count; i++)
            {
                // Only the first data item is checked, because the group tag is read from it.
                if (pageData[i].Type == "UG" && pageData[i].Datas.Count > 0)
                {
                    string? tag = (pageData[i].Datas[0] as BaseModel)?.group_tag;
                    if ( tag == "Search Trend" || tag == "S3RB-SearchTrend")
                    {
                        var row = GetLoadedItemView(0, i) as ContentListBase;
                        if (row != null)
                        {
                            row.SetExpectedFocusTo(0);
                            this.SetFocusTo(0, i);
                            return;
                        }
                    }
                }
            }
        }

        public void SetContentDefault()
        {
            SearchLogger.Log("START!!!");
            GetBridge()?.NotifyDataReset(true);
            SearchLogger.Log("END!!!");
        }

        /// <summary>
        /// Appends a row without notifying the bridge, so it only suits building the list before
        /// the bridge exists. The first row snaps to the top; later rows scroll by a fixed unit
        /// offset, except Loading rows, whose scroll type is left unchanged.
        /// </summary>
        private void AddPageData(NScrollViewData data)
        {
            SearchLogger.Log("Type : " + data.Type);

            // Update scrollType
            if (pageData.Count == 0)
                 data.ScrollType = ScrollTypes.Snap;
            else if(data.Type != "Loading")
            {
                data.ScrollType = ScrollTypes.UnitOffset;
                // Prevent the SetFocus('0, 0') bring the scrollView to an extreme height position.
                data.UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET;
            }   

            pageData.Add(data);
        }

        /// <summary>
        /// Removes count rows starting at position, then notifies the bridge and relayouts. If row
        /// 0 was removed, the new first row is made to snap to the top.
        /// </summary>
        private void RemovePageData(int position, int count = 1)
        {
            if (count == 1)
                pageData.RemoveAt(position);
            else
                pageData.RemoveRange(position, count);

            // Remove first item, refresh scrollType
            if (position == 0 && pageData.Count > 0)
                pageData[0].ScrollType = ScrollTypes.Snap;

            SearchLogger.Log("----- position : " + position + "----- removeCount : " + count);
            GetBridge().NotifyDataRemoved(0, position, count, false);
            this.UpdateLayout();

            // Keeps focus on the same row after it shifts up, e.g. focus on row 3 and row 1
            // removed gives focus index 2, which is reapplied.
            if (lastFocusIndex > position)
            {
                lastFocusIndex--;
                SetFocusTo(0, lastFocusIndex);
            }
        }

        /// <summary>
        /// Inserts one row and notifies the bridge. A row inserted at position 0 snaps, and the
        /// previous first row, now at index 1, switches to unit-offset scrolling unless it is
        /// NoScroll. Rows inserted further down get the unit offset unless they are NoScroll.
        /// </summary>
        private void InsertPageData(int position, NScrollViewData data)
        {
            // Update scrollType
            if (position == 0)
                data.ScrollType = ScrollTypes.Snap;
            else if (position > 0 && data.ScrollType != ScrollTypes.NoScroll)
            {
                data.ScrollType = ScrollTypes.UnitOffset;
                // Prevent the SetFocus('0, 0') bring the scrollView to an extreme height position.
                data.UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET;
            }                

            pageData.Insert(position, data);

            // Refresh the scrollType of the first item.          
            if (position == 0 && pageData.Count > 1 && pageData[1].ScrollType != ScrollTypes.NoScroll)
            {
                pageData[1].ScrollType = ScrollTypes.UnitOffset;
                pageData[1].UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET;
            }
                

            SearchLogger.Log("----- position : " + position + "----- insert : " + data.Type);
            GetBridge().NotifyDataInserted(0, position, 1, false, false);
            this.UpdateLayout();

            // The remembered focus follows its row downward, e.g. focus on row 2 and a row
            // inserted at 0 gives focus index 3.
            if (lastFocusIndex >= position)
                lastFocusIndex++;           
        }

        /// <summary>
        /// Rebuilds the rows in a fixed order: recent selections (only if history is not empty),
        /// voice hints (only for the Tizen voice app with hints enabled), recommendation rows or a
        /// loading row (only with UMD), and finally the search option row.
        /// </summary>
        private void PrepareLandingPageData()
        {
            pageData.Clear();

            // Add recently selections
            // If history count < 1, don't add it
            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
            {
                NScrollViewData data = new NScrollViewData("RecentViewed",
                                                           TextResources.Resources.TV_SID_SEARCH_CDAUG_RECENT_SEARCHES,
                                                           RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());
               
                AddPageData(data);
            }
            // Add voice hint module
            // If it is not needed to add the voice hint list, don't add it
            if (VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.CURRENT_ASSISTANT) ==
                "org.tizen.voice-app" && FunctionProvider.isHintShow())
            {
                List<object> voiceHint = VoiceHintCollection.Instance.GetVoiceHint();
                if (voiceHint.Count > 0)
                {
                    
                    // At most five voice hints are shown; with an empty hint list no row is added.
                    List<object> dataVoiceHints = voiceHint.Take(5).ToList();
                    NScrollViewData data = new NScrollViewData(
                        "VoiceHint",
                        TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING,
                        dataVoiceHints);

                    AddPageData(data);
                }
            }

            if (FunctionProvider.Instance.IsSupportUMD())
            {
                // Set request timer.
                requestRecommendationTimer = new Timer(3600000);  // Request it every an hour
                requestRecommendationTimer.Tick += RequestRecommendationTimer_Tick;

                // Add recommendad modules
                if (RecommendationRowsCollection.Instance.GetRecommendationRowsCount() > 0)
                {
                    // Cached recommendation rows are shown at once and the hourly refresh starts
                    // now. Without cached rows, the timer is started later in OnUgDataReady, once
                    // the first fetch has arrived.
                    int length = RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
                    for (int i = 0; i < length; i++)
                    {
                        NScrollViewData data = new NScrollViewData("UG",
                            RecommendationRowsCollection.Instance.GetGroupTitle(i),
                            RecommendationRowsCollection.Instance.GetRecommendationData(i));

                        AddPageData(data);
                    }

                    requestRecommendationTimer.Start();
                }
                else
                {
                    // Add loading bar
                    AddPageData(loadingData);

                    // Wait Filter data
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
                    // OnUgDataReady replaces the loading row with the fetched rows when the
                    // parse-success event fires.
                    RecommendAPI.RequestTerraRecommendadData();
                }
            }

            // Add search option module
            NScrollViewData option = new NScrollViewData("SearchOption", "", null);
            AddPageData(option);
        }

        /// <summary>
        /// Hourly refresh: swaps the current UG rows for a loading row and requests new data, and
        /// OnUgDataReady puts the new rows back in. Returning true keeps the Tizen NUI timer
        /// repeating.
        /// </summary>
        bool RequestRecommendationTimer_Tick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("Request new recommendad data.");

            // Wait Filter data
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
            // Removing the handler before adding it keeps a single subscription even if an earlier
            // request never reported success.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);

            // Remove the recommended modules and add the loading modules
            int start = -1;
            int removeCount = 0;
            // Records the index of the first UG row and counts every UG row; the removal below
            // takes them as one run starting at that first index.
            for (int i = 0; i < pageData.Count; i++)
            {
                SearchLogger.Log("----- data.Type : " + pageData[i].Type);
                if (pageData[i].Type == "UG")
                {
                    if (start == -1)
                    {
                        start = i;
                    }
                    removeCount++;                  
                }
            }

            // Prepare for set focus to UG
            if (start != -1 && removeCount > 0)
            {
                // Remove
                pageData.RemoveRange(start, removeCount);
                SearchLogger.Log("----- position : " + start + "----- removeCount : " + removeCount);
                GetBridge().NotifyDataRemoved(0, start, removeCount, false);
            }
            else
            {
                // With no UG rows, the loading row goes just after the recent and voice hint rows,
                // e.g. both present gives position 2, ahead of the search option row.
                int lastRecentIndex = 0;
                for (int i = 0; i < pageData.Count; i++)
                {
                    SearchLogger.Log("----- data.Type : " + pageData[i].Type);
                    if (pageData[i].Type == "RecentViewed")
                    {
                        lastRecentIndex++;
                    }
                    if (pageData[i].Type == "VoiceHint")
                    {
                        lastRecentIndex++;
                    }
                }
                start = lastRecentIndex;
            }
            
            // Add
            SearchLogger.Log("-----Add loading to position : " + start);
            // loadingData is one shared row object, reused each time the loading row is shown.
            pageData.Insert(start, loadingData);
            GetBridge().NotifyDataInserted(0, start, 1, false, false);

            RecommendAPI.RequestTerraRecommendadData();

            SearchLogger.Log("Restart requestRecommendationTimer");
            return true;
        }

        /// <summary>
        /// Appends the go-to-top row only if the last row is not already one, so repeated calls add
        /// it once; an empty page gets nothing.
        /// </summary>
        public void AddGotoTopItem()
        {
            if (pageData.Count > 0)
            {
                if ( pageData[pageData.Count - 1].Type != "GotoTop")
                {
                    pageData.Add(gototop);

                    GetBridge().NotifyDataInserted(0, pageData.Count - 1, 1, false, false);
                }        
            }
            
        }

        public void RemoveGotoTopItem()
        {
            if (pageData.Count > 0)
            {
                if (pageData[pageData.Count - 1].Type == "GotoTop")
                {
                    pageData.RemoveAt(pageData.Count - 1);

                    // After the removal, pageData.Count equals the index the go-to-top row had,
                    // which is the position reported to the bridge.
                    GetBridge().NotifyDataRemoved(0, pageData.Count, 1, true);
                }
            }
        }

        /// <summary>
        /// Go-to-top uses default focus, which returns to the first content row and its first item.
        /// </summary>
        void GotoTopHandler()
        {
            SetFocus(true);            
        }

        /// <summary>
        /// Handles a successful recommendation parse once: it unsubscribes first, swaps the loading
        /// row for the new rows, and restarts the hourly timer.
        /// </summary>
        private void OnUgDataReady(object o)
        {
            FunctionProvider.Instance.PerformanceCheck("ON_UG_DATA_READY_START");
            SearchLogger.Log("-----start");

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
            RefreshUgLists();

            // Because the initialization is completed in verticalScrollView.show 
            // need a delay to deal with data update for test performance to avoid brief white screen
            // solve OnCreate (OnContentAdded)-> Initialize -> Show -> OnResource (call UpdateLandingState) -> call SetFocus (null_pointer_exception,app crash)
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE &&
                !StateMachine.EntryViewState.isIMEShown &&
                !PopupManager.Instance.isPopupCreated &&
                !StateMachine.DetailViewState.isShown)
            {
                SetFocus();
            }           

            SearchLogger.Log("-----end");

            FunctionProvider.Instance.PerformanceCheck("ON_UG_DATA_READY_END");

            if (requestRecommendationTimer != null)
            {
                requestRecommendationTimer.Start();
            }
        }

        /// <summary>
        /// Replaces the first Loading row with one row per recommendation group, inserted at the
        /// same position. If there is no Loading row, nothing is removed, position stays 0 and the
        /// new rows go to the top.
        /// </summary>
        void RefreshUgLists()
        {
            FunctionProvider.Instance.PerformanceCheck("SHOW_UG_LIST_START");
            SearchLogger.Log("-----start");

            // Remove
            int position = 0;
            int removeCount = 0;
            for (int i = 0; i < pageData.Count; i++)
            {
                SearchLogger.Log("----- data.Type : " + pageData[i].Type);
                if (pageData[i].Type == "Loading")
                {
                    position = i;
                    // Removing inside the loop is followed by break at once, so only the first
                    // Loading row is taken out and the loop never steps past the change.
                    pageData.RemoveAt(i);
                    removeCount++;
                    break;
                }
            }

            SearchLogger.Log("----- position : " + position + "----- removeCount : " + removeCount);
            GetBridge().NotifyDataRemoved(0, position, removeCount, false);

            // Add
            int count = RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
            for (int i = 0; i < count; i++)
            {
                NScrollViewData data = new NScrollViewData(
                    "UG",
                    RecommendationRowsCollection.Instance.GetGroupTitle(i),
                    RecommendationRowsCollection.Instance.GetRecommendationData(i)
                )
                {
                    ScrollType = ScrollTypes.UnitOffset,
                    UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET
                };
                // A new row that lands at index 0 becomes the snapping first row, e.g. no recent
                // or voice rows and Loading at 0.
                if (position + i == 0)
                    data.ScrollType = ScrollTypes.Snap;
                pageData.Insert(position + i, data);
            }

            // One notification covers all inserted rows, e.g. Loading at 2 replaced by three rows
            // fills indexes 2 to 4 and pushes the search option row to 5.
            GetBridge().NotifyDataInserted(0, position, count, false, true);

            SearchLogger.Log("-----end");

            FunctionProvider.Instance.PerformanceCheck("SHOW_UG_LIST_END");
        }

        /// <summary>
        /// Delete is handled at once, by dropping the recent row when history is empty or
        /// refreshing its items otherwise. Every other action is stored in recentViewedActionType
        /// and applied when the page is next shown.
        /// </summary>
        private void OnRecentSelectionChanged(object para)
        {           
            CommonDefine.HistoryChangeType action = (CommonDefine.HistoryChangeType)para;

            SearchLogger.Log("Action: " + action);

            if (action == CommonDefine.HistoryChangeType.Delete)
            {
                SearchLogger.Log("update recentview!!!");

                foreach (var page in pageData)
                {
                    if (page.Type == "RecentViewed")
                    {
                        int index = pageData.IndexOf(page);

                        if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() < 1)
                        {
                            // Changing pageData inside the foreach is only allowed because the
                            // loop breaks right after it; continuing would make the List
                            // enumerator throw.
                            pageData.Remove(page);

                            GetBridge().NotifyDataRemoved(0, index, 1, true);

                            if (lastFocusIndex > index)
                            {
                                lastFocusIndex--;
                            }

                            // Remove first item, so refresh scrollType
                            if (index == 0 && pageData.Count > 0)
                            {
                                pageData[0].ScrollType = ScrollTypes.Snap;

                                // Override parent scrollType
                                GetBridge().NotifyDataChanged(0, 0, 1);
                                this.UpdateLayout();
                            }

                            break;
                        }
                        else
                        {
                            // refresh data
                            page.Datas.Clear();
                            page.Datas.AddRange( RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());

                            GetBridge().NotifyDataChanged(0, index, 1);
                        }                        
                    }
                }
            }
            else
            {
                recentViewedActionType = action;
            }
        }

        /// <summary>
        /// Applies a deferred history action. If a recent row exists, AddItem reloads its items and
        /// any other action leaves it as is. If none exists, AddItem creates one at the top, and
        /// other actions do nothing.
        /// </summary>
        private void RecentSelectionChangedState(CommonDefine.HistoryChangeType action)
        {
            SearchLogger.Log("Action: " + action);

            for (int i = 0; i < pageData.Count; i++)
            {
                NScrollViewData data = pageData[i];

                if (data.Type == "RecentViewed")
                {
                    int index = pageData.IndexOf(data);

                    if (action == CommonDefine.HistoryChangeType.AddItem)
                    {
                        SearchLogger.Log("RecentView already exists, add item!!!");

                        // refresh data
                        data.Datas.Clear();
                        data.Datas.AddRange(RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());

                        GetBridge().NotifyDataChanged(0, index, 1);
                    }                    

                    return;
                }
            }

            if (action == CommonDefine.HistoryChangeType.AddItem)
            {
                SearchLogger.Log("RecentView does not exist, create page and add itme!!!");

                NScrollViewData page = new NScrollViewData("RecentViewed",
                                                           TextResources.Resources.TV_SID_SEARCH_CDAUG_RECENT_SEARCHES,
                                                           RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());

                InsertPageData(0, page);
            }
        }
        /// <summary>
        /// On Delete, removes the first RecentSearched row and moves the remembered focus up when
        /// it was below that row. Other actions and pages without such a row are left unchanged.
        /// </summary>
        private void OnRecentKeywordChanged(object para)
        {
            SearchLogger.Log("");

            CommonDefine.HistoryChangeType action = (CommonDefine.HistoryChangeType)para;
            for (int i = 0; i < pageData.Count; i++)
            {
                NScrollViewData data = pageData[i];

                if (data.Type == "RecentSearched")
                {
                    if (action == CommonDefine.HistoryChangeType.Delete)
                    {
                        SearchLogger.Log("Delete");

                        pageData.RemoveAt(i);
                        GetBridge().NotifyDataRemoved(0, i, 1, true);

                        if (lastFocusIndex > i)
                        {
                            lastFocusIndex--;
                        }
                    }

                    return;
                }
            }

        }

        /// <summary>
        /// Keeps the voice hint row in step with the current assistant. An existing row is removed
        /// unless the assistant is the Tizen voice app with hints enabled, and a missing row is
        /// added when both hold.
        /// </summary>
        private void OnVoiceAssistantChanged(object para)
        {
            string assistant = (string)para;

            SearchLogger.Log("assistant : " + assistant);

            for (int i = 0; i < pageData.Count; i++)
            {
                NScrollViewData data = pageData[i];

                if (data.Type == "VoiceHint")
                {
                    // Remove voiceHint module
                    if (!(assistant == "org.tizen.voice-app" && FunctionProvider.isHintShow()))
                    {
                        RemovePageData(i);
                    }

                    return;
                }
            }
            
            // voiceHint module does not be added
            if ( assistant == "org.tizen.voice-app" && FunctionProvider.isHintShow())
            {            
                // The new row goes directly after the recent selections row, or at index 0 when
                // there is none.
                int index = 0;
                for (int i = 0; i < pageData.Count; i++)
                {
                    if (pageData[i].Type == "RecentViewed")
                    {
                        index = i + 1;
                        break;
                    }
                        
                }

                // Add voice hint module
                List<object> voiceHint = VoiceHintCollection.Instance.GetVoiceHint();
                if (voiceHint.Count > 0)
                {

                    List<object> dataVoiceHints = voiceHint.Take(5).ToList();
                    NScrollViewData data = new NScrollViewData(
                        "VoiceHint",
                        TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING,
                        dataVoiceHints);

                    InsertPageData(index, data);
                }
            }
        }

        /// <summary>
        /// Collects impression data for fully shown rows into fresh dictionaries, hands them to the
        /// KPI logger and clears them afterwards. The recent-selection handler below does exactly
        /// the same.
        /// </summary>
        private void UGListEventHandler()
        {
            SearchLogger.Log("LandingPage UGListEventHandler");
            Dictionary<string, Dictionary<KpiKey, string>> rowData = new Dictionary<string, Dictionary<KpiKey, string>>();
            Dictionary<string, Dictionary<KpiKey, string>> contentData = new Dictionary<string, Dictionary<KpiKey, string>>();

            GetRowImpressionData(ref rowData, ref contentData);
            KpiLogger.Instance.CheckImpressionPerRow(ref rowData, ref contentData);

            rowData.Clear();
            contentData.Clear();
        }

        private void RecentSearchSelectionListEventHandler()
        {
            SearchLogger.Log("LandingPage RecentSearchSelectionListEventHandler");
            Dictionary<string, Dictionary<KpiKey, string>> rowData = new Dictionary<string, Dictionary<KpiKey, string>>();
            Dictionary<string, Dictionary<KpiKey, string>> contentData = new Dictionary<string, Dictionary<KpiKey, string>>();

            GetRowImpressionData(ref rowData, ref contentData);
            KpiLogger.Instance.CheckImpressionPerRow(ref rowData, ref contentData);

            rowData.Clear();
            contentData.Clear();
        }

        /// <summary>
        /// Fills rowData with one entry per fully shown, named UG or recent-selection row, keyed by
        /// view name, and lets each such row add its item impressions to contentData. Each entry
        /// carries a position string such as "2/3".
        /// </summary>
        public void GetRowImpressionData(ref Dictionary<string, Dictionary<KpiKey, string>> rowData, ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            int uglistCount = RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
            int recentSearchSelectionCount = RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount();
            // The position total counts each recommendation row and the recent-selection row once.
            // Rows of other types are not numbered.
            int rowCount = uglistCount + (recentSearchSelectionCount > 0 ? 1 : 0);
            SearchLogger.Log("----- row cnt : " + rowCount);
            int rowPos = 0;
            for (int row = 0; row < pageData.Count; row++)
            {
                // The position advances for every UG or recent row, loaded or not, so numbering
                // follows list order. For example, with history present and two recommendation
                // rows, rowCount is 3, the recent row is "1/3" and the UG rows are "2/3" and
                // "3/3".
                if (pageData[row].Type == "UG" || pageData[row].Type == "RecentViewed")
                    rowPos++;

                var item = GetLoadedItemView(0, row);
                UgList? ug = GetLoadedItemView(0, row) as UgList;
                if (ug != null)
                {
                    SearchLogger.Log("GetRowImpressionData UgList");
                    if (ug.CheckRowFullyShow() && !string.IsNullOrEmpty(ug.Name))
                    {
                        // An entry for a view name already in rowData is replaced, not added.
                        rowData[ug.Name] = new Dictionary<KpiKey, string>(){
                            { KpiKey.group_title, ug.GetList()?.Name},
                            { KpiKey.group_tag, KpiConstants.uglistGroupTagPrefix + ug.GetList()?.Name},
                            { KpiKey.group_pos, rowPos.ToString() +"/"+rowCount.ToString()}
                        };

                        ug.CheckContentImpression(ref contentData, ug.GetList()?.Name, KpiConstants.uglistGroupTagPrefix + ug.GetList()?.Name,
                            rowPos.ToString() + "/" + rowCount.ToString());
                    }
                }
                else
                {
                    RecentSearchSelectionList? recentSearchSelection = GetLoadedItemView(0, row) as RecentSearchSelectionList;
                    if (recentSearchSelection != null)
                    {
                        SearchLogger.Log("GetRowImpressionData RecentSearchSelectionList");
                        if (recentSearchSelection.CheckRowFullyShow() && !string.IsNullOrEmpty(recentSearchSelection.Name))
                        {
                            rowData[recentSearchSelection.Name] = new Dictionary<KpiKey, string>(){
                                { KpiKey.group_title, recentSearchSelection.GetList()?.Name},
                                { KpiKey.group_tag, KpiConstants.recentlyViewedGroupTagPrefix + recentSearchSelection.GetList()?.Name},
                                { KpiKey.group_pos, rowPos.ToString() +"/"+rowCount.ToString()}
                            };

                            recentSearchSelection.CheckContentImpression(ref contentData, recentSearchSelection.GetList()?.Name, KpiConstants.recentlyViewedGroupTagPrefix + recentSearchSelection.GetList()?.Name,
                                rowPos.ToString() + "/" + rowCount.ToString());
                        }
                    }
                }
            }
        }
    }
}
