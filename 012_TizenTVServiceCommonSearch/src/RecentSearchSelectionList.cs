/*
 * Shows the recently viewed search selections as one landing page row and handles its list events.
 * A click on a content item first goes through an adult-lock check chosen by model type. A locked
 * item opens a PIN popup and registers a one-shot COMMONSEARCH_PINS_CORRECT handler that launches
 * it. An unlocked item gets recently_viewed group and position fields and a select KPI, then
 * launches at once. A click on the clear-all entry stores its index and opens a confirm popup;
 * that index is reported in the clear KPI sent on explicit disposal. Focus events on the landing
 * page speak a voice guide string and refresh the thumbnail info, and the two visibility checks
 * feed impression KPI collection.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.Service.VoiceInteraction;


namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentSearchSelectionList : ContentListBase
    {
        public delegate void RecentSearchSelectionListEventDelegator();
        /// <summary>
        /// Invoked with no arguments after every Scrolled, GroupScrolled or Focused list event; a
        /// null value means nobody is listening.
        /// </summary>
        public RecentSearchSelectionListEventDelegator RecentSearchSelectionListEventHandler;
        /// <summary>
        /// Index of the last clicked clear-all entry; it stays 0 until such a click and is reported
        /// as LastIndex + 1 in the clear KPI on disposal.
        /// </summary>
        private int LastIndex;
        /// <summary>
        /// The base is built under the name "RecentSearchSelection" and supplies list; both
        /// handlers attached here are detached only on explicit disposal.
        /// </summary>
        public RecentSearchSelectionList() : base("RecentSearchSelection")
        {
            SearchLogger.Log("---start---");
            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += OnListEvent;
            SearchLogger.Log("---end---");
        }
        private void List_ItemClickEvent(object sender, Tizen.TV.FLUX.Component.Extension.NList.ItemClickEventArgs e)
        {
            // Long presses are ignored, so only normal clicks launch items or open popups.
            if (e.Type == "LongPressExecute")
            {
                // On LongPress
                return;
            }

            SearchLogger.Log("!!! Dana Recently Viewed List idx : " + (e.ItemIndex).ToString());
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex.ToString());
            // If the bridge is not a DataBridge, dt is null and neither branch below runs, so the
            // click does nothing.
            DataBridge bridge = list.GetBridge() as DataBridge;
            object dt = bridge?.GetData(e.ItemIndex);

            SearchLogger.Log("data's Type => " + dt?.ToString());
            if (dt is BaseModel)
            {
                BaseModel model = dt as BaseModel;
                // Game items are checked against the game rating lock; program, channel, VC
                // channel and UG items are checked against the parental lock, using both the
                // single rating value and the multi-rating JSON string.
                if (dt is GameModel)
                {
                    if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(model.originalRatingValue))
                    {
                        // Any earlier PIN handler is removed before registering, so a handler from
                        // an earlier locked click does not also fire; the new handler removes
                        // itself once the PIN is correct, so it launches this item once.
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (o) =>
                        {
                            SearchLogger.Log("Game Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                            RunDetail.Instance.LaunchSearchItem(model);
                        });
                        // Returning here skips the position fields and the select KPI; a locked
                        // item is launched only from the PIN handler.
                        PopupManager.Instance.CreatePopup("game_pinpopup", "");
                        return;
                    }
                }
                else if (dt is ProgramModel || dt is ChannelModel || dt is VCChannelModel || dt is UgModel)
                {
                    if (ParentLockPluginWrapper.Instance.CheckAdultLock(model.originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(model.originalMultiRatingJsonString))
                    {
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (o) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                            RunDetail.Instance.LaunchSearchItem(model);
                        });
                        PopupManager.Instance.CreatePopup("pippopup", "");
                        return;
                    }
                }
                // The row count is refreshed before building group_pos, and this row is always
                // reported first, e.g. 4 rows give "1/4".
                StateMachine.LandPageState.CountLandingPageRow();
                model.group_tag = "recently_viewed";
                model.group_title = "recently_viewed";
                model.group_pos = "1" + "/" + StateMachine.LandPageState.LandingPageRowCount.ToString();
                // entity_pos is one-based over the recent search data count, e.g. index 2 with 5
                // items gives "3/5".
                model.entity_pos = ((e.ItemIndex + 1).ToString()) + "/" + RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount();

                KpiLogger.Instance.SendSelectItemKpi(model, 0, e.ItemIndex, "n", "recently_viewed");

                RunDetail.Instance.LaunchSearchItem(model);
            }
            else if (dt is SearchOptionModel)
            {
                SearchOptionModel sModel = dt as SearchOptionModel;
                if (sModel.viewType == 20001)//Landing_Recent_Search_ClearAll
                {
                    // Only the index is kept here; SearchOptionModel items with any other view
                    // type are ignored.
                    LastIndex = e.ItemIndex;
                    PopupManager.Instance.CreatePopup("ask_clear_all_recent_selections_popup", "");
                }
            }
        }

        /// <summary>
        /// The Disposed guard makes repeated calls return at once. Only explicit disposal sends the
        /// recently_viewed_clear KPI and detaches both list handlers. entity_pos uses count + 1 for
        /// both parts, e.g. 5 recent items give "6/6", and the reported position is LastIndex + 1.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed == true)
            {
                return;
            }
            SearchLogger.Log("-----start");
            if (type == DisposeTypes.Explicit)
            {
                StateMachine.LandPageState.CountLandingPageRow();

                int count = RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() + 1;
                string group_pos = "1" + "/" + StateMachine.LandPageState.LandingPageRowCount.ToString();
                string entity_pos = count + "/" + count;
                KpiLogger.Instance.SendKpiEV003("", "recently_viewed_clear", LastIndex + 1,
                                       "", "na", "na", "na", "n",
                                       "Recently_View_Clear", "Recently_View_Clear", group_pos, "n/a",
                                       entity_pos, "Recently_View_Clear", false);
                list.ListEvent -= OnListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        private void OnListEvent(object sender, Tizen.TV.FLUX.Component.Extension.NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            // Focus handling needs listBridge and runs only when param[2] and param[3] are both
            // set; param[3] is read as the focused item index.
            if (e.EventType == Tizen.TV.FLUX.Component.Extension.NList.ListEventType.Focused)
            {
                if (listBridge == null)
                {
                    return;
                }
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("Current focused ItemIndex = " + e.param[3]);
                    SearchLogger.Log("Current Show Type ==> " + StateMachine.SearchResultViewState.shownViewType.ToString());

                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                    {
                        int currentItemIndex = e.param[3];

                        // The thumbnail info is refreshed only when the last input came from the
                        // remote control.
                        if (CommonFunction.IsLastInputDeviceRemoteControl())
                        {
                            // The last item in group 0 is the clear-all entry, so the info is
                            // cleared rather than showing a model, e.g. with 6 items index 5
                            // passes null.
                            if (currentItemIndex == listBridge.GetItemCount(0) - 1)
                            {
                                ThumbInfoView.Instance.UpdateInfo(null);
                            }
                            else
                            {
                                ThumbInfoView.Instance.UpdateInfo(listBridge.GetData(currentItemIndex) as BaseModel);
                            }
                        }
                        string tts = "";
                        // This prefix is spoken once per landing page entry; clearing the shared
                        // flag keeps later focus moves from repeating it.
                        if (StateMachine.SearchResultViewState.isFirstInLandingPage == true)
                        {
                            StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                            tts = tts + firstInLandingPageTtsPrefix + ",";
                        }
                        // On the first focus after moving into the row, the row title, a category
                        // word and the item count are read, with the singular item word only when
                        // the count is 1.
                        if (isFirstFocusAfterMoveIn)
                        {
                            tts = tts + listBridge.GetTitleText(0) + "," + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ",";
                            tts = tts + RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount().ToString() + " ";
                            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 1)
                            {
                                tts = tts + SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                            }
                            else
                            {
                                tts = tts + SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                            }

                            SearchLogger.Log("tts:" + tts);

                            isFirstFocusAfterMoveIn = false;
                        }

                        // The last index again stands for the clear-all button; any other index
                        // speaks the model's own TTS text, or adds nothing if the data is not a
                        // BaseModel.
                        if (currentItemIndex == listBridge.GetItemCount(0) - 1)
                        {
                            tts = tts + SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL + "," + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                        }
                        else
                        {
                            tts = tts + (listBridge.GetData(currentItemIndex) as BaseModel)?.GetTtsText();
                        }

                        SearchLogger.Log("tts:" + tts);

                        FunctionProvider.Instance.VoiceGuide(tts, false);
                    }
                }

            }

            // This also runs for Focused events skipped above, such as those outside the landing
            // page view.
            if (e.EventType == Tizen.TV.FLUX.Component.Extension.NList.ListEventType.Scrolled
                || e.EventType == Tizen.TV.FLUX.Component.Extension.NList.ListEventType.GroupScrolled
                || e.EventType == Tizen.TV.FLUX.Component.Extension.NList.ListEventType.Focused)
            {
                RecentSearchSelectionListEventHandler?.Invoke();
            }
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// True only when the list is visible, the row's screen top is at least -10, and top plus
        /// list height is within window height plus 10. For example, with a 1080 window, Y=900 and
        /// height 200 give 1100 &gt; 1090, so the result is false. Any exception also gives false.
        /// </summary>
        public bool CheckRowFullyShow()
        {
            bool viewShow = false;
            try
            {
                View rootView = this;
                View listView = list; // list
                if (rootView != null && listView != null)
                {
                    if(listView.Visibility)
                    {
                        viewShow = rootView.ScreenPosition.Y >= -10 && (rootView.ScreenPosition.Y + listView.SizeHeight) <= Window.Instance.Size.Height + 10;
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("error message is: " + e.Message);
            }
            return viewShow;
        }

        /// <summary>
        /// Adds one entry for each fully shown item that has a non-empty search_id, keyed by that
        /// id, so a repeated id overwrites the earlier entry. entity_pos is one-based over
        /// GetItemCount(0), e.g. index 2 of 6 gives "3/6". Items that are not BaseModel are
        /// skipped.
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData,
                                           string group_title, string group_tag, string group_pos)
        {
            if (list == null) return;

            DataBridge dataBridge = list.GetBridge() as DataBridge;
            if (dataBridge == null) return;

            int totalData = dataBridge.GetItemCount(0);
            for (int i = 0; i < totalData; i++)
            {
                if (CheckItemFullyShow(i) == false) continue;

                BaseModel model = (list.GetBridge() as DataBridge).GetData(i) as BaseModel;
                if (!string.IsNullOrEmpty(model?.search_id))
                {
                    contentData[model.search_id] = new Dictionary<KpiKey, string>
                    {
                        {KpiKey.entity_id, model.search_id},
                        {KpiKey.entity_pos, (i+1).ToString()+"/"+totalData},
                        {KpiKey.group_title, group_title},
                        {KpiKey.group_tag, group_tag},
                        {KpiKey.group_pos, group_pos}
                    };
                }
            }
        }
        /**
         * @brief Method that checks whether the item is visible on the screen.
         *
         * @param index item's index
         * @return true if the bounds is within the screen, false otherwise
         */
        private bool CheckItemFullyShow(int index)
        {
            // Items not currently loaded as views count as not shown.
            View selectedcontentView = list.GetLoadedItemView(0, index);
            if (selectedcontentView == null)
            {
                return false;
            }

            bool viewShow = false;
            try
            {
                Position2D ListMyScreenPos = (Position2D)selectedcontentView.ScreenPosition;
                Size size = selectedcontentView.Size;

                if (ListMyScreenPos != null && size != null)
                {
                    // Only the horizontal extent is checked, with 10 units of slack on each side;
                    // e.g. window width 1920, X=1800 and width 130 give 1930 <= 1930, so the item
                    // counts as shown.
                    viewShow = ListMyScreenPos.X >= -10 && (ListMyScreenPos.X + size.Width) <= Window.Instance.Size.Width + 10;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("error message is: " + e.Message);
            }
            return viewShow;
        }
    }
}
