/*
 * Builds and maintains a settings-option tile for the apps tab. Create builds an ImageTileBottom
 * with a text area and an animated FrameImageBox icon inside the AdditionalInfo2 sub-tile, adds it
 * to the view, then runs UpdateView. UpdateView, which is also reached through Update, reads
 * title, subtitle and icon fields from the entity's UIJson, resolves icon paths through the
 * inherited resource manager, and resizes everything through UpdateSize. Focus, unfocus and hover
 * events drive the icon animation: focus plays frames startPlayIndex to endPlayIndex, and unfocus
 * pins frame 0. A subtitle change seen while focused triggers a spoken announcement, and Destroy
 * releases the icon, its parent tile and the main tile before the base teardown.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using ResourceManager = Tizen.TV.Service.ViewPlugin.Common.ResourceManager;
using TtsPlayer = Tizen.TV.Service.ViewPlugin.Page.TtsPlayer;
using Tizen.TV.Service.ViewPlugin.Common;


namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Tile whose sizes are all taken from VPATCommonDefine setting-category constants; subclasses
    /// can override the virtual size and height properties.
    /// </summary>
    class VPATSettingOptionTile : VPATTileView
    {
        public static readonly string CLASS_ID = "VPATSettingOptionTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATSettingOptionTile in Apps Tab.";

        protected ImageTileBottom imageTile;
        protected FrameImageBox iconImage;
        /// <summary>
        /// Holds the AdditionalInfo2 sub-tile only if Create found one; UpdateSize resizes it and
        /// OnDestroy disposes it.
        /// </summary>
        private ImageTileBasic SettingIconParentIT;
        /// <summary>
        /// Set when the subtitle text changes and cleared only when TTS is triggered while focused,
        /// so a change made while unfocused stays pending until a later UpdateView runs with focus.
        /// </summary>
        protected bool isSubtitleUpdated = false;
        /// <summary>
        /// Last resolved focused-icon path; UpdateSize checks whether it contains ".json" to pick
        /// the icon size.
        /// </summary>
        private string focusedIconSrc;
        protected UnitPosition additionalAreaPosition = new UnitPosition(0, 0);
        /// <summary>
        /// Frame range replayed on every focus, so the animation runs from frame 1 to 60.
        /// </summary>
        private int startPlayIndex = 1;
        private int endPlayIndex = 60;
        protected override UnitSize TileSize => new UnitSize(VPATCommonDefine.SETTING_CATEGORY_TILE_W, VPATCommonDefine.SETTING_CATEGORY_TILE_H);
        protected override UnitSize TileSize_Portraited => new UnitSize(VPATCommonDefine.SETTING_CATEGORY_TILE_W, VPATCommonDefine.SETTING_CATEGORY_TILE_H);
        /// <summary>
        /// Unit height given to the MainInfo text element in UpdateSize.
        /// </summary>
        protected virtual int Text_TileHight => 10;
        protected virtual int Text_TileHight_Portraited => 10;
        protected virtual UnitSize IconBGTileUnitSize => new UnitSize(VPATCommonDefine.SETTING_CATEGORY_ICON_W, VPATCommonDefine.SETTING_CATEGORY_ICON_H);
        protected virtual UnitSize IconBGTileUnitSize_Portraited => new UnitSize(VPATCommonDefine.SETTING_CATEGORY_ICON_W, VPATCommonDefine.SETTING_CATEGORY_ICON_H);
        protected virtual UnitSize IconTileUnitSize => new UnitSize(VPATCommonDefine.SETTING_CATEGORY_ICON_W, VPATCommonDefine.SETTING_CATEGORY_ICON_H);
        protected virtual UnitSize IconTileUnitSize_Portraited => new UnitSize(VPATCommonDefine.SETTING_CATEGORY_ICON_W, VPATCommonDefine.SETTING_CATEGORY_ICON_H);
        protected virtual bool TitleTopAlign => false;
        protected virtual int ImageLayoutHeight => 20;

        public VPATSettingOptionTile(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            VPATLogger.Error("");
        }
        /// <summary>
        /// Creates the GUI to render the tile. This function is called once right after constructor function.
        /// </summary>
        /// <param name="view">where this tile would be rendered</param>
        /// <param name="entity">data set for rendering</param>
        public override void Create(FluxView myView, Entity entity)
        {
            // Base runs first so currentAppId and appTileType are read from UIJson before the tile
            // is built.
            base.Create(myView, entity);
            VPATLogger.Error("");
            imageTile = new ImageTileBottom("C_ImageTileBottom_06")
            {
                Name = "AppsTab_SettingOption_imageTile",
                UnitSize = (PortraitMode) ? TileSize_Portraited : TileSize,
                Focusable = false
            };
            // Touch and tap input on the tile are turned off; pointer interaction reaches this
            // class only through the hover handler.
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false;
            imageTile.HoverEvent += OnHoverEvent;

            // Each element is adjusted only if it exists with the expected type: the background
            // becomes transparent, side padding is zeroed, and both text lines get a width of 22
            // units.
            if (imageTile.GetElement("MainInfo") is TextTileDoubleLine tileElement)
            {
                tileElement.BackgroundColor = Color.Transparent;
                if (tileElement.GetElement("InfoArea") is Tizen.TV.FLUX.Component.Layout InfoAreaLayout)
                {
                    InfoAreaLayout.LayoutParam.Padding.Right = 0;
                    InfoAreaLayout.LayoutParam.Padding.Left = 0;
                }
                if (tileElement.GetElement("MainText") is TextBox TextBox)
                {
                    TextBox.UnitSizeWidth = 22;
                }
                if (tileElement.GetElement("SubText1") is TextBox subTT)
                {
                    subTT.UnitSizeWidth = 22;
                }
            }
            // The icon lives inside AdditionalInfo2; if that element is missing, iconImage stays
            // null and every icon path in focus, hover and UpdateSize is skipped.
            if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic tile)
            {
                SettingIconParentIT = tile;
                tile.UnitSize = (PortraitMode) ? IconBGTileUnitSize_Portraited : IconBGTileUnitSize;
                tile.ThemeColor["PlaneColorInternal"].ColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_110;

                iconImage = new FrameImageBox(){SynchronousLoading = false};
                iconImage.PositionUsesPivotPoint = true; //need to lay out
                iconImage.ParentOrigin = ParentOrigin.Center;
                iconImage.PivotPoint = PivotPoint.Center;
                iconImage.Name = "AppsSetting-Icon";

                // One loop per Play call, so a focus plays the frame range once and then stops.
                iconImage.LoopCount = 1;
                iconImage.ScaleType = FrameImageBox.ScaleTypes.FitShortestSide;
                // Sets the initial 1 to 60 range without starting playback; OnFocused later sets
                // the range again before playing.
                iconImage.SetMinandMaxFrame(1, 60, false);
                tile.Attach(iconImage);
            }
            imageTile.UpdateLayout();

            myView.Add(imageTile);
            // UpdateView needs imageTile, so this must come after the tile is built.
            UpdateView(entity);
        }
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Error("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATSettingOptionTile(parent, CLASS_ID, instanceId);
        }
        /// <summary>
        /// Stopping and then resetting the range before Play restarts the animation from
        /// startPlayIndex on each focus instead of continuing from where it stopped.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            VPATLogger.Error("OnFocused " + ClassID + " - " + InstanceID);
            if(iconImage != null)
            {
                VPATLogger.Error("OnFocused - TotalFrameCount" + iconImage.TotalFrameCount);
                iconImage.Stop();
                iconImage.SetMinandMaxFrame(startPlayIndex, endPlayIndex, false);
                iconImage.Play();
            }
            base.OnFocused(notifyEvent);
        }
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            VPATLogger.Error($"OnUnfocused {ClassID} - {InstanceID} ");
            if(iconImage != null)
            {
                iconImage.Stop();
                // A range of 0 to 0 leaves only frame 0 shown while unfocused.
                iconImage.SetMinandMaxFrame(0, 0, false); //Just Highlight
                iconImage.Play();
            }
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }
        private void UpdateView(Entity entity)
        {
            // Parses the tile's UIJson, which supplies title, focused_icon, unfocused_icon and
            // subtitle.
            var tileInfo = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
            imageTile.MainText = tileInfo["title"]?.ToFullString() ?? string.Empty;

            string focusedIcon, unfocusedIcon;
            // Both icon names are mapped to local paths, but only the focused path is used by this
            // tile.
            rmInstance.GetLocalPath(entity, tileInfo["focused_icon"]?.ToFullString(), tileInfo["unfocused_icon"]?.ToFullString(), out focusedIcon, out unfocusedIcon);
            focusedIconSrc = focusedIcon;

            VPATLogger.Error("focusedIcon = " + focusedIcon);

            // Assigns JsonFilePath only when the path differs, so an unchanged update does not
            // reload the same animation.
            if(iconImage != null && iconImage.JsonFilePath != focusedIcon)
            {
                iconImage.JsonFilePath = focusedIcon;
            }

            VPATLogger.Error("imageTile.SubText1 = " + imageTile.SubText1 + ", uiJson['subtitle']" + tileInfo["subtitle"]);
            // Compares the shown subtitle with the new one; for example, a change from "On" to
            // "Off" sets the pending-TTS flag.
            if (imageTile.SubText1 != tileInfo["subtitle"]?.ToFullString())
            {
                VPATLogger.Error("Subtitle Updated");
                imageTile.SubText1 = tileInfo["subtitle"]?.ToFullString();
                isSubtitleUpdated = true;
            }

            // Sizes are refreshed on every update, including the icon size chosen from the new
            // focusedIconSrc.
            UpdateSize();
            if(isSubtitleUpdated && Focused)
            {
                isSubtitleUpdated = false;
                PlayTTS();
            }
        }

        protected virtual void UpdateSize()
        {
            // Sets the outer FluxView size first; the tile, the text area and the icon background
            // follow, each chosen by PortraitMode.
            UpdateTileSize();
            VPATLogger.Error("");
            imageTile.UnitSize = (PortraitMode) ? TileSize_Portraited : TileSize;
            imageTile.GetElement("MainInfo").UnitSize.Height = (PortraitMode) ? Text_TileHight_Portraited : Text_TileHight;
            imageTile.UpdateLayout();

            if (SettingIconParentIT != null)
            {
                VPATLogger.Error("");
                SettingIconParentIT.UnitSize = (PortraitMode) ? IconBGTileUnitSize_Portraited : IconBGTileUnitSize;
                SettingIconParentIT.UpdateLayout();
            }

            if (iconImage == null)
            {
                return;
            }
            // A .json source gets a square box SETTING_CATEGORY_ICON_W on each side, and any other
            // source gets the unlock icon width and height.
            if(focusedIconSrc.Contains(".json"))
            {
                iconImage.UnitSize = new UnitSize(VPATCommonDefine.SETTING_CATEGORY_ICON_W, VPATCommonDefine.SETTING_CATEGORY_ICON_W);
                VPATLogger.Error("set size");
            }else
            {
                iconImage.UnitSize = new UnitSize(VPATCommonDefine.SETTING_UNLOCK_ICON_W, VPATCommonDefine.SETTING_UNLOCK_ICON_H);
            }
            iconImage.UpdateLayout();
        }

        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref iconImage);
            EraseUtil.DisposeAndEraseComponent(ref SettingIconParentIT);
        }

        public override void Destroy()
        {
            OnDestroy();
            // Unsubscribes before disposing so the handler is not left on a released tile.
            imageTile.HoverEvent -= OnHoverEvent;
            EraseUtil.DisposeAndEraseComponent(ref imageTile);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
        /// <summary>
        /// Down or Motion runs the focus animation and Leave or Interrupted runs the unfocus one,
        /// both only when an icon exists; returning false leaves the event unconsumed.
        /// </summary>
        private bool OnHoverEvent(object source, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            PointStateType hoverType = e.Hover.GetState(0);
            VPATLogger.Error("stateType : " + hoverType.ToString());
            if (hoverType == PointStateType.Down || hoverType == PointStateType.Motion)
            {
                if (iconImage != null)
                {
                    OnFocused(true);
                }
            }
            if (hoverType == PointStateType.Leave || hoverType == PointStateType.Interrupted)
            {
                if (iconImage != null)
                {
                    OnUnfocused(false, true);
                }
            }
            return false;
        }

        /// <summary>
        /// Speaks only for a non-empty subtitle and only for instances whose id contains
        /// "SETTING_AppsAutoUpdate"; for example, title "Auto update" with subtitle "On" is spoken
        /// as "Auto update, On".
        /// </summary>
        private void PlayTTS()
        {
            if(string.IsNullOrEmpty(imageTile.SubText1))
            {
                return;
            }
            if (InstanceID.Contains("SETTING_AppsAutoUpdate"))
            {
                string content = "";
                content += imageTile.MainText;
                content = content + ", " + imageTile.SubText1;
                VPATLogger.Error("voiceText: " + content);
                TtsPlayer.Play(content, TtsPlayer.ContentPosition.SettingAppsAutoUpdate);
            }
        }
    }
}
