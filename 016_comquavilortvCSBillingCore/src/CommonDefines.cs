/*
 * Shared constants for the billing app: enums for title styles, pay-method ordering, auth-code
 * clicks and launch types, plus the string codes exchanged with the checkout server for pay
 * methods, card types, product types, statuses and client callbacks. Most codes are strings rather
 * than numbers, so they are compared as text and leading zeros such as in "0112333" are kept. Two
 * static arrays group some of the status constants into sets. Several path constants point into
 * the app's writable data folder, such as the QR image file that CreateQRCodeImage overwrites.
 */
using System;

namespace com.quavilor.tv.CSBilling.Core
{
  public static class CommonDefines
  {
    public const string APPNAME = "com.quavilor.tv.CSBilling";
    public const string BILLING_TV_VERSION = "3.5";

    public enum TitleBGType
    {
      eBg1 = 0,
      eBg2 = 1,
      eBg3 = 2,
    };

    public enum TitleTextType
    {
      eTextNormal = 0,
      eTextSmall = 1,
      eTextError = 2,
      eTextURL = 3,
    };

    /// <summary>
    /// Values run from 1 to 6 with NULL last; the enum has no entry for KSP or WSP, and nothing
    /// here ties it to the pay-method strings below.
    /// </summary>
    public enum SortingPriority
    {
      PP = 1,
      KCC = 2,
      KPI = 3,
      QUAVILOR_PAY = 4,
      GCC = 5,
      NULL = 6,
    };

    /// <summary>
    /// The feedback codes are 0, 1 and 9, so they are separate codes, not a range.
    /// </summary>
    public const int FEEDBACK_ACTION_CODE_EXIT = 0;
    public const int FEEDBACK_ACTION_CODE_STAY = 1;
    public const int FEEDBACK_ACTION_CODE_SIGNIN = 9;

    public const string SERVER_PAYMETHOD_NULL = "";
    public const string SERVER_PAYMETHOD_PP   = "PP";
    public const string SERVER_PAYMETHOD_GCC  = "GCC";
    public const string SERVER_PAYMETHOD_KCC  = "KCC";
    public const string SERVER_PAYMETHOD_KPI  = "KPI";
    public const string SERVER_PAYMETHOD_KSP = "KSP";
    public const string SERVER_PAYMETHOD_WSP = "WSP";

    /// <summary>
    /// Pay process types are the strings "1" to "7"; GCC has two of them (TV and second screen),
    /// and every other method has one.
    /// </summary>
    public const string SERVER_PAYPROCESS_TYPE_GCCTV = "1";
    public const string SERVER_PAYPROCESS_TYPE_GCCSECSCREEN = "2";
    public const string SERVER_PAYPROCESS_TYPE_KCC = "3";
    public const string SERVER_PAYPROCESS_TYPE_KPI = "4";
    public const string SERVER_PAYPROCESS_TYPE_PP = "5";
    public const string SERVER_PAYPROCESS_TYPE_KSP = "6";
    public const string SERVER_PAYPROCESS_TYPE_WSP = "7";

    /// <summary>
    /// Card type codes are three-digit strings with leading zeros ("001", "033"); turning them into
    /// integers would drop the zeros.
    /// </summary>
    public const string SERVER_CC_TYPE_VISA = "001";
    public const string SERVER_CC_TYPE_MASTERCARD = "002";
    public const string SERVER_CC_TYPE_AMERICANEXPRESS = "003";
    public const string SERVER_CC_TYPE_DISCOVER = "004";
    public const string SERVER_CC_TYPE_JCB = "005";
    public const string SERVER_CC_TYPE_DINERS_CLUB = "006";
    public const string SERVER_CC_TYPE_VISAELECTRON = "033";
    
    /// <summary>
    /// The name starts with "card/", so CommonReosurce.GetLocalImageResourceURL takes its card
    /// branch and keeps the ".svg" extension as given, under the current theme folder.
    /// </summary>
    public const string DEFAULT_CC_NAME = "card/default_24.svg";

    /// <summary>
    /// These share values with SERVER_PURCHASE_HISTORY_REQ_SUB and NON_SUB below; the purchase set
    /// adds "0" for all records.
    /// </summary>
    public const string SERVER_HISTORY_REQ_SUB = "1";
    public const string SERVER_HISTORY_REQ_NONSUB = "2";

    public const string QUAVILOR_PAY_KEY_NAME = "quavilorPayInfo";

    /// <summary>
    /// The two vendor spellings are distinct strings, so an equality test against one does not
    /// match the other.
    /// </summary>
    public const string SERVER_KR_PAY_VENDOR_INICIS = "INICIS";
    public const string SERVER_KR_PAY_VENDOR_KG_INICIS = "KG INICIS";

    public const int SERVER_HISTORY_REQUEST_PAGE_SIZE = 48;

    public const string SERVER_PURCHASE_HISTORY_REQ_ALL = "0";
    public const string SERVER_PURCHASE_HISTORY_REQ_SUB = "1";
    public const string SERVER_PURCHASE_HISTORY_REQ_NON_SUB = "2";

    /// <summary>
    /// The alias members share values with the e-prefixed ones (NONE is eNull, BACK is eXF86Back),
    /// so both names compare equal. ePressCancel has no alias. Because values repeat, Enum.ToString
    /// on a shared value may return either name.
    /// </summary>
    public enum AuthCodeClickType
    {
      eNull = 0,
      ePressContinue = 1,
      ePressGetNewCode = 2,
      ePressCancel = 3,
      eXF86Back = 4,
        NONE = eNull,
        CONTINUE = ePressContinue,
        NEW_CODE = ePressGetNewCode,
        BACK = eXF86Back,
    }

    public const int PINCODE_CHECK_10_TIMES = 10;

    #region For OTP KG INICIS KOREAN GCC
    /// <summary>
    /// The KCC and GCC token codes reuse the same strings with different meanings. For example,
    /// "001" means creation completed for KCC but auth in progress for GCC, so a code must be read
    /// together with its pay method.
    /// </summary>
    public const string KCC_TOKEN_CREATION_COMPLETED = "001";
    public const string KCC_TOKEN_ONGOING = "002";
    public const string KCC_TOKEN_AUTHENTICATION_FAILED = "003";
    public const string KCC_TOKEN_FAILED_TO_CREATE = "004";

    public const string GCC_TOKEN_AUTH_IN_PROGRESS = "001";
    public const string GCC_TOKEN_CREATION_IN_PROGRESS = "002";
    public const string GCC_TOKEN_CREATION_SUCCESS = "003";
    public const string GCC_TOKEN_CREATION_FAIL = "999";
    /// <summary>
    /// These four popup status strings are the same literals as the QR_PAYMENT_STATUS values below,
    /// so a server value matches both sets.
    /// </summary>
    public const string GCC_AUTH_POPUP_PAYMENT_STATUS_ON_GOING = "ONGOING";
    public const string GCC_AUTH_POPUP_PAYMENT_STATUS_SUCCESS = "SUCCESS";
    public const string GCC_AUTH_POPUP_PAYMENT_STATUS_FAIL = "FAIL_PAYMENT";
    public const string GCC_AUTH_POPUP_PAYMENT_STATUS_FAIL_TIMEOUT = "FAIL_TIMEOUT";
    #endregion

    #region For WSP QR & PIN status
    public const string QR_PAYMENT_STATUS_ON_GOING = "ONGOING";
    public const string QR_PAYMENT_STATUS_SUCCESS = "SUCCESS";
    public const string QR_PAYMENT_STATUS_FAIL = "FAIL_PAYMENT";
    public const string QR_PAYMENT_STATUS_FAIL_TIMEOUT = "FAIL_TIMEOUT";

    /// <summary>
    /// The PIN status set adds "INIT" and uses "FAIL", not "FAIL_PAYMENT" as the payment statuses
    /// do.
    /// </summary>
    public const string QR_PIN_STATUS_INIT = "INIT";
    public const string QR_PIN_STATUS_ON_GOING = "ONGOING";
    public const string QR_PIN_STATUS_SUCCESS = "SUCCESS";
    public const string QR_PIN_STATUS_STATUS_FAIL = "FAIL";
    #endregion

    /// <summary>
    /// All eight entries also appear in INTERNAL_ERROR_STATUS_ARRAY, so this set is a subset of it.
    /// The arrays refer to const fields declared further down, which C# allows because consts are
    /// compile-time values.
    /// </summary>
    public static readonly string[] INTERNAL_ERROR_STATUS_SUSPECTED_OF_HAVING_NETWORK_PROBLEM_ARRAY = new string[] {
      CHECKOUT_SERVER_RESPONSE_STATUS_INTERNAL_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_NETWORK_OFFLINE_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_CURL_RESPONSE_ERROR_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_CHECK_NETWORK_ONLINE_FAIL_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_TIMEOUT_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_REPLY_OBJ_IS_NULL_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_REPLY_MSG_IS_NULL_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_BILLING_HELPER_GDBUS_NOT_KNOWN_ERROR,
    }; //Internal error status

    /// <summary>
    /// This array holds 17 entries. OK, RECOVERABLE_TV_ERROR_STATUS and the auth-popup timeout code
    /// "410432" are in neither array.
    /// </summary>
    public static readonly string[] INTERNAL_ERROR_STATUS_ARRAY = new string[] {
      CHECKOUT_SERVER_RESPONSE_STATUS_INTERNAL_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_SERVER_UNDER_MAINTENANCE_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_NETWORK_GATEWAY_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_BILLING_HELPER_API_WHITE_LIST_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_ACCESS_TOKEN_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_SSO_NOT_LOGINED_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_NETWORK_OFFLINE_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_INPUT_PARAMETER_INVALID_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_GET_ACCESS_TOKEN_FAIL_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_PERFORM_REQUEST_API_FAIL_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_CURL_RESPONSE_ERROR_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_CHECK_NETWORK_ONLINE_FAIL_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_CURL_35_ERROR_STATUS,
      CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_TIMEOUT_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_REPLY_OBJ_IS_NULL_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_REPLY_MSG_IS_NULL_ERROR,
      CHECKOUT_SERVER_RESPONSE_STATUS_BILLING_HELPER_GDBUS_NOT_KNOWN_ERROR,
    };

    /// For QR cord Case One Time Password and Refund
    public const string BILLING_AUTH_QR_FILE_PATH = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/auth_QR.png";

    /// <summary>
    /// Key strings under "db/" and "memory/" prefixes, nested so callers write
    /// CommonDefines.Vconf.ATOKEN and similar names.
    /// </summary>
    public static class Vconf
    {
      public const string DEVICE_DUID = "db/comss/hwduid";
      public const string ATOKEN = "db/comss/atoken";
      public const string COUNTRYCODE = "db/comss/countrycode";
      public const string ZIPCODE = "db/provider_setup/entered_zipcode";
      public const string DISCLAIMER_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
      public const string NUMBERPAD_STATUS = "memory/function-osd/number_pad_show";
      public const string HW_KEYBOARD_INPUT_DETECTED = "memory/isf/hw_keyboard_input_detected";

      public const string DATA_RESET = "db/billing/data_reset";

      public const string MENU_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
      public const string MENU_ENLARGE = "db/menu/system/accessibility/focuszoom";
      public const string MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
      public const string INFOLINK_VERSION = "db/comss/infolinkversion";
      public const string ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
      public const string WIZARD_MODE = "memory/wizard/wizard_mode";
    }

    /// <summary>
    /// All three folders sit in the app's data folder next to BILLING_AUTH_QR_FILE_PATH and end
    /// with a slash, so a file name can be appended directly.
    /// </summary>
    public static class SecureStorage
    {
      public const String BILLING_PINCODE_FOLDER = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/uwk9mfrl/";
      public const String BILLING_LAST_PAYMETHOD_FOLDER = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/rufwptneks0/";
      public const String BILLING_ACCOUNT_COLLECTION_FOLDER = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/vpdlvkf1/";
    }

    /// <summary>
    /// Many members are aliases. AppControl_PurchaseOnly equals app_payment, which equals
    /// eWinBootDummy (6); AppControl_PurchaseResume equals app_preloading_payment, which equals
    /// eWinBootPurchase (1). Invalid and eWinBootDefault are both 0, the same as eWinBootNone, so a
    /// zero value cannot tell them apart. Enum.Parse on an alias name yields the shared number.
    /// </summary>
    public enum WinBootType
    {
      eWinBootNone = 0,
      eWinBootPurchase = 1,
      eWinBootManagement = 2,
      eWinBootAddCreditCard = 3,
      eWinBootHistory = 4,
      eWinBootBenifit = 5,
      eWinBootDummy = 6,
      eWinBootSubscriptions = 7,
      eWinBootPaymentHistoryWithoutSubscriptions = 8,
      Invalid = eWinBootNone,
      eWinBootDefault = eWinBootNone,
      app_payment = eWinBootDummy,
      app_preloading_payment = eWinBootPurchase,
      AppControl_PurchaseOnly = app_payment,
      AppControl_PurchaseResume = app_preloading_payment,
      app_subscription = eWinBootManagement,
      app_add_card = eWinBootAddCreditCard,
      app_get_purchase_history = eWinBootHistory,
      app_get_subscription_history = eWinBootSubscriptions,
      app_get_complete_history = eWinBootPaymentHistoryWithoutSubscriptions,
      app_accesspromotioncode = eWinBootBenifit,
    }

    /// <summary>
    /// Product type codes are the strings "1" to "5" and "7".
    /// </summary>
    public const string PRODUCT_TYPE_CONSUMABLE = "1";         // Product can be purchased many times
    public const string PRODUCT_TYPE_NON_CONSUMABLE = "2";
    public const string PRODUCT_TYPE_LIMITED_PERIOD = "3";
    public const string PRODUCT_TYPE_SUBSCRIPTION = "4";
    public const string PRODUCT_TYPE_PAID_APP = "5";
    public const string PRODUCT_TYPE_DYNMC_PRODUCT = "7";

    /// <summary>
    /// Each view id begins with a dot.
    /// </summary>
    public const string ID_PRELAUNCH_VIEW = ".BillingPreLaunchView";
    public const string ID_PAYMENTMETHOD_VIEW = ".BillingPaymentMethodView";
    public const string ID_PAYPALLOGIN_VIEW = ".BillingPaypalLoginView";
    public const string ID_ADDCARDONTV_VIEW = ".BillingAddCardOnTVView";
    public const string ID_ADDCARDONWEBSITE_VIEW = ".BillingAddCardOnWebsiteView";
    public const string ID_ADDCARDKOREA_VIEW = ".BillingAddCardKoreaView";
    public const string ID_ADDCARDKOREAAUTH_VIEW = ".BillingAddCardKoreaAuthView";
    public const string ID_PURCHASE_VIEW = ".BillingPurchaseView";
    public const string ID_PURCHASECOMPLETE_VIEW = ".BillingPurchaseCompleteView";
    public const string ID_MANAGEMENT_VIEW = ".BillingManagementView";
    public const string ID_PROMOTIONCODES_VIEW = ".BillingPromotionCodesView";
    public const string ID_HISTORY_VIEW = ".BillingHistoryView";
    public const string ID_PAYPALLOGOUT_VIEW = ".BillingPaypalLogoutView";
    public const string ID_DELETECARD_VIEW = ".DeleteCardView";
    public const string ID_DUMMY_PURCHASE_VIEW = ".BillingDummyPurchaseView";
    public const string ID_CREDITCARD_MANAGEMENT_VIEW = ".BillingCardManagementView";
    public const string ID_CREDITCARD_CHANGE_VIEW = ".BillingCreditCardChangeView";
    public const string ID_PAYMENT_VERIFICATION_VIEW = ".BillingPaymentVerificationView";
    public const string ID_CIRCLE_END_VIEW = ".BillingCircleEndView";
    public const string ID_QR_FOR_PAYMENT_VIEW = ".BillingQRForPaymentView";
    public const string ID_QR_FOR_SETUP_PIN_VIEW = ".BillingQRForSetupPINView";

    /// <summary>
    /// Status codes differ in length (six or seven characters) and some start with "0", so they
    /// must be compared as whole strings.
    /// </summary>
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_OK = "100000";

    public const string CHECKOUT_SERVER_RESPONSE_STATUS_INTERNAL_ERROR = "1160003";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_SERVER_UNDER_MAINTENANCE_ERROR = "1160004";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_NETWORK_GATEWAY_ERROR = "1111111";         // initialize libcurl library failed such as gslb address is not correct
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_BILLING_HELPER_API_WHITE_LIST_ERROR = "1111333";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_ACCESS_TOKEN_ERROR = "1111444";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_SSO_NOT_LOGINED_ERROR = "1111555";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_NETWORK_OFFLINE_STATUS = "1111666";      // network is not online
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_INPUT_PARAMETER_INVALID_STATUS = "1111777";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_GET_ACCESS_TOKEN_FAIL_STATUS = "1111888";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_PERFORM_REQUEST_API_FAIL_STATUS = "1111999";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_CURL_RESPONSE_ERROR_STATUS = "1112000";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_CHECK_NETWORK_ONLINE_FAIL_STATUS = "1112111";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_RECOVERABLE_TV_ERROR_STATUS = "1112222";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_CURL_35_ERROR_STATUS = "0112333";

    public const string CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_TIMEOUT_ERROR = "2000000";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_REPLY_OBJ_IS_NULL_ERROR = "2000001";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_GDBUS_REPLY_MSG_IS_NULL_ERROR = "2000002";
    public const string CHECKOUT_SERVER_RESPONSE_STATUS_BILLING_HELPER_GDBUS_NOT_KNOWN_ERROR = "2000003";

    public const string CHECKOUT_SERVER_RESPONSE_STATUS_AUTH_POPUP_PAYMENT_STATUS_FAIL_TIMEOUT = "410432";

    public const string CHECKOUT_PRODUCT_DETAIL_INVALID_ERROR = "0999999";

    public const string CHECKOUT_KR_CHECK_TOKEN_FAIL_CODE = "130901";
    public const string CHECKOUT_KR_CHECK_TOKEN_FAIL_EMAIL = "support@billing.example";

    public const string CHECKOUT_SERVER_RESPONSE_DEFAULT_POPUP_TITILE_YN = "Y";
    /// <summary>
    /// Both default error strings carry status "1160003", the value of
    /// CHECKOUT_SERVER_RESPONSE_STATUS_INTERNAL_ERROR, which is in both error-status arrays.
    /// </summary>
    public const string DEFAULT_NETWORK_ERROR_JSTRING = "{'status':'1160003', 'resultTitle':'COM_SID_ERROR_KR_ERROR', 'result':'TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN'}";
    public const string DEFAULT_ERROR_JSTRING = "{'status':'1160003', 'resultTitle':'COM_SID_ERROR_KR_ERROR', 'result':'COM_TV_SID_TRY_AGAIN_LATER'}";

    public const int INFO_LINK_OPERATIING_SERVER = 0;
    public const int INFO_LINK_DEVELOPMENT_SERVER = 1;
    public const int INFO_LINK_DEVELOPING_SERVER = 2;

    public const int PAYPAL_SAVED_ACCOUNT_MAX_COUNT = 12;

    /// <summary>
    /// Normal level is 1; the circle levels take 10 (CIRCLE_BEGIN) through 14.
    /// </summary>
    public const int ROUTER_STACK_LEVEL_NORMAL = 1;
    public const int ROUTER_STACK_LEVEL_CIRCLE_BEGIN = 10;
    public const int ROUTER_STACK_LEVEL_PAYMENT_INFO_CIRCLE = 11;
    public const int ROUTER_STACK_LEVEL_CARD_MANAGEMENT_CIRCLE = 12;
    public const int ROUTER_STACK_LEVEL_SUBSCRIPTION_CIRCLE = 13;
    public const int ROUTER_STACK_LEVEL_CARD_CHANGE_CIRCLE = 14;

    public const int ROUTER_CLEAR_LEVEL_NORMAL = 1;
    /// <summary>
    /// At 999, ROUTER_CLEAR_LEVEL_ALL is above every stack level defined here.
    /// </summary>
    public const int ROUTER_CLEAR_LEVEL_ALL = 999;

    public const int CREDIT_CARD_LAST_DIGIT_SIZE = 4;

    // Key Devcie and Code
    public const string ARK_WHEEL_KEY_DEVICE_NAME = "detent_key_device";


    /// <summary>
    /// Client result codes are strings written in hex notation, not numbers: purchase results 0xA2
    /// to 0xA5, deep-link results 0xB2 to 0xB4, and 0xFF for purchase failure.
    /// </summary>
    public const string CP_PURCHASE_SUCCESS = "0xA2";
    public const string CP_PURCHASE_CANCEL = "0xA3";
    public const string CP_PURCHASE_BC_EXIT = "0xA4";
    public const string CP_PURCHASE_SUCCESS_BC_EXIT = "0xA5";

    public const string CP_DEEPLINK_CALLBACK_EXIT = "0xB2";
    public const string CP_DEEPLINK_CANCEL = "0xB3";
    public const string CP_DEEPLINK_FAIL = "0xB4";

    public const string CP_PURCHASE_FAIL = "0xFF";
  }
}
