/*
 * Hosts one root view plugin inside a tile, creating it through the shared ViewPluginManager when
 * typed tile data is bound and destroying it when the tile type changes or the item is disposed.
 * BindData is the entry point: it compares the incoming class ID, instance ID and type with the
 * stored ones, then either destroys and recreates the plugin or updates it in place through
 * UpdateViewPlugin. UpdateViewPlugin copies the plugin's unfocused size, scale preference and
 * focusability onto the wrapper, and reads the button text from the tile model. Focus, hover,
 * selection, visibility and dummy-resource changes are forwarded to the plugin.
 * CurrentState.ViewPluginTileCount goes up on each successful create and down on each destroy.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// As an IBannerItem, it supplies a button through GetButton only when button text was found in
    /// the element's UI extension data.
    /// </summary>
    internal class ViewPluginWrapper : TileViewWrapper, IBannerItem
    {
        /// <summary>
        /// Taken from the singleton in the constructor; every create, update, destroy, focus, hover
        /// and select call on the plugin goes through it.
        /// </summary>
        protected ViewPluginManager vpManager = null;
        /// <summary>
        /// Null before the first typed bind, after a failed create, and after destruction; most
        /// members check it before use.
        /// </summary>
        protected ViewPluginBase rootViewPlugin = null;

        /// <summary>
        /// Set only when "btn_text" is present and non-empty, and never cleared, so a rebind
        /// without that key keeps the earlier text.
        /// </summary>
        protected string btnText = null;
        protected string title = null;
        protected string subtitle = null;

        /// <summary>
        /// Reset to true on every typed bind and pushed to a plugin right after it is created.
        /// </summary>
        bool currentDummyResource = true;
        /// <summary>
        /// Holds the tile's ClassID, not its ID; BindData compares it together with instanceID and
        /// type to decide whether a different plugin is being shown.
        /// </summary>
        private string tileID = null;
        private string instanceID = null;
        private string type = null;
        /// <summary>
        /// Last focused scale applied by SetScaleState; it starts at 0, so the first call applies
        /// its values unless the new scale is also 0.
        /// </summary>
        private float focusedScale = 0;
        /// <summary>
        /// Last unfocused size reported by the plugin in UpdateViewPlugin; ShowBG uses it.
        /// OnRelayout uses a local of the same name and leaves this field unchanged.
        /// </summary>
        private UnitSize unfocusedSize = null;

        bool bVPTileHovable = true;

        public ViewPluginWrapper(TileViewAttribute attribute) : base(attribute)
        {
            // Whatever flag is passed, UpdateBGColor sets the background to transparent.
            UpdateBGColor(false);
            vpManager = Singleton<ViewPluginManager>.GetInstance();

            // Removed again in Dispose.
            HoverEvent += OnHovered;
        }

        public override bool OnHovered(object source, HoverEventArgs e)
        {
            PointStateType stateType = e.Hover.GetState(0);
            FSLogger.InfoC("stateType : %s1", stateType.ToString());

            if (bVPTileHovable)
            {
                if (rootViewPlugin != null)
                {
                    // Hover reaches the plugin only while SetVPTileHovable has left hovering
                    // enabled and a plugin exists; the base handler runs in every case.
                    vpManager?.SetHover(rootViewPlugin, source, e);
                }
            }

            base.OnHovered(source, e);
            // Returns false whatever the base handler returned.
            return false;
        }


        /// <summary>
        /// The size and action handlers are detached at once. With usingEvent, the count decrement
        /// and the manager destroy are deferred through FSEventManager; otherwise they run
        /// immediately.
        /// </summary>
        void DestroyRootViewPlugin(bool usingEvent = false)
        {
            if (rootViewPlugin != null)
            {
                rootViewPlugin.SizeChangedEvent -= SizeChanged;
                rootViewPlugin.DoActionEvent -= DoAction;

                if (usingEvent)
                {
                    FSEventManager.Send((FSEventManager.Object _) =>
                    {
                        // Rechecked inside the callback because the plugin may already have been
                        // destroyed and cleared before the deferred work runs.
                        if (rootViewPlugin != null)
                        {
                            CurrentState.ViewPluginTileCount -= 1;
                            vpManager.Destroy(rootViewPlugin);
                            rootViewPlugin = null;
                        }
                    });
                }
                else
                {
                    CurrentState.ViewPluginTileCount -= 1;
                    vpManager.Destroy(rootViewPlugin);
                    rootViewPlugin = null;
                }
            }
        }

        public void SetVPTileHovable(bool bHovable)
        {
            FSLogger.InfoC("");
            bVPTileHovable = bHovable;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Makes repeated Dispose calls do nothing.
            if (Disposed) return;

            HoverEvent -= OnHovered;

            // Only explicit disposal destroys the plugin, and it does so through the deferred
            // path.
            if (type == DisposeTypes.Explicit)
            {
                FSLogger.DebugC("Destroy");
                DestroyRootViewPlugin(true);
            }

            base.Dispose(type);
        }

        override public void DisposeItem()
        {
            // Destroys the plugin on the deferred path before the base class disposes the item.
            DestroyRootViewPlugin(true);
            base.DisposeItem();
        }

        /// <summary>
        /// Does nothing in NListMode. When noScale is set, the focused and selected scales become
        /// 1; otherwise the attribute's scales are used, e.g. FocusedScale 1.1 gives a focused
        /// scale of (1.1, 1.1, 1).
        /// </summary>
        void SetScaleState(bool noScale)
        {
            if (!NListMode)
            {
                float newFocusedScale = noScale ? 1 : Attribute.FocusedScale;
                float newSelectedScale = noScale ? 1 : Attribute.SelectedScale;

                // The early exit compares only the focused scale, so a change in the selected
                // scale alone is not applied.
                if (this.focusedScale == newFocusedScale)
                    return;

                this.focusedScale = newFocusedScale;
                UpdateStateProperty(StateUtility.Normal, "Scale", new Vector3(1, 1, 1));
                UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(this.focusedScale, this.focusedScale, 1));
                UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(newSelectedScale, newSelectedScale, 1));

                // Default focus and select motions are turned off exactly when scaling is off.
                DefaultFocusMotionEnabled = !noScale;
                DefaultSelectMotionEnabled = !noScale;
            }
        }

        void CreateViewPlugin(TileViewModel tile)
        {
            // With no entity, nothing is created and only an error is logged; scale and corner
            // settings stay as they were.
            if (tile.Tile.ViewPluginEntity == null)
            {
                FSLogger.ErrorC("Entity is null = %s1", tile.Tile.ID);

            }
            else
            {
                // Resets the unit size to 0x0 before creation; the real size is applied later from
                // UnfocusedUnitSize.
                UpdateUnitSize(0, 0);
                // The wrapper itself is passed as the plugin's parent view, along with the view
                // height and the current portrait mode.
                rootViewPlugin = vpManager.Create(null, tile.Tile.ViewPluginEntity, (FluxView)this, Attribute.ViewHeight, CurrentState.PortraitMode);

                if (rootViewPlugin != null)
                {
                    rootViewPlugin.SizeChangedEvent += SizeChanged;
                    rootViewPlugin.DoActionEvent += DoAction;
                    rootViewPlugin.OnViewPluginEvent += ViewPluginEvent;

                    // Counted only when creation succeeded; DestroyRootViewPlugin undoes this.
                    CurrentState.ViewPluginTileCount += 1;
                }
                else
                {
                    FSLogger.ErrorC("RootViewPlugin is null !!!");
                }

                // A missing plugin is treated as wanting scaling.
                SetScaleState(rootViewPlugin?.NoScale ?? false);
                RoundCornerEnabled = false;
            }
        }

        public override void OnRelayout(TileViewModel tile)
        {
            // Only plugins that set UpdateByRotation are refreshed with the current portrait mode;
            // the base relayout runs either way.
            if (rootViewPlugin != null && rootViewPlugin.UpdateByRotation && tile?.Tile?.ViewPluginEntity != null)
            {
                vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity, CurrentState.PortraitMode);

                UnitSize unfocusedSize = rootViewPlugin.UnfocusedUnitSize();
                // A size of zero in either dimension is ignored, and the unit size keeps its
                // previous value.
                if (unfocusedSize != null && unfocusedSize.Width != 0 && unfocusedSize.Height != 0)
                {
                    FSLogger.DebugC("Unitsize = %d1, %d2", unfocusedSize.Width, unfocusedSize.Height);

                    UpdateUnitSize(unfocusedSize.Width, unfocusedSize.Height);
                    SizeChanged();
                }
            }
            base.OnRelayout(tile);
        }

        public void UpdateAttribute(string attribute)
        {
            // Does nothing when no plugin exists.
            rootViewPlugin?.UpdateAttribute(attribute);
        }

        public void UpdateViewPlugin(JObject obj)
        {
            rootViewPlugin?.Update(obj);
        }

        /// <summary>
        /// Creates the plugin on first use and otherwise updates it; afterwards it syncs size,
        /// scale, titles, button text, system-menu flag and focusability from the plugin and the
        /// model.
        /// </summary>
        void UpdateViewPlugin(TileViewModel tile)
        {
            if (Disposed == true)
            {
                FSLogger.InfoC("");
                return;
            }

            if (rootViewPlugin == null)
            {
                CreateViewPlugin(tile);
                rootViewPlugin?.UpdateDummyResource(currentDummyResource);
            }
            else
            {
                // When the unit height differs from the attribute's view height, the plugin's
                // ParentHeight is corrected before the update; otherwise the same update runs with
                // no height change.
                if (UnitSize.Height != Attribute.ViewHeight)
                {
                    FSLogger.InfoC("ViewHeight = %d1, ParentHeight = %d2", UnitSize.Height, Attribute.ViewHeight);
                    rootViewPlugin.ParentHeight = Attribute.ViewHeight;
                    vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity, CurrentState.PortraitMode);
                }
                else
                {
                    vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity, CurrentState.PortraitMode);
                }
            }

            FSLogger.InfoC("");

            SetScaleState(rootViewPlugin?.NoScale ?? false);
            TileType = tile.Type;
            title = tile.CurrentElement?.Title;
            subtitle = tile.CurrentElement?.Subtitle;

            // Button text comes from the "btn_text" node of the element's UI extension JSON; the
            // map is disposed whether or not parsing succeeded.
            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap map = new JsonMap();
                if (map.Parse(tile.CurrentElement.UiExtensionObject))
                {
                    if (!string.IsNullOrEmpty(map.GetValueStr(map.GetNode("btn_text"))))
                    {
                        btnText = map.GetValueStr(map.GetNode("btn_text"));
                    }
                }
                map.Dispose();
            }

            FSLogger.InfoC("");

            // Stored on the model even when null; GetMenuWidth reads it back.
            tile.ViewPlugObj = rootViewPlugin;
            if (rootViewPlugin != null)
            {
                unfocusedSize = rootViewPlugin.UnfocusedUnitSize();
                // A zero width or height from the plugin resets the unit size to 0x0 instead of
                // applying it.
                if (unfocusedSize != null && unfocusedSize.Width != 0 && unfocusedSize.Height != 0)
                {
                    UpdateUnitSize(unfocusedSize.Width, unfocusedSize.Height);
                    SizeChanged();
                }
                else
                {
                    FSLogger.ErrorC("unfocusedSize is null !!!");
                    UpdateUnitSize(0, 0);
                }
            }

            // Recomputed on each update: it can be true only under the "s/source" or "s/setting"
            // system layers, and the loop breaks after the first menu item, so that item's Visible
            // flag alone decides.
            systemMenuExist = false;
            Tile layerTile = NewPageModel.GetInstance().GetParent(tile.Tile, Layer.System);
            if (layerTile != null)
            {
                FSLogger.ErrorC("Current layer: %s1", layerTile.ID);
                if (layerTile.ID == "s/source" || layerTile.ID == "s/setting")
                {
                    var menuData = tile.CurrentElement?.MenuData;
                    if (menuData != null && menuData.Count > 0)
                    {
                        foreach (var item in menuData)
                        {
                            if (item.Visible)
                            {
                                systemMenuExist = true;
                            }
                            break;
                        }
                    }
                }
            }

            FSLogger.InfoC("");

            // The indicator is refreshed only while the tile has focus or the current input is
            // touch.
            if (Focused || bIsCurrInputTouch)
            {
                UpdateIndicator();
            }

            // In NListMode the tile is never focusable; otherwise the plugin decides, and a
            // missing plugin makes it non-focusable.
            if (NListMode)
            {
                Focusable = false;
            }
            else
            {
                Focusable = rootViewPlugin?.Focusable ?? false;
            }

            if (tile.CurrentElement != null)
            {
                // Writes the result back so the element's focusability matches the wrapper's.
                tile.CurrentElement.TileFocusable = Focusable;
            }

            UpdateBGColor(false);
            FSLogger.InfoC("");
        }

        /// <summary>
        /// Unlike the Focusable value set in UpdateViewPlugin, this reports true when no plugin
        /// exists.
        /// </summary>
        public override bool GetFocusable()
        {
            return rootViewPlugin?.Focusable ?? true;
        }

        void UpdateUnitSize(int width, int height)
        {
            // Skips UpdateLayout when the size has not changed.
            if (UnitSize.Width == width && UnitSize.Height == height)
                return;

            UnitSize = new UnitSize(width, height);
            UpdateLayout();
        }

        void UpdateBGColor(bool showBG)
        {
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Sizes tiles bound without a type. With no tile ID, or no stored plugin size, it falls
        /// back to 16:9 from the view height, e.g. 270 gives (16*270)/9 = 480x270; integer division
        /// truncates, so 100 gives 177x100.
        /// </summary>
        void ShowBG(TileViewModel tile)
        {
            UpdateBGColor(true);

            if (string.IsNullOrEmpty(tile.Tile.ID))
            {
                UpdateUnitSize((16 * Attribute.ViewHeight) / 9, Attribute.ViewHeight);
            }
            else
            {
                if (unfocusedSize != null)
                {
                    UpdateUnitSize(unfocusedSize.Width, unfocusedSize.Height);
                }
                else
                {
                    UpdateUnitSize((16 * Attribute.ViewHeight) / 9, Attribute.ViewHeight);
                }
            }
        }


        /// <summary>
        /// Reads the "focused_icon" and "unfocused_icon" values from the entity's UI JSON and asks
        /// ResourceManager for their local paths; the returned paths are discarded. Nothing happens
        /// without a plugin or UI JSON.
        /// </summary>
        internal void CheckResource(TileViewModel tile)
        {
            if (rootViewPlugin != null && tile?.Tile?.ViewPluginEntity != null)
            {
                Entity entity = tile.Tile.ViewPluginEntity;
                if (entity?.CurrentElement?.UIJson != null)
                {
                    string focused = JsonMap.ParseGetValueStr(entity.CurrentElement.UIJson, "focused_icon");
                    string unfocused = JsonMap.ParseGetValueStr(entity.CurrentElement.UIJson, "unfocused_icon");
                    ResourceManager.GetInstance().GetLocalPath(entity, focused, unfocused, out string _, out string _);
                }
            }
        }

        public void ScrollEvent(string scrollEvent)
        {
            if (rootViewPlugin != null && !string.IsNullOrWhiteSpace(scrollEvent))
            {
                // Only the two home video preview types get the notice. The scrollEvent text only
                // has to be non-blank; the plugin always receives scrollEvent "true".
                if (type == "HomeVideoPreview" || type == "HomeVideoRecentPreview")
                {
                    JsonMapPair jsonMap = new JsonMapPair();
                    jsonMap.Add("scrollEvent", "true");
                    rootViewPlugin.UpdateAttribute(jsonMap.ToJsonString());
                    jsonMap.Dispose();
                }
            }
        }

        public override void BindData(TileViewModel tile)
        {
            using (var t = new CheckTime())
            {
                systemMenuExist = false;
                base.BindData(tile);

                // True when the class ID or instance ID differs, or the type differs. For example,
                // a same-type tile with a new instance ID yields true, while a rebind of the
                // identical tile yields false.
                bool newViewPlugin = !(this.tileID == tile.Tile.ClassID && this.instanceID == tile.Tile.InstanceID) || this.type != tile.Type;
                FSLogger.InfoC("[%s1][%s2][%s3][%s4]", tile.Tile.ClassID, tile.Tile.InstanceID, tile.Tile.ID, tile.Type);
                tvm = tile;
                Tile layerTile = NewPageModel.GetInstance().GetParent(tile.Tile, Layer.System);
                if (layerTile != null)
                {
                    FSLogger.ErrorC("Current layer: %s1", layerTile.ID);
                    // On projectors, system source and setting tiles are dimmed to 0.65 opacity
                    // while pressed and restored to full opacity in the normal state.
                    if(FSSystemProperty.IsProjector)
                    {
                        if(layerTile.ID == "s/source" || layerTile.ID == "s/setting")
                        {
                            State?.ChangeStatePropertyValue(StateUtility.NormalPressed, "Opacity", 0.65f);
                            State?.ChangeStatePropertyValue(StateUtility.Normal, "Opacity", 1f);
                        }
                    }
                }
                // IDs are stored before the empty-type check, while this.type is not, so after an
                // untyped bind the old type is still compared on the next bind.
                this.tileID = tile.Tile.ClassID;
                this.instanceID = tile.Tile.InstanceID;
                Name = "ViewPluginWrapper_" + tile.Tile.ID;

                // An untyped tile creates no plugin and leaves any existing one in place; only the
                // background size is set.
                if (string.IsNullOrEmpty(tile.Type))
                {
                    ShowBG(tile);
                    SizeChanged();
                    return;
                }

                currentDummyResource = true;
                // A type change hides the old focus line, destroys the plugin synchronously and
                // creates a new one.
                if (this.type != tile.Type)
                {
                    FSLogger.InfoC("Viewplugin Type is changed from %s1 to %s2! Focused: %s3", this.type, tile.Type, Focused ? "T" : "F");

                    if (rootViewPlugin != null)
                    {
                        rootViewPlugin.FocusLineVisible = false;
                    }

                    DestroyRootViewPlugin(false);
                    UpdateViewPlugin(tile);
                }
                else
                {
                    // The outgoing plugin of a focused tile loses focus before being updated with
                    // the new tile's data; the block below then focuses it again.
                    if (Focused & newViewPlugin && rootViewPlugin != null)
                    {
                        FSLogger.InfoC("UnFocus to ViewPlugin %s1", title);
                        vpManager.SetFocus(rootViewPlugin, "none", true);
                    }

                    UpdateViewPlugin(tile);
                }
                // Recorded only after the plugin work, so the comparisons above still see the
                // previous type.
                this.type = tile.Type;

                FSLogger.InfoC("Focused : [%s1], newViewPlugin [%s2]", Focused ? "true" : "false", newViewPlugin ? "true" : "false");

                // Focus is moved to the plugin only for a new plugin on an already focused tile,
                // and the tile's focused notification is raised again.
                if (Focused && newViewPlugin && rootViewPlugin != null)
                {
                    FSLogger.InfoC("Focus to ViewPlugin %s1", title);
                    vpManager.SetFocus(rootViewPlugin, "default", true);
                    tile.Tile?.InvokeFocused();
                }
            }

        }

        public ButtonBase GetButton()
        {
            // Returns the child named "button" only when button text exists and that child is a
            // ButtonBase; otherwise returns null.
            if (!string.IsNullOrWhiteSpace(btnText))
            {
                if (FindChildByName("button") is ButtonBase button)
                {

                    return button;
                }
            }

            return null;
        }

        public override bool OnSelected(TileViewModel tile)
        {
            base.OnSelected(tile);
            // Returns true only when a plugin exists to take the selection; the base handler runs
            // first in every case.
            if (rootViewPlugin != null)
            {
                vpManager.OnSelected(rootViewPlugin);
                return true;
            }
            return false;
        }

        public override void UpdateDummyResource(bool dummyResource)
        {
            // Tiles whose class ID contains "topbanner" always use real resources.
            if (!string.IsNullOrWhiteSpace(tileID) && tileID.Contains("topbanner"))
            {
                dummyResource = false;
            }

            // Only an actual change is stored and forwarded to the plugin.
            if (this.currentDummyResource != dummyResource)
            {
                FSLogger.DebugC("[%s2] Use DummyResource [%s1]", dummyResource ? "T" : "F", title);
                this.currentDummyResource = dummyResource;
                rootViewPlugin?.UpdateDummyResource(this.currentDummyResource);
            }
        }

        public override void EntirelyVisibilityChanged(bool visiblity)
        {
            FSLogger.DebugC("%d1 %s1 %s2", (long)ID, visiblity ? "T" : "F", title);
            // The same flag is passed for both of the plugin's visibility arguments before the
            // base class is notified.
            rootViewPlugin?.VisibilityChanged(visiblity, visiblity);
            base.EntirelyVisibilityChanged(visiblity);
        }

        /// <summary>
        /// Returns the plugin's unfocused width from the model's ViewPlugObj, or 0 when no plugin
        /// or size is available.
        /// </summary>
        public static int GetMenuWidth(TileViewModel tile)
        {
            if (tile.ViewPlugObj is ViewPluginBase vp)
            {
                UnitSize unitSize = vp.UnfocusedUnitSize();

                if (unitSize != null)
                {
                    FSLogger.DebugC("GetmenuWidth : %d1", unitSize.Width);

                    return unitSize.Width;
                }
            }

            return 0;
        }

        /// <summary>
        /// Property names match snake_case extension keys such as btn_text; show_menu_on_focus
        /// defaults to false and menu_width to 0.
        /// </summary>
        internal class ViewPluginWrapperExtension
        {
            public string btn_text { get; set; }
            public bool dim { get; set;}
            public bool show_menu_on_focus {get; set;} = false;
            public int menu_width {get;set;} = 0;
        }

        public override void OnUnfocused(TileViewModel tile,bool selected = false)
        {
            FSLogger.InfoC("Focused[%s1] - ID[%s2]", Focused ? "T" : "F", tvm?.Tile?.ID);
            FSLogger.DebugC(State?.CurrentState);

            // The base handler runs first, then the touch indicator is shown, and last the plugin
            // gets focus state "selected" or "none".
            base.OnUnfocused(tile,selected);

            if (bIsCurrInputTouch)
            {
                ShowIndicator(true);
            }

            if (rootViewPlugin != null)
            {
                try
                {
                    // Exceptions thrown by the manager are logged and not rethrown, so unfocusing
                    // always completes.
                    vpManager.SetFocus(rootViewPlugin, selected ? "selected" : "none", true);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                FSLogger.ErrorC("RootViewPlugin is null !!!");
            }
        }

        public override void OnFocused(TileViewModel tile, string tts = null)
        {
            base.OnFocused(tile, tts);

            if (rootViewPlugin != null)
            {
                try
                {
                    // Puts the plugin into its "default" focus state after the base handler runs;
                    // failures are logged and not rethrown.
                    vpManager.SetFocus(rootViewPlugin, "default", true);
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                FSLogger.ErrorC("RootViewPlugin is null !!!");
            }
        }
    }
}
