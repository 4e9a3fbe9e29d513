/*
 * Runs the QR payment flow for one view. Request methods call serverAPIRequestManager with a
 * callback name built from viewID, and the overridden handlers parse the JSON reply into the
 * shared model and trigger the matching READY event. The auth-code, auth-status and cancel
 * handlers update the model and fire READY only when the status is "100000"; otherwise they raise
 * QR_FOR_PAYMENT_CANCEL_OR_ERROR carrying the status and result details. The polling handler skips
 * that check and fires READY for every string reply.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using static com.quavilor.tv.CSBilling.Core.Utils;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Overrides only the payment-related request methods and handlers; the rest keep the base
    /// no-op versions.
    /// </summary>
    public class BillingQRForPaymentViewModel : BillingQRBaseViewModel
    {
        #region Constructor
        public BillingQRForPaymentViewModel(string viewID) : base(viewID)
        {
            BillingLogger.Info();
        }
        public BillingQRForPaymentViewModel(string viewID, IRequestManager requestManager, IPaymentManager testPaymentManager) : base(viewID, requestManager, testPaymentManager)
        {
            BillingLogger.Info();
        }
        #endregion

        #region Request APIs
        /// <summary>
        /// lastAuthCode defaults to an empty string when the caller has no earlier code.
        /// </summary>
        public override void GetQRPayAuthCode(string lastAuthCode = "")
        {
            serverAPIRequestManager.GetQRForPaymentAuthCode(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_CODE_CB, viewID), lastAuthCode);
        }

        public override void GetPayAuthStatus(string authCode)
        {
            // Both this and PollingStatus call the same server method; only the callback name
            // differs, which routes the reply to a different handler.
            serverAPIRequestManager.GetQRForPaymentAuthStatus(authCode, BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_STATUS_CB, viewID));
        }

        public override void PollingStatus(string authCode)
        {
            // The reply goes to OnQRForPaymentPollingStatusCB, which fires READY whatever the
            // status is.
            serverAPIRequestManager.GetQRForPaymentAuthStatus(authCode, BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_POLLING_STATUS_CB, viewID));
        }

        public override void CancelQRPayment(string lastAuthCode)
        {
            // The reply arrives at OnCancelQRPaymentCB through the
            // QR_FOR_PAYMENT_CANCEL_PAYMENT_CB name registered in the base class.
            serverAPIRequestManager.CancelQRPayment(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_PAYMENT_CB, viewID), lastAuthCode);
        }

        #endregion

        #region Interface EventHandlers
        protected override void OnQRForPaymentAuthCodeCB(object obj)
        {
            BillingLogger.Info();
            // Passes the bare READY constant; AuthCodeCB appends viewID itself.
            AuthCodeCB(obj, BillingEvent.QR_FOR_PAYMENT_AUTH_CODE_READY);
        }
        protected override void OnQRForPaymentAuthStatusCB(object obj)
        {
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status:" + model.Status);
            // Only when the status is "100000" are paymentStatus and invoiceId copied and READY
            // fired; any other status goes to the error event instead.
            if (model.Status == "100000")
            {
                model.PaymentStatus = Utils.JsonParser.ParsingString(res, "paymentStatus");
                model.InvoiceId = Utils.JsonParser.ParsingString(res, "invoiceId");
                EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_STATUS_READY, viewID));
            }
            else
            {
                InvokeShowFeedbackPopupEvent(res);
            }
        }
        protected override void OnQRForPaymentPollingStatusCB(object obj)
        {
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status:" + model.Status);
            // No status check: both fields are overwritten from every reply, and READY fires each
            // time, so listeners must inspect the status themselves.
            model.PaymentStatus = Utils.JsonParser.ParsingString(res, "paymentStatus");
            model.InvoiceId = Utils.JsonParser.ParsingString(res, "invoiceId");
            EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_POLLING_STATUS_READY, viewID));
        }

        protected override void OnCancelQRPaymentCB(object obj)
        {
            BillingLogger.Info();
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status:" + model.Status);
            // Any status other than "100000" sends the error event instead of READY.
            if (model.Status == "100000")
            {
                EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_PAYMENT_READY, viewID));
            }
            else
            {
                InvokeShowFeedbackPopupEvent(res);
            }
        }
        #endregion

        #region private functions
        /// <summary>
        /// Shared parser for auth-code replies: with status "100000" it copies seven fields,
        /// including the bool isPinExist, then fires the given event combined with viewID.
        /// </summary>
        private void AuthCodeCB(object obj, string eventName)
        {
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status:" + model.Status);
            if (model.Status == "100000")
            {
                model.AuthCode = Utils.JsonParser.ParsingString(res, "authCode");
                model.WebBillingClientPayUrl = Utils.JsonParser.ParsingString(res, "webBillingClientPayUrl");
                model.DeeplinkUrl = Utils.JsonParser.ParsingString(res, "deeplinkUrl");
                model.QrCode = Utils.JsonParser.ParsingString(res, "qrCode");
                model.MaxRetryCount = Utils.JsonParser.ParsingString(res, "maxRetryCount");
                model.Timeout = Utils.JsonParser.ParsingString(res, "timeout");
                model.IsPinExist = Utils.JsonParser.ParsingBool(res, "isPinExist");
                EventMediator.Trigger(BillingEvent.GetUniqueEventName(eventName, viewID));
            }
            else
            {
                InvokeShowFeedbackPopupEvent(res);
            }

        }
        /// <summary>
        /// Calls ParseBase again on the same reply, then builds the event args from Status, Result,
        /// ResultTitle and PopUpTitleYN and raises the payment cancel-or-error event for this view.
        /// </summary>
        private void InvokeShowFeedbackPopupEvent(JsonObject res)
        {
            BillingLogger.Start();
            ParseBase(res);
            PayWithGatewayCancelOrErrorEventArgs args = new PayWithGatewayCancelOrErrorEventArgs(model.Status, model.Result, model.ResultTitle, model.PopUpTitleYN);
            EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_OR_ERROR, viewID), args);
        }
        #endregion
    }
}
