/*
 * Shows one group as an ImageTileBottom in the apps tab, filled from the entity's UI JSON. Create
 * adds the tile to the FluxView and fills it at once, and Update fills it again on later entity
 * changes; both go through UpdateView. UpdateView sets title and subtitle, resolves
 * extension.appicon to a local path through rmInstance into mainImageResource, and
 * UpdateImageBasedOnDummy then shows that path, or an empty URL while isDummy is set. UpdateView
 * needs imageTile, so an Update before Create only ends in the logged exception.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Group content tile: the group's thumbnail ("extension.appicon") with its title and subtitle
    /// below. Selecting it opens the group's page (the apps tab handles that).
    /// </summary>
    class VPATGroupContentTile : VPATTileView
    {
        public static readonly string CLASS_ID = "VPATGroupContentTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATGroupContentTile in AppsTab.";

        /// <summary>
        /// Built in Create and disposed in Destroy; UpdateView and UpdateImageBasedOnDummy read it
        /// in between.
        /// </summary>
        protected ImageTileBottom imageTile;

        protected override UnitSize TileSize
            => new UnitSize(VPATCommonDefine.GROUP_CATEGORY_TILE_W, VPATCommonDefine.GROUP_CATEGORY_TILE_H);

        public VPATGroupContentTile(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            VPATLogger.Info("instanceId : " + instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            imageTile = new ImageTileBottom("C_ImageTileBottom_02")
            {
                Name = "AppsTab_GroupContent_ImageTile",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_220,
            };
            // Touch and tap are switched off on the inner tile, so it takes neither input itself.
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false;

            myView.Add(imageTile);
            UpdateView(entity);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Info("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATGroupContentTile(parent, CLASS_ID, instanceId);
        }

        public override void Update(Entity entity)
        {
            // A null entity changes nothing, and base.Update is skipped too.
            if (entity == null)
            {
                return;
            }
            base.Update(entity);
            UpdateView(entity);
        }

        void UpdateView(Entity entity)
        {
            try
            {
                // A null UIJson, or one that isn't a JSON object, throws here; the catch below
                // logs it and the tile keeps what it showed before.
                var uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

                // Each text is set only when it differs; a missing key yields null, which clears
                // that text.
                if (imageTile.MainText != uiJson["title"]?.ToFullString())
                    imageTile.MainText = uiJson["title"]?.ToFullString();
                if (imageTile.SubText1 != uiJson["subtitle"]?.ToFullString())
                    imageTile.SubText1 = uiJson["subtitle"]?.ToFullString();

                // Without an "extension" key the default Extension stays, and its appicon goes to
                // GetLocalPath unchanged.
                Extension extensionJson = new Extension();
                if (uiJson["extension"] != null)
                {
                    extensionJson = JsonSerializer.Deserialize<Extension>(uiJson["extension"]);
                }
                rmInstance.GetLocalPath(entity, extensionJson?.appicon, out var thumbnail);
                // Stored before UpdateImageBasedOnDummy runs, so the image below uses the new
                // path.
                mainImageResource = thumbnail;

                MyFluxView.UnitSize = TileSize;
                UpdateImageBasedOnDummy();
                imageTile.RoundCornerEnabled = AppsPPUtils.Instance.IsRoundCornerSupport();
                imageTile.UpdateLayout();
            }
            catch (Exception ex)
            {
                VPATLogger.Error("Exception = " + ex.Message);
            }
        }

        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();
            if (imageTile != null)
            {
                // The null check covers calls made before Create has built the tile.
                imageTile.MainImageResourceURL = isDummy ? "" : mainImageResource;
            }
        }

        public override void Destroy()
        {
            // The tile is released first, then the base teardown runs.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
