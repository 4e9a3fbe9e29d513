/*
 * Runs a bottom popup that waits while the user pays on another device, with Done, Retry and
 * Cancel buttons and a countdown of the time left. The constructor builds a dimmed full-screen
 * layer, creates the view model and registers the EventMediator handlers, but the visible content
 * is only built in ShowPopup. Button clicks and the Back key show a loading spinner and send a
 * request through the view model. Replies come back either as view-model status changes, which
 * update the description, or as EventMediator messages, which reset the UI, restore focus or are
 * raised again as this popup's public events. The loading spinner and the countdown timer share
 * state: showing the spinner pauses the timer, and stopping it starts the timer again from the
 * current remaining time.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using Timer = Tizen.NUI.Timer;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class PayWithQuavilorPayPopup : PopupBottom
    {
        /// <summary>
        /// Built from the view model's model, and sends one KPI log for each Done, Retry or Cancel
        /// click.
        /// </summary>
        private readonly QuavilorPayPopupKPIHandler KPIEventHandler;
        private BillingPayWithQuavilorPayPopupViewModel viewModel;

        //--------------layout------------------------------
        private Layout custom;
        /// <summary>
        /// A layer of its own, added to the window, that consumes touch and hover so input does not
        /// reach the views beneath the popup.
        /// </summary>
        private Layer layer;
        private RootLayout rootLayout;
        /// <summary>
        /// Holds the description and remaining-time texts; it must be laid out again whenever the
        /// description changes.
        /// </summary>
        private Layout textArea;

        //--------------content------------------------------
        private BillingImageBox icon;
        private BillingTextBox descriptionText;
        private BillingTextBox remainingTimeText;
        /// <summary>
        /// Replaced by a new instance on each StartTimer and disposed by StopTimer, so at most one
        /// instance ticks at a time.
        /// </summary>
        private Timer remainingTimer;
        /// <summary>
        /// Seconds left in the countdown, reduced by one on each tick.
        /// </summary>
        private int remainingTime;
        /// <summary>
        /// Non-null only while a request is pending; PlayLoading and StopLoading also use it as the
        /// flag for that state.
        /// </summary>
        private BillingLoading loading;

        /// <summary>
        /// These events are raised only from the EventMediator callbacks below; PurchaseDoneEvent
        /// and TimeoutEvent pass null as their args.
        /// </summary>
        public event EventHandler<EventArgs> PurchaseDoneEvent;
        public event EventHandler<QuavilorPayPopupCancelOrErrorEventArgs> CancelOrErrorEvent;
        public event EventHandler<EventArgs> TimeoutEvent;
        public event EventHandler<QuavilorPayPopupCancelOrErrorEventArgs> AccessTokenErrorEvent;

        /// <summary>
        /// Builds only the dimmed root layer, the view model and the message subscriptions; icon,
        /// texts and buttons are created later by ShowPopup.
        /// </summary>
        public PayWithQuavilorPayPopup(int CouponSeq, int GiftCardSeq, BillingPurchaseViewModel purchaseViewModel) :
            base("P_PopupBasicBottom_01")
        {
            KeyEvent += OnKeyPressed;
            ButtonEvent += OnClickedEvent;

            layer = new Layer();
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);

            Window.Instance.AddLayer(layer);

            //--------------Root layout------------------------------
            rootLayout = new RootLayout(layer);

            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.Center;

            viewModel = new BillingPayWithQuavilorPayPopupViewModel(CouponSeq, GiftCardSeq, purchaseViewModel);
            viewModel.PopupStatusChanged += ViewModel_PopupStatusChanged;

            KPIEventHandler = new QuavilorPayPopupKPIHandler(viewModel.Model);

            // These subscriptions are removed in Dispose, which unregisters the same handler
            // delegates.
            SetEventMediator();
        }

        /// <summary>
        /// Stops any loading first, which restarts the countdown and restores focus, then picks the
        /// description for the new status; statuses not listed here leave the text unchanged.
        /// </summary>
        private void ViewModel_PopupStatusChanged(object sender, QuavilorPayStatusChangedEventArgs e)
        {
            BillingLogger.Start();
            StopLoading();
            switch (e.statusType)
            {
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.QuavilorPayWaitingForConnecting:
                    SetDescriptionTextAndUpdateLayout(CommonReosurce.GetTextResource("TV_SID_PAYMENT_DONE_AFTER_COMPLETE_PAYEMNT_DEVICE"));
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.QuavilorPayFail:
                    // After a failure the Done button is disabled and focus moves to Retry.
                    DoneButtonDisable();
                    SetDescriptionTextAndUpdateLayout(CommonReosurce.GetTextResource("TV_SID_PAYMENT_FAILED_SELECT_RETRY_AGAIN"));
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.QuavilorPayFailAfterConnecting:
                    // The resource text holds a "{0}" placeholder that is replaced with the device
                    // type.
                    SetDescriptionTextAndUpdateLayout(CommonReosurce.GetTextResource("PJT_SID_PAYMENT_PAYEMNT_NOT_DONE_TV_DEVIVE").Replace("{0}", SystemInfoGetter.GetDeviceType()));
                    break;
            }
        }

        /// <summary>
        /// Moves focus to index 1 (Retry), so focus does not stay on the Done button it has just
        /// disabled.
        /// </summary>
        private void DoneButtonDisable()
        {
            BillingLogger.Info();
            DisableButton(0, true);
            FocusedButtonIndex = 1;
        }

        /// <summary>
        /// Re-enables Done and puts focus back on it at index 0.
        /// </summary>
        private void DoneButtonEnable()
        {
            BillingLogger.Info();
            DisableButton(0, false);
            FocusedButtonIndex = 0;
        }

        /// <summary>
        /// UnSetEventMediator runs before the Disposed check, so the message handlers are removed
        /// even on a repeated call; the views are only torn down for explicit disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();
            UnSetEventMediator();

            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyPressed;
                ButtonEvent -= OnClickedEvent;

                TimeoutEvent = null;
                PurchaseDoneEvent = null;
                CancelOrErrorEvent = null;

                if (viewModel != null)
                {
                    viewModel.Dispose();
                    viewModel = null;
                }

                //--------------content------------------------------
                if (descriptionText != null)
                {
                    // Each child is removed from its parent before it is disposed, and children
                    // are handled before their containers, so textArea is still alive when
                    // descriptionText leaves it.
                    textArea.Remove(descriptionText);
                    descriptionText.Dispose();
                    descriptionText = null;
                }

                if (remainingTimeText != null)
                {
                    Remove(remainingTimeText);
                    remainingTimeText.Dispose();
                    remainingTimeText = null;
                }

                if (textArea != null)
                {
                    custom.Remove(textArea);
                    textArea.Dispose();
                    textArea = null;
                }

                if (custom != null)
                {
                    Remove(custom);
                    custom.Dispose();
                    custom = null;
                }

                // Disposing the timer here stops UpdateTimer from firing on a popup that is being
                // torn down.
                StopTimer();
                remainingTime = 0;

                //--------------Loading------------------------------
                if (null != loading)
                {
                    loading.StopLoading();
                    loading = null;
                }

                //--------------Root layout------------------------------
                if (layer != null)
                {
                    if (rootLayout != null)
                    {
                        rootLayout.ThemeBackgroundColorChip = "CC_BG200";
                        layer.Remove(rootLayout);
                        rootLayout.Dispose();
                        rootLayout = null;
                    }

                    // Taking the layer off the window also removes the dim background and the
                    // input blocking.
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Does nothing while a spinner is already showing, so repeated clicks do not stack
        /// spinners; the timer is only paused and remainingTime is kept.
        /// </summary>
        private void PlayLoading()
        {
            BillingLogger.Start();
            if (null == loading)
            {
                StopTimerTemporary();

                loading = new BillingLoading("C_Loading_01");
                loading.PlayLoading();
            }
        }

        /// <summary>
        /// Does nothing when no spinner is showing, so in that case neither the timer nor the focus
        /// is touched.
        /// </summary>
        private void StopLoading(bool isSetFocus = true)
        {
            if (null != loading)
            {
                if (remainingTimeText != null)
                {
                    // remainingTimeText exists only after ShowPopup, so before that no countdown
                    // is started; afterwards StartTimer resumes from the saved value, e.g. a
                    // spinner started at 45 seconds resumes the count at 45.
                    StartTimer();
                }

                loading.StopLoading();
                loading = null;
                SetFocusCurrentButton();
            }
        }

        /// <summary>
        /// Assigns the current index back to itself so the popup's focus setter runs again with the
        /// same button.
        /// </summary>
        public void SetFocusCurrentButton()
        {
            BillingLogger.Start();
            FocusedButtonIndex = FocusedButtonIndex;
        }

        /// <summary>
        /// Each message name is bound to one handler, and each handler receives the payload as a
        /// plain object.
        /// </summary>
        private void SetEventMediator()
        {
            BillingLogger.Start();

            EventMediator.On("PURCHASE_DONE_QUAVILOR_PAY",
                OnInvokePurchaseDoneEventHandler);

            EventMediator.On("PAY_BY_QUAVILOR_PAY_CANCEL_OR_ERROR",
                OnInvokeCancelOrErrorEventHandler);

            EventMediator.On("RESET_QUAVILOR_PAY_POPUP_UI",
                OnResetUIEventHandler);

            EventMediator.On("QUAVILOR_PAY_TIME_OUT",
                OnInvokeTimeOutEventHandler);

            EventMediator.On("QUAVILOR_PAY_SET_FOCUS",
                OnSetFocusEventHandler);

            EventMediator.On("PAY_BY_QUAVILOR_PAY_ACCESS_TOKEN_ERROR",
                OnInvokeAccessTokenErrorEventHandler);
        }

        private void UnSetEventMediator()
        {
            BillingLogger.Start();
            EventMediator.Remove("PURCHASE_DONE_QUAVILOR_PAY",
                OnInvokePurchaseDoneEventHandler);

            EventMediator.Remove("PAY_BY_QUAVILOR_PAY_CANCEL_OR_ERROR",
                OnInvokeCancelOrErrorEventHandler);

            EventMediator.Remove("RESET_QUAVILOR_PAY_POPUP_UI",
                OnResetUIEventHandler);

            EventMediator.Remove("QUAVILOR_PAY_TIME_OUT",
               OnInvokeTimeOutEventHandler);

            EventMediator.Remove("QUAVILOR_PAY_SET_FOCUS",
                OnSetFocusEventHandler);

            EventMediator.Remove("PAY_BY_QUAVILOR_PAY_ACCESS_TOKEN_ERROR",
                OnInvokeAccessTokenErrorEventHandler);
        }

        /// <summary>
        /// InitTimeOfTimer runs before StopLoading so that the restarted countdown shows the full
        /// starting time; if no spinner is showing, the already running timer just goes on from the
        /// new value.
        /// </summary>
        private void OnResetUIEventHandler(object obj)
        {
            BillingLogger.Start();
            InitTimeOfTimer();

            StopLoading();

            // Re-enables Done, undoing DoneButtonDisable after a failure, and restores the initial
            // description.
            DoneButtonEnable();

            SetDescriptionTextAndUpdateLayout(CommonReosurce.GetTextResource("TV_SID_PAYMENT_DONE_AFTER_COMPLETE_PAYEMNT_DEVICE"));
        }

        private void OnInvokeTimeOutEventHandler(object obj)
        {
            BillingLogger.Start();
            TimeoutEvent?.Invoke(this, null);
        }

        private void OnInvokePurchaseDoneEventHandler(object obj)
        {
            BillingLogger.Start();
            PurchaseDoneEvent?.Invoke(this, null);
        }

        private void OnInvokeCancelOrErrorEventHandler(object obj)
        {
            BillingLogger.Start();
            // Payloads that are not QuavilorPayPopupCancelOrErrorEventArgs are dropped without
            // raising the event.
            QuavilorPayPopupCancelOrErrorEventArgs eventArgs = obj as QuavilorPayPopupCancelOrErrorEventArgs;

            if (eventArgs != null)
            {
                CancelOrErrorEvent?.Invoke(this, eventArgs);
            }
        }

        private void OnInvokeAccessTokenErrorEventHandler(object obj)
        {
            BillingLogger.Start();
            QuavilorPayPopupCancelOrErrorEventArgs eventArgs = obj as QuavilorPayPopupCancelOrErrorEventArgs;

            if (eventArgs != null)
            {
                AccessTokenErrorEvent?.Invoke(this, eventArgs);
            }
        }

        private void OnSetFocusEventHandler(object obj)
        {
            BillingLogger.Start();
            SetFocusCurrentButton();
        }

        /// <summary>
        /// The content must be created before CreateLayout, which adds the icon and texts to the
        /// layouts, and the layout must be in place before the popup is added to the root layout
        /// and raised.
        /// </summary>
        public void ShowPopup()
        {
            BillingLogger.Info();
            CreatePopupBase();

            CreateContentArea();
            CreateLayout();

            // add to ui
            AddToCustom(custom);

            GetElement("Custom").ClearBackground();
            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            // Overrides the Focusable = true set in CreatePopupBase once the popup is shown, and
            // starts focus on Done.
            Focusable = false;
            FocusedButtonIndex = 0;

            // The init request is sent first, and then the countdown starts from the view model's
            // starting time.
            viewModel.RequestPayAPIForInit();

            InitTimeOfTimer();
            StartTimer();

            // The spoken text joins title, message, description, remaining time and the Done
            // label, then adds an accessibility label.
            string ttsText = "";
            ttsText = TtsUtil.ConcatTtsText(ttsText, TitleText);
            ttsText = TtsUtil.ConcatTtsText(ttsText, MessageText);
            ttsText = TtsUtil.ConcatTtsText(ttsText, descriptionText.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, remainingTimeText.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_DONE"));
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN"));

            TtsWrapper.Instance.Play(ttsText, false);
        }

        /// <summary>
        /// The button order here (0 Done, 1 Retry, 2 Cancel) must match the indices handled in
        /// OnClickedEvent and DoneButtonDisable.
        /// </summary>
        private void CreatePopupBase()
        {
            BillingLogger.Start();

            // popup
            UnitSize = new UnitSize(OSDDefines.COMMON_BASIC_POPUP_W, OSDDefines.QUAVILOR_PAY_POPUP_H);
            Focusable = true;
            TitleText = CommonReosurce.GetTextResource("TV_SID_PAYMENT_PAY_WITH_QUAVILOR_PAY");
            ButtonCount = 3;
            SetButtonText(0, CommonReosurce.GetTextResource("COM_SID_DONE"));
            SetButtonText(1, CommonReosurce.GetTextResource("COM_SID_RETRY_KR_BLANK"));
            SetButtonText(2, CommonReosurce.GetTextResource("COM_SID_CANCEL"));
        }

        private void CreateContentArea()
        {
            BillingLogger.Start();
            //--------------image------------------------------
            CreateIcon();

            //--------------text------------------------------
            CreateText();
        }

        private void CreateIcon()
        {
            BillingLogger.Start();
            icon = new BillingImageBox();
            icon.UnitSize = new UnitSize(18, 18);
            icon.ImageUrl("billing_icon_device_mobile", "");
        }

        private void CreateText()
        {
            BillingLogger.Start();
            //--------------text------------------------------
            descriptionText = new BillingTextBox("C_TextBoxMultiLine_01");
            descriptionText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            descriptionText.ThemeTextColorPreset = "CP_Info190";
            descriptionText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            descriptionText.PointSize = Constant.T28;
            descriptionText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            descriptionText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            descriptionText.UnitSizeWidth = 81;
            descriptionText.OverflowOption = 3;
            descriptionText.Text = CommonReosurce.GetTextResource("TV_SID_PAYMENT_DONE_AFTER_COMPLETE_PAYEMNT_DEVICE");

            // Gets its text only when StartTimer first runs.
            remainingTimeText = new BillingTextBox("C_TextBoxSingleLine_01");
            remainingTimeText.PointSize = Constant.T24;
            remainingTimeText.ThemeTextColorPreset = "CP_Point1100";
            remainingTimeText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            remainingTimeText.UnitSize = new UnitSize(81, 5);
            remainingTimeText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            remainingTimeText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
        }

        /// <summary>
        /// Must only be called after CreateLayout, because it uses textArea.
        /// </summary>
        private void SetDescriptionTextAndUpdateLayout(string text)
        {
            BillingLogger.Start();
            descriptionText.Text = text;
            textArea.UpdateLayout();
        }

        /// <summary>
        /// Only sets the count; the displayed text changes on the next StartTimer or tick.
        /// </summary>
        private void InitTimeOfTimer()
        {
            BillingLogger.Start();
            remainingTime = viewModel.StartingTimeOfTimer;
        }

        private void StartTimer()
        {
            BillingLogger.Info();
            // Stopping first ensures that two timers never run at once.
            StopTimer();

            if (remainingTimeText != null)
            {
                // The text is set right away, so the current time shows before the first
                // one-second tick.
                remainingTimeText.Text = CommonReosurce.GetTextResource("TV_SID_PAYMENT_MIX_REMAINING_TIME_COLON").Replace("{0}", UIUtil.ExpireTimeToString(remainingTime));
            }

            remainingTimer = new Timer(1000);
            remainingTimer.Tick += UpdateTimer;
            remainingTimer.Start();
        }

        private void StopTimer()
        {
            BillingLogger.Info();
            if (remainingTimer != null)
            {
                remainingTimer.Stop();
                remainingTimer.Tick -= UpdateTimer;
                remainingTimer.Dispose();
                remainingTimer = null;
            }
        }

        /// <summary>
        /// Only stops ticking; the instance and its Tick handler stay until StartTimer or StopTimer
        /// replaces or disposes them.
        /// </summary>
        private void StopTimerTemporary()
        {
            BillingLogger.Start();
            remainingTimer?.Stop();
        }

        /// <summary>
        /// Decrements the count, then shows it; starting from 3, the ticks show 2, 1 and 0, and on
        /// the tick that reaches 0 a timeout check is requested.
        /// </summary>
        private bool UpdateTimer(object source, EventArgs e)
        {
            remainingTime--;
            if (remainingTimeText != null)
            {
                remainingTimeText.Text = CommonReosurce.GetTextResource("TV_SID_PAYMENT_MIX_REMAINING_TIME_COLON").Replace("{0}", UIUtil.ExpireTimeToString(remainingTime));
            }

            if (remainingTime == 0)
            {
                PlayLoading();
                viewModel.RequestCheckAsyncPaymentProcessForTimeOutProcessStep();
                // Returning false stops the timer; returning true keeps it ticking every second.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Detaches the popup from the root layout and then disposes it, which also removes the
        /// layer from the window.
        /// </summary>
        public void HidePopup()
        {
            BillingLogger.Info("Hide Popup");
            rootLayout.Remove(this);
            Dispose();
        }

        private bool OnKeyPressed(object source, KeyEventArgs e)
        {
            BillingLogger.Info(string.Format("OnKeyPressed: {0}", e.Key.KeyPressedName));

            // Only the key-down of Back is handled; it acts like Cancel but sends no KPI log, and
            // returning true consumes the key.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                PlayLoading();
                viewModel.RequestCancelAPI();
                return true;
            }

            // Other keys return false and stay unhandled here.
            return false;
        }

        private void OnClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            BillingLogger.Info(string.Format("OnClickedEvent, button index: {0}, event type: {1}", e.ButtonIndex, e.EventType.ToString()));

            // Button elements are named from 1, so index 0 maps to "Button1".
            ButtonBasicText btn = GetElement("Button" + (e.ButtonIndex + 1).ToString()) as ButtonBasicText;

            if (btn != null)
            {
                // Clicks on a disabled button are ignored; the spinner is shown before each
                // request and stays up until a status change or a reset message stops it.
                if (e.EventType == PopupBase.EventTypes.ButtonClicked && !btn.Disabled)
                {
                    PlayLoading();
                    if (e.ButtonIndex == 0) // Done button
                    {
                        viewModel.RequestCheckAsyncPaymentProcessForDoneProcessStep();
                        KPIEventHandler.SendClickDoneBtnKPILog();
                    }
                    else if (e.ButtonIndex == 1) // Retry button
                    {
                        viewModel.RequestCheckAsyncPaymentProcessForRetryProcessStep();
                        KPIEventHandler.SendClickRequestAgainBtnKPILog();
                    }
                    else if (e.ButtonIndex == 2) // Cancel button
                    {
                        viewModel.RequestCancelAPI();
                        KPIEventHandler.SendClickCancelBtnKPILog();
                    }
                    else
                    {
                        BillingLogger.Err("Button Index error");
                    }
                }
                else if (e.EventType == PopupBase.EventTypes.ButtonFocused)
                {
                    // On focus the button's text and its disabled state are passed to TTS.
                    TtsUtil.TtsForButtonText(btn.Text, btn.Disabled);
                }
            }
        }

        /// <summary>
        /// Places the icon above textArea in a vertical column; textArea, 81 by 24 units, holds the
        /// description next to the remaining time.
        /// </summary>
        private void CreateLayout()
        {
            custom = new Layout(LayoutTypes.Vertical);
            custom.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            custom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            custom.LayoutParam.ItemGap = 2;
            custom.LayoutParam.Align = Aligns.Center;

            textArea = new Layout(LayoutTypes.Horizontal);
            textArea.UnitSize = new UnitSize(81, 24);
            textArea.LayoutParam.ItemGap = 1;
            textArea.LayoutParam.Align = Aligns.Center;

            custom.Add(icon);
            custom.Add(textArea);
            textArea.Add(descriptionText);
            textArea.Add(remainingTimeText);

            // The inner layout is updated before the outer one, so the column is laid out with
            // textArea's content already in place.
            textArea.UpdateLayout();
            custom.UpdateLayout();
        }
    }
}
