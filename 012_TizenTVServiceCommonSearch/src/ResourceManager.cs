/*
 * Builds absolute paths to the search's image files and its color table by appending fixed
 * relative names to the base folder from FunctionProvider. The fields are computed once, when the
 * class is first used, while the getter methods rebuild their paths on every call. The themed
 * getters check the OSD state on each call, so one file name can resolve to either of two files
 * over time. The 720p variants use the same file names inside a 720p subfolder.
 */
namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Paths of the search's images and color table under its shared resource folder. The
    /// backgrounds have a light and a dark version: the dark one is used when the OSD is reversed.
    /// </summary>
    internal static class ResourceManager
    {
        /// <summary>
        /// The relative part is appended with no separator, so the base path must end with one for
        /// this to form a folder path.
        /// </summary>
        private static readonly string ImagePath = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/images/";

        public static readonly string CONTENTLOCK = ImagePath + "search_content_lock.png";
        public static readonly string SEARCH_ICON_DOT = ImagePath + "search_icon_dot.png";
        /// <summary>
        /// Built from the base path rather than ImagePath, so it points into the colortable folder
        /// instead of the images folder.
        /// </summary>
        public static readonly string SEARCH_CUSTOM_COLORTABLE = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/colortable/search_colortable.json";

        public static readonly string ICON_DELETE_RECENT_KEYWORD = ImagePath + "search_ic_delete.png";
        public static readonly string ICON_DELETE_RECENT_KEYWORD_720P = ImagePath + "720p/search_ic_delete.png";
        public static readonly string ICON_PARTIAL_VIEW_ARROW_UP = ImagePath + "search_ic_arrow_up.png";
        public static readonly string ICON_SEARCH_HEAD = ImagePath + "search_ic_search.png";
        public static readonly string ICON_SEARCH_HEAD_720P = ImagePath + "720p/search_ic_search.png";
        public static readonly string ICON_SEARCH_QUAVILOR_LOGO = ImagePath + "search_logo.png";
        public static readonly string ICON_SEARCH_QUAVILOR_LOGO_720P = ImagePath + "720p/search_logo.png";
        public static readonly string ICON_SEARCH_SETTING = ImagePath + "search_ic_setting.png";
        public static readonly string ICON_SEARCH_SETTING_720P = ImagePath + "720p/search_ic_setting.png";
        public static readonly string SEARCH_VOICE_GUIDE = ImagePath + "search_voice_guide.png";
        public static readonly string SEARCH_VOICE_GUIDE_720P = ImagePath + "720p/search_voice_guide.png";

        /// <summary>
        /// For name x.png this gives ImagePath + "dark/x.png" when the OSD is reversed, and
        /// ImagePath + "x.png" otherwise. The check is made on every call and never cached.
        /// </summary>
        private static string Themed(string name)
        {
            return ImagePath + (FunctionProvider.Instance.IsOSDReversed() ? "dark/" : "") + name;
        }

        /// <summary>
        /// The unthemed getters always return the same path and have no dark variant.
        /// </summary>
        public static string GetCSFSDefaultThumbnail() => ImagePath + "search_usb_default_thumbnail.png";

        public static string GetIconSearchCHDefaultLogo() => ImagePath + "search_ch_default_logo.png";

        public static string GetDefaultBannerImageResource() => Themed("search_banner_default.png");

        public static string GetSearchImgBannerNoHint() => Themed("search_banner_no_hint.png");

        public static string GetHeaderBg() => Themed("search_header_bg.png");

        public static string GetSearchPartialBG() => Themed("search_partial_bg.png");

        public static string GetSearchPromotionBg() => Themed("search_promotion_bg.png");

        public static string GetTrySayingBg() => Themed("search_try_saying_bg.png");

        public static string GetTrySayingLight() => Themed("search_try_saying_light.png");
    }
}
