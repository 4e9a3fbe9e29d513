/*
 * Defines fixed layout presets for content rows. Each class's constructor fills the inherited
 * LayerDetail fields: sizes, paddings, scales, and title and scroll settings.
 * LayerViewStyleData.Update picks one of these presets by its layer style string and passes it to
 * UpdateStyleData, which turns the fields into view style values. MediaContentLineDetail derives
 * most numbers from keywords inside the style string and from the VPGUIConfig flags. The dynamic
 * list and web app presets call it with a fixed style and then overwrite selected fields in their
 * own constructor bodies, which run after the base constructor. The remaining presets set their
 * fields directly.
 */
using System;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Dynamic list preset built on the mid-size content row. With HOME_SIMPLIFY and
    /// HIGH_VISIBILITY_UI off, the base gives a content height of 27 and a layer height of 27 + 5 +
    /// 7 = 39.
    /// </summary>
    public class DynamicLineDetail02 : MediaContentLineDetail
    {
        public DynamicLineDetail02() : base("midcontent01")
        {
            // These assignments run after the base constructor, so they replace its type, style
            // and title choices but keep its computed widths and heights.
            group_divider = false;
            title_type = "layer";
            title_font_size = 32;
            layer_focus_type = "fixed";
            layer_type = "dynamiclist";
            title_show_attribute = "UnfocusedOnly";
            layer_style = "dynamiclist02";
            top_padding = 6;
            bottom_padding = 4;
        }
    }
    /// <summary>
    /// Scaled dynamic list preset on the "midcontent01" sizes, with both paddings zeroed. Unlike
    /// the other dynamic list presets, it assigns no title_show_attribute.
    /// </summary>
    public class DynamicScaledLineDetail : MediaContentLineDetail
    {
        public DynamicScaledLineDetail() : base("midcontent01")
        {
            group_divider = false;
            title_type = "layer";
            title_font_size = 32;
            layer_focus_type = "fixed";
            layer_type = "dynamicscaledlist";
            layer_style = "dynamicscaledlist";
            top_padding = 0;
            bottom_padding = 0;
        }
    }
    /// <summary>
    /// Small-content variant that inherits the "smallcontent01" sizes, which grow with
    /// HOME_SIMPLIFY and HD_MODEL. It keeps the base's flag-dependent title font size because none
    /// is assigned here.
    /// </summary>
    public class DynamicLineDetail03 : MediaContentLineDetail
    {
        public DynamicLineDetail03() : base("smallcontent01")
        {
            group_divider = false;
            title_type = "layer";
            layer_focus_type = "fixed";
            layer_type = "dynamiclist";
            title_show_attribute = "UnfocusedOnly";
            layer_style = "dynamiclist03";
            top_padding = 10;
            bottom_padding = 4;
        }
    }
    /// <summary>
    /// Built from "midcontent03", so the base sets description_type to "off".
    /// </summary>
    public class DynamicLineDetail04 : MediaContentLineDetail
    {
        public DynamicLineDetail04() : base("midcontent03")
        {
            group_divider = false;
            title_type = "layer";
            layer_focus_type = "fixed";
            layer_type = "dynamiclist";
            title_show_attribute = "UnfocusedOnly";
            layer_style = "dynamiclist04";
            top_padding = 9;
            bottom_padding = 4;
            // A non-blank color chip is taken by UpdateStyleData as BGColorChip instead of the
            // default layer chip.
            layer_colorchip = "CC_Home_BG_Main_Art";
        }
    }

    /// <summary>
    /// Standalone dynamic list preset that does not go through MediaContentLineDetail, so every
    /// size is set explicitly.
    /// </summary>
    public class DynamicLineDetail01 : LayerDetail
    {
        public DynamicLineDetail01()
		{
            group_divider = false;
            // A positive layer_height makes UpdateStyleData use 53 directly rather than its sum of
            // content, title, padding and title gap.
            layer_height = 53;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 36;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_height = 6;
            title_type = "layer";
            layer_focus_type = "fixed";
            description_type = "dynamiclinetitle";
            layer_type = "dynamiclist";
            title_show_attribute = "UnfocusedOnly";
            focused_scale = 1.1f;
            selected_scale = 1.1f;
            scroll_type = "offset";
            scroll_offset = 20;
            layer_style = "dynamiclist01";
            list_top_padding = 5;
            list_left_padding = 8;
            item_gap = 5;
            expected_width = 64;
            group_title_scale_enable = true;
            group_title_scale = 0.8f;
        }
    }

    /// <summary>
    /// Thumbnail banner without a title. Setting title_type to "none" and title_height to 0 both
    /// lead UpdateStyleData to store a zero-height title of type "none".
    /// </summary>
    public class DynamicThumnailDetail : LayerDetail
    {
        public DynamicThumnailDetail()
        {
            group_divider = false;
            layer_height = 120;
            title_height = 0;
            title_type = "none";
            description_type = "off";
            layer_type = "thumbnailbanner";
            focused_scale = 1.08f;
            selected_scale = 1.08f;
            scroll_type = "top";
            layer_style = "thumbnailbanner01";
            list_top_padding = 12;
            item_gap = 3;
            // Read only in portrait mode, where a positive portrait_layer_height replaces the
            // 120-unit landscape height.
            portrait_layer_height = 225;
        }
    }

    /// <summary>
    /// Builds a content row preset from keywords in the style string: a size keyword ("small",
    /// "mid", otherwise big), a title keyword ("sub", "notitle", otherwise a plain title) and a
    /// digit suffix that picks the description type.
    /// </summary>
    public class MediaContentLineDetail : LayerDetail
    {
        public MediaContentLineDetail(string layerStyle)
        {
            // A null style returns before any assignment, leaving every field at its LayerDetail
            // initial value.
            if (layerStyle == null) return;

            // Example: "smallcontent01" with HOME_SIMPLIFY and HD_MODEL off gives width 40,
            // content height 23 and a starting layer height of 28. HD_MODEL adds 10 to the width
            // and 6 to both heights.
            if (layerStyle.Contains("small"))
            {
                item_gap = 5;
                expected_width = (VPGUIConfig.HOME_SIMPLIFY ? 56 : 40) + (VPGUIConfig.HD_MODEL ? 10 : 0);
                content_height = (VPGUIConfig.HOME_SIMPLIFY ? 32 : 23) + (VPGUIConfig.HD_MODEL ? 6 : 0);
                layer_height = content_height + 5;
            }
            else if (layerStyle.Contains("mid"))
            {
                item_gap = 4;
                expected_width = 48;
                content_height = VPGUIConfig.HOME_SIMPLIFY ? 32 : 27;
                layer_height = content_height + 5;
            }
            else
            {
                item_gap = 5;
                expected_width = VPGUIConfig.HOME_SIMPLIFY ? 72 : 64;
                content_height = VPGUIConfig.HOME_SIMPLIFY ? 40 : 36;
                layer_height = content_height + 6;
            }

            // Tested before "notitle". Example: "smallcontentwithsub01" with all flags off gets
            // title height 5, so the layer height grows from 28 to 28 + 5 + 4 = 37.
            if (layerStyle.Contains("sub"))
            {
                title_height = VPGUIConfig.HD_MODEL ? 7 : VPGUIConfig.HIGH_VISIBILITY_UI ? 6 : 5;
                title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
                title_font_size = VPGUIConfig.HD_MODEL ? 32 : VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
                title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
                subtitle_height = 4;
                subtitle_color_chip = "CC_Basic150";
                subtitle_font_size = 20;
                subtitle_weight = "QuavilorOneUI_500";
                title_type = "layerwithsub";
				list_top_padding = 1;
				layer_height += title_height + subtitle_height;
            }
            else if (layerStyle.Contains("notitle"))
            {
                // With no title area, layer_height stays at content plus margin, and the list gets
                // 3 units of top padding instead of 1.
                title_height = 0;
                title_type = "none";
				list_top_padding = 3;
			}
            else
            {
                title_height = VPGUIConfig.HD_MODEL ? 7 : VPGUIConfig.HIGH_VISIBILITY_UI ? 6 : 7;
                title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
                title_font_size = VPGUIConfig.HD_MODEL ? 32 : VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T32;
                title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
                title_type = "layer";
				list_top_padding = 1;
				layer_height += title_height;
            }

            // "01" gives "full", "02" gives "onlytitle", and anything else such as "03" gives
            // "off". "01" is tested first.
            description_type = layerStyle.Contains("01") ? "full" : layerStyle.Contains("02") ? "onlytitle" : "off";
            if (VPGUIConfig.HD_MODEL && title_height == 6)
            {
                layer_height += 1;
            }
            group_divider = false;
            layer_focus_type = "fixed";
            layer_type = "list";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            scroll_type = "offset";
            scroll_offset = 27;
            layer_style = layerStyle;
            ui_version = 24;
            layer_gap = 6;
            group_title_scale_enable = true;
            group_title_scale = 0.8f;
        }
    }

    /// <summary>
    /// Web app row that reuses the "smallcontent02" sizes and its "onlytitle" description. It then
    /// replaces the style name with "webappline01" and the base scroll offset of 27 with 44.
    /// </summary>
    public class MediaWebAppLineDetail : MediaContentLineDetail
    {
        public MediaWebAppLineDetail() : base("smallcontent02")
        {
            scroll_type = "offset";
            scroll_offset = 44;
            layer_style = "webappline01";
            layer_gap = 6;
        }
    }

}
