/*
 * Drives the Korean card-registration step where the user enters a mobile phone number and asks
 * for a registration SMS. RenderMainLayout builds the controls from an AddCardKoreaRender and
 * wires their events; digits arrive either from the on-screen number pad or from remote key
 * presses in OnKeyEvent, and every text change enables or disables the send button. Pressing send
 * stores the number in PaymentManager and calls the view model. The view model's reply comes back
 * through an EventMediator event keyed by viewID, which either navigates to the auth view or shows
 * an error popup. The isReplaceCard flag, read from navigation parameters, changes the field label
 * and which KPI events are logged.
 */
using System;
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using static com.quavilor.tv.CSBilling.Core.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Phone-number entry screen for Korean card registration; lifetime runs from _RenderView to
    /// _DestroyView, with Show/Hide/Pause in between.
    /// </summary>
    internal class AddCardKoreaView : FluxBaseView
    {
        /// <summary>
        /// Performs the phone-number registration request and holds its result fields (Status,
        /// AuthCode, BgwTid, popup texts); it is disposed and nulled in _DestroyView.
        /// </summary>
        private BillingAddCardKoreaViewModel viewModel;
        /// <summary>
        /// Page-level analytics helper built once per view with fixed page identifiers; used for
        /// the page view and for the send and change-method button events.
        /// </summary>
        private readonly BillingGASupportPage supportGA;
        // Render layout
        private AddCardKoreaRender render;
        // ========== Main Contents ==========
        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingTextBox subtitle2;
        private BillingInputFieldStack phoneNumberInputfield;
        private BillingTextBox noticeText;
        private BillingButtonText sendButton;
        private BillingLayout bottomLineLayout;
        private BillingButtonIcon changePaymentMethodButton;
        private BillingButtonIcon paymentInfoButton;
        private BillingButtonIcon termButton;
        /// <summary>
        /// True when this screen replaces an already registered card; it is set from
        /// navigateInfo.Parameter1 in _RenderView and must be set before RenderMainLayout, which
        /// reads it to pick the field label.
        /// </summary>
        private bool isReplaceCard = false;

        public AddCardKoreaView()
        {
            // viewID comes from the base view and is what makes the mediator event name unique to
            // this instance.
            BillingLogger.Info("ID: " + viewID);
            viewModel = new BillingAddCardKoreaViewModel(viewID);
            supportGA = new BillingGASupportPage("KORCARDREGISTER_Billing", "KORCARDREGISTER_Billing", "KORCARDREGISTER", "KORCARDREG");
            // Subscribes to the reply event at construction, before any request can be sent, so
            // the first response is not missed.
            SetEventMediator();
        }

        private void SetEventMediator()
        {
            // Combining the event name with viewID means only the reply to this view's own request
            // reaches OnRequestRegisterPhoneNumReady.
            EventMediator.On(BillingEvent.GetUniqueEventName("REGISTER_PHONE_NUM_READY", viewID), OnRequestRegisterPhoneNumReady);
        }

        private void UnSetEventMediator()
        {
            // Must use the same name and handler as SetEventMediator, or the subscription stays
            // alive after the view is destroyed.
            EventMediator.Remove(BillingEvent.GetUniqueEventName("REGISTER_PHONE_NUM_READY", viewID), OnRequestRegisterPhoneNumReady);
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // A missing navigateInfo or Parameter1 yields false; a non-null Parameter1 is cast to
            // bool, so callers must pass a boolean there.
            isReplaceCard = navigateInfo?.Parameter1 != null && (bool)navigateInfo?.Parameter1;
            // Must run first: SetFocusRule and SendButtonDisable use controls that are assigned
            // only inside RenderMainLayout.
            RenderMainLayout();

            SetFocusRule();
            // The field starts empty, so the send button starts disabled; this also sets the
            // downward focus rule from the field according to which bottom buttons
            // RenderMainLayout left visible.
            SendButtonDisable();

            // Makes ShowView put initial focus on the phone number field.
            lastFocusObj = phoneNumberInputfield;
            renderComplete = true;
            supportGA.TrackPageView();
        }

        private void SetFocusRule()
        {
            // focus rule set: current view -> previous view
            if (Router.Instance.IsManagementViewInStack() || BillingReturnDataManager.Instance.IsDeepLink)
            {
                FocusController.SetNextFocusRule(phoneNumberInputfield, View.FocusDirection.Down, sendButton);
            }
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // Unset event mediator
            UnSetEventMediator();
            viewModel.Dispose();
            viewModel = null;
            isReplaceCard = false;
            // Detaches control event handlers and disposes the render tree.
            DestroyMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            // Recomputes tooltip arrow positions before the layout is shown.
            UpdateView();
            ShowMainLayout();

            FocusManager.Instance.ClearFocus();
            // Focus is restored only when something was remembered; before that, the TTS intro
            // built from the title and subtitles is queued so it is spoken on entry.
            if (lastFocusObj != null)
            {
                var firstText = TtsPrepareFirstEnterText();
                TtsSetFirstEnterText(firstText);
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            // While the number pad IME is open, pausing only closes the IME and clears focus,
            // keeping the field as the remembered focus; the base pause runs only when no IME is
            // showing.
            if (phoneNumberInputfield.IsImeShow)
            {
                phoneNumberInputfield.DestroyImeView();
                lastFocusObj = phoneNumberInputfield;
                FocusManager.Instance.ClearFocus();
            }
            else
            {
                base.PauseView();
            }
        }

        /// <summary>
        /// Runs when input finishes, either from the field's own event or from
        /// OnNumberPadStatusChanged, which passes null for both arguments; neither argument is read
        /// here.
        /// </summary>
        private void PhoneNumberInputfield_OnInputDoneEvent(object sender, OnInputFinishEventArgs e)
        {
            BillingLogger.Start();

            // null check
            if (null == sendButton || null == phoneNumberInputfield)
            {
                BillingLogger.Err("sendButton or phoneNumberInputfield is null");
                return;
            }

            // KPI send
            BillingKPILog.Instance.SetFieldPopulated(!string.IsNullOrEmpty(phoneNumberInputfield.Text));
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.FIELD_INPUT_DONE);

            // Non-empty text enables send and moves focus to it; empty text keeps send disabled
            // and returns focus to the field.
            if ("" != phoneNumberInputfield.Text)
            {
                SendButtonEnable();
                FocusManager.Instance.SetCurrentFocusView(sendButton);
            }
            else
            {
                SendButtonDisable();
                FocusManager.Instance.SetCurrentFocusView(phoneNumberInputfield);
            }
        }

        private void PhoneNumberInputfield_OnIMEShowEvent(object sender, OnInputFinishEventArgs e)
        {
            BillingLogger.Start();

            // set num pad vconf listener
            SetNumberPadVconfListener();

            // The KPI event depends on the flow: management stack with replace, management stack
            // without replace, or the plain add-card flow.
            if (Router.Instance.IsManagementViewInStack())
            {
                if (isReplaceCard)
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.MGMT_ADDCARD_KR_REPLACE_IME_SHOW);
                }
                else
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.MGMT_ADDCARD_KR_PHONENUM_IME_SHOW);
                }
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ADDCARD_KR_IME_SHOW);
            }
        }

        private void SendButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            supportGA.TrackEvent("AGREE_SEND");
            // Remembers the send button so focus comes back to it when this view is shown again.
            lastFocusObj = sendButton;
            // The entered number is stored globally before the request is made.
            PaymentManager.Instance.UserInfo.PhoneNum = phoneNumberInputfield.Text;
            // The loading indicator is stopped in OnRequestRegisterPhoneNumReady when the reply
            // event arrives.
            PlayLoading();

            // The result does not come back from this call; it arrives later through the
            // REGISTER_PHONE_NUM_READY mediator event.
            viewModel.RequestRegisterPhoneNum();

            if (Router.Instance.IsManagementViewInStack())
            {
                if (isReplaceCard)
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.MGMT_ADDCARD_KR_REPLACE_AGREENSEND);
                }
                else
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.MGMT_ADDCARD_KR_PHONENUM_AGREENSEND);
                }
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ADDCARD_KR_AGREENSEND);
            }
        }

        /// <summary>
        /// Handles the view model's reply: stops loading, then either goes on to the auth view or
        /// shows the server's error popup.
        /// </summary>
        private void OnRequestRegisterPhoneNumReady(object obj)
        {
            BillingLogger.Start();
            StopLoading(false);
            // Only this exact status string counts as success; any other value, including null,
            // takes the failure branch.
            if ("100000" == viewModel.Status)
            {
                if (Router.Instance.IsManagementViewInStack())
                {
                    if (isReplaceCard)
                    {
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.MGMT_ADDCARD_KR_REPLACE_RECEIVESMS);
                    }
                    else
                    {
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.MGMT_ADDCARD_KR_PHONENUM_RECEIVESMS);
                    }
                }
                else
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ADDCARD_KR_RECEIVESMS);
                }

                // KPI: aiAuthCode, aiBgwTid, ai_CB_to_RecipNum
                List<string> paramList = new List<string>()
                {
                    viewModel.AuthCode,
                    viewModel.BgwTid,
                    (Time.GetTimeOfDay()-RequestManager.Instance.RequestCBReceiveTime).ToString()
                };

                // Parameter1 passes the replace flag on, so the auth view stays in the same flow;
                // StackLevel keeps the current stack level.
                var navigateInfo = new NavigateInfo
                {
                    FromViewID = ".BillingAddCardKoreaView",
                    ToViewID = ".BillingAddCardKoreaAuthView",
                    StackLevel = Router.Instance.GetCurrentStackLevel(),
                    Parameter1 = isReplaceCard,
                    Parameter2 = paramList,
                };
                Router.Instance.Navigate(navigateInfo);
            }
            else    // failure
            {
                BillingLogger.Info("Error Status: " + viewModel.Status);
                // Title, message, feedback mode and title flag all come from the failed response
                // in the view model.
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                // The back handler is attached to the popup instance that ShowPopup has just
                // created.
                popup.PopupBackEvent += RegisterPhoneNumFailed_OnBackEvent;
            }
        }

        private void RegisterPhoneNumFailed_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            HidePopup(true);
        }

        private void ChangePaymentMethod_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            supportGA.TrackEvent("CHANGE_PAY_METHOD");
            // Remembered so focus comes back to this button after returning from the payment
            // method view.
            lastFocusObj = changePaymentMethodButton;
            var navigateInfo = new NavigateInfo
            {
                FromViewID = ".BillingAddCardKoreaView",
                ToViewID = ".BillingPaymentMethodView"
            };
            Router.Instance.Navigate(navigateInfo);

            // KPI Log
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.CHANGE_PAY_METHOD_BUTTON);
        }

        private void PaymentInfoButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            // Remembered so focus returns here when the user comes back from the management view.
            lastFocusObj = paymentInfoButton;
            var navigateInfo = new NavigateInfo
            {
                FromViewID = ".BillingAddCardKoreaView",
                ToViewID = ".BillingManagementView"
            };
            Router.Instance.Navigate(navigateInfo);

            // KPI Log
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PAYMENT_INFO_BUTTON);
        }

        private void TermButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            lastFocusObj = termButton;
            // Focus is cleared before the terms popup opens.
            FocusManager.Instance.ClearFocus();

            // KPI Log
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ADDCARD_KR_TERM_BUTTON);
            
            BillingTermsPopup termsPopup = new BillingTermsPopup();
            // ShowPopup returning false means the terms popup did not open; a generic
            // try-again-later error popup is shown in its place.
            if (!termsPopup.ShowPopup())
            {
                // show error popup
                ShowPopup(CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR"), CommonReosurce.GetTextResource("COM_TV_SID_TRY_AGAIN_LATER"), CommonReosurce.GetTextResource("COM_TV_SID_OK"), 1, true, "Y");
                popup.PopupBackEvent += TermsErrorPopup_OnBackEvent;
            }
        }

        private void TermsErrorPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            HidePopup(true);
        }

        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Key handling: returning true consumes the key; anything not handled here falls
            // through to the base handler.
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");
            if (Key.StateType.Down == e.Key.State)
            {
                // Left and Right from this input device move focus between the field and the send
                // button; other keys from it fall through.
                if ("detent_key_device" == e.Key.DeviceName)
                {
                    if ("Left" == e.Key.KeyPressedName && FocusManager.Instance.GetCurrentFocusView() == sendButton)
                    {
                        FocusManager.Instance.SetCurrentFocusView(phoneNumberInputfield);
                        return true;
                    }
                    else if ("Right" == e.Key.KeyPressedName && FocusManager.Instance.GetCurrentFocusView() == phoneNumberInputfield)
                    {
                        FocusManager.Instance.SetCurrentFocusView(sendButton);
                        return true;
                    }
                }
                else
                {
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        // A deep-link launch with only this view on the stack has nowhere to go
                        // back to, so Back marks the payment as cancelled and exits billing.
                        if (BillingReturnDataManager.Instance.IsDeepLink && Router.Instance.GetStackCount() == 1)
                        {
                            PaymentManager.Instance.PayState = PaymentState.Cancel;
                            BillingProcessManager.Instance.BillingExit();
                        }
                        else
                        {
                            Router.Instance.Back(false);
                        }
                        return true;
                    }
                    else if (e.Key.KeyPressedName.Equals("BackSpace"))
                    {
                        // Returning false lets BackSpace reach other handlers when focus is not on
                        // the field.
                        if (null == phoneNumberInputfield || FocusManager.Instance.GetCurrentFocusView() != phoneNumberInputfield)
                        {
                            BillingLogger.Info("Focus not on phone number input field");
                            return false;
                        }
                        else if (phoneNumberInputfield.Text.Length > 0)
                        {
                            // remove text
                            phoneNumberInputfield.Text = phoneNumberInputfield.Text.Remove(phoneNumberInputfield.Text.Length - 1, 1);
                            // check whether send button should be enabled
                            if ("" != phoneNumberInputfield.Text)
                            {
                                SendButtonEnable();
                            }
                            else
                            {
                                SendButtonDisable();
                            }
                        }
                        else
                        {
                            BillingLogger.Info("Text length is 0");
                        }
                        return true;
                    }
                    else if (Utils.InputValidationChecker.IsDigitKey(e.Key.KeyPressedName))
                    {
                        OnDigitKeyEvent(e.Key.KeyPressedName);
                        return true;
                    }
                }

            }

            return base.OnKeyEvent(source, e);
        }

        /// <summary>
        /// Appends the pressed key name to the field, so IsDigitKey must pass only key names that
        /// are a single digit.
        /// </summary>
        private void OnDigitKeyEvent(string keyName)
        {
            BillingLogger.Start();
            if (null == phoneNumberInputfield || FocusManager.Instance.GetCurrentFocusView() != phoneNumberInputfield)
            {
                BillingLogger.Info("Focus not on phone number input field");
                return;
            }

            // At the limit the key is dropped; with a maximum of 11 and 11 characters typed, a
            // 12th digit is logged and ignored.
            if (phoneNumberInputfield.Text.Length < phoneNumberInputfield.MaximumLengthOfText)
            {
                phoneNumberInputfield.Text += keyName;
                if ("" != phoneNumberInputfield.Text)
                {
                    SendButtonEnable();
                }
                else
                {
                    SendButtonDisable();
                }
            }
            else
            {
                BillingLogger.Info("Phone number input field has reached max length");
            }
        }

        /// <summary>
        /// Besides enabling the button, makes Down from the field go to the send button, replacing
        /// any Down rule that SendButtonDisable set toward a bottom button.
        /// </summary>
        private void SendButtonEnable()
        {
            BillingLogger.Start();
            sendButton.Disabled = false;
            FocusController.SetNextFocusRule(phoneNumberInputfield, View.FocusDirection.Down, sendButton);
        }

        private void SendButtonDisable()
        {
            BillingLogger.Start();
            sendButton.Disabled = true;
            // A disabled send button keeps only an Up rule back to the field; the rule for Down
            // from the field is chosen below.
            FocusController.SetNextFocusRule(sendButton, View.FocusDirection.Up, phoneNumberInputfield, false);

            // At first time or returning from management view,
            // phone number input field is the easiest entry point to this view and
            // change payment method button or payment info button should not be displayed on screen.
            // Therefore, set focus rule between phone number input field and change payment method button/ payment info button.
            if (changePaymentMethodButton.Visibility)
            {
                FocusController.SetNextFocusRule(phoneNumberInputfield, View.FocusDirection.Down, changePaymentMethodButton);
            }
            else if (paymentInfoButton.Visibility)
            {
                FocusController.SetNextFocusRule(phoneNumberInputfield, View.FocusDirection.Down, paymentInfoButton);
            }
        }

        private void SetNumberPadVconfListener()
        {
            BillingLogger.Start();
            // Registers for changes of the number pad visibility key; OnNumberPadStatusChanged
            // undoes this once the pad closes.
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged, IntPtr.Zero);
        }

        private void UnsetNumberPadVconfListener()
        {
            BillingLogger.Start();
            // Must name the same key and handler as the registration for the listener to be
            // removed.
            Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged);
        }

        private void OnNumberPadStatusChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Start();

            Vconf.GetInt("memory/function-osd/number_pad_show", out int isNumberPadShow);
            BillingLogger.Info($"Number pad vconf status: {isNumberPadShow}");

            // Any value other than 1 is treated as the pad being closed; the listener is removed
            // first so it fires once per IME session, and is set again on the next IME show.
            if (1 != isNumberPadShow)
            {
                // Ungister event handler because event is no longer needed
                UnsetNumberPadVconfListener();
                // Simulate 'pressing done key'
                PhoneNumberInputfield_OnInputDoneEvent(null, null);
            }
        }

        /// <summary>
        /// Builds the controls, fills in text resources, wires events and chooses which bottom
        /// buttons to show; isReplaceCard must already be set.
        /// </summary>
        protected override void RenderMainLayout()
        {
            BillingLogger.Start();

            // Create Render
            render = new AddCardKoreaRender();
            bottomLineLayout = render.bottomLineLayout;
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            title = render.title;
            subtitle1 = render.subtitle1;
            subtitle2 = render.subtitle2;
            phoneNumberInputfield = render.phoneNumberInputfield;
            noticeText = render.noticeText;
            sendButton = render.sendButton;
            changePaymentMethodButton = render.changePaymentMethodButton;
            paymentInfoButton = render.paymentInfoButton;
            termButton = render.termButton;
            KnoxLayout = render.KnoxLayout;

            // Link with String resource or set resources
            title.Text = CommonReosurce.GetTextResource("COM_SID_ENTER_YOUR_MOBILE_PHONE_NUMBER_KR_BILLING");
            subtitle1.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CCJUL_LINK_SENT_MOBILE_PHONE_EASY_PAY");
            // The {0} placeholder is filled with a fixed payment gateway name.
            subtitle2.Text = CommonReosurce.GetTextResource("TV_SID_MIX_MOBILE_NUMBER_SENT_GATEWAY_NOT_STORE").Replace("{0}", "KG INICIS");

            if (!isReplaceCard)
            {
                phoneNumberInputfield.LabelText = CommonReosurce.GetTextResource("TV_SID_BILLING_MOBILE_PHONE_NUMBER");
            }
            else
            {
                // The label starts as the registered-card prefix alone and is replaced with name
                // and last digits only when a Korean card object exists.
                phoneNumberInputfield.LabelText = CommonReosurce.GetTextResource("TV_SID_PAYMENT_REGISTERED_CARD_KR_CUR") + ": ";
                if (PaymentManager.Instance.KorCreditCard is BillingKorCreditCard kcc)
                {
                    // The format resource takes the card name and the stored card number digits as
                    // its two arguments.
                    phoneNumberInputfield.LabelText = CommonReosurce.GetTextResource("TV_SID_PAYMENT_REGISTERED_CARD_KR_CUR") + ": "
						+ string.Format(CommonReosurce.GetTextResource("TV_SID_BILLING_MIX_X_CARDNUMBER_CARD_KR_CARD"), kcc.KCCName, kcc.CC4Num);
                }
                else
                {
                    BillingLogger.Err("kcc info not found in PayMethodInfoList!!!");
                }
            }
            phoneNumberInputfield.UnitSize = new UnitSize(OSDDefines.ADD_CARD_KOREA_INPUTFILED_W, OSDDefines.ADD_CARD_KOREA_INPUTFILED_H);
            phoneNumberInputfield.HintText = CommonReosurce.GetTextResource("TV_SID_BILLING_ENTER_PHONE_NUMBER");
            // The number-pad IME is what triggers the IME-show event and the number pad listener.
            phoneNumberInputfield.ImeType = BillingImeType.eImeNumberPad;
            phoneNumberInputfield.OnInputDoneEvent += PhoneNumberInputfield_OnInputDoneEvent;
            phoneNumberInputfield.OnIMEShowEvent += PhoneNumberInputfield_OnIMEShowEvent;

            string ssoID = TVStatusGetter.Instance.GetSSOAccount();
            // The account ID fills the {0} placeholder, and the result is passed through the
            // ReverseOSD bracket conversion.
            noticeText.Text = ReverseOSD.ConvertBracketIfReverseOSD(CommonReosurce.GetTextResource("TV_SID_MIX_SIMPE_PAYMENT_QUAVILOR_ACCOUNT").Replace("{0}", ssoID));

            sendButton.Text = CommonReosurce.GetTextResource("TV_SID_AGREE_AND_SEND");
            sendButton.ClickedEvent += SendButton_OnClickEvent;
            // The send button's play text is the notice text, so that notice is what gets read out
            // for the button.
            sendButton.PlayText = noticeText.Text;

            // The bottom line and all three bottom buttons start hidden, and are shown below only
            // in the normal flow.
            bottomLineLayout.Hide();

            changePaymentMethodButton.ClickedEvent += ChangePaymentMethod_OnClickEvent;
            changePaymentMethodButton.Hide();

            paymentInfoButton.ClickedEvent += PaymentInfoButton_OnClickEvent;
            paymentInfoButton.Hide();

            termButton.ClickedEvent += TermButton_OnClickEvent;
            termButton.Hide();

            // Change display according to viewID and query result
            if (!Router.Instance.IsManagementViewInStack() && !BillingReturnDataManager.Instance.IsDeepLink)
            {   // display all contents
                bottomLineLayout.Show();
                // Changing payment method is offered only when more than one method can be
                // selected.
                if (PaymentManager.Instance.NumberOfSelectablePaymentMethod > 1)
                {
                    changePaymentMethodButton.Show();
                }
                paymentInfoButton.Show();
                termButton.Show();
            }

            // The render is added to the base mainLayout, and DestroyMainLayout removes it from
            // there again.
            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();
            // Each handler is removed only when its control exists, so this is safe to call if
            // rendering never finished.
            if (null != phoneNumberInputfield)
            {
                phoneNumberInputfield.OnInputDoneEvent -= PhoneNumberInputfield_OnInputDoneEvent;
                phoneNumberInputfield.OnIMEShowEvent -= PhoneNumberInputfield_OnIMEShowEvent;
            }
            if (null != sendButton)
            {
                sendButton.ClickedEvent -= SendButton_OnClickEvent;
            }
            if (null != changePaymentMethodButton)
            {
                changePaymentMethodButton.ClickedEvent -= ChangePaymentMethod_OnClickEvent;
            }
            if (null != paymentInfoButton)
            {
                paymentInfoButton.ClickedEvent -= PaymentInfoButton_OnClickEvent;
            }
            if (null != termButton)
            {
                termButton.ClickedEvent -= TermButton_OnClickEvent;
            }

            if (null != render)
            {
                // The render is taken out of mainLayout before it is disposed, and the field is
                // nulled so a second call skips it.
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        /// <summary>
        /// Joins the title and both subtitles with TtsUtil into the text spoken when focus first
        /// enters the view.
        /// </summary>
        private string TtsPrepareFirstEnterText()
        {
            var ttsText = "";
            ttsText = TtsUtil.ConcatTtsText(ttsText, title.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, subtitle1.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, subtitle2.Text);
            return ttsText;
        }

        public override void OnRotationChanged()
        {
            BillingLogger.Start();
            // Tooltip arrow positions are recomputed before the base rotation handling runs.
            UpdateView();
            base.OnRotationChanged();
        }

        /// <summary>
        /// Repositions tooltip arrows on the three bottom buttons; it uses the controls directly,
        /// so it must only run after RenderMainLayout.
        /// </summary>
        public override void UpdateView()
        {
            BillingLogger.Start();
            termButton.UpdateToolTipArrowImagePosition();
            changePaymentMethodButton.UpdateToolTipArrowImagePosition();
            paymentInfoButton.UpdateToolTipArrowImagePosition();
        }
    }
}
