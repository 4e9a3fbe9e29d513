/*
 * Collects the fixed values the Apps tab code shares: JSON serializer settings, vconf key names,
 * panel sizes, layout numbers in layout units, timing intervals, and enum types for popups,
 * thumbnails, tiles and views. The only objects are the two serializer option instances, which
 * every caller shares. System.Text.Json refuses changes to an options object once it has been
 * used.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Constants shared by the Apps tab: vconf keys, panel sizes, tile and thumbnail kinds.
    /// </summary>
    public static class AppsCommonDefine
    {
        public const string AppsVersion = "1.0.0";

        /// <summary>Marker passed to AppsCommonLogger; it is not written.</summary>
        public static readonly object LogParam = new object();

        /// <summary>
        /// IncludeFields makes public fields serialize, not only properties. The relaxed encoder
        /// leaves non-ASCII text and HTML-sensitive characters such as &lt; unescaped. The default
        /// resolver builds type metadata by reflection.
        /// </summary>
        public static readonly JsonSerializerOptions SerializerOption = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver(),
        };

        /// <summary>
        /// The same settings as SerializerOption with line breaks and indentation added. Both
        /// produce the same data.
        /// </summary>
        public static readonly JsonSerializerOptions SerializerOption_Indented = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver(),
            WriteIndented = true,
        };

        /// <summary>
        /// vconf keeps keys under db/ across reboots, while the keys under memory/ further down are
        /// lost at reboot.
        /// </summary>
        public const string DB_ADDTOHOME_TYPE = "db/addtohome/type";
        public const string DB_AGE_LOCK = "db/appstore/age_lock";
        public const string DB_AMBIENT_LAUNCHER_LIST = "db/ambient/launcher/list";
        public const string DB_APPSTORE_APP_CACHE = "db/appstore/app/cache";
        public const string DB_APPSTORE_BR_LOCK = "db/appstore/br_lock";
        public const string DB_COMSS_ATOKEN = "db/comss/atoken";
        public const string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public const string DB_COMSS_DUID = "db/comss/duid";
        public const string DB_COMSS_MODELID = "db/comss/modelid";
        public const string DB_EDEN_CATEGORY_LIST = "db/eden/category/list";
        public const string DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public const string DB_GAME_HOME_LAUNCHER_LIST = "db/game/home/launcher/list";
        public const string DB_HOME_CATEGORYINFO = "db/home/categoryinfo";
        public const string DB_LifePlus_LAUNCHER_LIST = "db/lifeplus/launcher/list";
        public const string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/menu/smarthub/app/auto/update";
        public const string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
        public const string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public const string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        public const string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        public const string DB_SETTING_PARENTAL_LOCK = "db/setting/parental/lock";
        public const string DB_SMARTHUB_RESET = "db/smarthub/reset";
        public const string DB_SMARTHUB_TEARMS_AGREE = "db/smarthub/tearms/agree";
        public const string DB_WAS_BTGID = "db/was/btgid";
        public const string DB_WORKSPACE_LAUNCHER_LIST = "db/workspace/launcher/list";

        public const string MEMORY_DATA_SERVICE_READY = "memory/data_service/ready";
        public const string MEMORY_WAS_APP_CHANGE = "memory/was/app/change";
        public const string MEMORY_WAS_APP_INSTALL = "memory/was/app/install";
        public const string MEMORY_WAS_APP_SYNC = "memory/was/appsync";
        public const string MEMORY_WAS_APP_UNINSTALL = "memory/was/app/uninstall";

        public const string VCONF_APPSTORE_APP_ICON = "memory/appstore/app_icon";
        public const string VCONF_EDEN_CURRENT_PAGE = "memory/eden/current_page";
        public const string VCONF_EDEN_CURRENT_TAB = "memory/eden/current_tab";
        public const string VCONF_EDEN_SHOW_STATUS = "memory/eden/show_status";
        public const string VCONF_FIRSTSCREEN_STATE = "memory/first_screen/state";

        public const string NetFlix_ID = "3201907018807";

        /// <summary>
        /// Matches the 2K panel size, 1920 by 1080. The 4K and 8K sizes are two and four times it
        /// on each side.
        /// </summary>
        public const string RESOLUTION = "1920x1080";
        public const int Panel2KWidth = 1920;
        public const int Panel2KHeight = 1080;
        public const int Panel4KWidth = 3840;
        public const int Panel4KHeight = 2160;
        public const int Panel8KWidth = 7680;
        public const int Panel8KHeight = 4320;

        /// <summary>
        /// Strings rather than numbers. 520 by 292 is close to a 16:9 shape.
        /// </summary>
        public const string PROMOTED_ICON_W = "520";
        public const string PROMOTED_ICON_H = "292";

        /// <summary>Characters kept back from a long text read by TTS.</summary>
        public const int LONG_TEXT_TTS_OFFSET = 10;

        /// <summary>Retry interval (ms) when the main Apps data could not be fetched.</summary>
        public const int TimeOfRetryGetMainData = 5000;

        public const string APPSTORE_APP_ID = "com.quavilor.tv.store";
        /// <summary>Launch-request key that names the caller.</summary>
        public const string APPSTORE_INSTALL_APP_CALLER_ID = "caller_id";
        /// <summary>App id of the coupon (promotion) app that promotion tiles open.</summary>
        public const string PORMOTION_APP_ID = "com.quavilor.tv.promotion";
        /// <summary>Tile JSON key of the app id.</summary>
        public const string JSON_MENU_ITEM_EXTRA_APP_ID = "extra_app_id";
        /// <summary>Format of the promotion tiles' start and end dates.</summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>Interval (ms) after which the Apps tab data is refreshed: two hours.</summary>
        public const int TimeOfRefreshAppsTab = 2 * 60 * 60 * 1000;

        // Row layout of the Apps tab, in the launcher's layout units.
        public const int APPS_RECOMMENDED_LIST_GROUP_GAP = 6;
        public const int APPS_PREVIEW_GUIDE_WIDTH = 96;
        public const int APPS_PREVIEW_GUIDE_HEIGHT = 55;
        public const int DOWNLOAD_CATEGORY_TILE_W = 22;
        /// <summary>
        /// Tile widths, list heights and item gaps pair up by row. An apps-content row has 48-unit
        /// tiles in a 45-unit list with 3 units between items.
        /// </summary>
        public const int APPS_CONTENT_CATEGORY_TILE_W = 48;
        public const int GROUP_CATEGORY_TILE_W = 30;
        public const int GENRE_CATEGORY_TILE_W = 30;
        public const int BenefitForYou_CATEGORY_TILE_W = 48;
        public const int SETTING_CATEGORY_TILE_W = 22;
        public const int APP_RECOMMEND_CATEGORY_LIST_H = 38;
        public const int APP_APPS_CONTENT_CATEGORY_LIST_H = 45;
        public const int APP_DOWNLOADED_CATEGORY_LIST_H = 38;
        public const int APP_GROUP_CONTENT_CATEGORY_LIST_H = 45;
        public const int APP_GENRE_CATEGORY_LIST_H = 30;
        public const int APP_BENRFITFORYOU_CATEGORY_LIST_H = 45;
        public const int APP_SETTING_CATEGORY_LIST_H = 38;
        public const int APPS_DOWNLOAD_LIST_ITEM_GAP = 3;
        public const int APPS_APP_LIST_ITEM_GAP = 3;
        public const int APPS_GROUP_CONTENT_LIST_ITEM_GAP = 3;
        public const int APPS_GENRE_LIST_ITEM_GAP = 3;
        public const int APPS_BENRFITFORYOU_LIST_ITEM_GAP = 3;
        public const int APPS_SETTING_OPTION_ITEM_GAP = 3;
        /// <summary>
        /// Scale factors are named by percentage, so _138 is 1.38. A 22-unit tile scaled by 1.38
        /// spans about 30.4 units.
        /// </summary>
        public const float APPS_FOCUSED_SCALE_100 = 1.0f;
        public const float APPS_FOCUSED_SCALE_105 = 1.05f;
        public const float APPS_FOCUSED_SCALE_110 = 1.1f;
        public const float APPS_FOCUSED_SCALE_120 = 1.2f;
        public const float APPS_FOCUSED_SCALE_138 = 1.38f;
        public const float APPS_SELECTED_SCALE_122 = 1.22f;

        // Row titles on projectors.
        public const string TEXT_COLOR_CHIP_BASIC_1100 = "CC_Basic1100";
        /// <summary>
        /// Used with TEXT_COLOR_CHIP_BASIC_1100 for projector row titles: 28-point text in weight
        /// 700.
        /// </summary>
        public const int FONT_SIZE_28 = 28;
        public const string FONT_TYPE_700 = "QuavilorOneUI_700";

        /// <summary>Message box types the Apps tab asks the widget for (its "type" value).</summary>
        public enum PopupType
        {
            /// <summary>
            /// The number itself is what the widget receives, so the member must keep this value.
            /// </summary>
            POPUP_TYPE_SEARCH_RESULT_NOT_SUPPORT = 6,
        }

        /// <summary>Message box types the Apps tab asks the widget for (its "type" value).</summary>
        public enum PopupTypes
        {
            /// <summary>
            /// Both values are set explicitly. 16 does not follow 8, so a member cannot be added or
            /// reordered without giving its number.
            /// </summary>
            AppsExpiredPopup = 8,
            AppsNeedUpadtePopup = 16,
        }

        public enum AppsMsgBoxType
        {
            /// <summary>
            /// Only two codes are named, 9 and 22. Casting any other number to this type gives an
            /// unnamed value.
            /// </summary>
            MSG_SERVICE_APP_EXIST_HOME = 9,
            MSG_SERVICE_HOME_MAX = 22,
        }

        public enum ThumbnailType
        {
            /// <summary>
            /// Members count from 0 in order, so inserting one shifts the numbers of all that
            /// follow. RecommendedListManager passes eRecommendedIcon (0) to
            /// GetReplacedThumbnailUrl for recommended app icons.
            /// </summary>
            eRecommendedIcon,
            ePopularThisWeekIcon,
            eDownloadedIcon,
            eSettingIcon,
            ePromotedIcon,
            eAppContentIcon,
            eDetailBigIcon,
            eDetailRelatedAppIcon,
            eAppContentThumbnail,
            eDetailScreenShotThumbnail,
        }

        public enum TileType
        {
            /// <summary>
            /// ToString of a member gives its exact name, such as VPATAppContentTile.
            /// RecommendedListManager stores that name as the category type and also writes it
            /// literally on each tile, so renaming a member breaks the match.
            /// </summary>
            VPATAppContentTile,
            VPATGroupContentTile,
            VPATGenreContentTile,
            VPATPromotionTile,
        }

        public enum ViewType
        {
            /// <summary>
            /// Counts from 0: main is 0, group 1, detail 2.
            /// </summary>
            eMainView,
            eGroupView,
            eDetailView,
        }
    }
}
