/*
 * Shows a bottom popup over a dimmed full-screen layer and reports the user's choice through
 * PopupBackEvent. The popup has a title, a message, a scrollable markup body and two buttons.
 * ShowPopup builds the frame and body, adds the popup to a root layout on its own layer, starts a
 * 30-second auto-hide timer and speaks the text through TTS. Each key press restarts that timer.
 * Back or a timeout either raises XF86Back or, when the feedback code is 0 or 9, exits billing
 * directly, while a touch release always raises XF86Back. HidePopup and Dispose tear down the
 * content, timer, handlers, root layout and layer.
 */
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.Sso;
using static com.quavilor.tv.CSBilling.Core.BillingKPILog;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Tells PopupBackEvent subscribers which action ended the popup.
    /// </summary>
    public class SubscriptionListPopupBackEventArgs : EventArgs
    {
        public SubscriptionListPopupBackEventArgs(SubscriptionListPopupBackEventType type)
        {
            this.BackType = type;
        }

        public SubscriptionListPopupBackEventType BackType { get; set; }
    }

    public class SubscriptionListPopup : PopupBottom
    {
        /// <summary>
        /// Raised with XF86Back, GotoSubscriptions or Ok, and cleared on explicit dispose so no
        /// handler is called after teardown.
        /// </summary>
        public event EventHandler<SubscriptionListPopupBackEventArgs> PopupBackEvent;

        /// <summary>
        /// Calls AutoHidePopupTimer after 30 seconds without a key-down; ShowPopup starts it,
        /// OnKeyEvent resets it, and HidePopup and Dispose stop it.
        /// </summary>
        private readonly BillingTimer autoHidePopupTimer = new BillingTimer();

        private TextArea contentArea;

        /// <summary>
        /// Own layer that consumes touch and hover, so input does not pass to views under the
        /// popup.
        /// </summary>
        private Layer layer;
        /// <summary>
        /// Return modes 9 and 0 make back and timeout exit billing instead of raising
        /// PopupBackEvent; any other value, such as the default 1, raises XF86Back.
        /// </summary>
        private bool IsActionCodeSignIn => feedbackCode == 9;
        private bool IsActionCodeExitCode => feedbackCode == 0;
        private int feedbackCode = 1;
        /// <summary>
        /// Full-screen container on the layer with a dimmed background; the popup is added to it
        /// only in ShowPopup.
        /// </summary>
        private RootLayout rootLayout;


        /// <summary>
        /// Builds the layer and dim root layout up front but adds nothing to it, so ShowPopup must
        /// be called before anything of the popup is shown.
        /// </summary>
        public SubscriptionListPopup() : base("P_PopupBasicBottom_01")
        {
            BillingLogger.Info();


            KeyEvent += OnKeyEvent;
            ButtonEvent += OnClickedEvent;
            layer = new Layer();
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);
            Window.Instance.AddLayer(layer);


            rootLayout = new RootLayout(layer)
            {
                LayoutParam =
                {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                },
                ThemeBackgroundColorChip = "CC_Dim50",
            };
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.TouchEvent += OnTouchEvent;
            rootLayout.WheelEvent += OnWheelEvent;


        }



        /// <summary>
        /// Raises XF86Back on release of the first touch point, whatever the feedback code, and
        /// returns false so the touch is not marked consumed.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            var state = e.Touch.GetState(0);
            BillingLogger.Info($"state : {state}");
            if(state == PointStateType.Up)
            {
                PopupBackEvent?.Invoke(this, new SubscriptionListPopupBackEventArgs(SubscriptionListPopupBackEventType.XF86Back));
            }
            return false;
        }
        /// <summary>
        /// Returns true so every wheel event is marked consumed here.
        /// </summary>
        private bool OnWheelEvent(object source, View.WheelEventArgs e)
        {
            BillingLogger.Info();

            return true;
        }

        /// <summary>
        /// Only explicit disposal frees the children: handlers are removed before the root layout
        /// is removed and disposed, then the layer, and base.Dispose runs last in every case.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();

            if (Disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                // Clearing subscribers first means no event raised during or after teardown
                // reaches them.
                PopupBackEvent = null;
                // The Popup remove Contents
                if (contentArea != null)
                {
                    RemoveFromCustom(contentArea);
                    contentArea.Dispose();
                    contentArea = null;
                }

                autoHidePopupTimer.Stop(AutoHidePopupTimer);

                this.KeyEvent -= OnKeyEvent;
                ButtonEvent -= OnClickedEvent;
                if (layer != null)
                {
                    if (rootLayout != null)
                    {
                        rootLayout.ThemeBackgroundColorChip = "CC_BG200";
                        rootLayout.TouchEvent -= OnTouchEvent;
                        rootLayout.WheelEvent -= OnWheelEvent;
                        layer.Remove(rootLayout);
                        rootLayout.Dispose();
                        rootLayout = null;
                    }
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Sets a fixed size, the texts and two buttons; index 0 is the device-check button and
        /// index 1 is Cancel, which OnClickedEvent reports as Ok.
        /// </summary>
        private void RenderFrame(string title, string message)
        {
            // Title, Message
            UnitSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.COMMON_BASIC_POPUP_W, OSDDefines.NOT_DELETE_CARD_POPUP_H);
            Focusable = true;
            TitleText = title;
            MessageText = message;

            ButtonCount = 2;

            SetButtonText(0, CommonReosurce.GetTextResource("TV_SID_BILLING_CBMAR_CHECK_THIS_DEVICE"));
            SetButtonText(1, CommonReosurce.GetTextResource("COM_SID_CANCEL"));
        }

        /// <summary>
        /// Creates a new TextArea on each call; markup is enabled so tags in detailBody are
        /// rendered, its own scrolling is off, and OnKeyEvent scrolls it with Up and Down.
        /// </summary>
        private void RenderContentArea(string detailBody)
        {
            BillingLogger.Info(" ");
            //content
            contentArea = new TextArea("C_TextArea_02")
            {
                LayoutParam =
                {
                    WidthResizePolicy=ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent
                },
                Text = ReverseOSD.ConvertBracketIfReverseOSD(detailBody),
            };
            TextBox childTextElem = contentArea.GetTextElement();
            if (childTextElem != null)
            {
                childTextElem.EnableMarkup = true;
            }
            contentArea.Focusable = true;
            contentArea.ScrollType = TextArea.ScrollTypes.Never;
        }

        /// <summary>
        /// feedbackReturnMode is stored first because timeout and back read it later; the body is
        /// attached before the popup joins the root layout, which is then raised above other views.
        /// </summary>
        public void ShowPopup(string title, string message, string detailBody, int feedbackReturnMode)
        {
            BillingLogger.Info();
            feedbackCode = feedbackReturnMode;
            // Frame
            RenderFrame(title, message);
            RenderContentArea(detailBody);

            // Set Contents
            AddToCustom(contentArea);
            contentArea.UpdateLayout();
            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();
            this.Focusable = false;

            // Focus starts on the device-check button, and the 30000 ms timer starts only once the
            // popup is on screen.
            FocusedButtonIndex = 0;

            autoHidePopupTimer.Start(30000, AutoHidePopupTimer);

            // The spoken text joins title, message, body, the first button label and an
            // accessibility button string, starting from an empty string.
            string ttsText = "";

            ttsText = TtsUtil.ConcatTtsText(ttsText, TitleText);
            ttsText = TtsUtil.ConcatTtsText(ttsText, MessageText);
            ttsText = TtsUtil.ConcatTtsText(ttsText, detailBody);
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("TV_SID_BILLING_CBMAR_CHECK_THIS_DEVICE"));
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN"));

            TtsWrapper.Instance.Play(ttsText);
        }

        /// <summary>
        /// Stops the timer, detaches from the root layout and disposes, which also removes the
        /// layer; the instance cannot be shown again afterwards.
        /// </summary>
        public void HidePopup()
        {
            BillingLogger.Info("Hide Popup");
            autoHidePopupTimer.Stop(AutoHidePopupTimer);

            rootLayout.Remove(this);
            this.Dispose();
        }

        /// <summary>
        /// Makes the same exit-or-event choice as the back key, then returns false.
        /// </summary>
        private bool AutoHidePopupTimer(object source, EventArgs e)
        {
            BillingLogger.Info();


            if (IsActionCodeExitCode || IsActionCodeSignIn)
                BillingExit();
            else
                PopupBackEvent?.Invoke(this, new SubscriptionListPopupBackEventArgs(SubscriptionListPopupBackEventType.XF86Back));

            return false;
        }

        /// <summary>
        /// Acts on key-down only; any key restarts the 30-second timer, and back, Up and Down
        /// return true while other keys return false and are left unhandled here.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                BillingLogger.Info(string.Format("OnKeyEvent, key name: {0}", e.Key.KeyPressedName));

                autoHidePopupTimer.Reset(30000, AutoHidePopupTimer);

                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    if (IsActionCodeExitCode || IsActionCodeSignIn)
                        BillingExit();
                    else
                        PopupBackEvent?.Invoke(this, new SubscriptionListPopupBackEventArgs(SubscriptionListPopupBackEventType.XF86Back));
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("Down"))
                {
                    contentArea?.ScrollText("Down");
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("Up"))
                {
                    contentArea?.ScrollText("Up");
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Element names are one-based, so button index 1 looks up "Button2"; a click on index 0
        /// logs a KPI event and raises GotoSubscriptions, and any other index raises Ok.
        /// </summary>
        private void OnClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            BillingLogger.Info(string.Format("OnClickedEvent, button index: {0}, event type: {1}", e.ButtonIndex, e.EventType.ToString()));

            ButtonBasicText buttonElement = GetElement("Button" + (e.ButtonIndex + 1).ToString()) as ButtonBasicText;
            // When no matching button element is found, the event is ignored.
            if (buttonElement != null)
            {
                if (e.EventType == EventTypes.Clicked)
                {
                    if (e.ButtonIndex == 0)
                    {
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.SubscriptionListGoToSubscriptions);
                        PopupBackEvent?.Invoke(this, new SubscriptionListPopupBackEventArgs(SubscriptionListPopupBackEventType.GotoSubscriptions));
                    }
                    else
                    {
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.SubscriptionListOK);
                        PopupBackEvent?.Invoke(this, new SubscriptionListPopupBackEventArgs(SubscriptionListPopupBackEventType.Ok));
                    }
                    return;
                }

                // A focused button only speaks its text and disabled state; no event is raised.
                if (e.EventType == EventTypes.Focused)
                {
                    TtsUtil.TtsForButtonText(buttonElement.Text, buttonElement.Disabled);
                }
            }
        }

        /// <summary>
        /// HidePopup disposes the popup, which clears PopupBackEvent, so subscribers get no event
        /// on this path before the process manager exits.
        /// </summary>
        private void BillingExit()
        {
            BillingLogger.Start();
            HidePopup();
            BillingProcessManager.Instance.BillingExit();
        }

    }

}
