/*
 * Runs the QR-code payment screen by reacting to polled payment status and to button presses
 * through the shared view model. Each button press records its intent in checkStatusType and asks
 * for the payment status. OnCheckPayStatusReady then picks a popup or exit from that status and
 * intent. Confirming a popup cancels the QR payment, and OnCancelQRPaymentReady finishes the
 * intent and clears it. While a poll is in flight, isPolling makes presses be cached in
 * userInputWhenPolling, and OnPollingStatusReady replays them once the poll returns.
 */
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using EventArgs = System.EventArgs;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// QR payment screen built on QRBaseView; its fields (checkStatusType, userInputWhenPolling,
    /// lastFocusObj, retry counts) are shared across the asynchronous Ready callbacks below.
    /// </summary>
    class QRForPaymentView : QRBaseView
    {
        /// <summary>
        /// The view model gets the viewID produced by the base constructor, so its Ready callbacks
        /// can be matched to this view instance.
        /// </summary>
        public QRForPaymentView() : base()
        {
            BillingLogger.Info("ID:" + viewID);
            fromViewID = ".BillingQRForPaymentView";
            viewModel = new BillingQRForPaymentViewModel(viewID);
        }

        protected override void PollingStatus()
        {
            BillingLogger.Info();
            // Set before the request so any button pressed meanwhile is cached instead of starting
            // a second status request; OnPollingStatusReady clears it.
            isPolling = true;
            viewModel.PollingStatus(authenticationCode.Text);
        }

        /// <summary>
        /// Success needs both Status "100000" and PaymentStatus "SUCCESS"; anything else replays at
        /// most one cached press, or restores focus when none was cached.
        /// </summary>
        protected override void OnPollingStatusReady(System.Object obj)
        {
            BillingLogger.Info($"Status: {viewModel.Status}, PaymentStatus: {viewModel.PaymentStatus}, userInputWhenPolling: {userInputWhenPolling}");
            isPolling = false;
            if (viewModel.Status == "100000" && viewModel.PaymentStatus == "SUCCESS")
            {
                SuccessExit();
            }
            else
            {
                if (userInputWhenPolling == CachedUserInputType.eNone)
                {
                    // If nothing holds focus, the focus view is left unchanged and lastFocusObj,
                    // the last pressed button, gets focus instead.
                    if (Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        lastFocusObj = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView();
                    }
                    Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                }
                else if (userInputWhenPolling == CachedUserInputType.eXF86Back)
                {
                    // The cached press is replayed with null arguments; isPolling is already
                    // false, so the button handlers take their normal branch and start a status
                    // check.
                    XF86Back_OnKeyEvent(null, null);
                }
                else if (userInputWhenPolling == CachedUserInputType.ePressContinue)
                {
                    ContinueButton_OnClickEvent(null, null);
                }
                else if (userInputWhenPolling == CachedUserInputType.ePressGetNewCode)
                {
                    GetNewCodeButton_OnClickEvent(null, null);
                }
                else if (userInputWhenPolling == CachedUserInputType.ePressPaymethod)
                {
                    ChangePaymentMethod_OnClickEvent(null, null);
                }
                else if (userInputWhenPolling == CachedUserInputType.ePressManagement)
                {
                    PaymentInfoButton_OnClickEvent(null, null);
                }
                // Cleared after the replay so the next poll result does not trigger the same
                // action again.
                userInputWhenPolling = CachedUserInputType.eNone;
                return;
            }
        }

        /// <summary>
        /// The reaction depends on both the server's PaymentStatus and the button that started the
        /// check; in the ONGOING branch checkStatusType is kept, because the popup handlers and
        /// OnCancelQRPaymentReady still need it.
        /// </summary>
        protected override void OnCheckPayStatusReady(System.Object obj)
        {
            BillingLogger.Info($"PaymentStatus: {viewModel.PaymentStatus}, checkStatusType: {checkStatusType}");
            StopLoading();
            if ("SUCCESS" == viewModel.PaymentStatus)
            {
                ShowPaymentCompletePopup();
                checkStatusType = CheckStatusType.eNone;
            }
            else if ("ONGOING" == viewModel.PaymentStatus)
            {
                if (checkStatusType == CheckStatusType.ePressContinue)
                {
                    ShowContinuePopup();
                    checkStatusType = CheckStatusType.eNone;
                }
                else if (checkStatusType == CheckStatusType.ePressGetNewCode)
                {
                    // MaxRetryCount arrives as a string and is parsed with the invariant culture;
                    // a non-numeric value makes int.Parse throw. Example: with "5" and
                    // getNewCodeRetryCount 5 the limit popup shows, and with 3 the warning popup
                    // shows.
                    maxRetryCount = int.Parse(viewModel.MaxRetryCount, CultureInfo.InvariantCulture);
                    BillingLogger.Info($"maxRetryCount: {maxRetryCount}, getNewCodeRetryCount: {getNewCodeRetryCount}");
                    if (getNewCodeRetryCount == maxRetryCount)
                    {
                        ShowExceedMaximumRetryCountPopup();
                    }
                    else
                    {
                        ShowGetNewCodePopup();
                    }
                }
                else if (checkStatusType == CheckStatusType.ePayMethod ||
                         checkStatusType == CheckStatusType.eManagement ||
                         checkStatusType == CheckStatusType.eXF86Back)
                {
                    // Pay method, management and back all leave the page, so they share one exit
                    // warning popup whose confirm path cancels the payment.
                    ShowExitQRPaymentPopup();
                }
            }
            else if ("FAIL_PAYMENT" == viewModel.PaymentStatus)
            {
                string msg = CommonReosurce.GetTextResource("TV_SID_BILLING_CANOV_CHECKOUT_FAILED_TRY_AGAIN");
                PaymentFailOrCancel(msg);
                checkStatusType = CheckStatusType.eNone;
            }
            else if ("FAIL_TIMEOUT" == viewModel.PaymentStatus)
            {
                string primaryId = "410432";
                string msg = CommonReosurce.GetTextResource("COM_TV_SID_MIX_TIME_ALLWED_COMPLTE_EXPIRED");
                // The fixed id replaces the {0} placeholder in the localized expiry message.
                msg = msg.Replace("{0}", primaryId);
                PaymentFailOrCancel(msg);
                checkStatusType = CheckStatusType.eNone;
            }
        }

        /// <summary>
        /// For pay method, management or Get New Code, an OK popup is shown and SuccessExit waits
        /// until it is dismissed; for any other intent (Continue, back, none) the view exits at
        /// once.
        /// </summary>
        private void ShowPaymentCompletePopup()
        {
            BillingLogger.Info($"checkStatusType: {checkStatusType}");
            if (checkStatusType == CheckStatusType.ePayMethod ||
                checkStatusType == CheckStatusType.eManagement)
            {
                ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"),
                                CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_14"),
                                CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                                1, true, "Y");
                popup.PopupBackEvent += PaymentComplete_OnButtonClickEvent;
            }
            else if (checkStatusType == CheckStatusType.ePressGetNewCode)
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_S_New_QRcode_new_found);
                ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"),
                                CommonReosurce.GetTextResource("TV_SID_BILLING_CBAPR_PAYMENT_CARD_COMPLETED_WEBSITE"),
                                CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                                1, true, "Y");
                popup.PopupBackEvent += PaymentComplete_OnButtonClickEvent;
            }
            else
            {
                SuccessExit();
            }
        }

        private void PaymentComplete_OnButtonClickEvent(System.Object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info(" ");
            // Unsubscribed first so a later popup that reuses the same popup object does not call
            // this handler again.
            popup.PopupBackEvent -= PaymentComplete_OnButtonClickEvent;
            HidePopup(true);
            SuccessExit();
        }

        private void ShowContinuePopup()
        {
            BillingLogger.Info(" ");
            // The same message text is passed to the KPI log and to the popup, so the logged popup
            // text matches what is displayed.
            var msgTxt = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_YOUR_PAYMENT_IS_IN_PROGRESS_ON_THE_WEB_PLEASE_COMPLETE_THE_PAYMENT_AND_PRESS_THE_BUTTON_AGAIN");
            BillingKPILog.Instance.SetQRPopupMsg(msgTxt);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_S_Your_payment_is_in_progress_press_button_again);
            ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"), msgTxt,
                      CommonReosurce.GetTextResource("COM_TV_SID_OK"), 1, true, "Y");
            popup.PopupBackEvent += ContinuePopup_OnButtonClickEvent;
        }

        private void ShowExceedMaximumRetryCountPopup()
        {
            BillingLogger.Info();
            var msgTxt = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUL_CANT_GET_NEW_CODE_MAXIMUM_ATTEMPTS_EXCEEDED_TO_GET_A_CODE_PLEASE_ACCESS_PAGE");
            BillingKPILog.Instance.SetQRPopupMsg(msgTxt);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_S_Maximum_attempts_exceeded);
            // Uses the single-button ShowPopup overload with no title, unlike the other popups
            // here.
            ShowPopup(msgTxt, CommonReosurce.GetTextResource("COM_TV_SID_OK"));
            popup.PopupBackEvent += ExceedMaximumNumber_PopupBackEvent;
        }

        private void ExceedMaximumNumber_PopupBackEvent(System.Object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info();
            HidePopup(true);
            // Clearing the intent ends the Get New Code flow without cancelling the current
            // payment.
            checkStatusType = CheckStatusType.eNone;
        }

        private void ShowGetNewCodePopup()
        {
            BillingLogger.Info(" ");
            var msgTxt = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUL_PAYMENT_IS_IN_PROGRESS_IF_YOU_GET_A_NEW_CODE_THE_CURRENT_PAYMENT_WILL_BE_CANCELED_EVEN_IF_YOU_COMPL");
            BillingKPILog.Instance.SetQRPopupMsg(msgTxt);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_S_Get_new_code_warning);
            ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"), msgTxt,
                    CommonReosurce.GetTextResource("COM_SID_YES"), CommonReosurce.GetTextResource("COM_SID_NO"), 1, "Y");  // Yes, No
            popup.PopupBackEvent += GetNewCodePopup_OnButtonClickEvent;
        }

        /// <summary>
        /// Button1 is "Yes". It hides the popup without the true flag, shows loading and cancels
        /// the current payment; checkStatusType stays ePressGetNewCode, so OnCancelQRPaymentReady
        /// then requests a new code.
        /// </summary>
        private void GetNewCodePopup_OnButtonClickEvent(System.Object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info(" ");
            popup.PopupBackEvent -= GetNewCodePopup_OnButtonClickEvent;
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_P_Get_new_code_warning_Yes);
                HidePopup(false);
                PlayLoading();
                viewModel.CancelQRPayment(lastAuthCode);
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_P_Get_new_code_warning_No);
                HidePopup(true);
                checkStatusType = CheckStatusType.eNone;
            }
        }

        /// <summary>
        /// The success state and the invoice id are recorded before BillingExit is called, so both
        /// are in place when billing exits.
        /// </summary>
        private void SuccessExit()
        {
            BillingLogger.Info();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_P_Popup_when_payment_completed);
            PaymentManager.Instance.PayState = PaymentState.PAYMENT_STATE_SUCCESS;
            BillingReturnDataManager.Instance.AddInvoiceIdToReturnData(viewModel.InvoiceId);
            BillingProcessManager.Instance.BillingExit();
        }

        private void ShowExitQRPaymentPopup()
        {
            BillingLogger.Info();
            var msgTxt = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_YOUR_PAYMENT_IS_IN_PROGRESS_IF_YOU_LEAVE_THE_SCREEN_THE_PAYMENT_WILL_FAIL_EVEN_IF_YOU_COMPLETE_T");
            BillingKPILog.Instance.SetQRPopupMsg(msgTxt);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_S_Payment_in_progress_Exit_this_page);
            // The title and first button share the "Exit" resource; Button1 is Exit and the second
            // button is Cancel.
            ShowPopup(CommonReosurce.GetTextResource("COM_SID_EXIT"), msgTxt,
                    CommonReosurce.GetTextResource("COM_SID_EXIT"), CommonReosurce.GetTextResource("COM_SID_CANCEL"), 1, "Y");  // Exit, Cancel
            popup.PopupBackEvent += ExitQRPayment_PopupBackEvent;
        }

        private void ExitQRPayment_PopupBackEvent(System.Object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info($"BackType: {e.BackType}");
            // Guarded because this handler may run when popup is already null.
            if (popup != null)
            {
                popup.PopupBackEvent -= ExitQRPayment_PopupBackEvent;
            }
            // Exit cancels the payment, and OnCancelQRPaymentReady then navigates according to the
            // intent still stored in checkStatusType; Cancel keeps the user on the page.
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_P_Payment_in_progress_Exit_this_page_Exit);
                HidePopup(false);
                PlayLoading();
                viewModel.CancelQRPayment(lastAuthCode);
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Popup_P_Payment_in_progress_Exit_this_page_Cancel);
                HidePopup(true);
                checkStatusType = CheckStatusType.eNone;
            }
        }

        /// <summary>
        /// Status "100000" means the cancel succeeded. Get New Code leaves the loading indicator
        /// running because GetQRPayAuthCode follows right away. Every other intent stops loading
        /// before it navigates or exits.
        /// </summary>
        protected override void OnCancelQRPaymentReady(System.Object obj)
        {
            BillingLogger.Info($"checkStatusType: {checkStatusType}");
            if (viewModel.Status == "100000")
            {
                if (checkStatusType == CheckStatusType.ePressGetNewCode)
                {
                    // Reset before the retry count is raised and the new code is requested with
                    // the last auth code.
                    ResetDataAfterCancelPayment();
                    IncreaseRetryCount();
                    viewModel.GetQRPayAuthCode(lastAuthCode);
                }
                else if (checkStatusType == CheckStatusType.ePayMethod)
                {
                    StopLoading();
                    ResetDataAfterCancelPayment();
                    NavigateToPaymethodPage();
                }
                else if (checkStatusType == CheckStatusType.eManagement)
                {
                    StopLoading();
                    ResetDataAfterCancelPayment();
                    NavigateToManagementPage();
                }
                else if (checkStatusType == CheckStatusType.eXF86Back)
                {
                    StopLoading();
                    // A stack deeper than one means a previous billing page exists to return to;
                    // otherwise billing ends with a fail-timeout state.
                    if (Router.Instance.GetStackCount() > 1)
                    {
                        Router.Instance.Back(false);   // Back to billing payment page
                    }
                    else
                    {
                        // Give a Fail message back when QR payment canceled while cancel flow is entered by back key
                        PaymentManager.Instance.PayState = PaymentState.PAYMENT_STATE_FAIL_TIMEOUT;
                        BillingProcessManager.Instance.BillingExit();
                    }
                }
            }
            else
            {
                // Any other status shows the title, message, feedback mode and title flag from the
                // cancel response.
                StopLoading();
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += CancelQRPaymentFailed_OnButtonClickEvent;
            }

            // Runs after every branch, so each cancel result ends the current intent.
            checkStatusType = CheckStatusType.eNone;
        }

        /// <summary>
        /// Called only after a successful cancel in the Get New Code flow, after
        /// OnCheckPayStatusReady has already parsed maxRetryCount. Example: with a maximum of 5,
        /// going from 3 to 4 equals 5 - 1 and shows the one-more-code toast; after the next cancel
        /// the count reaches 5 and the following press hits the limit popup.
        /// </summary>
        private void IncreaseRetryCount()
        {
            BillingLogger.Info();
            getNewCodeRetryCount++;
            if (getNewCodeRetryCount == maxRetryCount - 1)
            {
                BillingToastPopup.Instance.ShowView(CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_YOU_CAN_ONLY_GET_ONE_MORE_NEW_CODE_AS_YOU_VE_USED_4_OUT_OF_5_ATTEMPTS"),
                                                    false, "P_PopupToast_03");
            }
        }

        private void CancelQRPaymentFailed_OnButtonClickEvent(System.Object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info();
            // Only dismisses the popup; checkStatusType was already cleared by
            // OnCancelQRPaymentReady.
            HidePopup(true);
        }

        /// <summary>
        /// Shows a one-button notice with feedback mode 0 and subscribes no back handler; the
        /// caller clears checkStatusType.
        /// </summary>
        private void PaymentFailOrCancel(string msg)
        {
            BillingLogger.Info("msg: " + msg);
            string TvSidTitle = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
            string TvSidOk = CommonReosurce.GetTextResource("COM_TV_SID_OK");
            ShowPopup(TvSidTitle, msg, TvSidOk, 0, true, "Y");
        }

        protected override void OnInvokeCancelOrErrorEventHandler(object obj)
        {
            BillingLogger.Info();
            StopLoading();
            // Any other argument type is only logged, and no popup is shown.
            var param = obj as PayWithGatewayCancelOrErrorEventArgs;
            if (param != null)
            {
                ShowPopup(param.NoticeTitle, param.ResultMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                          0, true, param.PopUpTitleYN);
            }
            else
            {
                BillingLogger.Err("passing data is not PayWithGatewayCancelOrErrorEventArgs");
            }
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Info();
            // Parameter1 is unboxed straight to bool, so a null or non-bool parameter throws here.
            isTvPay = (bool)navigateInfo.Parameter1;
            BillingLogger.Info($"isTvPay: {isTvPay}");
            // The KPI start time is recorded before the screen is built.
            BillingKPILog.Instance.SetStartTime(Time.GetTimeOfDay());
            QRForPaymentRender viewRender = new QRForPaymentRender();
            QRRenderView(viewRender);
            // Set after QRRenderView has run, with the payment title resource.
            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_1");
        }

        /// <summary>
        /// The four button handlers share one pattern: remember the button for focus restore, then
        /// cache the press while polling, or else record the intent and request the payment status
        /// with the shown code.
        /// </summary>
        protected override void ContinueButton_OnClickEvent(System.Object sender, EventArgs e)
        {
            BillingLogger.Info();
            lastFocusObj = continueButton;

            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");
                userInputWhenPolling = CachedUserInputType.ePressContinue;
                // Loading is shown even for a cached press, because the action only runs when the
                // poll result arrives.
                PlayLoading();
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EventButtonTapFromQRPaymentPage_ButtonContinue);
                checkStatusType = CheckStatusType.ePressContinue;
                PlayLoading();
                // The result comes back in OnCheckPayStatusReady, which uses checkStatusType
                // ePressContinue to show the in-progress popup or finish.
                viewModel.GetPayAuthStatus(authenticationCode.Text);
            }
        }

        protected override void GetNewCodeButton_OnClickEvent(System.Object sender, EventArgs e)
        {
            BillingLogger.Info();
            lastFocusObj = getNewCodeButton;

            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");
                userInputWhenPolling = CachedUserInputType.ePressGetNewCode;
                PlayLoading();
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EventButtonTapFromQRPaymentPage_ButtonGetNewCode);
                checkStatusType = CheckStatusType.ePressGetNewCode;
                PlayLoading();
                // Leads to the retry check in OnCheckPayStatusReady and, if confirmed, to a cancel
                // and a new code.
                viewModel.GetPayAuthStatus(authenticationCode.Text);
            }
        }

        protected override void ChangePaymentMethod_OnClickEvent(System.Object sender, EventArgs e)
        {
            BillingLogger.Info();
            lastFocusObj = changePaymentMethodButton;

            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");
                userInputWhenPolling = CachedUserInputType.ePressPaymethod;
                PlayLoading();
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EventButtonTapFromQRPaymentPage_ButtonPaymethod);
                checkStatusType = CheckStatusType.ePayMethod;
                PlayLoading();
                // Any cancel confirmed from the resulting exit popup ends with
                // NavigateToPaymethodPage.
                viewModel.GetPayAuthStatus(authenticationCode.Text);
            }
        }

        protected override void PaymentInfoButton_OnClickEvent(System.Object sender, EventArgs e)
        {
            BillingLogger.Info();
            lastFocusObj = paymentInfoButton;

            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");
                userInputWhenPolling = CachedUserInputType.ePressManagement;
                PlayLoading();
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EventButtonTapFromQRPaymentPage_ButtonManagement);
                checkStatusType = CheckStatusType.eManagement;
                PlayLoading();
                // Any cancel confirmed from the resulting exit popup ends with
                // NavigateToManagementPage.
                viewModel.GetPayAuthStatus(authenticationCode.Text);
            }
        }

    }
}
