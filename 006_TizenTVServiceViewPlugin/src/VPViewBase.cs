using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using ABC = Tizen.TV.Service.ViewPlugin;
using System.Text.Json;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// View Plugin Base
    /// </summary>
    class VPViewBase : ViewPluginBase
    {
        public static readonly string CLASS_ID = "VPViewBase";
        public static readonly string DOXYGEN = "Base";

        protected ResourceManager rmInstance = null;

        /// <summary>
        /// Starts as a placeholder until UpdateDummyResource is called with false.
        /// </summary>
        protected bool isDummy = true;
        protected bool isVisible = true;

        public VPViewBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
            // The resource manager is fetched once here and shared by every member of the view.
            rmInstance = ResourceManager.GetInstance();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Create Logical View
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: %s1 - %s2", ClassID, InstanceID);

            base.Create(myView, entity);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy %s1 - %s2", ClassID, InstanceID);

            base.Destroy();
        }

        public override void Hide()
        {
            FSLogger.Debug("Hide %s1 - %s2", ClassID, InstanceID);

            base.Hide();
        }

        public override void Show()
        {
            FSLogger.Debug("Show %s1 - %s2", ClassID, InstanceID);

            base.Show();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused %s1 - %s2", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            FSLogger.Debug("OnSelected %s1 - %s2", ClassID, InstanceID);
            base.OnSelected();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update %s1 - %s2", ClassID, InstanceID);

            base.Update(entity);
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Reports a 0 by 0 size while no view is attached instead of throwing.
            return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }

        public override void UpdateDummyResource(bool isDummy)
        {
            base.UpdateDummyResource(isDummy);
            // The field is set after the base call and before UpdateResource, so an override of
            // UpdateResource sees the new placeholder state.
            this.isDummy = isDummy;
            UpdateResource();
        }


        public override void VisibilityChanged(bool isVisible, bool isEntirely)
        {
            FSLogger.Debug("VisibilityChanged[%s3][%s4] %s1 - %s2.",
                ClassID, InstanceID, isVisible ? "T" : "F", isEntirely ? "T" : "F");
            base.VisibilityChanged(isVisible, isEntirely);
            // This is set only after the base call returns, so code run inside the base call still
            // sees the old visibility. isEntirely is only logged.
            this.isVisible = isVisible;
        }

        /// <summary>
        /// Hook for subclasses to refresh content when the placeholder state changes. It does
        /// nothing here.
        /// </summary>
        internal virtual void UpdateResource() { }

        #region Parse
        protected UIData GetUIData(Entity entity)
        {
            FSLogger.Error("[%s1] GetUIData", entity?.ID);

            UIData ret = null;
            try
            {
                if (!string.IsNullOrEmpty(entity?.CurrentElement?.UIJson))
                {
                    // Returns null when the tile has no UI JSON or it fails to parse, so every
                    // caller must handle null. The default serializer matches names
                    // case-sensitively, so JSON keys must match the snake_case property names
                    // exactly.
                    ret = JsonSerializer.Deserialize<UIData>(entity.CurrentElement.UIJson);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[%s1] Fail to Deserialize.\n %s2", entity?.ID, e?.Message);
                ret = null;
            }
            return ret;
        }

        protected HomeExtension GetHomeExtension(Entity entity)
        {
            FSLogger.Error("[%s1] GetHomeExtension.", entity?.ID);

            HomeExtension ret = null;
            try
            {
                // Only the nested "extension" object is deserialized. A missing or empty extension
                // yields null rather than an object with default values.
                if (!string.IsNullOrEmpty(entity?.CurrentElement?.UIJson) &&
                    JsonMap.ParseGetObjectStr(entity?.CurrentElement?.UIJson, "extension") is string jsonStr &&
                    !string.IsNullOrEmpty(jsonStr))
                {
                    ret = JsonSerializer.Deserialize<HomeExtension>(jsonStr);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[%s1] Fail to Deserialize.\n %s2", entity?.ID, e?.Message);
                ret = null;
            }
            return ret;
        }
        #endregion parse
    }


    /// <summary>
    /// ASVMS UI data
    /// </summary>
    class UIData
    {
        public string? stored_id { get; set; } = null;
        public string? title { get; set; } = null;
        public string? subtitle { get; set; } = null;
        public string? subtitle2 { get; set; } = null;
        public string? title_icon { get; set; } = null;
        public string? focused_icon { get; set; } = null;
        public string? unfocused_icon { get; set; } = null;
        public string? focused_bg_icon { get; set; } = null;
        public string? unfocused_bg_icon { get; set; } = null;

        /// <summary>
        /// Missing size keys leave both values at 0.
        /// </summary>
        public int image_height { get; set; } = 0;
        public int image_width { get; set; } = 0;
    }


    class HomeExtension
    {
        public bool dim { get; set; }
        /// <summary>
        /// Stays -1 when the JSON has no percent key, so an explicit 0 can be told apart from an
        /// absent value.
        /// </summary>
        public int percent { get; set; } = -1;
        /// <summary>
        /// Non-nullable string properties are still null when their key is absent from the JSON.
        /// </summary>
        public string progress_image { get; set; }

        //whether the content is a 2D or 3D content which would be updated via Omni server.
        public string is_playable { get; set; }
        //whether the content is on progress to fetch the content data through Omni server.
        public string is_progress { get; set; }
        // Display validity period
        public string display_from { get; set; }
        // Display validity period
        public string display_until { get; set; }
        // display a layer(current content) after 'display_from' property value elapsed
        public string display_current { get; set; }
        // It indicates that title display mode [TEXT, DYNAMIC, MARQUEE]     
        public string title_display_mode { get; set; }
        // It indicates that subtitle display mode [TEXT, DYNAMIC, MARQUEE]     
        public string subtitle_display_mode { get; set; }
        //It indicates that the channel name of broadcasting program.
        public string channel_name { get; set; }

        public string? default_focused_icon { get; set; } = null;
        public string? default_unfocused_icon { get; set; } = null;

        public string displayText { get; set; }
        public string tooltip_msg { get; set; }
        public bool icon_downscale { get; set; }


        public int badge_number { get; set; }    // badge number to be displayed
        public string btn_text { get; set; }     // Text to be displayed inside the button
        public string guide_text { get; set; }   // more infomation for details 

        // product information
        public string app_id { get; set; }   // Application ID 
        public string app_store_id { get; set; } // App Store ID    

        // Focused icon to be displayed in case of parent lock
        public string lock_focused_icon { get; set; }

        public bool is_lock { get; set; } = false;

        // Background image to be displayed for the Tile
        public string wide_bg_icon { get; set; }
        // Portrait image to be displayed for the Tile
        public string portait_focus_icon { get; set; }
        // Tab icon to be displayed for the Tile
        public string tab_icon { get; set; }

        public bool auto_play_tab { get; set; }

        public bool need_icon_check { get; set; } = false;
        //Item offset
        public int item_offset { get; set; }
        public string rank_number { get; set; }
        public string rank_content { get; set; }
        public string rank_data { get; set; }

        /// <summary>
        /// With System.Text.Json, an object-typed property receives a JsonElement, not a typed
        /// value.
        /// </summary>
        public object launch_params { get; set; }
    }
}
