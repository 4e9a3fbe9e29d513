/*
 * Shows one app in the apps tab as an ImageTileBottom tile with main image, title, subtitle, small
 * app icon, install state and an install progress circle. Create builds and styles the tile, adds
 * it to the FluxView, then runs UpdateView and CheckInstallStatus; Update reruns the same pair for
 * a new entity. Both read the entity's current element UIJson. UpdateView resolves icon paths
 * through rmInstance into mainImageResource and subAppIconResource, which UpdateImageBasedOnDummy
 * pushes to the tile unless the plugin is a dummy. CheckInstallStatus then replaces the subtitle
 * with an installed label or an empty string and drives the progress circle from install_progress.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPATAppContentTile : VPATTileView
    {
        public static readonly string CLASS_ID = "VPATAppContentTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATAppContentTile in AppsTab.";


        protected ImageTileBottom imageTile;

        /// <summary>
        /// Fixed tile size, applied both to the tile and to the hosting FluxView on every
        /// UpdateView.
        /// </summary>
        protected override UnitSize TileSize
            => new UnitSize(VPATCommonDefine.APPS_CONTENT_CATEGORY_TILE_W, VPATCommonDefine.APPS_CONTENT_CATEGORY_TILE_H);

        private Entity entityPra = null;
        private string appAge = "";

        //The constructor of the view plugin should not be called explicitly, and you should use Alloc to get an instance.
        public VPATAppContentTile(ViewPluginBase parent, string classId, string instanceId)
        : base(parent, classId, instanceId)
        {
            VPATLogger.Info("instanceId : " + instanceId);
        }

        //Initialize view plugin by FluxView and Entity. When the view plugin has contained UI component, you should use the function.
        public override void Create(FluxView myView, Entity entity)
        {
            VPATLogger.Info("");
            base.Create(myView, entity);
            this.entityPra = entity;

            imageTile = new ImageTileBottom("C_ImageTileBottom_02")
            {
                Name = "AppsTab_AppContent_ImageTile",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_220,
                CheckBoxVisibility = false,
            };
            // Fill policies stretch the tile to its parent instead of keeping its own size.
            imageTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            imageTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

            // Touch and tap input are turned off on the tile itself.
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false;
            // The padding is set only when the nested elements exist with these types; otherwise
            // it is silently skipped. The left-padding constant is used for both sides.
            if (imageTile.GetElement("MainInfo") is TextTileDoubleLine textTileDoubleLine)
            {
                if (textTileDoubleLine.GetElement("InfoArea") is Layout InfoArea)
                {
                    InfoArea.LayoutParam.Padding.Left = VPATCommonDefine.APPS_APP_LIST_MAININFO_LEFT_PADING;
                    InfoArea.LayoutParam.Padding.Right = VPATCommonDefine.APPS_APP_LIST_MAININFO_LEFT_PADING;
                }
            }

            myView.Add(imageTile);

            VPATLogger.Info("before UpdateView");
            // The order matters: CheckInstallStatus runs second so its subtitle replaces the one
            // UpdateView takes from the JSON.
            UpdateView(entity);
            CheckInstallStatus(entity);
        }

        /// <summary>
        /// Factory used in place of calling the constructor directly; every instance gets CLASS_ID
        /// as its class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Info("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATAppContentTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            VPATLogger.Info("OnFocused " + ClassID + " & " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            VPATLogger.Info($"OnUnfocused {ClassID} & {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(Entity entity)
        {
            // A null entity is ignored and the tile keeps its current content.
            if (entity == null)
            {
                return;
            }
            VPATLogger.Info("Update");
            base.Update(entity);

            UpdateView(entity);
            CheckInstallStatus(entity);

            // A second layout pass so the subtitle and progress set by CheckInstallStatus are laid
            // out.
            imageTile.UpdateLayout();
            VPATLogger.Info("Update END");
        }

        void UpdateView(Entity entity)
        {
            // Any exception, such as null UIJson reaching JsonNode.Parse or a non-object root, is
            // logged and skips the remaining steps, so earlier images and text stay.
            try
            {
                VPATLogger.Info("UpdateView");

                var uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

                string focusedIcon = null;
                string unfocusedIcon = null;

                // Resolves both icon references from the JSON to local paths; only the focused one
                // is used below.
                rmInstance.GetLocalPath(entity, uiJson["focused_icon"]?.ToFullString(), uiJson["unfocused_icon"]?.ToFullString(), out focusedIcon, out unfocusedIcon);
                VPATLogger.Info("out focusedIcon = " + focusedIcon);

                // age lock
                VPATLogger.Info("is_agelock:" + uiJson["is_agelock"]?.ToString());
                // bool.Parse accepts only "true" or "false" (any case); any other value throws and
                // ends UpdateView through the catch.
                if (uiJson["is_agelock"] != null && bool.Parse(uiJson["is_agelock"].ToString()))
                {
                    // Age-locked apps show a fixed lock image from the store images directory
                    // instead of their icon.
                    mainImageResource = AppsResourceManager.GetImagePath() + "apps_img_agelock.png";
                }
                else
                {
                    // Assigns only when the value differs, avoiding needless resource updates; the
                    // same pattern is used for the texts below.
                    if (mainImageResource != focusedIcon)
                        mainImageResource = focusedIcon;
                }

                if (imageTile.MainText != uiJson["title"]?.ToFullString())
                    imageTile.MainText = uiJson["title"]?.ToFullString();
                if (imageTile.SubText1 != uiJson["subtitle"]?.ToFullString())
                    imageTile.SubText1 = uiJson["subtitle"]?.ToFullString();

                // A default Extension lets the app-icon lookup still run when the JSON has no
                // "extension" key.
                Extension extensionJson = new Extension();
                if (uiJson["extension"] != null)
                {
                    extensionJson = JsonSerializer.Deserialize<Extension>(uiJson["extension"]);
                }

                rmInstance.GetLocalPath(entity, extensionJson?.appicon, out var appIcon);
                VPATLogger.Info("out appIcon = " + appIcon);

                // A null app icon keeps the previous sub image instead of clearing it.
                if (appIcon != null && (subAppIconResource != appIcon))
                    subAppIconResource = appIcon;

                MyFluxView.UnitSize = TileSize;

                // Called after both resource fields are set, since it copies them to the tile.
                UpdateImageBasedOnDummy();

                // Without round-corner support the tile is explicitly set to square corners;
                // otherwise SetRoundCorner applies the full styling.
                if (AppsPPUtils.Instance.IsRoundCornerSupport() == false)
                {
                    imageTile.RoundCornerEnabled = false;
                }
                else
                {
                    SetRoundCorner();
                }
                imageTile.UpdateLayout();
            }
            catch (Exception ex)
            {
                VPATLogger.Error("Exception = " + ex.Message);
            }
            VPATLogger.Info("UpdateView end.");
        }

        void CheckInstallStatus(Entity entity)
        {
            if (entity == null)
            {
                return;
            }
            var uiJsonText = entity.CurrentElement?.UIJson;
            // Missing or empty UIJson leaves the install state untouched.
            if (string.IsNullOrEmpty(uiJsonText))
            {
                return;
            }
            var uiJson = JsonNode.Parse(uiJsonText)?.AsObject();
            if (uiJson != null)
            {
                // A missing "is_installed" key is treated as not installed.
                if (uiJson["is_installed"] != null && (bool)uiJson["is_installed"])
                {
                    VPATLogger.Info("Create ViewPlugin : it's installed app.");
                    UpdateInstallStatus(uiJson, true);
                }
                else
                {
                    VPATLogger.Info("Create ViewPlugin : not installed app.");
                    UpdateInstallStatus(uiJson, false);
                }
            }
        }

        protected override void UpdateInstallStatus(JsonObject uiJson, bool bInstalled)
        {
            VPATLogger.Info("currentAppId = " + currentAppId + ", bInstalled = " + bInstalled);
            if (bInstalled == true)
            {
                HideProgress();
                // Installed apps hide the progress and show a localized label in place of the JSON
                // subtitle.
                imageTile.SubText1 = AppsLanguageResources.GetText("COM_TV_SID_INSTALLED");
            }
            else
            {
                // Not-installed apps get an empty subtitle, which also clears the subtitle
                // UpdateView set from the JSON.
                imageTile.SubText1 = "";
            }
            // Runs in both branches, so an installed app whose install_progress is within 0..100
            // gets its progress circle created again.
            UpdateProgressCircle(uiJson);
        }

        protected override void UpdateProgressCircle(JsonObject uiJson)
        {
            try
            {
                if (uiJson == null)
                {
                    return;
                }

                // A missing or non-integer "install_progress" throws here; the catch logs it and
                // the progress stays as it was.
                int progressV = (int)uiJson["install_progress"];
                VPATLogger.Info("progressV :" + progressV);
                // Only 0..100 counts as active: 45 shows the circle at 45, while -1 or 101 hides
                // it.
                if (progressV >= 0 && progressV <= 100)
                {
                    CreateProgress(imageTile);
                    SetProgressValue(progressV);
                }
                else
                {
                    HideProgress();
                }
            }
            catch (Exception e)
            {
                VPATLogger.Error("exception : " + e.ToString());
            }

        }

        public override void Destroy()
        {
            // The tile is disposed before the base cleanup runs.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);

            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();

            // A dummy tile gets empty image URLs, so the previously stored resources are not
            // shown.
            if (this.isDummy == true)
            {
                VPATLogger.Info("set resource null");
                imageTile.MainImageResourceURL = "";
                imageTile.SubImageResourceURL = "";
            }
            else
            {
                VPATLogger.Info("set resource URL");
                imageTile.MainImageResourceURL = mainImageResource;
                imageTile.SubImageResourceURL = subAppIconResource;
            }
        }

        /// <summary>
        /// Applies the rounded-corner style: the tile uses the Vga radius, its main image the Hd
        /// radius, and the info area gets an item gap and a stroked main image.
        /// </summary>
        private void SetRoundCorner()
        {
            VPATLogger.Info("SetRoundCorner IN");
            try
            {
                // Guards against being called after Destroy has disposed the tile.
                if (imageTile == null) return;
                imageTile.RoundCornerEnabled = true;
                imageTile.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Vga;
                if (imageTile.GetElement("MainInfo") is TextTileDoubleLine textTileDoubleLine)
                {
                    textTileDoubleLine.MainImageStrokeEnabled = true;
                    // Replaces the plane color preset set in Create (220) with preset 110 on the
                    // inner text tile.
                    textTileDoubleLine.ThemeColor["PlaneColorInternal"].ColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_110;

                    if (textTileDoubleLine.GetElement("InfoArea") is Layout InfoArea)
                    {
                        InfoArea.LayoutParam.ItemGap = VPATCommonDefine.APPS_APP_LIST_MAININFO_ITEM_GAP;
                    }

                    if (textTileDoubleLine.GetElement("MainImage") is ImageBox mainImageBox)
                    {
                        mainImageBox.RoundCornerEnabled = true;
                        mainImageBox.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Hd;
                    }
                }
            }
            catch (Exception ex)
            {
                VPATLogger.Error("Exception = " + ex.Message);
            }
            VPATLogger.Info("SetRoundCorner END");
        }
    }
}
