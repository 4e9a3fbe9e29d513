/*
 * Shows a banner tile that plays a video behind a text button while focused and shrinks to a short
 * strip with a fallback image while unfocused. Create builds the view tree and UpdateView fills it
 * from the tile's UI JSON: a fallback icon, a video URL, and the button text and colors. Without
 * button text the tile is made unfocusable and no video plays. OnFocused moves the media and
 * gradient into their spread positions, fades in the button and arrow, and rebuilds the player
 * through DoMediaContent. OnUnfocused reverses this and queues the player's teardown through
 * FSEventManager. Every size and position comes in a landscape and a portrait variant, chosen by
 * currentPortraitMode, which UpdateSize keeps in step with PortraitMode.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System.Boost;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// View plugin registered under CLASS_ID. A single FluxAnimation is shared by the focus and
    /// unfocus transitions, and one player exists at a time.
    /// </summary>
    class VPTopBannerImmersiveView : VPViewBase
    {
        /// <summary>
        /// Alloc passes this as the classId, so every instance made by Alloc reports it as ClassID.
        /// </summary>
        public static readonly string CLASS_ID = "TopBannerImmersiveView";

        /// <summary>
        /// Returned by the Doxygen override.
        /// </summary>
        public static readonly string DOXYGEN =
            "This ViewPlugin is used to display for Immersive Banner.";

        /// <summary>
        /// Keys looked up inside the colorPreset JSON text in SetButtonColor. Both must be present,
        /// or the default color presets stay in place.
        /// </summary>
        private const string JSON_KEY_BUTTON_BACKGROUND_COLOR_PRESET = "buttonBackground";
        private const string JSON_KEY_BUTTON_TEXT_COLOR_PRESET = "buttonLabel";

        /// <summary>
        /// Canvas that the controller's video window renders into. StartMediaContent attaches it as
        /// mediaComponent's main content. It is null whenever no player exists.
        /// </summary>
        private VideoCanvasView MMVideoCanvasView;
        /// <summary>
        /// Fills the plugin view and is bottom-aligned. bgLayout inside it keeps the fixed window
        /// size (240x135), while the view itself is only totalSize (240x43).
        /// </summary>
        private Layout bgFrame = null;
        private Layout bgLayout = null;
        private Layout dimLayout = null;
        private MediaComponent mediaComponent = null;
        private MediaVideoController mediaVideoController = null;

        private Layout leftGradientLayout = null;
        private ImageBox leftGradient = null;
        private Layout bottomGradientLayout = null;
        private ImageBox bottomGradient = null;
        private Layout buttonLayout = null;
        private ButtonBasicText button = null;
        private Layout indicatorLayout = null;
        private FrameImageBox indicator = null;

        /// <summary>
        /// True between OnFocused and OnUnfocused. DoMediaContent starts video only while it is
        /// set, and UpdateView uses it to restore the focused positions.
        /// </summary>
        private bool onFocused = false;
        /// <summary>
        /// Set by OnUnfocused and cleared at the end of OnFocused. A focus that follows an unfocus
        /// is animated. The first focus, or a repeated focus, snaps straight to the final
        /// positions.
        /// </summary>
        private bool isFromUnfocused = false;
        /// <summary>
        /// Stopped and cleared before every transition, so a focus change during a running
        /// transition replaces its tracks rather than adding to them.
        /// </summary>
        private FluxAnimation spreadAnimation = null;

        /// <summary>
        /// The orientation last applied by UpdateSize. It starts false, so landscape values are
        /// used until PortraitMode first reports true.
        /// </summary>
        private bool currentPortraitMode = false;

        /// <summary>
        /// Landscape geometry in units. bgLayout, the gradients' parent layouts and the dim layer
        /// are sized to windowSize, while the plugin view is sized to totalSize.
        /// </summary>
        private readonly UnitSize windowSize = new UnitSize(240, 135);
        private readonly UnitSize totalSize = new UnitSize(240, 43);
        private readonly UnitSize buttonSize = new UnitSize(43, 9);
        private readonly UnitSize leftGradientSize = new UnitSize(48, 135);
        private readonly UnitSize bottomGradientSize = new UnitSize(240, 23);
        private readonly UnitSize dimLayoutSize = new UnitSize(240, 68);

        /// <summary>
        /// When unfocused the media is shifted up by 35 units. When focused it returns to 0.
        /// </summary>
        private readonly int mediaPositionY = -35;
        /// <summary>
        /// When unfocused the button sits at Y 38, and it moves to 108 on focus.
        /// </summary>
        private readonly int buttonUnfocusedPosY = 38;
        private readonly int buttonFocusedPosY = 108;
        private readonly int buttonRightPadding = 20;
        /// <summary>
        /// In landscape both gradient positions are 112, so the focus animation moves the gradient
        /// nowhere. In portrait it travels between 14 and 53.
        /// </summary>
        private readonly int bottomGradientUnspreadY = 112;
        private readonly int bottomGradientSpreadY = 112;
        private readonly int dimLayoutPositionY = 67;

        /// <summary>
        /// Portrait counterparts of the values above, used whenever currentPortraitMode is true.
        /// </summary>
        private readonly int buttonFocusedPosY_Portrait = 52;
        private readonly UnitSize windowSize_Portrait = new UnitSize(135, 76);
        private readonly UnitSize totalSize_Portrait = new UnitSize(135, 37);
        private readonly UnitSize leftGradientSize_Portrait = new UnitSize(33, 93);
        private readonly UnitSize bottomGradientSize_Portrait = new UnitSize(135, 23);
        private readonly UnitSize dimLayoutSize_Portrait = new UnitSize(135, 39);
        private readonly int buttonRightPadding_Portrait = 3;
        private readonly int mediaPositionY_Portrait = -19;
        private readonly int buttonUnfocusedPosY_Portrait = 23;
        private readonly int bottomGradientUnspreadY_Portrait = 14;
        private readonly int bottomGradientSpreadY_Portrait = 53;
        private readonly int dimLayoutPositionY_Portrait = 38;

        /// <summary>
        /// The last non-blank extension.videoUrl. An update without a URL leaves it unchanged.
        /// While it is null, StartMediaContent does nothing.
        /// </summary>
        private string playerURI = null;

        public VPTopBannerImmersiveView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        /// <summary>
        /// Allocate TopBannerImmersiveView instance
        /// </summary>
        /// <param name="parent">parent</param>
        /// <param name="instanceId">instanceId</param>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTopBannerImmersiveView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Create ViewPlugin
        /// </summary>
        /// <param name="myView">myView as context of the ViewPlugin</param>
        /// <param name="entity">entity includes uisettings of tile</param>
        public override void Create(FluxView myView, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);
            base.Create(myView, entity);

            UpdateByRotation = true;
            // The plugin view takes the collapsed strip size. UnfocusedUnitSize reports the same
            // size, or its portrait form.
            myView.UnitSize = totalSize;

            bgFrame = new Layout(LayoutTypes.LAYOUT_FILL)
            {
                Name = "bgFrame",
                PositionUsesPivotPoint = true,
            };
            bgFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgFrame.LayoutParam.Align = Aligns.HCENTER | Aligns.VBOTTOM;
            myView.Add(bgFrame);

            // Fixed-size container for the media, gradients, dim layer, button and indicator.
            // UpdateSize swaps its size when the orientation changes.
            bgLayout = new Layout(LayoutTypes.LAYOUT_FILL)
            {
                Name = "bgLayout",
                UnitSize = windowSize,
            };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            bgFrame.Add(bgLayout);

            // Hosts both the fallback image (AlternativeResourceURL) and the video canvas
            // (MainContentView). A primary-button press on it sends a Touch view-state event.
            mediaComponent = new MediaComponent("C_Media_01")
            {
                Name = "mediaComponent",
            };
            mediaComponent.TouchEvent += OnTouchEvent;
            mediaComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mediaComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgLayout.Add(mediaComponent);

            leftGradientLayout = new Layout(LayoutTypes.LAYOUT_BASE)
            {
                Name = "leftGradientLayout",
                UnitSize = windowSize,
            };
            bgLayout.Add(leftGradientLayout);
            leftGradient = new ImageBox
            {
                Name = "leftGradientImage",
                UnitSize = leftGradientSize,
                ResourceUrl = VPGUIDef.TOPBANNER_LEFT_GRADIENT,
            };
            leftGradient.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            leftGradient.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            leftGradientLayout.Add(leftGradient);

            bottomGradientLayout = new Layout(LayoutTypes.LAYOUT_BASE)
            {
                Name = "bottomGradientLayout",
                UnitSize = windowSize,
            };
            bgLayout.Add(bottomGradientLayout);

            // No ResourceUrl is set here. UpdateResource assigns the gradient image, or clears it
            // for a dummy tile.
            bottomGradient = new ImageBox()
            {
                UnitSize = bottomGradientSize,
                UnitPositionY = bottomGradientSpreadY,
            };
            bottomGradient.InputEnabler["Touch"] = false;
            bottomGradient.InputEnabler["Tap"] = false;
            bottomGradient.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bottomGradientLayout.Add(bottomGradient);
            // Relaid out now so the gradient's fill-to-parent width takes effect before the first
            // update.
            bottomGradientLayout.UpdateLayout();

            // Dim overlay over the lower part of the window. It is shown while unfocused and
            // hidden on focus. If the color chip table lacks "CC_Home_BG_Dim_Home", "CC_BG1298" is
            // used instead.
            dimLayout = new Layout(LayoutTypes.LAYOUT_BASE)
            {
                Name = "dimLayout",
                UnitSize = windowSize,
                UnitPositionY = dimLayoutPositionY,
                ThemeBackgroundColorChip = ColorChipTable.Instance.ExistColorChip("CC_Home_BG_Dim_Home") ? "CC_Home_BG_Dim_Home" : "CC_BG1298",
            };
            dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            bgLayout.Add(dimLayout);

            // 250 ms default with the basic curve. Each AnimateTo call passes its own timing pair.
            spreadAnimation = new FluxAnimation(250)
            {
                DefaultAlphaFunction = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2),
            };

            // The button must exist before UpdateView, because UpdateView sets its text and colors
            // and shows or hides it.
            CreateButton();

            // UpdateView calls UpdateSize first, so a tile created while already in portrait gets
            // portrait geometry at once.
            UpdateView(entity);
        }

        /// <summary>
        /// Only the press-down of the primary button sends {"ViewState":"Touch"}. Every touch,
        /// whatever its state, is consumed by returning true.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    FSLogger.InfoC();
                    JsonMapPair jmap = new JsonMapPair();
                    jmap.Add("ViewState", "Touch");
                    NotifyViewPluginEvent(jmap.ToJsonString());
                    jmap.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Called only from DoMediaContent, right after DestroyPlayer, so at most one controller is
        /// live. The canvas is bound to the window control only when one is returned. The
        /// orientation comes from PortraitMode, and the URI may still be null here.
        /// </summary>
        private void CreatePlayer()
        {
            FSLogger.DebugC();

            mediaVideoController = new MediaVideoController();
            mediaVideoController.Create();
            mediaVideoController.OnPlaybackCompleted += OnPlaybackCompleted;

            MMVideoCanvasView = new VideoCanvasView();
            IVideoWindowControl videoWindowControl = mediaVideoController.GetVideoWindowControl();
            if (videoWindowControl != null)
            {
                MMVideoCanvasView.SetPlayer(videoWindowControl);
            }

            // Sets the player window to match the current orientation. UpdateSize repeats this
            // when the rotation changes during playback.
            mediaVideoController.UpdatePlayerWindowOrientation(PortraitMode ? Window.WindowOrientation.Portrait : Window.WindowOrientation.Landscape);
            mediaVideoController.SetVideoUri(playerURI);
        }
        private void CreateButton()
        {
            // Fills bgLayout and aligns the button bottom-right. Its Y moves between the unfocused
            // and focused values, and its right padding switches with the orientation.
            buttonLayout = new Layout(LayoutTypes.LAYOUT_BASE)
            {
                Name = "buttonLayout",
                UnitPositionY = buttonUnfocusedPosY,
            };
            buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            buttonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            buttonLayout.LayoutParam.Padding.Right = buttonRightPadding;
            buttonLayout.LayoutParam.Align = Aligns.VBOTTOM | Aligns.HRIGHT;
            bgLayout.Add(buttonLayout);

            // Minimum, maximum and preferred sizes are all buttonSize, so long button text cannot
            // resize the button.
            button = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Name = "button",
                UnitSize = buttonSize,
                MinimumUnitSize = buttonSize,
                MaximumUnitSize = buttonSize,
            };

            button.TouchEvent += OnButtonTouchEvent;
            buttonLayout.Add(button);

            // Starts fully transparent. OnFocused fades it in and OnUnfocused hides it again.
            indicatorLayout = new Layout(LayoutTypes.LAYOUT_BASE)
            {
                Name = "indicatorLayout",
                Opacity = 0.0f,
            };
            indicatorLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            indicatorLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            indicatorLayout.LayoutParam.Padding.Bottom = 3;
            indicatorLayout.LayoutParam.Align = Aligns.VBOTTOM | Aligns.HCENTER;
            bgLayout.Add(indicatorLayout);

            // Arrow icon loaded asynchronously and rotated 270 degrees about the Z axis.
            indicator = new FrameImageBox
            {
                Name = "indicatorLayout",
                UnitSize = new UnitSize(6, 6),
                SynchronousLoading = false,
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s", ResourceUtility.ResourceSizes.L),
                Orientation = new Rotation(new Radian(new Degree(270.0f)), Vector3.ZAxis),
            };
            indicatorLayout.Add(indicator);

            bgLayout.UpdateLayout();
            bgFrame.UpdateLayout();
        }

        /// <summary>
        /// Only logs a primary-button press. The touch is always reported as consumed.
        /// </summary>
        private bool OnButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    FSLogger.InfoC("OnButtonTouchEvent");
                }
            }
            return true;
        }

        /// <summary>
        /// The fields are cleared before the await, so a CreatePlayer that runs while the old
        /// controller is still being destroyed stores its new objects untouched. Content is
        /// detached from mediaComponent first, and the old canvas is disposed only after the
        /// controller's Destroy completes. Callers do not wait for it, because it is async void.
        /// </summary>
        private async void DestroyPlayer()
        {
            FSLogger.DebugC();

            var controller = mediaVideoController;
            var canvasView = MMVideoCanvasView;
            mediaVideoController = null;
            MMVideoCanvasView = null;

            if (mediaComponent != null)
            {
                mediaComponent.MainContentView = null;
            }

            if (controller != null)
            {
                controller.OnPlaybackCompleted -= OnPlaybackCompleted;
                await controller.Destroy();
            }

            EraseUtil.DisposeAndErase(ref canvasView);
        }

        /// <summary>
        /// The player teardown is started but not awaited. Touch handlers are detached before their
        /// views are disposed. bgLayout, mediaComponent and bgFrame go after the inner views, and
        /// base.Destroy runs last.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);

            DestroyPlayer();

            mediaComponent.TouchEvent -= OnTouchEvent;
            button.TouchEvent -= OnButtonTouchEvent;

            EraseUtil.DisposeAndErase(ref indicatorLayout);
            EraseUtil.DisposeAndErase(ref indicator);
            EraseUtil.DisposeAndErase(ref button);
            EraseUtil.DisposeAndErase(ref buttonLayout);
            EraseUtil.DisposeAndErase(ref dimLayout);
            EraseUtil.DisposeAndErase(ref leftGradient);
            EraseUtil.DisposeAndErase(ref leftGradientLayout);
            EraseUtil.DisposeAndErase(ref bottomGradientLayout);
            EraseUtil.DisposeAndErase(ref bottomGradient);

            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndErase(ref mediaComponent);

            EraseUtil.DisposeAndErase(ref bgFrame);

            EraseUtil.DisposeAndEraseAni(ref spreadAnimation);

            base.Destroy();
        }

        /// <summary>
        /// On every focus the player is rebuilt from scratch from playerURI, so playback starts
        /// fresh each time. bgFrame is relaid out even when unfocused.
        /// </summary>
        private void DoMediaContent()
        {
            if (onFocused)
            {
                FSLogger.DebugC();
                DestroyPlayer();
                CreatePlayer();
                StartMediaContent();
            }

            bgFrame.UpdateLayout();
        }

        /// <summary>
        /// Returns before base.OnFocused when the tile is unfocusable, which UpdateView sets when
        /// there is no button text, so nothing moves and no video starts.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            if (!Focusable)
            {
                FSLogger.DebugC("Current is unfocusable");
                return;
            }

            base.OnFocused(notifyEvent);

            button.SetFocus();
            onFocused = true;
            dimLayout.Hide();

            // The button is made transparent and moved to its focused Y first, so it fades in at
            // its final place rather than sliding.
            buttonLayout.Opacity = 0.0f;
            buttonLayout.UnitPositionY = currentPortraitMode ? buttonFocusedPosY_Portrait : buttonFocusedPosY;
            // After an unfocus, the gradient and media slide back with timing pairs 0/150 and
            // 0/250, then the button and indicator fade in with 300/500. Otherwise, all four
            // values are set at once.
            if (isFromUnfocused)
            {
                spreadAnimation.Stop();
                spreadAnimation.Clear();
                spreadAnimation.AnimateTo(bottomGradient, "UnitPositionY", currentPortraitMode ? bottomGradientSpreadY_Portrait : bottomGradientSpreadY, 0, 150);
                spreadAnimation.AnimateTo(mediaComponent, "UnitPositionY", 0, 0, 250);
                spreadAnimation.AnimateTo(buttonLayout, "Opacity", 1.0f, 300, 500);
                spreadAnimation.AnimateTo(indicatorLayout, "Opacity", 1.0f, 300, 500);
                spreadAnimation.Play();
            }
            else
            {
                bottomGradient.UnitPositionY = currentPortraitMode ? bottomGradientSpreadY_Portrait : bottomGradientSpreadY;
                mediaComponent.UnitPositionY = 0;
                buttonLayout.Opacity = 1.0f;
                indicatorLayout.Opacity = 1.0f;
            }

            // Runs after onFocused is set, so DoMediaContent rebuilds and starts the player.
            DoMediaContent();

            // Cleared so a later OnFocused without an OnUnfocused in between snaps instead of
            // animating.
            isFromUnfocused = false;
        }

        /// <summary>
        /// Stops the video (hide now, destroy queued), hides the button and indicator, and moves
        /// the button back to its unfocused Y. It then animates the media up to its negative offset
        /// and the gradient to its unspread Y, and shows the dim layer.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);
            onFocused = false;
            isFromUnfocused = true;

            StopMediaContent();

            indicatorLayout.Opacity = 0.0f;
            buttonLayout.Opacity = 0.0f;
            buttonLayout.UnitPositionY = currentPortraitMode ? buttonUnfocusedPosY_Portrait : buttonUnfocusedPosY;

            spreadAnimation.Stop();
            spreadAnimation.Clear();
            spreadAnimation.AnimateTo(mediaComponent, "UnitPositionY", currentPortraitMode ? mediaPositionY_Portrait : mediaPositionY, 0, 250);
            spreadAnimation.AnimateTo(bottomGradient, "UnitPositionY", currentPortraitMode ? bottomGradientUnspreadY_Portrait : bottomGradientUnspreadY, 0, 300);
            spreadAnimation.AnimateTo(buttonLayout, "Opacity", 1.0f, 0, 250);
            spreadAnimation.Play();

            dimLayout.Show();
            button.KillFocus();
        }

        /// <summary>
        /// The base processes the entity first, then UpdateView applies it to this view tree.
        /// </summary>
        public override void Update(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Sizes change only when the orientation differs from the one last applied. Positions are
        /// always reset to the unfocused values: landscape media -35, button 38, gradient 112, dim
        /// 67, or portrait -19, 23, 14, 38.
        /// </summary>
        private void UpdateSize()
        {
            FSLogger.DebugC();
            if (currentPortraitMode != PortraitMode)
            {
                FSLogger.DebugC();
                currentPortraitMode = PortraitMode;
                bgLayout.UnitSize = currentPortraitMode ? windowSize_Portrait : windowSize;
                mediaComponent.UnitSize = currentPortraitMode ? windowSize_Portrait : windowSize;
                indicatorLayout.UnitSize = currentPortraitMode ? windowSize_Portrait : windowSize;
                buttonLayout.UnitSize = currentPortraitMode ? windowSize_Portrait : windowSize;
                buttonLayout.LayoutParam.Padding.Right = currentPortraitMode ? buttonRightPadding_Portrait : buttonRightPadding;
                bottomGradient.UnitSize = currentPortraitMode ? bottomGradientSize_Portrait : bottomGradientSize;
                bottomGradientLayout.UnitSize = currentPortraitMode ? windowSize_Portrait : windowSize;
                leftGradientLayout.UnitSize = currentPortraitMode ? windowSize_Portrait : windowSize;
                leftGradient.UnitSize = currentPortraitMode ? leftGradientSize_Portrait : leftGradientSize;
                dimLayout.UnitSize = currentPortraitMode ? dimLayoutSize_Portrait : dimLayoutSize;
                dimLayout.UnitPositionY = currentPortraitMode ? dimLayoutPositionY_Portrait : dimLayoutPositionY;
                // The controller is null when no video is playing. In that case the next
                // CreatePlayer reads PortraitMode itself.
                this.mediaVideoController?.UpdatePlayerWindowOrientation(currentPortraitMode ? Window.WindowOrientation.Portrait : Window.WindowOrientation.Landscape);
                leftGradientLayout.UpdateLayout();
                bottomGradientLayout.UpdateLayout();
                indicatorLayout.UpdateLayout();
            }

            dimLayout.UnitPositionY = currentPortraitMode ? dimLayoutPositionY_Portrait : dimLayoutPositionY;
            buttonLayout.UnitPositionY = currentPortraitMode ? buttonUnfocusedPosY_Portrait : buttonUnfocusedPosY;
            bottomGradient.UnitPositionY = currentPortraitMode ? bottomGradientUnspreadY_Portrait : bottomGradientUnspreadY;
            mediaComponent.UnitPositionY = currentPortraitMode ? mediaPositionY_Portrait : mediaPositionY;

            mediaComponent.UpdateLayout();
            buttonLayout.UpdateLayout();
        }

        /// <summary>
        /// Runs UpdateSize, which resets positions to unfocused. It then reads the UI JSON, applies
        /// the icon, URL and button, and finally restores the focused positions if the tile is
        /// focused.
        /// </summary>
        private void UpdateView(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.DebugC();

            UpdateSize();

            var uiJson = new JsonMap();
            uiJson.Parse(entity.CurrentElement.UIJson);

            // The icon is resolved to a local path through ResourceManager. If that yields a blank
            // path, the raw value is used as the URL.
            var unfocusedIcon = uiJson.GetValueStr(uiJson.GetNode("unfocused_icon"));
            if (!string.IsNullOrWhiteSpace(unfocusedIcon))
            {
                ResourceManager.GetInstance().GetLocalPath(null, unfocusedIcon, out string localPath);
                localPath = string.IsNullOrWhiteSpace(localPath) ? unfocusedIcon : localPath;
                mediaComponent.AlternativeResourceURL = localPath;
            }

            // A blank URL leaves playerURI unchanged. A new URL is pushed to a live controller
            // immediately, and otherwise waits for the next CreatePlayer.
            var videoUrl = uiJson.GetValueStr(uiJson.GetNode("extension.videoUrl"));
            if (!string.IsNullOrWhiteSpace(videoUrl))
            {
                playerURI = videoUrl;
                if (mediaVideoController != null)
                {
                    mediaVideoController?.SetVideoUri(videoUrl);
                }
            }

            // A missing or undeserializable extension, or empty button text, makes the tile
            // unfocusable, hides the button and stops any video. Otherwise the button is shown,
            // and its focus follows the plugin's focus.
            var videoExtension = GetVideoExtension(entity);
            if (videoExtension != null && SetButtonResource(videoExtension))
            {
                Focusable = true;
                button.Show();

                if (Focused)
                {
                    button.SetFocus();
                }
                else
                {
                    button.KillFocus();
                }
            }
            else
            {
                Focusable = false;
                button.Hide();

                StopMediaContent();
            }
            buttonLayout.UpdateLayout();

            // The left gradient is mirrored by a 180-degree turn about the Y axis for
            // right-to-left layouts.
            if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
            {
                leftGradient.Orientation = new Rotation(new Radian(new Degree(0.0f)), new Vector3(0.0f, 1.0f, 0.0f));
            }
            else
            {
                leftGradient.Orientation = new Rotation(new Radian(new Degree(180.0f)), new Vector3(0.0f, 1.0f, 0.0f));
            }

            // Puts back the focused positions that UpdateSize has just reset, so an update during
            // focus does not collapse the banner.
            if (onFocused)
            {
                mediaComponent.UnitPositionY = 0;
                buttonLayout.UnitPositionY = currentPortraitMode ? buttonFocusedPosY_Portrait : buttonFocusedPosY;
                bottomGradient.UnitPositionY = currentPortraitMode ? bottomGradientSpreadY_Portrait : bottomGradientSpreadY;
            }

            bgFrame.UpdateLayout();
            uiJson.Dispose();
        }

        /// <summary>
        /// Fails only when the text is empty, and then the colors are not touched. When text
        /// exists, the colors are applied and the result is true.
        /// </summary>
        private bool SetButtonResource(VideoExtension extension)
        {
            if (!SetButtonText(extension))
            {
                // Do not play video because there is no button text.
                return false;
            }

            SetButtonColor(extension);

            return true;
        }

        /// <summary>
        /// The text is assigned before the check, so an empty value still replaces the previous
        /// label. The result is read back from button.Text.
        /// </summary>
        private bool SetButtonText(VideoExtension extension)
        {
            FSLogger.DebugC();

            button.Text = extension.button_text;
            if (string.IsNullOrEmpty(button.Text))
            {
                FSLogger.ErrorC("button.Text is empty");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts from the default presets "CP_Plane230" and "CP_Info1100". The finally block
        /// applies whatever values are held on every path: an empty preset, a missing node,
        /// success, or an exception, which then propagates to the caller.
        /// </summary>
        private void SetButtonColor(VideoExtension extension)
        {
            FSLogger.DebugC();

            string buttonBackgroundColor = "CP_Plane230";
            string buttonTextColor = "CP_Info1100";
            try
            {
                if (string.IsNullOrEmpty(extension.colorPreset))
                {
                    FSLogger.ErrorC("extension.colorPreset is empty");
                    return;
                }

                // colorPreset holds JSON text, for example {"buttonBackground": "...",
                // "buttonLabel": "..."}. A node comparing equal to IntPtr.Zero means that key is
                // absent.
                var colorPreset = new JsonMap();
                colorPreset.Parse(extension.colorPreset);
                var bunonBackgroundNode = (JsonMapNode)colorPreset.GetNode(JSON_KEY_BUTTON_BACKGROUND_COLOR_PRESET);
                var bunonTextNode = (JsonMapNode)colorPreset.GetNode(JSON_KEY_BUTTON_TEXT_COLOR_PRESET);
                if (bunonBackgroundNode == IntPtr.Zero || bunonTextNode == IntPtr.Zero)
                {
                    FSLogger.ErrorC("button color preset are invalid");
                    return;
                }

                buttonBackgroundColor = colorPreset.GetValueStr(bunonBackgroundNode);
                buttonTextColor = colorPreset.GetValueStr(bunonTextNode);

                colorPreset.Dispose();
            }
            finally
            {
                // Caution: Do not set '0' as the alpha value for buttons. (The button may not issue the touch event.)
                button.ThemeColor["PlaneColorInternal"].ColorPreset = buttonBackgroundColor;
                button.ThemeTextColorPreset = buttonTextColor;
            }

            // Reached only when the preset parsed and both keys were found. The early returns skip
            // it.
            FSLogger.ErrorC("buttonBackgroundColor : %s1, buttonTextColor : %s2", buttonBackgroundColor, buttonTextColor);
        }

        /// <summary>
        /// A dummy tile has its bottom gradient image cleared, while other tiles get the top-banner
        /// gradient. Each comparison avoids reassigning an unchanged URL.
        /// </summary>
        internal override void UpdateResource()
        {
            base.UpdateResource();

            if (isDummy)
            {
                if (bottomGradient.ResourceUrl != null)
                {
                    bottomGradient.ResourceUrl = null;
                }
            }
            else
            {
                if (bottomGradient.ResourceUrl != VPGUIDef.TOPBANNER_BOTTOM_GRADIENT)
                {
                    bottomGradient.ResourceUrl = VPGUIDef.TOPBANNER_BOTTOM_GRADIENT;
                }
            }
        }

        /// <summary>
        /// Reports the collapsed strip size for the current orientation: 240x43 in landscape,
        /// 135x37 in portrait.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return currentPortraitMode ? totalSize_Portrait : totalSize;
        }

        /// <summary>
        /// Does nothing without a URI or a controller. The canvas becomes main content before Play
        /// is awaited. A true result shows the video, and any other result routes to
        /// StopMediaContent. It is async void, so DoMediaContent returns before playback begins.
        /// </summary>
        private async void StartMediaContent()
        {
            FSLogger.DebugC("StartMediaContent %s1 - %s2", ClassID, InstanceID);

            if (playerURI == null || this.mediaVideoController == null)
            {
                return;
            }

            mediaComponent.MainContentView = MMVideoCanvasView;
            if (await this.mediaVideoController.Play() == true)
            {
                mediaComponent.ShowMainContent();
            }
            else
            {
                this.StopMediaContent();
            }
        }

        /// <summary>
        /// The video is hidden immediately, but DestroyPlayer is queued on FSEventManager rather
        /// than run inline. It is safe to call when no player exists, because DestroyPlayer checks
        /// for null.
        /// </summary>
        private void StopMediaContent()
        {
            FSLogger.DebugC("StopMediaContent %s1 - %s2", ClassID, InstanceID);

            mediaComponent?.HideMainContent();

            FSEventManager.Send((FSEventManager.Object o) =>
            {
                DestroyPlayer();
            });
        }

        /// <summary>
        /// Posts {"VideoState":"Completed"} through FSEventManager at high priority rather than
        /// sending it from the controller's callback directly.
        /// </summary>
        private void OnPlaybackCompleted()
        {
            FSLogger.DebugC();

            FSEventManager.Send((FSEventManager.Object o) =>
            {
                JsonMapPair jmap = new JsonMapPair();
                jmap.Add("VideoState", "Completed");
                NotifyViewPluginEvent(jmap.ToJsonString());
                jmap.Dispose();
            }, null, FSEventManager.Priority.High);
        }

        /// <summary>
        /// Returns null when the UIJson is empty, has no "extension" object, or that object fails
        /// to deserialize. System.Text.Json matches property names case-sensitively by default, so
        /// the keys must be exactly videoUrl, button_text and colorPreset. Because colorPreset is a
        /// string property, an object value there makes deserialization throw, which yields null.
        /// </summary>
        private VideoExtension GetVideoExtension(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            string extensionStr;
            VideoExtension tileExtension;
            try
            {
                if (!string.IsNullOrEmpty(entity?.CurrentElement?.UIJson) && !string.IsNullOrEmpty(extensionStr = JsonMap.ParseGetObjectStr(entity?.CurrentElement?.UIJson, "extension")))
                {
                    tileExtension = global::System.Text.Json.JsonSerializer.Deserialize<VideoExtension>(extensionStr);
                }
                else
                {
                    tileExtension = null;
                }
            }
            catch
            {
                FSLogger.ErrorC("[%s1] Fail to Deserialize", entity?.ID);
                tileExtension = null;
            }

            return tileExtension;
        }

        /// <summary>
        /// Shape of the "extension" object. UpdateView reads the video URL from the parsed
        /// "extension.videoUrl" node, and this type supplies the button text and color preset.
        /// </summary>
        class VideoExtension
        {
            public string videoUrl { get; set; }
            public string button_text { get; set; }
            public string colorPreset { get; set; }
        }

        /// <summary>
        /// Returns the DOXYGEN description.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }


}
