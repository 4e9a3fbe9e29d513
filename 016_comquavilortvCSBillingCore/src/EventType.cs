namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Numbering starts at 1, so a default-initialised value (0) matches no member.
    /// </summary>
    public enum ITEM_TYPE
    {
        SURSCRIPTION_NO_ITEM = 1,
        SURSCRIPTION_ITEM,
        PURCHASE_NO_ITEM,
        PURCHASE_ITEM
    }

    public enum PaymentState
    {
        eSuccess = 0,
        eFail,
        eCancel,
    }

    public enum PROMOTION_ITEM_TYPE
    {
        GIFT_CARD_AND_COUPON_NO_ITEM = 1,
        COUPON_ITEM,
        COUPON_FECH_FAIL,
        GIFT_CARD_ITEM,
        GIFT_CARD_FECH_FAIL
    }

    /// <summary>
    /// Each method is a distinct bit, so values can be OR-ed into a mask; eNull (0) sets no bit.
    /// </summary>
    public enum PaymethodType
    {
        eNull = 0,
        ePP = 0x1,
        eGCC = 0x2,
        eKCC = 0x4,
        eKPI = 0x8,
        eKSP = 0x10,
        eWSP = 0x20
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
