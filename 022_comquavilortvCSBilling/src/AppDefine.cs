using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling
{
    /// <summary>
    /// Text resource IDs the views ask CommonReosurce for; each value is the resource's name.
    /// </summary>
    public static class BillingTextTable
    {
        public const string COM_SID_ADD_CREDIT_DEBIT_CARD = "COM_SID_ADD_CREDIT_DEBIT_CARD";
        public const string COM_SID_CANCEL = "COM_SID_CANCEL";
        public const string COM_SID_CREDIT_DEBIT_CARD = "COM_SID_CREDIT_DEBIT_CARD";
        public const string COM_SID_INFORMATION_KR_AENNAE = "COM_SID_INFORMATION_KR_AENNAE";
        public const string COM_SID_ZIP_CODE = "COM_SID_ZIP_CODE";
        public const string COM_TV_SID_OK = "COM_TV_SID_OK";
        public const string SID_DELETE = "SID_DELETE";
        public const string TV_SID_BILLING_CBMAR_NOT_DELETE_CARD_QUAVILOR_DEVICE = "TV_SID_BILLING_CBMAR_NOT_DELETE_CARD_QUAVILOR_DEVICE";
        public const string TV_SID_BILLING_DELETE_THIS_CARD = "TV_SID_BILLING_DELETE_THIS_CARD";
        public const string TV_SID_BILLING_MIX_CAMAY_NO_AVAILABLE_DOT = "TV_SID_BILLING_MIX_CAMAY_NO_AVAILABLE_DOT";
        public const string TV_SID_BILLING_MIX_ZIP_CODE_FOR_THIS_CARD = "TV_SID_BILLING_MIX_ZIP_CODE_FOR_THIS_CARD";
        public const string TV_SID_BILLING_SELECT_CHANGE_ZIP_CODE = "TV_SID_BILLING_SELECT_CHANGE_ZIP_CODE";
        public const string TV_SID_BILLING_SUBSCRIPTION_LIST = "TV_SID_BILLING_SUBSCRIPTION_LIST";
        public const string TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED = "TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED";
    }

    /// <summary>
    /// Server status values the QR and PayPal views compare with their view model's fields.
    /// </summary>
    public static class AppDefine
    {
        public static class ResultCode
        {
            public const string Success = CommonDefines.CHECKOUT_SERVER_RESPONSE_STATUS_OK;
        }

        public static class PaymentStatus
        {
            public const string SUCCESS = CommonDefines.QR_PAYMENT_STATUS_SUCCESS;
            public const string ONGOING = CommonDefines.QR_PAYMENT_STATUS_ON_GOING;
            public const string FAIL_PAYMENT = CommonDefines.QR_PAYMENT_STATUS_FAIL;
            public const string FAIL_TIMEOUT = CommonDefines.QR_PAYMENT_STATUS_FAIL_TIMEOUT;
        }

        public static class TokenCheckStatus
        {
            public const string BEFORE = CommonDefines.GCC_TOKEN_AUTH_IN_PROGRESS;
            public const string ONGOING = CommonDefines.GCC_TOKEN_CREATION_IN_PROGRESS;
            public const string COMPLETE = CommonDefines.GCC_TOKEN_CREATION_SUCCESS;
        }

        public static class PurchasePayMethod
        {
            public const string PP = CommonDefines.SERVER_PAYMETHOD_PP;
        }
    }

    /// <summary>
    /// Card token states of the QR card registration, as the server reports them.
    /// </summary>
    public static class BLTokenStatus
    {
        public const string TOKEN_NEED_ADDITIONAL_INFO = CommonDefines.GCC_TOKEN_AUTH_IN_PROGRESS;
        public const string TOKEN_ADDING = CommonDefines.GCC_TOKEN_CREATION_IN_PROGRESS;
        public const string TOKEN_EXIST = CommonDefines.GCC_TOKEN_CREATION_SUCCESS;
    }

    public static class BillingResponseCodes
    {
        public const string CODE_SUCCESS = CommonDefines.CHECKOUT_SERVER_RESPONSE_STATUS_OK;
    }

    public static class BillingDefines
    {
        /// <summary>Remote key names.</summary>
        public static class Key
        {
            public const string XF86Back = "XF86Back";
        }
    }

    /// <summary>
    /// Where a result popup's close leads, as its feedback code: back to the previous page, or
    /// nowhere (the popup only closes).
    /// </summary>
    public enum ResultCloseMoveTo
    {
        ToPreviousPage = PopupFeedbackReturnCode.Back,
        NotMove = FeedbackReturnMode.NONE,
    }
}
