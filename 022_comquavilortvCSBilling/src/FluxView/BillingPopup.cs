/*
 * Shows a billing message popup on its own dimmed window layer, with one or two buttons, and turns
 * key presses, button clicks, touches and a 30-second timer into either a PopupBackEvent for the
 * caller or a full billing exit. A ShowPopup overload fills the text, attaches the popup to the
 * layer's root layout and reads it aloud through TTS. The field feedbackCode decides the result: 0
 * or 9 makes button 1, Back on a one-button popup and the timer call BillingExit. HidePopup or
 * Dispose must run to take the layer off the window.
 */
using log = com.quavilor.tv.CSBilling.Core.BillingLogger;
using BillingKPILog = com.quavilor.tv.CSBilling.Core.BillingKPILog;
using static com.quavilor.tv.CSBilling.Core.Utils;
using CommonReosurce = com.quavilor.tv.CSBilling.Core.CommonReosurce;
using TtsUtil = com.quavilor.tv.CSBilling.Core.TtsUtil;
using TtsWrapper = com.quavilor.tv.CSBilling.Core.TtsWrapper;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingPopup : PopupBottom
    {
        /// <summary>
        /// Raised with XF86Back for Back key, touch release, or timeout, and with Button1Click or
        /// Button2Click for clicks, so the owner closes the popup.
        /// </summary>
        public event EventHandler<PopupBackEventArgs> PopupBackEvent;

        /// <summary>
        /// Kept so TtsPlay can tell whether the style shows a title.
        /// </summary>
        private string popupStyle = "";
        private readonly int basic_width = OSDDefines.COMMON_BASIC_POPUP_W;
        private readonly int basic_height = OSDDefines.COMMON_BASIC_POPUP_H;
        private readonly int small_width = OSDDefines.COMMON_SMALL_POPUP_W;
        private readonly int small_height = OSDDefines.COMMON_SMALL_POPUP_H;
        private readonly int small_min_height = OSDDefines.COMMON_SMALL_POPUP_MIN_H;
        private readonly int small_max_height = OSDDefines.COMMON_SMALL_POPUP_MAX_H;

        /// <summary>
        /// A dedicated layer that swallows touch and hover, so nothing beneath the popup reacts
        /// while it is shown.
        /// </summary>
        private Layer layer;
        private RootLayout rootLayout;
        private readonly BillingTimer autoHidePopupTimer = new BillingTimer();
        /// <summary>
        /// Values 0 and 9 route actions to BillingExit instead of PopupBackEvent; 1, the default
        /// and the value restored on dispose, matches neither.
        /// </summary>
        private int feedbackCode = 1;
        /// <summary>
        /// Set only by the ShowPopup overloads that start the auto-hide timer, so only those popups
        /// close on a tap.
        /// </summary>
        private bool hidePopupOnTouchEvent = false;

        private bool IsActionCodeSignIn => feedbackCode == 9;
        private bool IsActionCodeExitCode => feedbackCode == 0;
        public int BillingPopupButtonCount => ButtonCount;
        public int FeedbackCode
        {
            get => feedbackCode;
            set => feedbackCode = value;
        }

        public BillingPopup(string style = "P_PopupBasicBottom_01") : base(style)
        {
            popupStyle = style;
            log.Info("popupStyle: "+popupStyle);
            KeyEvent += OnKeyEvent;
            ButtonEvent += OnClickedEvent;

            layer = new Tizen.NUI.Layer();
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);
            // The layer is added to the window here, so every popup must be disposed explicitly or
            // the dim layer stays on screen.
            Tizen.NUI.Window.Instance.AddLayer(layer);

            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.MiddleCenter;

            rootLayout.TouchEvent += OnTouchEvent;
            rootLayout.WheelEvent += OnWheelEvent;

            // Only these three style names get a size; any other style keeps whatever size the
            // base class gives it.
            if (style == "P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(basic_width, basic_height);
            }
            else if (style == "P_PopupBasicBottom_02")
            {
                // The second basic style reuses the basic width but swaps in a taller height
                // before sizing.
                basic_height = OSDDefines.COMMON_POPUP_BOTTOM2_H;
                UnitSize = new UnitSize(basic_width, basic_height);
            }
            else if (style == "P_PopupSmallBottom_01")
            {
                UnitSize = new UnitSize(small_width, small_height);
                MinimumUnitSize = new UnitSize(small_width, small_min_height);
                MaximumUnitSize = new UnitSize(small_width, small_max_height);
            }
        }

        /// <summary>
        /// An explicit dispose unhooks every handler, stops the timer and removes the layer from
        /// the window. Any other dispose type only calls the base class.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            log.Info();

            // Guards against a second dispose, for example HidePopup followed by the owner
            // disposing again.
            if (this.Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                PopupBackEvent = null;
                popupStyle = "";
                KeyEvent -= OnKeyEvent;
                ButtonEvent -= OnClickedEvent;
                autoHidePopupTimer.Stop(AutoHidePopupTimer);
                feedbackCode = 1;

                if (layer != null)
                {
                    if (this.rootLayout != null)
                    {
                        this.rootLayout.TouchEvent -= OnTouchEvent;
                        this.rootLayout.WheelEvent -= OnWheelEvent;

                        // The root layout is detached and disposed before its layer, so the layer
                        // is never removed while it still holds it.
                        layer.Remove(this.rootLayout);
                        this.rootLayout.Dispose();
                        this.rootLayout = null;
                    }

                    Tizen.NUI.Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        private bool OnTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            // Only the first touch point is checked, so a tap is recognised by its first finger
            // lifting.
            var state = e.Touch.GetState(0);
            log.Info($"state : {state}, hidePopupOnTouchEvent: {hidePopupOnTouchEvent}");

            if (state == PointStateType.Up && hidePopupOnTouchEvent == true)
            {
                PopupBackEvent?.Invoke(this, new PopupBackEventArgs(PopupBackEventType.XF86Back));
            }
            // Returning false leaves the touch unconsumed by this handler; the layer itself still
            // blocks it from views below.
            return false;
        }

        private bool OnWheelEvent(object source, Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            log.Info();
            // Consumes every wheel event so scrolling cannot reach the content behind the dim
            // layer.
            return true;
        }

        private bool AutoHidePopupTimer(object source, EventArgs e)
        {
            log.Info();

            // With feedbackCode 0 or 9 a timeout leaves billing entirely; otherwise the owner is
            // told as if Back were pressed.
            if (IsActionCodeExitCode || IsActionCodeSignIn)
            {
                BillingExit();
            }
            else
            {
                PopupBackEvent?.Invoke(this, new PopupBackEventArgs(PopupBackEventType.XF86Back));
            }

            // Returning false stops the timer from firing again.
            return false;
        }

        /// <summary>
        /// Single-button popup without title: feedbackCode, the touch flag and the timer are left
        /// as they are. A later key press still starts a timer through OnKeyEvent's Reset.
        /// </summary>
        public void ShowPopup(string description, string btnText)
        {
            log.Info("description:" + description + ", btnText:" + btnText);
            BillingKPILog.Instance.SetStartTime(Time.GetTimeOfDay());

            ButtonCount = 1;
            SetButtonText(0, btnText);
            // The description is passed through ReverseOSD before display. Markup is enabled on
            // the Message element only when it is a TextBox.
            MessageText = ReverseOSD.ConvertBracketIfReverseOSD(description);

            var messageElement = GetElement("Message") as TextBox;
            if (messageElement != null)
            {
                messageElement.EnableMarkup = true;
            }

            // Attach, lay out, then raise, so the popup is drawn on top with its final size.
            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            // The popup itself does not take focus; focus goes to button 0.
            Focusable = false;
            FocusedButtonIndex = 0;

            TtsPlay(btnText);
        }

        public void ShowPopup(string title, string description, string btnText, int feedbackReturnMode, bool needAutoHideTimer)
        {
            log.Info($"title: {title}, description:{description}, btnText:{btnText}, feedbackReturnMode:{feedbackReturnMode}, needAutoHideTimer:{needAutoHideTimer}");
            BillingKPILog.Instance.SetStartTime(Time.GetTimeOfDay());

            // For example, passing 0 with needAutoHideTimer true makes an idle popup call
            // BillingExit after 30000 ms. Passing 2 makes it raise XF86Back instead.
            feedbackCode = feedbackReturnMode;
            TitleText = title;
            ButtonCount = 1;
            SetButtonText(0, btnText);
            MessageText = ReverseOSD.ConvertBracketIfReverseOSD(description);

            var messageElement = GetElement("Message") as TextBox;
            if (messageElement != null)
            {
                messageElement.EnableMarkup = true;
            }

            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            Focusable = false;
            FocusedButtonIndex = 0;
            if (needAutoHideTimer)
            {
                hidePopupOnTouchEvent = true;
                autoHidePopupTimer.Start(30000u, AutoHidePopupTimer);
            }

            TtsPlay(btnText);
        }

        /// <summary>
        /// The two-button popup always starts the 30-second timer and always closes on touch. TTS
        /// is spoken only when focusBtnIdx is 0 or 1.
        /// </summary>
        public void ShowPopup(string title, string description, string btn1Text, string btn2Text, int focusBtnIdx = 0, HorizontalAlignment horizontalAlign = HorizontalAlignment.Begin)
        {
            log.Info($"title: {title}, description:{description}, btn1Text:{btn1Text}, btn2Text:{btn2Text}, focusBtnIdx: {focusBtnIdx}");
            BillingKPILog.Instance.SetStartTime(Time.GetTimeOfDay());

            TitleText = title;
            ButtonCount = 2;
            SetButtonText(0, btn1Text);
            SetButtonText(1, btn2Text);

            MessageText = ReverseOSD.ConvertBracketIfReverseOSD(description);

            var messageElement = GetElement("Message") as TextBox;
            if (messageElement != null)
            {
                messageElement.EnableMarkup = true;
            }

            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            Focusable = false;
            FocusedButtonIndex = focusBtnIdx;
            autoHidePopupTimer.Start(30000u, AutoHidePopupTimer);
            hidePopupOnTouchEvent = true;

            if (focusBtnIdx == 0)
            {
                TtsPlay(btn1Text);
            }
            else if (focusBtnIdx == 1) 
            {
                TtsPlay(btn2Text);
            }
        }

        /// <summary>
        /// Stops the timer, detaches the popup and disposes it, which also removes its layer. The
        /// instance cannot be shown again.
        /// </summary>
        public void HidePopup()
        {
            log.Info("Hide Popup");
            autoHidePopupTimer.Stop(AutoHidePopupTimer);
            rootLayout.Remove(this);
            this.Dispose();
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                log.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);

                // Any key press restarts the 30-second countdown, creating a timer even for a
                // popup shown without one.
                autoHidePopupTimer.Reset(30000u, AutoHidePopupTimer);
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // Exit happens only on one-button popups; a two-button popup with code 0 or 9
                    // just raises the back event.
                    if (BillingPopupButtonCount == 1)
                    {
                        if (IsActionCodeExitCode || IsActionCodeSignIn)
                        {
                            BillingExit();
                        }
                    }
                    // Raised after BillingExit too, when BillingExit ran.
                    PopupBackEvent?.Invoke(this, new PopupBackEventArgs(PopupBackEventType.XF86Back));

                    return true;
                }
            }
            return false;
        }

        private void OnClickedEvent(object o, ButtonEventArgs e)
        {
            log.Info($"button index: {e.ButtonIndex}, event type: {e.EventType}, feedbackCode: {feedbackCode}");

            // Element names are 1-based, so index 0 maps to "Button1"; if no such button exists
            // the event is ignored.
            var btn = GetElement("Button" + (e.ButtonIndex + 1).ToString()) as ButtonBasicText;
            if (btn != null)
            {
                if (e.EventType == EventTypes.Click)
                {
                    if (e.ButtonIndex == 0)
                    {
                        if (IsActionCodeExitCode || IsActionCodeSignIn)
                        {
                            BillingExit();
                        }
                        else
                        {
                            PopupBackEvent?.Invoke(this, new PopupBackEventArgs(PopupBackEventType.Button1Click));
                        }
                    }
                    else
                    {
                        PopupBackEvent?.Invoke(this, new PopupBackEventArgs(PopupBackEventType.Button2Click));
                    }
                }
                else if (e.EventType == EventTypes.Focus)
                {
                    // Focusing a button reads its text and disabled state aloud.
                    TtsUtil.TtsForButtonText(btn.Text, btn.Disabled);
                }
            }
        }
        /// <summary>
        /// The popup is hidden and disposed before the process-wide exit, so its timer and layer
        /// are released first.
        /// </summary>
        private void BillingExit()
        {
            log.Start();
            HidePopup();
            BillingProcessManager.Instance.BillingExit();
        }

        /// <summary>
        /// Builds one utterance in the order title (basic style 01 only), message, the given button
        /// text, then a common accessibility string, and plays it.
        /// </summary>
        private void TtsPlay(string ttsBtnText)
        {
            log.Start();
            string tts = "";
            if (popupStyle == "P_PopupBasicBottom_01")
            {
                tts = TtsUtil.ConcatTtsText(tts, TitleText);
            }

            tts = TtsUtil.ConcatTtsText(tts, MessageText);
            tts = TtsUtil.ConcatTtsText(tts, ttsBtnText);
            tts = TtsUtil.ConcatTtsText(tts, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN"));
            TtsWrapper.Instance.Play(tts);
        }
    }
}
