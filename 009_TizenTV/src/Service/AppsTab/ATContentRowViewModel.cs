/*
 * Builds the data for one apps tab content row: a category layer with its layout settings, the
 * sections under it, and the tiles for each section. SetCategoryData fills the single CategoryData
 * and stores the category id. AddSection reads that stored id to decide whether to add one section
 * or two, so SetCategoryData must be called first. SetSectionTileData maps a section id to its
 * tile list. CategoryData and SectionData turn themselves into JSON through getUIJson, and the
 * three accessors return the live objects and collections, not copies.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsTab;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// A category layer model with class id "d/apps.tab.content" and type "CategoryLayer". Its
    /// nested Extension carries the layout values that SetCategoryData tunes per row.
    /// </summary>
    public class CategoryData : ATBaseModel
    {
        public class Extension
        {
            public string title_type { get; set; }
            public int title_height { get; set; }
            public int layer_height { get; set; }
            public int portrait_layer_height { get; set; }
            public int content_height { get; set; }
            public int portrait_content_height { get; set; }
            public bool group_divider { get; set; }
            public int group_gap { get; set; }
            public string layer_focus_type { get; set; }
            public string layer_type { get; set; }
            public string layer_style { get; set; }
            public string description_type { get; set; }
            public string scroll_type { get; set; }
            public int scroll_offset { get; set; }
            public int portrait_scroll_offset { get; set; }
            public int list_top_padding { get; set; }
            public int item_gap { get; set; }
            public float focused_scale { get; set; }
            public string layer_colorchip { get; set; }
            public string title_color_chip { get; set; }
            public int title_font_size { get; set; }
            public string title_weight { get; set; }
            public float selected_scale { get; set; }
            public int expected_width { get; set; }
            public int title_gap { get; set; }
            public bool list_pushback { get; set; }

            /// <summary>
            /// These defaults apply until SetCategoryData overwrites some of them.
            /// portrait_scroll_offset and expected_width have no default here, so they stay 0 until
            /// set.
            /// </summary>
            public Extension()
            {
                group_divider = true;
                group_gap = AppsCommonDefine.APPS_RECOMMENDED_LIST_GROUP_GAP;
                layer_height = 55;
                layer_colorchip = "CC_BG200";
                content_height = 14;
                portrait_content_height = 14;
                title_height = 5;
                title_color_chip = "CC_Basic180";
                title_font_size = 22;
                title_weight = "QuavilorOneUI_600";
                title_type = "group";
                layer_focus_type = "lastposition";
                description_type = "off";
                layer_type = "applist";
                focused_scale = 1.1f;
                selected_scale = 1.1f;
                scroll_type = "offset";
                scroll_offset = 57;
                list_top_padding = 4;
                item_gap = 3;
                portrait_layer_height = 45;
                title_gap = 1;
                list_pushback = false;
            }
        }
        /// <summary>
        /// Every string starts non-null, so a fresh detail serializes with empty values rather than
        /// nulls. is_collection_row is a string flag that starts as "n", not a bool.
        /// </summary>
        public class DetailData
        {
            public string row_id { get; set; }
            public string row_title { get; set; }
            public string row_position { get; set; }
            public string row_identifier { get; set; }
            public string is_collection_row { get; set; }
            public DetailData()
            {
                row_id = "";
                row_title = "";
                row_position = "";
                row_identifier = "";
                is_collection_row = "n";
            }
        }

        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string bg_color { get; set; }
        public string focused_bg_icon { get; set; }
        public string unfocused_bg_icon { get; set; }
        public int priority { get; set; }
        public Extension @extension { get; set; }
        public DetailData content_detail { get; set; }

        /// <summary>
        /// Left unset by the constructor; SetCategoryData builds it from the category id.
        /// </summary>
        public override string InstanceID { get; set; }

        /// <summary>
        /// content_detail and extension are created here so that SetCategoryData can write
        /// extension fields straight away and getUIJson never meets a null child object.
        /// </summary>
        public CategoryData()
        {
            ClassID = "d/apps.tab.content";
            type = "CategoryLayer";
            title = "";
            subtitle = "";
            bg_color = "";
            focused_bg_icon = "";
            unfocused_bg_icon = "";
            content_detail = new DetailData();
            priority = 0;
            this.extension = new Extension();
        }

        /// <summary>
        /// Wraps this instance in a JsonValue and serializes it with the shared serializer options
        /// from AppsCommonDefine.
        /// </summary>
        public override string getUIJson()
        {
            return JsonValue.Create(this).ToJsonString(AppsCommonDefine.SerializerOption);
        }
    }

    /// <summary>
    /// A content layer model with class id "d/apps.tab.content.layer". The constructor does not
    /// create extension, so it stays null until a caller assigns a FixedAreaExtension.
    /// </summary>
    public class SectionData : ATBaseModel
    {
        public string type { get; set; }
        public string title { get; set; }
        public bool ADSection { get; set; }
        public bool default_focus { get; set; }
        public bool fixed_position { get; set; }
        public FixedAreaExtension @extension { get; set; }

        public override string InstanceID { get; set; }

        public SectionData()
        {
            type = "ContentLayer";
            default_focus = false;
            title = "";
            ADSection = false;
            ClassID = "d/apps.tab.content.layer";
        }

        public override string getUIJson()
        {
            return JsonValue.Create(this).ToJsonString(AppsCommonDefine.SerializerOption);
        }
    }

    /// <summary>
    /// Padding, scale and divider sizes for landscape and portrait. The portrait divider height is
    /// derived: 36 - 15 = 21.
    /// </summary>
    public class FixedAreaExtension
    {
        public int padding_top { get; set; } = 5;
        public int padding_left { get; set; } = 10;
        public int padding_right { get; set; } = 1;
        public float focused_Scale { get; set; } = 1.0f;
        public int divider_height { get; set; } = 36;
        public int portrait_padding_top { get; set; } = 5;
        public int portrait_padding_left { get; set; } = 5;
        public int portrait_padding_right { get; set; } = 1;
        public float portrait_focused_Scale { get; set; } = 1.0f;
        public int portrait_divider_height { get; set; } = 36 - 15;
    }

    /// <summary>
    /// content row view model for AppsTab
    /// </summary>
    public class ATContentRowViewModel
    {
        /// <summary>
        /// Holds null until SetCategoryData runs; AddSection compares it against "RECOMMENDED".
        /// </summary>
        string categoryId;

        CategoryData categoryData = new CategoryData();

        public CategoryData CategoryData
        {
            get { return categoryData; }
        }

        List<SectionData> sectionDataList = new List<SectionData>();
        public List<SectionData> SectionDataList
        {
            get { return sectionDataList; }
        }

        /// <summary>
        /// Keyed by section id, and each value is the tile list the caller passed in.
        /// </summary>
        Dictionary<string, List<TileData>> tileDataList = new Dictionary<string, List<TileData>>();
        public Dictionary<string, List<TileData>> TileDataDic
        {
            get { return tileDataList; }
        }

        private string contentAppID = string.Empty;

        public ATContentRowViewModel()
        {
        }

        /// <summary>
        /// The instance id is the category id with a prefix; for example, id "RECOMMENDED" gives
        /// "CategoryID_Content_RECOMMENDED". Both orientations get the same listHeight, and the
        /// portrait scroll offset is always set to 44.
        /// </summary>
        public void SetCategoryData(string id, string title, int expected_width, int listHeight, int itemGap, float focusedScale, float selectedScale, string layertype)
        {
            AppsCommonLogger.Error("id = " + id + ", title = " + title);
            categoryId = id;
            categoryData.InstanceID = "CategoryID_Content_" + id;
            categoryData.title = title;
            categoryData.extension.layer_height = listHeight;
            categoryData.extension.portrait_layer_height = listHeight;
            categoryData.extension.item_gap = itemGap;
            categoryData.extension.focused_scale = focusedScale;
            categoryData.extension.selected_scale = selectedScale;
            categoryData.extension.portrait_scroll_offset = 44;
            categoryData.extension.expected_width = expected_width;
            categoryData.extension.layer_type = layertype;
            // list_pushback starts false and is switched on only for these two category ids.
            if(categoryId == "RECOMMENDED" ||
                categoryId == "POPULAR_THIS_WEEK")
            {
                categoryData.extension.list_pushback = true;
            }

            // The live TV banner row gets a minimal title height, no top padding, and "fixed"
            // focus in place of the default "lastposition".
            if (id == "ATLIVETVBANNER")
            {
                categoryData.extension.title_height = 1;
                categoryData.extension.list_top_padding = 0;
                categoryData.extension.layer_focus_type = "fixed";
            }


            // This block runs after the banner block, so on a projector it overrides title_height
            // even for the banner row, setting it to 6. Only the landscape layer height grows; for
            // example, listHeight 55 gives layer_height 56, while portrait stays at 55.
            if (AppsCommonFunction.IsProjectorFeatureSupport())
            {
                categoryData.extension.title_color_chip = AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;
                categoryData.extension.title_height = 6;
                categoryData.extension.title_font_size = AppsCommonDefine.FONT_SIZE_28;
                categoryData.extension.title_weight = AppsCommonDefine.FONT_TYPE_700;

                categoryData.extension.layer_height = listHeight + 1;
            }
        }


        /// <summary>
        /// A "RECOMMENDED" row always gets two sections in order: section0 first, then section1. If
        /// the second id and title are omitted, section1 is added with empty strings. Duplicate ids
        /// are not checked.
        /// </summary>
        public void AddSection(string sectionId0, string sectionTitle0, string sectionId1 = "", string sectionTitle1 = "")
        {
            AppsCommonLogger.Error("sectionId0 = " + sectionId0 + ", sectionTitle0 = " + sectionTitle0);
            if (categoryId == "RECOMMENDED")
            {
                SectionData section0 = new SectionData();
                section0.InstanceID = sectionId0;
                section0.title = sectionTitle0;
                sectionDataList.Add(section0);

                SectionData section1 = new SectionData();
                section1.InstanceID = sectionId1;
                section1.title = sectionTitle1;
                sectionDataList.Add(section1);
            }
            else
            {
                SectionData sectionData = new SectionData();
                sectionData.InstanceID = sectionId0;
                sectionData.title = sectionTitle0;
                sectionDataList.Add(sectionData);
            }
        }

        /// <summary>
        /// Reading tileDataList.Count in the log throws if the list is null. Dictionary.Add throws
        /// if the section id was already added or is null. The list is stored by reference.
        /// </summary>
        public void SetSectionTileData(string sectionid, List<TileData> tileDataList)
        {
            AppsCommonLogger.Error("id = " + sectionid);
            AppsCommonLogger.Error("tileDataList.Count = " + tileDataList.Count);

            this.tileDataList.Add(sectionid, tileDataList);
        }
    }
}
