/*
 * Defines the two On Now row presets chosen for "onnow01" and "onnowtop". They share the group
 * title, sizes, scales and fixed focus. They differ only in scrolling and layer gap: onnow01
 * scrolls by a 33-unit offset with a 3-unit gap, while onnowtop scrolls to the top with no gap.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class MediaOnNowLineDetail01 : LayerDetail
    {
        public MediaOnNowLineDetail01()
        {
            scroll_type = "offset";
            scroll_offset = 33;
            layer_style = "onnow01";
            layer_gap = 3;
            title_gap = 1;
            title_type = "group";
            item_gap = 5;
            expected_width = 56;
            content_height = 32;
            // This explicit 41 replaces the 32 + 7 + 0 + 1 = 40 that UpdateStyleData would
            // otherwise compute from content, title, padding and title gap.
            layer_height = 41;
            title_height = 7;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            list_top_padding = 0;
            description_type = "onlytitle";
            group_divider = false;
            layer_focus_type = "fixed";
            layer_type = "list";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            ui_version = 24;
            group_title_scale_enable = true;
            group_title_scale = 0.8f;
        }

    }

    public class MediaOnNowTopLineDetail : LayerDetail
    {
        public MediaOnNowTopLineDetail()
        {
            // No scroll_offset is assigned here, so UpdateStyleData uses LayerDetail's initial
            // value if it is not negative, and the default offset otherwise.
            scroll_type = "top";
            layer_style = "onnowtop";
            layer_gap = 0;
            title_gap = 1;
            title_type = "group";
            item_gap = 5;
            expected_width = 56;
            content_height = 32;
            layer_height = 41;
            title_height = 7;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = Constant.T32;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            list_top_padding = 0;
            description_type = "onlytitle";
            group_divider = false;
            layer_focus_type = "fixed";
            layer_type = "list";
            focused_scale = 1.1f;
            selected_scale = 1.06f;
            ui_version = 24;
            group_title_scale_enable = true;
            group_title_scale = 0.8f;
        }
    }
}
