/*
 * Enumerations of billing states and codes, most of whose members are aliases that share a value
 * with an earlier member. Because aliases are equal values, code that compares or switches on them
 * cannot tell names like REFUND and ITEM_PURCHASE apart, and a switch may not list two aliases of
 * one value as separate cases.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Starts at 1, so the four base members are 1 to 4 and a default of 0 matches no name; REFUND
    /// equals PURCHASE_ITEM (4) and UNSUBSCRIPTION equals SURSCRIPTION_ITEM (2).
    /// </summary>
    public enum ITEM_TYPE
    {
        SURSCRIPTION_NO_ITEM = 1,
        SURSCRIPTION_ITEM,
        PURCHASE_NO_ITEM,
        PURCHASE_ITEM,
        ITEM_SUBSCRIPTION = SURSCRIPTION_ITEM,
        ITEM_PURCHASE = PURCHASE_ITEM,
        ITEM_NO_SUBSCRIPTION_ITEM = SURSCRIPTION_NO_ITEM,
        ITEM_NO_PURCHASE_ITEM = PURCHASE_NO_ITEM,
        NO_ITEM_PURCHASE_HISTORY = PURCHASE_NO_ITEM,
        NO_ITEM = SURSCRIPTION_NO_ITEM,
        REFUND = PURCHASE_ITEM,
        UNSUBSCRIPTION = SURSCRIPTION_ITEM,
    }

    public enum PaymentState
    {
        eSuccess = 0,
        eFail,
        eCancel,
        // None: nothing pending (idle, a payment or a deep link done); the pause leaves it and
        // OnTerminate answers it as ePayStateSuccess. A launch starts as ePayStateSuccess, a value of
        // its own that is not idle, so the pause marks it WinExit (cancelled) unless a payment or a
        // deep link's OK made it idle.
        None = eSuccess,
        NONE = None,
        eIdle = None,
        eUnknown = None,
        PaymentNoAction = None,
        Success = eSuccess,
        PAYMENT_STATE_SUCCESS = eSuccess,
        /// <summary>
        /// Set to eCancel + 1, which is 3, so it equals no other member, even though Success and
        /// PAYMENT_STATE_SUCCESS are 0.
        /// </summary>
        ePayStateSuccess = eCancel + 1,
        Complete = eSuccess,
        PaymentCompleted = eSuccess,
        CardAdded = eSuccess,
        Cancel = eCancel,
        Cancelled = eCancel,
        CLIENT_CACNEL = eCancel,
        ePayStateCancel = eCancel,
        PaymentUserCancel = eCancel,
        WinExit = eCancel,
        ePayStateFail = eFail,
        PAYMENT_STATE_FAIL_TIMEOUT = eFail,
        eFailVerifyLater = eFail,
        CardAddFailed = eFail,
    }

    public enum PROMOTION_ITEM_TYPE
    {
        GIFT_CARD_AND_COUPON_NO_ITEM = 1,
        COUPON_ITEM,
        COUPON_FECH_FAIL,
        GIFT_CARD_ITEM,
        GIFT_CARD_FECH_FAIL,
        Coupon = COUPON_ITEM,
        COUPON_CODE = COUPON_ITEM,
        NoCoupon = GIFT_CARD_AND_COUPON_NO_ITEM,
        NO_ITEM = GIFT_CARD_AND_COUPON_NO_ITEM,
        Error = COUPON_FECH_FAIL,
        FETCH_LIST_FAILED = COUPON_FECH_FAIL,
        NetworkError = COUPON_FECH_FAIL,
    }

    /// <summary>
    /// Each base value is a single bit (0x1, 0x2, 0x4 and on), so values can be tested with a bit
    /// mask; several names, such as CREDIT_CARD and StoredCreditCard, are the same bit 0x2.
    /// </summary>
    public enum PaymethodType
    {
        eNull = 0,
        ePP = 0x1,
        eGCC = 0x2,
        eKCC = 0x4,
        eKPI = 0x8,
        eKSP = 0x10,
        eWSP = 0x20,
        None = eNull,
        eNone = eNull,
        CREDIT_CARD = eGCC,
        Card = eGCC,
        CreditCard = eGCC,
        StoredCreditCard = eGCC,
        StoredKorCreditCard = eKCC,
        PAYPAL = ePP,
        PayPal = ePP,
        QuavilorPay = eWSP,
        QUAVILORPAY = eWSP,
        QUAVILORPAY_V2 = eKSP,
        UNIT_QUAVILOR_PAY = eWSP,
        QuavilorCard = eKSP,
        PAYPAL_VIA_INICIS = 0x40,
        DIRECT_CARRIER = 0x80,
        UnionCard = eKCC,
        WEIXIN_PAY = 0x200,
        UNIT_GROUP = 0x400,
    }

    public enum NetworkErrorType
    {
        NULL,
        SERVER_UNDER_MAINTENANCE,
        NETWORK_NOT_CONNECTED,
        NETWORK_UNAVAILABLE,
        WIFI_NOT_ENABLED,
        UNDEFINED_ERROR
    }

    public enum ScreenRotationType
    {
        Portrait = 0,
        Landscape
    }
}
