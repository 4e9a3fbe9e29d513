/*
 * A horizontal partial search-result strip: the constructor nests a background image, an NList of
 * results, an info area and an optional row holding a go-to-full-view button. Results reach the
 * list through a DataBridge passed to SetBridge, and the focus, TTS and info paths read that same
 * stored bridge. Every list event restarts an inactivity timer whose expiry triggers
 * COMMONSEARCH_EXIT. Focus moves start a 200 ms timer so that only the focus position where the
 * user stops is spoken. Item clicks send a KPI and open the detail view, and a long press shows an
 * info toast instead. Explicit disposal stops both timers before it detaches and disposes the
 * child views.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Component holding the partial result strip; its child views are built once in the
    /// constructor and released only by explicit Dispose.
    /// </summary>
    class PartialResultList : Component
    {
        /// <summary>
        /// Heights in layout units: LIST_H sets the height of each list unit, and the two smaller
        /// values fix the heights of the info area and the conversation row beneath the list.
        /// </summary>
        public static readonly int LIST_H = 37;
        public static readonly int LIST_INFO_LAYOUT_H = 14;
        public static readonly int LIST_CONVERSATION_LAYOUT_H = 12;
        public static readonly ushort LIST_TOP_PADDING = 11;
        /// <summary>
        /// The same value is used as left and right padding for both the list units and the info
        /// area, so the text in the info area lines up with the list items.
        /// </summary>
        public static readonly ushort LIST_LEFT_PADDING = CommonDefine.PARTIAL_RESULT_INFO_UNIT_L_R_PADDING;
        public static readonly ushort CONVERSATION_LEFT_PADDING = 6;
        public static readonly ushort CONVERSATION_TOP_PADDING = 1;

        private Layout rootLayout;
        private Layout frameLayout;
        private ImageBox backgroundImage;
        private Layout bglayout;
        private NList list = null;
        private Layout infoLayout = null;
        private Layout conversationLayout = null;
        /// <summary>
        /// Keeps the buttons added to the conversation row so Dispose can detach their handlers and
        /// dispose them; the constructor adds at most one.
        /// </summary>
        private List<ConversationtButton> buttons = new List<ConversationtButton>();
        /// <summary>
        /// Set only by SetBridge; VoiceGuide, ShowInfo and List_FocusGained call it directly
        /// without a null check, so SetBridge must run before the list can take focus.
        /// </summary>
        private DataBridge dataBridge;
        /// <summary>
        /// Created on the first list event and reset on each later one, so it measures inactivity;
        /// when it fires, the search exits.
        /// </summary>
        private Timer partialTimeoutTimer = null;
        /// <summary>
        /// Debounce timer for speech: while focus keeps moving, each move resets it to 200 ms, and
        /// VoiceGuide runs only after 200 ms with no further focus move.
        /// </summary>
        private Timer ttsSendTimer = null;
        public delegate void ListEventDelegator();
        /// <summary>
        /// Outside callback, invoked after DataReceived, MovedIn and ItemFocussed list events.
        /// </summary>
        public ListEventDelegator ListEventHandler = null;

        /// <summary>
        /// Set on MovedIn and cleared by VoiceGuide after it speaks the category intro, so the
        /// intro is spoken once each time focus enters the list.
        /// </summary>
        protected bool isFirstFocusAfterMoveIn = true;

        public PartialResultList() : base ()
        {
            SearchLogger.Log($"---start---");
            Name = "best_match_Layout";

            rootLayout = new Layout(LayoutTypes.Linear);
            rootLayout.Name = "best_match_bg_layout";
            rootLayout.LayoutParam.Align = Aligns.Middle;
            rootLayout.LayoutParam.Padding.Top = 0;
            rootLayout.LayoutParam.Padding.Left = 6;
            rootLayout.LayoutParam.Padding.Right = 9;
            rootLayout.LayoutParam.ItemGap = 0;
            Add(rootLayout);

            frameLayout = new Layout(LayoutTypes.FrameLayout);
            frameLayout.Name = "PR_framelayout";
            frameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            frameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            rootLayout.Add(frameLayout);

            backgroundImage = new ImageBox();
            backgroundImage.ResourceUrl = ResourceManager.GetSearchPartialBG();
            backgroundImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            backgroundImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            backgroundImage.AutoTransparencyEnabled = true;
            frameLayout.Add(backgroundImage);

            bglayout = new Layout(LayoutTypes.Linear);
            bglayout.Name = "PR_bglayout";
            bglayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            bglayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            bglayout.LayoutParam.Align = Aligns.TopLeft;
            bglayout.LayoutParam.Padding.Left = 0;
            bglayout.LayoutParam.Padding.Right = 0;
            bglayout.LayoutParam.ItemGap = 0;
            frameLayout.Add(bglayout);

            // The list height is fixed and its width follows the parent; each unit is LIST_H high
            // and the focused item is drawn at 1.1 times its size.
            list = new NList("P_NListH_01");
            list.Name = "best_match";
            list.UnitSizeHeight = LIST_H;
            list.ColumnUnitGap = 3;
            list.TitleUnitGap = 2;
            list.ItemFocusScaleValue = 1.1f;
            // Extents takes start, end, top and bottom: the horizontal padding on both sides, 11
            // on top and 2 at the bottom.
            list.UnitPadding = new Extents(LIST_LEFT_PADDING, LIST_LEFT_PADDING, LIST_TOP_PADDING, 2);
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            // A fixed clipping expansion of 8 units at the top only; the other three sides get no
            // extra area.
            list.ExpandingClippingArea = new ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 8, 0)
            };

            list.ListEvent += List_ListEvent;
            list.ItemClickEvent += List_ItemClickEvent;
            list.FocusGained += List_FocusGained;
            bglayout.Add(list);

            // Info area under the list; ShowInfo and List_FocusGained fill it with details of the
            // focused item.
            infoLayout = new Layout(LayoutTypes.Linear);
            infoLayout.Name = "voiceSearch_infoarea";
            infoLayout.UnitSizeHeight = LIST_INFO_LAYOUT_H;
            // Not focusable, so key focus does not stop on the info area.
            infoLayout.Focusable = false;
            infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            infoLayout.LayoutParam.Padding.Left = LIST_LEFT_PADDING;
            infoLayout.LayoutParam.Padding.Right = LIST_LEFT_PADDING;
            infoLayout.LayoutParam.ItemGap = 0;
            infoLayout.LayoutParam.Align = Aligns.TopLeft;
            bglayout.Add(infoLayout);

            conversationLayout = new Layout(LayoutTypes.Relative);
            conversationLayout.Name = "voice_conversation";
            conversationLayout.UnitSizeHeight = LIST_CONVERSATION_LAYOUT_H;
            conversationLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_PARENT_SIZE;
            conversationLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            conversationLayout.LayoutParam.Padding.Top = CONVERSATION_TOP_PADDING;
            conversationLayout.LayoutParam.Padding.Left = CONVERSATION_LEFT_PADDING;
            conversationLayout.LayoutParam.ItemGap = 0;
            conversationLayout.LayoutParam.Align = Aligns.TopLeft;
            // Horizontal rearrange places the buttons in this row side by side.
            conversationLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
            bglayout.Add(conversationLayout);

            // The go-to-full-view button is added only when UpArrow.CheckArrowShowCondition is
            // true; otherwise the row and the buttons list stay empty.
            if (UpArrow.CheckArrowShowCondition())
            {
                ConversationtButton gotoButton = new ConversationtButton("C_ButtonBasicText_01", "ConversationtButton")
                {
                    Text = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_GO_TO_FULL_VIEW
                };

                // Both a Return key press and the button's Execute event lead to GotoFullView.
                gotoButton.KeyEvent += GotoButton_KeyEvent;
                gotoButton.Execute += GotoButton_Execute;

                buttons.Add(gotoButton);
                conversationLayout.Add(gotoButton);
            }
            SearchLogger.Log($"---end---");
        }

        private void GotoButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            GotoFullView();
        }

        private bool GotoButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            // Only the key-down of Return is consumed; any other key or state returns false so the
            // event can be handled elsewhere.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                GotoFullView();
                return true;
            }

            return false;
        }

        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start e.Type = " + e.Type);
            SearchLogger.Log("-----start e.GroupIndex = " + e.GroupIndex);
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex);
            SearchLogger.Log("-----:" + list.Name);

            // A long press on a loaded ThumbBaseView only shows its toast; if the view is not
            // loaded or has another type, the code falls through to normal click handling.
            if (e.Type == "LongPressExecute")
            {
                ThumbBaseView tbv = list.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ThumbBaseView;
                if (tbv != null)
                {
                    tbv.ShowInfoToast();
                    return;
                }
            }

            // A normal click hides any toast that is showing before it opens the item.
            ThumbInfoToastView.Instance.HideInfo();

            DataBridge bridge = list.GetBridge() as DataBridge;
            // Only group 0 is counted; the model is then looked up by ItemIndex alone, so the list
            // is treated as a single group.
            if (bridge == null || bridge.GetItemCount(0) < 1)
            {
                SearchLogger.Log("-----error! bridge is null or not receive data yet");
                return;
            }

            BaseModel curModel = bridge.GetData(e.ItemIndex) as BaseModel;
            if (curModel == null)
            {
                SearchLogger.Log("curModel is null");
                return;
            }

            // The selection KPI is sent before the detail view opens, with the clicked group and
            // item indexes.
            KpiLogger.Instance.SendSelectItemKpi(curModel, e.GroupIndex, e.ItemIndex);
            RunDetail.Instance.ItemClickedImpl(curModel, e.ItemIndex);
        }

        private void List_ListEvent(object sender, ListEventArgs e)
        {
            // Every list event, whatever its type, counts as activity and pushes back the exit
            // timeout.
            PartialTimeoutTimerRestart();
            SearchLogger.Log("-----e.EventType:" + e.EventType);
            switch (e.EventType)
            {
                case ListEventType.ItemFocussed:
                    // param[2] and param[3] hold the newly focused group and item; -1 in either
                    // means there is no current focus, so nothing is scheduled for speech.
                    if (e.param[2] != -1 && e.param[3] != -1)
                    {
                        SearchLogger.Log($"-----pre focus group index e.param[0]={e.param[0]}");
                        SearchLogger.Log($"-----pre focus item index  e.param[1]={e.param[1]}");
                        SearchLogger.Log($"-----current focus group index e.param[2]={e.param[2]}");
                        SearchLogger.Log($"-----current focus item index  e.param[3]={e.param[3]}");

                        if (SystemSettingsWrapper.Instance.GetTtsSupport())
                        {
                            SearchLogger.Log("support tts");
                            if (ttsSendTimer != null)
                            {
                                // Setting Interval on a running timer restarts its countdown, so
                                // rapid focus moves keep delaying speech until they stop.
                                ttsSendTimer.Interval = 200;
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
                    break;
                case ListEventType.MovedIn:
                    isFirstFocusAfterMoveIn = true;
                    ThumbInfoToastView.Instance.HideInfo();
                    break;

                case ListEventType.MovedOut:
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
            }

            // Runs after the switch, so state such as isFirstFocusAfterMoveIn is already updated
            // when the outside handler runs.
            if (e.EventType == ListEventType.DataReceived || e.EventType == ListEventType.MovedIn || e.EventType == ListEventType.ItemFocussed)
            {
                ListEventHandler?.Invoke();
            }
            SearchLogger.Log($"---end---");
        }

        /// <summary>
        /// Releases the timer before speaking so the next focus move creates a new one; returning
        /// false stops further ticks.
        /// </summary>
        private bool ttsSendTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("ttsSendTimer is timeout for 200ms, tts sendding.");

            TtsSendTimerDispose();
            VoiceGuide();

            return false;
        }

        private void VoiceGuide()
        {
            if (list == null)
            {
                SearchLogger.Log("list is null , PartialResultList in dispose");
                return;
            }

            int groupIndex, itemIndex;
            // Only the item index is used; the group index is read and ignored.
            list.GetFocusedItemIndex(out groupIndex, out itemIndex);

            BaseModel model = dataBridge.GetData(itemIndex) as BaseModel;
            if (model == null)
            {
                SearchLogger.Log("-----model == null, return !!! ");
                return;
            }

            // The spoken text is built in order: a results header once per result set through a
            // shared state flag, the category intro once per move-in, the item's own text, then
            // its position.
            string ttsGuide = "";
            
            if (StateMachine.SearchResultViewState.isFirstInThisResult)
            {
                SearchLogger.Log("read first enter tts");
                ttsGuide += SearchTextResources.TextResources.Resources.COM_SEARCH_RESULTS + ", ";
                StateMachine.SearchResultViewState.isFirstInThisResult = false;
            }

            if (isFirstFocusAfterMoveIn)
            {
                SearchLogger.Log("category changed, read category tts");
                if (!string.IsNullOrEmpty(dataBridge.GetTitleText(0)))
                {
                    ttsGuide += dataBridge.GetTitleText(0) + ", " + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ", ";
                }
                if (dataBridge.GetItemCount(0) > 0)
                {
                    // For a count of 1 the singular item word follows the number; any other
                    // positive count uses the plural word, and a count of 0 adds neither.
                    ttsGuide += dataBridge.GetItemCount(0) + " ";
                    if (dataBridge.GetItemCount(0) == 1)
                    {
                        ttsGuide += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                    }
                    else
                    {
                        ttsGuide += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                    }
                }
                ttsGuide += SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBNOV_PRESS_UP_KEY_MORE_RESULTS + ", ";
                isFirstFocusAfterMoveIn = false;
            }

            ttsGuide += model.GetTtsText() + ", ";
            // results 1 of 2
            ttsGuide += CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.COM_TV_SID_MIX_OF, (itemIndex + 1).ToString(), dataBridge.GetItemCount(0).ToString());
            FunctionProvider.Instance.VoiceGuide(ttsGuide, false);
        }

        public DataBridge GetBridge()
        {
            return dataBridge;
        }

        /// <summary>
        /// Switches the background chip, fills the info area with the focused item's details, shows
        /// the area and runs the layout again.
        /// </summary>
        public void ShowInfo()
        {
            SearchLogger.Log($"");
            rootLayout.ThemeBackgroundColorChip = "CC_BG200";
            int groupIndex, itemIndex;
            list.GetFocusedItemIndex(out groupIndex, out itemIndex);
            BaseModel curModel = dataBridge.GetData(itemIndex) as BaseModel;
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.PARTIAL, infoLayout, curModel);
            infoLayout.Show();
            UpdateLayout();
        }

        /// <summary>
        /// Focus gained from an input device other than the remote control is ignored, so the info
        /// area is not filled in that case.
        /// </summary>
        private void List_FocusGained(object sender, EventArgs e)
        {
            if (!CommonFunction.IsLastInputDeviceRemoteControl())
            {
                SearchLogger.Log("Ignore the focus event when input device is not RemoteKey");
                return;
            }

            infoLayout.Show();
            int groupIndex, itemIndex;
            list.GetFocusedItemIndex(out groupIndex, out itemIndex);
            BaseModel curModel = dataBridge.GetData(itemIndex) as BaseModel;
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.PARTIAL, infoLayout, curModel);
        }

        /// <summary>
        /// Triggers the partial-to-full event first, then sends the KPI for leaving the page with
        /// the "up" direction.
        /// </summary>
        private void GotoFullView()
        {
            SearchLogger.Log("---start---");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, null);
            KpiLogger.Instance.SendKpiEV004("up");
            KpiLogger.Instance.SendKpiPageOut("up", false);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// The root layout takes this component's current UnitSize before it is laid out, so its
        /// children follow any resize; base layout runs last.
        /// </summary>
        public override void UpdateLayout()
        {
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
            base.UpdateLayout();
        }

        /// <summary>
        /// The URL is read again so the background follows the new high-contrast setting.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            SearchLogger.Log($"");
            backgroundImage.ResourceUrl = ResourceManager.GetSearchPartialBG();
            base.OnHighContrastChanged(sender, e);
        }

        public NList GetList()
        {
            return list;
        }

        /// <summary>
        /// Replaces the items through the bridge currently bound to the list, not the stored field;
        /// if no bridge is bound, nothing happens.
        /// </summary>
        public void ResetData(List<object> datas)
        {
            DataBridge bridge = list.GetBridge() as DataBridge;
            if (bridge != null)
            {
                bridge.ResetData(datas);
            }
        }

        /// <summary>
        /// Keeps the bridge for the focus, TTS and info paths and binds it to the list in the same
        /// step.
        /// </summary>
        public void SetBridge(DataBridge bridge)
        {
            dataBridge = bridge;
            list.SetBridge(dataBridge);
        }

        //When searchtype is changed(for example: from Tv,Movie and so on to TotalAll),may need to bind NList
        //with a new DataBridge.
        public void UnbindBridge()
        {
            // Focus is dropped before the bridge is unbound, so the list has no focused item while
            // it has no data.
            list.KillFocus();
            list.UnbindBridge();
        }

        public void RebindBridge()
        {
            // Binds the bridge stored by SetBridge again; a different bridge requires SetBridge
            // instead.
            list.BindBridge(dataBridge);
        }

        public void ShowInfoLayoutChildView()
        {
            SearchLogger.Log($"");
            // Shows the info area with no model, unlike ShowInfo, which passes the focused item.
            infoLayout?.Show();
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.PARTIAL, infoLayout, null);
            SearchLogger.Log($"Show InfoLayout manually");
        }

        /// <summary>
        /// Vertical visibility test for KPI with a 10-pixel tolerance: with a window height of
        /// 1080, Y = 900 and a list height of 200, 1100 exceeds 1090, so the result is false. Any
        /// exception is logged and the result stays false.
        /// </summary>
        public bool CheckRowFullyShow()
        {
            bool ret = false;
            try
            {
                View allBase = this as View;
                View listBase = list as View;
                if (allBase != null && listBase != null && listBase.Visibility)
                {
                    ret = allBase.ScreenPosition.Y >= -10f && (allBase.ScreenPosition.Y + listBase.SizeHeight <= Window.Instance.Size.Height + 10);
                }
            }
            catch (Exception err)
            {
                SearchLogger.E("[KPI] error message is: " + err.Message);
            }
            return ret;
        }

        /// <summary>
        /// Horizontal test for one item of group 0 with a 10-pixel tolerance: with a window width
        /// of 1920, X = 1850 and a width of 100, 1950 exceeds 1930, so the result is false. An item
        /// that is not loaded counts as not shown.
        /// </summary>
        private bool CheckItemFullyShow(int index)
        {
            View item = list.GetLoadedItemView(0, index);
            if (item == null)
            {
                return false;
            }
            bool ret = false;
            try
            {
                Position2D itempos = (Position2D)item.ScreenPosition;
                Size sz = item.Size;
                if (itempos != null && sz != null)
                {
                    ret = itempos.X >= -10 && (itempos.X + sz.Width <= Window.Instance.Size.Width + 10);
                }
            }
            catch (Exception err)
            {
                SearchLogger.E("[KPI] error message is: " + err.Message);
            }
            return ret;
        }

        /// <summary>
        /// Records each fully visible item that has a search_id, keyed by that id, so a repeated id
        /// overwrites the earlier entry. entity_pos is 1-based over the total, so the third of 8
        /// items gives "3/8".
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData, string group_title, string group_tag, string group_pos)
        {
            if (list == null)
                return;
            if (list.GetBridge() as DataBridge == null)
                return;
            int total = (list.GetBridge() as DataBridge).GetItemCount(0);
            // The bridge is fetched again on each lookup, but only the count taken before the loop
            // bounds it.
            for (int i = 0; i < total; i++)
            {
                if (CheckItemFullyShow(i))
                {
                    BaseModel bm = (list.GetBridge() as DataBridge).GetData(i) as BaseModel;
                    if (!string.IsNullOrEmpty(bm?.search_id))
                    {
                        Dictionary<KpiKey, string> dicT = new Dictionary<KpiKey, string>();
                        dicT[KpiKey.entity_id] = bm.search_id;
                        dicT[KpiKey.entity_pos] = (i + 1).ToString() + "/" + total.ToString();
                        dicT[KpiKey.group_title] = group_title;
                        dicT[KpiKey.group_tag] = group_tag;
                        dicT[KpiKey.group_pos] = group_pos;

                        contentData[bm.search_id] = dicT;
                    }
                }
            }
        }

        /// <summary>
        /// A second call returns at once. Only explicit disposal tears down the children; any other
        /// dispose type goes straight to the base class.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("-----start");
            if(type== Tizen.NUI.DisposeTypes.Explicit)
            {
                // The timers are stopped first, so no TTS or timeout tick can reach the list while
                // it is being disposed.
                TtsSendTimerDispose();
                PartialTimeoutTimerDispose();
                list.FocusGained -= List_FocusGained;
                list.Unparent();
                list.UnbindBridge();
                list.Dispose();
                infoLayout.Unparent();
                infoLayout.Dispose();
                foreach(ConversationtButton button in buttons)
                {
                    // Only the go-to-full-view button has handlers attached; it is recognised by
                    // its text.
                    if(button.Text== SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_GO_TO_FULL_VIEW)
                    {
                        button.KeyEvent -= GotoButton_KeyEvent;
                        button.Execute -= GotoButton_Execute;
                    }
                    button.Unparent();
                    button.Dispose();
                }

                // The remaining views are released from the innermost to the outermost, and the
                // root layout comes last.
                conversationLayout.Unparent();
                conversationLayout.Dispose();
                backgroundImage.Unparent();
                backgroundImage.Dispose();
                bglayout.Unparent();
                bglayout.Dispose();
                frameLayout.Unparent();
                frameLayout.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Disposes its own timer before it triggers exit, and returns false so the timer does not
        /// fire again.
        /// </summary>
        private bool PartialTimeoutTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log($"partialTimeoutTimer is timeout for {CommonDefine.PARTIAL_DEFAULT_TIMEOUT}ms, searchall going to exit.");

            if (partialTimeoutTimer != null)
            {
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);

            return false;
        }

        /// <summary>
        /// Creates the timer on first use; after that, setting Interval restarts the countdown from
        /// the full timeout.
        /// </summary>
        private void PartialTimeoutTimerRestart()
        {
            if (partialTimeoutTimer == null)
            {
                SearchLogger.Log($"create partialTimeoutTimer for {CommonDefine.PARTIAL_DEFAULT_TIMEOUT}ms");

                partialTimeoutTimer = new Timer(CommonDefine.PARTIAL_DEFAULT_TIMEOUT);
                partialTimeoutTimer.Tick += PartialTimeoutTimerTick;
                partialTimeoutTimer.Start();
            }
            else
            {
                SearchLogger.Log($"reset partialTimeoutTimer to {CommonDefine.PARTIAL_DEFAULT_TIMEOUT}ms");

                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }
        }

        /// <summary>
        /// Does nothing when no timer exists, so it can run more than once, for example during
        /// Dispose after the timer has fired.
        /// </summary>
        private void PartialTimeoutTimerDispose()
        {
            if (partialTimeoutTimer != null)
            {
                SearchLogger.Log("close partialTimeoutTimer before change to full view");

                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }
        }

        /// <summary>
        /// Does nothing when no timer exists; it is called both from the tick handler and from
        /// Dispose.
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
