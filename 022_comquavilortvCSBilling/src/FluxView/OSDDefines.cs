/*
 * Holds shared sizing, font and string-ID values for the billing screens, grouped by the component
 * or popup that uses them. Most values are static readonly fields, and a few are derived from
 * fields declared above them. Because C# runs static field initializers in the order they appear
 * in the file, a derived field must stay below its inputs; moving it above them would make it read
 * zero. Sizes are plain numbers with no unit in their type; only the QR pixel sizes are uint, and
 * a few padding values are UInt16.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Static holder that is never instantiated; renderers such as AddCardKoreaAuthRender read
    /// GUIDE_LAYOUT_PADDING and TEXT_FONTFAMILY_ONE400 from it.
    /// </summary>
    public static class OSDDefines
    {
        /// <summary>
        /// Declared as const rather than static readonly, so it is a compile-time constant and can
        /// be used where a constant expression is required.
        /// </summary>
        public const string STRING_ID_COM_SK_OK = "COM_SK_OK";

        /// <summary>
        ///  Basic
        /// </summary>
        public static readonly int SCREEN_W = 240;
        /// <summary>
        /// 240 by 135 is a 16:9 ratio, since 240 / 135 = 16 / 9.
        /// </summary>
        public static readonly int SCREEN_H = 135;
        public static readonly int TITLE_AREA_BG_H = 49;
        /// <summary>
        /// Derived: 49 + 21 = 70. This relies on TITLE_AREA_BG_H being initialized earlier in the
        /// file.
        /// </summary>
        public static readonly int TITLE_AREA_MAX_H = TITLE_AREA_BG_H + 21;
        public static readonly int IME_ENTRY_H = 17;
        /// <summary>
        /// Derived: 49 + 17 = 66. Both inputs must stay declared above this line.
        /// </summary>
        public static readonly int IME_H = TITLE_AREA_BG_H + IME_ENTRY_H;
        public static readonly int GUIDE_LAYOUT_PADDING = 5;
        public static readonly int GUIDE_LAYOUT_PADDING_TOP = 2;
        public static readonly int KNOX_LOGO_W = 27;
        public static readonly int KNOX_LOGO_H = 5;
        public static readonly int KNOX_LOGO_LAYOUT_PADDING_RIGHT = 8;
        public static readonly int KNOX_LOGO_LAYOUT_PADDING_BOTTOM = 7;

        /// <summary>
        /// Theme
        /// </summary>
        public static readonly String TEXT_FONTFAMILY_ONE700 = "QuavilorOneUI_700";
        /// <summary>
        /// Font family names from 700 down to 300; the numeric suffix orders them from heaviest to
        /// lightest, and the renderers assign them to TextWeight.
        /// </summary>
        public static readonly String TEXT_FONTFAMILY_ONE600 = "QuavilorOneUI_600";
        public static readonly String TEXT_FONTFAMILY_ONE500 = "QuavilorOneUI_500";
        public static readonly String TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
        public static readonly String TEXT_FONTFAMILY_ONE300 = "QuavilorOneUI_300";

        public static readonly int OMISSON_ORDER = 2;

        /// <summary>
        /// Component
        /// </summary>
        public static readonly int COMMON_LOADING_W = 12;
        public static readonly int COMMON_LOADING_H = 12;

        //basic popup
        public static readonly int COMMON_BASIC_POPUP_W = 121;
        public static readonly int COMMON_BASIC_POPUP_H = 55;
        //small popup
        public static readonly int COMMON_SMALL_POPUP_W = 89;
        public static readonly int COMMON_SMALL_POPUP_H = 39;
        /// <summary>
        /// The small popup's default height (39) equals its minimum, so it can only grow, up to
        /// COMMON_SMALL_POPUP_MAX_H (87).
        /// </summary>
        public static readonly int COMMON_SMALL_POPUP_MIN_H = 39;
        public static readonly int COMMON_SMALL_POPUP_MAX_H = 87;

        //other popup
        public static readonly int COMMON_POPUP_BOTTOM2_H = 60;

        public static readonly int COMMON_BG_TITLE_H = 18;
        public static readonly int COMMON_GUIDE_TEXT_W = 189;
        public static readonly int COMMON_GUIDE_TEXT_H = 6;
        public static readonly int SUBSCRIPTION_GUIDE_TEXT_H = 12;
        public static readonly int COMMON_NORMAL_BTN_W = 39;
        public static readonly int COMMON_NORMAL_BTN_H = 9;
        public static readonly int COMMON_SMALL_BTN_W = 9;
        public static readonly int COMMON_SMALL_BTN_H = 9;
        public static readonly int COMMON_SMALL_BTN_ICON_W = 5;
        public static readonly int COMMON_SMALL_BTN_ICON_H = 5;
        public static readonly int COMMON_TILE_BUTTON_H = 9;

        //Pin popup
        public static readonly int PAYMENT_PIN_POPUP_H = 66;
        public static readonly int PIN_POPUP_MESSAGE_H = 12;
        public static readonly int PIN_POPUP_MESSAGE_PIN_GAP = 2;
        public static readonly int PIN_POPUP_PIN_H = 11;

        //only Quavilor Pay use
        public static readonly int QUAVILOR_PAY_POPUP_H = 67;
        public static readonly int NOT_DELETE_CARD_POPUP_H = 88;

        //Zip code popup: card manage - edit card - edit zip code
        public static readonly int CREDIT_CARD_EDIT_ZIP_CODE_POPUP_H = 80;
        public static readonly int CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_W = 101;
        public static readonly int CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_H = 16;
        /// <summary>
        /// Maximum character count for the zip code input field, unlike the neighbouring width and
        /// height values.
        /// </summary>
        public static readonly int CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_TEXT_MAX_LEN = 10;
        public static readonly int PAY_NOW_INVALID_ZIP_CODE_POPUP_H = 80;

        //PAYAUTH POPUP
        public static readonly int PAYAUTH_POPUP_W = 161;
        public static readonly int PAYAUTH_POPUP_H = 97;

        //PAYPAL ICON BACKGROUND FOR POPUP
        public static readonly int PAYPAL_ICON_POPUP_W = 24;
        public static readonly int PAYPAL_ICON_POPUP_H = 9;

        //ADD_CARD_KOREA
        public static readonly int ADD_CARD_KOREA_IMAGE_W= 64;
        public static readonly int ADD_CARD_KOREA_IMAGE_H = 39;
        public static readonly int ADD_CARD_KOREA_INPUT_TEXT_W = 95;
        public static readonly int ADD_CARD_KOREA_INPUT_TEXT_H = 5;
        public static readonly int ADD_CARD_KOREA_INPUTFILED_W = 95;
        public static readonly int ADD_CARD_KOREA_INPUTFILED_H = 17;

        //ADD_CARD_ON_WEB
        public static readonly int ADD_CARD_ON_WEB_QR_CODE_W = 45;
        public static readonly int ADD_CARD_ON_WEB_QR_CODE_H = 45;
        /// <summary>
        /// These are uint and sit apart from the int layout sizes: the source size is 102 by 102,
        /// and the drawn pixel size is 360 by 360.
        /// </summary>
        public static readonly uint QR_CODE_SOURCE_W = 102;
        public static readonly uint QR_CODE_SOURCE_H = 102;
        public static readonly uint ADD_CARD_ON_WEB_QR_CODE_PIXEL_W = 360;
        public static readonly uint ADD_CARD_ON_WEB_QR_CODE_PIXEL_H = 360;
        public static readonly int ADD_CARD_ON_WEB_NOTICE_BG_W= 125;
        /// <summary>
        /// Lower bound for the notice background width; the usual width is 125, so this is 33
        /// narrower.
        /// </summary>
        public static readonly int ADD_CARD_ON_WEB_NOTICE_BG_MIN_W = 92;
        public static readonly int ADD_CARD_ON_WEB_NOTICE_BG_H = 10;
        
        // PURCHASEDROPDOWN
        public static readonly int PURCHASE_COUPON_DROPDOWN_W = 60;
        public static readonly int PURCHASE_COUPON_DROPDOWN_H = 9;
        public static readonly int PURCHASE_DROPDOWN_LIST_ITEM_H = 7;
        /// <summary>
        /// A count of dropdown list items, not a size, even though it sits with the dropdown
        /// dimensions.
        /// </summary>
        public static readonly int PURCHASE_DROPDOWN_LIST_ITEM_COUNT = 2;

        // PURCHASEITEM
        public static readonly int PURCHASE_DOWNLINE_ONE_W = 77;
        public static readonly int PURCHASE_DOWNLINE_TWO_W = 70;
        public static readonly int PURCHASE_DOWNLINE_IMAGE_H = 1;
        public static readonly int PURCHASE_ITEM_IMAGE_W = 34;
        public static readonly int PURCHASE_ITEM_IMAGE_H = 34;
        public static readonly int PURCHASE_ITEM_TITLE_W = 74;
        public static readonly int PURCHASE_ITEM_TITLE_H = 9;
        public static readonly int PURCHASE_NEXT_PAYDATE_W = 74;
        public static readonly int PURCHASE_NEXT_PAYDATE_H = 10;
        public static readonly int PURCHASE_ITEM_PRICE_LABEL_W = 40;
        public static readonly int PURCHASE_ITEM_PRICE_LABEL_H = 6;
        public static readonly int PURCHASE_ITEM_PRICE_VALUE_W = 23;
        public static readonly int PURCHASE_ITEM_PRICE_VALUE_H = 6;

        // PURCHASECMPT
        public static readonly int PURCHASECMPT_CMPT_IAMGE_W = 19;
        public static readonly int PURCHASECMPT_CMPT_IAMGE_H = 19;
        public static readonly int PURCHASECMPT_CMPT_TEXT_W = 189;
        public static readonly int PURCHASECMPT_CMPT_TEXT_H = 8;

        //PAYMENTMETHOD
        public static readonly int PAYMENT_METHOD_GRIDV_H = 71;

        /// <summary>
        /// Card info gridView
        /// </summary>
        public static readonly UInt16 PAYMENT_INFO_GRIDV_LEFT_PADDING = 4;
        /// <summary>
        /// These padding values are UInt16 while most sizes are int; adding them to an int gives an
        /// int, as PAYMENT_METHOD_GRIDV_MIN_H below does.
        /// </summary>
        public static readonly UInt16 PAYMENT_INFO_GRIDV_RIGHT_PADDING = 0;
        public static readonly UInt16 PAYMENT_INFO_GRIDV_SCROLL_BAR_WIDTH = 1;
        public static readonly UInt16 PAYMENT_INFO_GRIDV_TOP_PADDING = 2;
        public static readonly UInt16 PAYMENT_INFO_GRIDV_BOTTOM_PADDING = 2;
        public static readonly int PAYMENT_INFO_GRIDV_ROW_GAP = 2;
        public static readonly int PAYMENT_INFO_GRIDV_COLOUM_GAP = 2;
        public static readonly int PAYMENT_INFO_GRIDV_MAX_COLOUM_PORTRAIT = 3;
        /// <summary>
        /// Column limits: 4 in general and 3 for portrait. Four 40-wide items with three 2-wide
        /// gaps add up to 4*40 + 3*2 = 166.
        /// </summary>
        public static readonly int PAYMENT_INFO_GRIDV_MAX_COLOUM = 4;

        public static readonly int PAYMENT_INFO_GRIDV_ITEM_W = 40;
        public static readonly int PAYMENT_INFO_GRIDV_ITEM_H = 31;
        public static readonly int PAYMENT_INFO_GRIDV_ITEM_IAMGE_BG_W = 15;
        public static readonly int PAYMENT_INFO_GRIDV_ITEM_IAMGE_BG_H = 15;
        public static readonly int PAYMENT_INFO_GRIDV_ITEM_IAMGE_W = 10;
        public static readonly int PAYMENT_INFO_GRIDV_ITEM_IAMGE_H = 10;
        /// <summary>
        /// Focus growth factor; the two fields below multiply the item size by it.
        /// </summary>
        public static readonly float PAYMENT_INFO_GRIDV_ITEM_FOCUS_SCALE = 1.08f;
        /// <summary>
        /// int times float gives a float: 40 * 1.08 = 43.2.
        /// </summary>
        public static readonly float PAYMENT_INFO_GRIDV_ITEM_FOCUS_W = PAYMENT_INFO_GRIDV_ITEM_W * PAYMENT_INFO_GRIDV_ITEM_FOCUS_SCALE;
        /// <summary>
        /// 31 * 1.08 = 33.48. This float feeds the minimum grid height below.
        /// </summary>
        public static readonly float PAYMENT_INFO_GRIDV_ITEM_FOCUS_H = PAYMENT_INFO_GRIDV_ITEM_H * PAYMENT_INFO_GRIDV_ITEM_FOCUS_SCALE;
        public static readonly int PAYMENT_INFO_GRIDV_TEXT1_H = 5;
        public static readonly int PAYMENT_INFO_GRIDV_TEXT2_H = 4;
        public static readonly int PAYMENT_INFO_GRIDV_CHECKBOX_W = 4;
        public static readonly int PAYMENT_INFO_GRIDV_CHECKBOX_H = 4;
        /// <summary>
        /// The cast truncates 33.48 to 33, so the total is 2 + 33 + 2 = 37. It must stay below the
        /// padding and focus fields it reads.
        /// </summary>
        public static readonly int PAYMENT_METHOD_GRIDV_MIN_H = PAYMENT_INFO_GRIDV_TOP_PADDING + (int)PAYMENT_INFO_GRIDV_ITEM_FOCUS_H + PAYMENT_INFO_GRIDV_BOTTOM_PADDING;
        public static readonly int PAYMENT_METHOD_GRIDV_MIN_W = 119;

        public static readonly int PAYMENT_METHOD_GRIDV_SCROLL_BAR_FLUX_DEFAULT_GAP = 2;
        /// <summary>
        /// Two scroll bar gap choices: the FLUX default of 2 and the billing value of 3.
        /// </summary>
        public static readonly int PAYMENT_METHOD_GRIDV_SCROLL_BAR_BILLING_GAP = 3;

        //PROMOTION ITEM
        public static readonly int PROMOTION_ITEM_W = 165;
        public static readonly int PROMOTION_ITEM_H = 12;
        public static readonly int PROMOTION_ITEM_TOP_PANDING = 2;
        public static readonly int PROMOTION_ITEM_V1_H = 6;
        public static readonly int PROMOTION_ITEM_V1H5_W = 63;
        public static readonly int PROMOTION_ITEM_V2_H = 1;

        //HISTORY ITEM
        public static readonly int HISTORY_ITEM_W = 110;
        public static readonly int HISTORY_ITEM_H = 16;
        public static readonly int SURSCRIPTION_ITEM_W = 182;
        public static readonly int SURSCRIPTION_ITEM_H = 20;
        public static readonly int HISTORY_ITEM_TOP_PANDING = 2;
        public static readonly int HISTORY_ITEM_V1_H = 6;
        public static readonly int HISTORY_ITEM_V1H4_W = 38;
        public static readonly int HISTORY_ITEM_V1H5_W = 55;
        public static readonly int HISTORY_ITEM_V2_H = 1;

        // Card Management
        public static readonly int CARD_MANAGEMENT_ADD_CARD_BTN_W = 53;
        /// <summary>
        /// Typed UInt16 like the grid paddings, unlike the int item sizes next to it.
        /// </summary>
        public static readonly UInt16 CARD_MANAGEMENT_LIST_MARGIN_LEFT = 3;
        public static readonly int CARD_MANAGEMENT_ITEM_W = 165;
        public static readonly int CARD_MANAGEMENT_ITEM_H = 20;

        // ListView
        public static readonly int LISTV_SCROLLBAR_PADDING = 8;
        public static readonly UInt16 LISTV_SCROLLBAR_LEFT_PADDING = 8;

        // ContentLayout
        public static readonly int CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT = 3;
        public static readonly int CONTTENTLATOUT_PADDING_TOP = 5;
        public static readonly int CONTTENTLATOUT_PADDING_BOTTOM = 12;

        public static readonly int TEXT_TILE_LEFT_OR_RIGHT_PADDING = 3;
    }
}
