namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Text resource IDs for CommonReosurce.GetTextResource; each value is the resource's name.
    /// </summary>
    public static class TextResourceID
    {
        public const string COM_SID_FREE_M_FREE_ABBR_6 = "COM_SID_FREE_M_FREE_ABBR_6";
        public const string COM_SID_NEXT_PAYMENT_DATE = "COM_SID_NEXT_PAYMENT_DATE";
        public const string TV_SID_ACCOUNT_MIX_CCAPR_SCAN_QR_CODE_APP = "TV_SID_ACCOUNT_MIX_CCAPR_SCAN_QR_CODE_APP";
        public const string TV_SID_MIX_MONTH_DATE_YEAR = "TV_SID_MIX_MONTH_DATE_YEAR";
        public const string TV_SID_MOBILE_DEVICE_LOWER = "TV_SID_MOBILE_DEVICE_LOWER";
        public const string TV_SID_MULTIVIEW_CAAUG_CAM = "TV_SID_MULTIVIEW_CAAUG_CAM";
    }

    /// <summary>
    /// Digits of each part of a "yyyyMMdd" date the server sends.
    /// </summary>
    public static class Period
    {
        public const int YEAR_LENGTH = 4;
        public const int MONTH_LENGTH = 2;
        public const int DAY_LENGTH = 2;
    }
}
