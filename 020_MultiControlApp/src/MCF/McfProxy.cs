/*
 * Sits between McfAgent and the rest of the app as a lazily created singleton. It subscribes to
 * the agent's connection, service and discovery events, turns each into a DeviceInfo and re-raises
 * it through ProxyEvent, while keeping its own table of connected-device details keyed by device
 * id. Discovery scanning runs under scanLock; a one-shot timer ends gesture-triggered scans.
 * Connection requests pick one of three Wi-Fi Direct session policies from the current link state.
 * The remaining methods resolve device ids to peer addresses through the agent's util object and
 * send AP-switching, network, device and status messages.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.ExternEvent;
using MultiControlApp.MultiControl;
using MultiControlApp.Mediator;
using MultiControlApp.Popups;
using MultiControlApp.SYSTEM;
using MultiControlApp.Util;
using MultiControlApp.View;
using MultiControlAppResources.TextResources;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Tizen.NUI;
using Quavilor.Tizen.Mcf;
using DeviceType = MultiControlApp.Common.DeviceType;

namespace MultiControlApp.MCF
{
    internal class McfProxy
    {
        /// <summary>
        /// Default scan length in seconds for ScanNearBy; StartScan multiplies it by 1000, so 180
        /// becomes a timer due time of 180000 ms.
        /// </summary>
        private const int defaultScanTimeout = 180;
        /// <summary>
        /// Raised with the proxy event kind, the affected device (or dummyDeviceInfo for
        /// service-level events) and a converted reason; the constructor adds McfProxy_ProxyEvent
        /// to it first.
        /// </summary>
        public event McfProxyEventHandler ProxyEvent;
        /// <summary>
        /// Placeholder DeviceInfo built with false, passed for events with no real device and
        /// returned by GetConnectedDeviceInfo when its lookup throws.
        /// </summary>
        private readonly DeviceInfo dummyDeviceInfo;
        /// <summary>
        /// Set only for scans started by GestureConnection; the timer callback compares itself to
        /// this field so a replaced or cleared timer does nothing when it fires.
        /// </summary>
        private System.Threading.Timer scanTimer;
        private McfAgent mcfAgent;
        /// <summary>
        /// Item1 is whether discovery is running and Item2 is who started it; realStopScan and a
        /// failed StartDiscovery both reset it to (false, Unknown).
        /// </summary>
        public (bool, ScanBy) ScanStatus { get; set; } = (false, ScanBy.Unknown);
        /// <summary>
        /// Guards ScanStatus and scanTimer across StartScan, the timer callback and StopScan(true),
        /// which can run on different threads.
        /// </summary>
        private readonly object scanLock = new object();

        /// <summary>
        /// Device ids with a pending AP-switching request; being a HashSet, adding the same id
        /// twice keeps one entry. Consumed by McfProxy_ProxyEvent.
        /// </summary>
        private static readonly HashSet<string> apSwitchingTicket = new HashSet<string>();
        /// <summary>
        /// Device ids with a pending P2P connection request, consumed the same way as
        /// apSwitchingTicket.
        /// </summary>
        private static readonly HashSet<string> p2pConnectionTicket = new HashSet<string>();

        private static McfProxy _instance = null;
        public static McfProxy Instance
        {
            // Creates the proxy, and with it the agent subscriptions, on first access.
            get { return _instance ?? (_instance = new McfProxy()); }
        }

        /// <summary>
        /// Because the constructor subscribes this handler before anyone else can reach the
        /// instance, it runs first among ProxyEvent handlers. Only DEVICE_DISCONNECTED_REJECTED is
        /// acted on: if the id is in either ticket set it is removed from both and a
        /// connection-failed toast is shown. For example, after AddP2pTicket("A"), a rejection for
        /// "A" shows the toast once; a second rejection for "A" finds no ticket and stays silent.
        /// </summary>
        private void McfProxy_ProxyEvent(McfProxyEvent evt, DeviceInfo deviceInfo, ExtraReason reason)
        {
            if (evt == McfProxyEvent.DEVICE_DISCONNECTED_REJECTED)
            {
                Logger.Debug("check connection failed: apSw " + apSwitchingTicket.FirstOrDefault() + " p2p " + p2pConnectionTicket.FirstOrDefault());
                string deviceId = deviceInfo.DeviceId;
                if (apSwitchingTicket.Contains(deviceId) || p2pConnectionTicket.Contains(deviceId))
                {
                    apSwitchingTicket.Remove(deviceId);
                    p2pConnectionTicket.Remove(deviceId);
                    ToastPopup.Instance.Show(Resources.TV_SID_MC_CEAUG_MULTI_CONTROL_CONNECTION_FAILED);
                }
            }
        }

        /// <summary>
        /// Wires the proxy to the agent's instance event and to its two static discovery events, so
        /// agent notifications start flowing as soon as Instance is first read.
        /// </summary>
        private McfProxy()
        {
            Logger.Start();
            dummyDeviceInfo = new DeviceInfo(false);
            mcfAgent = McfAgent.Instance;
            mcfAgent.McfEvent += Instance_McfEvent;
            McfAgent.DeviceDiscoveredEvent += Instance_DeviceDiscoveredEvent;
            McfAgent.DeviceLostEvent += Instance_DeviceLostEvent;
            ProxyEvent += McfProxy_ProxyEvent;
            Logger.End();
        }

        /// <summary>
        /// Proxy-side record of connected devices keyed by device id, filled on
        /// CONNECTED/CONNECTED_ACCEPTED and cleared on DISCONNECTED/DISCONNECTED_REJECTED.
        /// Hashtable.Add throws on a duplicate key, so the first entry for an id is kept.
        /// </summary>
        Hashtable connectedDeviceInformationList = new Hashtable();

        /// <summary>
        /// Translates each McfAgentEvent into the matching McfProxyEvent, builds a DeviceInfo from
        /// the data tuple, and updates connectedDeviceInformationList before raising ProxyEvent so
        /// handlers already see the new table state. RequestConnection also calls it directly with
        /// null data to report a refusal.
        /// </summary>
        private void Instance_McfEvent(McfAgentEvent mcfEvent, object data, object extra)
        {
            Logger.Info($"McfProxy will handle {mcfEvent}");
            // Extract device information first
            string deviceId = string.Empty;
            string deviceAddress = string.Empty;
            string deviceName = string.Empty;
            string deviceType = string.Empty;

            // Matches any object exposing four string items; null data, or a tuple with a null or
            // non-string item, fails the match and leaves all four values empty.
            if (data is (string id, string address, string name, string type))
            {
                deviceId = id;
                deviceAddress = address;
                deviceName = name;
                deviceType = type;
            }

            switch (mcfEvent)
            {
                // A duplicate id makes Add throw; the exception is logged and the event is still
                // raised with the new DeviceInfo.
                case McfAgentEvent.DEVICE_CONNECTED:
                    DeviceInfo device = new DeviceInfo(true)
                    {
                        DeviceId = deviceId,
                        Address = deviceAddress,
                        Name = deviceName,
                        Type = deviceType
                    };

                    Logger.Info($"{deviceId} | {deviceAddress} | {deviceName} | {deviceType}");
                    try
                    {
                        connectedDeviceInformationList.Add(deviceId, device);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
                    }

                    ProxyEvent?.Invoke(McfProxyEvent.DEVICE_CONNECTED, device, ExtraReason.NOT_USED);
                    break;
                // Same bookkeeping as DEVICE_CONNECTED, but reported as DEVICE_CONNECTED_ACCEPTED.
                case McfAgentEvent.DEVICE_CONNECTED_ACCEPTED:
                {
                    DeviceInfo device1 = new DeviceInfo(true)
                    {
                        DeviceId = deviceId,
                        Address = deviceAddress,
                        Name = deviceName,
                        Type = deviceType
                    };

                    Logger.Info($"{deviceId} | {deviceAddress} | {deviceName} | {deviceType}");
                    try
                    {
                        connectedDeviceInformationList.Add(deviceId, device1);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
                    }

                    ProxyEvent?.Invoke(McfProxyEvent.DEVICE_CONNECTED_ACCEPTED, device1, ExtraReason.NOT_USED);
                }
                break;
                // A device still connecting carries only id and type and is not added to the
                // table.
                case McfAgentEvent.DEVICE_CONNECTING:
                    DeviceInfo device2 = new DeviceInfo(true) { DeviceId = deviceId, Type = deviceType };
                    Logger.Info(deviceId + " | " + deviceType);
                    ProxyEvent?.Invoke(McfProxyEvent.DEVICE_CONNECTING, device2, ExtraReason.NOT_USED);
                    break;
                // Expects extra to be a boxed McfFailReason, which is mapped to an ExtraReason
                // before logging and raising.
                case McfAgentEvent.DEVICE_DISCONNECTED:
                    DeviceInfo device3 = new DeviceInfo(true)
                    {
                        DeviceId = deviceId,
                        Address = deviceAddress,
                        Name = deviceName,
                        Type = deviceType
                    };
                    ExtraReason cvtReason;
                    ConvertExtraReason((McfFailReason)extra, out cvtReason);
                    Logger.Info($"{deviceId} | {deviceAddress} | {deviceName} | {deviceType} | {cvtReason}");
                    try
                    {
                        // Hashtable.Remove on an id that is not present does nothing; a null id
                        // throws and is logged.
                        connectedDeviceInformationList.Remove(deviceId);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
                    }

                    ProxyEvent?.Invoke(McfProxyEvent.DEVICE_DISCONNECTED, device3, cvtReason);
                    // After listeners are told, a system alert names the device, but only while
                    // the app window is hidden and the input source is not HDMI.
                    if(!Window.Instance.IsVisible())
                    {
                        if (!InputSource.Instance.IsCurrentSourceHDMI())
                        {
                            ToastPopup.Instance.LaunchAlertSyspopup(OSDTextHelper.DeviceIsDisconnectedText(deviceName));
                        }
                    }
                    break;
                // Raising this kind also triggers the ticket check in McfProxy_ProxyEvent.
                case McfAgentEvent.DEVICE_DISCONNECTED_REJECTED:
                    DeviceInfo device4 = new DeviceInfo(true)
                    {
                        DeviceId = deviceId,
                        Address = deviceAddress,
                        Name = deviceName,
                        Type = deviceType
                    };
                    ExtraReason cvtReason1;
                    ConvertExtraReason((McfFailReason)extra, out cvtReason1);

                    Logger.Info($"{deviceId} | {deviceAddress} | {deviceName} | {deviceType} | {cvtReason1}");
                    try
                    {
                        connectedDeviceInformationList.Remove(deviceId);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
                    }

                    ProxyEvent?.Invoke(McfProxyEvent.DEVICE_DISCONNECTED_REJECTED, device4, cvtReason1);
                    break;
                // Service availability changes carry no device, so the placeholder is sent.
                case McfAgentEvent.SERVICE_AVAILABLE:
                    ProxyEvent?.Invoke(McfProxyEvent.MCF_AVAILABLE, dummyDeviceInfo, ExtraReason.NOT_USED);
                    break;
                case McfAgentEvent.SERVICE_UNAVAILABLE:
                    ProxyEvent?.Invoke(McfProxyEvent.MCF_UNAVAILABLE, dummyDeviceInfo, ExtraReason.NOT_USED);
                    break;
                case McfAgentEvent.REQUEST_REFUSED:
                    ProxyEvent?.Invoke(McfProxyEvent.REQUEST_REFUSED, dummyDeviceInfo, ExtraReason.NOT_USED);
                    break;
            }
        }

        /// <summary>
        /// Maps the two fail reasons the app distinguishes; every other value becomes NOT_USED.
        /// </summary>
        private void ConvertExtraReason(McfFailReason reason, out ExtraReason outReason)
        {
            switch (reason)
            {
                case McfFailReason.NotSameAp:
                    outReason = ExtraReason.NOT_SAME_AP;
                    break;
                case McfFailReason.PeerOtherConnection:
                    outReason = ExtraReason.PEER_OTHER_CONNECTION;
                    break;
                default:
                    outReason = ExtraReason.NOT_USED;
                    break;
            }
        }

        /// <summary>
        /// Discovered devices are forwarded as DEVICE_FOUND and not stored anywhere in the proxy.
        /// </summary>
        private void Instance_DeviceDiscoveredEvent(object sender, DeviceDiscoverEventHandlerArgs e)
        {
            Logger.Info($"{e.DeviceID} | {e.Name} | {e.Type} | {e.Address}");
            DeviceInfo device = new DeviceInfo(true)
            {
                DeviceId = e.DeviceID,
                Name = e.Name,
                Type = e.Type,
                Address = e.Address
            };
            ProxyEvent?.Invoke(McfProxyEvent.DEVICE_FOUND, device, ExtraReason.NOT_USED);
        }

        /// <summary>
        /// Lost devices are forwarded as DEVICE_LOST with the same fields as discovery.
        /// </summary>
        private void Instance_DeviceLostEvent(object sender, DeviceDiscoverEventHandlerArgs e)
        {
            Logger.Info($"{e.DeviceID} | {e.Name} | {e.Type} | {e.Address}");
            DeviceInfo device = new DeviceInfo(true)
            {
                DeviceId = e.DeviceID,
                Name = e.Name,
                Type = e.Type,
                Address = e.Address
            };
            ProxyEvent?.Invoke(McfProxyEvent.DEVICE_LOST, device, ExtraReason.NOT_USED);
        }

        /// <summary>
        /// Starts discovery and records who started it. While a scan is running, a new
        /// GestureConnection request is ignored so it cannot extend the timeout; a request from
        /// another source while a gesture scan runs stops that scan first and then restarts. Only
        /// gesture scans get a stop timer, with nsec in seconds. For example, ScanNearBy() passes
        /// 180, so discovery stops after 180000 ms unless another call replaces or clears the
        /// timer.
        /// </summary>
        public void StartScan(ScanBy scanBy, uint nsec = 0)
        {
            Logger.Debug($"StartScan {scanBy}, current {ScanStatus}");
            lock (scanLock)
            {
                if (ScanStatus.Item1) // scanning started
                {
                    if (scanBy == ScanBy.GestureConnection) // skip to update timeout by gesture connection
                    {
                        Logger.Debug($"StartScan {scanBy} ignored");
                        return;
                    }
                    if (ScanStatus.Item2 == ScanBy.GestureConnection) // if gesture connection is proceeded
                    {
                        Logger.Debug($"stop scanning enforced");
                        scanTimer?.Dispose();
                        // Passes false because scanLock is already held here.
                        StopScan(false);
                    }
                }

                // StartDiscovery is called even when a non-gesture scan is already running; a
                // false result clears the status to (false, Unknown).
                ScanStatus = mcfAgent.StartDiscovery() ? (true, scanBy) : (false, ScanBy.Unknown);
                if (ScanStatus.Item1 && ScanStatus.Item2 == ScanBy.GestureConnection)
                {
                    long now = System.DateTime.Now.Ticks;
                    Logger.Debug($"start timer {now}");
                    System.Threading.Timer timer = null;
                    timer = new System.Threading.Timer((state) => {
                        lock (scanLock)
                        {
                            if (timer != scanTimer)
                                return;
                            Logger.Debug($"stop scanning of {state} by timeout");
                            scanTimer?.Dispose();
                            StopScan(false);
                        }
                    }, now, nsec * 1000L, Timeout.Infinite);
                    scanTimer = timer;
                }
                Logger.Debug($"StartScan {scanBy} started {ScanStatus}");
            }
        }

        /// <summary>
        /// Pass false only from code that already holds scanLock, such as StartScan and the timer
        /// callback.
        /// </summary>
        public void StopScan(bool doLock = true)
        {
            if (doLock)
            {
                lock (scanLock)
                {
                    Logger.Debug("StopScan locked");
                    realStopScan();
                }
            }
            else
            {
                Logger.Debug("StopScan");
                realStopScan();
            }
        }

        /// <summary>
        /// Gesture-triggered scan with a stop timeout, 180 seconds by default.
        /// </summary>
        public void ScanNearBy(uint nsec = defaultScanTimeout) => StartScan(ScanBy.GestureConnection, nsec);

        /// <summary>
        /// Throws when the agent is unavailable. Unless isIndirect is set, it records multi-control
        /// as enabled, and it starts a HostSetting scan only when both Wi-Fi and Bluetooth are on;
        /// otherwise the enable flag is still set but no scan starts.
        /// </summary>
        public void TurnOn(bool isIndirect = false)
        {
            if (!IsMcfAvailable())
                throw new InvalidOperationException("mcf not available");

            if (!isIndirect)
                EventNotifier.Instance.Proxy.SetMultiControlEnable(true);

            GetNetworkStates(out bool wifiStates, out bool btStates);
            if (!wifiStates || !btStates)
                return;
            StartScan(ScanBy.HostSetting);
        }

        /// <summary>
        /// Unlike TurnOn, every exception is caught and logged. When the agent is unavailable,
        /// neither the enable flag nor the scan state changes.
        /// </summary>
        public void TurnOff(bool isIndirect = false)
        {
            try
            {
                if (!IsMcfAvailable())
                    throw new InvalidOperationException("mcf not available");

                if (!isIndirect)
                    EventNotifier.Instance.Proxy.SetMultiControlEnable(false);

                StopScan();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred in TurnOff " + e.Message + " " + e.StackTrace);
            }
        }

        public bool IsSesUpdating()
        {
            bool serviceAvailable = mcfAgent.ServiceAvailable;
            bool connectionInternalError = mcfAgent.ConnectionInternalError;
            bool deviceProfileSesUpdateStatus = false;
            Logger.Info($"serviceAvailable[{serviceAvailable}], connectionInternalError[{connectionInternalError}]");
            return deviceProfileSesUpdateStatus && (!serviceAvailable || connectionInternalError);
        }
        /// <summary>
        /// Uses DeviceProfile's check. When an update is in progress and the app is not running
        /// layerless, it sets the agent's internal-error flag, which makes IsMcfAvailable return
        /// false, so TurnOn and FinishActivity(HOST_VIEW) throw from then on.
        /// </summary>
        public void CheckIfSesIsUpating()
        {
            if (DeviceProfile.Instance.IsSesUpdating())
            {
                if (!ConfigurationHandler.Instance.isLayerless)
               {
                   mcfAgent.SetConnectionInternalError(true);
                   Logger.Info($"SES Updating is True, MC App running in foreground case, Show SES Updating inprogress poup & Exit");
                }
                else
                {
                Logger.Info($"SES Updating is True, But MC App running in background case, Do nothing waiting for SES update complete.");
                }
            }
            else
           {
                Logger.Info($"SES Updating is False");
            }
        }

        /// <summary>
        /// Usable only when the service is up and no internal connection error is flagged.
        /// </summary>
        public bool IsMcfAvailable()
        {
            bool serviceAvailable = mcfAgent.ServiceAvailable;
            bool connectionInternalError = mcfAgent.ConnectionInternalError;
            Logger.Info($"serviceAvailable[{serviceAvailable}], connectionInternalError[{connectionInternalError}]");
            return serviceAvailable && !connectionInternalError;
        }

        /// <summary>
        /// Default policy: Wi-Fi Direct star topology allowing both station and direct-client
        /// interfaces; the bitmask and the list name the same set.
        /// </summary>
        private SessionPolicy CreateSessionPolicy()
        {
            Logger.Start();
            var sessionPolicy = new SessionPolicy();
            if (sessionPolicy == null)
                throw new InvalidOperationException("Session Policy is null.");
            sessionPolicy.NetworkType = Quavilor.Tizen.Mcf.NetworkType.WiFiDirect;
            sessionPolicy.NetworkTopology = Quavilor.Tizen.Mcf.NetworkTopology.Star;
            var desireWiFiInterfaces = new List<WiFiType>() { WiFiType.Station, WiFiType.DirectClient };
            sessionPolicy.SetDesiredWiFiInterfaces((int)WiFiType.Station | (int)WiFiType.DirectClient, desireWiFiInterfaces);
            Logger.End();
            return sessionPolicy;
        }

        /// <summary>
        /// Same as CreateSessionPolicy, but limited to the direct-client interface.
        /// </summary>
        private SessionPolicy CreateP2pSessionPolicy()
        {
            Logger.Start();
            var sessionPolicy = new SessionPolicy();
            if (sessionPolicy == null)
                throw new InvalidOperationException("Session Policy is null.");
            sessionPolicy.NetworkType = Quavilor.Tizen.Mcf.NetworkType.WiFiDirect;
            sessionPolicy.NetworkTopology = Quavilor.Tizen.Mcf.NetworkTopology.Star;
            var desireWiFiInterfaces = new List<WiFiType>() { WiFiType.DirectClient };
            sessionPolicy.SetDesiredWiFiInterfaces((int)WiFiType.DirectClient, desireWiFiInterfaces);
            return sessionPolicy;
        }

        /// <summary>
        /// Same as CreateSessionPolicy, but limited to the station interface.
        /// </summary>
        private SessionPolicy CreateApSessionPolicy()
        {
            Logger.Start();
            var sessionPolicy = new SessionPolicy();
            if (sessionPolicy == null)
                throw new InvalidOperationException("Session Policy is null.");
            sessionPolicy.NetworkType = Quavilor.Tizen.Mcf.NetworkType.WiFiDirect;
            sessionPolicy.NetworkTopology = Quavilor.Tizen.Mcf.NetworkTopology.Star;
            var desireWiFiInterfaces = new List<WiFiType>() { WiFiType.Station };
            sessionPolicy.SetDesiredWiFiInterfaces((int)WiFiType.Station, desireWiFiInterfaces);
            return sessionPolicy;
        }

        /// <summary>
        /// If building the policy throws, the error is logged and no request is sent, so callers
        /// get no event for that attempt.
        /// </summary>
        private void RequestApConnection(string peerMAC, GestureConnector.GestureDirection direction = GestureConnector.GestureDirection.None)
        {
            Logger.Info("Ap");
            SessionPolicy policy;
            try
            {
                policy = CreateApSessionPolicy();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred while CreateAPSessionPolicy " + e.Message + " " + e.StackTrace);
                return;
            }
            mcfAgent.RequestConnectionInternal(peerMAC, policy, direction);
        }

        /// <summary>
        /// Requests a connection with the combined station and direct-client policy; a policy
        /// failure is logged and nothing is sent.
        /// </summary>
        private void RequestSessionConnection(string peerMAC, GestureConnector.GestureDirection direction = GestureConnector.GestureDirection.None)
        {
            Logger.Info("Common");
            SessionPolicy policy;
            try
            {
                policy = CreateSessionPolicy();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred while CreateSessionPolicy " + e.Message + " " + e.StackTrace);
                return;
            }
            mcfAgent.RequestConnectionInternal(peerMAC, policy, direction);
        }

        /// <summary>
        /// Requests a connection with the direct-client-only policy; a policy failure is logged and
        /// nothing is sent.
        /// </summary>
        public void RequestP2pConnection(string peerMAC, GestureConnector.GestureDirection direction = GestureConnector.GestureDirection.None)
        {
            Logger.Info("P2P");
            SessionPolicy policy;
            try
            {
                policy = CreateP2pSessionPolicy();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred while CreateP2pSessionPolicy " + e.Message + " " + e.StackTrace);
                return;
            }
            mcfAgent.RequestConnectionInternal(peerMAC, policy, direction);
        }

        /// <summary>
        /// Marks the device so a later rejected disconnect for it shows the connection-failed
        /// toast.
        /// </summary>
        public void AddP2pTicket(string deviceId)
        {
            p2pConnectionTicket.Add(deviceId);
            Logger.Debug(p2pConnectionTicket.FirstOrDefault() ?? "");
        }

        /// <summary>
        /// Marks the device so a later rejected disconnect for it shows the connection-failed
        /// toast.
        /// </summary>
        public void AddApSwitchingTicket(string deviceId)
        {
            apSwitchingTicket.Add(deviceId);
            Logger.Debug("apSw " + apSwitchingTicket.FirstOrDefault());
        }

        /// <summary>
        /// The order of checks matters: the capacity limit comes first, then AP when an AP link
        /// exists or screen mirroring runs, then P2P when a P2P link exists, else the combined
        /// policy. With three devices connected it shows the limit toast and raises REQUEST_REFUSED
        /// carrying dummyDeviceInfo, without contacting the peer.
        /// </summary>
        public void RequestConnection(string peerMac, GestureConnector.GestureDirection direction = GestureConnector.GestureDirection.None)
        {
            if (!IsConnectable())
            {
                ToastPopup.Instance.Show(Resources.COM_SID_MC_CEJAN_ONLY_3_DEVICES_CAN_BE_CONNECTED_AT_A_TIME);
                Instance_McfEvent(McfAgentEvent.REQUEST_REFUSED, null, null);
            }
            else if (IsAlreadyMcConnectedAsAp() || EventNotifier.Instance.Proxy.IsScreenMirrorRunning())
            {
                RequestApConnection(peerMac, direction);
            }
            else if (IsAlreadyMcConnectedAsP2p())
            {
                RequestP2pConnection(peerMac, direction);
            }
            else
                RequestSessionConnection(peerMac, direction);
        }

        /// <summary>
        /// Resolves the id through agentUtil directly, so an empty address is not rejected here as
        /// it would be by GetPeerMac; only a thrown exception stops the disconnect.
        /// </summary>
        public void DisconnectById(string destination)
        {
            string peerMac;
            try
            {
                peerMac = mcfAgent.agentUtil.GetPeerAddress(destination, true);
            }
            catch (Exception e)
            {
                Logger.Error("dest : " + destination + " ex = " + e.Message + "stack " + e.StackTrace);
                return;
            }
            mcfAgent.Disconnect(peerMac);
        }

        public void Disconnect(string peerMac)
        {
            mcfAgent.Disconnect(peerMac);
        }

        /// <summary>
        /// Returns the mediator's latest topology and throws when the agent reports no connected
        /// devices.
        /// </summary>
        public MultiControlApp.Data.DeviceInformationList GetCurrentLayout()
        {
            if (AnyConnectedDevice() == true)
            {
                return TopologyMediator.Instance.TheLatestTopology;
            }
            else
                throw new InvalidOperationException("there is no connected device");
        }

        /// <summary>
        /// True only if a device is connected and a cross area of the layout faces the given
        /// direction.
        /// </summary>
        public bool AnyConnectedDeviceAt(AreaDirection direction) => AnyConnectedDevice() && new List<CrossArea>(LayoutManager.Instance.GetCrossAreaList()).Any(x => x.direction == direction);

        public bool AnyConnectedDevice() => mcfAgent.connectedDevices.Count > 0;

        /// <summary>
        /// Allows at most three connections: a count of 2 gives true, 3 gives false.
        /// </summary>
        public bool IsConnectable() => (mcfAgent.connectedDevices.Count < 3);

        public int GetConnectedDeviceCount() => mcfAgent.connectedDevices.Count;

        /// <summary>
        /// Returns the agent's own table, not a copy, so changes made by the agent show through.
        /// </summary>
        public Hashtable GetConnectedDevices() => mcfAgent.connectedDevices;

        /// <summary>
        /// Returns the proxy's DeviceInfo table kept by Instance_McfEvent, also the live object.
        /// </summary>
        public Hashtable GetConnectedDevicesExt() => connectedDeviceInformationList;

        /// <summary>
        /// Short-circuits to false with no connected devices before asking the agent util about the
        /// link type.
        /// </summary>
        public bool IsAlreadyMcConnectedAsP2p()
        {
            Logger.Info("");
            if (!AnyConnectedDevice())
                return false;
            bool isAlreadyMcConnectedAsP2P = mcfAgent.agentUtil.IsP2pConnected();
            Logger.Info($"result : {isAlreadyMcConnectedAsP2P}");
            return isAlreadyMcConnectedAsP2P;
        }

        /// <summary>
        /// Same pattern as IsAlreadyMcConnectedAsP2p, checking for an AP link.
        /// </summary>
        public bool IsAlreadyMcConnectedAsAp()
        {
            Logger.Info("");
            if (!AnyConnectedDevice())
                return false;
            bool isAlreadyMcConnectedAsAp = mcfAgent.agentUtil.IsApConnected();
            Logger.Info($"result : {isAlreadyMcConnectedAsAp}");
            return isAlreadyMcConnectedAsAp;
        }

        /// <summary>
        /// A null id makes the Hashtable indexer throw, which is logged, and the placeholder is
        /// returned instead.
        /// </summary>
        public DeviceInfo GetConnectedDeviceInfo(string deviceId)
        {
            try
            {
                return (DeviceInfo)connectedDeviceInformationList[deviceId];
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
            }
            return dummyDeviceInfo;
        }

        /// <summary>
        /// Any exception from the util lookup yields (DEVICE_TYPE_UNKNOWN, empty string).
        /// </summary>
        public (DeviceType, string) GetDeviceInfo(string peerMac)
        {
            try
            {
                return mcfAgent.agentUtil.GetDeviceInfo(peerMac);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
            }
            return (DeviceType.DEVICE_TYPE_UNKNOWN, string.Empty);
        }

        /// <summary>
        /// An id without a peer address makes GetPeerMac throw, and that exception reaches the
        /// caller; GetDeviceTypeByPeer has no such step.
        /// </summary>
        public DeviceType GetDeviceType(string deviceId)
        {
            return GetDeviceInfo(GetPeerMac(deviceId)).Item1;
        }

        public DeviceType GetDeviceTypeByPeer(string peerMac)
        {
            return GetDeviceInfo(peerMac).Item1;
        }

        /// <summary>
        /// Turns an empty or null address from the util into an InvalidOperationException so
        /// callers can treat both as a failed lookup.
        /// </summary>
        private string GetPeerMac(string deviceId)
        {
            string peerMac = mcfAgent.agentUtil.GetPeerAddress(deviceId, true);
            if (string.IsNullOrEmpty(peerMac))
                throw new InvalidOperationException("peer mac is null or empty");
            return peerMac;
        }
        
        /// <summary>
        /// Returns an empty string when the id cannot be resolved to a peer address.
        /// </summary>
        public string GetDeviceName(string deviceId)
        {
            string peerMac;
            try
            {
                peerMac = GetPeerMac(deviceId);
            }
            catch (Exception e)
            {
                Logger.Error("deviceId : " + deviceId + " ex = " + e.Message + " stack " + e.StackTrace);
                return string.Empty;
            }
            return mcfAgent.agentUtil.GetDeviceName(peerMac);
        }

        /// <summary>
        /// Reads Wi-Fi from the agent's adapter and Bluetooth from BluetoothManager; TurnOn needs
        /// both true to start scanning.
        /// </summary>
        public void GetNetworkStates(out bool wifi, out bool bt)
        {
            wifi = mcfAgent.wifiAdapter.IsActive();
            bt = BluetoothManager.IsEnabled;
        }

        /// <summary>
        /// Only HOST_VIEW does anything. It stops discovery through the agent directly, so
        /// ScanStatus and scanTimer are left as they were, and it throws when the agent is
        /// unavailable.
        /// </summary>
        public void FinishActivity(ClientActivity activity = ClientActivity.HOST_VIEW)
        {
            Logger.Info(activity.ToString());
            if (activity == ClientActivity.HOST_VIEW)
            {
                if (!IsMcfAvailable())
                    throw new InvalidOperationException("mcf not available");
                mcfAgent.StopDiscovery();
            }
        }

        /// <summary>
        /// onOff is 1 to accept switching and 0 to keep the current AP, as ReplyAskSwitchAP and
        /// ReplyAskKeepAP pass. The reply goes out as a NOTI carrying this device's type.
        /// </summary>
        public void SendAPSwitchingReply(string peerMac, int onOff)
        {
            Logger.Info("Dest : " + peerMac);
            APSwitchingMessage content = new(new APSwitching((int)DeviceProfile.Instance.MyDeviceType, onOff));
            mcfAgent.SendSimpleMessage(peerMac, MCPacketType.NOTI, MCMessageType.AP_SWITCHING_REPLY, content, McfAgent.MyDeviceID);
        }
        /// <summary>
        /// Always asks with onOff 1; deviceId is passed as the message's final argument.
        /// </summary>
        public void SendAskAPSwitching(string peerMac, string deviceId)
        {
            Logger.Info("Dest : " + peerMac);
            APSwitchingMessage content = new(new APSwitching((int)DeviceProfile.Instance.MyDeviceType, 1));
            mcfAgent.SendSimpleMessage(peerMac, MCPacketType.NOTI, MCMessageType.AP_SWITCHING_ASK, content, deviceId);
        }
        /// <summary>
        /// Resolves the destination id to a peer address, then replies with 1; a failed resolution
        /// is logged and nothing is sent.
        /// </summary>
        public void ReplyAskSwitchAP(string destination)
        {
            string peerMac;
            try
            {
                peerMac = mcfAgent.agentUtil.GetPeerAddress(destination, true);
            }
            catch (Exception e)
            {
                Logger.Error("dest : " + destination + " ex = " + e.Message + "stack " + e.StackTrace);
                return;
            }
            SendAPSwitchingReply(peerMac, 1);
        }

        /// <summary>
        /// Same as ReplyAskSwitchAP but replies with 0.
        /// </summary>
        public void ReplyAskKeepAP(string destination)
        {
            string peerMac;
            try
            {
                peerMac = mcfAgent.agentUtil.GetPeerAddress(destination, true);
            }
            catch (Exception e)
            {
                Logger.Error("dest : " + destination + " ex = " + e.Message + "stack " + e.StackTrace);
                return;
            }
            SendAPSwitchingReply(peerMac, 0);
        }

        /// <summary>
        /// Sends a REQ carrying this device's id through the agent's message sender.
        /// </summary>
        public void SendNetworkInfo(string peerMac)
        {
            Logger.Info("Send NETWORK_INFORMATION MSG to Host Device : " + peerMac);
            NetworkInfo_ content = new NetworkInfo_(McfAgent.MyDeviceID, 0);
            mcfAgent.messageSender.SendMCPacket(peerMac, MCPacketType.REQ, MCMessageType.NETWORK_INFORMATION, content, McfAgent.MyDeviceID);
        }

        /// <summary>
        /// Sends single-element lists holding this device's layout information and multi-control
        /// version.
        /// </summary>
        public void SendDeviceInfo(string peerMac)
        {
            Logger.Info("Send DEVICE_INFORMATION MSG to Host Device : " + peerMac);

            List<DeviceInformation> list = new() { LayoutManager.Instance.MyselfDeviceInfomation };
            List<MCVersion> vlist = new() { DeviceIdAndVersion.Instance.MyselfMCVersion };
            DeviceInformationList content = new DeviceInformationList(list, vlist, null);
            mcfAgent.messageSender.SendMCPacket(peerMac, MCPacketType.REQ, MCMessageType.DEVICE_INFORMATION, content, McfAgent.MyDeviceID);
        }

        /// <summary>
        /// Resolves the id first; on failure it logs and sends nothing. The status is sent as its
        /// integer value.
        /// </summary>
        public void SendStatusInfo(string destination, DeviceStatus deviceStatus)
        {
            string peerMac;
            try
            {
                peerMac = mcfAgent.agentUtil.GetPeerAddress(destination, true);
            }
            catch (Exception e)
            {
                Logger.Error("dest : " + destination + " ex = " + e.Message + "stack " + e.StackTrace);
                return;
            }
            Logger.Info("Send STATUS_INFORMATION MSG to Device : " + peerMac);
            StatusInformation content = new StatusInformation(new StatusInfo(McfAgent.MyDeviceID, (int)deviceStatus));
            mcfAgent.messageSender.SendMCPacket(peerMac, MCPacketType.REQ, MCMessageType.STATUS_INFORMATION, content, McfAgent.MyDeviceID);
        }

        /// <summary>
        /// Asks the device with the given id to switch AP, identifying this device as the sender;
        /// an unresolvable id is logged and nothing is sent.
        /// </summary>
        public void AskAPSwitching(string destination)
        {
            string peerMac;
            try
            {
                peerMac = mcfAgent.agentUtil.GetPeerAddress(destination, true);
            }

            catch (Exception e)
            {
                Logger.Error("dest : " + destination + " ex = " + e.Message + "stack " + e.StackTrace);
                return;
            }
            SendAskAPSwitching(peerMac, McfAgent.MyDeviceID);
        }
        /// <summary>
        /// Same as AskAPSwitching for callers that already hold the peer address.
        /// </summary>
        public void AskAPSwitchingViaPeerMac(string peerMac)
        {
            SendAskAPSwitching(peerMac, McfAgent.MyDeviceID);
        }
        public void AcceptConnection(string destination, object data) { }

        /// <summary>
        /// Stops discovery, disposes and clears the timer, and resets ScanStatus. It takes no lock
        /// itself, so callers must hold scanLock or go through StopScan(true).
        /// </summary>
        void realStopScan()
        {
            mcfAgent.StopDiscovery();
            scanTimer?.Dispose();
            scanTimer = null;
            ScanStatus = (false, ScanBy.Unknown);
        }
    }
}
