/*
 * A row of search results that reacts to events from its list. A click looks up the item's model,
 * sends a selection KPI and opens the item's detail. When TTS is supported, a focus move starts a
 * 200 ms timer, or reuses a pending one; when the timer ticks, it speaks the item that is focused
 * at that moment. ListEventHandler is raised on Enter, focus-in and focus-move so the owner can
 * react. The visibility checks compare screen positions against the window size with a 10-pixel
 * tolerance, and CheckContentImpression uses them to collect KPI entries for fully visible items.
 * Explicit disposal stops the timer and detaches the list handlers.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.CommonSearch
{
    class ResultList : ContentListBase
    {
        /// <summary>
        /// Debounce timer. It is null when idle, is created on the first focus move, and is
        /// disposed when it fires or when the row is disposed.
        /// </summary>
        private Timer ttsSendTimer = null;

        public delegate void ListEventDelegator();
        /// <summary>
        /// Invoked with no arguments, so the owner receives no event type or indices.
        /// </summary>
        public ListEventDelegator ListEventHandler;

        /// <summary>
        /// Handlers attached here are removed in Dispose. Removing them with new delegate objects
        /// works because delegates compare equal when they share the same target and method.
        /// </summary>
        public ResultList() : base("")
        {
            SearchLogger.Log("---start---");
            list.ListEvent += new EventHandler<ListEventArgs>(List_ListEvent);
            list.ItemClickEvent += new EventHandler<NList.ItemClickEventArgs>(List_ItemClickEvent);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// All three names come from one base name. For example, "movies" gives "movies_Layout",
        /// "movies_bg_layout" and "movies".
        /// </summary>
        public void SetListName(string listName)
        {
            Name = listName + "_Layout";
            rootLayout.Name = listName + "_bg_layout";
            list.Name = listName;
            return;
        }

        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start e.Type = " + e.Type);
            SearchLogger.Log("-----start e.GroupIndex = " + e.GroupIndex.ToString());
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex.ToString());//If group header is tapped is -1
            SearchLogger.Log("-----:" + list.Name);

            //Info : The module is available after List::AllItemsCreated
            if (listBridge == null || listBridge.GetItemCount(0) < 1)
            {
                SearchLogger.Log("-----error! bridge is null or not receive data yet");
                return;
            }

            // The model is looked up by item index alone. The guard above counts only group 0, so
            // the list is treated as having a single group.
            BaseModel curModel = listBridge.GetData(e.ItemIndex) as BaseModel;
            if (curModel == null)
            {
                SearchLogger.Log("curModel is null");
                return;
            }

            // The selection KPI is sent before the detail is opened for the clicked model.
            KpiLogger.Instance.SendSelectItemKpi(curModel, e.GroupIndex, e.ItemIndex);
            RunDetail.Instance.ItemClickedImpl(curModel, e.ItemIndex);
        }

        private void List_ListEvent(object sender, ListEventArgs e)
        {
            SearchLogger.Log("-----e.EventType:" + e.EventType.ToString());

            if (e.EventType == ListEventType.FocusMove)
            {
                // param holds the previous group, previous item, new group and new item. Speech is
                // scheduled only when focus lands on a real item.
                if (e.param[2] != -1 && e.param[3] != -1)//new focus group and item is not -1
                {
                    SearchLogger.Log("-----pre focus group index e.param[0]=" + e.param[0].ToString());
                    SearchLogger.Log("-----pre focus item index  e.param[1]=" + e.param[1].ToString());
                    SearchLogger.Log("-----current focus group index e.param[2]=" + e.param[2].ToString());
                    SearchLogger.Log("-----current focus item index  e.param[3]=" + e.param[3].ToString());

                    if (SystemSettingsWrapper.Instance.GetTtsSupport())
                    {
                        SearchLogger.Log("support tts");
                        if (ttsSendTimer != null)
                        {
                            // Quick successive moves reuse the pending timer instead of creating
                            // another, so at most one tick is pending. That tick speaks whichever
                            // item is focused when it fires.
                            ttsSendTimer.Interval = 200;//reset interval
                        }
                        else
                        {
                            SearchLogger.Log("create ttsSendTimer for 200ms");
                            ttsSendTimer = new Timer(200);
                            ttsSendTimer.Tick += ttsSendTimerTick;
                            ttsSendTimer.Start();
                        }
                    }
                    else
                    {
                        SearchLogger.Log("does not support tts");
                    }
                }
            }
            else if (e.EventType == ListEventType.FocusOut)
            {
                ThumbInfoToastView.Instance.HideInfo();
            }

            // Evaluated after the branches above, so a FocusMove both schedules speech and
            // notifies the owner. FocusOut only hides the toast.
            if (e.EventType == ListEventType.EnterKey || e.EventType == ListEventType.FocusIn || e.EventType == ListEventType.FocusMove)
            {
                ListEventHandler?.Invoke();
            }
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Disposes the timer before speaking and returns false, so the tick does not repeat. The
        /// next focus move creates a fresh timer.
        /// </summary>
        private bool ttsSendTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("ttsSendTimer is timeout for 200ms, tts sendding.");
            //Timer should be stopped before dispose this class
            //Because this class instance is destroyed by destruction of the timer.
            TtsSendTimerDispose();
            VoiceGuide();
            return false;
        }

        /// <summary>
        /// Builds one comma-separated phrase. On the first speech in a result, it starts with the
        /// results label, the keyword label and the typed keyword. Next comes the category text if
        /// focus has just moved into this list. It ends with the item's own text and its position,
        /// so the third of 8 items passes "3" and "8" to the COM_TV_SID_MIX_OF template.
        /// </summary>
        private void VoiceGuide()
        {
            if (list == null)
            {
                SearchLogger.Log("list is null , ResultList in dispose");
                return;
            }

            list.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            BaseModel model = listBridge.GetData(itemIndex) as BaseModel;
            if (model == null)
            {
                SearchLogger.Log("-----model == null, return !!! ");
                return;
            }

            string ttsText = "";
            // This flag is shared state, so clearing it means only the first list that speaks in a
            // new result reads the result header.
            if (StateMachine.SearchResultViewState.isFirstInThisResult)
            {
                SearchLogger.Log("read first enter tts");
                ttsText += SearchTextResources.TextResources.Resources.COM_SEARCH_RESULTS + ", " +
                    SearchTextResources.TextResources.Resources.COM_TV_SEARCH_KEYWORD + ", " +
                    StateMachine.EntryViewState.inputKeyword + ", ";
                StateMachine.SearchResultViewState.isFirstInThisResult = false;
            }

            // Cleared after use, so the category is read once per move into this list.
            if (isFirstFocusAfterMoveIn == true)
            {
                SearchLogger.Log("category changed, read category tts");
                ttsText += MoveInTtsText();
                isFirstFocusAfterMoveIn = false;
            }

            ttsText += model.GetTtsText() + ", ";
            ttsText += CommonFunction.TransferMultiLanguage(
                SearchTextResources.TextResources.Resources.COM_TV_SID_MIX_OF, (itemIndex + 1).ToString(), listBridge.GetItemCount(0).ToString());

            FunctionProvider.Instance.VoiceGuide(ttsText);
        }

        /// <summary>
        /// The Disposed guard makes repeated calls do nothing. The timer is stopped and the
        /// handlers are detached only on explicit disposal, before base disposal releases the list.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");

            if (type == DisposeTypes.Explicit)
            {
                TtsSendTimerDispose();
                list.ListEvent -= new EventHandler<ListEventArgs>(List_ListEvent);
                list.ItemClickEvent -= new EventHandler<NList.ItemClickEventArgs>(List_ItemClickEvent);
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// The row counts as shown when its top is no more than 10 above the screen top and its top
        /// plus the list height is within 10 of the window bottom. For example, with a window
        /// height of 1080, a row at Y=900 with a 200-high list reaches 1100, which is more than
        /// 1090, so the result is false. A hidden list or an exception also gives false.
        /// </summary>
        public bool CheckRowFullyShow()
        {
            bool result = false;// Default value is false
            try
            {
                Tizen.NUI.BaseComponents.View RowElement = this;
                Tizen.NUI.BaseComponents.View List = list;
                if (RowElement != null && List != null && List.Visibility == true)
                {
                    result = RowElement.ScreenPosition.Y >= -10 &&
                         RowElement.ScreenPosition.Y + List.SizeHeight <= Window.Instance.Size.Height + 10;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("[KPI] error message is: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// The same test done horizontally for one loaded item of group 0. An item with no loaded
        /// view counts as not shown. For example, with a window width of 1920, an item at X=1800
        /// with width 120 ends at 1920, which is within 1930, so the result is true.
        /// </summary>
        private bool CheckItemFullyShow(int index)
        {
            Tizen.NUI.BaseComponents.View child = list.GetLoadedItemView(0, index);
            if (child == null)
                return false;

            bool result = false;
            try
            {
                Position2D screenPos = (Position2D)child.ScreenPosition;
                Size childSize = (Size)child.Size;
                if (screenPos != null && childSize != null)
                {
                    result = screenPos.X >= -10 && screenPos.X + childSize.Width <= Window.Instance.Size.Width + 10;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E($"[KPI] error message is: {e.Message}");
            }
            return result;
        }
        /// <summary>
        /// Fills the caller's dictionary in place. Each fully visible item with a non-empty
        /// search_id gets one entry keyed by that id, so a repeated id overwrites the earlier
        /// entry. entity_pos is 1-based, for example "2/10" for the second of ten items.
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData, string group_title, string group_tag, string group_pos)
        {
            if (list == null)
                return;
            DataBridge dataBridge = list.GetBridge() as DataBridge;
            if (dataBridge == null)
                return;

            int count = dataBridge.GetItemCount(0);

            for (int i = 0; i < count; i++)
            {
                bool fullyShow = CheckItemFullyShow(i);
                if (fullyShow)
                {
                    BaseModel curModel = (list.GetBridge() as DataBridge).GetData(i) as BaseModel;
                    if (!String.IsNullOrEmpty(curModel?.search_id)) {
                        contentData[curModel.search_id] = new Dictionary<KpiKey, string>()
                        {
                            { KpiKey.entity_id, curModel.search_id},
                            {KpiKey.entity_pos, (i + 1).ToString() + "/" + count.ToString()},
                            {KpiKey.group_title, group_title},
                            {KpiKey.group_tag, group_tag},
                            {KpiKey.group_pos, group_pos}
                            };
                    }
                }
            }
        }
        

        /// <summary>
        /// Does nothing when there is no timer. Otherwise it stops the timer, unsubscribes the tick
        /// and disposes it, then clears the field so the next focus move creates a new timer.
        /// </summary>
        private void TtsSendTimerDispose()
        {
            if (ttsSendTimer != null)
            {
                SearchLogger.Log("Stop ttsSendTimer before dispose list.");
                ttsSendTimer.Stop();
                ttsSendTimer.Tick -= ttsSendTimerTick;
                ttsSendTimer.Dispose();
                ttsSendTimer = null;
            }
        }
    }
}
