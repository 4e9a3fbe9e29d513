/*
 * Keeps in one place the spellings the store's code shares. These are event names whose value
 * equals the name, slash-separated keys for stored device values, launch check point names, and
 * enums for options, lists, popups, message boxes, toasts and thumbnails. Nothing here runs; the
 * only logic is values derived from other enums. Const strings and enum values are copied into
 * callers when compiled, so changing one needs every user rebuilt. Renumbering an enum changes
 * what any stored or compared number means.
 */
using System;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Names shared across the store: event names, device-value keys, launch-time check points and
    /// the kinds of lists, popups, message boxes and thumbnails.
    /// </summary>
    public static class CommonDefines
    {
        public const string AppsVersion = "1.0.0";
        public const string CHECK_TV_SETUP_END = "CHECK_TV_SETUP_END";
        public const string CHECK_TV_SETUP_START = "CHECK_TV_SETUP_START";
        /// <summary>
        /// A lookup uses the key's text, not the constant's name. Renaming a constant is harmless,
        /// but editing its text changes which stored value is read.
        /// </summary>
        public const string DB_ADDTOHOME_TYPE = "db/addtohome/type";
        public const string DB_AGE_LOCK = "db/age/lock";
        public const string DB_AMBIENT_LAUNCHER_LIST = "db/ambient/launcher/list";
        public const string DB_APPSTORE_APP_CACHE = "db/appstore/app/cache";
        public const string DB_COBALT_YOUTUBE_UPDATE = "db/cobalt/youtube/update";
        public const string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public const string DB_COMSS_DUID = "db/comss/duid";
        public const string DB_COMSS_HWDUID = "db/comss/hwduid";
        public const string DB_COMSS_MODELID = "db/comss/modelid";
        public const string DB_COMSS_PRE_HWDUID = "db/comss/pre/hwduid";
        public const string DB_EDEN_CATEGORY_LIST = "db/eden/category/list";
        public const string DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public const string DB_GAME_HOME_LAUNCHER_LIST = "db/game/home/launcher/list";
        public const string DB_HOME_CATEGORYINFO = "db/home/categoryinfo";
        public const string DB_INSPECT = "db/inspect";
        public const string DB_LifePlus_LAUNCHER_LIST = "db/lifeplus/launcher/list";
        public const string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/menu/smarthub/app/auto/update";
        public const string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
        public const string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public const string DB_MENU_WIDGET_LANGUAGE = "db/menu/widget/language";
        public const string DB_SDK_DEVELOPER_IP = "db/sdk/developer/ip";
        public const string DB_SDK_DEVELOPER_MODE = "db/sdk/developer/mode";
        public const string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        public const string DB_SETTING_PARENTAL_LOCK = "db/setting/parental/lock";
        public const string DB_SMARTHUB_RESET = "db/smarthub/reset";
        public const string DB_SMARTHUB_TEARMS_AGREE = "db/smarthub/tearms/agree";
        public const string DB_WAS_BTGID = "db/was/btgid";
        public const string DB_WORKSPACE_LAUNCHER_LIST = "db/workspace/launcher/list";
        /// <summary>
        /// Several of these values are the same strings as CallbackEvent members, such as
        /// EVENT_DOWNLOAD_CANCELED. A receiver matching on either constant sees the same event.
        /// </summary>
        public const string EVENT_DEEPLINK_MENU_PARENTALOCK = "EVENT_DEEPLINK_MENU_PARENTALOCK";
        public const string EVENT_DOWNLOAD_CANCELED = "EVENT_DOWNLOAD_CANCELED";
        public const string EVENT_DOWNLOAD_FAILED = "EVENT_DOWNLOAD_FAILED";
        public const string EVENT_DOWNLOAD_PROGRESS = "EVENT_DOWNLOAD_PROGRESS";
        public const string EVENT_DOWNLOAD_SUCCESS = "EVENT_DOWNLOAD_SUCCESS";
        public const string EVENT_ENTER_DEEPLINK_MODE = "EVENT_ENTER_DEEPLINK_MODE";
        public const string EVENT_EXIT_AD_VIEW = "EVENT_EXIT_AD_VIEW";
        public const string EVENT_EXIT_APP = "EVENT_EXIT_APP";
        public const string EVENT_HIDE_APP = "EVENT_HIDE_APP";
        public const string EVENT_INSTALL_FAILED = "EVENT_INSTALL_FAILED";
        public const string EVENT_INSTALL_PROGRESS = "EVENT_INSTALL_PROGRESS";
        public const string EVENT_INSTALL_SUCCESS = "EVENT_INSTALL_SUCCESS";
        public const string EVENT_MAIN_SET_DEFAULT_FOCUS = "EVENT_MAIN_SET_DEFAULT_FOCUS";
        public const string EVENT_MAIN_SET_FOCUS = "EVENT_MAIN_SET_FOCUS";
        public const string EVENT_RESET_SETTING_VIEW_STATUS = "EVENT_RESET_SETTING_VIEW_STATUS";
        public const string EVENT_RESET_THUMBNAIL = "EVENT_RESET_THUMBNAIL";
        public const string EVENT_SAVE_MEMORY = "EVENT_SAVE_MEMORY";
        public const string EVENT_SETUP_AFTER_SHOW_MAINVIEW = "EVENT_SETUP_AFTER_SHOW_MAINVIEW";
        public const string EVENT_WINDOW_RESIZED_ON_FLIP = "EVENT_WINDOW_RESIZED_ON_FLIP";
        /// <summary>
        /// These short camel-case values differ from their constant names, so code using the
        /// literal text will not show up in a search by name.
        /// </summary>
        public const string FOCUS_WIDGET_NAME = "focusWgtName";
        public const string INIT_FLUX_END = "INIT_FLUX_END";
        public const string INIT_FLUX_START = "INIT_FLUX_START";
        public const string IS_LOCK = "isLocked";
        public const string LIMIT_AGE = "limitAge";
        public const string MAIN_FUNCTION_END = "MAIN_FUNCTION_END";
        public const string MAIN_FUNCTION_START = "MAIN_FUNCTION_START";
        /// <summary>
        /// Memory keys follow the same rule as the db keys: only the text matters for a lookup.
        /// </summary>
        public const string MEMORY_DATA_SERVICE_READY = "memory/data/service/ready";
        public const string MEMORY_HOTEL_FACTORYMODE = "memory/hotel/factorymode";
        public const string MEMORY_WAS_APP_CHANGE = "memory/was/app/change";
        public const string MEMORY_WAS_APP_INSTALL = "memory/was/app/install";
        public const string MEMORY_WAS_NOFITY_APPID = "memory/was/nofity/appid";
        public const string MESSAGE_BOX_TYPE = "msgBoxType";
        public const string MESSAGE_TEXT = "message";
        public const string NETWORK_CONNECTION_TEST = "org.tizen.smarthub-connection-test";
        /// <summary>
        /// This is a static field, not a const. It is read at run time, can be reassigned, and
        /// cannot serve as a case label or attribute argument.
        /// </summary>
        public static string NetFlix_ID = "netflix";
        public const string ON_CREATE_END = "ON_CREATE_END";
        public const string ON_CREATE_START = "ON_CREATE_START";
        public const string ON_PAUSE_END = "ON_PAUSE_END";
        public const string ON_PAUSE_START = "ON_PAUSE_START";
        public const string ON_RESUME_END = "ON_RESUME_END";
        public const string ON_RESUME_START = "ON_RESUME_START";
        public const string ON_TERMINATE_END = "ON_TERMINATE_END";
        public const string ON_TERMINATE_START = "ON_TERMINATE_START";
        public const string RESOLUTION = "1920x1080";
        public const string USER_PARAM = "userParam";
        public const string VCONF_APPSTORE_APP_ICON = "vconf/appstore/app/icon";
        public const string VIEW_MAIN = "VIEW_MAIN";

        /// <summary>
        /// The explicit numbers keep each state's value fixed if the entries are reordered. INIT is
        /// 0, so it is also the value of an unset field.
        /// </summary>
        public enum AUTO_UPDATE_STATE
        {
            INIT = 0,
            START = 1,
            COMPLETE = 2,
            FAIL_OTHER = 3,
            FAIL_MEMORY_FULL = 4,
        }

        /// <summary>
        /// The explicit numbers 0 to 7 are what LongPressMenuItemType copies.
        /// </summary>
        public enum AppsOptionType
        {
            OPTION_ADD_TO_HOME = 0,
            OPTION_DELETE = 1,
            OPTION_LOCK = 2,
            OPTION_VIEW_DETAILS = 3,
            OPTION_REINSTALL = 4,
            OPTION_OPEN_WITH_INSPECTOR = 5,
            OPTION_REVIEW = 6,
            OPTION_LEAVE = 7,
        }

        /// <summary>Events sent to the hospitality (B2B) services.</summary>
        public static class B2BEvent
        {
            public const string APP_INSTALL_UNINSTALL = "B2B_EVENT_APP_INSTALL_UNINSTALL";
        }

        /// <summary>Names of the install events the install wrapper sends.</summary>
        public static class CallbackEvent
        {
            /// <summary>
            /// All but DOWNLOAD_START and SYNC_RATTING_STATE repeat top-level event strings of the
            /// same text.
            /// </summary>
            public const string DOWNLOAD_CANCELED = "EVENT_DOWNLOAD_CANCELED";
            public const string DOWNLOAD_FAILED = "EVENT_DOWNLOAD_FAILED";
            public const string DOWNLOAD_PROGRESS = "EVENT_DOWNLOAD_PROGRESS";
            public const string DOWNLOAD_START = "EVENT_DOWNLOAD_START";
            public const string DOWNLOAD_SUCCESS = "EVENT_DOWNLOAD_SUCCESS";
            public const string INSTALL_FAILED = "EVENT_INSTALL_FAILED";
            public const string INSTALL_PROGRESS = "EVENT_INSTALL_PROGRESS";
            public const string INSTALL_SUCCESS = "EVENT_INSTALL_SUCCESS";
            public const string SYNC_RATTING_STATE = "EVENT_SYNC_RATTING_STATE";
        }

        /// <summary>
        /// eAdd is 0 and therefore the default of an unset ChangeType.
        /// </summary>
        public enum ChangeType
        {
            eAdd,
            eRemove,
        }

        public enum DimType
        {
            eDimLongpress,
        }

        /// <summary>
        /// The implicit numbers follow the listed order: DEBUG 0, NONE 1, PERF 2, RELEASE 3. An
        /// unset value is DEBUG, not NONE.
        /// </summary>
        public enum FIRMWARE_TYPE
        {
            DEBUG,
            NONE,
            PERF,
            RELEASE,
        }

        public enum GridType
        {
            eGridTypeGroupView,
        }

        public enum KPIEventId
        {
            GENREAPPCLICK,
            GROUPAPPCLICK,
        }

        /// <summary>
        /// The implicit numbers follow this order, so eLinearNone is 11 and an unset value is
        /// eLinearDetail. Adding an entry anywhere but the end shifts every later number.
        /// </summary>
        public enum LinearType
        {
            eLinearDetail,
            eLinearDetailScreenShot,
            eLinearDetailThumbnail,
            eLinearMainApp,
            eLinearMainBanner,
            eLinearMainCategory,
            eLinearMainDeeplink,
            eLinearMainDownload,
            eLinearMainGenre,
            eLinearMainPromotedApps,
            eLinearMainRecommendationRow,
            eLinearNone,
            eLinearSetting,
        }

        /// <summary>Options of the long-press menu, as AppsOptionType numbers.</summary>
        public static class LongPressMenuItemType
        {
            /// <summary>
            /// Being cast from AppsOptionType, these follow it: addToHome 0, delete 1, detail 3,
            /// reinstall 4, leaveForBetaTest 7. Lock, inspector and review have no entry.
            /// </summary>
            public const int addToHome = (int)AppsOptionType.OPTION_ADD_TO_HOME;
            public const int delete = (int)AppsOptionType.OPTION_DELETE;
            public const int detail = (int)AppsOptionType.OPTION_VIEW_DETAILS;
            public const int reinstall = (int)AppsOptionType.OPTION_REINSTALL;
            public const int leaveForBetaTest = (int)AppsOptionType.OPTION_LEAVE;
        }

        public enum MESSAGEBOX_TYPE
        {
            INSTALL_APP_ERROR,
        }

        public enum MSGBOX_TYPE
        {
            APP_CANCEL_UNINSTALL,
            APP_CANNOT_DELETED_POPUP,
            DELETE_POPUP,
            OK_ONLY_POPUP,
        }

        public enum MessageBoxStatus
        {
            MSGBOX_STATUS_DEVELOPER,
        }

        /// <summary>
        /// Numbers are explicit and not in listed order. They run 1 to 20, then 34, 40, 45, 49 and
        /// 50, so eMsgBoxTypeInsufficientToDownload is 34 while its Internal variant is 12. A new
        /// entry needs an unused number, because two names sharing one compare equal. Nothing is 0,
        /// so an unset value prints as "0".
        /// </summary>
        public enum MsgBoxType
        {
            eMsgBoxTypeAppCanNotDelete = 1,
            eMsgBoxTypeAppNotSupport = 2,
            eMsgBoxTypeBetaTestError = 49,
            eMsgBoxTypeBetaTestReviewError = 50,
            eMsgBoxTypeDeleteMyApps = 3,
            eMsgBoxTypeDevelop = 20,
            eMsgBoxTypeDim = 4,
            eMsgBoxTypeEUUserCount = 5,
            eMsgBoxTypeExpiredApp = 6,
            eMsgBoxTypeFailAddToHome = 7,
            eMsgBoxTypeFailDownload = 8,
            eMsgBoxTypeFailToUninstall = 9,
            eMsgBoxTypeFunctionNotSupport = 10,
            eMsgBoxTypeGroupEmpty = 11,
            eMsgBoxTypeInsufficientToDownload = 34,
            eMsgBoxTypeInsufficientToDownloadInternal = 12,
            eMsgBoxTypeNeedSignInSso = 13,
            eMsgBoxTypeNetwork = 14,
            eMsgBoxTypeNetworkErrorPopupHTV = 15,
            eMsgBoxTypePressReturnButton = 40,
            eMsgBoxTypeRechedMaxximumItemAllowed = 16,
            eMsgBoxTypeServerErrorGuide = 17,
            eMsgBoxTypeServerErrorNetwork = 45,
            eMsgBoxTypeSmarthubInfoView = 18,
            eMsgBoxTypeStoreVersion = 19,
        }

        /// <summary>
        /// Each value reuses a MsgBoxType number, so casting through int maps between the two. For
        /// example, ADDINSTALLEDAPPTOHOME is 10, the same as eMsgBoxTypeFunctionNotSupport;
        /// ADDTOHOMEFAIL is 7, ADDTOHOMEREACHTOMAX 16, GENERALSERVERERROR 17 and THISAPPNOTSUPPORT
        /// 2.
        /// </summary>
        public enum PopupMessageBoxType
        {
            ADDINSTALLEDAPPTOHOME = (int)MsgBoxType.eMsgBoxTypeFunctionNotSupport,
            ADDTOHOMEFAIL = (int)MsgBoxType.eMsgBoxTypeFailAddToHome,
            ADDTOHOMEREACHTOMAX = (int)MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed,
            GENERALSERVERERROR = (int)MsgBoxType.eMsgBoxTypeServerErrorGuide,
            THISAPPNOTSUPPORT = (int)MsgBoxType.eMsgBoxTypeAppNotSupport,
        }

        /// <summary>
        /// Numbered by position: NONE 0, BasicPopupStart 1, BasicPopupEnd 8, NavigatePopupStart 9,
        /// NavigatePopupEnd 23, MAX 24. Inserting an entry moves every later number, including the
        /// markers and MAX.
        /// </summary>
        public enum PopupType
        {
            NONE,
            BasicPopupStart,
            MessageBox,
            NetworkErrorPopup,
            CusTMessageBox,
            ContextMenu,
            RatingPopup,
            POPUP_INSUFFICIENT,
            BasicPopupEnd,
            NavigatePopupStart,
            PinPopup,
            DeletePopup,
            LockAppsPinPopup,
            DetailMorePopup,
            QrCodePopup,
            AutoUpdatePopup,
            UsbInstallPopup,
            DeveloperPopup,
            DeepLink3rdPartyPopup,
            SettingCopyRightPopup,
            SettingUserCountPopup,
            SettingActivationPopup,
            SmartHubInfoPopup,
            NavigatePopupEnd,
            MAX,
        }

        public enum SyncEvent
        {
            InstallButtonClicked,
            RattingButtonClicked,
        }

        /// <summary>
        /// Implicit numbering in listed order; eAppContentIcon is 0 and the default.
        /// </summary>
        public enum ThumbnailType
        {
            eAppContentIcon,
            eAppContentThumbnail,
            eDetailBigIcon,
            eDetailRelatedAppIcon,
            eDetailScreenShotLargerThumbnail,
            eDetailScreenShotThumbnail,
            eDownloadedIcon,
            ePopularThisWeekIcon,
            eRecommendedIcon,
            eSettingIcon,
        }

        public enum ToastType
        {
            eStartUpdate,
            eUpdateComplete,
            eUpdateFailed,
            eUpdating,
        }

        /// <summary>
        /// ERROR is the only named value, at -1, so other codes compare only as numbers.
        /// </summary>
        public enum VCONFErrorCode
        {
            ERROR = -1,
        }

        public enum ViewType
        {
            eDetailView,
            eGroupView,
            eMainView,
        }

        /// <summary>
        /// Nothing is 0, so an unset status matches neither entry and prints as "0".
        /// </summary>
        public enum YouTubeUpdateStatus
        {
            YouTubeUpdateFail = 1,
            YouTubeUpdateChecked = 2,
        }
    }
}
