/*
 * A row of search results built on ContentListBase that handles clicks and focus on its NList
 * items and measures which items are on screen. A click reads the UgModel at the clicked index
 * from the list's DataBridge and runs a parental-lock check through ParentLockPluginWrapper. A
 * locked item waits for the COMMONSEARCH_PINS_CORRECT event before ItemClickAction runs; any other
 * item runs it at once. ItemClickAction fills the position fields, sends the select KPI and opens
 * either a CP app or DHDetailView. Focus events build voice-guide text and notify
 * UGListEventHandler, and currentItemIndex is shared by the click, focus and launch paths.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component.Extension;
using static CommonDefine;

namespace Tizen.TV.Service.CommonSearch
{
    class UgList : ContentListBase
    {
        /// <summary>
        /// Takes no arguments, so subscribers learn only that focus or the column line changed and
        /// must read any state they need themselves.
        /// </summary>
        public delegate void UGListEventDelegator();
        /// <summary>
        /// Invoked by OnListEvent on FocusGained, FocusLost and ColumnLineChanged; a null value
        /// means nobody is notified.
        /// </summary>
        public UGListEventDelegator UGListEventHandler;

        /// <summary>
        /// Index of the item last clicked or focused; ItemClickAction uses it for entity_pos and
        /// the KPI, and PipCorrect reads the model at it.
        /// </summary>
        int currentItemIndex = 0;

        /// <summary>
        /// Both constructors attach the same two list handlers, and Dispose detaches them on
        /// explicit disposal.
        /// </summary>
        public UgList(string listName) : base(listName)
        {
            SearchLogger.Log(SearchLogger.START_LOG);

            list.ListEvent += OnListEvent;
            list.ItemClickEvent += List_ItemClickEvent;

            SearchLogger.Log(SearchLogger.END_LOG);
        }

        /// <summary>
        /// Same wiring as the named constructor, using the list name "uglist".
        /// </summary>
        public UgList() : base("uglist")
        {
            SearchLogger.Log(SearchLogger.START_LOG);

            list.ListEvent += OnListEvent;
            list.ItemClickEvent += List_ItemClickEvent;

            SearchLogger.Log(SearchLogger.END_LOG);
        }

        void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            // Long-press executions return before anything is logged or changed.
            if (e.Type == "LongPressExecute")
            {
                return;
            }
            SearchLogger.Log(SearchLogger.START);

            try
            {
                if (sender is NList nList)
                {
                    // Set before the model check, so a negative index or a non-UgModel entry still
                    // overwrites currentItemIndex.
                    currentItemIndex = e.ItemIndex;
                    // The type pattern folds a missing bridge, missing data and a wrong model type
                    // into one early return.
                    if (currentItemIndex < 0 || !((nList.GetBridge() as DataBridge)?.GetData(currentItemIndex) is UgModel model))
                    {
                        SearchLogger.Log("----- item model == null, return");
                        return;
                    }

                    // Recorded before the lock check, so it is set whether or not the locked item
                    // is ever opened.
                    KpiLogger.Instance.pgExitMethod = "select";

                    // The item counts as locked if either the single rating value or the
                    // multi-rating JSON string triggers the lock.
                    if (ParentLockPluginWrapper.Instance.CheckAdultLock(model.originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(model.originalMultiRatingJsonString))
                    {
                        // Removing first keeps repeated locked clicks from stacking handlers, and
                        // the handler removes itself so it runs once; it captures this click's
                        // model, so the clicked item opens even if focus has moved.
                        Flux.SAF.EventMediator.Remove(Event.COMMONSEARCH_PINS_CORRECT);
                        Flux.SAF.EventMediator.On(Event.COMMONSEARCH_PINS_CORRECT, (args) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            Flux.SAF.EventMediator.Remove(Event.COMMONSEARCH_PINS_CORRECT);
                            ItemClickAction(model);
                        });
                        PopupManager.Instance.CreatePopup("pippopup", "");
                    }
                    else
                    {
                        ItemClickAction(model);
                    }
                    // Added to recent selections straight away, including a locked item whose PIN
                    // entry is still pending.
                    RecentSearchSelectionCollection.Instance.AddItem(model);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the END log still runs.
                SearchLogger.Log("Catch Exception : " + ex);
            }

            SearchLogger.Log(SearchLogger.END);
        }
        void OnListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log(SearchLogger.START_WITH + " e.EventType:" + e.EventType.ToString());

            if (e.EventType == NList.ListEventType.FocusGained)
            {
                if (!(list.GetBridge() is DataBridge dataBridge))
                {
                    return;
                }
                // A value of -1 in param[2] or param[3] means no item is focused; param[3] is
                // taken as the focused item index.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("Current focused ItemIndex = " + e.param[3].ToString());
                    currentItemIndex = e.param[3];

                    string ttsText = "";
                    // The landing-page prefix is spoken only once, because the flag is cleared
                    // here.
                    if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                    {
                        StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                        ttsText += firstInLandingPageTtsPrefix + ",";
                    }
                    // The move-in text is added only on the first focus after entering the row,
                    // then the flag is cleared.
                    if (isFirstFocusAfterMoveIn)
                    {
                        ttsText += MoveInTtsText();
                        SearchLogger.Log("tts:" + ttsText);
                        isFirstFocusAfterMoveIn = false;
                    }
                    // Text builds as prefix + "," + move-in text + item text; a non-BaseModel
                    // entry adds null, which string concatenation treats as empty.
                    ttsText += (dataBridge.GetData(currentItemIndex) as BaseModel)?.GetTtsText();

                    SearchLogger.Log("tts:" + ttsText);
                    FunctionProvider.Instance.VoiceGuide(ttsText);
                }
            }

            // Fires after the voice guide has run, and also for FocusGained events that had no
            // valid index.
            if (e.EventType == NList.ListEventType.FocusLost
                || e.EventType == NList.ListEventType.ColumnLineChanged
                || e.EventType == NList.ListEventType.FocusGained)
            {
                UGListEventHandler?.Invoke();
            }

            SearchLogger.Log(SearchLogger.END);
        }

        void ItemClickAction(UgModel model)
        {
            if (model == null)
            {
                SearchLogger.Log("----- item model == null, return");
                return;
            }
            SearchLogger.Log("-----ug content item clicked, deeplink to ugdetail ... contentID = " + model?.contentID);
            // i is the row number shown in the KPI, shifted by one when a recent-search row
            // exists. For example, group_index 2 with recent data gives i = 3 and a group_pos of
            // "4/N".
            int i = 0;
            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
            {
                i = 1;
            }
            i += model.group_index;
            // Recounted before LandingPageRowCount is read, so the denominator matches the current
            // rows.
            StateMachine.LandPageState.CountLandingPageRow();
            model.group_pos = (i + 1).ToString() + "/" + StateMachine.LandPageState.LandingPageRowCount.ToString();
            // Example: currentItemIndex 0 in a group of 12 recommendations gives "1/12".
            model.entity_pos = (currentItemIndex + 1).ToString() + "/" + RecommendationRowsCollection.Instance.GetRecommendationDataCount(model.group_index).ToString();

            // ONE_CP_ONE_OPTION launches the CP app with its deeplink; every other type opens
            // DHDetailView by contentID. Both branches send the same KPI first.
            if (model?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
            {
                SearchLogger.Log("----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : " + model?.programCpAppId);
                KpiLogger.Instance.SendSelectItemKpi(model, i, currentItemIndex, "n", model.group_tag);
                RunDetail.Instance.LaunchAppWithPayLoad(model?.programCpAppId, model?.programDeeplinkUrl, model?.type);
            }
            else
            {
                string contentID = model?.contentID;
                SearchLogger.Log("----- " + (model?.availableType).Value.ToString() + " , DEEPLINK to ContentsBrowserDetail , contentID : " + contentID);
                KpiLogger.Instance.SendSelectItemKpi(model, i, currentItemIndex, "n", model.group_tag);
                DHDetailView.Instance.Launch(contentID);
            }
        }

        /// <summary>
        /// Reads the model at currentItemIndex again and runs ItemClickAction with it; the object
        /// parameter matches the EventMediator callback shape.
        /// </summary>
        void PipCorrect(object para)
        {
            SearchLogger.Log(SearchLogger.START);

            if (list.GetBridge() is DataBridge dataBridge)
            {
                if (dataBridge?.GetData(currentItemIndex) is UgModel model)
                {
                    ItemClickAction(model);
                }
            }

            SearchLogger.Log(SearchLogger.END);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Repeated calls return here; list handlers are detached only on explicit disposal
            // before the base class disposes.
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log(SearchLogger.START);
            if (type == DisposeTypes.Explicit)
            {
                list.ListEvent -= OnListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
            }
            base.Dispose(type);
            SearchLogger.Log(SearchLogger.END);
        }

        /// <summary>
        /// True only when the list is visible and its full height lies inside the window, with 10
        /// pixels of tolerance at the top and bottom. For a window height of 1080 and a list height
        /// of 400, Y = -5 passes, but Y = 700 fails because 1100 &gt; 1090.
        /// </summary>
        public bool CheckRowFullyShow()
        {
            bool retValue = false;
            try
            {
                if (this != null && list != null && list.Visibility)
                {
                    retValue = ScreenPosition.Y >= -10 && ScreenPosition.Y + list.SizeHeight <= (Window.Instance.Size.Height + 10);
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the result false.
                SearchLogger.E("error message is: " + ex.Message);
            }

            return retValue;
        }

        /// <summary>
        /// For each fully shown item with a non-empty search_id, this writes an entry keyed by that
        /// id. An id that appears twice overwrites the earlier entry, and entries already present
        /// from other rows are kept. entity_pos is "(i+1)/itemCount".
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData, string group_title, string group_tag, string group_pos)
        {
            if (list == null)
            {
                return;
            }

            if (!(list.GetBridge() is DataBridge dataBridge))
            {
                return;
            }

            // Only section 0 is counted and checked.
            int itemCount = dataBridge.GetItemCount(0);
            for (int i = 0; i < itemCount; i++)
            {
                if (CheckItemFullyShow(i))
                {
                    BaseModel model = (list.GetBridge() as DataBridge).GetData(i) as BaseModel;

                    if (!String.IsNullOrEmpty(model?.search_id))
                    {
                        contentData[model.search_id] = new Dictionary<KpiKey, string>
                    { { KpiKey.entity_id , model.search_id },{ KpiKey.entity_pos , (i + 1).ToString() + "/" + itemCount.ToString() }
                    , { KpiKey.group_title , group_title }, { KpiKey.group_tag , group_tag }, { KpiKey.group_pos , group_pos } };
                    }
                }
            }
        }

        /// <summary>
        /// The horizontal counterpart of CheckRowFullyShow: items with no loaded view count as not
        /// shown. With a window width of 1920, X = 1800 plus width 200 gives 2000 &gt; 1930, so the
        /// item is not fully shown.
        /// </summary>
        bool CheckItemFullyShow(int index)
        {
            View item = list.GetLoadedItemView(0, index);
            if (item == null)
            {
                return false;
            }
            bool retValue = false;
            try
            {
                Position2D pos = (Position2D)item.ScreenPosition;
                Size size = item.Size;
                if (pos != null && size != null)
                {
                    retValue = pos.X >= -10 && pos.X + size.Width <= (Window.Instance.Size.Width + 10);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.E("error message is: " + ex.Message);
            }
            return retValue;
        }
    }
}
