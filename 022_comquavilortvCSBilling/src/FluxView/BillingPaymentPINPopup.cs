/*
 * Shows a bottom popup that asks for a six-digit payment PIN and reports the outcome to the caller
 * through PINPopupEvent. The constructor puts a dimmed full-screen root layout on a new window
 * layer. ShowPinPopup then builds the frame, message text and one-line PIN control, focuses the
 * PIN, hooks the button and PIN-input handlers, and speaks the prompt. A full PIN raises
 * CheckPINCode with the digits and leaves the popup open. The reset button, the cancel button and
 * the Back key each call HidePinPopup, which disposes the popup and its layer, before raising
 * their event.
 */
using System;
using System.Linq;

using Tizen.NUI.BaseComponents;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Wraps a PopupBackEventType for subscribers; this class never raises it.
    /// </summary>
    public class PopupBackEventArgs : EventArgs
    {
        public PopupBackEventType BackType;
        public PopupBackEventArgs(PopupBackEventType type)
        {
            BackType = type;
        }
    }
    public class BillingPaymentPINPopup : PopupBottom
    {
        /// <summary>
        /// Number of PIN digits. It sizes the Pin1Line, fills the spoken length hints, and is the
        /// index at which the input handler treats entry as complete.
        /// </summary>
        private static readonly uint PIN_CNT = 6;

        /// <summary>
        /// The layer consumes touch and hover, so views underneath the dimmed background don't
        /// react while the popup is up.
        /// </summary>
        private Layer layer = null;
        private RootLayout rootLayout = null;

        private Pin1Line pin = null;
        public event EventHandler<PINPopupEventArgs> PINPopupEvent = null;

        private BillingTextBox pinMessageText = null;
        /// <summary>
        /// Count of filled digits seen at the previous input event. Comparing it with the new count
        /// decides whether a digit was added or removed for speech. Callers can seed it through
        /// PreInputPINIndex.
        /// </summary>
        private int preInputPINIndex = 0;

        public int PreInputPINIndex
        {
            set => preInputPINIndex = value;
        }

        public Pin1Line PIN
        {
            get => pin;
        }
        public BillingTextBox PINMessageText
        {
            get => pinMessageText;
        }

        /// <summary>
        /// Only key handling and the dimmed full-screen root layout are set up here. The popup
        /// content is built later by ShowPinPopup, and the layer stays on the window until explicit
        /// disposal.
        /// </summary>
        public BillingPaymentPINPopup() : base("P_PopupBasicBottom_01")
        {
            BillingLogger.Info("");

            KeyEvent += OnKeyPressed;

            /// Create Layer
            layer = new Layer();
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);
            Window.Instance.AddLayer(layer);

            /// add RootLayout
            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.TopCenter;
        }

        /// <summary>
        /// Explicit disposal unhooks handlers, removes and disposes the message text and PIN
        /// control, then the root layout and layer, and finally calls the base. Nulling the fields
        /// keeps those steps from running twice.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info("");
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                KeyEvent -= OnKeyPressed;
                // ButtonEvent is only subscribed in ShowPinPopup; removing a handler that was
                // never added has no effect in C#.
                ButtonEvent -= PaymentPINPopup_ButtonClickEvent;
                if (pinMessageText != null)
                {
                    Remove(pinMessageText);
                    pinMessageText.Dispose();
                    pinMessageText = null;
                }

                if (pin != null)
                {
                    pin.PinInputEvent -= PaymentPINPopup_PinInputEvent;
                    Remove(pin);
                    pin.Dispose();
                    pin = null;
                }

                // The root layout leaves the layer before the layer leaves the window and is
                // disposed.
                if (layer != null)
                {
                    if (rootLayout != null)
                    {
                        layer.Remove(rootLayout);
                        rootLayout.Dispose();
                        rootLayout = null;
                    }
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            //You must call base.Dispose(type) just before exit.
            base.Dispose(type);
        }

        /// <summary>
        /// Must run after construction and before any input, because the Render methods create the
        /// pin and pinMessageText objects that the rest of this method and the handlers
        /// dereference.
        /// </summary>
        public void ShowPinPopup()
        {
            BillingLogger.Info("");

            RenderFrame();
            RenderMessageText();
            RenderPin();

            AddToCustom(pinMessageText);
            AddToCustom(pin);

            // Custom is the container filled by AddToCustom. Clearing its background and setting
            // the gap and top alignment puts the message above the PIN entry at a fixed distance.
            Layout customLayout = GetElement("Custom") as Layout;
            if (customLayout != null)
            {
                customLayout.ClearBackground();
                customLayout.LayoutParam.ItemGap = OSDDefines.PIN_POPUP_MESSAGE_PIN_GAP;
                customLayout.LayoutParam.Align = Aligns.TopCenter;
                customLayout.UpdateLayout();
            }

            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            // The popup itself is not focusable, so focus lands on the PIN entry. Down from there
            // moves to Button2, the Cancel button, since buttons are named from 1.
            Focusable = false;
            FocusManager.Instance.SetCurrentFocusView(pin);

            ButtonEvent += PaymentPINPopup_ButtonClickEvent;

            //Register PinInput Event
            if (pin != null)
            {
                pin.PinInputEvent += PaymentPINPopup_PinInputEvent;
            }

            //Register Next Focus View
            FocusController.SetNextFocusRule(pin, FocusDirection.Down, this.GetElement("Button2"));

            // The spoken prompt joins the title, the message and the length hint with {0} replaced
            // by 6.
            string ttsText = "";
            ttsText = TtsUtil.ConcatTtsText(ttsText, TitleText);
            ttsText = TtsUtil.ConcatTtsText(ttsText, pinMessageText.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("TV_SID_BIXBY_CLIENT_MIX_PIN_MUST_BE_DIGITS_IN_LENGTH").Replace("{0}", PIN_CNT.ToString()));

            TtsWrapper.Instance.Play(ttsText);

            // KPI logging records the shown message and sends the QR authenticate event.
            BillingKPILog.Instance.SetQRPopupMsg(pinMessageText.Text);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_QR_CODE_AUTHENTICATE);
        }

        /// <summary>
        /// Button element names are 1-based, so ButtonIndex 0 maps to Button1 (reset PIN) and 1 to
        /// Button2 (cancel). A click disposes the popup before notifying subscribers. A focus event
        /// only reads the button label aloud.
        /// </summary>
        private void PaymentPINPopup_ButtonClickEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            BillingLogger.Info($"Clicked Button's index: {e.ButtonIndex}");

            ButtonBasicText btn = GetElement($"Button{e.ButtonIndex + 1}") as ButtonBasicText;
            if (btn != null)
            {
                if (e.EventType == PopupBase.EventTypes.CLICK)
                {
                    HidePinPopup();
                    if (e.ButtonIndex == 0)
                    {
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_RESET_CODE);

                        PINPopupEvent?.Invoke(this, new PINPopupEventArgs(PINPopupEventType.NavigateToQRSetupPINPage, ""));
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CANCEL_RESET_CODE);
                        PINPopupEvent?.Invoke(this, new PINPopupEventArgs(PINPopupEventType.Hide, ""));
                    }
                }
                else if (e.EventType == PopupBase.EventTypes.FOCUS)
                {
                    TtsUtil.TtsForButtonText(btn.Text, btn.Disabled);
                }
            }
        }

        /// <summary>
        /// In the entered pins, -1 marks an empty position, so counting the other entries gives the
        /// number of digits typed. For example, going from 2 to 3 speaks a star and going from 3 to
        /// 2 speaks "deleted". Going from 1 to 0 speaks the deleted message that includes the digit
        /// count, and an unchanged count is silent.
        /// </summary>
        void PaymentPINPopup_PinInputEvent(object sender, int index)
        {
            BillingLogger.Info($"preInputPINIndex: {preInputPINIndex}, index:{index}");

            PinBase pinBase = sender as PinBase;
            if (pinBase != null)
            {
                int[] pins = pinBase.GetInputtedPins();
                if (pins != null)
                {
                    int pinCnt = pins.Count(item => item != -1);
                    BillingLogger.Info($"current valid number of Pin: {pinCnt}");

                    string ttsText = "";
                    if (preInputPINIndex < pinCnt)
                    {
                        ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_STAR"));

                        TtsWrapper.Instance.Play(ttsText);
                    }
                    else if (preInputPINIndex > pinCnt)
                    {
                        if (pinCnt == 0)
                        {
                            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_PRINCIPLE_MIX_CDJUN_PIN_ENTERED_DELETED_PIN_MUST_DIGITS_LENGTH").Replace("{0}", PIN_CNT.ToString()));
                        }
                        else
                        {
                            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("TV_SID_CMS_DELETED"));
                        }
                        TtsWrapper.Instance.Play(ttsText);
                    }
                    preInputPINIndex = pinCnt;

                    // When the reported index reaches PIN_CNT, every entry is appended in order,
                    // so {1,2,3,4,5,6} becomes "123456". The popup is not hidden here; the
                    // subscriber handles the checked code.
                    if (index == PIN_CNT)
                    {
                        string str = "";

                        for (int i = 0, pinsLength = pins.Length; i < pinsLength; i++)
                        {
                            str += pins[i].ToString();
                        }

                        PINPopupEvent?.Invoke(this, new PINPopupEventArgs(PINPopupEventType.CheckPINCode, str));
                    }
                }
            }
        }

        /// <summary>
        /// Removing from the root layout and then disposing also takes the layer off the window, so
        /// this instance cannot be shown again.
        /// </summary>
        public void HidePinPopup()
        {
            BillingLogger.Info("Hide PinPopup");
            rootLayout?.Remove(this);

            Dispose();
        }

        /// <summary>
        /// Only the Down state of XF86Back is handled: the popup hides, then raises Hide, and
        /// returns true to consume the key. Every other key returns false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info($"e.Key.State: {e.Key.State}, e.Key.KeyPressedName: {e.Key.KeyPressedName}");
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    HidePinPopup();
                    PINPopupEvent?.Invoke(this, new PINPopupEventArgs(PINPopupEventType.Hide, ""));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Button 0 is reset PIN and button 1 is cancel; these indices match the checks in the
        /// button click handler.
        /// </summary>
        private void RenderFrame()
        {
            BillingLogger.Info(" ");
            UnitSize = new UnitSize(OSDDefines.COMMON_BASIC_POPUP_W, OSDDefines.PAYMENT_PIN_POPUP_H);
            TitleText = CommonReosurce.GetTextResource("TV_SID_PAYMENT_PYEMNT_PIN");

            ButtonCount = 2;
            SetButtonText(0, CommonReosurce.GetTextResource("COM_SID_RESET_PAYMENT_PIN"));
            SetButtonText(1, CommonReosurce.GetTextResource("COM_SID_CANCEL"));

            ///No need to Render X and circle button because popup don't needed to handle these elements.
            ///Only we have to handle is custom component of popup.
        }

        /// <summary>
        /// Width fills the popup while height is fixed from OSDDefines; the text starts as the
        /// enter-your-PIN prompt.
        /// </summary>
        private void RenderMessageText()
        {
            BillingLogger.Info(" ");
            pinMessageText = new BillingTextBox("C_TextBoxMultiLine_01");
            pinMessageText.ThemeTextColorChip = "CC_Basic1100";
            pinMessageText.PointSize = Constant.T28;
            pinMessageText.HorizontalAlign = HorizontalAlignment.Center;
            pinMessageText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            pinMessageText.OverflowOption = 3;
            pinMessageText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            pinMessageText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            pinMessageText.UnitSizeHeight = OSDDefines.PIN_POPUP_MESSAGE_H;
            pinMessageText.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_ENTER_YOUR_PIN_CODE");
        }

        /// <summary>
        /// The entry gets PIN_CNT positions. Its built-in Message element is hidden because
        /// pinMessageText already shows the prompt above it.
        /// </summary>
        private void RenderPin()
        {
            BillingLogger.Info(" ");
            pin = new Pin1Line("C_PIN1Line_01", PIN_CNT);
            pin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            pin.UnitSizeHeight = OSDDefines.PIN_POPUP_PIN_H;
            pin.Focusable = true;

            TextBox messageText = pin.GetElement("Message") as TextBox;
            if (messageText != null)
            {
                messageText.Hide();
            }
            pin.UpdateLayout();
        }
    }
}
