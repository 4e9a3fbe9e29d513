/*
 * Builds the host view's "SKIN" area as a tree of table and absolute layouts and adds it to the
 * template. The tree holds a row with reset and apply icon buttons, a device area with a wallpaper
 * "monitor" image and a mobile image, and a guide text line. The monitor image is sized from the
 * device profile according to the current orientation. A frame image is layered on the monitor
 * image, and a name bubble appears while the pointer hovers over it. MakeApplyButtonEnable and
 * MakeApplyButtonDisable switch both buttons between active and dim icons together and keep the
 * applyButtonEnabled flag in step with them.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MultiControlApp.Common;
using TextResources = MultiControlAppResources.TextResources;
using MultiControlApp.ExternEvent;
namespace MultiControlApp.View
{
    internal sealed partial class HostView
    {
        /// <summary>
        /// Builds the area of the host view which contains the differently located device images.
        /// </summary>
        private void UpdateSkinArea()
        {

            // create SKIN area
            Layout skinAreaLayout = template.GetAreaLayout("SKIN");
            // The template may not define a "SKIN" area, so its alignment and background are only
            // set when the lookup returns a layout.
            if (null != skinAreaLayout)
            {
                skinAreaLayout.LayoutParam.Align = Aligns.Center;
                skinAreaLayout.BackgroundColor = Color.Transparent;
            }
            Logger.Info(template.GetAreaLayout("SKIN").UnitSize.Width + "-------------------------------------------------------------------");
            // Skin area
            SkinContainer = new Layout(LayoutTypes.TableLayout) { Name = "skincontainer", UnitSizeWidth = 105, UnitSizeHeight = 61 };
            SkinContainer.LayoutParam.Align = Aligns.CenterV;
            // Update for secondary area
            OrientationState isOrientation = EventNotifier.Instance.Proxy.GetOrientationState();
            // Every orientation other than Landscape replaces the vertical-only centring with full
            // centring.
            if (isOrientation != OrientationState.Landscape)
            {
                this.SkinContainer.LayoutParam.Align = Aligns.Center;
            }

            //Update for skin
            ImageContainer = new Layout(LayoutTypes.TableLayout) { Name = "table", UnitSizeWidth = 97, UnitSizeHeight = 61, ThemeBackgroundColorChip = "CC_BG220", CornerRadius = 16f, ClippingMode = ClippingModeType.ClipChildren };
            // ImageContainer stacks the device-plus-button block (52 units) and the text container
            // (8 units) with this 1-unit gap, which adds up to its height of 61.
            ImageContainer.LayoutParam.ItemGap = 1;
            ImageContainer.LayoutParam.Align = Aligns.Center;

            //Main container
            devicePlusButtonContainer = new Layout(LayoutTypes.TableLayout) { Name = "devicePlusButtonContainer", UnitSizeWidth = 97, UnitSizeHeight = 52 };
            // The button row (10 units) and the device area (42 units) sit with no gap, filling
            // this container's 52-unit height exactly.
            devicePlusButtonContainer.LayoutParam.ItemGap = 0;

            //Main container
            deviceContainerParent = new Layout(LayoutTypes.TableLayout) { Name = "deviceContainerParent", UnitSizeWidth = 97, UnitSizeHeight = 42 };
            deviceContainerParent.LayoutParam.Align = Aligns.BottomLeft;

            //buttonContainerParent contains too button
            buttonContainerParent = new Layout(LayoutTypes.AbsoluteLayout) { Name = "buttonContainerParent", UnitSizeWidth = 97, UnitSizeHeight = 10 };
            // The button row is pinned to the top right and the device area to the bottom left, so
            // the buttons sit above the devices.
            buttonContainerParent.LayoutParam.Align = Aligns.TopRight;

            //adding reset button
            resetButtonLayout = new Layout { UnitSizeHeight = 9, UnitSizeWidth = 9 };
            resetButtonLayout.LayoutParam.Padding.Top = 1;
            resetButtonLayout.LayoutParam.Padding.Right = 1;
            // Both buttons start with their dim icons. They are not focusable, so they are reached
            // only by pointer.
            resetButton = new ButtonBasicIcon("C_ButtonBasicIcon_01") { UnitSize = new UnitSize(8, 8), IconResourceURL = resetDimButtonUrl, Focusable = false };
            // Reset_Execute and Apply_Execute are defined elsewhere in the class. Only the icon
            // swap below reflects enabled state; the Execute handlers stay subscribed either way.
            resetButton.Execute += Reset_Execute;

            tooltipResetButton = new Tooltip("C_TooltipSingleLine_01", TextResources.Resources.COM_SID_RESET);
            // The reset tooltip's arrow points left and the apply tooltip's arrow points right,
            // mirroring their side-by-side positions.
            resetButton.AttachTooltip(tooltipResetButton, Tooltip.ArrowImagePosition.Left);
            resetButtonLayout.Add(resetButton);

            //adding apply button
            applyButtonLayout = new Layout { UnitSizeHeight = 9, UnitSizeWidth = 9 };
            applyButtonLayout.LayoutParam.Padding.Top = 1;
            applyButtonLayout.LayoutParam.Padding.Right = 1;
            applyButton = new ButtonBasicIcon("C_ButtonBasicIcon_01") { UnitSize = new UnitSize(8, 8), IconResourceURL = applyDimButtonUrl, Focusable = false };
            applyButton.Execute += Apply_Execute;
            tooltipApplyButton = new Tooltip("C_TooltipSingleLine_01", TextResources.Resources.COM_IDWS_MOIP_APPLY);
            applyButton.AttachTooltip(tooltipApplyButton, Tooltip.ArrowImagePosition.Right);
            applyButtonLayout.Add(applyButton);

            //Add conatiners to buttonContainerParent
            buttonContainerParent.Add(resetButtonLayout);
            buttonContainerParent.Add(applyButtonLayout);
            buttonContainerParent.UpdateLayout();
            //Add Container to deviceContainerParent
            devicePlusButtonContainer.Add(buttonContainerParent);
            devicePlusButtonContainer.Add(deviceContainerParent);
            devicePlusButtonContainer.UpdateLayout();
            //Table layout for device general
            DeviceContainer = new Layout(LayoutTypes.AbsoluteLayout) { Name = "table", UnitSizeWidth = 97, UnitSizeHeight = 35 };
            DeviceContainer.LayoutParam.ItemGap = 0;
            DeviceContainer.LayoutParam.Align = Aligns.Center;
            // A top padding of 7 plus the 35-unit height gives 42, the height of
            // deviceContainerParent.
            DeviceContainer.LayoutParam.Padding.Left = 10;
            DeviceContainer.LayoutParam.Padding.Top = 7;

            deviceContainerParent.Add(DeviceContainer);

            //Default Image
            imageBoxMonitor = new ImageBox() { SizeWidth = (float)(DeviceProfile.Instance.ScreenWidth / landscape_scaling_factor + 1), SizeHeight = (float)(DeviceProfile.Instance.ScreenHeight / 6 + 1), ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/SM_Wallpaper.jpg", BackgroundColor = Color.Transparent, Name = "defaulticon", CornerRadius = new Vector4(10, 10, 5, 5), LeaveRequired = true };
            //Defaultimage Emboss
            var temp = new ImageBox() { Name = "frame", SizeWidth = imageBoxMonitor.SizeWidth, SizeHeight = imageBoxMonitor.SizeHeight + 2, BackgroundColor = Color.Transparent, LeaveRequired = true };
            //Dynamic Sized Main Container and Emboss
            OrientationState orientation = EventNotifier.Instance.Proxy.GetOrientationState();
            // The default sizes set at construction are overwritten in both branches. In
            // landscape, width = GetLandScapeWidth() / landscape_scaling_factor + 1; for example,
            // a width of 1920 with a factor of 10 gives 193. In portrait, the landscape height and
            // width are swapped and divided by portrait_scaling_factor instead, so the image
            // stands upright.
            if (orientation == OrientationState.Landscape)
            {
                imageBoxMonitor.SizeWidth = (float)(DeviceProfile.Instance.GetLandScapeWidth() / landscape_scaling_factor + 1);
                imageBoxMonitor.SizeHeight = (float)(DeviceProfile.Instance.GetLandScapeHeight() / landscape_scaling_factor + 1);
                temp.SizeWidth = imageBoxMonitor.SizeWidth;
                // The frame keeps the monitor width but is scaled taller by the orientation's
                // shell ratio.
                temp.SizeHeight = imageBoxMonitor.SizeHeight * shellRatioLandscape;
            }
            else
            {
                imageBoxMonitor.SizeWidth = (float)(DeviceProfile.Instance.GetLandScapeHeight() / portrait_scaling_factor + 1);
                imageBoxMonitor.SizeHeight = (float)(DeviceProfile.Instance.GetLandScapeWidth() / portrait_scaling_factor + 1);
                temp.SizeWidth = imageBoxMonitor.SizeWidth;
                temp.SizeHeight = imageBoxMonitor.SizeHeight * shellRatioPortrait;
            }
            // The frame artwork must match the orientation chosen above, or the shell would not
            // fit the image's aspect.
            if (orientation == OrientationState.Landscape)
            {
                temp.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Monitor.png";
            }
            else
            {
                temp.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Monitor_Portrait.png";
            }
            //Adding emboss to Default main container

            imageBoxMonitor.Add(temp);
            // The frame is a child of the monitor image, and RaiseAbove is called with the monitor
            // image so the frame is ordered over the wallpaper.
            temp.RaiseAbove(imageBoxMonitor);
            //Text Container for picture
            textDynamicArea = new TextBox("C_TextBoxSingleLine_01") { Name = "GuideText1", PointSize = 20, Text = TextResources.Resources.COM_SID_MC_CDNOV_DRAG_DEVICES_TO_REARRANGE_THEM, VerticalAlign = VerticalAlignment.Center, HorizontalAlign = HorizontalAlignment.Center, UnitSizeHeight = 4, UnitSizeWidth = 89, UnitMargin = new Extents(0), Focusable = false, OverflowOption = 3 };
            // The guide text is built hidden; it only occupies its slot until shown.
            textDynamicArea.Hide();
            //Text Container for Container
            textContainer = new Layout(LayoutTypes.AbsoluteLayout) { Name = "table", UnitSizeWidth = 97, UnitSizeHeight = 8 };
            textContainer.LayoutParam.Align = Aligns.Center;
            // The text container's width follows its text box instead of the 97-unit width it was
            // created with.
            textContainer.WidthResizePolicy = ResizePolicyType.FitToChildren;
            textContainer.Add(textDynamicArea);
            textContainer.UpdateLayout();

            ImageContainer.UpdateLayout();

            //TooltipDefaultMonitorImage
            tooltipDefaultMonitorImage = new TextBox("C_TextBoxSingleLine_01") { Name = "bubbletextBox", PointSize = Constant.T20, Text = Tizen.TV.System.Vconf.GetString(VCONF_KET_DEVICE_NAME), VerticalAlign = VerticalAlignment.Center, HorizontalAlign = HorizontalAlignment.Center, UnitSizeHeight = 6, UnitSizeWidth = 30, BackgroundColor = new Tizen.NUI.Color(0.2784314f, 0.2784314f, 0.2784314f, 1f), MinimumUnitSize = new UnitSize(5, 6), MaximumUnitSize = new UnitSize(32, 6), CornerRadius = 30, UnitPosition = new UnitPosition(0, -1), ParentOrigin = ParentOrigin.TopCenter, DrawMode = DrawModeType.Overlay2D, PositionUsesPivotPoint = true, PivotPoint = Tizen.NUI.Position.PivotPointBottomCenter, UnitPadding = new Tizen.NUI.Extents(2, 2, 0, 0), OverflowOption = 5 };
            // The bubble text is read once from vconf here, so a later change to the device name
            // is not reflected until the area is rebuilt. It stays hidden until hover.
            tooltipDefaultMonitorImage.Hide();

            // The bubble is attached above the image's top centre (bottom-centre pivot, y = -1)
            // and drawn as an overlay.
            imageBoxMonitor.Attach(tooltipDefaultMonitorImage);
            imageBoxMonitor.UpdateLayout();

            // This changes the behaviour of the window's whole default layer, not only the skin
            // area.
            Window.Instance.GetDefaultLayer().Behavior = Layer.LayerBehavior.Layer3D;
            imageBoxMonitor.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            imageBoxMonitor.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            imageBoxMonitor.HoverEvent += ImageBoxMonitor_HoverEvent;
            DeviceContainer.Add(imageBoxMonitor);
            // The monitor image is added hidden; only the bubble handling in this file shows
            // anything on it.
            imageBoxMonitor.Hide();

            //Mobile device
            imageBoxMobile = new ImageBox() { UnitSize = new UnitSize(7, 15), ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/mobile.png", BackgroundColor = Color.White };
            imageBoxMobile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            imageBoxMobile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            DeviceContainer.Add(imageBoxMobile);
            // The mobile image is also added to the absolute DeviceContainer hidden.
            imageBoxMobile.Hide();

            // Final nesting: SkinContainer > ImageContainer > (devicePlusButtonContainer > (button
            // row, deviceContainerParent > DeviceContainer), textContainer).
            ImageContainer.Add(devicePlusButtonContainer);
            ImageContainer.Add(textContainer);
            SkinContainer.Add(ImageContainer);
            SkinContainer.UpdateLayout();

            // The area is handed to the template only after the whole tree is laid out.
            template.AddItem("SKIN", SkinContainer);
            template.UpdateLayout();
            Logger.Info("Update Skin area -> render complete");
        }

        /// <summary>
        /// Enables reset and apply together: both get their active icons and the flag is set last.
        /// </summary>
        private void MakeApplyButtonEnable()
        {
            resetButton.IconResourceURL = resetButtonUrl;
            applyButton.IconResourceURL = applyButtonUrl;
            resetButton.UpdateLayout();
            applyButton.UpdateLayout();
            applyButtonEnabled = true;
        }
        /// <summary>
        /// Disables both buttons: the flag is cleared first, then both revert to dim icons.
        /// </summary>
        private void MakeApplyButtonDisable()
        {
            applyButtonEnabled = false;
            resetButton.IconResourceURL = resetDimButtonUrl;
            applyButton.IconResourceURL = applyDimButtonUrl;
            resetButton.UpdateLayout();
            applyButton.UpdateLayout();
        }
        /// <summary>
        /// Speaks the icon button's name through TTS when it gains focus.
        /// </summary>
        private void IconButton_FocusGained(object sender, EventArgs e)
        {
            Tts.Play(iconButton.Name);
        }
        /// <summary>
        /// Hover handler for the monitor image that controls the device-name bubble.
        /// </summary>
        private bool ImageBoxMonitor_HoverEvent(object source, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            // The bubble is shown on every hover event, then hidden for the states below. It
            // therefore remains visible only for states not listed, such as Motion.
            tooltipDefaultMonitorImage.Show();
            switch (e.Hover.GetState(0))
            {
                case Tizen.NUI.PointStateType.Finished:
                    Logger.Info("PointStateType.UpPointStateType.UpPointStateType.UpPointStateType.Up");
                    tooltipDefaultMonitorImage.Hide();
                    break;
                case Tizen.NUI.PointStateType.Interrupted:
                    Logger.Info("InterruptedInterruptedInterruptedInterruptedInterruptedInterrupted");
                    tooltipDefaultMonitorImage.Hide();
                    break;
                case Tizen.NUI.PointStateType.Leave:
                    Logger.Info("LeaveLeaveLeaveLeaveLeaveLeaveLeaveLeaveLeaveLeaveLeaveLeave");
                    tooltipDefaultMonitorImage.Hide();
                    break;
                // A newly started hover also hides the bubble and refreshes its layout, so it
                // reappears on the next motion event.
                case Tizen.NUI.PointStateType.Started:
                    Logger.Info("StartedStartedStartedStartedStartedStartedStartedStarted");
                    tooltipDefaultMonitorImage.Hide();
                    tooltipDefaultMonitorImage.UpdateLayout();
                    break;
            }
        // Returning true marks the hover event as consumed.
        return true;
          
    }

    }
}
