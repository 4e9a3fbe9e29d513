/*
 * Turns a device layout list into draggable icons on the host view and keeps the icons and the
 * layout in step as the user moves them. UpdateTopology records each device's edges in lookup
 * tables keyed by device ID, builds one ImageBox per device and hands a copy of the list to
 * updateIconsWithDeviceList. That method asks updateScalingFactor for a factor that fits every
 * device into Layout_Border, then sizes and places the icons. PanGestureDetector_Detected keeps a
 * dragged icon from leaving the border, using getBorderDirBitmask and getValidMove. When a drag
 * ends it turns the screen movement back into layout units, rearranges _changedDeviceLayoutList
 * through LayoutManager and redraws the icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.ExternEvent;
using MultiControlApp.MCF;
using MultiControlApp.MultiControl;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Color = Tizen.NUI.Color;
using Component = Tizen.NUI.BaseComponents.View;
using Window = Tizen.NUI.Window;
namespace MultiControlApp.View
{
    internal sealed partial class HostView
    {
        /// <summary>
        /// Rebuilds the per-device edge tables and icons from the list and picks the host on the
        /// first call. Any exception is logged and swallowed, so the tables and icons can be left
        /// half rebuilt.
        /// </summary>
        public void UpdateTopology(DeviceInformationList _deviceInformationList)
        {
            List<DeviceInformation> deviceInformationlist = _deviceInformationList.DEVICE_LIST;
            try
            {
                // The tables are filled with Add, so they must be empty first, or a second call
                // would throw on an ID that is already present.
                deviceidtoleft.Clear();
                deviceidtoright.Clear();
                deviceidtotop.Clear();
                deviceidtobottom.Clear();
                deviceidtowidth.Clear();
                deviceidtoheight.Clear();

                MakeApplyButtonDisable();
                // The host is chosen only once, while hostId is still empty. It is the first
                // device whose LEFT and TOP are both 0. host_index keeps its position in this
                // list, and the drag handler later uses that position to find the host.
                if (hostId.Length == 0)
                {
                    for(int i = 0; i < deviceInformationlist.Count; i++)
                    {
                        if (deviceInformationlist[i].LEFT == 0 && deviceInformationlist[i].TOP == 0)
                        {
                            hostId = deviceInformationlist[i].DEVICE_ID.ToString();
                            host_index = i;
                            break;
                        }
                    }
                    Logger.Info($"host_index is {host_index}");
                }
                // Add throws if two devices share a DEVICE_ID, and the catch below then ends the
                // whole update.
                deviceInformationlist.ForEach(deviceInformation => {
                    Logger.Info(deviceInformation.ToString());
                    deviceidtoleft.Add(deviceInformation.DEVICE_ID, deviceInformation.LEFT);
                    deviceidtoright.Add(deviceInformation.DEVICE_ID, deviceInformation.RIGHT);
                    deviceidtotop.Add(deviceInformation.DEVICE_ID, deviceInformation.TOP);
                    deviceidtobottom.Add(deviceInformation.DEVICE_ID, deviceInformation.BOTTOM);
                });
                Logger.Info($"---- Start update icon ----- count : {deviceidtoleft.Count}");
                // The loop is bounded by the table count, which equals the list count when IDs are
                // unique, and it indexes the list directly. Entry key_index of the list therefore
                // goes with pan detector key_index.
                for (int key_index=0;key_index<deviceidtoleft.Count;key_index++)
                {
                    DeviceType deviceType = deviceInformationlist[key_index].DEVICE_TYPE;
                    string rotation = deviceInformationlist[key_index].ROTATION;
                    string deviceID = deviceInformationlist[key_index].DEVICE_ID;

                    // The sizes are kept in raw layout units. The drag handler later divides them
                    // by scaling_factor to find an icon's on-screen centre.
                    float sizeWidth = (int)deviceidtoright[deviceID] - (int)deviceidtoleft[deviceID];
                    float sizeHeight = (int)deviceidtobottom[deviceID] - ( int)deviceidtotop[deviceID];
                    deviceidtowidth.Add(deviceID, sizeWidth);
                    deviceidtoheight.Add(deviceID, sizeHeight);
                    ImageBox image_box = new ImageBox
                    {
                        BackgroundColor = Color.Transparent,
                        CellHorizontalAlignment = HorizontalAlignmentType.Center,
                        CellVerticalAlignment = VerticalAlignmentType.Center,
                        CornerRadius=5.0f,
                        LeaveRequired = true
                    };
                    string name = string.Empty;
                    // The name comes from the entry keyed by this device's own ID. The outer loop
                    // over the keys only repeats that lookup, and the name stays empty when the
                    // device has no tag.
                    foreach(string de in discoveredDeviceTags.Keys)
                    {
                        if (discoveredDeviceTags.ContainsKey(deviceID)){
                            ItemData item = (ItemData)discoveredDeviceTags[deviceID];
                            name = item.DeviceName;
                        }
                    }

                    // The host's label is read from the system setting rather than from the
                    // discovered tags.
                    if (deviceID == hostId)
                    {
                        name = Vconf.GetString(VCONF_KET_DEVICE_NAME);
                    }
                    image_box.Attach(GiveMeToolTip(name));
                    image_box.HoverEvent += ConnectedDeviceIcon_HoverEvent;
                    Logger.Info("####");
                    UpdateConnectedDeviceIcon_DEMO(deviceType, sizeWidth, sizeHeight, deviceID, ref image_box, rotation);
                    connectedDeviceIcons.Add(deviceID, image_box);
                    // Pan detectors are reused by position. Each one drops its old icon and takes
                    // the new icon, so pan_gesture_list needs at least as many entries as there
                    // are devices.
                    pan_gesture_list[key_index].DetachAll();
                    pan_gesture_list[key_index].Attach(image_box);
                }
                Logger.Info($"---- End update icon ----- ");
                // The JSON round trip gives a separate copy in raw layout units. It must be taken
                // before updateIconsWithDeviceList, which divides the coordinates of the list it
                // is given in place.
                _changedDeviceLayoutList = new DeviceInformationList(_deviceInformationList.ToJson());
                DeviceInformationList device_layout_list = new DeviceInformationList(deviceInformationlist, null, null);
                updateIconsWithDeviceList(device_layout_list);
                updatePrevDeviceIconsAndList();
            }
            catch (Exception ex)
            {
                Logger.Error("Error in UpdateTopology ex = " + ex.Message + "stack " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the icon's first child while the hover is in other states and hides it on
        /// Finished, Interrupted, Leave and Started. Returning true marks the hover as handled.
        /// </summary>
        private bool ConnectedDeviceIcon_HoverEvent(object source, Component.HoverEventArgs e)
        {
            ImageBox image_box = (ImageBox)source;
            // The cast throws if child 0 of the icon is not a Layout.
            Layout ButtonContainer = (Layout)image_box.GetChildAt(0);
            ButtonContainer.Show();
            PointStateType pointStateType = e.Hover.GetState(0);
            if (pointStateType == PointStateType.Finished)
            {
                ButtonContainer.Hide();
            }
            else if (pointStateType == PointStateType.Interrupted)
            {
                ButtonContainer.Hide();
            }
            else if (pointStateType == PointStateType.Leave)
            {
                ButtonContainer.Hide();
            }
            else if (pointStateType == PointStateType.Started)
            {
                ButtonContainer.Hide();
                ButtonContainer.UpdateLayout();
            }
            return true;
        }
        /// <summary>
        /// Sets scaling_factor so that the bounding box of every device fits inside Layout_Border
        /// less its frame margin. The caller passes a copy, because the first step divides that
        /// list's coordinates by default_scaling_factor in place, with integer truncation.
        /// </summary>
        private void updateScalingFactor(DeviceInformationList deviceLayoutList)
        {
            deviceLayoutList.DEVICE_LIST.ForEach(deviceInformation =>  {
                deviceInformation.BOTTOM = (int)(deviceInformation.BOTTOM / default_scaling_factor); deviceInformation.TOP = (int)(deviceInformation.TOP / default_scaling_factor); deviceInformation.LEFT = (int)(deviceInformation.LEFT / default_scaling_factor); deviceInformation.RIGHT = (int)(deviceInformation.RIGHT / default_scaling_factor); });
            
            // The box starts from the first device, so the -1 seeds are replaced at once. With an
            // empty list they stay -1, the extent is 0, the division below gives infinity and the
            // clamp to 1 takes over.
            float minX = -1.0f, minY = -1.0f, maxX = -1.0f, maxY = -1.0f;
            for (int i = 0; i < deviceLayoutList.DEVICE_LIST.Count; i++)
            {
                var device_info = deviceLayoutList.DEVICE_LIST[i];
                if (i==0)
                {
                    minX = device_info.LEFT;
                    minY = device_info.TOP;
                    maxX = device_info.RIGHT;
                    maxY = device_info.BOTTOM;
                }else
                {
                    minX = Math.Min(minX, device_info.LEFT);
                    minY = Math.Min(minY, device_info.TOP);
                    maxX = Math.Max(maxX, device_info.RIGHT);
                    maxY = Math.Max(maxY, device_info.BOTTOM);
                }
            }
            float newContentWidth = 1.0f;
            float newContentHeight = 1.0f;

            float originalWidth = Layout_Border.RIGHT - Layout_Border.LEFT;
            float originalHeight = Layout_Border.BOTTOM - Layout_Border.TOP;

            // layout_frame_ratio is the share of the border kept free. For example, a width of 800
            // with a ratio of 0.1 leaves 720.
            var originalFrameWidth = originalWidth - (layout_frame_ratio * originalWidth);
            var originalFrameHeight = originalHeight - (layout_frame_ratio * originalHeight);

            // These give how far each axis must shrink to fit. An extent of 384 against 720 gives
            // 1.875, and an extent of 1440 gives 0.5.
            newContentWidth = originalFrameWidth/(maxX - minX);
            newContentHeight = originalFrameHeight/(maxY - minY);
            // Clamped to 1 so a small layout is never enlarged. The tighter axis wins.
            float minScaleFactor = Math.Min(Math.Min(newContentWidth, newContentHeight), 1.0f);

            // With default_scaling_factor 10, a fitting layout (min 1) gives 12, and a min of 0.5
            // gives 24. A larger factor means smaller icons, because coordinates are divided by
            // it.
            scaling_factor = default_scaling_factor*1.2f/minScaleFactor;
        }
        private void updateIconsWithDeviceList(DeviceInformationList deviceLayoutList)
        {
            // The scaling factor is worked out on a JSON copy, so the default-factor division
            // inside updateScalingFactor never touches deviceLayoutList.
            var previousDeviceLayoutListShifted = new DeviceInformationList(deviceLayoutList.ToJson());
            updateScalingFactor(previousDeviceLayoutListShifted);
            // This converts the given list in place from layout units to screen units using the
            // new factor. Callers must not rely on its raw values afterwards.
            deviceLayoutList.DEVICE_LIST.ForEach(deviceInformation => { 
                deviceInformation.BOTTOM = (int)(deviceInformation.BOTTOM / scaling_factor); 
                deviceInformation.TOP = (int)(deviceInformation.TOP / scaling_factor); 
                deviceInformation.LEFT = (int)(deviceInformation.LEFT / scaling_factor); 
                deviceInformation.RIGHT = (int)(deviceInformation.RIGHT / scaling_factor); });
            // A single icon is taken to be the host, so connectedDeviceIcons[hostId] must exist.
            // It is sized from the screen dimensions instead of from its layout edges.
            if (this.connectedDeviceIcons.Count == 1)
            {
                // These starting values are always replaced by one of the two orientation branches
                // below.
                int width = (int)DeviceProfile.Instance.ScreenWidth / landscape_scaling_factor + 1 ;
                int height = (int)DeviceProfile.Instance.ScreenHeight / landscape_scaling_factor + 1 ;

                if(EventNotifier.Instance.Proxy.GetOrientationState() == OrientationState.Landscape)
                {
                    width = (int)DeviceProfile.Instance.GetLandScapeWidth() / landscape_scaling_factor + 1;
                    height = (int)DeviceProfile.Instance.GetLandScapeHeight() / landscape_scaling_factor + 1;
                }else
                {
                    // In portrait the landscape height and width are swapped and the portrait
                    // factor is used, which keeps the icon's aspect matched to the device's
                    // current orientation.
                    height = (int)DeviceProfile.Instance.GetLandScapeWidth() / portrait_scaling_factor + 1;
                    width = (int)DeviceProfile.Instance.GetLandScapeHeight() / portrait_scaling_factor + 1;
                }
                ((ImageBox)connectedDeviceIcons[hostId]).SizeWidth = width;
                ((ImageBox)connectedDeviceIcons[hostId]).SizeHeight = height;

                // The child named frame is the device shell image. When present it is sized with
                // the icon, and its height is then scaled by the shell ratio for the orientation.
                ImageBox shell_image_box = ((ImageBox)connectedDeviceIcons[hostId]).FindChildByName("frame") as ImageBox;
                if (shell_image_box != null)
                {
                    shell_image_box.SizeWidth = width;
                    shell_image_box.SizeHeight = height;
                    if (EventNotifier.Instance.Proxy.GetOrientationState() == OrientationState.Landscape)
                    {
                        shell_image_box.SizeHeight = height * shellRatioLandscape;
                    }
                    else
                    {
                        shell_image_box.SizeHeight = height * shellRatioPortrait;
                    }
                }

            }
            else
            {
                for (int i = 0; i < deviceLayoutList.DEVICE_LIST.Count; i++)
                {
                    var deviceInformation = deviceLayoutList.DEVICE_LIST[i];
                    string deviceID = deviceInformation.DEVICE_ID;

                    // The size comes from the raw edge tables recorded in UpdateTopology, not from
                    // the list just scaled. Dividing by scaling_factor and truncating gives
                    // pixels, for example 1920 / 12 = 160.
                    float w = (int)deviceidtoright[deviceID] - (int)deviceidtoleft[deviceID];
                    float h = (int)deviceidtobottom[deviceID] - (int)deviceidtotop[deviceID];
                    int width = (int)(w / scaling_factor);
                    int height = (int)(h / scaling_factor);
                    
                    ((ImageBox)connectedDeviceIcons[deviceID]).SizeWidth = width;
                    ((ImageBox)connectedDeviceIcons[deviceID]).SizeHeight = height;

                    ((ImageBox)connectedDeviceIcons[deviceID]).UnitPadding = new Extents(0, 1, 0, 1);
                    ImageBox shell_image_box = ((ImageBox)connectedDeviceIcons[deviceID]).FindChildByName("frame") as ImageBox;
                    if (shell_image_box != null)
                    {
                        shell_image_box.SizeWidth = width;
                        shell_image_box.SizeHeight = height;
                        // The one-pixel padding sits on the right in left-to-right layouts and is
                        // mirrored to the left when RTL is set.
                        if(!RTL) shell_image_box.UnitPadding = new Extents(0, 1, 0, 1);
                        else shell_image_box.UnitPadding = new Extents(1, 0, 0, 1);
                        if (deviceInformation.DEVICE_TYPE == DeviceType.DEVICE_TYPE_PHONE)
                        {
                            // A non-host phone whose rotation is "1" or "2" has its shell turned
                            // 180 degrees about Z, and the padding is moved to the opposite corner
                            // to match.
                            if ((deviceInformation.ROTATION == "1" || deviceInformation.ROTATION == "2") && deviceInformation.DEVICE_ID != hostId)
                            {
                                shell_image_box.Orientation = new Rotation(new Radian(new Degree(180)), new Vector3(0.0f, 0.0f, 1.0f));
                                if (!RTL) shell_image_box.UnitPadding = new Extents(1, 0, 1, 0);
                                else shell_image_box.UnitPadding = new Extents(0, 1, 1, 0);
                            }
                        }
                        else if (deviceInformation.DEVICE_TYPE == DeviceType.DEVICE_TYPE_TABLET)
                        {
                            // Tablets are flipped for rotation "1" or "0" instead, again never for
                            // the host.
                            if ((deviceInformation.ROTATION == "1" || deviceInformation.ROTATION == "0") && deviceInformation.DEVICE_ID != hostId)
                            {
                                shell_image_box.Orientation = new Rotation(new Radian(new Degree(180)), new Vector3(0.0f, 0.0f, 1.0f));
                                if (!RTL) shell_image_box.UnitPadding = new Extents(1, 0, 1, 0);
                                else shell_image_box.UnitPadding = new Extents(0, 1, 1, 0);
                            }
                        }
                        else if (deviceInformation.DEVICE_TYPE == DeviceType.DEVICE_TYPE_PROJECTOR)
                        {
                            // A projector shell is shifted up and left and widened in proportion
                            // to the icon size, using factors from the host view resources.
                            shell_image_box.PositionX -= (MCResourceManager.Instance.hostViewResource.ProjectorShellShiftX * width);
                            shell_image_box.PositionY -= (MCResourceManager.Instance.hostViewResource.ProjectorShellShiftY * height);
                            shell_image_box.SizeWidth += (MCResourceManager.Instance.hostViewResource.ProjectorWidthScale * width);
                        }
                    }

                    if (shell_image_box != null)
                    {
                        if (deviceInformation.DEVICE_TYPE == DeviceType.DEVICE_TYPE_MONITOR)
                        {

                            // For monitors the shell ratio follows the scaled shape: wider than
                            // tall uses the landscape ratio, otherwise the portrait ratio.
                            if (deviceInformation.RIGHT - deviceInformation.LEFT > deviceInformation.BOTTOM - deviceInformation.TOP)
                            {
                                shell_image_box.SizeHeight = height * shellRatioLandscape;
                            }
                            else
                            {
                                shell_image_box.SizeHeight = height * shellRatioPortrait;
                            }
                        }

                    }

                }
            }
            // Every icon is placed at its scaled LEFT and TOP plus the offset from getCentreOffset
            // for the whole list. The list is not changed inside this loop, so each pass gets the
            // same offset.
            for (int i = 0; i < deviceLayoutList.DEVICE_LIST.Count; i++)
            {
                var deviceInformation = deviceLayoutList.DEVICE_LIST[i];
                string deviceID = deviceInformation.DEVICE_ID;
                Position offset = getCentreOffset(deviceLayoutList);
                float x_offset = offset.X;float y_offset = offset.Y;
                float x = deviceInformation.LEFT + x_offset;
                float y = deviceInformation.TOP + y_offset;
                ((ImageBox)connectedDeviceIcons[deviceID]).Position = new Position(x, y);
            }
        }
        /// <summary>
        /// Builds a bitmask of the borders a point lies on or beyond: 1 for left, 2 for top, 4 for
        /// right and 8 for bottom. For example, a point left of LEFT and below BOTTOM gives 1 + 8 =
        /// 9.
        /// </summary>
        private int getBorderDirBitmask(Position moved_device_center)
        {
            int bitmask = 0;
            if (moved_device_center.X <= this.Layout_Border.LEFT)
            {
                bitmask += 1; // left
            }
            if (moved_device_center.Y <= this.Layout_Border.TOP)
            {
                bitmask += 2; // top
            }
            if (moved_device_center.X >= this.Layout_Border.RIGHT)
            {
                bitmask += 4; // right
            }
            if (moved_device_center.Y >= this.Layout_Border.BOTTOM)
            {
                bitmask += 8; // bottom
            }
            return bitmask;
        }
        /// <summary>
        /// Zeroes each part of a move that would push further past a border the bitmask marks, and
        /// keeps moves back inward. With bitmask 9, a move of (-5, 3) becomes (0, 0), while (5, -3)
        /// passes through unchanged.
        /// </summary>
        private Position getValidMove(int dir_bitmask, Position move)
        {
            bool move_x_to_minus = (dir_bitmask & 1) > 0 && move.X < 0.0f; // left
            bool move_x_to_plus = (dir_bitmask & 4) > 0 && move.X > 0.0f; // right
            if (move_x_to_minus | move_x_to_plus)
            {
                move.X = 0.0f;
            }
            bool move_y_to_minus = (dir_bitmask & 2) > 0 && move.Y < 0.0f; // top
            bool move_y_to_plus = (dir_bitmask & 8) > 0 && move.Y > 0.0f; // bottom
            if (move_y_to_minus | move_y_to_plus)
            {
                move.Y = 0.0f;
            }
            return move;
        }
        /// <summary>
        /// Handles dragging a device icon. Started and Continuing apply displacement that is
        /// limited at the border. Finished commits the move to the layout, or snaps back when only
        /// one icon exists.
        /// </summary>
        private void PanGestureDetector_Detected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            ImageBox pan_actor = e.View as ImageBox;
            if (pan_actor != null)
            {
                // Any running flick animation is stopped so it does not fight the drag.
                flickAnimation.Stop();
                flickAnimation.Clear();
                int dir_bitmask;
                string deviceID = "";
                // The dragged icon is found by comparing references across connectedDeviceIcons,
                // which gives the ID used in the size and layout lookups.
                if (this.connectedDeviceIcons.Count > 1)
                {
                    foreach (DictionaryEntry de in this.connectedDeviceIcons)
                    {
                        if ((ImageBox)de.Value == pan_actor)
                        {
                            deviceID = de.Key.ToString();
                        }
                    }

                    // The border test uses the icon's centre. Its displayed size is the raw size
                    // divided by scaling_factor, so half of it is the raw size over scaling_factor
                    // times 2.
                    dir_bitmask = getBorderDirBitmask(new Position(pan_actor.PositionX + (float)deviceidtowidth[deviceID]/ (scaling_factor*2), pan_actor.PositionY + (float)deviceidtoheight[deviceID] / (scaling_factor * 2), 0));
                }
                else
                {
                    dir_bitmask = getBorderDirBitmask(new Position(pan_actor.PositionX + (float)pan_actor.UnitSizeWidth * 4, pan_actor.PositionY + (float)pan_actor.UnitSizeHeight * 4, 0));
                }
                var state = e.PanGesture.State;
                if (state == Gesture.StateType.Started)
                {
                    // The icon and the button container are raised so the dragged icon draws above
                    // its neighbours. The start position is kept to measure the total move, or to
                    // snap back.
                    pan_actor.Raise();
                    buttonContainerParent.RaiseToTop();
                    movedIconPosition = new Position(pan_actor.PositionX,
                                                     pan_actor.PositionY, 0.0f);
                    Vector2 screenDisplacement = e.PanGesture.ScreenDisplacement;
                    Position displacement = new Position(screenDisplacement.X, screenDisplacement.Y, 0.0f);

                    Position validatedDisplacement = getValidMove(dir_bitmask, displacement);
                    pan_actor.Position += validatedDisplacement;
                    // LayoutChanged is set only when connected devices exist.
                    if(McfAgent.Instance.connectedDevices.Count!=0)
                    {
                        LayoutChanged = true;
                    }
                }
                else if (state == Gesture.StateType.Continuing)
                {
                    Vector2 screenDisplacement = e.PanGesture.ScreenDisplacement;
                    Position displacement = new Position(screenDisplacement.X, screenDisplacement.Y, 0.0f);
                    Position to_add = getValidMove(dir_bitmask, displacement);
                    pan_actor.Position += to_add;
                }
                else if (state == Gesture.StateType.Finished)
                {
                    Vector2 screenDisplacement = e.PanGesture.ScreenDisplacement;
                    // The final step is added without the border check.
                    pan_actor.Position += new Position(screenDisplacement.X, screenDisplacement.Y, 0.0f);

                    if (this.connectedDeviceIcons.Count > 1)
                    {
                        int i = -1;
                        for(int d=0;d<_changedDeviceLayoutList.DEVICE_LIST.Count;d++)
                        {
                            var deviceInformation=_changedDeviceLayoutList.DEVICE_LIST[d];
                            string deviceId = deviceInformation.DEVICE_ID;
                            if (deviceId.Equals(deviceID))
                            {
                                i = d;
                                // The on-screen move is turned back into layout units by
                                // multiplying by scaling_factor. A 30 pixel drag at factor 12
                                // moves all four edges by 360.
                                int x_move=(int)((pan_actor.Position.X-movedIconPosition.X) * scaling_factor);
                                int y_move = (int)((pan_actor.Position.Y-movedIconPosition.Y) * scaling_factor);
                                _changedDeviceLayoutList.DEVICE_LIST[d].LEFT += x_move;
                                _changedDeviceLayoutList.DEVICE_LIST[d].TOP += y_move;
                                _changedDeviceLayoutList.DEVICE_LIST[d].RIGHT += x_move;
                                _changedDeviceLayoutList.DEVICE_LIST[d].BOTTOM += y_move;
                                break;
                            }
                        }
                        // The moved device is swapped into slot 0 before rearranging, using a JSON
                        // copy so the two slots hold separate objects. When i is 0 the swap
                        // changes nothing.
                        var previousDeviceLayoutListShifted = new DeviceInformationList(_changedDeviceLayoutList.ToJson());
                        _changedDeviceLayoutList.DEVICE_LIST[0] = previousDeviceLayoutListShifted.DEVICE_LIST[i];
                        _changedDeviceLayoutList.DEVICE_LIST[i] = previousDeviceLayoutListShifted.DEVICE_LIST[0];
                        var layout = LayoutManager.Instance.RearrangeDeviceLayout_(_changedDeviceLayoutList, _changedDeviceLayoutList);
                        var prev = new DeviceInformationList(layout.ToJson());
                        // The same swap is undone on the result, so every index again matches the
                        // order host_index was taken from.
                        layout.DEVICE_LIST[0] = prev.DEVICE_LIST[i];
                        layout.DEVICE_LIST[i] = prev.DEVICE_LIST[0];
                        _changedDeviceLayoutList = new DeviceInformationList(layout.ToJson());
                        // The layout is shifted so the host's LEFT and TOP return to 0, which
                        // matches the rule used to pick the host. This shift touches only the JSON
                        // copy, so layout still has unshifted coordinates when it is handed to
                        // updateIconsWithDeviceList.
                        var shiftX = _changedDeviceLayoutList.DEVICE_LIST[host_index].LEFT;
                        var shiftY = _changedDeviceLayoutList.DEVICE_LIST[host_index].TOP;
                        _changedDeviceLayoutList.DEVICE_LIST.ForEach(deviceInformation => {
                            deviceInformation.LEFT -= shiftX;
                            deviceInformation.TOP -= shiftY;
                            deviceInformation.RIGHT -= shiftX;
                            deviceInformation.BOTTOM -= shiftY;
                        });
                        // The icons are redrawn from layout, which updateIconsWithDeviceList
                        // scales in place. _changedDeviceLayoutList stays in layout units for the
                        // next drag.
                        updateIconsWithDeviceList(layout);
                        
                        if (connectedDeviceIcons.Count > 1 )
                        {
                            if (isOverLapPossibleHere)
                                buttonBasicText2.Show();
                            MakeApplyButtonEnable();
                        }
                    }
                    else
                    {
                        // With a single icon, moves are not committed, and the icon returns to
                        // where the drag started.
                        pan_actor.Position = new Position(movedIconPosition.X, movedIconPosition.Y, 0.0f);
                    }
                    if (this.connectedDeviceIcons.Count > 1)
                    {
                        buttonBasicText2.Show();
                        MakeApplyButtonEnable();
                    }
                }
                Logger.Info($"MovedPosition: {pan_actor.Position.X}:{pan_actor.Position.Y}\n");
                Logger.Info($"Layout_Border.LEFT: {Layout_Border.LEFT}");
                Logger.Info($"Layout_Border.TOP: {Layout_Border.TOP}");
                Logger.Info($"Layout_Border.RIGHT: {Layout_Border.RIGHT}");
                Logger.Info($"Layout_Border.BOTTOM: {Layout_Border.BOTTOM}");
            }
        }
    }
}
