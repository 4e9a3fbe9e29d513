/*
 * Turns a tile's layer preset into the concrete style values a layer view reads. Update chooses
 * the preset from either a forced style string or the layer_style of a LayerDetail deserialized
 * from the tile element's UiExtensionObject JSON. If that name is in its list, it uses the
 * matching preset class. UpdateStyleData then copies each LayerDetail field into the properties,
 * substituting VPGUIConfig defaults where the preset or its value is missing. When
 * CurrentState.PortraitMode is set, it overrides some values with their portrait counterparts.
 * TTSData is a separate holder for text-to-speech context that accompanies a TtsPlayer mode.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Mutable bundle of what is spoken for a focused item. Every property starts empty or false
    /// except Mode, which starts as Swipe.
    /// </summary>
    public class TTSData
    {
        public TtsPlayer.Mode Mode { get; set; } = TtsPlayer.Mode.Swipe;
        public TTSItemData ItemData { get; set; } = null;
        public string LayerTitle { get; set; } = null;
        public string GroupTitle { get; set; } = null;
        public string GroupSubtitle { get; set; } = null;
        public string FixedAreaTitle { get; set; } = null;
        public bool IsPartialUI { get; set; } = false;

        /// <summary>
        /// Overwrites all seven properties at once, so any argument left out resets its property to
        /// null or false instead of keeping the previous value.
        /// </summary>
        public void SetTTSData(TtsPlayer.Mode mode, TTSItemData itemData = null, string layerTitle = null, string groupTitle = null, string groupSubtitle = null, string fixedAreaTitle = null, bool isPartialUI = false)
        {
            Mode = mode;
            ItemData = itemData;
            LayerTitle = layerTitle;
            GroupTitle = groupTitle;
            GroupSubtitle = groupSubtitle;
            FixedAreaTitle = fixedAreaTitle;
            IsPartialUI = isPartialUI;
        }
    }

    /// <summary>
    /// Resolved style of one layer. The object is reused: each Update call overwrites the
    /// properties UpdateStyleData assigns, and all others keep their earlier values.
    /// </summary>
    public class LayerViewStyleData
    {
        public bool UseGroupDivider { get; set; }
        public int GroupGap { get; set; }
        public string BGColorChip { get; set; }
        public int LayerWidth { get; set; }
        public int ListTopPadding { get; set; }
        public int ListLeftPadding { get; set; }
        public int PortraitReduceTopGap { get; set; }
        public int PortraitReduceBottomGap { get; set; }
        public bool FixedFocus { get; set; }
        public string FocusType { get; set; }
        public string DescriptionType { get; set; }
        public int TitleGap { get; set; }
        public int ItemGap { get; set; }
        public string SubtitleMotion { get; set; }
        public bool RemindEnabled { get; set; }
        public bool NotifyAddGroup { get; set; }
        public bool UrgentLayer { get; set; }
        public int ExpectedWidth { get; set; }
        public string LayerStyle { get; set; }
        public string LayerType { get; set; } = VPGUIConfig.DEFAULT_LAYER_TYPE;
        public int BottomPadding { get; set; }
        public int TopPadding { get; set; }
        /// <summary>
        /// Text style of one title line. TitleData, SubtitleData and LayerTitleData are separate
        /// instances of it.
        /// </summary>
        public class TitleStyleData{
            public int Height { get; set; }
            public int BottomPadding { get; set; }
            public string ColorChip { get; set; }
            public int PointSize { get; set; }
            public string TextWeight { get; set; }
            public string Type { get; set; }
            public string Title { get; set; }
            public string ShowAttribute { get; set; }
        }
        /// <summary>
        /// These instances are created once and changed in place by UpdateStyleData, so any holder
        /// of a reference sees the new values after Update.
        /// </summary>
        public TitleStyleData TitleData = new TitleStyleData();
        public TitleStyleData SubtitleData = new TitleStyleData();
        /// <summary>
        /// Filled only when the resolved title type is "layerwithgroup"; otherwise it keeps what an
        /// earlier update stored.
        /// </summary>
        public TitleStyleData LayerTitleData = new TitleStyleData();
        public int ContentHeight { get; set; } = VPGUIConfig.DEFAULT_CONTENT_HEIGHT;
        public int LayerHeight { get; set; } = VPGUIConfig.DEFAULT_LAYER_HEIGHT;
        public bool PushBackEnabled { get; set; } = false;
        public float FocusedScale { get; set; } = VPGUIConfig.DEFAULT_FOCUSED_SCALE;
        public float SelectedScale { get; set; } = VPGUIConfig.DEFAULT_SELECTED_SCALE;
        public string ScrollType { get; set; } = VPGUIConfig.DEFAULT_SCROLL_TYPE;
        public int ScrollOffset { get; set; } = 0;
        public int LayerGap { get; set; } = 0;
        public bool FullContent { get; set; } = false;
        public int UIVersion { get; set; } = 23;
        public bool GroupTitleScaleEnable { get; set; } = false;
        public float GroupTitleScale { get; set; } = VPGUIConfig.DEFAULT_GROUP_TITLE_SCALE;

        /// <summary>
        /// Resolves the preset for parentTile and applies it. A null tile logs an error and changes
        /// nothing. With no forced style, LayerStyle is assigned only when the element has a
        /// non-blank UiExtensionObject; otherwise it keeps its value from the previous call.
        /// </summary>
        public void Update(Tile parentTile, string forcedLayerStyle = null)
        {
            if (parentTile == null)
            {
                FSLogger.ErrorC("parentTile is null");
                return;
            }

            LayerDetail layerDetail = null;
            if (string.IsNullOrEmpty(forcedLayerStyle))
            {
                if (!string.IsNullOrWhiteSpace(parentTile.CurrentElement?.UiExtensionObject))
                {
                    try
                    {
                        // The JSON is deserialized into the LayerDetail base type. A parse failure
                        // is logged and leaves layerDetail null, which also sets LayerStyle to
                        // null.
                        layerDetail = global::System.Text.Json.JsonSerializer.Deserialize<LayerDetail>(parentTile.CurrentElement?.UiExtensionObject);
                    }
                    catch (Exception e)
                    {
                        FSLogger.InfoC("parentTile ID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, parentTile.ID);
                        FSLogger.Exception(e);
                    }
                    LayerStyle = layerDetail?.layer_style;
                }
            }
            else { LayerStyle = forcedLayerStyle; }

            // A recognized style name discards the deserialized object and uses the preset class
            // instead, so JSON fields other than layer_style matter only when the name is blank or
            // unknown. Names are compared exactly, including case.
            if (!string.IsNullOrWhiteSpace(LayerStyle))
            {
                FSLogger.DebugC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, LayerStyle);
                switch (LayerStyle)
                {
                    case "bigcontent01":
                    case "bigcontent02":
                    case "bigcontent03":
                    case "bigcontentwithsub01":
                    case "bigcontentwithsub02":
                    case "bigcontentwithsub03":
                    case "bigcontentnotitle01":
                    case "bigcontentnotitle02":
                    case "bigcontentnotitle03":
                    case "smallcontent01":
                    case "smallcontent02":
                    case "smallcontent03":
                    case "smallcontentwithsub01":
                    case "smallcontentwithsub02":
                    case "smallcontentwithsub03":
                    case "smallcontentnotitle01":
                    case "smallcontentnotitle02":
                    case "smallcontentnotitle03":
                    case "midcontent01":
                    case "midcontent02":
                    case "midcontent03":
                    case "midcontentwithsub01":
                    case "midcontentwithsub02":
                    case "midcontentwithsub03":
                    case "midcontentnotitle01":
                    case "midcontentnotitle02":
                    case "midcontentnotitle03":
                        // All 27 content row names share one class, which derives its sizes from
                        // the name itself. For example, "midcontentnotitle02" gives mid sizes, no
                        // title and the "onlytitle" description type.
                        layerDetail = new MediaContentLineDetail(LayerStyle);
                        break;
                    case "webappline01":
                        layerDetail = new MediaWebAppLineDetail();
                        break;
                    case "dynamiclist01":
                        layerDetail = new DynamicLineDetail01();
                        break;
                    case "dynamiclist02":
                        layerDetail = new DynamicLineDetail02();
                        break;
                    case "dynamiclist03":
                        layerDetail = new DynamicLineDetail03();
                        break;
                    case "dynamiclist04":
                        layerDetail = new DynamicLineDetail04();
                        break;
                    case "dynamicscaledlist":
                        layerDetail = new DynamicScaledLineDetail();
                        break;
                    case "thumbnailbanner01":
                        layerDetail = new DynamicThumnailDetail();
                        break;
                    case "applist01":
                        layerDetail = new MediaAppsLineDetail01();
                        break;
                    case "applist02":
                        layerDetail = new MediaAppsLineDetail02();
                        break;
                    case "topbanner01":
                        layerDetail = new MediaTopBannerLineDetail01();
                        break;
                    case "topbanner02":
                        layerDetail = new MediaTopBannerLineDetail02();
                        break;
                    case "topbanner03":
                        layerDetail = new MediaTopBannerLineDetail03();
                        break;
                    case "gamebanner01":
                        layerDetail = new GameTopBannerLineDetail01();
                        break;
                    case "topfullbanner01":
                        layerDetail = new MediaTopFullBannerLineDetail01();
                        break;
                    case "topfullbanner02":
                        layerDetail = new MediaTopFullBannerLineDetail02();
                        break;
                    case "bannerlist01":
                        layerDetail = new MediaBannerListLineDetail01();
                        break;
                    case "bannerlist02":
                        layerDetail = new MediaBannerListLineDetail02();
                        break;
                    case "optionlist01":
                        layerDetail = new MediaOptionLineDetail01();
                        break;
                    case "onnow01":
                        layerDetail = new MediaOnNowLineDetail01();
                        break;
                    case "onnow02":
                        layerDetail = new MediaOnNowLineDetail02();
                        break;
                    case "onnowtop":
                        layerDetail = new MediaOnNowTopLineDetail();
                        break;
                    case "bottomlist01":
                        layerDetail = new MediaBottomLineDetail01();
                        break;
                    case "tablist01":
                        layerDetail = new MediaTabLineDetail01();
                        break;
                    case "systemlist01":
                        layerDetail = new SystemLineDetail01();
                        break;
                    case "systemlist02":
                        layerDetail = new SystemLineDetail02();
                        break;
                    case "systemlist03":
                        layerDetail = new SystemLineDetail03();
                        break;
                    case "systemlist04":
                        layerDetail = new SystemLineDetail04();
                        break;
                    case "systemeditlist01":
                        layerDetail = new SystemEditLineDetail01();
                        break;
                    case "accountlist01":
                        layerDetail = new AccountLineDetail01();
                        break;
                    case "systemlauncher":
                        layerDetail = new SystemLauncherLineDetail();
                        break;
                    case "systemtopmenu":
                        layerDetail = new SystemTopMenuLineDetail();
                        break;
                    case "partialuilist01":
                        layerDetail = new PartialUILineDetail01();
                        break;
                    case "cliplist":
                        layerDetail = new ClipLineDetail();
                        break;
                    default:
                        // An unknown name is logged and layerDetail is left as it was. In the JSON
                        // path that is the deserialized object; with a forced style it is null,
                        // which turns every value into a default.
                        FSLogger.ErrorC("%s1 is not in case!", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, LayerStyle);
                        break;
                }
            }
            // Runs even when layerDetail is null, so a tile without a usable preset still gets a
            // full set of default values.
            UpdateStyleData(parentTile, layerDetail);
            layerDetail = null;
        }

        /// <summary>
        /// Copies the preset into the properties. Each value falls back to a VPGUIConfig default or
        /// a fixed literal when layerDetail or the field is null. Numeric fields tested with &gt; 0
        /// or &gt;= 0 also fall back when the value fails the test.
        /// </summary>
        private void UpdateStyleData(Tile parentTile, LayerDetail layerDetail)
        {
            TitleData.Title = parentTile.CurrentElement?.Title;
            TitleData.TextWeight = layerDetail?.title_weight ?? VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            // Font sizes pass through VPGUIConfig.GetPointSize, so PointSize holds the converted
            // value, not the preset number.
            TitleData.PointSize = VPGUIConfig.GetPointSize(layerDetail?.title_font_size ?? VPGUIConfig.DEFAULT_TITLE_FONT_SIZE);
            TitleData.ColorChip = layerDetail?.title_color_chip ?? VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            TitleData.ShowAttribute = layerDetail?.title_show_attribute?? VPGUIConfig.DEFAULT_TITLE_SHOW_ATTRIBUTE;

            SubtitleData.Title = parentTile.CurrentElement?.Subtitle;
            SubtitleData.TextWeight = layerDetail?.subtitle_weight ?? VPGUIConfig.DEFAULT_SUBTITLE_WEIGHT;
            SubtitleData.PointSize = VPGUIConfig.GetPointSize(layerDetail?.subtitle_font_size ?? VPGUIConfig.DEFAULT_SUBTITLE_FONT_SIZE);
            SubtitleData.ColorChip = layerDetail?.subtitle_color_chip ?? VPGUIConfig.DEFAULT_SUBTITLE_COLOR_CHIP;
            // The subtitle is set to show only when highlighted, whatever the preset contains.
            SubtitleData.ShowAttribute = "HighlightedOnly";
            SubtitleData.Height = layerDetail?.subtitle_height ?? VPGUIConfig.DEFAULT_SUBTITLE_HEIGHT;

            string titleType = layerDetail?.title_type ?? VPGUIConfig.DEFAULT_TITLE_TYPE;
            // A "none" title type forces a zero height; otherwise the height is title_height or
            // the default. A zero height then forces the type to "none", so Height and Type agree
            // after this step.
            TitleData.Height = titleType == "none" ? 0 : layerDetail?.title_height ?? VPGUIConfig.DEFAULT_TITLE_HEIGHT;
            TitleData.Type = TitleData.Height == 0 ? "none" : titleType;
            if (TitleData.Type == "layerwithgroup")
            {
                LayerTitleData.Title = parentTile.CurrentElement?.Title;
                LayerTitleData.TextWeight = layerDetail?.layertitle_weight ?? VPGUIConfig.DEFAULT_LAYERTITLE_WEIGHT;
                LayerTitleData.PointSize = VPGUIConfig.GetPointSize(layerDetail?.layertitle_font_size ?? VPGUIConfig.DEFAULT_LAYERTITLE_FONT_SIZE);
                LayerTitleData.ColorChip = layerDetail?.layertitle_color_chip ?? VPGUIConfig.DEFAULT_LAYERTITLE_COLOR_CHIP;
                LayerTitleData.Height = layerDetail?.layertitle_height ?? VPGUIConfig.DEFAULT_LAYERTITLE_HEIGHT;
                LayerTitleData.BottomPadding = layerDetail?.layertitle_bottom_padding ?? VPGUIConfig.DEFAULT_LAYERTITLE_BOTTOMPADDING;
            }

            PushBackEnabled = layerDetail?.list_pushback ?? false;
            // The gap is non-zero only when group_divider is true, and then a positive group_gap
            // is used, otherwise DEFAULT_GROUP_GAP. UseGroupDivider needs a gap above 1, so a gap
            // of exactly 1 spaces groups without a divider.
            GroupGap = (layerDetail?.group_divider == true) ? ((layerDetail?.group_gap > 0) ? layerDetail.group_gap : VPGUIConfig.DEFAULT_GROUP_GAP) : 0;
            UseGroupDivider = GroupGap > 1 ? true : false;
            LayerType = layerDetail?.layer_type ?? VPGUIConfig.DEFAULT_LAYER_TYPE;
            FocusType = layerDetail?.layer_focus_type ?? VPGUIConfig.DEFAULT_FOCUS_TYPE;
            // Only the exact string "fixed" turns on fixed focus; "lastposition" and any other
            // value leave it off.
            FixedFocus = FocusType == "fixed";
            DescriptionType = layerDetail?.description_type ?? VPGUIConfig.DEFAULT_DESCRIPTION_TYPE;
            FocusedScale = layerDetail?.focused_scale ?? VPGUIConfig.DEFAULT_FOCUSED_SCALE;
            SelectedScale = layerDetail?.selected_scale ?? VPGUIConfig.DEFAULT_SELECTED_SCALE;
            // The subtitle keeps its pushed position when focus is fixed or the title is a plain
            // "layer" title; every other layer uses "Push".
            SubtitleMotion = (FixedFocus || TitleData.Type == "layer") ? "PushKeep" : "Push";
            ItemGap = layerDetail?.item_gap ?? VPGUIConfig.DEFAULT_ITEM_GAP;
            TitleGap = layerDetail?.title_gap ?? VPGUIConfig.DEFAULT_TITLE_GAP;
            ContentHeight = layerDetail?.content_height ?? VPGUIConfig.DEFAULT_CONTENT_HEIGHT;
            ListTopPadding = layerDetail?.list_top_padding ?? VPGUIConfig.DEFAULT_LIST_TOP_PADDING;
            ListLeftPadding = layerDetail?.list_left_padding ?? VPGUIConfig.DEFAULT_LIST_LEFT_PADDING;
            // A missing bottom padding falls back to the full-banner default, while a missing top
            // padding becomes 0.
            BottomPadding = layerDetail?.bottom_padding ?? VPGUIConfig.DEFAULT_FULLBANNER_BOTTOM_PADDING;
            TopPadding = layerDetail?.top_padding ?? 0;
            FullContent = layerDetail?.is_full ?? false;
            UIVersion = layerDetail?.ui_version ?? 23;
            // Example: MediaOnNowLineDetail01 would compute 32 + 7 + 0 + 1 = 40, but its explicit
            // layer_height of 41 takes precedence on the next line.
            int calculatedLayerHeight = ContentHeight + TitleData.Height + ListTopPadding + TitleGap;
            LayerHeight = (layerDetail?.layer_height > 0) ? layerDetail.layer_height : calculatedLayerHeight;
            // Without a positive layer_width the width stays 0.
            LayerWidth = (layerDetail?.layer_width > 0) ? layerDetail.layer_width : 0;
            NotifyAddGroup = layerDetail?.notify_add_group ?? false;

            // A blank scroll type falls back to the default. A negative or missing offset also
            // falls back, while 0 is kept.
            ScrollType = string.IsNullOrWhiteSpace(layerDetail?.scroll_type) ? VPGUIConfig.DEFAULT_SCROLL_TYPE : layerDetail.scroll_type;
            ScrollOffset = layerDetail?.scroll_offset >= 0 ? layerDetail.scroll_offset : VPGUIConfig.DEFAULT_SCROLL_OFFSET;
            BGColorChip = string.IsNullOrWhiteSpace(layerDetail?.layer_colorchip) ? VPGUIConfig.DEFAULT_LAYER_COLORCHIP : layerDetail.layer_colorchip;
            // remind_enabled is used only when it is non-null; otherwise the configured default
            // applies.
            RemindEnabled = (layerDetail?.remind_enabled == null) ? VPGUIConfig.DEFAULT_REMIND_ENABLED : (bool)layerDetail?.remind_enabled;
			PortraitReduceTopGap = layerDetail?.portrait_reduce_top_gap > 0 ? layerDetail.portrait_reduce_top_gap : 0;
			PortraitReduceBottomGap = layerDetail?.portrait_reduce_bottom_gap > 0 ? layerDetail.portrait_reduce_bottom_gap : 0;
            UrgentLayer = layerDetail?.urgent_layer ?? false;
            // A missing expected width becomes 48, and a missing UI version becomes 23.
            ExpectedWidth = layerDetail?.expected_width ?? 48;
            LayerGap = layerDetail?.layer_gap ?? 0;
            GroupTitleScaleEnable = layerDetail?.group_title_scale_enable ?? false;
            GroupTitleScale = layerDetail?.group_title_scale ?? VPGUIConfig.DEFAULT_GROUP_TITLE_SCALE;

            // Orientation is read only here, so these values follow a change in
            // CurrentState.PortraitMode only on the next Update.
            if (CurrentState.PortraitMode)
            {
                // Each portrait field replaces the landscape value only when it passes its test.
                // String fields must be non-blank. Offsets, content height, padding, item gap and
                // group gap must be >= 0. Title height, font size, focused scale and title gap
                // must be > 0.
                ScrollType  = !string.IsNullOrWhiteSpace(layerDetail?.portrait_scroll_type) ? layerDetail.portrait_scroll_type : ScrollType;
                ScrollOffset  = layerDetail?.portrait_scroll_offset >= 0 ? layerDetail.portrait_scroll_offset : ScrollOffset;
                ContentHeight = layerDetail?.portrait_content_height >= 0 ? layerDetail.portrait_content_height : ContentHeight;
                ListTopPadding = layerDetail?.portrait_list_top_padding >= 0 ? layerDetail.portrait_list_top_padding : ListTopPadding;
                TitleData.Height = titleType == "none" ? 0 : (layerDetail?.portrait_title_height > 0 ? layerDetail.portrait_title_height : TitleData.Height);
                TitleData.PointSize = layerDetail?.portrait_title_font_size > 0 ? VPGUIConfig.GetPointSize(layerDetail.portrait_title_font_size) : TitleData.PointSize;
                ItemGap = layerDetail?.portrait_item_gap >= 0 ? layerDetail.portrait_item_gap : ItemGap;
                GroupGap = layerDetail?.portrait_group_gap >= 0 ? layerDetail.portrait_group_gap : GroupGap;
                FocusedScale = (layerDetail != null && layerDetail.portrait_focused_scale > 0.0f) ? layerDetail.portrait_focused_scale : FocusedScale;
                TitleGap = layerDetail?.portrait_title_gap > 0 ? layerDetail.portrait_title_gap : TitleGap;
                // Recomputed from the portrait-adjusted parts; for example, content 32, title 7,
                // padding 0 and gap 1 give 40.
                int portraitCalculatedLH = ContentHeight + TitleData.Height + ListTopPadding + TitleGap;
                // Priority is a positive portrait_layer_height, then the landscape LayerHeight if
                // the preset set a positive layer_height, then the recomputed sum.
                LayerHeight = (layerDetail?.portrait_layer_height > 0) ? layerDetail.portrait_layer_height : (layerDetail?.layer_height > 0) ? LayerHeight : portraitCalculatedLH;
            }
        }
    }
}
