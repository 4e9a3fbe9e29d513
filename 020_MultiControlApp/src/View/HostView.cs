/*
 * Builds and drives the main host screen of the multi-control app and keeps its device list in
 * step with device events. The constructor subscribes to proxy, topology, sign-in, external and
 * wallpaper events, sets layout parameters, builds the main UI and, when devices are already
 * connected, fills the list from the proxy's connected map. Device events from McfProxy go through
 * Instance_ProxyEvent to handlers that keep discoveredDeviceTags (rows shown, keyed by device id)
 * and deviceLostTags (devices lost while still connected or connecting) matched with the list
 * bridge. External events update the multi-control switch and resize the host icon when
 * orientation changes. The handlers use bridge, listDevice and dataList, so these must be set up
 * before any event arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Sso;

using Tizen.TV.Service.SourceList;
using Tizen.TV.UIFW.UIConfig;
using MultiControlApp.Common;
using MultiControlApp.MCF;
using MultiControlApp.Mediator;
using MultiControlApp.MultiControl;
using Quavilor.Tizen.Mcf;
using Tizen.Network.Connection;
using MultiControlApp.Util;
using TextResources = MultiControlAppResources.TextResources.Resources;
using MultiControlApp.Data;
using Application = Tizen.Applications.Application;
using Buffer = System.Buffer;
using Device = Quavilor.Tizen.Mcf.Device;
using DeviceInfo = MultiControlApp.MCF.DeviceInfo;
using Timer = Tizen.NUI.Timer;
using Logger = MultiControlApp.Common.Logger;
using Tizen.TV.Logger;
using Tizen.Network.Bluetooth;
using MultiControlApp.Popups;
using ExternEvent = MultiControlApp.ExternEvent;

namespace MultiControlApp.View
{
    /// <summary>
    /// It is the main page in the Application
    /// </summary>
    internal sealed partial class HostView
    {
        #region Initializations

        /// <summary>
        /// Its alignment is switched on orientation change: TOPCENTER in landscape, BOTTOMCENTER in
        /// portrait.
        /// </summary>
        public Layout SkinContainer { get; private set; }

        /// <summary>
        /// Its alignment is switched on orientation change: VCENTER in landscape, BOTTOMCENTER in
        /// portrait.
        /// </summary>
        public Layout BodyContainer { get; private set; }
        private MultiControlApp.Common.MCResourceManager resourceManager;
        /// <summary>
        /// Static and captured from the constructing thread, so it is shared by every instance and
        /// the most recently constructed view overwrites it.
        /// </summary>
        private static System.Threading.SynchronizationContext synchronizationContext;
        /// <summary>
        /// Maps device id to the ItemData shown in the list; used to skip repeated found events and
        /// to find the row to drop when a disconnected device is lost.
        /// </summary>
        private readonly Hashtable discoveredDeviceTags = new Hashtable();
        /// <summary>
        /// Maps device id to an ItemData for devices reported lost while connected or connecting;
        /// an entry is cleared when the device is found again or lost while disconnected.
        /// </summary>
        private readonly Hashtable deviceLostTags = new Hashtable();

        //Copy for deviceInfo of connecting device information came in DEVICE_CONNECTING
        private DeviceInfo connectingDevice = null;

        Layout ImageContainer;
        Layout DeviceContainer;


        //MonitorImage Container  
        ImageBox imageBoxMonitor;

        readonly TizenSynchronizationContext context;
        public Layer hostLayer = new Layer();

        TextBox textDynamicArea;
        Layout textContainer;
        TextBox tooltipDefaultMonitorImage;

        ImageBox imageBoxMobile;

        ImageBox connectedDeviceIcon;
        /// <summary>
        /// Together with vconfValueIs0 this records the last multi-control status seen. Both start
        /// true, so the first status event of either value fires no emitter, and only a later
        /// change does. Example: events 0 then 1 give no emit for 0, then trueEmitter for 1.
        /// </summary>
        private bool vconfValueIs1 = true;
        private bool vconfValueIs0 = true;
        public ButtonBasicIcon iconButton = null;

        #endregion Initializations

        #region Host Template

        public Template template;
        public ListV listDevice;
        public List<ItemData> dataList;
        public ListVBridge bridge;
        private Layout header02ComponentLayout = null;
        TextBox NeckComponent;
        Header header01;
        TextBox TopComponent;
        public ButtonBasicText buttonBasicText1;
        public ButtonBasicText buttonBasicText2;
        string neckComponentContent = "";
        RootLayout popupParent = null;
        private ListV selectedList;
        public TextTileSingleLine textTile;
        public Switch switchControl;
        Layout ConnectToContainer;
        Loading loadingSmall;
        TextBox ConnectTo;
        Layout multiSwitch;
        Layout tableContainer;
        private Loading loading;

        private bool loginState;
        private Tooltip tooltip;
        private Tooltip tooltipApplyButton;
        private Tooltip tooltipResetButton;
        private TextBox NoDeviceFound;
        Layout ContainerForNeckComponent;
        private const string LanguageKey = "db/menu_widget/language";

        //Device Name from which user with login into the device
        private const string VCONF_KET_DEVICE_NAME = "db/menu/network/devicename/tv_name";

        //Host And DefaulHost index For Differntiating
        private static int host_index;
        /// <summary>
        /// Key into connectedDeviceIcons used to find the host icon when orientation changes.
        /// </summary>
        private string hostId = "";



        //Scaling factor added to image height and width for customization
        float scaling_factor;
        /// <summary>
        /// Set to 12 in Initialize_Layout_Params and copied into scaling_factor there.
        /// </summary>
        float default_scaling_factor;

        //portioning factor for header column and device column
        float layout_frame_ratio;
        /// <summary>
        /// Big timer of 17000 ms; the first found device stops it while multi-control is on, and
        /// timerToStopBigAnimation is started in its place.
        /// </summary>
        Timer timer = new Timer(17000);
        /// <summary>
        /// 3000 ms timer started when the 17000 ms timer is stopped on device discovery.
        /// </summary>
        Timer timerToStopBigAnimation = new Timer(3000);
        Timer timerToResetDisconnectFlag = new Timer(3000);
        bool isOverLapPossibleHere = true;



        //This variable is to record the  devices currently in connected state
        public Hashtable connectedDeviceIcons = new Hashtable();
        public Hashtable prevConnectedDeviceIcons = new Hashtable();
        public Hashtable connectedDeviceThumbNails = new Hashtable();

        //Record the layout border values

        private margin Layout_Border = new margin();

        private PanGestureDetector panGestureDetectorhost;
        private PanGestureDetector panGestureDetectordefaulthost;
        /// <summary>
        /// Four extra detectors, all wired to the same Detected handler as the host and
        /// default-host detectors.
        /// </summary>
        private PanGestureDetector[] pan_gesture_list;
        Position movedIconPosition;

        private FluxAnimation flickAnimation = new FluxAnimation();

        private Layout devicePlusButtonContainer;
        private Layout deviceContainerParent;
        private Layout buttonContainerParent = null;
        private Layout resetButtonLayout;
        #endregion Host Template

        private ButtonBasicIcon resetButton;
        private Layout applyButtonLayout;
        private ButtonBasicIcon applyButton;
        private string resetButtonUrl;
        private string applyButtonUrl;
        private string resetDimButtonUrl;
        private string applyDimButtonUrl;

        Layout loadingSmallContainer;

        private DeviceInformationList _changedDeviceLayoutList = null;
        private DeviceInformationList _prevDeviceLayoutList = null;
        private bool applyButtonEnabled = false;
        private bool RTL = false;

        private bool isVoiceGuideForMultiControlButtonEnable = false;

        private bool LayoutChanged = false;
        /// <summary>
        /// Divisors applied to the device profile size when the host icon is resized for landscape
        /// or portrait.
        /// </summary>
        private int landscape_scaling_factor = 6, portrait_scaling_factor = 8;
        private bool isTimerValidNow = true;
        private UpdatingPopup cancelpopup;
        /// <summary>
        /// 10000 ms timer that is stopped once the device list becomes empty.
        /// </summary>
        Timer timerForLoadingSmall = new Timer(10000);
        bool isShowingLoadingSmall = true;
        /// <summary>
        /// Zero means the big timer has not yet been swapped for the short one; the increment after
        /// the swap stops it from happening again, and emptying the list resets it so the next
        /// discovery swaps again.
        /// </summary>
        int counterToDisposeBigTimer = 0;
        /// <summary>
        /// Reset to 0 after each connecting or connected event.
        /// </summary>
        int isDisConnectClicked = 0;
        public bool iscancelpopupshown = false;
        /// <summary>
        /// Multiplied by the icon height to give the frame height in landscape; shellRatioPortrait
        /// does the same in portrait.
        /// </summary>
        private float shellRatioLandscape = MCResourceManager.Instance.hostViewResource.shellThicknessRatioLandscape;
        private float shellRatioPortrait = MCResourceManager.Instance.hostViewResource.shellThicknessRatioPortrait;

        /// <summary>
        /// Constructor
        /// </summary>
        public HostView()
        {
            // Must be set before Initialize_Layout_Params, which builds the icon paths from its
            // ResourcePath.
            resourceManager = MCResourceManager.Instance;
            MCF.McfProxy.Instance.ProxyEvent += Instance_ProxyEvent;

            // Captured after the first subscription and before the UI is built.
            synchronizationContext = System.Threading.SynchronizationContext.Current;
            TopologyMediator.Instance.TopologyChangedEvent += Instance_TopologyChangedEvent;
            SsoManager.Instance.SsoLoginEvent += Instance_SsoLoginEvent;
            ExternEvent.EventNotifier.Instance.ExternEventIncome += Instance_ExternEventIncome;
            MultiController.Instance.WallpaperChangedEvent += Instance_WallpaperChangedEvent;
            // Runs before CreateMain so RTL, the gesture detectors, the border box and the icon
            // paths are already set when the UI is built.
            Initialize_Layout_Params();

            CreateMain(MultiController.Instance.MultiControlStatus);

            // The constructor passes true as the second argument, while the MCF_AVAILABLE event
            // path passes false.
            if (McfProxy.Instance.IsMcfAvailable())
                HandleMcfAvailable("Launch by Construtcor", true);

            // On a later launch with devices already connected in the agent, the list is filled
            // from the proxy's connected map before any found event arrives.
            if (McfAgent.Instance.connectedDevices.Count > 0)
            {
                InitLayoutOnSubsequentLaunch();
                Hashtable connected_device_hashmap = McfProxy.Instance.GetConnectedDevices();
                foreach (string key in connected_device_hashmap.Keys)
                {
                    Logger.Info(connected_device_hashmap[key]?.ToString() + " " + key + " myself connected");
                    // Each key of the connected map is used as the device id for this lookup.
                    DeviceInfo connectedDevice = McfProxy.Instance.GetConnectedDeviceInfo(key);

                    try
                    {
                        // Built with the connected status text, unlike newly found devices, which
                        // get the disconnected text.
                        ItemData itemdata = new ItemData(0, connectedDevice.Name, TextResources.COM_SID_CONNECTED, connectedDevice.Type, connectedDevice.Address);
                        // Hashtable.Add throws on an existing key; the catch below logs it as a
                        // duplicate, so a device already listed is not added to the bridge twice.
                        discoveredDeviceTags.Add(connectedDevice.DeviceId, itemdata);
                        bridge.AddData(0, itemdata);
                        bridge.NotifyDataAdded(0, 1);
                        listDevice.UpdateLayout();
                        // After the insert, every row from 0 to dataList.Count-1 is notified as
                        // changed so all visible items refresh.
                        for (int i = 0; i < dataList.Count; i++)
                        {
                            bridge.NotifyDataChanged(0, i, 1);
                        }
                    }
                    catch
                    {
                        Logger.Error("duplicate");
                    }
                }
                timerTickSubsequentLaunch();
                Logger.Info("Setting Focus");
                // Focus goes to the switch tile once the connected devices are listed.
                SAFFocusMgr.GetInstance().SetFocus(textTile);
            }
        }

        private void Initialize_Layout_Params()
        {
            Logger.Info("Initializing layout params");

            // RTL is only ever set to true here; it keeps its false default otherwise.
            UIDirection direction = SystemProperty.Instance.UIDirection;
            if (direction == UIDirection.RIGHT_TO_LEFT)
                RTL = true;

            Logger.Debug("Is Right to left enabled/disabled RTL variable  " + RTL.ToString() + " system" + SystemProperty.Instance.UIDirection.ToString()); ;
            // Host, default-host and the four listed detectors all share
            // PanGestureDetector_Detected as their handler.
            panGestureDetectorhost = new PanGestureDetector();
            panGestureDetectorhost.Detected += PanGestureDetector_Detected;

            panGestureDetectordefaulthost = new PanGestureDetector();
            panGestureDetectordefaulthost.Detected += PanGestureDetector_Detected;

            pan_gesture_list = new PanGestureDetector[4];
            for (int i = 0; i < 4; i++)
            {
                pan_gesture_list[i] = new PanGestureDetector();
                pan_gesture_list[i].Detected += PanGestureDetector_Detected;
            }

            // Trace: TOP -130, LEFT 0, RIGHT 776, BOTTOM -130+432 = 302, CENTREX (0+776)/2 = 388,
            // CENTREY (-130+302)/2 = 86.
            Layout_Border.TOP = -130;
            Layout_Border.LEFT = 0;
            Layout_Border.RIGHT = Layout_Border.LEFT + 776;
            Layout_Border.BOTTOM = Layout_Border.TOP + 432;
            Layout_Border.CENTREX = (Layout_Border.LEFT + Layout_Border.RIGHT) / 2;
            Layout_Border.CENTREY = (Layout_Border.TOP + Layout_Border.BOTTOM) / 2;

            default_scaling_factor = 12.0f;
            layout_frame_ratio = 0.15f;
            scaling_factor = default_scaling_factor;

            // Normal and dim variants of the reset and apply icons are built from the resource
            // path.
            resetButtonUrl = (this.resourceManager.ResourcePath + "/images/I_icon_reset.svg");
            applyButtonUrl = (this.resourceManager.ResourcePath + "/images/I_icon_apply.svg");
            resetDimButtonUrl = (this.resourceManager.ResourcePath + "/images/I_icon_reset_dim.svg");
            applyDimButtonUrl = (this.resourceManager.ResourcePath + "/images/I_icon_apply_dim.svg");
        }

        /// <summary>
        /// This method will be called upon many external events with event argument for type of event
        /// </summary>
        /// <param name="type">  EventType of the external event</param>
        /// <param name="iValue">Integer value</param>
        /// <param name="sValue">String value</param>
        /// 
        private void Instance_ExternEventIncome(ExternEvent.EventType type, int iValue, string sValue)
        {
            Logger.Info($"t:{type.ToString()} i:{iValue} s:{sValue}");

            // Only MULTICONTROLSTATUS and ORIENTATION do work; every other type falls through to
            // break.
            switch (type)
            {
                case ExternEvent.EventType.MCCONNCECTION:

                    break;
                case ExternEvent.EventType.MULTIWINDOW:

                    break;
                case ExternEvent.EventType.MULTICONTROLSTATUS:
                    try
                    {
                        Logger.Info("Vconf changed externally");
                        // Zero means multi-control is off; any other value is treated as on.
                        if (iValue == 0)
                        {
                            // The emitter only fires when the previous status was not already 0,
                            // so a repeated 0 does not emit again.
                            if (vconfValueIs0 == false)
                            {
                                falseEmitter(true);
                                Logger.Info("false");
                            }
                            // The switch is only set when it differs from the new status.
                            if (switchControl.Checked)
                                switchControl.Checked = false;

                            vconfValueIs1 = false;
                            vconfValueIs0 = true;
                        }
                        else
                        {

                            // Mirrors the off branch: trueEmitter fires only when the previous
                            // status was not already on.
                            if (vconfValueIs1 == false)
                            {
                                trueEmitter(true);
                                Logger.Info("true");
                            }
                            if (switchControl.Checked == false)
                                switchControl.Checked = true;
                            vconfValueIs1 = true;
                            vconfValueIs0 = false;

                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as the switch not being built yet, is logged here and
                        // does not reach the event notifier.
                        Logger.Error("Exception occurred in Updating MULTICONTROLSTATUS " + ex.Message + " " + ex.StackTrace);
                    }
                    break;
                case ExternEvent.EventType.CLIPBOARDINSERT:

                    break;
                case ExternEvent.EventType.RECALL:

                    break;
                case ExternEvent.EventType.SSOLOGINSTATECHANGE:

                    break;
                case ExternEvent.EventType.HDMISTATUS:
                case ExternEvent.EventType.USBSTATUS:
                case ExternEvent.EventType.POWERSTATUS:
                case ExternEvent.EventType.UNKNOWN:
                    {
                        break;
                    }
                case ExternEvent.EventType.ORIENTATION:
                    try
                    {
                        Tizen.TV.FLUX.Component.ImageBox iconHost;
                        // With any connected icon, the host icon is looked up by hostId; without
                        // one, the monitor image is used. If hostId is not in the table, iconHost
                        // is null and nothing is resized.
                        if (connectedDeviceIcons.Count > 0)
                        {
                            iconHost = (Tizen.TV.FLUX.Component.ImageBox)connectedDeviceIcons[hostId];
                        }
                        else
                        {
                            iconHost = imageBoxMonitor;
                        }
                        int width_val, height_val;
                        if (iconHost != null)
                        {
                            ExternEvent.OrientationState state = ExternEvent.EventNotifier.Instance.Proxy.GetOrientationState();
                            if (state == ExternEvent.OrientationState.Landscape)
                            {
                                BodyContainer.LayoutParam.Align = Aligns.VCENTER;
                                SkinContainer.LayoutParam.Align = Aligns.TOPCENTER;
                                // Example for a 1920 by 1080 landscape profile: width 1920/6+1 =
                                // 321, height 1080/6+1 = 181, using integer division.
                                width_val = DeviceProfile.Instance.GetLandScapeWidth() / landscape_scaling_factor + 1;
                                height_val = DeviceProfile.Instance.GetLandScapeHeight() / landscape_scaling_factor + 1;
                            }
                            else
                            {
                                BodyContainer.LayoutParam.Align = Aligns.BOTTOMCENTER;
                                SkinContainer.LayoutParam.Align = Aligns.BOTTOMCENTER;
                                // Portrait swaps the axes and uses divisor 8: for 1920 by 1080,
                                // height 1920/8+1 = 241 and width 1080/8+1 = 136.
                                height_val = DeviceProfile.Instance.GetLandScapeWidth() / portrait_scaling_factor + 1;
                                width_val = DeviceProfile.Instance.GetLandScapeHeight() / portrait_scaling_factor + 1;
                            }

                            iconHost.SizeWidth = width_val;
                            iconHost.SizeHeight = height_val;
                            // The frame image is a child named "frame" of the icon; without it,
                            // only the icon itself is resized.
                            ImageBox shell = (ImageBox)iconHost.FindChildByName("frame");

                            if (shell != null)
                            {
                                if (state == ExternEvent.OrientationState.Landscape)
                                {
                                    shell.ResourceUrl = Application.Current.DirectoryInfo.Resource + "/thumbnails/Monitor.png";
                                    // The frame image URL always changes, but the frame is resized
                                    // only when the monitor image also has a frame child, even
                                    // when iconHost is a connected icon.
                                    if (imageBoxMonitor.FindChildByName("frame") != null)
                                    {
                                        shell.SizeWidth = width_val;
                                        // Frame height is the icon height scaled by the landscape
                                        // shell ratio, and its width matches the icon.
                                        shell.SizeHeight = height_val * shellRatioLandscape;
                                    }
                                }
                                else
                                {
                                    shell.ResourceUrl = Application.Current.DirectoryInfo.Resource + "/thumbnails/Monitor_Portrait.png";
                                    if (imageBoxMonitor.FindChildByName("frame") != null)
                                    {
                                        shell.SizeWidth = width_val;
                                        // Same as landscape but scaled by the portrait shell
                                        // ratio.
                                        shell.SizeHeight = height_val * shellRatioPortrait;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception occurred in Updating Orientation of default host icon " + ex.Message + " " + ex.StackTrace);
                    }
                    break;

            }
        }

        /// <summary>
        /// This function handles the McF wrapper events for Device  Found,Lost,Connecting,Connected and Disconnected
        /// </summary>
        /// <param name="evt"> Type of event McfProxyEvent</param>
        /// <param name="deviceInfo">Details of device from which event is comming from</param>
        private void Instance_ProxyEvent(McfProxyEvent evt, DeviceInfo deviceInfo, ExtraReason reason = ExtraReason.NOT_USED)
        {
            Logger.Info(evt.ToString() ?? "");
            // Routes each proxy event to its handler; an event type with no case is ignored.
            switch (evt)
            {
                case McfProxyEvent.DEVICE_FOUND:
                    HandleFoundedDevice(deviceInfo);
                    break;
                case McfProxyEvent.DEVICE_LOST:
                    HandleLostedDevice(deviceInfo);
                    break;
                case McfProxyEvent.DEVICE_CONNECTING:
                    HandleDeviceConnecting(deviceInfo);
                    // The disconnect flag is cleared only after the connecting handler has run.
                    isDisConnectClicked = 0;
                    break;
                case McfProxyEvent.DEVICE_CONNECTED:
                // An accepted connection is handled the same way as a plain connection.
                case McfProxyEvent.DEVICE_CONNECTED_ACCEPTED:
                    HandleDeviceConnected(deviceInfo);
                    isDisConnectClicked = 0;
                    break;
                case McfProxyEvent.DEVICE_DISCONNECTED:
                case McfProxyEvent.DEVICE_DISCONNECTED_REJECTED:
                    // The extra reason is passed through only for disconnect events.
                    HandleDeviceDisconnected(deviceInfo, reason);
                    break;
                case McfProxyEvent.MCF_AVAILABLE:
                    // The event path passes false, unlike the constructor's call, which passes
                    // true.
                    HandleMcfAvailable("MCFProxyEvent", false);
                    break;
                case McfProxyEvent.MCF_UNAVAILABLE:
                    HandleMcfUnavailable();
                    break;

            }
        }

        /// <summary>
        /// This fucnction will handle the device found event from mcf proxy wrapper
        /// </summary>
        private void HandleFoundedDevice(DeviceInfo deviceInfo)
        {
            Logger.Debug($"DeviceID: {deviceInfo.DeviceId}" + $" Device Name: {deviceInfo.Name}" + $" Device Type: {deviceInfo.Type}");

            // Monitors are never listed.
            if (deviceInfo.Type == "Monitor")
                return;

            // Only these four types are listed; any other type is ignored with no log beyond the
            // debug line.
            if (deviceInfo.Type == "Phone"
                || deviceInfo.Type == "Tablet"
                || deviceInfo.Type == "TV"
                || deviceInfo.Type == "Projector")
            {
                try
                {
                    count++;
                    Logger.Debug("Trying to add to hash map -> "+deviceInfo.DeviceId + " "+deviceInfo.Name + " "+deviceInfo.Type);
                    // Newly found devices start with the disconnected status text.
                    ItemData itemdata = new ItemData(0, deviceInfo.Name, TextResources.COM_MIS_TEXT_DISCONNECTED_P, deviceInfo.Type, deviceInfo.Address);
                    // Runs before the duplicate check, so a device found again is cleared from the
                    // lost list even when its row is still shown.
                    if (deviceLostTags.ContainsKey(deviceInfo.DeviceId))
                    {
                        RemoveDeviceFromLostList(deviceInfo);
                    }
                    // A repeated found event for a listed device returns here, leaving the list
                    // and timers unchanged.
                    if (discoveredDeviceTags.ContainsKey(deviceInfo.DeviceId))
                    {
                        //Its already in list skip pushing into the list
                        return;
                    }

                    discoveredDeviceTags.Add(deviceInfo.DeviceId, itemdata);
                    countaftertry++;
                    bridge.AddData(0, itemdata);
                    bridge.NotifyDataAdded(0, 1);
                    listDevice.UpdateLayout();
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        bridge.NotifyDataChanged(0, i, 1);
                    }

                    Logger.Debug("-- done -- DEVICE_FOUND");
                    // Set on every newly added device.
                    isTimerValidNow = false;
                    // The timer swap happens once while multi-control is on;
                    // counterToDisposeBigTimer blocks later swaps until the list is emptied.
                    if (MultiController.Instance.MultiControlStatus && counterToDisposeBigTimer == 0)
                    {
                        Logger.Info("Big timer stop : Other timer start");
                        timer.Stop();
                        timerToStopBigAnimation.Start();
                        counterToDisposeBigTimer++;
                    }
                }
                catch
                {
                    // Any exception in the block lands here, not only a duplicate key.
                    Logger.Error("duplicate");
                }
            }
        }

        private void InsertDeviceInLostList(DeviceInfo deviceInfo, string state)
        {
            // Records the device under its id with the given state text.
            Logger.Info($"[{deviceInfo.Address}][{deviceInfo.DeviceId}][{deviceInfo.Name}] insert in Lost list");
            ItemData item = new ItemData(0, deviceInfo.Name, state, deviceInfo.Type, deviceInfo.Address);
            // Indexer assignment overwrites an existing entry, so a repeated loss does not throw
            // as Add would.
            deviceLostTags[deviceInfo.DeviceId] = item;
        }


        private void RemoveDeviceFromLostList(DeviceInfo deviceInfo)
        {
            Logger.Info($"[{deviceInfo.Address}][{deviceInfo.DeviceId}][{deviceInfo.Name}] remove from the Lost list");
            // Hashtable.Remove does nothing when the key is absent, so this is safe to call for
            // devices never recorded as lost.
            deviceLostTags.Remove(deviceInfo.DeviceId);
        }

        /// <summary>
        /// This method will be called upon Lost event received from proxy wrapper
        /// </summary>
        /// <param name="deviceInfo"> Device information Object containing all info about the DEVICE</param>
        private void HandleLostedDevice(DeviceInfo deviceInfo)
        {
            Logger.Debug($"[{deviceInfo.Address}][{deviceInfo.DeviceId}][{deviceInfo.Name}] is lost");

            // Same four types as the found handler; losses of other types are ignored.
            if (deviceInfo.Type == "Phone"
                || deviceInfo.Type == "Tablet"
                || deviceInfo.Type == "TV"
                || deviceInfo.Type == "Projector")
            {
                try
                {
                    Hashtable connected_device_hashmap = McfProxy.Instance.GetConnectedDevices();
                    Logger.Info("connectedHashMap count = "+connected_device_hashmap.Count);
                    // The test inside uses the lost device's id rather than the loop key, so every
                    // pass gives the same answer; an empty connected map skips the test and goes
                    // on to the connecting check.
                    foreach (object keyinhashmap in connected_device_hashmap.Keys)
                    {
                        if (connected_device_hashmap.ContainsKey(deviceInfo.DeviceId))
                        {
                            Logger.Info("Device is not to be removed from list because it is still connected");
                            // A lost but still connected device keeps its row, and the loss is
                            // recorded with the connected text.
                            InsertDeviceInLostList(deviceInfo, TextResources.COM_SID_CONNECTED);
                            return;
                        }
                    }
                    Logger.Info("Device Lost is not in Connected State, check if Connecting or Disconnected");

                    // A device lost mid-connection also keeps its row and is recorded with the
                    // "Connecting" state.
                    if (connectingDevice != null && connectingDevice.DeviceId == deviceInfo.DeviceId)
                    {
                        Logger.Info("Device Lost found for the device which is in connecting state... save the lost record" + deviceInfo.DeviceId);
                        InsertDeviceInLostList(deviceInfo, "Connecting");
                        return;
                    }
                    Logger.Info("Device Lost found for the device which is in Disconnected state probably" + deviceInfo.DeviceId);
                    // Only a device neither connected nor connecting is cleared from the lost list
                    // and removed from view.
                    RemoveDeviceFromLostList(deviceInfo);

                    // The item is read before removal so its row position can be found in
                    // dataList.
                    ItemData itemdata = (ItemData)discoveredDeviceTags[deviceInfo.DeviceId];
                    discoveredDeviceTags.Remove(deviceInfo.DeviceId);

                    Logger.Info(dataList.IndexOf(itemdata) + " -> Lost Device Tag");
                    // The row index comes from searching dataList for the stored item; the rows
                    // are then all notified as changed.
                    bridge.RemoveData(0, dataList.IndexOf(itemdata), 1);
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        bridge.NotifyDataChanged(0, i, 1);
                    }
                    // When the last row goes, the list is swapped for the no-device text, the
                    // loading timer stops, the timer-swap counter resets so the next discovery
                    // swaps timers again, and focus returns to the switch tile.
                    if (dataList.Count == 0)
                    {
                        listDevice.Hide();
                        NoDeviceFound.Show();
                        ConnectToContainer.Hide();
                        tableContainer.UpdateLayout();
                        timerForLoadingSmall.Stop();
                        counterToDisposeBigTimer = 0;
                        SAFFocusMgr.GetInstance().SetFocus(textTile);
                    }

                }
                catch (Exception e)
                {
                    Logger.Error("Exception in HandleLostedDevice  = " + e.Message + "stack " + e.StackTrace);
                }
            }
        }
    }
}
