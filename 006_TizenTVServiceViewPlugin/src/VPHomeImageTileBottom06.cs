/*
 * Builds and keeps up to date a home-screen tile made of an ImageTileBottom component. The tile
 * has a centred icon area, a title and subtitle, an optional number badge, an optional bottom
 * badge image, an info tray for current-source and power-off icons, and a high-contrast stroke
 * outline. Create builds the tile and calls UpdateView, and Update runs UpdateView again with each
 * new entity. UpdateView reads the UI data and a JSON "extension" object, resolves the focused and
 * unfocused icon paths, then refreshes the icon, plate colour, outline, tray, badges and opacity.
 * OnFocused and OnUnfocused swap the icon image, mask and tint, while UpdateAttribute applies
 * bg_color, disable_tileview and home_preview, some of which only take effect at the next
 * UpdateView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeImageTileBottom06 : VPFlexibleViewBase
    {
        public static readonly string CLASS_ID = "VPImageTileBottom06";
        public static readonly string DOXYGEN = "This ViewPlugin is base of IconPreview";

        internal class Attribute
        {
            public string bg_color { get; set; }
            public string disable_tileview { get; set; }
            public bool home_preview {get; set; } = false;
        }

        /// <summary>
        /// Filled by System.Text.Json from the "extension" JSON object, matched by these exact
        /// property names. Missing keys keep the defaults (0, false or null). A badge_number above
        /// 0 shows the number badge, and a power_state of 2 requests the power-off icon in the info
        /// tray.
        /// </summary>
        internal class VPImageTileBottomExtension
        {
            public int badge_number { get; set; }
            public bool icon_downscale { get; set; }
            public bool icon_fit { get; set; }
            public bool current_source { get; set; }
            public int power_state { get; set; }
            public string check_icon { get; set; }
            public string power_off_icon { get; set; }
            public string bottom_badge_icon { get; set; }
            public bool auto_bg_color { get; set; }
            public bool dim { get; set; }
            public int width { get; set; }
            public bool masking { get; set; }
            public bool support_marker { get; set; }
        }

        protected InfoTray infotray;
        protected ImageTileBottom imageTile = null;
        private ImageBox hcStrokeLine = null;
        /// <summary>
        /// Copied from the extension on each UpdateView and read by CreateBadge to pick the badge
        /// image.
        /// </summary>
        private int numBadge = 0;
        protected bool isDim = false;
        protected bool isTitleUpdated = false;

        private string focusedImage = null;
        private string unfocusedImage = null;
        private string bottomBadgeImage = null;
        /// <summary>
        /// True when the entity gives no unfocused icon. In that case the focused image is used in
        /// both states, and the overlay colour tints it instead of swapping images.
        /// </summary>
        private bool noUnfocusedImage = false;
        private ImageBox badge = null;
        private ImageBox bottomBadge = null;
        private ImageBox mainIcon = null;
        private bool isDownScale = false;
        protected bool isIconFit = false;
        private bool isMasking = false;
        /// <summary>
        /// Reset to false at the start of every UpdateView and set by UpdateAttribute. It changes
        /// the icon size and the focused tint chip.
        /// </summary>
        private bool isHomePreview = false;
        /// <summary>
        /// Holds the last bg_color received by UpdateAttribute. UpdateColorPreset uses it when
        /// auto_bg_color is on.
        /// </summary>
        private string bgColor = null;
        private bool autoBGColor = false;
        /// <summary>
        /// Set by UpdateAttribute and used once by the next UpdateView, which then resets it to
        /// false.
        /// </summary>
        private bool isDisable = false;
        /// <summary>
        /// True when either resolved icon path contains ".json". In that case mainIcon is detached
        /// and the focus handlers leave it alone.
        /// </summary>
        private bool supportVectorAnimation = false;

        /// <summary>
        /// The tile is 22 by 20 units. iconSize (8 by 8) is used for fitted icons and for home
        /// preview.
        /// </summary>
        protected static readonly int defaultUnfocusedWidth = 22;
        protected UnitSize ViewSize { get; set; } = new UnitSize(defaultUnfocusedWidth, 20);
        protected UnitSize iconSize = new UnitSize(8, 8);

        /// <summary>
        /// Only fetches the ResourceManager instance, which UpdateView later uses to resolve icon
        /// paths. The views themselves are built in Create.
        /// </summary>
        public VPHomeImageTileBottom06(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC(("Do nothing"));
            rmInstance = ResourceManager.GetInstance();
            return;
        }
        /// <summary>
        /// Factory that builds an instance under CLASS_ID with the given instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTileBottom06(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Builds the tile with touch, tap and hover input turned off, then adds it to the view and
        /// runs UpdateView so content shows at once. Create must run before any other member here,
        /// because most of them use imageTile without a null check.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            using (var check = new CheckTime("Create C_ImageTileBottom_06"))
            {
                imageTile = new ImageTileBottom("C_ImageTileBottom_06")
                {
                    Name = "ImageTile",
                    UnitSize = ViewSize,
                    Focusable = false,
                };
                imageTile.InputEnabler["Touch"] = false;
                imageTile.InputEnabler["Tap"] = false;
                imageTile.InputEnabler["Hover"] = false;

                // Child elements are looked up by name. If a lookup fails, that styling is skipped
                // without error.
                var maincomponent = imageTile.GetElement("TextTile") as TextTileBase;
                if (maincomponent != null)
                {
                    // The 8-unit text area is split into two 4-unit rows. Each row scrolls
                    // automatically when its text overflows, restarting after a 1-second delay.
                    maincomponent.UnitSizeHeight = 8;
                    var title = maincomponent.GetElement("MainText") as TextBox;
                    if (title != null)
                    {
                        title.UnitSizeHeight = 4;
                        title.OverflowOption = TextOverflowOption.AutoScroll;
                        title.AutoScrollLoopDelay = 1.0f;
                        title.PointSize = Constant.T20;
                        title.HorizontalAlign = HorizontalAlignment.Center;
                    }

                    var subtitle1 = maincomponent.GetElement("SubText1") as TextBox;
                    if (subtitle1 != null)
                    {
                        subtitle1.UnitSizeHeight = 4;
                        subtitle1.OverflowOption = TextOverflowOption.AutoScroll;
                        subtitle1.AutoScrollLoopDelay = 1.0f;
                        subtitle1.PointSize = Constant.T16;
                        subtitle1.HorizontalAlign = HorizontalAlignment.Center;
                    }
                }

                var c_iamgeArea = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (c_iamgeArea != null)
                {
                    c_iamgeArea.Focusable = false;
                    c_iamgeArea.UnitSize = iconSize;
                }
            }

            myView.Add(imageTile);
            UpdateView(entity);
        }

        /// <summary>
        /// Creates the 4 by 4 badge on first use, anchored at the top-right of the icon area. Every
        /// call then refreshes its image from numBadge. If the icon area is missing, the badge is
        /// created but never added to the tile.
        /// </summary>
        private void CreateBadge()
        {
            if (badge == (ImageBox)null)
            {
                badge = new ImageBox
                {
                    UnitSize = new UnitSize(4, 4),
                };
                badge.ParentOrigin = ParentOrigin.TopRight;
                badge.PivotPoint = PivotPoint.TopRight;
                badge.PositionUsesPivotPoint = true;
                badge.DirectImageUpload = true;
                badge.InputEnabler["Touch"] = false;
                badge.InputEnabler["Tap"] = false;
                (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(badge);
            }
            badge.ResourceUrl = VPGUIDef.BADGE_NUM(numBadge);
            FSLogger.DebugC("badge resource = %s1", badge.ResourceUrl);
        }

        /// <summary>
        /// Creates the 15 by 3 bottom badge on first use. It is centred horizontally 13 units below
        /// the top and is added straight to imageTile rather than to the icon area.
        /// </summary>
        private void CreateBottomBadge()
        {
            if (bottomBadge == (ImageBox)null)
            {
                bottomBadge = new ImageBox
                {
                    UnitSize = new UnitSize(15, 3)
                };
                bottomBadge.ParentOrigin = ParentOrigin.TopCenter;
                bottomBadge.PivotPoint = PivotPoint.TopCenter;
                bottomBadge.PositionUsesPivotPoint = true;
                bottomBadge.DirectImageUpload = true;
                bottomBadge.UnitPositionY = 13;
                bottomBadge.InputEnabler["Touch"] = false;
                bottomBadge.InputEnabler["Tap"] = false;
                imageTile.Add(bottomBadge);
            }
            // Assigns the URL only when it differs, so an unchanged image is not reloaded.
            if (bottomBadge.ResourceUrl != bottomBadgeImage)
            {
                bottomBadge.ResourceUrl = bottomBadgeImage;
            }
        }

        /// <summary>
        /// Child disposal is posted as a callback through FSEventManager.Send, while base.Destroy
        /// runs straight away. Each field is passed by reference to DisposeAndErase, and the
        /// badges, tray and icon are handled before imageTile.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                using (var check = new CheckTime("Dispose:VPImageTileBottom06"))
                {
                    EraseUtil.DisposeAndErase(ref bottomBadge);
                    EraseUtil.DisposeAndErase(ref badge);
                    EraseUtil.DisposeAndErase(ref infotray);
                    EraseUtil.DisposeAndErase(ref mainIcon);
                    EraseUtil.DisposeAndErase(ref imageTile);
                    EraseUtil.DisposeAndErase(ref hcStrokeLine);
                }
            });

            base.Destroy();
        }

        /// <summary>
        /// Clears the selected state, then switches a bitmap icon to its focused look. Vector
        /// (.json) icons are left alone.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            if (imageTile.Selected)
            {
                imageTile.Selected = false;
            }

            if (!supportVectorAnimation && mainIcon != (ImageBox)null)
            {
                if (!noUnfocusedImage)
                {
                    // The mask is changed only together with a new image URL, so an unchanged
                    // image keeps its current mask.
                    if (mainIcon.ResourceUrl != focusedImage)
                    {
                        mainIcon.ResourceUrl = focusedImage;
                        if (isMasking)
                        {
                            if (mainIcon.AlphaMaskUrl != VPGUIDef.APP_MASKING_FOCUSED)
                            {
                                mainIcon.AlphaMaskUrl = VPGUIDef.APP_MASKING_FOCUSED;
                            }
                        }
                    }
                }
                else
                {
                    // With no unfocused image, the single image is tinted instead. The chip is
                    // CC_Basic1100 in home preview and CC_Basic2100 otherwise.
                    if (mainIcon.ThemeOverlayColorChip != (isHomePreview ? "CC_Basic1100" : "CC_Basic2100"))
                    {
                        mainIcon.ThemeOverlayColorChip = isHomePreview ? "CC_Basic1100" : "CC_Basic2100";
                    }
                }

                if (mainIcon.UseOverlayColor != noUnfocusedImage)
                {
                    mainIcon.UseOverlayColor = noUnfocusedImage;
                }
            }

            // The outline is hidden while focused under high contrast and shown again by
            // OnUnfocused.
            if (SystemProperty.Instance.HighContrast)
            {
                hcStrokeLine?.Hide();
            }

            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Null text becomes an empty string, so a null title and an empty title compare as equal.
        /// isTitleUpdated is true only when the main text actually changed during this call.
        /// </summary>
        protected virtual void UpdateTitle(string titleText, string subtitleText, bool supportMarker)
        {
            FSLogger.InfoC("original: <%s1> -> <%s2>, <%s3>",
                imageTile.MainText ?? "null", titleText, subtitleText);
            
            isTitleUpdated = false;
            if (imageTile.MainText != (titleText ?? String.Empty))
            {
                isTitleUpdated = true;
                imageTile.MainText = (titleText ?? String.Empty);
            }
            if (imageTile.SubText1 != (subtitleText ?? String.Empty))
            {
                imageTile.SubText1 = (subtitleText ?? String.Empty);
            }
        }

        /// <summary>
        /// Unlike OnFocused, the base handler runs first here. Selected mirrors the argument, and
        /// when selected is true the icon stays in its focused look.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2 : isMasking=%s3", ClassID, InstanceID, isMasking ? "T" : "F");
            base.OnUnfocused(selected, notifyEvent);

            if (imageTile.Selected != selected)
            {
                imageTile.Selected = selected;
            }

            if (!selected)
            {
                if (!supportVectorAnimation && mainIcon != (ImageBox)null)
                {
                    if (!noUnfocusedImage)
                    {
                        if (mainIcon.ResourceUrl != unfocusedImage)
                        {
                            mainIcon.ResourceUrl = unfocusedImage;
                            if (isMasking)
                            {
                                if (mainIcon.AlphaMaskUrl != VPGUIDef.APP_MASKING_UNFOCUSED)
                                {
                                    mainIcon.AlphaMaskUrl = VPGUIDef.APP_MASKING_UNFOCUSED;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The unfocused tint is always CC_Basic1100, whether or not home preview
                        // is on.
                        if (mainIcon.ThemeOverlayColorChip != "CC_Basic1100")
                        {
                            mainIcon.ThemeOverlayColorChip = "CC_Basic1100";
                        }
                    }

                    if (mainIcon.UseOverlayColor != noUnfocusedImage)
                    {
                        mainIcon.UseOverlayColor = noUnfocusedImage;
                    }
                }

                // The outline comes back only for fitted icons, which matches the condition
                // UpdateView uses to create it.
                if (SystemProperty.Instance.HighContrast && isIconFit)
                {
                    hcStrokeLine?.Show();
                }
            }
        }


        /// <summary>
        /// Lets the base class take the new entity first, then rebuilds the view content from it.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return (DOXYGEN);
        }

        /// <summary>
        /// Empty hook that UpdateView calls before it reads the extension.
        /// </summary>
        public virtual void SetPagination(Entity entity)
        { }

        /// <summary>
        /// Creates, once, a round stroke image that fills the icon area. It is added only if that
        /// area exists.
        /// </summary>
        private void CreateHCStokeLine()
        {
            if (hcStrokeLine == (ImageBox)null)
            {
                hcStrokeLine = new ImageBox
                {
                    ResourceUrl = VPGUIDef.ROUND_STROKE,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    WidthResizePolicy = ResizePolicyType.FillToParent
                };
                var c_iamgeArea = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (c_iamgeArea != null)
                {
                    c_iamgeArea.Add(hcStrokeLine);
                }
            }
        }

        /// <summary>
        /// The order matters. The extension flags and both icon paths must be set before
        /// UpdateImageResource, and numBadge and bottomBadgeImage before their create calls. Each
        /// check.Check() call marks a timing step in between.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            using (var check = new CheckTime("Update C_ImageTileBottom_06"))
            {
                var uiData = GetUIData(entity);  //BPI UI parser

                // Both the view and the tile are resized only when the current size differs from
                // ViewSize.
                if (MyFluxView.UnitSize != ViewSize)
                {
                    MyFluxView.UnitSize = ViewSize;
                    imageTile.UnitSize = ViewSize;
                }

                isHomePreview = false;
                SetPagination(entity);
                check.Check();
                var extension = GetBottomExtension(entity); //Extension Parser
                UpdateTitle(uiData.title, uiData.subtitle, extension?.support_marker ?? false);

                isIconFit = extension?.icon_fit ?? false;
                isMasking = extension?.masking ?? false;
                isDownScale = extension?.icon_downscale ?? false;
                FSLogger.DebugC("%s1: fit=%s2, downscale=%s3, masking=%s4, width=%d1", ViewSize.Width, uiData.title, isIconFit ? "T" : "F", isDownScale ? "T" : "F", isMasking ? "T" : "F");
                // Resolves the entity's focused and unfocused icon ids into local paths, written
                // straight into focusedImage and unfocusedImage.
                rmInstance.GetLocalPath(entity, uiData.focused_icon, uiData.unfocused_icon, out focusedImage, out unfocusedImage);
                check.Check();

                // Decided from the raw entity value, not from the resolved path.
                noUnfocusedImage = string.IsNullOrEmpty(uiData.unfocused_icon);

                UpdateImageResource(extension);
                check.Check();
                UpdateColorPreset(extension);
                check.Check();
                // The outline exists only under high contrast, while unfocused, with a fitted
                // icon. Otherwise it is disposed and rebuilt when it is next needed.
                if (SystemProperty.Instance.HighContrast && !Focused && isIconFit)
                {
                    CreateHCStokeLine();
                    hcStrokeLine?.Show();
                    hcStrokeLine?.RaiseToTop();
                }
                else
                {
                    hcStrokeLine?.Hide();
                    EraseUtil.DisposeAndErase(ref hcStrokeLine);
                }
                UpdateInfoTray(extension);
                check.Check();

                numBadge = extension?.badge_number ?? 0;
                if (numBadge > 0)
                {
                    CreateBadge();
                    badge.RaiseToTop();
                    badge.Show();
                }
                else
                {
                    badge?.Hide();
                }

                // Any non-null value shows the bottom badge, even an empty string.
                bottomBadgeImage = extension?.bottom_badge_icon;
                if (bottomBadgeImage != null)
                {
                    CreateBottomBadge();
                    bottomBadge.RaiseToTop();
                    bottomBadge.Show();
                }
                else
                {
                    bottomBadge?.Hide();
                }

                // A dimmed or disabled tile is drawn at 0.3 opacity, otherwise at 1. For example,
                // dim false with disable_tileview "1" gives 0.3. Because isDisable is then reset,
                // a later update returns to 1 unless the attribute is sent again.
                isDim = extension?.dim ?? false;
                var isDimmed = (isDim || isDisable);
                if (imageTile.Opacity != (isDimmed ? 0.3f : 1f))
                {
                    imageTile.Opacity = isDimmed ? 0.3f : 1f;
                }
                isDisable = false;

                imageTile.UpdateLayout();
                check.Check();
            }
        }

        /// <summary>
        /// Size priority is icon_downscale (7 by 7), then icon_fit (iconSize), then 8 by 8, or
        /// iconSize in home preview. The image is chosen the same way OnFocused and OnUnfocused
        /// choose it. Attach is called on every pass, even when nothing changed.
        /// </summary>
        private void UpdateImageResource(VPImageTileBottomExtension extension)
        {
            if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic c_iamgeArea)
            {
                supportVectorAnimation = ((focusedImage?.Contains(".json") ?? false) || (unfocusedImage?.Contains(".json") ?? false));
                if (!supportVectorAnimation)
                {
                    if (mainIcon == (ImageBox)null)
                    {
                        mainIcon = new ImageBox
                        {
                            ThemeOverlayColorChip = "CC_Basic1100",
                        };
                        mainIcon.ParentOrigin = ParentOrigin.Center;
                        mainIcon.PivotPoint = PivotPoint.Center;
                        mainIcon.PositionUsesPivotPoint = true;
                        mainIcon.DirectImageUpload = true;
                    }

                    if (isDownScale)
                    {
                        mainIcon.UnitSize = new UnitSize(7, 7);
                    }
                    else if (isIconFit)
                    {
                        mainIcon.UnitSize = iconSize;
                    }
                    else
                    {
                        mainIcon.UnitSize = isHomePreview ? iconSize : new UnitSize(8, 8);
                    }

                    if (mainIcon.UseOverlayColor != noUnfocusedImage)
                    {
                        mainIcon.UseOverlayColor = noUnfocusedImage;
                    }

                    // A focused tile shows focusedImage. An unfocused tile with no unfocused icon
                    // also shows focusedImage, with the overlay tint set above. Otherwise it shows
                    // unfocusedImage.
                    var iconResourceUrl = Focused ? focusedImage : noUnfocusedImage ? focusedImage : unfocusedImage;
                    if (mainIcon.ResourceUrl != iconResourceUrl)
                    {
                        mainIcon.ResourceUrl = iconResourceUrl;
                        if (isMasking)
                        {
                            if (Focused)
                            {
                                mainIcon.AlphaMaskUrl = VPGUIDef.APP_MASKING_FOCUSED;
                            }
                            else
                            {
                                mainIcon.AlphaMaskUrl = VPGUIDef.APP_MASKING_UNFOCUSED;
                            }
                        }
                    }
                    c_iamgeArea.Attach(mainIcon);
                    FSLogger.DebugC("focus=%s1, unfocus=%s2, flag noUnfocusedImage : %s3", focusedImage, noUnfocusedImage ? "" : unfocusedImage, noUnfocusedImage ? "T" : "F");
                }
                else
                {
                    // For vector icons the bitmap icon is only detached and kept, so it can be
                    // attached again on a later update.
                    if (mainIcon != null)
                    {
                        c_iamgeArea.Detach(mainIcon);
                    }
                }

            }
        }

        /// <summary>
        /// When auto_bg_color is on, the plate takes the last bg_color, or CP_Plane110 if none was
        /// received. autoBGColor is remembered so a later UpdateAttribute can apply a new colour at
        /// once.
        /// </summary>
        private void UpdateColorPreset(VPImageTileBottomExtension extension)
        {
            if (extension?.auto_bg_color ?? false)
            {
                autoBGColor = true;
                if (bgColor != null)
                {
                    SetUIPlateColorPreset(bgColor);
                }
                else
                {
                    SetUIPlateColorPreset("CP_Plane110");
                }
            }
            else
            {
                autoBGColor = false;
                SetUIPlateColorPreset("CP_Plane110");
            }
        }

        /// <summary>
        /// Looks up AdditionalInfo2 and then its UIPlate, and does nothing if either is missing.
        /// The preset is written only when it changes.
        /// </summary>
        private void SetUIPlateColorPreset(string colorPreset)
        {
            if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic c_iamgeArea)
            {
                if (c_iamgeArea.GetElement("UIPlate") is UIPlate uiPlate)
                {
                    if (uiPlate.ThemeBackgroundPlaneColorPreset != colorPreset)
                    {
                        uiPlate.ThemeBackgroundPlaneColorPreset = colorPreset;
                    }
                }
            }
        }

        /// <summary>
        /// The 6 by 3 tray is created once inside the icon area. Its centre pivot sits on the
        /// top-left corner for LEFT direction, otherwise on the top-right corner, and it is
        /// re-anchored on every call.
        /// </summary>
        private void CreateInfoTray()
        {
            if (infotray == (InfoTray)null)
            {
                infotray = new InfoTray("C_InfoTray_01")
                {
                    Name = "infoTray",
                    UnitSize = new UnitSize(6, 3),
                    PositionUsesPivotPoint = true,
                };
                if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic c_iamgeArea)
                {
                    c_iamgeArea.Add(infotray);
                }
            }

            if (SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.LEFT) //Postion changes according to direction
            {
                infotray.ParentOrigin = ParentOrigin.TopLeft;
                infotray.PivotPoint = PivotPoint.Center;
            }
            else
            {
                infotray.ParentOrigin = ParentOrigin.TopRight;
                infotray.PivotPoint = PivotPoint.Center;
            }
        }

        /// <summary>
        /// The current-source icon counts only when the vconf value is 1 and the extension sets
        /// current_source. The power-off icon needs power_state 2. If neither applies, or both icon
        /// strings are empty, the tray is disposed.
        /// </summary>
        private void UpdateInfoTray(VPImageTileBottomExtension extension)
        {
            Tizen.TV.System.Vconf.GetInt("memory/eden/display_current_source", out int check);
            var o_currentSource = check == 1 ? (extension?.current_source ?? false) : false;
            var o_powerState = extension?.power_state ?? 0;

            if (o_currentSource || o_powerState == 2)
            {
                CreateInfoTray();
                infotray.RaiseToTop();
                List<string> tmpList = new List<string>();
                string checkIcon = o_currentSource ? extension?.check_icon : null;
                if (!string.IsNullOrEmpty(checkIcon))
                {
                    tmpList.Add(checkIcon);
                }

                string off = o_powerState == 2 ? extension?.power_off_icon : null;
                if (!string.IsNullOrEmpty(off))
                {
                    tmpList.Add(off);
                }
                if (tmpList.Count > 0)
                {
                    FSLogger.DebugC("Show InfoTray %d1", tmpList.Count);

                    infotray.ResourceUrlList = tmpList;
                    if (SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.LEFT) //Positioning depending on the number of icons
                    {
                        // Each extra icon moves the tray 4 units outward. One icon gives offset 0,
                        // and two icons give -4 for LEFT or +4 otherwise.
                        infotray.UnitPositionX = -(4 * (tmpList.Count - 1));
                    }
                    else
                    {
                        infotray.UnitPositionX = 4 * (tmpList.Count - 1);
                    }
                    infotray.Show();
                    infotray.RaiseToTop();
                }
                else
                {
                    EraseUtil.DisposeAndErase(ref infotray);
                }
            }
            else
            {
                EraseUtil.DisposeAndErase(ref infotray);
            }
        }

        /// <summary>
        /// Lets derived classes change the icon image. It does nothing until mainIcon exists and
        /// skips unchanged URLs.
        /// </summary>
        protected void SetMainImageResourceURL(string url)
        {
            if (mainIcon != (ImageBox)null && mainIcon.ResourceUrl != url)
            {
                mainIcon.ResourceUrl = url;
            }
        }

        /// <summary>
        /// Reads a JSON attribute string and applies bg_color, disable_tileview and home_preview,
        /// then hands the same string to the base class.
        /// </summary>
        public override void UpdateAttribute(string sendData)
        {
            var txtData = new JsonMap();
            txtData.Parse(sendData);

            // Set background color
            string colorPreset = bgColor = txtData.GetValueStr(txtData.GetNode("bg_color"));
            if (!string.IsNullOrEmpty(bgColor))
            {
                FSLogger.DebugC("bg_color - %s1", bgColor);

                if (autoBGColor)
                {
                    SetUIPlateColorPreset(colorPreset);
                }
            }

            string disable = txtData.GetValueStr(txtData.GetNode("disable_tileview"));
            if (!string.IsNullOrEmpty(disable))
            {
                FSLogger.DebugC("disable_tileview %s1", disable);

                // "1" disables the tile, and any other non-empty value enables it. An empty or
                // missing value keeps the previous setting until UpdateView resets it.
                isDisable = (disable == "1") ? true : false;
            }

            // A missing home_preview reads as false. When it is true, the existing icon is resized
            // and tinted right away, and under high contrast while unfocused the tray and badge
            // are raised above other children.
            isHomePreview = txtData.GetValueBool(txtData.GetNode("home_preview")).GetValueOrDefault();
            if (isHomePreview)
            {
                if (mainIcon != (ImageBox)null)
                {
                    mainIcon.UnitSize = iconSize;
                    mainIcon.ThemeOverlayColorChip = "CC_Basic1100";
                }
                if (SystemProperty.Instance.HighContrast && !Focused)
                {
                    infotray?.RaiseToTop();
                    badge?.RaiseToTop();
                }
            }

            base.UpdateAttribute(sendData);
            txtData.Dispose();
            return;
        }

        /// <summary>
        /// Reports the current view size, or 0 by 0 before a view exists.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
	        return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }

        /// <summary>
        /// Returns null when there is no UIJson, no "extension" object, or deserialization throws.
        /// Callers treat null as all defaults through ?. and ??.
        /// </summary>
        protected VPImageTileBottomExtension GetBottomExtension(Entity entity)
        {
            string s_extension;
            VPImageTileBottomExtension result = null;
            try
            {
                if (!string.IsNullOrEmpty(entity?.CurrentElement?.UIJson) &&
                    (s_extension = JsonMap.ParseGetObjectStr(entity?.CurrentElement?.UIJson, "extension")) != null &&
                    !string.IsNullOrEmpty(s_extension))
                {
                    result = JsonSerializer.Deserialize<VPImageTileBottomExtension>(s_extension);
                }
            }
            catch
            {
                FSLogger.ErrorC("[%s1] Fail to Deserialize", entity?.ID);
                result = null;
            }

            return (result);
        }
    }
}
