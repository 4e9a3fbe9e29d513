/*
 * Runs the host screen's on/off switch and its list of discovered devices. A Return key on the
 * switch tile toggles it and calls trueEmitter or falseEmitter. Those methods show or hide the
 * discovery UI, re-attach or detach the device container and list, and turn the MCF proxy on or
 * off. CallBackFromMCFAgent chooses between the same pair from isMCEnable. Key and list events on
 * the device list dim the screen on a sideways key, speak the focused row, and connect or
 * disconnect the clicked device. isDisConnectClicked is shared: the click handler sets it to 1 and
 * then ignores clicks, and falseEmitter clears it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using MultiControlApp.Popups;
using MultiControlApp.ExternEvent;
using System.Collections;
using MultiControlApp.MultiControl;
using MultiControlApp.Common;
using MultiControlApp.MCF;
using MultiControlAppResources.TextResources;
namespace MultiControlApp.View
{
    /// <summary>
    /// HostView contains host UI components along with all upstream
    ///  and downward event listeners
    /// </summary>
    ///
    internal sealed partial class HostView
    {
        /// <summary>
        /// Static, so it is shared by every HostView instance; it starts on HOST.
        /// </summary>
        public static Host_Current_Page currentPage = Host_Current_Page.HOST;
        /// <summary>
        /// Read by CallBackFromMCFAgent: 1 runs trueEmitter, 0 runs falseEmitter, and any other
        /// value runs neither.
        /// </summary>
        public static int isMCEnable = 0;

        private static int count = 0;
        private static int countaftertry = 0;

        /// <summary>
        /// Static tables shared by every HostView instance; Hashtable stores keys and values as
        /// object, so readers must cast what they take out.
        /// </summary>
        public static Hashtable deviceidtoleft = new Hashtable();
        public static Hashtable deviceidtoright = new Hashtable();
        public static Hashtable deviceidtotop = new Hashtable();
        public static Hashtable deviceidtobottom = new Hashtable();
        public static Hashtable deviceidtowidth = new Hashtable();
        public static Hashtable deviceidtoheight = new Hashtable();
        public static Hashtable deviceid_to_prevurl = new Hashtable();
        /// <summary>
        /// Value type with six float fields; an assigned copy is independent, so changing a copy
        /// leaves the original untouched.
        /// </summary>
        public struct margin
        {
            public float TOP;
            public float BOTTOM;
            public float LEFT;
            public float RIGHT;
            public float CENTREX;
            public float CENTREY;
        };

        /// <summary>
        /// Host UI Key event handler to handle device switch enable/disable
        /// </summary>
        /// <param name="source">Source of the event</param>
        /// <param name="e">Key Event info</param>
        /// <returns></returns>
        private bool OnTextTileKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only key-down is handled here; key-up returns false, leaving the event unconsumed.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                // The key watched is Right in left-to-right layouts and Left when RTL is set; it
                // only opens the dim layout, and processing continues below.
                if (!RTL)
                {
                    if (e.Key.KeyPressedName == "Right")
                    {
                        Common.Logger.Info("Show popup - This setup is availble only by mouse");
                        OrientationDegree deg = EventNotifier.Instance.Proxy.GetOrientationDegree();
                        // The dim layout is skipped while the screen is rotated 90 or 270 degrees.
                        if (deg != OrientationDegree.Degree_90 && deg != OrientationDegree.Degree_270)
                            CreateDimLayout();
                    }
                }
                else
                {
                    if (e.Key.KeyPressedName == "Left")
                    {
                        Common.Logger.Info("Show popup - This setup is availble only by mouse");
                        OrientationDegree deg = EventNotifier.Instance.Proxy.GetOrientationDegree();
                        if (deg != OrientationDegree.Degree_90 && deg != OrientationDegree.Degree_270)
                            CreateDimLayout();
                    }
                }
            }
            // Every key other than Return ends here with false, including the Right or Left key
            // that may just have opened the dim layout.
            if (e.Key.KeyPressedName != "Return")
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    TextTileSingleLine tile = source as TextTileSingleLine;
                    if (tile != null)
                    {
                        // Only the tile named FirstSwitch toggles the switch; Return on another
                        // tile, or from a source that is not a TextTileSingleLine, still reaches
                        // the final return true.
                        if (tile.Name == "FirstSwitch")
                        {
                            switchControl.Checked = !switchControl.Checked;  // switch control checked status is toggle here.
                            if (switchControl.Checked == true)
                            {
                                // trueEmitter runs only while vconfValueIs1 is false, and the flag
                                // is then set, so this handler does not call it again while the
                                // flag stays true; the spoken on status plays either way.
                                if (!vconfValueIs1)
                                {
                                    trueEmitter();
                                    vconfValueIs1 = true;
                                }
                                Common.Tts.Play(header01.Text + ", " + Resources.SID_ON_KR_VOICE);
                            }
                            else
                            {
                                // Same one-time guard for the off direction, using vconfValueIs0.
                                if (!vconfValueIs0)
                                {
                                    falseEmitter();
                                    vconfValueIs0 = true;
                                }
                                Common.Tts.Play(header01.Text + ", " + Resources.SID_OFF_KR_VOICE);
                            }
                        }
                    }
                }
            }

            // Return is reported as handled whatever tile sent it.
            return true;
        }

        /// <summary>
        /// Invoke the device change for MCF(P2P)anod UI to cleanup resources
        /// </summary>
        /// <param name="inDirect">If true updates the preferences </param>
        public void falseEmitter(bool inDirect = false)
        {
            // The inner try stops cleanup at the first failing step and logs it. The finally block
            // still empties discoveredDeviceTags and dataList and passes the empty list to the
            // bridge, so the list has no rows even when a hide or remove throws.
            try
            {
                try
                {
                    timerToResetDisconnectFlag ?.Stop();
                    // Clearing isDisConnectClicked lets OnListVItemClickEvent accept clicks again.
                    // Setting isTimerValidNow to true lets the next trueEmitter start the big
                    // loading animation.
                    isDisConnectClicked = 0;
                    counterToDisposeBigTimer = 0;
                    isTimerValidNow = true;

                    imageBoxMonitor?.Hide();
                    textDynamicArea?.Hide();
                    connectedDeviceIcon?.Hide();
                    timer?.Stop();
                    // The small-loading timer's interval is put back to 10000 before the timer is
                    // stopped, so its next start uses that interval.
                    timerForLoadingSmall.Interval = 10000;
                    timerForLoadingSmall?.Stop();
                    isShowingLoadingSmall = true;
                    loadingSmall.Hide();
                    timerToStopBigAnimation.Stop();
                    ConnectToContainer?.Hide();
                    listDevice?.Hide();
                    loading?.Hide();
                    NoDeviceFound?.Hide();
                    discoveredDeviceTags.Clear();
                    dataList.Clear();
                    // DeviceContainer and listDevice are detached from their parents here, and
                    // trueEmitter adds them back, so the two calls pair up.
                    if (DeviceContainer != null)
                        deviceContainerParent.Remove(DeviceContainer);
                    if (listDevice != null)
                    {
                        tableContainer.Remove(listDevice);                       
                    }

                    template.UpdateLayout();
                }
                catch (Exception ex)
                {
                    Logger.Error($"Can't remove {ex.Message}");
                }
            }
            finally
            {
                discoveredDeviceTags.Clear();
                dataList.Clear();
                bridge.ResetData(dataList);
                Logger.Error($"false emitter execution complete");
            }

            MakeApplyButtonDisable();
            try
            {
                // A failure to turn MCF off is logged and not rethrown, so the UI teardown above
                // stands; inDirect is passed through unchanged.
                McfProxy.Instance.TurnOff(inDirect);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message + "stack " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Turns the MCF(P2P) and UI on or off according to the current enable state
        /// </summary>
        public void CallBackFromMCFAgent(Object para)
        {
            Logger.Info("Event received to launch the discovery and advertisement");

            // Values other than 0 or 1 run neither emitter.
            if (isMCEnable == 1)
            {
                Logger.Info("Emitter true turned on by me");
                trueEmitter();
            }
            if (isMCEnable == 0)
            {
                Logger.Info("Emitter false turned on by me");
                falseEmitter();
            }
        }
        /// <summary>
        /// Invoke the device change for MCF(P2P)anod UI to initialize resources
        /// </summary>
        /// <param name="inDirect">If true updates the preferences </param>
        public void trueEmitter(bool inDirect = false)
        {
            Logger.Info("Inside true emitter function");
            // Starts the timer that falseEmitter stops, then shows the status text area.
            timerToResetDisconnectFlag.Start();
            textDynamicArea.Show();
            // With no connected devices the monitor image is shown. The big loading animation and
            // its timer start only if isTimerValidNow is true, which falseEmitter sets.
            if (McfAgent.Instance.connectedDevices.Count == 0)
            {
                imageBoxMonitor.Show();
                DeviceContainer.UpdateLayout();
                ImageContainer.UpdateLayout();
                if (isTimerValidNow)
                {
                    loading.Show();
                    timer.Start();
                }
            }
            if (connectedDeviceIcons.Count != 0 && McfAgent.Instance.connectedDevices.Count == 0)
            {
                Logger.Info($"unit width : {((ImageBox)connectedDeviceIcons[hostId]).UnitSizeWidth} unit height : {((ImageBox)connectedDeviceIcons[hostId]).UnitSizeHeight}");
                // The host icon is sized from the screen using integer division plus one; for
                // example, a 1920 x 1080 screen and a factor of 10 give 193 x 109.
                int width = DeviceProfile.Instance.ScreenWidth / landscape_scaling_factor + 1, height = DeviceProfile.Instance.ScreenHeight / landscape_scaling_factor + 1;
                ((ImageBox)connectedDeviceIcons[hostId]).SizeWidth = width;
                ((ImageBox)connectedDeviceIcons[hostId]).SizeHeight = height;
                // The frame child keeps the icon width and takes its height times
                // shellRatioLandscape or shellRatioPortrait, depending on the current orientation.
                ImageBox shell = (ImageBox)((ImageBox)connectedDeviceIcons[hostId]).FindChildByName("frame");
                if (shell != null)
                {
                    ((FluxView)shell).SizeWidth = width;
                    if (EventNotifier.Instance.Proxy.GetOrientationState() == OrientationState.Landscape)
                        ((FluxView)shell).SizeHeight = height * shellRatioLandscape;
                    else
                        ((FluxView)shell).SizeHeight = height * shellRatioPortrait;
               }
            }
            if(connectedDeviceIcons.Count != 0)
                Logger.Info($"unit width : {((ImageBox)connectedDeviceIcons[hostId]).UnitSizeWidth} unit height : {((ImageBox)connectedDeviceIcons[hostId]).UnitSizeHeight}");

            // Re-attaches the pan gesture, hides the no-device notice, and puts DeviceContainer
            // and listDevice back into the parents falseEmitter removed them from.
            panGestureDetectordefaulthost.Attach(imageBoxMonitor);
            NoDeviceFound.Hide();
            tableContainer.UpdateLayout();
            DeviceContainer.UpdateLayout();
            deviceContainerParent.Add(DeviceContainer);

            ImageContainer.UpdateLayout();
            tableContainer.Add(listDevice);
            MakeApplyButtonDisable();
            try
            {
                // As with TurnOff, a failure is logged and swallowed after the UI has already been
                // shown.
                McfProxy.Instance.TurnOn(inDirect);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message + "stack " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Key Event handling of host views based on the direction and state
        /// </summary>
        /// <param name="listV"></param>
        /// <param name="listBridge"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool KeyEventProcesser(ListV listV, ListVBridge listBridge, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            int groupIndex;
            int itemIndex;
            listV.GetFocusedItemIndex(out groupIndex, out itemIndex);
            // If either reported index is -1, the key is left unhandled.
            if (groupIndex == -1 || itemIndex == -1)
            {
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                // Right is consumed even when a 90 or 270 degree rotation skips the dim layout;
                // unlike OnTextTileKeyEvent, RTL is not checked here.
                if (e.Key.KeyPressedName == "Right")
                {
                    Common.Logger.Info("Pressed right on list");
                    OrientationDegree deg = EventNotifier.Instance.Proxy.GetOrientationDegree();
                    if (deg != OrientationDegree.Degree_90 && deg != OrientationDegree.Degree_270)
                        CreateDimLayout();
                    return true;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    // In auto edit mode, Return leaves edit mode and consumes the key; otherwise
                    // it records this list as selectedList and falls through to return false.
                    if (listV.AutoEditModeEnabled)
                    {
                        listV.EditModeExit(true);
                        return true;
                    }
                    else
                    {
                        selectedList = listV;
                    }
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                return false;               
            }
            // Key-up and every path not handled above return false.
            return false;                        
        }

        private void OnListVListEvent(object sender, ListBase.ListEventArgs e)
        {
            ListV listV = sender as ListV;
            if (listV != null)
            {
                // Only CurrentIndexChanged from a ListV sender is acted on.
                if (e.EventType == ListBase.ListEventType.CurrentIndexChanged)
                {
                    listDevice.GetFocusedItemIndex( out int grpIndex, out int itemIndex);
                    Logger.Info(e.param[3] + " current focus item index");
                    // The focused tile is taken from the second element of e.data; if that element
                    // is not a TextTileSingleLine, tile is null and the spoken text is only the
                    // separator.
                    TextTileSingleLine tile = (e.data as object[])[1] as TextTileSingleLine;
                    Logger.Info((tile?.GetElement("MainText") as TextBox)?.Text);
                    // Speaks the main text and first sub text, which ListVBridge fills with device
                    // name and status, separated by a comma.
                    Common.Tts.Play((tile?.GetElement("MainText") as TextBox)?.Text + ",  " + (tile?.GetElement("SubText1") as TextBox)?.Text);
                }
            }
        }
        private void OnListVItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            // While this device is in TryToBeHost, clicks are refused and isDisConnectClicked is
            // reset to 0, so a later click is not blocked by a stale disconnect flag.
            if (MyRole.Instance.CurrentState == RoleState.TryToBeHost)
            {
                Logger.Error("Already connection is in progress with another device, Don't allow parallel connection at this point..!!");
                isDisConnectClicked = 0;
            }
            else
            {
                // An earlier disconnect click sets this flag to 1; clicks are ignored until it is
                // cleared, as falseEmitter does.
                if (isDisConnectClicked == 1)
                {
                    Logger.Error("Not allowed to clcik Connect instantly. Wait for proprt disconnection.");
                    return;
                }

                ListV listV = sender as ListV;

                if (listV != null)
                {
                    try
                    {
                        {
                            selectedList = listV;
                            listDevice.Update();
                            listDevice.UpdateLayout();
                            tableContainer.UpdateLayout();
                            template.GetAreaLayout("BODY").UpdateLayout();
                            
                            // The choice rests on the status text of the clicked row. The
                            // disconnected string leads to a connect request, and any other status
                            // leads to a disconnect. e.ItemIndex is used directly as an index into
                            // dataList.
                            if (dataList[(int)e.ItemIndex].DeviceStatus == Resources.COM_MIS_TEXT_DISCONNECTED_P)
                            {
                                // With three or more connected devices a toast shows the limit and
                                // no request is sent; for example, two connected allow a third,
                                // three block a fourth.
                                if(McfAgent.Instance.connectedDevices.Count >= 3)
                                {
                                    ToastPopup.Instance.Show(Resources.COM_SID_MC_CEJAN_ONLY_3_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
                                    return ;
                                }

                                Logger.Info("Attempting to connect");
                                // A connection started from the list carries no gesture direction.
                                McfProxy.Instance.RequestConnection(dataList[(int)e.ItemIndex].Address, GestureConnector.GestureDirection.None);
                            }
                            else
                            {
                                Logger.Info(" Device will be disconnected noww ");
                                // The flag is set before the disconnect call, so a second click
                                // arriving meanwhile is ignored by the check above.
                                isDisConnectClicked = 1;
                                McfAgent.Instance.Disconnect(dataList[(int)e.ItemIndex].Address);
                            }
                                                       
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors, including an ItemIndex outside dataList, are logged and the
                        // click is dropped.
                        Logger.Error("Exception in OnListVItemClickEvent : " + ex.Message + " " + ex.StackTrace);
                    }
                }
            }            
        }
        /// <summary>
        /// Two pages; currentPage starts on HOST.
        /// </summary>
        public enum Host_Current_Page
        {
            HOST,
            GUIDE
        }
    }
}
