/*
 * Model for one app tile, turned into JSON for the UI by getUIJson with
 * AppsCommonDefine.SerializerOption. The constructor sets a default for every field, so string
 * properties start as "" and both nested objects exist. parental_lock is copied from
 * AppsDeviceInfo at construction. Setting InstanceID registers the tile with AppTileDataManager
 * under the current extra_app_id, so extra_app_id must already be set before InstanceID is
 * assigned.
 */
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Sso;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.AppsCommon
{
    public class TileData : ATBaseModel
    {
        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string subtitle2 { get; set; }
        public string description { get; set; }
        public string focused_icon { get; set; }
        public string limitedAge { get; set; }
        public string action_type { get; set; }
        public string extra_app_id { get; set; }
        /// <summary>
        /// The nested constructors fill every string with "", so a fresh tile serializes with empty
        /// strings rather than nulls in these objects.
        /// </summary>
        public DetailData content_detail { get; set; }
        public ExtensionData extension { get; set; }
        public bool is_need_show_progress { get; set; }
        /// <summary>
        /// Set to -1 by the constructor.
        /// </summary>
        public int install_progress { get; set; }
        public bool is_installed { get; set; }
        public bool is_lock { get; set; }
        public bool is_agelock { get; set; }
        public bool parental_lock { get; set; }
        public bool is_need_update { get; set; }
        public bool is_usb_installed { get; set; }
        public bool is_multi_screen2 { get; set; }
        public bool is_removable { get; set; }
        public bool is_hidden { get; set; }
        public bool is_reinstall { get; set; }
        public int app_featured { get; set; }
        public string app_size { get; set; }
        public bool AdminApp { get; set; }
        public int sort_index { get; set; }
        public string app_widget_category { get; set; }
        public string promId { get; set; }
        public string thumbnail { get; set; }
        public string bigImage { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public bool is_disable { get; set; }

        public class DetailData
        {
            public string content_title { get; set; }
            public string content_position { get; set; }
            public string row_title { get; set; }
            public string row_position { get; set; }
            public DetailData()
            {
                content_title = "";
                content_position = "";
                row_title = "";
                row_position = "";
            }
        }

        public class ExtensionData
        {
            public string appicon { get; set; }
            public ExtensionData() 
            { 
                appicon = "";
            }
        }

        /// <summary>
        /// JsonValue.Create wraps this object, and ToJsonString serializes its public properties
        /// with the shared options.
        /// </summary>
        public override string getUIJson()
        {
            return JsonValue.Create(this).ToJsonString(AppsCommonDefine.SerializerOption);
        }

        private string instanceid = "";
        /// <summary>
        /// Setting this property has a side effect: the tile is added to AppTileDataManager.
        /// </summary>
        public override string InstanceID
        {
            get
            {
                return instanceid;
            }
            set
            {
                instanceid = value;
                AppsCommonLogger.Info("set TileData to AppsAppData", AppsCommonDefine.LogParam);
                // Uses extra_app_id as it is at this moment; if it is still "", the tile is
                // registered under an empty app ID.
                AppTileDataManager.Instance.AddTile(this.extra_app_id, instanceid, this);
            }
        }
        
        public TileData()
        {
            type = "ContentPreview";
            title = "";
            subtitle = "";
            subtitle2 = "";
            description = "";
            focused_icon = "";
            action_type = "EXTRA_APP_LAUNCH";
            extra_app_id = "";
            content_detail = new DetailData();
            extension = new ExtensionData();
            // ClassID comes from ATBaseModel and identifies the UI element type for this tile.
            ClassID = "d/apps.tab.content.layer.tile";

            app_widget_category = "d/media.category";
            is_need_show_progress = false;
            install_progress = -1;
            is_installed = false;
            is_lock = false;
            // A snapshot taken at construction; a later change on the device does not update
            // existing tiles.
            parental_lock = AppsDeviceInfo.Instance.bParentalLock;
            is_need_update = false;
            is_usb_installed = false;
            is_multi_screen2 = false;
            is_disable = false;
            is_removable = false;
            is_hidden = false;
            is_reinstall = false;
            app_featured = 0;
            // Stored as a string, defaulting to "1".
            app_size = "1";
            AdminApp = false;
            promId = "";
            thumbnail = "";
            bigImage = "";
            startDate = "";
            endDate = "";
        }
    }
}
