/*
 * Handles the host view's bottom buttons, Reset and Apply of the edited device layout, remote-key
 * handling, teardown, and a few timer, list and tile callbacks. Layout edits live in
 * _changedDeviceLayoutList, while _prevDeviceLayoutList and prevConnectedDeviceIcons hold a
 * snapshot of the last applied state that Reset restores. Applying copies the edited list, fills
 * in missing MC version entries, saves it, sends it to every connected device, and then takes a
 * new snapshot. The OK button, the Return key on OK, and the Back and Home keys on the host page
 * all end by calling OnDestroy, which unsubscribes the view's event handlers and clears its data.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using MultiControlApp.Popups;
using MultiControlApp.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.System;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Window = Tizen.NUI.Window;
using Tizen.TV.System;
using System.Threading;
using ClientActivity = MultiControlApp.MCF.ClientActivity;
using MultiControlAppResources.TextResources;
using MultiControlApp.MultiControl;
using System.Diagnostics;
using MultiControlApp.Mediator;
using DeviceInformation = MultiControlApp.Data.DeviceInformation;
using DeviceInformationList = MultiControlApp.Data.DeviceInformationList;

namespace MultiControlApp.View
{
    internal sealed partial class HostView
    {
        /// <summary>
        /// Takes the snapshot that Reset_Execute restores. It is called at the end of each apply,
        /// so the snapshot always matches the layout that was last sent.
        /// </summary>
        private void updatePrevDeviceIconsAndList()
        {
            Logger.Info();
            Logger.Info("update _prevDeviceLayoutList with _changedDeviceLayoutList");
            // Rebuilding the list from its JSON text gives the snapshot its own object, so later
            // edits to _changedDeviceLayoutList do not reach it.
            _prevDeviceLayoutList = new DeviceInformationList(_changedDeviceLayoutList.ToJson());

            //update previous device icons
            prevConnectedDeviceIcons.Clear();
            // The snapshot is cleared first, so only icons that are currently in
            // connectedDeviceIcons are recorded.
            foreach (DictionaryEntry pair in connectedDeviceIcons)
            {
                string deviceId = pair.Key.ToString();
                float X = ((ImageBox)pair.Value).Position.X;
                float Y = ((ImageBox)pair.Value).Position.Y;
                float width = ((ImageBox)pair.Value).SizeWidth;
                float height = ((ImageBox)pair.Value).SizeHeight;

                // The tuple order is X, Y, width, height. Reset_Execute reads Item1 to Item4 in
                // this same order.
                Tuple<float, float, float, float> temp = new Tuple<float, float, float, float>(X, Y, width, height);

                prevConnectedDeviceIcons.Add(deviceId, temp);
            }

        }

        /// <summary>
        /// Adds two buttons to the template's "BUTTONS" area: "About Multi Control" first and OK
        /// second. Both use the same style and a fixed 49x10 unit size, since the maximum size
        /// equals the size. Each button gets key, execute and focus handlers; the key handlers
        /// cover the Return key, and the Execute handlers cover clicks.
        /// </summary>
        private void UpdateButtonArea()
        {
            Tizen.TV.FLUX.Component.Layout buttonArea = (Tizen.TV.FLUX.Component.Layout)this.template.GetAreaLayout("BUTTONS");
            buttonBasicText1 = new ButtonBasicText("C_ButtonBasicText_01", null);
            buttonBasicText1.Text = Resources.COM_SID_MC_CDNOV_ABOUT_MULTI_CONTROL;
            buttonBasicText1.UnitSize = new UnitSize(49, 10);
            buttonBasicText1.MaximumUnitSize = new UnitSize(49, 10);
            buttonBasicText1.KeyEvent += Button1_KeyEvent;
            buttonBasicText1.Execute += ButtonBasicText1_Execute;
            buttonBasicText1.FocusGained += buttonBasicText1_FocusGained;
            this.template.AddItem("BUTTONS", buttonBasicText1);

            buttonBasicText2 = new ButtonBasicText("C_ButtonBasicText_01", null);
            buttonBasicText2.Text = Resources.COM_TV_SID_OK;
            buttonBasicText2.UnitSize = new UnitSize(49, 10);
            buttonBasicText2.MaximumUnitSize = new UnitSize(49, 10);
            buttonBasicText2.KeyEvent += Button2_KeyEvent;
            buttonBasicText2.Execute += ButtonBasicText2_Execute;
            buttonBasicText2.FocusGained += buttonBasicText2_FocusGained;
            this.template.AddItem("BUTTONS", buttonBasicText2);

            Logger.Info($"Update Button area -> render complete");
        }

        /// <summary>
        /// On focus, text-to-speech reads the button's label followed by the localized word for
        /// "button".
        /// </summary>
        private void buttonBasicText1_FocusGained(object sender, EventArgs e)
        {
            Tts.Play($"{buttonBasicText1.Text}, {Resources.TV_SID_BUTTON}");
        }

        private void buttonBasicText2_FocusGained(object sender, EventArgs e)
        {
            Tts.Play($"{buttonBasicText2.Text}, {Resources.TV_SID_BUTTON}");
        }

        /// <summary>
        /// Reset_Execute does nothing while the apply button is disabled. Otherwise it restores the
        /// edited list from the snapshot. Icons are moved back only when the sender is a
        /// ButtonBasicIcon, but the apply button is disabled whenever a snapshot exists. If no
        /// snapshot has been taken yet, the apply button stays enabled.
        /// </summary>
        private void Reset_Execute(object sender, Component.ExecuteEventArgs e)
        {
            if (applyButtonEnabled == false) return;
            Logger.Info();
            if (_prevDeviceLayoutList != null)
            {
                Logger.Info("update _changedDeviceLayoutList with _prevDeviceLayoutList");
                // Copying the snapshot through JSON leaves _prevDeviceLayoutList as its own
                // object, so a later Reset can restore it again.
                _changedDeviceLayoutList = new DeviceInformationList(_prevDeviceLayoutList.ToJson());
                var button = sender as ButtonBasicIcon;
                if (button != null)
                {
                    //update device icon on connected window
                    Logger.Info("update connectedDeviceIcons");
                    // For each snapshot entry, the icon with the same device id gets its old
                    // position and size back. Its child named "frame" is also set to the icon's
                    // size, which the monitor pass below depends on.
                    foreach (DictionaryEntry pair in prevConnectedDeviceIcons)
                    {
                        string deviceId = pair.Key.ToString();
                        Tuple<float, float, float, float> temp = (Tuple<float, float, float, float>)pair.Value;

                        float X = temp.Item1;
                        float Y = temp.Item2;
                        float width = temp.Item3;
                        float height = temp.Item4;

                        (connectedDeviceIcons[deviceId] as ImageBox).Position = new Position(X, Y); //assign old Position X,Y
                        (connectedDeviceIcons[deviceId] as ImageBox).SizeWidth = width;
                        (connectedDeviceIcons[deviceId] as ImageBox).SizeHeight = height;

                        ImageBox frame = (ImageBox)(((ImageBox)connectedDeviceIcons[deviceId] as ImageBox).FindChildByName("frame"));
                        if (frame != null)
                        {
                            frame.SizeWidth = width;
                            frame.SizeHeight = height;
                        }

                    }

                    // Second pass over the restored list. A monitor's frame height, which the
                    // first loop just set to the icon height, is scaled by the shell ratio that
                    // matches its orientation.
                    foreach (DeviceInformation devices in _changedDeviceLayoutList.DEVICE_LIST)
                    {
                        var deviceId = devices.DEVICE_ID;
                        ImageBox devicesFrame = (ImageBox)(((ImageBox)connectedDeviceIcons[deviceId] as ImageBox).FindChildByName("frame"));
                        if (devicesFrame != null)
                        {
                            var deviceHeightInPortrait = devicesFrame.SizeHeight;
                            if (devices.DEVICE_TYPE == DeviceType.DEVICE_TYPE_MONITOR)
                            {
                                // A device counts as landscape only when it is strictly wider than
                                // tall. For example, LEFT 0, RIGHT 1920, TOP 0, BOTTOM 1080 gives
                                // 1920 > 1080, so the landscape ratio is used; a square device
                                // takes the portrait ratio.
                                if ((devices.RIGHT - devices.LEFT) > (devices.BOTTOM - devices.TOP))
                                {
                                    devicesFrame.SizeHeight = deviceHeightInPortrait * shellRatioLandscape;

                                }
                                else
                                {
                                    devicesFrame.SizeHeight = deviceHeightInPortrait * shellRatioPortrait;
                                }
                            }
                        }
                    }
                }
                MakeApplyButtonDisable();
            }
            else
            {
                Logger.Info("_prevDeviceLayoutList is null. Do nothing.");
            }
        }

        /// <summary>
        /// Apply_Execute acts only while the apply button is enabled and a layout change is
        /// pending. If no change is pending, the button is left as it is.
        /// </summary>
        private void Apply_Execute(object sender, Component.ExecuteEventArgs e)
        {

            if (applyButtonEnabled == false) return;
            if (LayoutChanged)
            {
                ApplyTopology();
                MakeApplyButtonDisable();
            }
        }

        /// <summary>
        /// ApplyTopology works on a JSON copy of the edited list, so the version entries it adds
        /// never enter _changedDeviceLayoutList itself. Devices that already have an MC version
        /// entry keep it. For the others, the host gets its own protocol version and features from
        /// MCSpecification. Any other device gets the version recorded in McfAgent, or, if none is
        /// recorded, a "0.0" entry with all seven feature values set to zero.
        /// </summary>
        private void ApplyTopology()
        {
            DeviceInformationList tempDeviceInformationList = new DeviceInformationList(_changedDeviceLayoutList.ToJson());
            if (tempDeviceInformationList.MC_VERSION_LIST == null)
            {
                tempDeviceInformationList.MC_VERSION_LIST = new List<MCVersion>();
            }
            foreach (DeviceInformation device in tempDeviceInformationList.DEVICE_LIST)
            {
                var mcVersion = tempDeviceInformationList.MC_VERSION_LIST.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));
                if (mcVersion == null)
                {
                    if (device.DEVICE_ID == hostId)
                    {
                        tempDeviceInformationList.MC_VERSION_LIST.Add(new MCVersion(device.DEVICE_ID, MCSpecification.MCProtocolVersion(), MCSpecification.MCSupportedFeatures()));
                    }
                    else
                    {
                        var recordedMcVersion = McfAgent.Instance.MCVersions.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));
                        if (recordedMcVersion == null)
                        {
                            tempDeviceInformationList.MC_VERSION_LIST.Add(new MCVersion(device.DEVICE_ID, "0.0", new MCFeatures(0, 0, 0, 0, 0, 0, 0)));
                        }
                        else
                        {
                            tempDeviceInformationList.MC_VERSION_LIST.Add(recordedMcVersion);
                        }
                    }
                }

            }
            Logger.Info("data after adding mcversion list");
            Logger.Info(tempDeviceInformationList.ToJson());

            // The layout manager gets the device list before saving. The list returned by
            // SaveLayoutJsonFile replaces the copy, so what is sent and published is the saved
            // result.
            LayoutManager.Instance.SetDeviceList(tempDeviceInformationList.DEVICE_LIST);
            tempDeviceInformationList = AppDataSerializer.SaveLayoutJsonFile(tempDeviceInformationList, true, true, false);

            Logger.Info(tempDeviceInformationList.ToJson());
            // Resets the layout manager's previous-layout state, so the applied layout becomes the
            // new baseline.
            LayoutManager.Instance.SkipOneTimeToResetPreviousLayoutList = false;
            LayoutManager.Instance.PreviousLayoutList = null;
            //send to all
            foreach (string deviceId in McfAgent.Instance.connectedDevices.Keys)
            {
                Logger.Info("Send to : " + deviceId);
                McfMultiControlMessage.Instance.SendMainchannelControl(tempDeviceInformationList, deviceId);
            }
            LayoutManager.Instance.PrintCrossArea();
            MultiController.Instance.RunConnectionEvents();
            // The topology is published with this view's ToString() as the source. The snapshot is
            // then refreshed from _changedDeviceLayoutList, and the pending-change flag is cleared
            // so that Apply and OK do not resend it.
            TopologyMediator.Instance.UpdateTopology(this.ToString(), tempDeviceInformationList);
            updatePrevDeviceIconsAndList();
            LayoutChanged = false;
        }

        /// <summary>
        /// A click on OK applies any pending change the same way Apply does, then hides the window
        /// and tears the view down. This only happens when the sender is a ButtonBasicText.
        /// </summary>
        private void ButtonBasicText2_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info();
            var button = sender as ButtonBasicText;
            if (button != null)
            {
                if (LayoutChanged)
                {
                    ApplyTopology();
                    MakeApplyButtonDisable();
                }
                Logger.Info("Clicked on OK Button");
                Window.Instance.Hide();
                OnDestroy();
            }
        }

        /// <summary>
        /// DestroyView detaches the view from its parent before disposing it. It then sets the
        /// caller's variable to null through ref, so calling it again on the same field does
        /// nothing.
        /// </summary>
        public static void DestroyView<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = default(T);
            }
        }

        /// <summary>
        /// OnDestroy unsubscribes the window key, proxy, topology, SSO and external-event handlers,
        /// disposes the template, and empties the data lists and the list bridge. It then advances
        /// the configuration state machine with SetDone and finishes the HOST_VIEW activity. Any
        /// exception is caught and logged, and steps after the failing one are skipped.
        /// </summary>
        public void OnDestroy()
        {
            try
            {
                Logger.Info("On Destroy called on destroy called on destory called");
                isDisConnectClicked = 0;
                Window.Instance.KeyEvent -= InstanceKeyEvent;
                McfProxy.Instance.ProxyEvent -= Instance_ProxyEvent;
                TopologyMediator.Instance.TopologyChangedEvent -= Instance_TopologyChangedEvent;
                SsoManager.Instance.SsoLoginEvent -= Instance_SsoLoginEvent;
                ExternEvent.EventNotifier.Instance.ExternEventIncome -= Instance_ExternEventIncome;
                template.Dispose();
                template = null;
                DestroyView(ref popupParent);
                dataList.Clear();
                discoveredDeviceTags.Clear();
                bridge.Clear();
                // The bridge is reset twice with an emptied dataList. Both times it receives an
                // empty collection.
                bridge.ResetData(dataList);
                dataList.Clear();
                bridge.ResetData(dataList);
                ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                McfProxy.Instance.FinishActivity(ClientActivity.HOST_VIEW);
            }
            catch
            {
                Logger.Info("Failed to change the state : exception in mcf ");
            }
        }

        /// <summary>
        /// Return pressed on the OK button runs the same steps as ApplyTopology inline, except that
        /// it leaves the layout manager's previous-layout fields untouched. It then hides the
        /// window and calls OnDestroy. Returning false leaves the key event unconsumed.
        /// </summary>
        private bool Button2_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    Logger.Info("OK  Button pressed");
                    {
                        if (LayoutChanged)
                        {
                            DeviceInformationList tempDeviceInformationList = new DeviceInformationList(_changedDeviceLayoutList.ToJson());
                            if (tempDeviceInformationList.MC_VERSION_LIST == null)
                            {
                                tempDeviceInformationList.MC_VERSION_LIST = new List<MCVersion>();
                            }
                            foreach (DeviceInformation device in tempDeviceInformationList.DEVICE_LIST)
                            {
                                var mcVersion = tempDeviceInformationList.MC_VERSION_LIST.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));
                                if (mcVersion == null)
                                {
                                    if (device.DEVICE_ID == hostId)
                                    {
                                        tempDeviceInformationList.MC_VERSION_LIST.Add(new MCVersion(device.DEVICE_ID, MCSpecification.MCProtocolVersion(), MCSpecification.MCSupportedFeatures()));
                                    }
                                    else
                                    {
                                        var recordedMcVersion = McfAgent.Instance.MCVersions.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));
                                        if (recordedMcVersion == null)
                                        {
                                            tempDeviceInformationList.MC_VERSION_LIST.Add(new MCVersion(device.DEVICE_ID, "0.0", new MCFeatures(0, 0, 0, 0, 0, 0, 0)));
                                        }
                                        else
                                        {
                                            tempDeviceInformationList.MC_VERSION_LIST.Add(recordedMcVersion);
                                        }
                                    }
                                }

                            }

                            Logger.Info("data after adding mcversion list");
                            Logger.Info(tempDeviceInformationList.ToJson());

                            LayoutManager.Instance.SetDeviceList(tempDeviceInformationList.DEVICE_LIST);
                            // As in ApplyTopology, the list returned from saving replaces the copy
                            // before it is sent and published.
                            tempDeviceInformationList = AppDataSerializer.SaveLayoutJsonFile(tempDeviceInformationList, true, true, false);

                            Logger.Info(tempDeviceInformationList.ToJson());
                            //send to all
                            foreach (string deviceId in McfAgent.Instance.connectedDevices.Keys)
                            {
                                Logger.Info("Send to : " + deviceId);
                                McfMultiControlMessage.Instance.SendMainchannelControl(tempDeviceInformationList, deviceId);
                            }
                            LayoutManager.Instance.PrintCrossArea();
                            MultiController.Instance.RunConnectionEvents();
                            TopologyMediator.Instance.UpdateTopology(this.ToString(), tempDeviceInformationList);
                            // The snapshot is refreshed before LayoutChanged is cleared, so it
                            // reflects the layout that was just sent.
                            updatePrevDeviceIconsAndList();
                            LayoutChanged = false;
                            MakeApplyButtonDisable();
                        }
                        Logger.Info("Clicked on OK Button");
                        Window.Instance.Hide();
                        OnDestroy();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The About button is disabled before the guide opens, so a second Execute while it is
        /// disabled does nothing. The guide is created with argument 1. The icon button and the
        /// host configuration view's SKIN and BODY areas are hidden behind the guide.
        /// </summary>
        private void ButtonBasicText1_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on Button - About Multi Control");
            if (!buttonBasicText1.Disabled)
            {
                buttonBasicText1.Disabled = true;
                Guide.GetInstance().CreateMain(1);
                iconButton.Hide();
                ConfigurationHandler.Instance.hostConfigurationView.template.GetAreaLayout("SKIN").Hide();
                ConfigurationHandler.Instance.hostConfigurationView.template.GetAreaLayout("BODY").Hide();
            }


        }
        /// <summary>
        /// Return on the About button opens the guide and hides the same areas as a click does, but
        /// without the Disabled check or disabling the button. Returning false leaves the key
        /// unconsumed.
        /// </summary>
        private bool Button1_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    Guide.GetInstance().CreateMain(1);
                    iconButton.Hide();
                    ConfigurationHandler.Instance.hostConfigurationView.template.GetAreaLayout("SKIN").Hide();
                    ConfigurationHandler.Instance.hostConfigurationView.template.GetAreaLayout("BODY").Hide();

                }
            }
            return false;
        }
        /// <summary>
        /// InstanceKeyEvent acts only on key-down while the current page is HOST; other keys and
        /// pages are only logged. Back normally hides the window and tears the view down. If the
        /// view was opened through the guide from the workspace, Back clears that flag, shows the
        /// "GUIDE" view instead of hiding the window, and then tears down. Home clears the flag,
        /// hides the window and tears down.
        /// </summary>
        public void InstanceKeyEvent(object sender, Window.KeyEventArgs e)
        {
            Logger.Info(currentPage + " - Current Page");
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back" && currentPage == Host_Current_Page.HOST && !MultiController.Instance.isActivatedThroughGuideFromWorkspace)
            {
                Logger.Debug("Return/Back Key Pressed- " + e.Key.KeyPressedName + " isActivatedThroughGuideFromWorkspace? " + MultiController.Instance.isActivatedThroughGuideFromWorkspace);
                Window.Instance.Hide();
                OnDestroy();
            }
            else if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back" && currentPage == Host_Current_Page.HOST && MultiController.Instance.isActivatedThroughGuideFromWorkspace)
            {
                Logger.Debug("Return/Back Key Pressed- " + e.Key.KeyPressedName + " isActivatedThroughGuideFromWorkspace? " + MultiController.Instance.isActivatedThroughGuideFromWorkspace);
                MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
                AppLauncher.ShowThisAppView("GUIDE");
                OnDestroy();
            }
            else if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Home" && currentPage == Host_Current_Page.HOST)
            {
                Logger.Debug("Return/Back Key Pressed- " + e.Key.KeyPressedName + " isActivatedThroughGuideFromWorkspace? " + MultiController.Instance.isActivatedThroughGuideFromWorkspace);
                MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
                Window.Instance.Hide();
                OnDestroy();
            }
        }
        /// <summary>
        /// While isTimerValidNow is set, a tick replaces the loading indicator with the no-device
        /// message, speaks it, and stops the timer. Returning true asks the timer to keep ticking,
        /// so while the flag is false the check runs again on the next tick.
        /// </summary>
        private bool timerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            if (isTimerValidNow)
            {
                loading.Hide();
                timer.Stop();
                Logger.Info("no device found condition add here....");
                NoDeviceFound.Show();
                Tts.Play(Resources.COM_SID_MC_CDNOV_NO_DEVICE_IS_AVAILABLE);
                tableContainer.UpdateLayout();
            }
            return true;
        }
        /// <summary>
        /// Ends the large loading animation and the main timer, shows the device list and its
        /// container in place of the loading and no-device views, and starts the small loading
        /// timer.
        /// </summary>
        private void timerTickSubsequentLaunch()
        {
            timerToStopBigAnimation.Stop();
            loading.Hide();
            NoDeviceFound.Hide();
            ConnectToContainer.Show();
            listDevice.Show();
            listDevice.UpdateLayout();
            tableContainer.UpdateLayout();
            timer.Stop();
            timerForLoadingSmall.Start();
        }
        /// <summary>
        /// Key events are passed to KeyEventProcesser only when the source is a ListV whose bridge
        /// is a ListVBridge. Any other source returns false, so the key is not consumed.
        /// </summary>
        private bool OnListVKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            ListV listV = source as ListV;
            if (listV is not null)
            {
                ListVBridge bridge = listV.GetBridge() as ListVBridge;
                if (bridge is not null)
                {
                    return KeyEventProcesser(listV, bridge, e);
                }
            }
            return false;
        }
        /// <summary>
        /// A click on the tile named "FirstSwitch" toggles the switch. The matching emitter is
        /// called only while its flag (vconfValueIs1 for on, vconfValueIs0 for off) is unset, and
        /// the flag is set right after. Each emitter receives false.
        /// </summary>
        private void TextTile_Execute(object source, Component.ExecuteEventArgs e)
        {
            Logger.Info("Mouse Event Received");
            TextTileSingleLine textTileSingleLine = source as TextTileSingleLine;
            if (textTileSingleLine is not null)
            {
                if (textTileSingleLine.Name == "FirstSwitch")
                {
                    switchControl.Checked = !switchControl.Checked;
                    if (switchControl.Checked)
                    {
                        if (!vconfValueIs1)
                        {
                            trueEmitter(false);
                            vconfValueIs1 = true;
                        }
                    }
                    else
                    {
                        if (!vconfValueIs0)
                        {
                            falseEmitter(false);
                            vconfValueIs0 = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Speaks the mouse-only notice and shows it as a toast centered on the SKIN area. For
        /// example, an area at screen X 100 with width 800 gives X = 100 + 800 / 2 = 500; Y is
        /// worked out the same way from the top edge and height.
        /// </summary>
        private void CreateDimLayout()
        {
            Tts.Play(Resources.COM_SID_MC_CDNOV_THIS_SETUP_IS_ONLY_AVAILABLE_BY_MOUSE);
            float XPosition = (template.GetAreaLayout("SKIN").ScreenPosition.X + (template.GetAreaLayout("SKIN").SizeWidth / 2));
            float YPosition = (template.GetAreaLayout("SKIN").ScreenPosition.Y + (template.GetAreaLayout("SKIN").SizeHeight / 2));
            ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_THIS_SETUP_IS_ONLY_AVAILABLE_BY_MOUSE, XPosition, YPosition);
        }
    }
}
