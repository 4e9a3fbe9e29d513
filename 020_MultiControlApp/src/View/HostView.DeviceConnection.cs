/*
 * Reacts to connection events from the multi-control service by updating the device list and the
 * connected-device icons. discoveredDeviceTags maps a device id to its ItemData row in dataList,
 * and each change is made on that row, pushed through bridge section 0, and usually followed by a
 * re-sort that puts connected devices first and sorts the rest by name. connectingDevice holds the
 * device whose connection is in progress until a connected or disconnected event for the same id
 * clears it. cancelpopup and iscancelpopupshown are shared by the service available and
 * unavailable handlers. Topology changes are posted to the captured SynchronizationContext in two
 * steps: the old icons are cleared, then the layout is rebuilt from the latest topology.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Mediator;
using MultiControlApp.Popups;
using MultiControlApp.MCF;
using MultiControlAppResources.TextResources;
using TextResources = MultiControlAppResources.TextResources;
using System.Runtime.ExceptionServices;
using MultiControlApp.MultiControl;
using System.Collections;
using MultiControlApp.Util;
using Color = Tizen.NUI.Color;
using Tizen.TV.Service.Flux.SAF;
using System.Threading;

namespace MultiControlApp.View
{
    internal sealed partial class HostView
    {
        /// <summary>
        /// Marks the device's row as connecting and records it in connectingDevice, which the
        /// connected and disconnected handlers later clear.
        /// </summary>
        private void HandleDeviceConnecting(DeviceInfo deviceInfo)
        {

            // More than three connected devices means four or more are already in use. Only a
            // toast and speech are produced here; the rest of the method still runs.
            if (McfProxy.Instance.GetConnectedDevices().Count > 3)
            {

                Popups.ToastPopup.Instance.Show(TextResources.Resources.COM_SID_MC_CDNOV_ONLY_4_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
                Tts.Play(TextResources.Resources.COM_SID_MC_CDNOV_ONLY_4_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
            }

            try
            {
                var deviceId = deviceInfo.DeviceId;
                Common.Logger.Info("Connecting Calback received" + deviceId);
                // If the id has no entry, the lookup yields null, and IndexOf then finds no row
                // unless the list holds a null entry. The bridge index check below decides whether
                // the row is updated.
                var ItemToFind = (ItemData)discoveredDeviceTags[deviceId];



                if (bridge.IsValidItemIndex(0, dataList.IndexOf(ItemToFind)))
                {
                    Common.Logger.Info(dataList.IndexOf(ItemToFind) + "-> Connecting device tag");
                    dataList[dataList.IndexOf(ItemToFind)].DeviceStatus = Resources.COM_TV_SID_CONNECTING_DOT_KR_BLANK;
                    Tts.Play(Resources.COM_TV_SID_CONNECTING_DOT_KR_BLANK);
                    // Refreshes one item, the row whose status changed, in section 0.
                    bridge.NotifyDataChanged(0, dataList.IndexOf(ItemToFind), 1);
                }

                // Set even when the row was not found, so a later connected or disconnected event
                // for this id can still clear it.
                connectingDevice = deviceInfo;
            }
            catch (Exception ex)
            {
                Common.Logger.Error("Exception in Device Connecting  = " + ex.Message + "stack " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Removes a device that was both lost and disconnected from the lost list, the tag map and
        /// the bridge. If this was the last row, it switches the screen to its no-device state.
        /// </summary>
        private void UpdateLostDeviceOnDisconnection(DeviceInfo deviceInfo)
        {
            RemoveDeviceFromLostList(deviceInfo);

            var ItemToFind = (ItemData)discoveredDeviceTags[deviceInfo.DeviceId];
            // The tag entry is removed, but ItemToFind is still held locally, so the IndexOf below
            // still finds the row that is about to be removed.
            discoveredDeviceTags.Remove(deviceInfo.DeviceId);



            Common.Logger.Info(dataList.IndexOf(ItemToFind) + " -> Lost Device Tag -> UpdateLostDeviceOnDisconnection");
            bridge.RemoveData(0, dataList.IndexOf(ItemToFind), 1);

            // Every row after the removed one has moved up by one place, so each remaining index
            // is refreshed rather than only one.
            for (int i = 0; i < dataList.Count; i++)
            {
                bridge.NotifyDataChanged(0, i, 1);
            }


            // With no rows left, the list and the connect container are replaced by the no-device
            // view, the small loading timer is stopped and its counter is reset. Focus moves to
            // textTile only while the host page is shown.
            if (dataList.Count == 0)
            {
                listDevice.Hide();
                NoDeviceFound.Show();

                ConnectToContainer.Hide();

                tableContainer.UpdateLayout();

                timerForLoadingSmall.Stop();
                counterToDisposeBigTimer = 0;

                if (currentPage == Host_Current_Page.HOST)
                {
                    SAFFocusMgr.GetInstance().SetFocus(textTile);
                }
            }

        }

        /// <summary>
        /// Marks the row as connected, moves it into the connected group at the top, and focuses it
        /// on the host page. A guest that is not layerless is sent to the configuration view
        /// instead.
        /// </summary>
        private void HandleDeviceConnected(DeviceInfo deviceInfo)
        {
            if (McfProxy.Instance.GetConnectedDevices().Count > 3)
            {

                Popups.ToastPopup.Instance.Show(TextResources.Resources.COM_SID_MC_CDNOV_ONLY_4_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
                Tts.Play(TextResources.Resources.COM_SID_MC_CDNOV_ONLY_4_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
            }

            // For a guest that is not layerless, the guide is deactivated if shown, configuration
            // is advanced with SetDone, this view is destroyed and the CONFIGURATION view is
            // launched. Execution then continues into the list update below.
            if (MyRole.Instance.CurrentRole == Role.GUEST && !ConfigurationHandler.Instance.isLayerless)
            {
                Common.Logger.Info("GuestView will now launch, since device connected as guest _______________");

                if (currentPage == Host_Current_Page.GUIDE)
                {
                    Common.Logger.Info("destroying Guide");
                    MultiControlApp.View.Guide.GetInstance().Deactivate();
                }

                ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                OnDestroy();
                AppLauncher.ShowThisAppView("CONFIGURATION");
            }

            try
            {
                var ItemToFind = (ItemData)discoveredDeviceTags[deviceInfo.DeviceId];

                if (bridge.IsValidItemIndex(0, dataList.IndexOf(ItemToFind)))
                {
                    Common.Logger.Info(dataList.IndexOf(ItemToFind) + "-> Connected device tag");

                    dataList[dataList.IndexOf(ItemToFind)].DeviceStatus = Resources.COM_SID_CONNECTED;
                    bridge.NotifyDataChanged(0, dataList.IndexOf(ItemToFind), 1);

                    // Connected rows come first, and within each group rows are ordered by
                    // DeviceName using ordinal comparison. For example, rows A disconnected, C
                    // connected and B connected become B, C, A.
                    dataList.Sort((x, y) =>
                    {
                        if (x.DeviceStatus == Resources.COM_SID_CONNECTED && y.DeviceStatus != Resources.COM_SID_CONNECTED)
                            return -1;
                        else if (x.DeviceStatus != Resources.COM_SID_CONNECTED && y.DeviceStatus == Resources.COM_SID_CONNECTED)
                            return 1;
                        else
                            return string.CompareOrdinal(x.DeviceName, y.DeviceName);
                    });

                    // Sorting can move any row, so every index is refreshed, not just the one
                    // whose status changed.
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        bridge.NotifyDataChanged(0, i, 1);
                    }
                }

                // Only the pending device with the same id is cleared, so an event for another
                // device leaves a pending connection untouched.
                if (connectingDevice != null && connectingDevice.DeviceId == deviceInfo.DeviceId)
                    connectingDevice = null;


                if (currentPage == Host_Current_Page.HOST)
                {
                    // IndexOf is evaluated again after the sort, so focus goes to the row's new
                    // position.
                    if (bridge.IsValidItemIndex(0, dataList.IndexOf(ItemToFind)))
                        listDevice.SetFocusTo(0, dataList.IndexOf(ItemToFind));
                }
            }
            catch(Exception ex)
            {
                Common.Logger.Error("Exception in Device Connect  = " + ex.Message + "stack " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Shows a toast that depends on the reason, marks the row as disconnected and re-sorts it
        /// out of the connected group. It then removes lost devices from the list and removes the
        /// device's icon, and finally announces the disconnection.
        /// </summary>
        private void HandleDeviceDisconnected(DeviceInfo deviceInfo, ExtraReason reason)
        {
            if (McfProxy.Instance.GetConnectedDevices().Count > 3)
            {

                Popups.ToastPopup.Instance.Show(TextResources.Resources.COM_SID_MC_CDNOV_ONLY_4_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
                Tts.Play(TextResources.Resources.COM_SID_MC_CDNOV_ONLY_4_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
            }

            try
            {
                var deviceId = deviceInfo.DeviceId;
                Common.Logger.Info("---------------------------Disconnected-----------------------------");
                // Only NOT_SAME_AP and PEER_OTHER_CONNECTION produce a specific message; any other
                // reason shows none here.
                if (reason == ExtraReason.NOT_SAME_AP)
                {
                    ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_CAN_T_CONNECT + " " + Resources.COM_SID_MC_CDNOV_CONNECT_ALL_YOUR_DEVICES_TO_THE_SAME_WI_FI_NETWORK_AND_TRY_AGAIN);
                    Tts.Play(Resources.COM_SID_MC_CDNOV_CAN_T_CONNECT + " " + Resources.COM_SID_MC_CDNOV_CONNECT_ALL_YOUR_DEVICES_TO_THE_SAME_WI_FI_NETWORK_AND_TRY_AGAIN);
                }
                else if (reason == ExtraReason.PEER_OTHER_CONNECTION)
                {
                    ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_CONNECTED_TO_ANOTHER_DEVICE + " " + Resources.COM_SID_MC_CDNOV_DISCONNECT_AND_TRY_AGAIN);
                    Tts.Play(Resources.COM_SID_MC_CDNOV_CONNECTED_TO_ANOTHER_DEVICE + " " + Resources.COM_SID_MC_CDNOV_DISCONNECT_AND_TRY_AGAIN);
                }

                var ItemToFind = (ItemData)discoveredDeviceTags[deviceId];

                #region Device list bridge
                if (bridge.IsValidItemIndex(0, dataList.IndexOf(ItemToFind)))
                {
                    Common.Logger.Info(dataList.IndexOf(ItemToFind) + "-> Disconnected device tag");

                    dataList[dataList.IndexOf(ItemToFind)].DeviceStatus = Resources.COM_MIS_TEXT_DISCONNECTED_P;
                    bridge.NotifyDataChanged(0, dataList.IndexOf(ItemToFind), 1);

                    // Uses the same ordering as in HandleDeviceConnected, so the newly
                    // disconnected row drops below every connected row and takes its place among
                    // the others by name.
                    dataList.Sort((x, y) =>
                    {
                        // Check if either item has a "connected" state
                        if (x.DeviceStatus == Resources.COM_SID_CONNECTED && y.DeviceStatus != Resources.COM_SID_CONNECTED)
                            return -1;
                        else if (x.DeviceStatus != Resources.COM_SID_CONNECTED && y.DeviceStatus == Resources.COM_SID_CONNECTED)
                            return 1;
                        else
                            // If both items have the same or no connection state, sort alphabetically
                            return string.CompareOrdinal(x.DeviceName, y.DeviceName);
                    });

                    for (int i = 0; i < dataList.Count; i++)
                    {
                        bridge.NotifyDataChanged(0, i, 1);
                    }
                }
                #endregion

                // A device that was both lost and is now disconnected is removed from the list
                // entirely, not just relabelled.
                if (deviceLostTags.ContainsKey(deviceId))
                {
                    UpdateLostDeviceOnDisconnection(deviceInfo);
                }

                if (connectingDevice != null && connectingDevice.DeviceId.Equals(deviceInfo.DeviceId))
                {
                    connectingDevice = null;
                }

                // Started on every disconnect that gets past the tag lookup, whether or not the
                // device has an icon.
                timerToResetDisconnectFlag.Start();

                #region Device Icon Container
                // Without an icon for this id the method returns here, so the disconnection toast
                // and the hiding of connectedDeviceIcon below are skipped.
                if (!connectedDeviceIcons.ContainsKey(deviceId)) return;

                var deviceHolderImageBox = (ImageBox)connectedDeviceIcons[deviceId];
                if (deviceHolderImageBox != null) DeviceContainer?.Remove(deviceHolderImageBox);
                connectedDeviceIcons.Remove(deviceId);
                #endregion


                // Uses the row's position after any removal and sort above. A row removed as lost
                // no longer has a valid index here, so no name toast is shown for it.
                if (bridge.IsValidItemIndex(0, dataList.IndexOf(ItemToFind)))
                {
                    var osd = OSDTextHelper.DeviceIsDisconnectedText(dataList[dataList.IndexOf(ItemToFind)].DeviceName);
                    ToastPopup.Instance.Show(osd);
                    Tts.Play(osd);
                }

                if (connectedDeviceIcon != null)
                    connectedDeviceIcon.Hide();
            }
            catch(Exception ex)
            {
                Common.Logger.Error("Exception in Device Disconnect  = " + ex.Message + "stack " + ex.StackTrace);
            }
        }



        /// <summary>
        /// Speaks the header and neck text with the on or off word, based on MultiControlStatus. It
        /// passes inDirect to the emitter only when it is true; otherwise the parameterless
        /// overload is used.
        /// </summary>
        private void HandleMcfAvailable(string caller = "default", bool inDirect = false)
        {
            Common.Logger.Info("Invoke from " + caller + " indirect " + inDirect.ToString());

            if (MultiController.Instance.MultiControlStatus)
            {
                Tts.Play(header01.Text + ", " + neckComponentContent + ", " + header01.Text + ", " + Resources.SID_ON_KR_VOICE);

                if (!inDirect) trueEmitter();
                else trueEmitter(inDirect);
            }
            else
            {
                Tts.Play(header01.Text + ", " + neckComponentContent + ", " + header01.Text + ", " + Resources.SID_OFF_KR_VOICE);

                if (!inDirect) falseEmitter();
                else falseEmitter(inDirect);
            }

            // Dismisses the unavailable popup and resets its flag, so a later loss of the service
            // shows the popup again.
            cancelpopup?.Deactivate();
            iscancelpopupshown = false;
        }

        /// <summary>
        /// Shows the updating popup once per period of unavailability, guarded by
        /// iscancelpopupshown, and marks every row as disconnected.
        /// </summary>
        private void HandleMcfUnavailable()
        {
            Common.Logger.Error("Service is unavailable in between. App exit will be called now.");

            Common.Logger.Info("iscancelpopupshown is " + iscancelpopupshown.ToString());

            if (!iscancelpopupshown)
            {
                // The popup is given the view that has focus at this moment.
                cancelpopup = new UpdatingPopup(context, FocusManager.Instance.GetCurrentFocusView());
                cancelpopup.Activate();
                iscancelpopupshown = true;
            }

            foreach (var ItemToFind in dataList)
            {
                if (ItemToFind != null)
                {
                    ItemToFind.DeviceStatus = Resources.COM_MIS_TEXT_DISCONNECTED_P;
                    // Each row's index is looked up by value at the time of its refresh.
                    bridge.NotifyDataChanged(0, dataList.IndexOf(ItemToFind), 1);
                }
            }
        }

        /// <summary>
        /// Logout sets a "Sign in" tooltip and Login shows the account string passed in data. Any
        /// other status leaves the current tooltip as it is. The arrow sits on the right in
        /// right-to-left layouts and on the left otherwise.
        /// </summary>
        private void Instance_SsoLoginEvent(SsoLoginStatus status, object data)
        {
            Common.Logger.Info("status " + status.ToString() + " account " + (string)data);
            if (status == SsoLoginStatus.Logout)
            {
                tooltip = new Tooltip("C_TooltipSingleLine_01", "Sign in");
                iconButton.AttachTooltip(tooltip, RTL ? Tooltip.ArrowImagePosition.RIGHT : Tooltip.ArrowImagePosition.LEFT);
            }
            if (status == SsoLoginStatus.Login)
            {
                tooltip = new Tooltip("C_TooltipSingleLine_01", (string)data);
                iconButton.AttachTooltip(tooltip, RTL ? Tooltip.ArrowImagePosition.RIGHT : Tooltip.ArrowImagePosition.LEFT);
            }
        }

        private void InitLayoutOnSubsequentLaunch()
        {
            Common.Logger.Info("Preparing layout on 2nd and henceforth launch.");

            // The context is captured only once. If the current thread has none, it stays null and
            // InvokeOnMainThread then drops every action.
            if (synchronizationContext == null)
                synchronizationContext = SynchronizationContext.Current;

            // The clearing action is queued ahead of the rebuild, so UpdateTopology starts with no
            // leftover icons, including the default one, in DeviceContainer.
            InvokeOnMainThread(() =>
            {
                var defaultImageIcon = (FluxView)DeviceContainer.FindChildByName("defaulticon");

                if (defaultImageIcon != null)
                {
                    Common.Logger.Debug("Remove default ImageBox");
                    DeviceContainer.Remove(defaultImageIcon);
                }

                foreach (DictionaryEntry kv in connectedDeviceIcons)
                {
                    Common.Logger.Debug("Remove ImageBox");
                    DeviceContainer.Remove((ImageBox)kv.Value);
                }
                connectedDeviceIcons.Clear();

                ImageContainer.UpdateLayout();
            });

            InvokeOnMainThread(() =>
            {
                // The latest topology is converted to JSON and parsed again into a new
                // DeviceInformationList before the layout is drawn.
                DeviceInformationList NewDeviceInformationList = new DeviceInformationList(TopologyMediator.Instance.TheLatestTopology.ToJson());
                Common.Logger.Info(NewDeviceInformationList.ToJson());
                UpdateTopology(NewDeviceInformationList);
            });
        }

        /// <summary>
        /// Redraws the icons when another source changes the topology, using the same
        /// clear-then-rebuild steps as InitLayoutOnSubsequentLaunch.
        /// </summary>
        private void Instance_TopologyChangedEvent(string from)
        {
            Common.Logger.Info("Instance_TopologyChangedEvent triggered");

            try
            {
                // Events whose source string equals this view's ToString are ones this view caused
                // itself, so they are ignored. A null source throws here and is logged, and the
                // method then returns.
                if (from.Equals(this.ToString()))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
                return;
            }

            InvokeOnMainThread(() =>
            {
                var defaultImageIcon = (FluxView)DeviceContainer.FindChildByName("defaulticon");

                if (defaultImageIcon != null)
                {
                    Common.Logger.Debug("Remove default ImageBox");
                    DeviceContainer.Remove(defaultImageIcon);
                }

                foreach (DictionaryEntry kv in connectedDeviceIcons)
                {
                    Common.Logger.Debug("Remove ImageBox");
                    DeviceContainer.Remove((ImageBox)kv.Value);
                }
                connectedDeviceIcons.Clear();


                ImageContainer.UpdateLayout();
            });


            InvokeOnMainThread(() =>
            {
                DeviceInformationList NewDeviceInformationList = new DeviceInformationList(TopologyMediator.Instance.TheLatestTopology.ToJson());
                Common.Logger.Info(NewDeviceInformationList.ToJson());
                UpdateTopology(NewDeviceInformationList);
            });
        }


        private void InvokeOnMainThread(Action action)
        {
            // Post runs the action later on the context's thread and does not wait for it. With a
            // null context the action never runs.
            synchronizationContext?.Post(o => action(), null);
        }

        /// <summary>
        /// Returns the shift that moves the centre of the devices' combined bounding box onto
        /// Layout_Border's centre. Each device id in the list must have an icon in
        /// connectedDeviceIcons, because its width and height are read from that icon. For example,
        /// devices at (0,0) and (200,100), each 100 by 50, give a box from (0,0) to (300,150) with
        /// centre (150,75), so the offset is (CENTREX-150, CENTREY-75).
        /// </summary>
        private Position getCentreOffset(DeviceInformationList deviceInformationList)
        {
            Common.Logger.Info("");

            float minX = -1, minY = -1, maxX = -1, maxY = -1;
            for (int i = 0; i < deviceInformationList.DEVICE_LIST.Count; i++)
            {
                var device = deviceInformationList.DEVICE_LIST[i];
                string deviceId = device.DEVICE_ID;

                float left = device.LEFT;
                float top = device.TOP;
                float width = ((FluxView)connectedDeviceIcons[deviceId]).SizeWidth;
                float height = ((FluxView)connectedDeviceIcons[deviceId]).SizeHeight;

                // The first device seeds the bounds, so the -1 starting values only remain when
                // the list is empty. In that case the centre is (-1,-1).
                if (i == 0)
                {
                    minX = left;
                    minY = top;
                    maxX = left + width;
                    maxY = top + height;
                }
                else
                {
                    minX = Math.Min(minX, left);
                    minY = Math.Min(minY, top);
                    maxX = Math.Max(maxX, left + width);
                    maxY = Math.Max(maxY, top + height);
                }
            }

            float deviceCenterX = (minX + maxX) / 2;
            float deviceCenterY = (minY + maxY) / 2;

            float x_differntial = Layout_Border.CENTREX - deviceCenterX;
            float y_differntial = Layout_Border.CENTREY - deviceCenterY;

            Position centreOffset = new Position(x_differntial, y_differntial, 0.0f);
            return centreOffset;

        }

        private Layout GiveMeToolTip(string deviceName)
        {
            // The text is 30 units wide by default and may range from 5 to 32 units wide, with its
            // height fixed at 6. Text that does not fit is clipped.
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = deviceName + "ToolTip",
                PointSize = Constant.T20,
                Text = deviceName,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                UnitSizeHeight = 6,
                UnitSizeWidth = 30,
                BackgroundColor = new Color(0.2784314f, 0.2784314f, 0.2784314f, 1.0f),
                MinimumUnitSize = new(5, 6),
                MaximumUnitSize = new(32, 6),
                CornerRadius = 30.0f,
                DrawMode = DrawModeType.Overlay2D,
                UnitPadding = new Extents(2, 2, 0, 0),
                OverflowOption = TextBox.OverflowOptions.ClipDynamically
            };

            // The container is 3 units wider and 1 unit taller than the text box. Its top-centre
            // parent origin combined with a bottom-centre pivot places it just above its parent's
            // top edge.
            var ToolTipContainer = new Layout(LayoutTypes.GridLayout)
            {
                UnitSizeWidth = textBox.UnitSizeWidth + 3,
                UnitSizeHeight = textBox.UnitSizeHeight + 1,
                ParentOrigin = ParentOrigin.TopCenter,
                PositionUsesPivotPoint = true,
                PivotPoint = Position.PivotPointBottomCenter
            };

            ToolTipContainer.LayoutParam.Align = Aligns.Center;
            ToolTipContainer.LayoutParam.Padding.Right = 2;
            ToolTipContainer.LayoutParam.Padding.Left = 1;

            ToolTipContainer.Add(textBox);
            ToolTipContainer.UpdateLayout();

            // The tooltip is returned hidden, so the caller has to show it.
            ToolTipContainer.Hide();

            return ToolTipContainer;
        }
    }
}
