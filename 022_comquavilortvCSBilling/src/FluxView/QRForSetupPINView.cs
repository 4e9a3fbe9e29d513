/*
 * A QR-code screen for setting up a payment PIN, built on QRBaseView. It polls the PIN status
 * using the displayed authentication code. While a poll is in flight, Back, Continue and Get New
 * Code inputs are cached and loading is shown; the input is replayed when the poll result arrives.
 * Status "100000" together with PIN status "SUCCESS" from a poll, or "SUCCESS" from a check,
 * clears the reset-PIN popup flag and navigates back. Cancel or error events stop loading and show
 * a popup with an OK button.
 */
using com.quavilor.tv.CSBilling.Core;
using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class QRForSetupPINView : QRBaseView
    {
        public QRForSetupPINView()
        {
            BillingLogger.Info("ID:" + viewID);
            fromViewID = ".BillingQRForSetupPINView";
            // The view model is created with this view's viewID.
            viewModel = new BillingQRForSetupPINViewModel(viewID);
        }

        protected override void PollingStatus()
        {
            BillingLogger.Info("");
            // isPolling is set before the request, so button presses are cached until
            // OnPollingStatusReady clears it.
            isPolling = true;

            viewModel.PollingStatus(authenticationCode.Text);
        }

        protected override void OnPollingStatusReady(object obj)
        {
            BillingLogger.Info($"Status: {viewModel.Status}, PaymentStatus: {viewModel.PinStatus}, userInputWhenPolling: {userInputWhenPolling}");
            isPolling = false;
            // Success needs both values. For example, Status "100000" with any PinStatus other
            // than "SUCCESS" takes this branch.
            if ((viewModel.Status != "100000")
                || (viewModel.PinStatus != "SUCCESS"))
            {
                // With no cached input, focus goes to the current focus view, or to the last
                // recorded button if there is none.
                if (userInputWhenPolling == CachedUserInputType.eNone)
                {
                    // Go to polling last focused view.
                    if (null != FocusManager.Instance.GetCurrentFocusView())
                    {
                        lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                    }
                    FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                }
                else
                {
                    // The cached input is replayed after isPolling is cleared, so each handler
                    // takes its non-polling branch. For example, a cached Continue sends the KPI
                    // log and goes back.
                    if (userInputWhenPolling == CachedUserInputType.eXF86Back)
                    {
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
                }
                // The cached input is reset so that a later poll does not replay it again.
                userInputWhenPolling = CachedUserInputType.eNone;
            }
            else
            {
                RouterBackAfterResetPin();
            }
        }

        protected override void OnCheckPayStatusReady(object obj)
        {
            BillingLogger.Info($"PinStatus: {viewModel.PinStatus}, checkStatusType: {checkStatusType}");
            if ("SUCCESS" == viewModel.PinStatus)
            {
                RouterBackAfterResetPin();
            }
            // checkStatusType is reset whatever the result.
            checkStatusType = CheckStatusType.eNone;
        }

        private void RouterBackAfterResetPin()
        {
            BillingLogger.Info("");

            // The flag is cleared before leaving the view.
            PaymentManager.Instance.IsNeedShowResetPinPopup = false;
            Router.Instance.Back();
        }

        protected override void OnInvokeCancelOrErrorEventHandler(object obj)
        {
            BillingLogger.Info("");
            StopLoading(false);

            // Any other payload is only logged, and loading has still been stopped.
            if (obj is PayWithGatewayCancelOrErrorEventArgs e)
            {
                ShowPopup(e.NoticeTitle, e.ResultMsg
                   , CommonReosurce.GetTextResource("COM_TV_SID_OK"), 0, true, e.PopUpTitleYN);
            }
            else
            {
                BillingLogger.Err("passing data is not PayWithGatewayCancelOrErrorEventArgs");
            }
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Info("");
            // The KPI start time is recorded before the body is rendered.
            BillingKPILog.Instance.SetStartTime(Utils.Time.GetTimeOfDay());

            QRForSetupPINRender body = new QRForSetupPINRender();
            QRRenderView(body);

            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_SET_UP_PAYMENT_PIN");
        }

        protected override void ContinueButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");

            // Record last focused button
            lastFocusObj = continueButton;

            // During a poll the press is cached instead of acted on, and loading stays visible
            // until the result arrives.
            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");

                userInputWhenPolling = CachedUserInputType.ePressContinue;
                PlayLoading();
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Enter_Continuecancel);
                Router.Instance.Back();
            }
        }

        protected override void GetNewCodeButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");

            // Record last focused button
            lastFocusObj = getNewCodeButton;

            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");

                userInputWhenPolling = CachedUserInputType.ePressGetNewCode;
                PlayLoading();
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.Enter_Pincard_Getnewcode);
                // This records the pending request type; OnCheckPayStatusReady resets it to eNone.
                // The new code is requested with lastAuthCode.
                checkStatusType = CheckStatusType.ePressGetNewCode;
                PlayLoading();
                viewModel.GetQRForSetupPINAuthCode(lastAuthCode);
            }
        }
    }
}
