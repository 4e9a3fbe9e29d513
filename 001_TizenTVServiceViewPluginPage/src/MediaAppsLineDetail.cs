/*
 * Defines the two app row presets that LayerViewStyleData.Update selects for "applist01" and
 * "applist02". Both hide the title, keep the last focused position and use a 1.38 focus scale. The
 * second is slightly taller, scrolls by an offset of 4, and sets a layer gap of 5 and UI version
 * 24.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class MediaAppsLineDetail01 : LayerDetail
    {
        public MediaAppsLineDetail01()
        {
            group_divider = false;
            layer_height = 20;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 13;
            title_height = 0;
            title_gap = 0;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            // Because title_type is "none", UpdateStyleData sets the title height to 0, so the
            // font size above only affects the stored PointSize.
            title_type = "none";
            // "lastposition" is not "fixed", so FixedFocus is false. With a "none" title type, the
            // subtitle motion becomes "Push".
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "applist";
            focused_scale = 1.38f;
            selected_scale = 1.2f;
            scroll_type = "top";
            scroll_offset = 0;
            layer_style = "applist01";
            list_top_padding = 4;
            item_gap = 2;
            expected_width = 13;
        }

    }

    public class MediaAppsLineDetail02 : LayerDetail
    {
        public MediaAppsLineDetail02()
        {
            group_divider = false;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            title_height = 0;
            title_gap = 0;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.HIGH_VISIBILITY_UI ? Constant.T28 : Constant.T24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "none";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "applist";
            focused_scale = 1.38f;
            selected_scale = 1.2f;
            layer_height = 21;
            content_height = 14;
            scroll_type = "offset";
            scroll_offset = 4;
            layer_style = "applist02";
            list_top_padding = 4;
            item_gap = 2;
            expected_width = 14;
            ui_version = 24;
            layer_gap = 5;
        }
    }

}
