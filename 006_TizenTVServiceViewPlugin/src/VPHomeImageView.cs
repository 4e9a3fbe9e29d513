/*
 * Shows one image tile inside a Flux view, with an optional rank badge and a high-contrast
 * outline. Create builds a single image box that fills the view and then runs UpdateView, which
 * Update also calls. UpdateView resolves focused and unfocused image paths from the entity, falls
 * back to a default picture chosen by aspect ratio, resizes the view, and builds or removes the
 * rank overlay from the home extension. UpdateResource swaps the image URL to match focus.
 * OnFocused and OnUnfocused call it and refresh the inner line, and Destroy tears everything down
 * through FSEventManager.Send.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using CoBAView = Tizen.TV.Service;
using ViewPluginResManager = Tizen.TV.Service.ViewPlugin.Common.ResourceManager;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Image tile plugin; the rank overlay and inner line are built lazily and live only while
    /// their conditions hold.
    /// </summary>
    internal class VPHomeImageView : VPFlexibleViewBase
    {
        /// <summary>
        /// Alloc passes this to the base constructor as the class ID.
        /// </summary>
        public static readonly string CLASS_ID = "ImagePreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display HomeImageTileBasic01 in Home.\n" +
            "@Required Item : focused_icon\n";

        /// <summary>
        /// Created in Create and dereferenced without null checks by the update, focus and rank
        /// code, so Create must run before any of them.
        /// </summary>
        protected ImageBox mainImageBox = null;
        /// <summary>
        /// Exists only while high contrast is on; UpdateInnerLine creates or disposes it on every
        /// focus change and update.
        /// </summary>
        private InnerLine innerLine = null;

        /// <summary>
        /// Root of the rank overlay, attached to mainImageBox and hung below its bottom-right
        /// corner (parent origin BottomRight, pivot TopRight); null whenever no rank is shown.
        /// </summary>
        private Layout attachLayout = null;

        // Rank
        private Layout rankLayout = null;
        /// <summary>
        /// rankLayout stacks rankImageLayout (the number icon) over rankContentLayout (the two text
        /// boxes).
        /// </summary>
        private Layout rankImageLayout = null;
        private Layout rankContentLayout = null;
        private ImageBox rankImageBox = null;
        private TextBox rankContentTextBox = null;
        private TextBox rankDataTextBox = null;

        /// <summary>
        /// When true, UpdateResource clears the image URL instead of showing either background.
        /// </summary>
        protected bool NoBG = false;
        /// <summary>
        /// Filled as out parameters in UpdateView; UpdateResource picks one of the pair according
        /// to Focused.
        /// </summary>
        protected string focusedBGURL = null;
        protected string unfocusedBGURL = null;

        // Rank
        private string rankNumber = string.Empty;

        /// <summary>
        /// Width-to-height ratio assumed when the entity gives no image size; 1.7 is above 1.2, so
        /// it selects the 16:9 default image.
        /// </summary>
        protected double defaultImageRatio = 1.7;
        /// <summary>
        /// Read by Create and CreateInnerLine, so SetSquarcle must be called before Create to
        /// affect the image box.
        /// </summary>
        private bool isSquarcle = false;

        /// <summary>
        /// Only logs; all components are built in Create.
        /// </summary>
        public VPHomeImageView(ViewPluginBase parent, string classId, string instanceId)
           : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            using (new CheckTime("Create ImagePreview"))
            {
                // No base focus line; focus shows through the image swap in UpdateResource and, in
                // high contrast, the inner line.
                FocusLine = FocusLineEffect.None;

                mainImageBox = new ImageBox()
                {
                    Name = "imagebox"
                };
                mainImageBox.PressedStateEnabled = true;
                mainImageBox.ScaleType = ImageBox.ScaleTypes.CenterCrop;
                mainImageBox.DirectImageUpload = true;
                mainImageBox.SynchronousLoading = false;
                mainImageBox.UnitCornerRadiusSizeType = VPGUIDef.UNIT_CORNER_RADIUS_SIZE_TYPE;
                mainImageBox.RoundCornerEnabled = true;
                mainImageBox.RoundCornerStrokeEnabled = true;
                // Squareness is applied only if SetSquarcle(true) ran before Create; later calls
                // leave this box unchanged.
                if (isSquarcle)
                {
                    mainImageBox.CornerSquarenessEnabled = true;
                }
                mainImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                mainImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                // Touch, tap and hover input are turned off on the image box itself.
                mainImageBox.InputEnabler["Touch"] = false;
                mainImageBox.InputEnabler["Tap"] = false;
                mainImageBox.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
                mainImageBox.InputEnabler["Hover"] = false;
                myView.Add(mainImageBox);

                // Runs after the box is added because it sizes the box and may attach the rank
                // layout to it.
                UpdateView(entity);
            }
        }

        /// <summary>
        /// Builds the rank overlay; each piece is created only if null, so repeated calls from
        /// UpdateView reuse the tree. Blocks must stay in parent-before-child order because each
        /// adds itself to the previous one. The attach width is the view width plus 4 units, e.g.
        /// 40 gives 44, and UpdateView keeps that offset when the view resizes.
        /// </summary>
        private void CreateRank()
        {
            FSLogger.DebugC("");

            if (attachLayout == null)
            {
                attachLayout = new Layout(LayoutTypes.Horizontal)
                {
                    ParentOrigin = Tizen.NUI.ParentOrigin.BottomRight,
                    PivotPoint = Tizen.NUI.PivotPoint.TopRight,
                    PositionUsesPivotPoint = true,
                    UnitSizeWidth = viewSize.Width + 4,
                    UnitSizeHeight = 12
                };
                attachLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                attachLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                attachLayout.LayoutParam.ItemGap = 0;
                attachLayout.LayoutParam.Align = Aligns.BottomRight;
                mainImageBox.Attach(attachLayout);
            }

            if (rankLayout == null)
            {
                rankLayout = new Layout(LayoutTypes.Vertical)
                {
                    Name = "rankLayout",
                    UnitSizeHeight = 14,
                };
                rankLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                rankLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                rankLayout.LayoutParam.ItemGap = 0;
                attachLayout.Add(rankLayout);
            }

            if (rankImageLayout == null)
            {
                rankImageLayout = new Layout(LayoutTypes.Horizontal)
                {
                    Name = "rankImageLayout",
                    UnitSizeWidth = 12
                };
                rankImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                rankImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                rankImageLayout.LayoutParam.Align = Aligns.VCenter;
                rankLayout.Add(rankImageLayout);
            }

            if (rankContentLayout == null)
            {
                rankContentLayout = new Layout(LayoutTypes.Horizontal)
                {
                    Name = "rankContentLayout",
                };
                rankContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
                rankContentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                rankContentLayout.LayoutParam.Align = Aligns.Bottom;
                rankContentLayout.LayoutParam.Padding.Top = 4;
                rankContentLayout.LayoutParam.ItemGap = 0;
                rankLayout.Add(rankContentLayout);
            }

            if (rankImageBox == null)
            {
                rankImageBox = new ImageBox("C_ImageBox_01")
                {
                    Name = "rankImageBox",
                    UnitSize = new UnitSize(12, 10)
                };
                rankImageBox.DirectImageUpload = true;
                rankImageLayout.Add(rankImageBox);
            }

            if (rankContentTextBox == null)
            {
                rankContentTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "rankContentTextBox",
                    UnitSizeHeight = 6,
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_600",
                    PointSize = Constant.T28
                };
                rankContentTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                rankContentTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                rankContentTextBox.LayoutParam.ItemAlign = Aligns.Middle;
                // UpdateView overwrites this right after CreateRank whenever ext.rank_content
                // differs.
                rankContentTextBox.Text = "Content Tile Info Area";
                rankContentLayout.Add(rankContentTextBox);
            }

            if (rankDataTextBox == null)
            {
                rankDataTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "rankDataTextBox",
                    UnitSizeHeight = 4,
                    ThemeTextColorChip = "CC_Point3100",
                    TextWeight = "QuavilorOneUI_400",
                    PointSize = Constant.T20
                };
                rankDataTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                rankDataTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                rankDataTextBox.LayoutParam.ItemAlign = Aligns.Middle;
                // Likewise replaced by ext.rank_data in UpdateView.
                rankDataTextBox.Text = "Data information area why it was ranked";
                rankContentLayout.Add(rankDataTextBox);
            }
        }

        /// <summary>
        /// Factory that binds CLASS_ID to the new instance.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Clears the selected look, then moves focus to the image box only when its state is known
        /// and lacks "Focused". If State or CurrentState is null, the comparison yields null, not
        /// false, so SetFocus is skipped.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            base.OnFocused(notifyEvent);

            mainImageBox.Selected = false;

            if (mainImageBox.State?.CurrentState?.Contains("Focused") == false)
            {
                FSLogger.DebugC("MainImageBox.SetFocus");
                mainImageBox.SetFocus();
            }

            UpdateResource();

            UpdateInnerLine(true);
        }

        /// <summary>
        /// Carries the selected flag onto the image box so it can look selected while unfocused.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);

            mainImageBox.Selected = selected;
            UpdateResource();

            UpdateInnerLine(false);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Runs on Create and on every Update. It sizes the tile, chooses its images, applies
        /// signage dimming and the voice name, syncs the rank overlay, and finally refreshes the
        /// image URL and inner line.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            var ui_data = GetUIData(entity);

            var ext = GetHomeExtension(entity);

            // The target size is the parent height if positive, else the view height, converted
            // from units to pixels.
            rmInstance.GetResizedLocalPath(entity, ui_data.focused_icon, ui_data.unfocused_icon, out focusedBGURL, out unfocusedBGURL,
                DisplayMetrics.Instance.UnitToPixel(ParentHeight > 0 ? ParentHeight : viewSize.Height), VPGUIDef.PPU);

            FSLogger.DebugC("focusedBGURL : %s1, unfocusedBGURL : %s2", focusedBGURL, unfocusedBGURL);

            if (!String.IsNullOrWhiteSpace(unfocusedBGURL))
            {
                CalculateImageSize(unfocusedBGURL);
            }
            else
            {
                // Fallback when no unfocused image resolves: the ratio comes from the entity's
                // image size if both sides are positive. For example, 300x450 gives 0.67, which
                // selects 2:3; 400x400 gives 1.0, which selects 1:1; no size gives 1.7, which
                // selects 16:9.
                double tileImageRatio = defaultImageRatio;
                if (ui_data.image_height > 0
                    && ui_data.image_width > 0)
                {
                    tileImageRatio = (double)ui_data.image_width / (double)ui_data.image_height;
                }

                // The bounds are strict: exactly 1.2 falls to 1:1 and exactly 0.9 falls to 2:3.
                // Both URLs receive the same default.
                if (tileImageRatio > 1.2)
                {
                    unfocusedBGURL = focusedBGURL = VPGUIDef.DEFAUTL_IMAGE_16_9;

                }
                else if (tileImageRatio > 0.9)
                {
                    unfocusedBGURL = focusedBGURL = VPGUIDef.DEFAUTL_IMAGE_1_1;
                }
                else
                {
                    unfocusedBGURL = focusedBGURL = VPGUIDef.DEFAUTL_IMAGE_2_3;
                }

                CalculateImageSize(unfocusedBGURL);
            }

            // Resizes only on change and keeps the rank overlay 4 units wider than the view.
            if (MyFluxView.UnitSize != viewSize)
            {
                MyFluxView.UnitSize = viewSize;
                mainImageBox.UnitSize = viewSize;
                if (attachLayout != null)
                {
                    attachLayout.UnitSizeWidth = viewSize.Width + 4;
                }
            }

            if (FSSystemProperty.IsSignage)
            {
                // On signage, a dimmed extension shows the tile at 40% opacity.
                mainImageBox.Opacity = ext?.dim == true ? 0.4f : 1.0f;
            }

            string voice_data = ui_data.title;
            // Assigned only on change to avoid redundant property writes.
            if (mainImageBox.VoiceInteractionName != voice_data)
            {
                mainImageBox.VoiceInteractionName = voice_data;
            }

            // The overlay exists only for a non-empty rank_number; a null extension or rank also
            // lands in DisposeRank.
            if (!string.IsNullOrEmpty(ext?.rank_number))
            {
                CreateRank();

                if (rankNumber != ext.rank_number)
                {
                    rankNumber = ext.rank_number;
                    // The icon name embeds the rank, e.g. "3" gives home_i_icon_rank_num_3.svg.
                    var url = "home_i_icon_rank_num_" + rankNumber + ".svg";
                    rankImageBox.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", url);
                }

                if (rankContentTextBox.Text != ext.rank_content)
                {
                    rankContentTextBox.Text = ext.rank_content;
                }

                if (rankDataTextBox.Text != ext.rank_data)
                {
                    rankDataTextBox.Text = ext.rank_data;
                }
                // Re-lays out the overlay after the texts may have changed width.
                attachLayout?.UpdateLayout();
            }
            else
            {
                DisposeRank();
            }

            // Last, so the image URL and inner line use this update's paths and size.
            UpdateResource();
            UpdateInnerLine(Focused);
        }

        /// <summary>
        /// Dummy or NoBG tiles show no image; otherwise the focused or unfocused URL is set, and
        /// only when it differs, so an unchanged state doesn't reload the image.
        /// </summary>
        internal override void UpdateResource()
        {
            base.UpdateResource();

            if (isDummy || NoBG)
            {
                if (mainImageBox.ResourceUrl != null)
                {
                    mainImageBox.ResourceUrl = null;
                }
            }
            else
            {
                if (!Focused)
                {
                    if (mainImageBox.ResourceUrl != unfocusedBGURL)
                    {
                        mainImageBox.ResourceUrl = unfocusedBGURL;
                    }
                }
                else
                {
                    if (mainImageBox.ResourceUrl != focusedBGURL)
                    {
                        mainImageBox.ResourceUrl = focusedBGURL;
                    }
                }
            }
        }

        /// <summary>
        /// High contrast is checked on each call, so toggling it takes effect at the next focus
        /// change or update.
        /// </summary>
        private void UpdateInnerLine(bool focus)
        {
            if (SystemProperty.Instance.HighContrast)
            {
                CreateInnerLine();
                innerLine.ApplyStateColor(focus);
                innerLine.UpdateLayout();
            }
            else
            {
                CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseComponent(ref innerLine);
            }
        }

        /// <summary>
        /// Builds the outline once. Squareness takes precedence over the round-corner radius, and
        /// the line is raised to the top so it draws over the image. Its size is refreshed on every
        /// call to follow viewSize.
        /// </summary>
        private void CreateInnerLine()
        {
            if (innerLine == null)
            {
                innerLine = new InnerLine();
                if (isSquarcle)
                {
                    innerLine.CornerSquarenessEnabled = true;
                }
                else if (VPGUIDef.ROUND_CORNER_SUPPORT)
                {
                    innerLine.UnitCornerRadius = VPGUIDef.UNIT_CORNER_RADIUS_SIZE;
                }

                innerLine.Name = "innerLine";

                innerLine.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                innerLine.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

                innerLine.ApplyStateColor(Focused);

                mainImageBox.Add(innerLine);
                innerLine.UpdateLayout();
                innerLine.RaiseToTop();
            }
            innerLine.UnitSize = viewSize;
        }

        /// <summary>
        /// Only stores the flag; it takes effect when Create or CreateInnerLine next reads it.
        /// </summary>
        public void SetSquarcle(bool squarcle)
        {
            isSquarcle = squarcle;
        }


        /// <summary>
        /// Disposes children before their containers, ending with the attach layout, and clears
        /// rankNumber so the next CreateRank reloads the icon.
        /// </summary>
        private void DisposeRank()
        {
            CoBAView.ViewPlugin.EraseUtil.DisposeAndErase(ref rankContentTextBox);
            CoBAView.ViewPlugin.EraseUtil.DisposeAndErase(ref rankDataTextBox);
            CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseLayout(ref rankContentLayout);
            CoBAView.ViewPlugin.EraseUtil.DisposeAndErase(ref rankImageBox);
            CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseLayout(ref rankImageLayout);
            CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseLayout(ref rankLayout);
            CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseLayout(ref attachLayout);
            rankNumber = string.Empty;
        }

        /// <summary>
        /// Disposal runs inside FSEventManager.Send, removing the rank overlay, image box and inner
        /// line before base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            FSEventManager.Send(o =>
            {
                using (new CheckTime("DestroyImagePreview"))
                {
                    DisposeRank();
                    CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseComponent(ref mainImageBox);
                    CoBAView.ViewPlugin.EraseUtil.DisposeAndEraseComponent(ref innerLine);
                    base.Destroy();
                }
            });
        }

        /// <summary>
        /// Returns the description text defined in DOXYGEN.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
