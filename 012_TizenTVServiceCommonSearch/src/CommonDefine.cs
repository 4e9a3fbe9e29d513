/// <summary>
/// The search's shared constants: screen and layout sizes in grid units, view types, event names
/// and the keyboard languages it knows. SCREEN_W and SCREEN_H follow the root view's size.
/// </summary>
public static class CommonDefine
{
    /// <summary>
    /// These two are static fields, not constants, so code can overwrite them at run time to follow
    /// the root view; the defaults 192 by 108 keep a 16:9 ratio (192/108 = 16/9).
    /// </summary>
    public static int SCREEN_W = 192;
    public static int SCREEN_H = 108;

    /// <summary>
    /// Unlike SCREEN_W and SCREEN_H, every const here is copied into each assembly that uses it at
    /// compile time, so changing one means rebuilding those assemblies. PARTIAL_SCREEN_HEIGHT is 40
    /// of the default 108 units, a little over a third of the screen height.
    /// </summary>
    public const int PARTIAL_SCREEN_HEIGHT = 40;
    public const int CATEGORY_COUNT_MAX = 20;
    public const int FIRST_SHOW_THUMB_COUNT = 7;
    public const int PARTIAL_DEFAULT_TIMEOUT = 10000;

    /// <summary>
    /// Entry header: the logo image at 12 plus the logo text at 30 make a 42-unit-wide logo row
    /// that is 6 units high, while the entry area itself is 16 units high.
    /// </summary>
    public const int ENTRY_VIEW_AREA_UNIT_H = 16;
    public const int ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H = 6;
    public const int ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W = 12;
    public const int ENTRY_VIEW_HEADER_LOGO_TEXT_UNIT_W = 30;
    public const int IME_LEFT_PADDING = 10;

    /// <summary>
    /// Heights and widths in this block and the ones after it are in the same grid units as
    /// SCREEN_W and SCREEN_H, so 20 units is 20/108 of the default screen height.
    /// </summary>
    public const int LANDING_PAGE_BANNER_H = 20;
    public const int LANDING_PAGE_CONTENT_LIST_H = 24;
    public const int LANDING_PAGE_SCROLL_OFFSET = 16;
    public const int CONTENT_LIST_INFO_H = 8;
    public const int RECENT_KEYWORD_LIST_H = 12;
    public const int SEARCH_OPTIONS_LIST_H = 12;
    public const int SEARCH_OPTION_ITEM_W = 30;

    /// <summary>
    /// Each scroll-view item kind has one height here, and a kind's _PARTIAL variant has its own
    /// value: a result is 34 and a partial result 40, while the no-result item is 30 and its
    /// partial variant 20.
    /// </summary>
    public const int NSCROLLVIEW_ITEM_BANNER_H = 20;
    public const int NSCROLLVIEW_ITEM_CONTENT_H = 34;
    public const int NSCROLLVIEW_ITEM_GOTO_TOP_H = 10;
    public const int NSCROLLVIEW_ITEM_LOADING_H = 20;
    public const int NSCROLLVIEW_ITEM_NO_RESULT_H = 30;
    public const int NSCROLLVIEW_ITEM_NO_RESULT_PARTIAL_H = 20;
    public const int NSCROLLVIEW_ITEM_RECENT_SEARCHED_H = 16;
    public const int NSCROLLVIEW_ITEM_RECENT_VIEWED_H = 34;
    public const int NSCROLLVIEW_ITEM_RESULT_H = 34;
    /// <summary>
    /// This has the same value as PARTIAL_SCREEN_HEIGHT, 40, but the two are separate constants, so
    /// changing one leaves the other as it is.
    /// </summary>
    public const int NSCROLLVIEW_ITEM_RESULT_PARTIAL_H = 40;
    public const int NSCROLLVIEW_ITEM_SEARCH_OPTION_H = 16;
    public const int NSCROLLVIEW_ITEM_UG_H = 34;
    public const int NSCROLLVIEW_ITEM_VOICE_H = 16;

    /// <summary>
    /// A result thumbnail is 32 by 18 units, which is 16:9 (32/18 = 16/9) as its name says; keep
    /// that ratio if either value changes.
    /// </summary>
    public const int RESULT_ITEM_UNIT_H = 18;
    public const int RESULT_ITEM_UNIT_16_9_W = 32;
    public const int RESULT_INFO_UNIT_L_R_PADDING = 10;
    public const int PARTIAL_RESULT_INFO_UNIT_L_R_PADDING = 10;
    public const int RESULT_VIEW_GOTO_TOP_ICON_UNIT_H = 8;
    public const int RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING = 10;

    /// <summary>
    /// These values set a toast width range of 20 to 60 units; INFO_TOAST_L_R_PADDING adds 2 units
    /// of padding.
    /// </summary>
    public const int INFO_TOAST_W_MIN = 20;
    public const int INFO_TOAST_W_MAX = 60;
    public const int INFO_TOAST_L_R_PADDING = 2;

    // Keyboard languages as the keyboard-language setting gives them.
    public const int KEYBOARD_LANGUAGE_CHINESE = 4;
    /// <summary>
    /// The Chinese values run without gaps from 4 to 8, so 4 &lt;= value &lt;= 8 covers every
    /// Chinese variant listed here, and a value outside that range is none of them.
    /// </summary>
    public const int KEYBOARD_LANGUAGE_CHINESE_SIMPLIFIED = 5;
    public const int KEYBOARD_LANGUAGE_CHINESE_TRADITIONAL = 6;
    public const int KEYBOARD_LANGUAGE_CHINESE_HONGKONG = 7;
    public const int KEYBOARD_LANGUAGE_CHINESE_SINGAPORE = 8;

    /// <summary>View types of the models: they pick the thumb view in DataBridge.OnCreateItemView.</summary>
    public static class ItemViewType
    {
        /// <summary>
        /// Each value must stay unique because one int picks one thumb view; 10001 and up are the
        /// Recent types, and 2 to 6 are the others.
        /// </summary>
        public const int Kbeauty2 = 2;
        public const int KbeautyOnChannel = 5;
        public const int KbeautyMulti = 6;
        public const int CPRecent = 10001;
        public const int GameRecent = 10004;
        public const int ContentRecent = 10005;
        public const int LifeStyleRecent = 10006;
    }

    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in order, so None is also the default of an
    /// unset field; inserting a member in the middle renumbers every member after it.
    /// </summary>
    public enum HistoryChangeType
    {
        None,
        AddItem,
        Delete,
    }

    /// <summary>
    /// NONE is 0 and so is the default value; the rest follow 1 to 4 in order, so a stored or
    /// compared number changes meaning if the members are reordered.
    /// </summary>
    public enum ProgramAvailableType
    {
        NONE,
        ONE_CHANNEL,
        ONE_CP_ONE_OPTION,
        ONE_CP_MORE_OPTION,
        MORE_CP_OR_CHANNELS,
    }

    /// <summary>Parameter names of a sentence request.</summary>
    public static class RequestSentencesParam
    {
        /// <summary>
        /// These are key names written into a request, so they must keep the exact spelling the
        /// receiving side expects.
        /// </summary>
        public const string UUID = "uuid";
        public const string SEARCH_TYPE = "search_type";
        public const string SELECTED = "selected";
    }

    /// <summary>Names of the events sent through the event mediator.</summary>
    public static class Event
    {
        /// <summary>
        /// Each value equals its constant's name, spelling included; triggers and subscribers meet
        /// only on this string, so changing a value breaks delivery between them.
        /// </summary>
        public const string COMMONSEARCH_BEST_MATCH_RESPONSE = "COMMONSEARCH_BEST_MATCH_RESPONSE";
        public const string COMMONSEARCH_CHANGE_CHANNEL_INFO = "COMMONSEARCH_CHANGE_CHANNEL_INFO";
        public const string COMMONSEARCH_CHANGE_ENLARGE = "COMMONSEARCH_CHANGE_ENLARGE";
        public const string COMMONSEARCH_CHANGE_LANGUAGE = "COMMONSEARCH_CHANGE_LANGUAGE";
        public const string COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA = "COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA";
        public const string COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT = "COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT";
        public const string COMMONSEARCH_DISPLAY_ROTATED = "COMMONSEARCH_DISPLAY_ROTATED";
        public const string COMMONSEARCH_DOMAIN_LIST_UPDATED = "COMMONSEARCH_DOMAIN_LIST_UPDATED";
        public const string COMMONSEARCH_EXIT = "COMMONSEARCH_EXIT";
        public const string COMMONSEARCH_FACTORY_SMARTHUB_RESET = "COMMONSEARCH_FACTORY_SMARTHUB_RESET";
        public const string COMMONSEARCH_FORCE_EXIT = "COMMONSEARCH_FORCE_EXIT";
        public const string COMMONSEARCH_FULLSEARCH_NO_RESULTS = "COMMONSEARCH_FULLSEARCH_NO_RESULTS";
        public const string COMMONSEARCH_HIDE_IME_PANEL = "COMMONSEARCH_HIDE_IME_PANEL";
        public const string COMMONSEARCH_IME_EARA_WIDTH_CHANGED = "COMMONSEARCH_IME_EARA_WIDTH_CHANGED";
        public const string COMMONSEARCH_MENU_LANGUAGE_CHANGED = "COMMONSEARCH_MENU_LANGUAGE_CHANGED";
        public const string COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED = "COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED";
        public const string COMMONSEARCH_OSD_REVERSE = "COMMONSEARCH_OSD_REVERSE";
        public const string COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS = "COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS";
        public const string COMMONSEARCH_PARSE_UG_DATA_SUCCESS = "COMMONSEARCH_PARSE_UG_DATA_SUCCESS";
        public const string COMMONSEARCH_PARTIAL_TO_FULL = "COMMONSEARCH_PARTIAL_TO_FULL";
        public const string COMMONSEARCH_PINS_CORRECT = "COMMONSEARCH_PINS_CORRECT";
        public const string COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE = "COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE";
        public const string COMMONSEARCH_SET_FOUCS_TO_ENTRY = "COMMONSEARCH_SET_FOUCS_TO_ENTRY";
        public const string COMMONSEARCH_SET_KEYWORD_TO_ENTRY = "COMMONSEARCH_SET_KEYWORD_TO_ENTRY";
        public const string COMMONSEARCH_SHOW_AUTO_KEYWORDS = "COMMONSEARCH_SHOW_AUTO_KEYWORDS";
        public const string COMMONSEARCH_SHOW_IME_PANEL = "COMMONSEARCH_SHOW_IME_PANEL";
        public const string COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP = "COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP";
        public const string COMMONSEARCH_SHOW_PARENT_VIEW = "COMMONSEARCH_SHOW_PARENT_VIEW";
        public const string COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING = "COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING";
        public const string COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13 = "COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13";
        public const string COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3 = "COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3";
        public const string COMMONSEARCH_TEXT_CHANGE = "COMMONSEARCH_TEXT_CHANGE";
        public const string COMMONSEARCH_TRY_SET_FOCUS = "COMMONSEARCH_TRY_SET_FOCUS";
        public const string COMMONSEARCH_TRY_SET_FOCUS_ON_UG = "COMMONSEARCH_TRY_SET_FOCUS_ON_UG";
        public const string COMMONSEARCH_UPDATE_APP_STATE = "COMMONSEARCH_UPDATE_APP_STATE";
        public const string COMMONSEARCH_UPDATE_GAME_STATE = "COMMONSEARCH_UPDATE_GAME_STATE";
        public const string COMMONSEARCH_UPDATE_PARENTAL_LOCK_STATE = "COMMONSEARCH_UPDATE_PARENTAL_LOCK_STATE";
        public const string COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW = "COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW";
        public const string COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW = "COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW";
        public const string COMMONSEARCH_UPDATE_TVINFO = "COMMONSEARCH_UPDATE_TVINFO";
        public const string COMMONSEARCH_UPDATE_USB_DATA = "COMMONSEARCH_UPDATE_USB_DATA";
        public const string COMMONSEARCH_UPDATE_VIF_STATE = "COMMONSEARCH_UPDATE_VIF_STATE";
        public const string COMMONSEARCH_UPDATE_VOICE_HINT_LIST = "COMMONSEARCH_UPDATE_VOICE_HINT_LIST";
        /// <summary>
        /// An event added to this list needs a value distinct from every other one, or two kinds of
        /// event end up sharing subscribers.
        /// </summary>
        public const string COMMONSEARCH_VOICE_NAVIGATION = "COMMONSEARCH_VOICE_NAVIGATION";
        public const string COMMONSEARCH_VOICE_ORDINAL_SELECTION = "COMMONSEARCH_VOICE_ORDINAL_SELECTION";
    }
}
