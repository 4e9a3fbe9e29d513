/*
 * Shows voice-command hints as a horizontal list inside a root layout, with each hint supplied as
 * a string by a DataBridge. Focusing a hint speaks a "try saying" prompt followed by the hint.
 * Clicking one sends the text to the voice application and raises the voice interaction app-state
 * flag for 5000 ms through a static timer. SetBridge must run before the focus, click and
 * focus-event paths, which read bridge without a null check. An enlarge event resets the bridge
 * data. Explicit disposal detaches the handlers, stops a pending timer and disposes the child
 * views.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using TextResources = SearchTextResources.TextResources;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    class VoiceHintList: Component
    {
        /// <summary>
        /// LIST_H copies this value, so the list fills the full layout height.
        /// </summary>
        public static readonly int LAYOUT_H = CommonDefine.NSCROLLVIEW_ITEM_VOICE_H;
        private static readonly int LAYOUT_TOP_PADDING = 0;

        Layout rootLayout;
        NList list;
        DataBridge bridge;
        static readonly int LIST_H = LAYOUT_H;
        static readonly int LIST_TITLE_GAP = 2;
        static readonly int LIST_ITEM_GAP = 2;
        static readonly ushort LIST_TOP_PADDING = 13;
        static readonly ushort LIST_LEFT_PADDING = 11;
        static readonly ushort LIST_RIGHT_PADDING = 11;
        /// <summary>
        /// Static, so one pending wait timer is tracked across all instances; it is null before any
        /// click and after the tick or an explicit disposal clears it.
        /// </summary>
        static Timer voiceCmdWaitTimer = null;

        public VoiceHintList() : base()
        {
            SearchLogger.Log("---start---");
            
            rootLayout = new Layout(LayoutTypes.LAYOUT_H)
            {
                UnitSizeHeight = LAYOUT_H,
            };
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
            rootLayout.LayoutParam.Align = Aligns.BOTTOM_LEFT;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Padding.Left = 0;
            rootLayout.LayoutParam.Padding.Top = LAYOUT_TOP_PADDING;
            this.Add(rootLayout);

            list = new NList("P_NListH_01", null)
            {
                Name = "VoiceHintList",
                UnitSizeHeight = LIST_H,
                ColumnUnitGap = LIST_ITEM_GAP,
                TitleUnitGap = LIST_TITLE_GAP,
                UnitPadding = new Extents(LIST_RIGHT_PADDING,LIST_LEFT_PADDING,LIST_TOP_PADDING,0),
                ItemFocusScaleValue = 1.1f,
                CellVerticalAlignment = VerticalAlignmentType.Top,
                CellHorizontalAlignment = HorizontalAlignmentType.Left
            };
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
            list.ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 8, 0)
            };
            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;

            rootLayout.Add(list);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_ENLARGE, OnHintEnlargeChange);

            SearchLogger.Log("---end---");
        }

        public void SetBridge(DataBridge bridge)
        {
            this.bridge = bridge;
            // PushBackEnabled is set before the list binds to the bridge; the stored bridge serves
            // the item lookups in the click, focus and focus-move code.
            this.bridge.ListInfo.PushBackEnabled = true;
            list.SetBridge(bridge);
        }

        public void SetFocusToFirstItem(){
            SearchLogger.Log("-----start");
            list.SetFocusTo(0, 0);
            SearchLogger.Log("-----end");
        }

        public void SetFocusToLastItem(){
            SearchLogger.Log("-----start");
            // The count guard skips an empty list, where the last index would be -1.
            if (bridge.GetItemCount(0) > 0){
                list.SetFocusTo(0, bridge.GetItemCount(0) - 1);
            }
            SearchLogger.Log("-----end");
        }

        public void SetFocusToList()
        {
            // While a popup exists and the entry point is "ug", focus is not moved to the list.
            if(PopupManager.Instance.isPopupCreated && StateMachine.EnterPointState.enterPoint == "ug")
            {
                SearchLogger.Log("popup show, do not setfoucs");
                return;
            }
            SearchLogger.Log("-----start");
            FocusManager.Instance.SetCurrentFocusView(list);
            SearchLogger.Log("-----end");
        }

        bool isFirstIn=true;
        public string firstInLandingPageTtsPrefix = "";
        private void List_ListEvent(object sender, NList.ListEventArgs e)
        {
            ThumbInfoToastView.Instance.HideInfo();
            SearchLogger.Log("EventType = " + e.EventType.ToString());
            SearchLogger.Log("e.data[0] : " + ((object[])e.data)[0]);
            SearchLogger.Log("e.data[1] : " + ((object[])e.data)[1]);
            SearchLogger.Log("e.param[0] : " + e.param[0]);
            SearchLogger.Log("e.param[1] : " + e.param[1]);
            SearchLogger.Log("e.param[2] : " + e.param[2]);
            SearchLogger.Log("e.param[3] : " + e.param[3]);
            try
            {
                // Selection toggles focusability: the list can take focus after ItemSelected and
                // loses it on ItemUnSelected; other event types leave it unchanged.
                if (e.EventType == NList.ListEventType.ItemSelected)
                {
                    isFirstIn = true;
                    list.Focusable = true;
                }
                else if (e.EventType == NList.ListEventType.ItemUnSelected)
                {
                    list.Focusable = false;
                }

                if (e.EventType == NList.ListEventType.ItemFocused)
                {
                    string ttsStr = "";
                    // The landing-page flag is shared state cleared on the first focus, so only
                    // that first string carries the prefix: with prefix P, prompt T and hint H it
                    // is "P,T,H", and later "T,H".
                    if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                    {
                        StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                        ttsStr += firstInLandingPageTtsPrefix + ",";
                    }
                    ttsStr += TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
                    ttsStr += "," + (bridge.GetData(e.param[3]) as string);
                    SearchLogger.Log("tts:" + ttsStr);
                    FunctionProvider.Instance.VoiceGuide(ttsStr, false);
                }

            }
            catch (Exception ee)
            {
                // Failures while building or speaking the guide are logged with the stack trace
                // and not rethrown.
                SearchLogger.E("Exception : " + ee.StackTrace);
            }
        }

        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            // The app state flag stays set until the timer below clears it, 5000 ms after the
            // click, or until the pending timer is stopped on explicit disposal.
            VoiceInteractionMgr.Instance.SetAppStateFlag(true);
            SearchLogger.Log("focused item index = " + e.ItemIndex);
            // SendVoiceCommand logs and swallows launch errors, so the timer below starts even
            // when the launch fails.
            var text = this.bridge.GetData(e.ItemIndex) as string;
            SearchLogger.Log("voice search : "+text);
            SendVoiceCommand(text);
            voiceCmdWaitTimer = new Timer(5000);
            voiceCmdWaitTimer.Tick += (object source, Timer.TickEventArgs ev) => {
                VoiceInteractionMgr.Instance.SetAppStateFlag(false);
                if (voiceCmdWaitTimer != null)
                {
                    voiceCmdWaitTimer.Stop();
                    voiceCmdWaitTimer.Dispose();
                    voiceCmdWaitTimer = null;
                }
                // Returning false stops the NUI timer from ticking again, making it one-shot.
                return false;
            };
            voiceCmdWaitTimer.Start();
        }

        void OnHintEnlargeChange(object para)
        {
            SearchLogger.Log("enlarge => " + para?.ToString());
            // The null-conditional lets this event arrive before SetBridge without throwing.
            bridge?.NotifyDataReset();
        }
        
        public DataBridge GetBridge()
        {
            return bridge;
        }

        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            // Width flows down to the root layout and the resulting height flows back up, so this
            // component takes the height its content lays out to.
            rootLayout.UnitSizeWidth = this.UnitSizeWidth;
            rootLayout.UpdateLayout();
            this.UnitSizeHeight = rootLayout.UnitSizeHeight;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The Disposed guard makes a second Dispose a no-op, so the subscription is not
            // removed twice.
            if (Disposed) {
                return;
            }
            SearchLogger.Log("-----start");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_ENLARGE, OnHintEnlargeChange);
            // Only explicit disposal sends the KPI record, clears a pending flag and timer, and
            // tears down the child views; other dispose types just remove the enlarge subscription
            // before the base call.
            if (type == DisposeTypes.Explicit)
            {
                KpiLogger.Instance.SendKpiEV007("remove",
                    RecentKeywordCollection.Instance.GetKeywordsCount()+1, "on", "na");
                if (voiceCmdWaitTimer != null)
                {
                    VoiceInteractionMgr.Instance.SetAppStateFlag(false);
                    voiceCmdWaitTimer.Stop();
                    voiceCmdWaitTimer.Dispose();
                    voiceCmdWaitTimer = null;
                }
                list.ItemClickEvent -= List_ItemClickEvent;
                list.ListEvent -= List_ListEvent;

                list.Unparent();
                list.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Launches the voice app in Single launch mode, passing the hint text under the
        /// "cmd_from_mybixby" extra key.
        /// </summary>
        private static void SendVoiceCommand(string commandText){
            SearchLogger.Log("Send Voice Command : " + commandText);
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.voice-app";
                appControl.ExtraData?.Add("cmd_from_mybixby", commandText);
                appControl.LaunchMode = AppControlLaunchMode.Single;
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("SendVoiceCommand error : " + e.ToString());
            }
        }
    }
}
