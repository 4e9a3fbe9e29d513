using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Constants of the apps tab tiles: vconf keys, tile, icon and text sizes in layout units, gaps,
    /// colour presets and font weights.
    /// </summary>
    public static class VPATCommonDefine
    {
        public const string AppsVersion = "1.0.0";

        public static readonly JsonSerializerOptions SerializerOption_Indented = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver(),
            WriteIndented = true,
        };

        public const string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public const string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/menu/smarthub/app/auto/update";
        public const string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";

        // Tile sizes: the widths are the apps tab's row widths; each height leaves the row's focus
        // margin (list height less 8).
        public const int APPS_CONTENT_CATEGORY_TILE_W = 48;
        public const int APPS_CONTENT_CATEGORY_TILE_H = 37;
        public const int DOWNLOAD_CATEGORY_TILE_W = 22;
        public const int DOWNLOAD_CATEGORY_TILE_H = 30;
        public const int GROUP_CATEGORY_TILE_W = 30;
        public const int GROUP_CATEGORY_TILE_H = 37;
        public const int GENRE_CATEGORY_TILE_W = 30;
        public const int GENRE_CATEGORY_TILE_H = 22;
        public const int BenefitForYou_CATEGORY_TILE_W = 48;
        public const int BenefitForYou_CATEGORY_TILE_H = 37;
        public const int SETTING_CATEGORY_TILE_W = 22;
        public const int SETTING_CATEGORY_TILE_H = 30;
        public const int APPS_PREVIEW_GUIDE_WIDTH = 96;
        public const int APPS_PREVIEW_GUIDE_HEIGHT = 55;

        // Parts of the tiles.
        public const int BenefitForYou_CATEGORY_Thumbnail_W = 20;
        public const int BenefitForYou_CATEGORY_Thumbnail_H = 37;
        /// <summary>Genre tile: picture and title side by side, 2 units of padding each side and between.</summary>
        public const int GENRE_CATEGORY_IMAGE_W = 10;
        public const int GENRE_CATEGORY_IMAGE_H = 10;
        public const int GENRE_CATEGORY_TEXT_W = 14;
        public const int GENRE_CATEGORY_TEXT_H = 6;
        /// <summary>Badge tray along the top of a downloaded app's icon.</summary>
        public const int DOWNLOAD_CATEGORY_INFOTRAY_W = 22;
        public const int DOWNLOAD_CATEGORY_INFOTRAY_H = 5;
        public const int DOWNLOAD_CATEGORY_INFOTRAY_ICON_W = 4;
        /// <summary>Setting tile: the icon in its 20-unit image area, above the 10-unit text.</summary>
        public const int SETTING_CATEGORY_ICON_W = 10;
        public const int SETTING_CATEGORY_ICON_H = 10;
        public const int SETTING_UNLOCK_ICON_W = 8;
        public const int SETTING_UNLOCK_ICON_H = 8;
        public const int PROGRESS_CIRCLE_W = 40;
        public const int APPS_APP_LIST_MAININFO_LEFT_PADING = 2;
        public const int APPS_APP_LIST_MAININFO_ITEM_GAP = 1;

        // Colour presets and chips, font weights.
        public const string TEXT_COLOR_PRESET_PLANE_110 = "CP_Plane110";
        public const string TEXT_COLOR_PRESET_PLANE_220 = "CP_Plane220";
        public const string TEXT_COLOR_PRESET_PLANE_230 = "CP_Plane230";
        public const string TEXT_COLOR_PRESET_INFO_190 = "CP_Info190";
        public const string TEXT_COLOR_PRESET_INFO_1100 = "CP_Info1100";
        public const string TEXT_COLOR_CHIP_POINT_290 = "CC_Point290";
        public const string FONT_TYPE_500 = "500";
        public const string FONT_TYPE_600 = "QuavilorOneUI_600";
        public const string FONT_TYPE_700 = "QuavilorOneUI_700";
    }
}
