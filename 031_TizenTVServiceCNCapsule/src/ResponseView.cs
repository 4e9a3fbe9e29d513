/*
 * Builds and runs the response panel of a voice capsule. The panel has a background layout holding
 * a row with a domain icon and multi-line response text, and below it a horizontal list of hint
 * buttons made from the recommend data in DataManager. The constructor builds the whole view tree
 * under ViewManager's responseBase. When hints exist, it logs them to KPI and fills the list.
 * ShowView fills in the text and icon, UpdateLayout reapplies orientation-dependent sizes and
 * restores hint focus, HideView and Show toggle the background, and Dispose tears the tree down. A
 * hint click sends the hint's text as a voice command after first calling the registered
 * StopSendEndTTS callback, either at once or, if the last message came under 2000 ms ago, through
 * a one-shot timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.CNCapsule
{
    internal class ResponseView
    {
        private Layout parentView;
        private Layout bgView;
        private Layout responseArea;
        private Layout responseView;
        private Layout textArea;
        private Layout hintArea;

        private ImageBox domainIcon;
        private TextBox responseText;

        /// <summary>
        /// One TextBox per hint in list order; stays null unless RenderHintItem ran with a
        /// non-empty list, so SetFocus, UpdateLayout and Dispose all check it for null first.
        /// </summary>
        private Component[] hintContent = null;
        internal delegate void StopSendEndTTS();
        /// <summary>
        /// Same components as hintContent, handed to the list bridge; entries are only ever
        /// appended.
        /// </summary>
        private List<Component> hintItemList = new List<Component>();

        private ListH flexContainer;
        /// <summary>
        /// Latest "list" array from the recommend data; UpdateLayout replaces it only when new data
        /// has a non-empty list, otherwise the previous array is kept.
        /// </summary>
        private JsonData hintList;

        /// <summary>
        /// Text of the focused hint at click time, shared by the immediate send path and the timer
        /// tick; an empty or null value means nothing is sent.
        /// </summary>
        private string clickHintText = "";

        private Timer hintClickTimer = null;

        //register function to send recognition and end event of TTS when clicking hint button
        public StopSendEndTTS StopSendEndTTSEvent;

        /// <summary>
        /// When false, FlexContainer_ItemClickEvent ignores clicks entirely, so no text is
        /// captured, logged or sent.
        /// </summary>
        public bool isHandleHintClick = true;

        public ResponseView()
        {
            Logger.Log("");

            // Refreshes the size constants before any of them is read below; the same refresh runs
            // again in UpdateViewAfterAngleChange.
            ResponseViewUnitSize.GetInstance().UpdataResponseViewUnitSize();

            //to avoid hint button being clicked continuously
            hintClickTimer = new Timer(1500);
            hintClickTimer.Tick += HintClickTimer_Tick;

            // The shared responseBase must already exist, since the background layout is added to
            // it straight away.
            parentView = ViewManager.Instance.responseBase;

            bgView = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "response_bgView",
                UnitSizeHeight = ResponseViewUnitSize.GetInstance().BGVIEW_HEIGHT,
                BackgroundImage = ResourceManager.RESPONSE_BG
            };

            // Stacks responseArea vertically and lets the background grow with its children, while
            // BGVIEW_HEIGHT and the top padding come from the orientation-dependent size
            // constants.
            bgView.LayoutParam.Rearrange = RearrangeRules.Vertical;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExtendToPadding;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            bgView.LayoutParam.Padding.Left = 9;
            bgView.LayoutParam.Padding.Top = ResponseViewUnitSize.GetInstance().BGVIEW_TOP_PADDING;
            bgView.LayoutParam.ItemGap = 0;
            parentView.Add(bgView);

            responseArea = new Layout(LayoutTypes.LinearLayout);//top
            responseArea.LayoutParam.ItemGap = 0;
            responseArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SameToSibling;
            responseArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExtendToPadding;

            bgView.Add(responseArea);

            responseView = new Layout(LayoutTypes.FlexLayout) { };

            responseView.LayoutParam.Align = Aligns.VerticalCenter;
            responseView.LayoutParam.ItemGap = 2;
            responseView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SameToSibling;
            responseView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExtendToPadding;

            responseArea.Add(responseView);

            domainIcon = new ImageBox
            {
                UnitSize = new UnitSize(4, 4),
            };

            responseView.Add(domainIcon);

            textArea = new Layout(LayoutTypes.LinearLayout);
            textArea.UnitSizeWidth = ResponseViewUnitSize.GetInstance().TEXT_AREA_MAX_WIDTH;
            textArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SameToSibling;
            textArea.LayoutParam.Align = Aligns.Center;

            responseView.Add(textArea);

            // OverflowOption is 3 in portrait and 2 otherwise; UpdateViewAfterAngleChange
            // reapplies the same choice when the orientation changes.
            responseText = new TextBox("C_TextBoxMultiLine_01")
            {
                Text = "",
                MultiLine = true,
                UnitSize = new UnitSize(ResponseViewUnitSize.GetInstance().TEXT_AREA_MAX_WIDTH, ResponseViewUnitSize.GetInstance().TEXT_AREA_MAX_HEIGHT),
                TextWeight = Constant.TextWeight.W400,
                ThemeTextColorChip = Constant.TextChip.T170,
                PointSize = Constant.T28,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                OverflowOption = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait ? 3 : 2
            };

            textArea.Add(responseText);

            hintArea = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "hintArea",
                UnitSizeHeight = 12,
            };

            hintArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            hintArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExtendToPadding;
            hintArea.LayoutParam.Align = Aligns.VerticalCenter;
            responseArea.Add(hintArea);

            // The text stays hidden until ShowView sets a response and shows it.
            responseText.Hide();

            JsonData hintData = null;

            try
            {
                hintData = DataManager.Instance.GetRecommend();

                // Hints are built only when the recommend data has a non-empty "list"; otherwise
                // flexContainer stays null and no key or click handlers are attached.
                if(hintData != null && hintData.ContainsKey("list") && hintData["list"].Count > 0)
                {
                    hintList = hintData["list"];

                    //send voice hint event to KPI log
                    string[] HintCode = { @"Hint1", @"Hint2", @"Hint3" };

                    JsonData jdata = new JsonData();
                    // The KPI hint event is sent only for exactly three hints, matching the three
                    // names in HintCode; with two or four hints nothing is logged, but the hints
                    // are still rendered.
                    if(hintList.Count == 3)
                    {
                        for(int i = 0; i < hintList.Count; i++)
                        {
                            jdata[HintCode[i]] = hintList[i].ToString();
                        }

                        KPILogger.Instance.SendVoiceHintEventAsync(DataManager.Instance.strKPISessionId, jdata);
                    }

                    // Width starts from hintArea's current unit width and then extends to the
                    // padding.
                    flexContainer = new ListH("P_ListH_01")
                    {
                        UnitSize = new UnitSize(hintArea.UnitSizeWidth, 10),
                        LayoutParam = { WidthResizePolicy = ResizePolicyTypes.ExtendToPadding }
                    };

                    flexContainer.BackgroundColor = Color.Transparent;

                    flexContainer.RowGap = 2;
                    flexContainer.BounceBackEnabled = false; //to avoid blank area in edge when clicking down key of remote control
                    hintArea.Add(flexContainer);

                    // In no-screen mode neither handler is attached, so hints can be neither
                    // clicked nor navigated with keys.
                    if(!TVStatusGetter.Instance.IsNoScreenMode())
                    {
                        flexContainer.KeyEvent += FlexContainer_KeyEvent;//register hardware key Up, Down event
                        flexContainer.ItemClickEvent += FlexContainer_ItemClickEvent;
                    }

                    RenderHintItem(hintList);

                    hintArea.UpdateLayout();
                }
            }
            catch(Exception e)
            {
                Logger.Log(e.ToString());
            }

            parentView.UpdateLayout();
        }

        //register function to send recognition and end event of TTS when clicking hint button
        public void RegisterStopEndTts(StopSendEndTTS _event)
        {
            StopSendEndTTSEvent = _event;
        }

        /// <summary>
        /// Creates one focusable single-line TextBox per entry, using the entry's ToString() as its
        /// text, collects them in hintItemList and hands that list to flexContainer through a
        /// CommonListBridge. It is called only from the constructor after flexContainer exists;
        /// empty data leaves hintContent null, and exceptions are logged and swallowed.
        /// </summary>
        private void RenderHintItem(JsonData jData)
        {
            try
            {
                if(jData.Count > 0)
                {
                    hintContent = new Component[jData.Count];

                    for(int i = 0; i < jData.Count; i++)
                    {
                        Logger.Log("");

                        hintContent[i] = new TextBox("C_TextBoxSingleLine_01")
                        {
                            MinimumUnitSize = new UnitSize(10, 6),
                            MaximumUnitSize = new UnitSize(40, 6),

                            Focusable = true,

                            TextWeight = Constant.TextWeight.W400,
                            PointSize = 24,
                            OverflowOption = 3,

                            UnitCornerRadius = 3.0f,
                            UnitPadding = new Extents(4, 4, 0, 0),

                            Text = jData[i].ToString(),
                            ThemeBackgroundColorPreset = Constant.BackgroundPreset.P270
                        };

                        hintItemList.Add(hintContent[i]);
                    }

                    Bridge list_bridge = new CommonListBridge(hintItemList);
                    flexContainer.SetBridge(list_bridge);

                }
            }
            catch(Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Reads clickHintText when the timer fires, not when it was started, so a later click
        /// before the tick changes which text is sent; returning false keeps the timer from
        /// repeating.
        /// </summary>
        private bool HintClickTimer_Tick(object source, Timer.TickEventArgs e)
        {
            if(clickHintText != null && clickHintText.Length > 0)
            {
                if(StopSendEndTTSEvent != null)//stop recognition and TTS when send hint text.
                {
                    StopSendEndTTSEvent();
                }

                AppLauncher.SendVoiceCommand(clickHintText);
            }

            return false; //This method is always called 1 time.
        }

        /// <summary>
        /// remote control hardware key events
        /// </summary>
        private bool FlexContainer_KeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled; key-up and other states fall through and return
            // false.
            if(e.Key.State == Key.StateType.Down)
            {
                Logger.Log($"KeyPressedName:{e.Key.KeyPressedName}");

                //to keep capsule alive
                BaseView view = ViewManager.Instance.curCapsuleView as BaseView;
                if(view != null)
                {
                    view.ResetTime();
                }

                // Up is passed on to the current capsule view and consumed. Down is consumed with
                // no action. Any other key returns false, so default handling applies.
                if(e.Key.KeyPressedName == "Up")
                {
                    ViewManager.Instance.curCapsuleView.HandleBtnFromResView(e.Key.KeyPressedName);

                    return true;
                }
                else if(e.Key.KeyPressedName == "Down")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the focused hint's text as a voice command, either at once or after the remaining
        /// part of a 2000 ms gap since the last message.
        /// </summary>
        private void FlexContainer_ItemClickEvent(object sender, ItemClickEventArgs e)
        {
            Logger.Log($"FlexContainer_ItemClickEvent {e.ItemIndex.ToString()}");

            if(isHandleHintClick)
            {
                // The text comes from the currently focused view rather than from e.ItemIndex; if
                // that view is not a TextBox, clickHintText keeps whatever value it had before.
                var textView = FocusManager.Instance.GetCurrentFocusView() as TextBox;

                if(textView != null)
                {
                    clickHintText = textView.Text;

                    KPILogger.Instance.SendSelectEventAsync(@"voice_hint_view", DataManager.Instance.strKPISessionId, textView.Text, 0, e.ItemIndex, null, null, null);
                }

                var lastTime = DataManager.Instance.lastMessageTime;
                var now = DateTime.Now;
                var timeSpan = now - lastTime;
                // TotalMilliseconds gives the fractional elapsed time, so the delay below is
                // computed to sub-millisecond precision before the cast truncates it.
                var timeSpanMs = timeSpan.TotalMilliseconds;

                Logger.Log($"lastMessageTime: {DataManager.Instance.lastMessageTime.ToString()}");
                Logger.Log($"timeSpanMs: {timeSpanMs.ToString()}");

                // A hint clicked less than 2000 ms after the last message is delayed until 2000 ms
                // have passed. For example, a message 500 ms ago gives a timer interval of 1500
                // ms. The timer tick stops speech and sends the command, as the immediate path does.
                if(timeSpanMs < 2000)
                {
                    hintClickTimer.Interval = (uint)(2000 - timeSpanMs);
                    hintClickTimer.Start();
                }
                else
                {
                    // Same steps as HintClickTimer_Tick, run at once because the 2000 ms gap has
                    // already passed.
                    if(clickHintText != null && clickHintText.Length > 0)
                    {
                        if(StopSendEndTTSEvent != null)//stop recognition and TTS when send hint text.
                        {
                            StopSendEndTTSEvent();
                        }

                        AppLauncher.SendVoiceCommand(clickHintText);
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the first hint; a non-null hintContent always has at least one element, because
        /// RenderHintItem allocates it only for a non-empty list.
        /// </summary>
        public void SetFocus()
        {
            if(hintContent != null)
            {
                Logger.Log("");
                FocusManager.Instance.SetCurrentFocusView(hintContent[0]);
            }
        }

        public void UpdateLayout()
        {
            Logger.Log("");

            bool hasFocus = false;
            // Counts the hints before the focused one; when none has focus, it ends equal to the
            // array length but hasFocus stays false.
            int focusIndex = 0;

            if(hintContent != null)
            {
                foreach(var element in hintContent)
                {
                    if(element.HasFocus())
                    {
                        hasFocus = true;
                        break;
                    }
                    focusIndex++;
                }
            }

            JsonData hintData = null;
            try
            {
                hintData = DataManager.Instance.GetRecommend();
                if(hintData != null && hintData.ContainsKey("list") && hintData["list"].Count > 0)
                {
                    hintList = hintData["list"];
                }

                if(hintList != null && hintList.Count > 0)
                {
                    // Focus is restored only if the old index still fits the new hint count; for
                    // example, focus on the third hint (index 2) with a new two-item list restores
                    // nothing. The hint views themselves are not rebuilt, so the restored view is
                    // the existing component at that position.
                    if(hasFocus && focusIndex < hintList.Count)
                    {
                        FocusManager.Instance.SetCurrentFocusView(hintContent[focusIndex]);
                    }
                }
            }
            catch(Exception e)
            {
                Logger.Log(e.ToString());
            }

            UpdateViewAfterAngleChange();

            parentView.UpdateLayout();
        }

        /// <summary>
        /// Refreshes the size constants first, then applies them. It updates child layouts before
        /// parent layouts so that bgView measures the new text size.
        /// </summary>
        private void UpdateViewAfterAngleChange()
        {
            ResponseViewUnitSize.GetInstance().UpdataResponseViewUnitSize();

            responseText.UnitSize = new UnitSize(ResponseViewUnitSize.GetInstance().TEXT_AREA_MAX_WIDTH, ResponseViewUnitSize.GetInstance().TEXT_AREA_MAX_HEIGHT);
            responseText.OverflowOption = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait ? 3 : 2;
            textArea.UnitSizeWidth = ResponseViewUnitSize.GetInstance().TEXT_AREA_MAX_WIDTH;

            bgView.UnitSizeHeight = ResponseViewUnitSize.GetInstance().BGVIEW_HEIGHT;
            bgView.LayoutParam.Padding.Top = ResponseViewUnitSize.GetInstance().BGVIEW_TOP_PADDING;

            responseText.UpdateLayout();

            textArea.UpdateLayout();

            bgView.UpdateLayout();
        }

        /// <summary>
        /// Sets the text and the domain icon from DataManager before showing, then relayouts the
        /// response row and the background.
        /// </summary>
        public void ShowView(string response)
        {
            Logger.Log("");

            responseText.Text = response;
            domainIcon.ResourceUrl = DataManager.Instance.strDomainIcon;

            responseText.Show();

            responseArea.UpdateLayout();
            bgView.UpdateLayout();
        }

        /// <summary>
        /// Changes only the text; it neither shows the text box nor triggers a relayout.
        /// </summary>
        public void SetResponseText(string response)
        {
            Logger.Log("");

            responseText.Text = response;
        }

        /// <summary>
        /// Hides the view, detaches it from its parent if it has one, and disposes it; a null
        /// argument is ignored.
        /// </summary>
        private void Remove(View view)
        {
            if(view != null)
            {
                view.Hide();

                view.GetParent()?.Remove(view);
                view.Dispose();
                view = null;
            }
        }

        /// <summary>
        /// Overload chosen for arguments whose compile-time type is Layout; it performs the same
        /// hide, detach and dispose steps.
        /// </summary>
        private void Remove(Layout layout)
        {
            if(layout != null)
            {
                layout.Hide();

                layout.GetParent()?.Remove(layout);
                layout.Dispose();
                layout = null;
            }
        }

        public void HideView()
        {
            // Stopping the timer keeps a delayed hint from being sent while the panel is hidden.
            hintClickTimer?.Stop();
            bgView?.Hide();
        }

        public void Show()
        {
            bgView?.Show();
        }

        /// <summary>
        /// Disposes the timer first, so no tick can fire during teardown. It then removes the inner
        /// views before the layouts that contain them, ending with bgView, and finally drops the
        /// TTS callback.
        /// </summary>
        public void Dispose()
        {
            Logger.Log("");

            //clear
            CommonFunctions.DisposeTimer(hintClickTimer, HintClickTimer_Tick);

            if(flexContainer != null)
            {
                flexContainer.KeyEvent -= FlexContainer_KeyEvent;
            }

            Remove(responseText);
            Remove(textArea);
            Remove(domainIcon);
            Remove(responseView);

            if(hintContent != null)
            {
                foreach(Component item in hintContent)
                {
                    Remove(item);
                }
            }

            // flexContainer is null when there were no hints, which Remove ignores.
            Remove(flexContainer);
            Remove(hintArea);
            Remove(responseArea);
            Remove(bgView);

            if(StopSendEndTTSEvent != null)
            {
                StopSendEndTTSEvent = null;
            }
        }
    }
}
