/*
 * Holds the shared state and event wiring for QR-based billing screens: one BillingQRBaseModel,
 * read back through read-only properties, plus a view ID, a payment manager and an optional coupon
 * sequence and product detail. Every constructor logs the view ID, chooses a payment manager and
 * calls an Init overload. Init creates a fresh model, stores it in both model and baseModel, and
 * registers handlers on EventMediator under event names built from the view ID. A request passes
 * one of those names to serverAPIRequestManager as its callback, and the matching handler parses
 * the JSON reply into the model and triggers a READY event. Dispose removes the same handlers, so
 * viewID must not change between registration and Dispose.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using static com.quavilor.tv.CSBilling.Core.Utils;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingQRBaseViewModel : BillingBaseViewModel
    {
        /// <summary>
        /// Init assigns this same instance to baseModel, so the base class and this class share one
        /// model object; every constructor calls Init, so the properties below never see a null
        /// model after construction.
        /// </summary>
        protected BillingQRBaseModel model;
        /// <summary>
        /// Suffix for every event name passed to GetUniqueEventName; registrations, callbacks and
        /// READY events all depend on it.
        /// </summary>
        protected string viewID = "";
        protected IPaymentManager paymentManager;
        /// <summary>
        /// Stays -1 unless set through Init(int, ProDetail).
        /// </summary>
        protected int couponSeq = -1;

        /// <summary>
        /// Null unless a constructor passes a product detail through Init.
        /// </summary>
        protected ProDetail proDetail;

        /// <summary>
        /// Each property reads the model on every access; it reflects the latest reply parsed, not
        /// a snapshot.
        /// </summary>
        public string AuthCode => model.AuthCode;
        public string CheckoutDomain => model.CheckoutDomain;
        public string QrCode => model.QrCode;
        public string Timeout => model.Timeout;
        public string TokenStatus => model.TokenStatus;
        public string PaymentStatus => model.PaymentStatus;
        public string CardId => model.CardId;
        public string DeeplinkUrl => model.DeeplinkUrl;
        public string MaxRetryCount => model.MaxRetryCount;
        public bool IsPinExist => model.IsPinExist;
        public string WebBillingClientPayUrl => model.WebBillingClientPayUrl;
        public string WebBillingClientPinUrl => model.WebBillingClientPinUrl;
        public string InvoiceId => model.InvoiceId;
        public string PinStatus => model.PinStatus;

        #region Constructor
        /// <summary>
        /// Uses the singleton payment manager; the request manager is whatever the parameterless
        /// base constructor provides.
        /// </summary>
        public BillingQRBaseViewModel(string viewID)
        {
            BillingLogger.Info("ID: " + viewID);
            paymentManager = PaymentManager.Instance;
            Init(viewID);
        }

        /// <summary>
        /// Injection path: the request manager goes to the base constructor and the payment manager
        /// is taken as given instead of the singleton.
        /// </summary>
        public BillingQRBaseViewModel(string viewID, IRequestManager requestManager, IPaymentManager testPaymentManager) : base(requestManager)
        {
            BillingLogger.Info("ID: " + viewID);
            paymentManager = testPaymentManager;
            Init(viewID);
        }
        /// <summary>
        /// viewID is assigned here because Init(int, ProDetail) does not take one, and it must be
        /// set before Init so that SetEventMediator builds the right names.
        /// </summary>
        public BillingQRBaseViewModel(string viewID, int CouponSeq, ProDetail proDetail)
        {
            BillingLogger.Info("ID: " + viewID);
            this.viewID = viewID;
            this.serverAPIRequestManager = RequestManager.Instance;
            paymentManager = PaymentManager.Instance;
            Init(CouponSeq, proDetail);
        }

        /// <summary>
        /// Same as the previous constructor, except that the request manager is injected while the
        /// payment manager is still the singleton.
        /// </summary>
        public BillingQRBaseViewModel(string viewID, int CouponSeq, ProDetail proDetail, IRequestManager requestManager)
        {
            BillingLogger.Info("ID: " + viewID);
            this.viewID = viewID;
            this.serverAPIRequestManager = requestManager;
            paymentManager = PaymentManager.Instance;
            Init(CouponSeq, proDetail);
        }

        /// <summary>
        /// Register event listener like event bus
        /// </summary>
        private void SetEventMediator()
        {
            // Each handler is registered under the event constant combined with viewID, so a reply
            // is delivered only to handlers registered with the same view ID.
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_REQUEST_AUTH_CODE_CB, viewID), OnRequestAuthCodeCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_TOKEN_CREATE_CB, viewID), OnCheckIfTokenCreateCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_AUTH_CODE_CB, viewID), OnRequestPayAuthCodeCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_CODE_AGAIN_CB, viewID), OnRequestPayAuthCodeAgainCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_CHECK_PAY_STATUS_CB, viewID), OnPayAuthStatusCB);
            //For QR Auth Code, Payment and Setup PIN
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_CODE_CB, viewID), OnQRForPaymentAuthCodeCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_STATUS_CB, viewID), OnQRForPaymentAuthStatusCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_POLLING_STATUS_CB, viewID), OnQRForPaymentPollingStatusCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_PAYMENT_CB, viewID), OnCancelQRPaymentCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_CB, viewID), OnQRForSetupPINAuthCodeCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_CB, viewID), OnQRForSetupPINAuthCodeStatusCB);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_POLLING_STATUS_CB, viewID), OnQRForSetupPINPollingStatusCB);
        }

        /// <summary>
        /// Unregister event listener
        /// </summary>
        private void UnSetEventMediator()
        {
            // Must mirror SetEventMediator entry for entry; a handler added there but not here
            // stays registered after Dispose.
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_REQUEST_AUTH_CODE_CB, viewID), OnRequestAuthCodeCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_TOKEN_CREATE_CB, viewID), OnCheckIfTokenCreateCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_AUTH_CODE_CB, viewID), OnRequestPayAuthCodeCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_CODE_AGAIN_CB, viewID), OnRequestPayAuthCodeAgainCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_CHECK_PAY_STATUS_CB, viewID), OnPayAuthStatusCB);
            //For QR Auth Code, Payment and Setup PIN
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_CODE_CB, viewID), OnQRForPaymentAuthCodeCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_STATUS_CB, viewID), OnQRForPaymentAuthStatusCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_POLLING_STATUS_CB, viewID), OnQRForPaymentPollingStatusCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_PAYMENT_CB, viewID), OnCancelQRPaymentCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_CB, viewID), OnQRForSetupPINAuthCodeCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_CB, viewID), OnQRForSetupPINAuthCodeStatusCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_POLLING_STATUS_CB, viewID), OnQRForSetupPINPollingStatusCB);
        }

        /// <summary>
        /// Only unregisters handlers; the model and its parsed values are left as they are.
        /// </summary>
        public void Dispose()
        {
            UnSetEventMediator();
        }

        #endregion

        #region Public functions
        /// <summary>
        /// True only when CreditCardProcessType is exactly "2"; any other value, including null,
        /// gives false.
        /// </summary>
        public bool IsAddCardOnTVButtonHide() => paymentManager.CreditCardProcessType == "2";

        /// <summary>
        /// These request methods do nothing in this class, so calling one on a subclass that does
        /// not override it sends no request and no callback ever arrives.
        /// </summary>
        public virtual void GetPayAuthCode() { }
        public virtual void GetQRPayAuthCode(string lastAuthCode) { }
        public virtual void GetQRForSetupPINAuthCode(string lastAuthCode) { }

        public virtual void GetQRForSetupPINAuthStatus(string authCode) { }
        public virtual void GetPayAuthStatus(string authCode) { }
        public virtual void PollingStatus(string authCode) { }
        public virtual void CancelQRPayment(string lastAuthCode) { }
        public virtual void GetPayAuthCodeAgain() { }
        public virtual void CheckIfTokenCreate(string code) { }

        /// <summary>
        /// The reply comes back to OnRequestAuthCodeCB because this callback name is the one
        /// registered for it in SetEventMediator.
        /// </summary>
        public void GetAuthCode(string paymethod)
        {
            serverAPIRequestManager.GetAuthCode(paymethod, BillingEvent.GetUniqueEventName(BillingEvent.EVENT_REQUEST_AUTH_CODE_CB, viewID));
        }

        #endregion

        #region Init

        /// <summary>
        /// viewID is set before SetEventMediator because the registered names are built from it.
        /// </summary>
        protected void Init(string viewID)
        {
            this.viewID = viewID;
            baseModel = model = new BillingQRBaseModel();
            SetEventMediator();
        }

        /// <summary>
        /// Does not set viewID; callers assign it beforehand. With no arguments, couponSeq becomes
        /// -1 and proDetail null.
        /// </summary>
        protected void Init(int CouponSeq = -1, ProDetail proDetail = null)
        {
            baseModel = model = new BillingQRBaseModel();
            this.proDetail = proDetail;
            couponSeq = CouponSeq;
            SetEventMediator();
        }

        /// <summary>
        /// Leaves couponSeq unchanged, so it keeps -1 unless it was set earlier.
        /// </summary>
        protected void Init(ProDetail proDetail = null)
        {
            baseModel = model = new BillingQRBaseModel();
            this.proDetail = proDetail;
            SetEventMediator();
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Overwrites only these five fields; any other field keeps the value from an earlier
        /// reply.
        /// </summary>
        protected void SetModelData(JsonObject res)
        {
            model.AuthCode = Utils.JsonParser.ParsingString(res, "authCode");
            model.CheckoutDomain = Utils.JsonParser.ParsingString(res, "checkoutDomain");
            model.QrCode = Utils.JsonParser.ParsingString(res, "qrCode");
            model.Timeout = Utils.JsonParser.ParsingString(res, "timeout");
            model.DeeplinkUrl = Utils.JsonParser.ParsingString(res, "deeplinkUrl");
        }

        /// <summary>
        /// READY is triggered even when ParsingToken returns early or the status is not "100000",
        /// so listeners see whatever the model holds at that moment.
        /// </summary>
        protected void OnRequestAuthCodeCB(object obj)
        {
            ParsingToken(obj);
            EventMediator.Trigger(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_REQUEST_AUTH_CODE_READY, viewID));
        }

        /// <summary>
        /// Accepts only a string payload. JsonNode.Parse throws on malformed JSON, and AsObject
        /// throws when the root is not an object.
        /// </summary>
        protected void ParsingToken(object obj)
        {
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status: " + model.Status);
            // Only a status of exactly "100000" copies the payload fields into the model; other
            // statuses leave the earlier values in place.
            if ("100000" == model.Status)
            {
                SetModelData(res);
            }
        }
        #endregion

        #region Interface EventHandlers
        /// <summary>
        /// Default no-op handlers; they are registered anyway, so an unhandled reply is simply
        /// dropped.
        /// </summary>
        protected virtual void OnRequestPayAuthCodeCB(object obj) { }
        protected virtual void OnRequestPayAuthCodeAgainCB(object obj) { }
        protected virtual void OnPayAuthStatusCB(object obj) { }
        protected virtual void OnCheckIfTokenCreateCB(object obj) { }
        protected virtual void OnQRForPaymentAuthCodeCB(object obj) { }
        protected virtual void OnQRForPaymentAuthStatusCB(object obj) { }
        protected virtual void OnQRForPaymentPollingStatusCB(object obj) { }
        protected virtual void OnQRForSetupPINAuthCodeCB(object obj) { }
        protected virtual void OnQRForSetupPINAuthCodeStatusCB(object obj) { }
        protected virtual void OnQRForSetupPINPollingStatusCB(object obj) { }
        protected virtual void OnCancelQRPaymentCB(object obj) { }
        #endregion
    }
}
