/*
 * Holds the event names as constants whose values repeat their own names. It also builds a
 * per-view name by appending an underscore and a view ID. AddCardOnTVView subscribes with the name
 * built from its own view ID, and its view model is constructed with that same ID.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Event names shared by the view models and the server request callbacks. A view's own copy of
    /// an event is the name joined with the view's ID, so views of one kind do not hear each other.
    /// </summary>
    public static class BillingEvent
    {
        public const string EVENT_CHECK_IF_ADDED_CARD_READY = "EVENT_CHECK_IF_ADDED_CARD_READY";
        public const string EVENT_CHECK_IF_TOKEN_CREATE_CB = "EVENT_CHECK_IF_TOKEN_CREATE_CB";
        public const string EVENT_REQUEST_AUTH_CODE_CB = "EVENT_REQUEST_AUTH_CODE_CB";
        public const string EVENT_REQUEST_AUTH_CODE_READY = "EVENT_REQUEST_AUTH_CODE_READY";
        public const string G = "G";
        public const string PAYMENT_AUTH_AUTH_CODE_CB = "PAYMENT_AUTH_AUTH_CODE_CB";
        public const string PAYMENT_AUTH_AUTH_CODE_READY = "PAYMENT_AUTH_AUTH_CODE_READY";
        public const string PAYMENT_AUTH_CHECK_PAY_STATUS_CB = "PAYMENT_AUTH_CHECK_PAY_STATUS_CB";
        public const string PAYMENT_AUTH_CHECK_PAY_STATUS_READY = "PAYMENT_AUTH_CHECK_PAY_STATUS_READY";
        public const string PAYMENT_AUTH_CODE_AGAIN_CB = "PAYMENT_AUTH_CODE_AGAIN_CB";
        public const string PAY_BY_AUTH_CANCEL_OR_ERROR = "PAY_BY_AUTH_CANCEL_OR_ERROR";
        public const string QR_FOR_PAYMENT_AUTH_CODE_CB = "QR_FOR_PAYMENT_AUTH_CODE_CB";
        public const string QR_FOR_PAYMENT_AUTH_CODE_READY = "QR_FOR_PAYMENT_AUTH_CODE_READY";
        public const string QR_FOR_PAYMENT_AUTH_STATUS_CB = "QR_FOR_PAYMENT_AUTH_STATUS_CB";
        public const string QR_FOR_PAYMENT_AUTH_STATUS_READY = "QR_FOR_PAYMENT_AUTH_STATUS_READY";
        public const string QR_FOR_PAYMENT_CANCEL_OR_ERROR = "QR_FOR_PAYMENT_CANCEL_OR_ERROR";
        public const string QR_FOR_PAYMENT_CANCEL_PAYMENT_CB = "QR_FOR_PAYMENT_CANCEL_PAYMENT_CB";
        public const string QR_FOR_PAYMENT_CANCEL_PAYMENT_READY = "QR_FOR_PAYMENT_CANCEL_PAYMENT_READY";
        public const string QR_FOR_PAYMENT_POLLING_STATUS_CB = "QR_FOR_PAYMENT_POLLING_STATUS_CB";
        public const string QR_FOR_PAYMENT_POLLING_STATUS_READY = "QR_FOR_PAYMENT_POLLING_STATUS_READY";
        public const string QR_FOR_SETUP_PIN_AUTH_CODE_CB = "QR_FOR_SETUP_PIN_AUTH_CODE_CB";
        public const string QR_FOR_SETUP_PIN_AUTH_CODE_READY = "QR_FOR_SETUP_PIN_AUTH_CODE_READY";
        public const string QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_CB = "QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_CB";
        public const string QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_READY = "QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_READY";
        public const string QR_FOR_SETUP_PIN_POLLING_STATUS_CB = "QR_FOR_SETUP_PIN_POLLING_STATUS_CB";
        public const string QR_FOR_SETUP_PIN_POLLING_STATUS_READY = "QR_FOR_SETUP_PIN_POLLING_STATUS_READY";
        public const string REGISTER_PHONE_NUM_READY = "REGISTER_PHONE_NUM_READY";

        /// <summary>
        /// "EVENT_REQUEST_AUTH_CODE_READY" with view ID "12" gives
        /// "EVENT_REQUEST_AUTH_CODE_READY_12". A null or empty viewID gives the name plus a
        /// trailing underscore, so all views without an ID share one name. Subscriber and sender
        /// must use the same ID, or the event is never heard.
        /// </summary>
        public static string GetUniqueEventName(string eventName, string viewID)
        {
            // This is plain concatenation with no escaping, so "A" with "B_C" and "A_B" with "C"
            // both give "A_B_C".
            return eventName + "_" + viewID;
        }
    }
}
