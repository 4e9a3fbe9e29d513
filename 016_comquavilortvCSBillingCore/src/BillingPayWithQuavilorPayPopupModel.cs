/*
 * Tracks the state of a payment popup: a popup status from one enum, a pending server request from
 * another, a payment status string, a timeout value, an initialized flag, and coupon and gift-card
 * sequence numbers.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPayWithQuavilorPayPopupModel : BillingBaseModel
    {
        public BillingPayWithQuavilorPayPopupModel()
        {
            PaymentStatus = "";
            IsInitialized = false;
            PopupStatus = PopupStatusType.NORMAL;
            WaitingServerRequest = ServerRequestType.NONE;
        }

        public enum PopupStatusType
        {
            /// <summary>
            /// NULL is zero and so the enum default, yet the constructor starts PopupStatus at
            /// NORMAL.
            /// </summary>
            NULL = 0,
            NORMAL = 1,
            CHECKOUT_FAILED = 2,
            PAYMENT_NOT_COMPELTE = 3,
            QuavilorPayWaitingForConnecting = 4,
            QuavilorPayFail = 5,
            QuavilorPayFailAfterConnecting = 6,
            eQuavilorPayStatusConnectionErr = 7,
            eQuavilorPayStatusItemNotAvailable = 8,
            eQuavilorPayStatusUnknownErr = 9,
        }
        public enum ServerRequestType
        {
            NONE = 0,
            DONE = 1,
            RETRY = 2,
            TIMEOUT = 3,
            CANCEL = 4
        }

        public string PaymentStatus { get; set; }

        /// <summary>
        /// TimeOfTimeout, CouponSeq and GiftCardSeq are not set in the constructor and so start at
        /// 0.
        /// </summary>
        public int TimeOfTimeout { get; set; }

        public bool IsInitialized { get; set; }

        public PopupStatusType PopupStatus { get; set; }

        public ServerRequestType WaitingServerRequest { get; set; }

        public int CouponSeq { get; set; }

        public int GiftCardSeq { get; set; }
    }
}
