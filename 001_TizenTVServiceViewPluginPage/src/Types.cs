/*
 * Plain data types for the view-plugin pages: a four-slot argument holder for commands, a record
 * tying a banner tile's group and item position to its view and view model, and property bags for
 * content, layer, description and section settings. Many layer settings start from VPGUIConfig
 * defaults, portrait variants start at -1 or null, and every description size starts at 0. None of
 * the types hold logic beyond their initial values.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Only param1 is required, and the other three default to null. The constructor is internal,
    /// so instances are created only inside this assembly even though the class is public.
    /// </summary>
    public class CommandArgs
    {
        internal object param1;
        internal object param2, param3, param4;

        internal CommandArgs(object param1, object param2 = null, object param3 = null, object param4 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            this.param4 = param4;
        }
    }

    /// <summary>
    /// Pairs a tile's group and item indexes with its TileView and TileViewModel. All four are
    /// public settable properties, so the pairing can change after construction.
    /// </summary>
    internal class BannerTileViewData
    {
        public int GroupIndex { get; set; }
        public int ItemIndex { get; set; }
        public TileView TileView { get; set; }
        public TileViewModel TileViewModel { get; set; }

        public BannerTileViewData(int group, int item, TileView tileView, TileViewModel tileViewModel)
        {
            GroupIndex = group;
            ItemIndex = item;
            this.TileView = tileView;
            this.TileViewModel = tileViewModel;
        }
    }

    /// <summary>
    /// Every property except badge_color_chip starts at its type default: null for strings and
    /// lists, false for show_title_logo, and 0 for extra_logo_count.
    /// </summary>
    public class ContentDetail
    {
        public string parental_rating{get;set;}
        public string price { get; set; }
        public string discount_info { get; set; }
        public string year { get; set; }
        public List<string> logo_icon_list { get; set; }
        public List<string> app_name_list { get; set; }
        public bool show_title_logo { get; set; }
        public int extra_logo_count { get; set; }
        public string content_title { get; set; }
        /// <summary>
        /// The only content property with a non-default start value, a named color chip.
        /// </summary>
        public string badge_color_chip { get; set; } = "CC_Point3100";
        public string hdr { get; set; }
        public string hdr_logo { get; set; }
        public string imdb_logo { get; set; }
        public string imdb_score { get; set; }
        public string content_description { get; set; }
        public string season_info { get; set; }
        public string badge_info { get; set; }
    }

    /// <summary>
    /// Every property has a start value. group_divider, list_pushback, notify_add_group,
    /// urgent_layer, is_full and group_title_scale_enable start false; layer_height, layer_width,
    /// layer_gap and top_padding start at 0; layer_style starts as "none"; most other sizes, chips
    /// and types come from VPGUIConfig.
    /// </summary>
    public class LayerDetail
    {
        public bool group_divider { get; set; } = false;
        public int layer_height { get; set; } = 0;
        public int layer_width { get; set; } = 0;
        public string layer_colorchip { get; set; } = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
        public int content_height { get; set; } = VPGUIConfig.DEFAULT_CONTENT_HEIGHT;
        public int title_height { get; set; } = VPGUIConfig.DEFAULT_TITLE_HEIGHT;
        public string title_color_chip { get; set; } = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
        public int title_font_size { get; set; } = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
        public string title_weight { get; set; } = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
        public string title_type { get; set; } = VPGUIConfig.DEFAULT_TITLE_TYPE;
        public string layer_focus_type { get; set; } = VPGUIConfig.DEFAULT_FOCUS_TYPE;
        public string description_type { get; set; } = VPGUIConfig.DEFAULT_DESCRIPTION_TYPE;
        public string layer_type { get; set; } = VPGUIConfig.DEFAULT_LAYER_TYPE;
        public string layer_style { get; set; } = "none";
        public bool list_pushback { get; set; } = false;
        public bool notify_add_group { get; set; } = false;
        public float focused_scale { get; set; } = VPGUIConfig.DEFAULT_FOCUSED_SCALE;
        public float selected_scale { get; set; } = VPGUIConfig.DEFAULT_SELECTED_SCALE;
        public string scroll_type { get; set; } = VPGUIConfig.DEFAULT_SCROLL_TYPE;
        public int scroll_offset { get; set; } = VPGUIConfig.DEFAULT_SCROLL_OFFSET;
        public int group_gap { get; set; } = VPGUIConfig.DEFAULT_GROUP_GAP;
        public int list_top_padding { get; set; } = VPGUIConfig.DEFAULT_LIST_TOP_PADDING;
        public int list_left_padding { get; set; } = VPGUIConfig.DEFAULT_LIST_LEFT_PADDING;
        public int title_gap { get; set; } = VPGUIConfig.DEFAULT_TITLE_GAP;
        public int item_gap { get; set; } = VPGUIConfig.DEFAULT_ITEM_GAP;
        public bool remind_enabled { get; set; } = VPGUIConfig.DEFAULT_REMIND_ENABLED;
        public string title_show_attribute { get; set; } = VPGUIConfig.DEFAULT_TITLE_SHOW_ATTRIBUTE;
        public int subtitle_height { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_HEIGHT;
        public string subtitle_color_chip { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_COLOR_CHIP;
        public int subtitle_font_size { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_FONT_SIZE;
        public string subtitle_weight { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_WEIGHT;
        public int layertitle_height { get; set; } = VPGUIConfig.DEFAULT_LAYERTITLE_HEIGHT;
        public int layertitle_bottom_padding { get; set; } = VPGUIConfig.DEFAULT_LAYERTITLE_BOTTOMPADDING;
        public string layertitle_color_chip { get; set; } = VPGUIConfig.DEFAULT_LAYERTITLE_COLOR_CHIP;
        public int layertitle_font_size { get; set; } = VPGUIConfig.DEFAULT_LAYERTITLE_FONT_SIZE;
        public string layertitle_weight { get; set; } = VPGUIConfig.DEFAULT_LAYERTITLE_WEIGHT;
        public bool urgent_layer { get; set; } = false;
        /// <summary>
        /// Each portrait_ value starts at -1, or -1.0f for the focused scale and null for the
        /// scroll type, instead of a VPGUIConfig value like its landscape counterpart. Code that
        /// reads them sees these values until a portrait setting is assigned.
        /// </summary>
        public int portrait_item_gap { get; set; } = -1;
        public int portrait_group_gap { get; set; } = -1;
        public int portrait_list_top_padding { get; set; } = -1;
        public int portrait_scroll_offset { get; set; } = -1;
        public int portrait_reduce_top_gap {get; set; } = -1;
        public int portrait_reduce_bottom_gap {get; set; } = -1;
        public string portrait_scroll_type { get; set; } = null;
        public float portrait_focused_scale { get; set; } = -1.0f;
        public int portrait_title_height { get; set; } = -1;
        public int portrait_title_font_size { get; set; } = -1;
        public int portrait_content_height { get; set; } = -1;
        public int portrait_layer_height { get; set; } = -1;
        public int portrait_title_gap { get; set; } = -1;
        /// <summary>
        /// expected_width, bottom_padding and ui_version start at fixed literal values rather than
        /// VPGUIConfig defaults.
        /// </summary>
        public int expected_width { get; set; } = 43;
        public int layer_gap { get; set; } = 0;     //layer 간 간격
        public int bottom_padding { get; set; } = 3;  // Layer 하단의 gap
        public int top_padding { get; set; } = 0;	// 타이틀 위쪽 바로 위의 간격
        public bool is_full { get; set; } = false;	// 한줄 1개인 레이어, Full 넓이 영역
        public int ui_version { get; set; } = 23;	// ui version
        /// <summary>
        /// The scale value has a default, but group_title_scale_enable starts false.
        /// </summary>
        public float group_title_scale { get; set; } = VPGUIConfig.DEFAULT_GROUP_TITLE_SCALE;
        public bool group_title_scale_enable { get; set; } = false;
    }

    /// <summary>
    /// Sizes, widths and point sizes for the description area. Every number starts at 0,
    /// UseTitleLogo and UseTitlePrice start false, and the title weight and type strings start
    /// null.
    /// </summary>
    public class DescriptionDetail
    {
        public int TitleLayoutHeight { get; set; } = 0;
        public int TitleHeight { get; set; } = 0;
        public int TitlePointSize { get; set; } = 0;
        public string TitleWeight { get; set; } = null;
        public int ItemGap { get; set; } = 0;

        public int InfoLayoutHeight { get; set; } = 0;
        public int LogoRounded { get; set; } = 0;
        public int InfoLogoLayoutHeight { get; set; } = 0;
        public int LogoImageSize { get; set; } = 0;
        public int ExtraLogoInfoHeight { get; set; } = 0;
        public int ExtraLogoInfoPointSize { get; set; } = 0;
        public int ContentFirstLayerHeight { get; set; } = 0;
        public int HdrLogoHeight { get; set; } = 0;
        public int HdrLogoWidth { get; set; } = 0;
        public int IMDbLayoutHeight { get; set; } = 0;
        public int IMDbLayoutWidth { get; set; } = 0;
        public int DividerImageSize { get; set; } = 0;
        public int ContentPointSize { get; set; } = 0;
        public int ContentHeight { get; set; } = 0;
        public int PriceTextWidth { get; set; } = 0;
        public int DiscountInfoWidth { get; set; } = 0;
        public int IMDbScroeWidth { get; set; } = 0;
        public bool UseTitleLogo { get; set; } = false;
        public bool UseTitlePrice { get; set; } = false;
        public string DescriptionType { get; set; } = null;
        public string DetailType { get; set; } = null;
    }
    /// <summary>
    /// item_height starts from the same DEFAULT_CONTENT_HEIGHT as LayerDetail.content_height, so
    /// both begin equal. The background color preset starts as a named preset.
    /// </summary>
    public class SectionDetail
    {
        public string dummy_background_colorpreset { get; set; } = "CP_Plane220";	// Dummy view의 배경 컬러프리셋
        public int item_height { get; set; } = VPGUIConfig.DEFAULT_CONTENT_HEIGHT;	// dummy view의 높이
        public int item_width { get; set; } = VPGUIConfig.DEFAULT_CONTENT_WIDTH;		// dummy view의 넓이
    }

    /// <summary>
    /// A single flag that starts false.
    /// </summary>
    public class KnoxLogoExtension
    {
        public bool show_knox_logo { get; set; } = false;
    }

}
