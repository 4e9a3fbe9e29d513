using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Top banner row without a title; banners keep their size on focus. Layer style "topbanner01", drawn by the "topbanner" layer view.
    /// </summary>
    public class MediaTopBannerLineDetail01 : LayerDetail
    {
        public MediaTopBannerLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 60;
            content_height = 56;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 0;
            item_gap = 2;
            expected_width = 160;
            layer_focus_type = "fixed";
            layer_type = "topbanner";
            layer_style = "topbanner01";
        }
    }

    /// <summary>
    /// A lower top banner row (two banners side by side). Layer style "topbanner02", drawn by the "topbanner" layer view.
    /// </summary>
    public class MediaTopBannerLineDetail02 : LayerDetail
    {
        public MediaTopBannerLineDetail02()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 48;
            content_height = 44;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 0;
            item_gap = 2;
            expected_width = 80;
            layer_focus_type = "fixed";
            layer_type = "topbanner";
            layer_style = "topbanner02";
        }
    }

    /// <summary>
    /// The lowest top banner row (three banners side by side). Layer style "topbanner03", drawn by the "topbanner" layer view.
    /// </summary>
    public class MediaTopBannerLineDetail03 : LayerDetail
    {
        public MediaTopBannerLineDetail03()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 40;
            content_height = 36;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 0;
            item_gap = 2;
            expected_width = 64;
            layer_focus_type = "fixed";
            layer_type = "topbanner";
            layer_style = "topbanner03";
        }
    }

    /// <summary>
    /// The immersive game banner over the whole content width. Layer style "gamebanner01", drawn by the "gametopimmersivebanner" layer view.
    /// </summary>
    public class GameTopBannerLineDetail01 : LayerDetail
    {
        public GameTopBannerLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 100;
            content_height = 96;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 0;
            is_full = true;
            layer_focus_type = "fixed";
            layer_type = "gametopimmersivebanner";
            layer_style = "gamebanner01";
        }
    }

    /// <summary>
    /// The full-width top banner that scrolls by itself. Layer style "topfullbanner01", drawn by the "topfullbanner" layer view.
    /// </summary>
    public class MediaTopFullBannerLineDetail01 : LayerDetail
    {
        public MediaTopFullBannerLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 100;
            content_height = 96;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 0;
            is_full = true;
            layer_focus_type = "fixed";
            layer_type = "topfullbanner";
            layer_style = "topfullbanner01";
        }
    }

    /// <summary>
    /// The immersive full-width top banner. Layer style "topfullbanner02", drawn by the "topimmersivebanner" layer view.
    /// </summary>
    public class MediaTopFullBannerLineDetail02 : LayerDetail
    {
        public MediaTopFullBannerLineDetail02()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 120;
            content_height = 116;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 0;
            is_full = true;
            portrait_layer_height = 225;
            layer_focus_type = "fixed";
            layer_type = "topimmersivebanner";
            layer_style = "topfullbanner02";
        }
    }

    /// <summary>
    /// A row of banners with a layer title. Layer style "bannerlist01", drawn by the "gamebannerlist" layer view.
    /// </summary>
    public class MediaBannerListLineDetail01 : LayerDetail
    {
        public MediaBannerListLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 48;
            content_height = 36;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.06f;
            selected_scale = 1.03f;
            scroll_type = "offset";
            scroll_offset = 27;
            list_top_padding = 1;
            item_gap = 4;
            expected_width = 96;
            layer_focus_type = "fixed";
            layer_type = "gamebannerlist";
            layer_style = "bannerlist01";
        }
    }

    /// <summary>
    /// A row of smaller banners with a layer title. Layer style "bannerlist02", drawn by the "gamebannerlist" layer view.
    /// </summary>
    public class MediaBannerListLineDetail02 : LayerDetail
    {
        public MediaBannerListLineDetail02()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 40;
            content_height = 28;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.06f;
            selected_scale = 1.03f;
            scroll_type = "offset";
            scroll_offset = 27;
            list_top_padding = 1;
            item_gap = 4;
            expected_width = 72;
            layer_focus_type = "fixed";
            layer_type = "gamebannerlist";
            layer_style = "bannerlist02";
        }
    }

    /// <summary>
    /// A row of option buttons without a title. Layer style "optionlist01", drawn by the "list" layer view.
    /// </summary>
    public class MediaOptionLineDetail01 : LayerDetail
    {
        public MediaOptionLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 12;
            content_height = 8;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "top";
            list_top_padding = 2;
            item_gap = 2;
            expected_width = 24;
            layer_focus_type = "fixed";
            layer_type = "list";
            layer_style = "optionlist01";
        }
    }

    /// <summary>
    /// The smaller on-now row: a group title over small content. Layer style "onnow02", drawn by the "list" layer view.
    /// </summary>
    public class MediaOnNowLineDetail02 : LayerDetail
    {
        public MediaOnNowLineDetail02()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "group";
            description_type = "onlytitle";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 33;
            list_top_padding = 0;
            title_gap = 1;
            item_gap = 5;
            expected_width = 40;
            layer_gap = 3;
            ui_version = 24;
            layer_focus_type = "fixed";
            layer_type = "list";
            layer_style = "onnow02";
        }
    }

    /// <summary>
    /// The last row of a page, with room below it. Layer style "bottomlist01", drawn by the "list" layer view.
    /// </summary>
    public class MediaBottomLineDetail01 : LayerDetail
    {
        public MediaBottomLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 27;
            list_top_padding = 1;
            item_gap = 5;
            expected_width = 40;
            bottom_padding = 10;
            layer_focus_type = "fixed";
            layer_type = "list";
            layer_style = "bottomlist01";
        }
    }

    /// <summary>
    /// The tab row at the top of a page. Layer style "tablist01", drawn by the "tablist" layer view.
    /// </summary>
    public class MediaTabLineDetail01 : LayerDetail
    {
        public MediaTabLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 12;
            content_height = 8;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            list_top_padding = 2;
            item_gap = 2;
            expected_width = 24;
            layer_focus_type = "lastposition";
            layer_type = "tablist";
            layer_style = "tablist01";
        }
    }

    /// <summary>
    /// The preview list of the menu page. Layer style "systemlist01", drawn by the "systemlist" layer view.
    /// </summary>
    public class SystemLineDetail01 : LayerDetail
    {
        public SystemLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 12;
            list_top_padding = 1;
            item_gap = 3;
            expected_width = 40;
            layer_focus_type = "fixed";
            layer_type = "systemlist";
            layer_style = "systemlist01";
        }
    }

    /// <summary>
    /// A menu preview list of wider tiles. Layer style "systemlist02", drawn by the "systemlist" layer view.
    /// </summary>
    public class SystemLineDetail02 : LayerDetail
    {
        public SystemLineDetail02()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 12;
            list_top_padding = 1;
            item_gap = 3;
            expected_width = 56;
            layer_focus_type = "fixed";
            layer_type = "systemlist";
            layer_style = "systemlist02";
        }
    }

    /// <summary>
    /// A menu preview list without a title. Layer style "systemlist03", drawn by the "systemlist" layer view.
    /// </summary>
    public class SystemLineDetail03 : LayerDetail
    {
        public SystemLineDetail03()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 28;
            content_height = 23;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 12;
            list_top_padding = 3;
            item_gap = 3;
            expected_width = 40;
            layer_focus_type = "fixed";
            layer_type = "systemlist";
            layer_style = "systemlist03";
        }
    }

    /// <summary>
    /// A menu preview list of small tiles. Layer style "systemlist04", drawn by the "systemlist" layer view.
    /// </summary>
    public class SystemLineDetail04 : LayerDetail
    {
        public SystemLineDetail04()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 24;
            content_height = 16;
            title_height = 5;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 12;
            list_top_padding = 1;
            item_gap = 2;
            expected_width = 16;
            layer_focus_type = "fixed";
            layer_type = "systemlist";
            layer_style = "systemlist04";
        }
    }

    /// <summary>
    /// The editable list of the setting (partial UI) page. Layer style "systemeditlist01", drawn by the "systemeditlist" layer view.
    /// </summary>
    public class SystemEditLineDetail01 : LayerDetail
    {
        public SystemEditLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 12;
            list_top_padding = 1;
            item_gap = 3;
            expected_width = 40;
            layer_focus_type = "fixed";
            layer_type = "systemeditlist";
            layer_style = "systemeditlist01";
        }
    }

    /// <summary>
    /// The account tiles of the account page. Layer style "accountlist01", drawn by the "accountlist" layer view.
    /// </summary>
    public class AccountLineDetail01 : LayerDetail
    {
        public AccountLineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 30;
            content_height = 23;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "top";
            list_top_padding = 3;
            item_gap = 3;
            expected_width = 40;
            layer_focus_type = "fixed";
            layer_type = "accountlist";
            layer_style = "accountlist01";
        }
    }

    /// <summary>
    /// The launcher row of the menu page (sources and devices). Layer style "systemlauncher", drawn by the "systemlist" layer view.
    /// </summary>
    public class SystemLauncherLineDetail : LayerDetail
    {
        public SystemLauncherLineDetail()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 28;
            content_height = 20;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "top";
            list_top_padding = 4;
            item_gap = 2;
            expected_width = 20;
            layer_focus_type = "fixed";
            layer_type = "systemlist";
            layer_style = "systemlauncher";
        }
    }

    /// <summary>
    /// The top menu row of the menu page. Layer style "systemtopmenu", drawn by the "systemcommonlist" layer view.
    /// </summary>
    public class SystemTopMenuLineDetail : LayerDetail
    {
        public SystemTopMenuLineDetail()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            layer_height = 16;
            content_height = 12;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "top";
            list_top_padding = 2;
            item_gap = 2;
            expected_width = 20;
            layer_focus_type = "fixed";
            layer_type = "systemcommonlist";
            layer_style = "systemtopmenu";
        }
    }

    /// <summary>
    /// The list of the setting (partial UI) page. Layer style "partialuilist01", drawn by the "partialuilist" layer view.
    /// </summary>
    public class PartialUILineDetail01 : LayerDetail
    {
        public PartialUILineDetail01()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "layer";
            description_type = "off";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 12;
            list_top_padding = 1;
            item_gap = 3;
            expected_width = 40;
            layer_focus_type = "fixed";
            layer_type = "partialuilist";
            layer_style = "partialuilist01";
        }
    }

    /// <summary>
    /// A row of clips with a layer title. Layer style "cliplist", drawn by the "list" layer view.
    /// </summary>
    public class ClipLineDetail : LayerDetail
    {
        public ClipLineDetail()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            layer_height = 35;
            content_height = 23;
            title_height = 7;
            title_type = "layer";
            description_type = "full";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 27;
            list_top_padding = 1;
            item_gap = 5;
            expected_width = 40;
            layer_focus_type = "fixed";
            layer_type = "list";
            layer_style = "cliplist";
        }
    }
}
