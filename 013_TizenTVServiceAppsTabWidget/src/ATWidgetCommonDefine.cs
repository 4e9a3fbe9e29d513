using System.Text.Encodings.Web;
using System.Text.Json;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Constants shared by the Apps tab widget: vconf keys, key names, colour chips, fonts,
    /// message-box and toast kinds.
    /// </summary>
    public static class ATWidgetCommonDefine
    {
        public const string AppsVersion = "1.0.0";

        public static readonly JsonSerializerOptions SerializerOption_Indented = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            WriteIndented = true,
        };

        public const string DB_AGE_LOCK = "db/appstore/age_lock";
        public const string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public const string DB_EDEN_CATEGORY_LIST = "db/eden/category/list";
        public const string DB_HOME_CATEGORYINFO = "db/home/categoryinfo";
        public const string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/menu/smarthub/app/auto/update";
        public const string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        public const string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        public const string DB_SMARTHUB_TEARMS_AGREE = "db/smarthub/tearms/agree";
        public const string MEMORY_DATA_SERVICE_READY = "memory/data_service/ready";

        /// <summary>Characters kept back from a long text read by TTS.</summary>
        public const int LONG_TEXT_TTS_OFFSET = 10;

        public const string BACKGROUND_COLOR_CHIP_BG_14100 = "BG_14100";
        public const string BACKGROUND_COLOR_PRESET_270 = "PRESET_270";
        public const string TEXT_COLOR_CHIP_BACKGROUND_200 = "BACKGROUND_200";
        public const string TEXT_COLOR_CHIP_BASIC_1100 = "BASIC_1100";

        /// <summary>Toast sizes: a multi-line toast is taller than a single-line one.</summary>
        public const int POPUP_TOAST_W = 1040;
        public const int POPUP_TOAST_SINGLELINE_H = 96;
        public const int POPUP_TOAST_MULTILINE_H = 152;

        public const float FONT_SIZE_28 = 28;
        public const string FONT_TYPE_500 = "500";

        public static class Key
        {
            public const string Return = "Return";
            public const string KP_Enter = "KP_Enter";
            public const string XF86Back = "XF86Back";
        }

        public enum ATToastType
        {
            eDefault,
            eDimUpdateAll,
        }

        /// <summary>
        /// The message box a "type" value asks for: the numbers the callers send (14 an install
        /// failure, 43 a function not supported, 51 the terms; 003's and the host's message box kinds
        /// name the same numbers).
        /// </summary>
        public enum MsgBoxType
        {
            eMsgBoxTypeNone = 0,
            eMsgBoxTypeAppCanNotDelete = 1,
            eMsgBoxTypeAppNotSupport = 2,
            eMsgBoxTypeBetaTestError = 3,
            eMsgBoxTypeDeleteMyApps = 4,
            eMsgBoxTypeDevelop = 5,
            eMsgBoxTypeDim = 6,
            eMsgBoxTypeEUUserCount = 7,
            eMsgBoxTypeExpiredApp = 8,
            eMsgBoxTypeFailAddToHome = 9,
            eMsgBoxTypeFailDownload = 14,
            eMsgBoxTypeFailToUninstall = 11,
            eMsgBoxTypeFunctionNotSupport = 43,
            eMsgBoxTypeGroupEmpty = 13,
            eMsgBoxTypeInsufficientToDownload = 10,
            eMsgBoxTypeInsufficientToDownloadInternal = 15,
            eMsgBoxTypeIsNeedUpdate = 16,
            eMsgBoxTypeNeedSignInSso = 17,
            eMsgBoxTypeNetwork = 18,
            eMsgBoxTypeNetworkErrorPopupHTV = 19,
            eMsgBoxTypePin = 20,
            eMsgBoxTypePressReturnButton = 21,
            eMsgBoxTypeRechedMaxximumItemAllowed = 22,
            eMsgBoxTypeServerErrorGuide = 23,
            eMsgBoxTypeServerErrorNetwork = 24,
            eMsgBoxTypeSmarthubInfoView = 25,
            eMsgBoxTypeStoreVersion = 26,
            eMsgBoxTypeTermsAgreement = 51,
        }
    }
}
