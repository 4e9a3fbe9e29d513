/*
 * Runs the QR flow for setting up a PIN, following the same request, callback and READY pattern as
 * the payment view model. The auth-code and auth-status handlers update the model only when the
 * status is "100000" and otherwise raise PAY_BY_AUTH_CANCEL_OR_ERROR. The polling handler copies
 * pinStatus and fires READY on every string reply. There is no cancel request, and the parsing and
 * error helpers are private copies kept in this class.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using static com.quavilor.tv.CSBilling.Core.Utils;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingQRForSetupPINViewModel : BillingQRBaseViewModel
    {
        #region Constructor
        public BillingQRForSetupPINViewModel(string viewID) : base(viewID)
        {
            BillingLogger.Info();
        }
        public BillingQRForSetupPINViewModel(string viewID, IRequestManager requestManager, IPaymentManager testPaymentManager) : base(viewID, requestManager, testPaymentManager)
        {
            BillingLogger.Info();
        }
        #endregion

        #region Request APIs
        /// <summary>
        /// Sends lastAuthCode, which is empty by default, with the callback name that
        /// OnQRForSetupPINAuthCodeCB is registered under.
        /// </summary>
        public override void GetQRForSetupPINAuthCode(string lastAuthCode = "")
        {
            serverAPIRequestManager.GetQRForSetupPINAuthCode(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_CB, viewID), lastAuthCode);
        }

        public override void GetQRForSetupPINAuthStatus(string authCode)
        {
            serverAPIRequestManager.GetQRForSetupPINAuthStatus(authCode, BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_CB, viewID));
        }

        /// <summary>
        /// Same server call as GetQRForSetupPINAuthStatus; the polling callback name sends the
        /// reply to the handler that skips the status check.
        /// </summary>
        public override void PollingStatus(string authCode)
        {
            serverAPIRequestManager.GetQRForSetupPINAuthStatus(authCode, BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_POLLING_STATUS_CB, viewID));
        }
        #endregion

        #region Interface EventHandlers
        protected override void OnQRForSetupPINAuthCodeCB(object obj)
        {
            BillingLogger.Info();
            AuthCodeCB(obj, BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_READY);
        }

        /// <summary>
        /// Unlike the payment version, this copies webBillingClientPinUrl and does not read
        /// maxRetryCount or isPinExist, so those model fields keep their earlier values.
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
            BillingLogger.Info("status:" + model.Status + " ");
            if (model.Status == "100000")
            {
                model.AuthCode = Utils.JsonParser.ParsingString(res, "authCode");
                model.WebBillingClientPinUrl = Utils.JsonParser.ParsingString(res, "webBillingClientPinUrl");
                model.DeeplinkUrl = Utils.JsonParser.ParsingString(res, "deeplinkUrl");
                model.QrCode = Utils.JsonParser.ParsingString(res, "qrCode");
                model.Timeout = Utils.JsonParser.ParsingString(res, "timeout");
                EventMediator.Trigger(BillingEvent.GetUniqueEventName(eventName, viewID));
            }
            else
            {
                InvokeShowFeedbackPopupEvent(res);
            }
        }

        protected override void OnQRForSetupPINAuthCodeStatusCB(object obj)
        {
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status:" + model.Status + " ");
            // pinStatus is updated and READY fired only for status "100000"; otherwise the error
            // event is raised.
            if (model.Status == "100000")
            {
                model.PinStatus = Utils.JsonParser.ParsingString(res, "pinStatus");
                EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_READY, viewID));
            }
            else
            {
                InvokeShowFeedbackPopupEvent(res);
            }
        }

        protected override void OnQRForSetupPINPollingStatusCB(object obj)
        {
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status:" + model.Status);
            // Overwritten on every reply whatever the status, and READY follows each time.
            model.PinStatus = Utils.JsonParser.ParsingString(res, "pinStatus");
            EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_POLLING_STATUS_READY, viewID));
        }

        /// <summary>
        /// Same as the payment helper except that it raises PAY_BY_AUTH_CANCEL_OR_ERROR instead of
        /// the QR payment error event.
        /// </summary>
        private void InvokeShowFeedbackPopupEvent(JsonObject res)
        {
            BillingLogger.Start();
            ParseBase(res);
            PayWithGatewayCancelOrErrorEventArgs args = new PayWithGatewayCancelOrErrorEventArgs(model.Status, model.Result, model.ResultTitle, model.PopUpTitleYN);
            EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.PAY_BY_AUTH_CANCEL_OR_ERROR, viewID), args);
        }
        #endregion
    }
}
