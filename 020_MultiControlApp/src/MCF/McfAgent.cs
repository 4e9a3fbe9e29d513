/*
 * Drives the multi-control link over the MCF library through one lazily created agent. Startup
 * goes from McfManager.Initialize, to a Success status in OnMcfConnectionChanged, to
 * RegisterService, and then, once the service is Ready, to opening one session and subscribing its
 * events; a failed init is retried by a timer. Connection requests, outgoing invitations and peer
 * status changes move the MyRole state machine with triggers and report to listeners through
 * McfEvent. Peer device IDs in invitationTicket decide whether a later connect or disconnect is
 * reported as accepted or rejected. The service, session and device ID sit in one static
 * McfAgentStatic shared with the file agent, message sender, message handler and alive checker
 * built in the constructor, and Deinitialize undoes the setup in reverse.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.ExternEvent;
using MultiControlApp.MultiControl;
using MultiControlApp.Util;
using Quavilor.Tizen.Mcf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json.Serialization;
using TVConfigItem;
using static MultiControlApp.MultiControl.GestureConnector;
using MultiControl;
using static Quavilor.Tizen.Mcf.ConfirmType;
using System.Timers;
using DeviceType = Quavilor.Tizen.Mcf.DeviceType;

namespace MultiControlApp.MCF
{
    /// <summary>
    /// Created only through Instance, because the constructor is private, so all callers share one
    /// agent and one MCF session.
    /// </summary>
    internal sealed class McfAgent
    {
        /// <summary>
        /// One holder for the service, session, device ID and send lock, given to every helper, so
        /// a service or session replaced later in RegisterService or OpenSession is seen by all of
        /// them.
        /// </summary>
        private static readonly McfAgentStatic agentStatic = new McfAgentStatic();

        private readonly McfFileAgent fileAgent;
        private readonly McfAliveChecker mcfAliveChecker;
        public readonly McfMessageSender messageSender;
        public readonly McfAgentUtil agentUtil;
        public readonly McfMessageHandler messageHandler;

        /// <summary>
        /// Starts as Busy, so until the session reports Idle both RequestConnectionInternal and
        /// OnMcfPeerStatusChanged refuse the peer and disconnect it.
        /// </summary>
        private static SessionStatus mSessionStatus = SessionStatus.Busy;
        /// <summary>
        /// Device IDs of peers we invited or were invited by; being a set, a repeated invite adds
        /// nothing, and an ID is removed once its Connected or Disconnected status arrives.
        /// </summary>
        private static readonly HashSet<string> invitationTicket = new HashSet<string>();
        private MyRole myRole;

        public WiFi wifiAdapter;

        public string CopySourceDeviceID { get; set; } = string.Empty;
        /// <summary>
        /// When true, the one-time setup in SubscribeServiceEvents skips RegisterMCAdvertisement.
        /// </summary>
        public bool isHost = false;

        public event McfAgentEventHandler McfEvent;
        public List<MCVersion> MCVersions = new List<MCVersion>();

        // timeout for check if opposite user accept it
        private const int connectionTime = 60; // second
        /// <summary>
        /// Created in RegisterTimers, so it is null until the constructor has finished; it is
        /// started after an outgoing RequestConnection and stopped on any Connected or Disconnected
        /// peer status.
        /// </summary>
        private Timer connectionTimer = null;
        public static string MyDeviceID { get => agentStatic.MyDeviceID; }

        /// <summary>
        /// Set true only by a Success status in OnMcfConnectionChanged; RegisterService returns
        /// early while it is false.
        /// </summary>
        public static bool Initialized { get; private set; } = false;

        /// <summary>
        /// Holds a clone of the peer that connected while this device was trying to become guest;
        /// on a disconnect, a guest compares the peer's ID against it to tell the host from other
        /// peers.
        /// </summary>
        public Device HostDevice { get; set; } = null;

        public static event EventHandler<DeviceDiscoverEventHandlerArgs> DeviceDiscoveredEvent;
        public static event EventHandler<DeviceDiscoverEventHandlerArgs> DeviceLostEvent;

        /// <summary>
        /// Maps device ID to peer MAC; its Count is read live by MyRole through getCount, and
        /// reaching zero on a disconnect triggers the local cleanup.
        /// </summary>
        public Hashtable connectedDevices = new Hashtable();
        public List<StatusInfo> statusInfos = new List<StatusInfo>();

        /// <summary>
        /// Static guard so advertisement registration and wake-up handling run once per process,
        /// even though SubscribeServiceEvents runs again each time the service turns Ready.
        /// </summary>
        private static bool _registerServiceCallBack = false;

        public bool ServiceAvailable { get; private set; } = false;
        public bool ConnectionInternalError { get; private set; } = false;
        /// <summary>
        /// Guards InitializeSession and DeInitializeSession against double open or close; peer
        /// status callbacks are dropped while it is false.
        /// </summary>
        private static bool sessionInit = false;
        private static int MC_APP_ID = 1;
        // Timer to check intilization success every 3 secs
        private const int retryTime = 3; // second
        /// <summary>
        /// Built with a 3000 ms interval; ReInitialiseMCF starts it and its handler stops it before
        /// calling McfInit, so each start yields one retry.
        /// </summary>
        private readonly Timer mcfInitRetryTimer = null;
        public GestureConnector.GestureDirection gestureDirection = GestureConnector.GestureDirection.None;

        /// <summary>
        /// Peer MAC and policy parked while the user decides on AP switching;
        /// ResponsePendingConnection answers with them and then resets them to empty and null.
        /// </summary>
        private (string MAC, SessionPolicy Policy) pendingRequestConnetion = (string.Empty, null);

        private static McfAgent _instance = null;

        /// <summary>
        /// The first read runs the constructor, which calls McfManager.Initialize, so merely
        /// touching Instance starts MCF.
        /// </summary>
        public static McfAgent Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new McfAgent();
                return _instance;
            }
        }
        #region Constructors
        McfAgent()
        {
            Logger.Start();
            // Subscribed before McfInit runs, so a status reported by initialization reaches
            // OnMcfConnectionChanged.
            McfManager.ConnectionStatusChanged += OnMcfConnectionChanged;
            // Init and set mcf retry time
            mcfInitRetryTimer = new Timer(3000);
            mcfInitRetryTimer.Elapsed += McfInitRetryTimer_Elapsed;

            myRole = MyRole.Instance;
            // A delegate rather than a copied number, so MyRole always sees the current number of
            // connected devices.
            myRole.getCount = () => connectedDevices.Count;

            // Helpers are built before McfInit because the success path (RegisterService, then
            // session and service subscriptions) hands callbacks to messageHandler and fileAgent.
            fileAgent = new McfFileAgent(agentStatic);
            mcfAliveChecker = new McfAliveChecker(this);
            agentUtil = new McfAgentUtil(agentStatic);
            messageSender = new McfMessageSender(agentStatic, agentUtil);
            messageHandler = new McfMessageHandler(this, agentStatic, mcfAliveChecker, myRole);
            wifiAdapter = new WiFi();

            McfInit();
            // Runs after the helpers exist, because it assigns messageHandler.lastMCFMessageTimer.
            RegisterTimers();

            myRole.RoleChangedEvent += messageHandler.Instance_RoleChangedEvent;
            Logger.End();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Success is not reported here but later through ConnectionStatusChanged; an exception
        /// only schedules another try through the retry timer.
        /// </summary>
        private void McfInit()
        {
            try
            {
                McfManager.Initialize();
            }
            catch (Exception ex)
            {
                ReInitialiseMCF();
                Logger.Error("ex = " + ex.Message);
            }
        }
        /// <summary>
        /// Stopping first keeps the repeating timer from firing again while McfInit runs; a new
        /// failure inside McfInit starts it again.
        /// </summary>
        private void McfInitRetryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Start();
            mcfInitRetryTimer.Stop();
            McfInit();
        }

        /// <summary>
        /// Runs after an SES update finishes; it re-initializes only if MCF is not already up,
        /// which covers an internal error that was skipped during the update.
        /// </summary>
        public void HandleSesUpdateCompleted()
        {
            Logger.Info($"ReInitialiseMCF - SESUpdate Case, Initialized : {Initialized}");
            if (Initialized)
                return;
            ReInitialiseMCF();
        }

        /// <summary>
        /// While an SES update is running, re-initialization is deferred, and
        /// HandleSesUpdateCompleted picks it up afterwards.
        /// </summary>
        public void HandleInternalErrorReInitMCF()
        {
            Logger.Info($"ReInitialiseMCF - Internal Error Case");
            if (DeviceProfile.Instance.IsSesUpdating())
            {
                Logger.Info($"Avoid Intialisation, Later will be initialised in HandleSesUpdateCompleted");
                return;
            }
            ReInitialiseMCF();
        }

        /// <summary>
        /// Does not initialize at once; it starts the timer, so McfInit runs one timer interval
        /// later, and it marks MCF as not initialized in the meantime.
        /// </summary>
        private void ReInitialiseMCF()
        {
            try
            {
                Logger.Start();
                mcfInitRetryTimer.Start();
                Initialized = false;
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message);
            }
        }

        #endregion

        #region Device Discovery
        /// <summary>
        /// Returns false when the service is not usable yet, for example before RegisterService has
        /// created it; StopDiscovery removes the same two handlers.
        /// </summary>
        public bool StartDiscovery()
        {
            try
            {
                agentStatic.McfService.DeviceFound += OnMcfDeviceFound;
                agentStatic.McfService.DeviceLost += OnMcfDeviceLost;
                agentStatic.McfService.StartDiscovery();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Service is not ready. " + ex.Message + " " + ex.StackTrace);
                return false;
            }
        }

        public void StopDiscovery()
        {
            try
            {
                agentStatic.McfService.DeviceFound -= OnMcfDeviceFound;
                agentStatic.McfService.DeviceLost -= OnMcfDeviceLost;
                agentStatic.McfService.StopDiscovery();

            }
            catch (Exception ex)
            {
                Logger.Error("Service is not ready. " + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        #region Session
        /// <summary>
        /// Replaces any earlier session object and opens it on the current service; an Open failure
        /// is only logged, so InitializeSession still marks the session as initialized.
        /// </summary>
        private void OpenSession()
        {
            Logger.Start();
            agentStatic.McfSession = new Session();

            if (agentStatic.McfSession == null)
            {
                Logger.Error("MCF session is null.");
                return;
            }

            try
            {
                agentStatic.McfSession.Open(agentStatic.McfService);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred while openning session " + ex.Message + " " + ex.StackTrace);
            }
        }

        public void CloseSession()
        {
            try
            {
                if (agentStatic.McfSession != null)
                    agentStatic.McfSession.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred while closing session " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Must follow OpenSession because it uses the session object directly; message and file
        /// callbacks go straight to messageHandler and fileAgent, not to this class.
        /// </summary>
        public void SubscribeSessionEvents()
        {
            Logger.Start();
            try
            {
                agentStatic.McfSession.StatusChanged += OnMcfSessionStatusChanged;
                agentStatic.McfSession.PeerStatusChanged += OnMcfPeerStatusChanged;
                agentStatic.McfSession.MessageReceived += messageHandler.OnMcfMessageReceived;
                agentStatic.McfSession.ConnectionRequestReceived += OnMcfConnectionRequestReceived;
                agentStatic.McfSession.FileInfoReceived += fileAgent.OnMcfFileInfoReceived;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in subscribe session events " + ex.Message + " " + ex.StackTrace);
            }

            Logger.End();
        }

        /// <summary>
        /// Skipped when no session exists; DeInitializeSession calls it after the session is
        /// closed.
        /// </summary>
        public void UnSubscribeSessionEvents()
        {
            Logger.Start();
            try
            {
                if (agentStatic.McfSession != null)
                {
                    agentStatic.McfSession.StatusChanged -= OnMcfSessionStatusChanged;
                    agentStatic.McfSession.PeerStatusChanged -= OnMcfPeerStatusChanged;
                    agentStatic.McfSession.MessageReceived -= messageHandler.OnMcfMessageReceived;
                    agentStatic.McfSession.ConnectionRequestReceived -= OnMcfConnectionRequestReceived;
                    agentStatic.McfSession.FileInfoReceived -= fileAgent.OnMcfFileInfoReceived;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in subscribe session events " + ex.Message + " " + ex.StackTrace);
            }

            Logger.End();

        }
        #endregion

        #region WakeUp Connection
        /// <summary>
        /// Acts only when a wake-up request flag is set and a Bluetooth MAC was stored; both are
        /// cleared after the reply, so each stored request is answered once.
        /// </summary>
        public void HandleMcfWakeUpRequest()
        {
            if (McfAgentStatus.McfWakeUpRequestReceived & WakeUpConnectionParams.WakeUpBtMac != string.Empty)
            {
                Logger.Start();
                OnMcfWakeUpSendConnectionResponse(WakeUpConnectionParams.WakeUpBtMac);
                McfAgentStatus.McfWakeUpRequestReceived = false;
                WakeUpConnectionParams.WakeUpBtMac = string.Empty;
            }
        }

        /// <summary>
        /// Answers a connection request delivered by wake-up; the policy is rebuilt here as Wi-Fi
        /// mesh, and the Wi-Fi interface and same-AP values come from the stored wake-up strings
        /// rather than from the peer's own policy.
        /// </summary>
        public void OnMcfWakeUpSendConnectionResponse(string peerMAC)
        {

            Logger.Start();
            Logger.Info(" Session connection request from  :" + peerMAC);

            //AIS service enabled information.
            if (!EventNotifier.Instance.Proxy.IsMultiControlEnable())
            {
                if (InputSource.Instance.IsCurrentSourceHDMI() && InputSource.Instance.IsExternSource())
                {
                    Logger.Error("MC disable, Source HDMI, resume_focus");
                }

                Logger.Error("MC disable");
                return;
            }
            bool isWiFiOn = wifiAdapter.IsActive();

            // Records the peer as invited and moves the role before any reply is chosen, so
            // accept, reject and AP switch all start from the received-invitation state.
            invitationTicket.Add(agentStatic.McfService.GetMyDevice(peerMAC).Id.ToString());
            myRole.MoveNext(Trigger.ReceiveInvitation);

            try
            {
                SessionPolicy policy = new SessionPolicy();
                policy.NetworkType = NetworkType.Wifi;
                policy.NetworkTopology = NetworkTopology.Mesh;

                // Parsing ignores case; an unknown name throws, which the catch below logs, and
                // then no reply is sent.
                WiFiType requiredWifiInterface = (WiFiType)Enum.Parse(typeof(WiFiType), WakeUpConnectionParams.RequiredWifiInterface, true);
                // An unparsable string leaves isSameAP false, so an Ap requirement then leads to
                // the AP switching path.
                bool.TryParse(WakeUpConnectionParams.IsSameAP, out bool isSameAP);

                if (!isWiFiOn)
                {
                    Logger.Info("Avoid Connection - Wifi is Off");
                    // Any confirm value other than 0 is treated as a reject by ResponseConnection.
                    ResponseConnection(peerMAC, 1, policy);
                    return;
                }

                if (ResponseApSwitchCase(requiredWifiInterface, isSameAP, peerMAC, policy))
                {
                    return;
                }

                ResponseConnection(peerMAC, 0, policy);
                agentStatic.McfSession.ResponseConnection(peerMAC, ConfirmType.Accept, policy);
            }
            catch (Exception ex)
            {
                Logger.Error("Response Connection failed: " + ex.Message + " " + ex.StackTrace);
            }

            Logger.End();
        }
        #endregion

        /// <summary>
        /// The checks run in a fixed order: standby and disabled multi-control drop the request
        /// with no reply, a guest that already has a peer answers Busy, and Wi-Fi off rejects. Only
        /// after these is the invitation recorded and the role moved, and then AP switching may
        /// defer the answer.
        /// </summary>
        private void OnMcfConnectionRequestReceived(object sender, ConnectionRequestReceivedEventArgs e)
        {
            Logger.Start();
            Logger.Info(" Session connection request from  :" + e.PeerMac);
            Logger.Info(" Session Policy  :" + e.Policy);

            if (McfAgentStatus.PowerStateStandBy)
            {
                Logger.Error("SM/TV current power state is StandBy so ignore incoming connection request from other device");
                return;
            }
            //AIS service enabled information.
            if (!EventNotifier.Instance.Proxy.IsMultiControlEnable())
            {
                if (InputSource.Instance.IsCurrentSourceHDMI() && InputSource.Instance.IsExternSource())
                {
                    Logger.Error("MC disable, Source HDMI, resume_focus");
                }

                Logger.Error("MC disable");
                return;
            }
            // A Busy reply is sent straight on the session, so the role does not move for this
            // case.
            if (myRole.CurrentRole == Role.GUEST && connectedDevices.Count > 0)
            {
                Logger.Info(" Already Connected with a PC (Role = Guest)");
                agentStatic.McfSession.ResponseConnection(e.PeerMac, ConfirmType.Busy, e.Policy);
                return;
            }

            bool isWiFiOn = wifiAdapter.IsActive();
            if (!isWiFiOn)
            {
                Logger.Info("Avoid Connection - Wifi is Off");
                ResponseConnection(e.PeerMac, 1, e.Policy);
                return;
            }

            invitationTicket.Add(agentStatic.McfService.GetMyDevice(e.PeerMac).Id.ToString());
            myRole.MoveNext(Trigger.ReceiveInvitation);

            WiFiType requiredWifiInterface = e.Policy.RequiredWiFiInterface;
            bool isSameAP = e.Policy.IsWiFiInterfaceConnected;
            Logger.Info($"requiredWifiInterface : {requiredWifiInterface}, IsWiFiInterfaceConnected : {isSameAP}, IsWifiOn : {isWiFiOn}");

            if (ResponseApSwitchCase(requiredWifiInterface, isSameAP, e.PeerMac, e.Policy))
            {
                return;
            }

            try
            {
                DeviceType peerDeviceType = agentStatic.McfService.GetMyDevice(e.PeerMac).Type;
                Logger.Info(peerDeviceType.ToString());
                // A guest asked by an Sm device leaves its current pairing: the role breaks up and
                // every link is dropped before this request is accepted.
                if((myRole.CurrentRole==Role.GUEST) && (peerDeviceType==DeviceType.Sm))
                {
                    myRole.MoveNext(Trigger.BreakUp);
                    DisconnectAll();
                }

                ResponseConnection(e.PeerMac, 0, e.Policy);
            }
            catch (Exception ex)
            {
                Logger.Error("Response Connection failed: " + ex.Message + " " + ex.StackTrace);
            }
            Logger.End();
        }

        /// <summary>
        /// Returns true only for an Ap requirement with no shared AP, for example Ap with sameAp
        /// false; Ap with sameAp true, or any other interface type, returns false. On true the
        /// request is parked and NEED_AP_SWITCHING is raised with empty locale and country, and the
        /// caller must return without replying.
        /// </summary>
        private bool ResponseApSwitchCase(WiFiType requiredWifiInterface, bool sameAp, string peerMac, SessionPolicy policy)
        {
            if (requiredWifiInterface == WiFiType.Ap && sameAp == false)
            {
                string id = agentStatic.McfService.GetMyDevice(peerMac).Id.ToString();
                (string DID, string MAC, string Locale, string Country) Info = (id, peerMac, string.Empty, string.Empty);
                McfAgentEvent mcfEvent = McfAgentEvent.NEED_AP_SWITCHING;

                // save MAC, policy
                pendingRequestConnetion = (peerMac, policy);
                McfEvent?.Invoke(mcfEvent, Info);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Confirm 0 fires AcceptInvitation and any other value fires RejectInvitation; the role
        /// moves before the reply is sent.
        /// </summary>
        private void ResponseConnection(string destination, int confirm, SessionPolicy policy)
        {
            Logger.Info($"{destination} {confirm}");

            myRole.MoveNext(confirm == 0 ? Trigger.AcceptInvitation : Trigger.RejectInvitation);
            agentStatic.McfSession.ResponseConnection(destination, confirm, policy);
            Logger.Info("Sent Reponse!");
        }

        /// <summary>
        /// Meant for the answer to a request parked by ResponseApSwitchCase; the parked pair is
        /// cleared after sending, so it answers one parked request.
        /// </summary>
        public void ResponsePendingConnection(int confirm)
        {
            Logger.Info($"pending{pendingRequestConnetion.MAC} {confirm}");

            myRole.MoveNext(confirm == 0 ? Trigger.AcceptInvitation : Trigger.RejectInvitation);
            agentStatic.McfSession.ResponseConnection(pendingRequestConnetion.MAC, confirm, pendingRequestConnetion.Policy);

            // init pending connection info 
            pendingRequestConnetion = (string.Empty, null);
            Logger.Info("Sent Reponse!");
        }

        /// <summary>
        /// Only Busy and Idle are stored; any other status leaves the previous value in place.
        /// </summary>
        private void OnMcfSessionStatusChanged(object sender, SessionStatusChangedEventArgs e)
        {
            Logger.Start();
            switch (e.Status)
            {
                case SessionStatus.Busy:
                    Logger.Info("Session Status is Busy");
                    mSessionStatus = SessionStatus.Busy;
                    break;

                case SessionStatus.Idle:
                    Logger.Info("Session status is idle");
                    mSessionStatus = SessionStatus.Idle;
                    break;

                default:
                    Logger.Info("SessionStatus is Unavailable");
                    break;
            }
        }

        /// <summary>
        /// The connection timer gets 60 * 1000 = 60000 ms. The alive-check timer gets 70 ms, and
        /// its ticks go to mcfAliveChecker, although the timer is kept on messageHandler.
        /// </summary>
        private void RegisterTimers()
        {
            try
            {
                //initialize timer
                connectionTimer = new Timer(connectionTime * 1000);
                connectionTimer.Elapsed += new ElapsedEventHandler(ConnectionTimer_Elapsed);

                //RegisterTimers
                messageHandler.lastMCFMessageTimer = new Timer(70);
                messageHandler.lastMCFMessageTimer.Elapsed += new ElapsedEventHandler(mcfAliveChecker.LastMCFMessageTimer_Elapsed);
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on a timer thread; the role change happens here, while REQUEST_REFUSED is raised
        /// through MainthreadInvoker on the main thread.
        /// </summary>
        private void ConnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Logger.Start("Connection request timeout.");
                // Set my role
                myRole.MoveNext(Trigger.BeRefused);

                connectionTimer.Stop();
                MainthreadInvoker.Instance.Invoke(() =>
                {
                    McfEvent?.Invoke(McfAgentEvent.REQUEST_REFUSED, null);
                });
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message);
            }
        }

        private void OnMcfPeerStatusChanged(object sender, PeerStatusChangedEventArgs e)
        {
            // Holds the send lock shared through agentStatic, so status handling does not
            // interleave with other code that takes the same lock.
            lock (agentStatic.sendLock)
            {
                Logger.Start();
                if (e.PeerMac == null)
                {
                    Logger.Error("Peer MAC is null so return");
                    return;
                }

                // Callbacks arriving after the session was closed or the service went away are
                // ignored.
                if (!sessionInit || !ServiceAvailable)
                {
                    Logger.Error("Unexpected CallBack, Session or Service Terminated");
                    return;
                }
                // Any peer event while the session is Busy is treated as a refusal, and the peer
                // is disconnected.
                if(mSessionStatus==SessionStatus.Busy)
                {
                    Logger.Error("Session Busy.");
                    myRole.MoveNext(Trigger.BeRefused);
                    McfEvent?.Invoke(McfAgentEvent.REQUEST_REFUSED, null);
                    Disconnect(e.PeerMac);
                    return;

                }
                try
                {
                    Device device = agentStatic.McfService.GetMyDevice(e.PeerMac);
                    string DID = device.Id.ToString();
                    (string DID, string MAC, string Name, string Type) Info = (DID, device.Address, device.Name, device.Type.ToString());
                    Logger.Info($" Peer MAC :{e.PeerMac} Status : {e.PeerStatus} Id : {Info.DID} Type : {Info.Type}");
                    McfAgentEvent mcfEvent;

                    switch (e.PeerStatus)
                    {
                        case PeerStatus.Connecting:
                            // A Connecting status is reported only while trying to become host;
                            // otherwise it is only logged.
                            if (myRole.CurrentState == RoleState.TryToBeHost)
                            {
                                Logger.Info("MyRole CurrentState is TryToBeHost");
                                McfEvent?.Invoke(McfAgentEvent.DEVICE_CONNECTING, Info);
                            }
                            else
                                Logger.Info("Ignore PeerStatus..!!");
                            break;

                        case PeerStatus.Connected:
                            Logger.Info($"PeerStatus : Connected, ConnectedWifiType : {agentStatic.McfSession.ConnectedWifiType}, NetworkRole : {agentStatic.McfSession.NetworkRole}");
                            connectionTimer.Stop();
                            mcfEvent = McfAgentEvent.DEVICE_CONNECTED;

                            // A pending invitation turns DEVICE_CONNECTED into
                            // DEVICE_CONNECTED_ACCEPTED, and the ticket is used up so a later
                            // plain reconnect is not tagged.
                            if (invitationTicket.Contains(DID))
                            {
                                invitationTicket.Remove(DID);
                                mcfEvent = McfAgentEvent.DEVICE_CONNECTED_ACCEPTED;
                            }

                            if (myRole.CurrentState == RoleState.TryToBeGuest)
                            {
                                HostDevice = device.Clone(); //Save a copy of host device
                            
                                // GenreMode enable when the connected device is Host 
                                TVConfigIni.Instance.SetBoolByKey(119, "sgenreMode", "Internal", true);

                            }

                            try
                            {
                                // Hashtable.Add throws on a duplicate key; the catch keeps the
                                // first MAC stored for that device ID.
                                connectedDevices.Add(DID, e.PeerMac);
                            }
                            catch
                            {
                                Logger.Info("already exist");
                            }

                            McfEvent?.Invoke(mcfEvent, Info);

                            break;

                        case PeerStatus.Disconnected:
                            Logger.Info("PeerStatus = Disconnected");
                            Logger.Info("MCF Session Fail Reason: " + ConvertSessionFailReason(agentStatic.McfSession.Reason));
                            Logger.Info($"AppSpecific Reason: {agentStatic.McfSession.AppSpecificFailReason}");
                            connectionTimer.Stop();
                            mcfEvent = McfAgentEvent.DEVICE_DISCONNECTED;
                            // As guest, a disconnect from any peer other than the saved host only
                            // removes that entry and leaves the switch, with no event, cleanup or
                            // advertisement.
                            if (myRole.CurrentRole == Role.GUEST)
                            {
                                Logger.Debug($"Host:{HostDevice.Id}");
                                if (!DID.Equals(HostDevice.Id.ToString()))
                                {
                                    Logger.Info("disconnected device is not host");
                                    connectedDevices.Remove(DID);
                                    break;
                                }
                            }
                            connectedDevices.Remove(DID);
                            // When the last peer is gone: received files are deleted, the
                            // alive-check timer is reset and any file transfer popup is closed.
                            if (connectedDevices.Count == 0)
                            {
                                FileManager.DeleteLocalFiles();
                                messageHandler.ResetLastMCFMessageTimer(false);
                                fileAgent.DestroyFileTransferPopup();
                            }
                            HostDevice?.Dispose();

                            // The raw session reason is passed to listeners as McfFailReason
                            // alongside the event.
                            McfFailReason reason = (McfFailReason)agentStatic.McfSession.Reason;
                            gestureDirection = GestureDirection.None;

                            // AP switch Case
                            AdvertisementON();

                            // Event precedence: plain DEVICE_DISCONNECTED, then
                            // DEVICE_DISCONNECTED_REJECTED if an invitation was pending, and an
                            // app-specific reason of 203 overrides both with
                            // DEVICE_AP_SWITCHING_REJECTED.
                            if (invitationTicket.Contains(DID))
                            {
                                invitationTicket.Remove(DID);
                                mcfEvent = McfAgentEvent.DEVICE_DISCONNECTED_REJECTED;
                            }
                            if(agentStatic.McfSession.AppSpecificFailReason==203)
                            {
                                mcfEvent = McfAgentEvent.DEVICE_AP_SWITCHING_REJECTED;
                            }
                            McfEvent?.Invoke(mcfEvent, Info, reason);
                            break;

                        default:
                            Logger.Info("PeerStatus = Unavailable");
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("ex = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Maps each fail reason to its enum name for log text; a value not listed yields
        /// "Unclassified".
        /// </summary>
        public String ConvertSessionFailReason(FailReason reason)
        {
            switch (reason)
            {
                case FailReason.AuthFail:
                    return "AuthFail";

                case FailReason.Busy:
                    return "Busy";

                case FailReason.Cancel:
                    return "Cancel";

                case FailReason.DeviceNotFound:
                    return "DeviceNotFound";

                case FailReason.DuplicatedConnection:
                    return "DuplicatedConnection";

                case FailReason.NoSession:
                    return "NoSession";

                case FailReason.None:
                    return "None";

                case FailReason.NotSameAP:
                    return "NotSameAP";

                case FailReason.PeerBusy:
                    return "PeerBusy";

                case FailReason.PeerNoSession:
                    return "PeerNoSession";

                case FailReason.PeerOtherConnection:
                    return "PeerOtherConnection";

                case FailReason.PeerReject:
                    return "PeerReject";

                case FailReason.PeerUnavailableNetwork:
                    return "PeerUnavailableNetwork";

                case FailReason.SocketException:
                    return "SocketException";

                case FailReason.Timeout:
                    return "Timeout";

                case FailReason.UnAvailableNetwork:
                    return "UnAvailableNetwork";

                default:
                    return "Unclassified";
            }
        }

        /// <summary>
        /// The peer is recorded as invited and the role moves to Invite, with the MAC stored,
        /// before the busy check. Only a request that was sent starts the 60 s refusal timer and
        /// keeps the gesture direction. A Busy session or a send exception refuses at once and
        /// raises REQUEST_REFUSED.
        /// </summary>
        public void RequestConnectionInternal(String peerMAC, SessionPolicy policy, GestureConnector.GestureDirection direction = GestureConnector.GestureDirection.None)
        {
            Logger.Start();

            invitationTicket.Add(agentStatic.McfService.GetMyDevice(peerMAC).Id.ToString());
            myRole.MoveNext(Trigger.Invite);
            myRole.SetExtraData(peerMAC);

            if (mSessionStatus == SessionStatus.Busy)
            {
                Logger.Error("Session Busy.");
                myRole.MoveNext(Trigger.BeRefused);
                McfEvent?.Invoke(McfAgentEvent.REQUEST_REFUSED, null);
                Disconnect(peerMAC);
                return;
            }

            try
            {
                Logger.Info($"Network Type : {policy.NetworkType}");
                Logger.Info($"Network Topology : {policy.NetworkTopology}");
                Logger.Info("Peer MAC : " + peerMAC);
                agentStatic.McfSession.RequestConnection(peerMAC, policy);
                connectionTimer.Start();
                gestureDirection = direction;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred while Requesting connection " + ex.Message + " " + ex.StackTrace);
                myRole.MoveNext(Trigger.BeRefused);
                gestureDirection = GestureConnector.GestureDirection.None;
                McfEvent?.Invoke(McfAgentEvent.REQUEST_REFUSED, null);
            }

            Logger.End();
        }

        /// <summary>
        /// Sends through the service, not the session: the packet is serialized to JSON and then to
        /// UTF-8 bytes, which is the form MService_SimpleMessageReceived expects on the other end.
        /// </summary>
        public void SendSimpleMessage(String peerMac, MCPacketType packetType, MCMessageType messageType, IMCRequestParameter param, string deviceID)
        {
            string simpleMessage = new MCPacketContainer(packetType, messageType, param, deviceID).ToJson();
            Logger.Info(simpleMessage);
            agentStatic.McfService.SendSimpleMessage(new SimpleMessage(peerMac, Encoding.UTF8.GetBytes(simpleMessage)));
        }
        /// <summary>
        /// Failures only get logged, so a caller cannot tell whether the app ID was set.
        /// </summary>
        public void SetAppId(Int32 appID)
        {
            try
            {
                Logger.Info($"MC_APP_ID : {MC_APP_ID}");
                agentStatic.McfService.SetAppId(appID);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred while setting app Id " + ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The internal error flag is cleared on every status change. On Success, RegisterService
        /// runs synchronously up to its first await, which comes after McfService is assigned, so
        /// SetAppId right after it sees the new service.
        /// </summary>
        private void OnMcfConnectionChanged(object sender, ConnectionStatusEventArgs e)
        {
            Logger.Error("Connection Status Changed. Status:" + e.Status.ToString());
            SetConnectionInternalError(false);

            if (e.Status == McfErrorCode.Success)
            {
                Initialized = true;
                Logger.Info("============= 1. Initialize MCF [PASS] =============");

                RegisterService();
                SetAppId(MC_APP_ID);
                FileManager.DeleteLocalFiles();
            }
            else if ((int)e.Status == -1073741825) // Internal Error
            {
                SetConnectionInternalError( true);

                Logger.Info("Handling InternalError");
                HandleInternalError();
            }
            else
            {
                // Any other failure only marks MCF as not initialized; no retry timer is started
                // here.
                Initialized = false;
                Logger.Info("============= 1. Initialize MCF [FAIL], Wait for MCF init success =============");
            }
        }

        /// <summary>
        /// Tears down in order: drop links, forget peers, broadcast disconnected, close the
        /// session, stop listening for simple messages, then mark the service unavailable and tell
        /// listeners.
        /// </summary>
        private void HandleServiceUnAvailable()
        {
            Logger.Start();

            DisconnectAll();
            Logger.Error("Clear connected Device List - Internal Error");
            connectedDevices.Clear();

            EventNotifier.Instance.BroadCast(EventType.MCCONNCECTION, MCConnectionState.Disconnected);
            DeInitializeSession();
            UnsubscribeServiceEvents();
            SetServiceAvailable(false);
            NotifyServiceAvailable(false);
        }

        /// <summary>
        /// Full reset after an internal error; the retry is deferred if an SES update is in
        /// progress.
        /// </summary>
        private void HandleInternalError()
        {
            HandleServiceUnAvailable();
            Initialized = false;
            HandleInternalErrorReInitMCF();
        }


        /// <summary>
        /// Static because it is attached to the service; it forwards the device's name, address,
        /// type and ID with Instance as the sender.
        /// </summary>
        private static void OnMcfDeviceFound(object sender, DeviceFoundEventArgs e)
        {
            Logger.Start();
            Logger.Info("Device Found: " + e.Device.Address);

            DeviceDiscoveredEvent?.Invoke(Instance, new DeviceDiscoverEventHandlerArgs
                (
                    e.Device.Name,
                    e.Device.Address,
                    e.Device.Type.ToString(),
                    e.Device.Id
                ));
        }

        /// <summary>
        /// Same forwarding as OnMcfDeviceFound; when no listener is attached the loss is only
        /// logged.
        /// </summary>
        private static void OnMcfDeviceLost(object sender, DeviceLostEventArgs e)
        {
            Logger.Start();
            Logger.Info("Device Lost: " + e.Device.Address);
            if (DeviceLostEvent != null)
            {
                DeviceLostEvent.Invoke(Instance, new DeviceDiscoverEventHandlerArgs
                    (
                        e.Device.Name,
                        e.Device.Address,
                        e.Device.Type.ToString(),
                        e.Device.Id
                    ));
            }
            else
            {
                Logger.Info("DeviceLostEvent is NULL.");
            }


            Logger.Info("============= 5. Get device lost [PASS] =============");
        }

        /// <summary>
        /// async void, so the caller continues at the await and exceptions other than those from
        /// Register are not seen by it. The state handler is attached even when Register threw. If
        /// the service is not Ready yet, setup waits for OnMcfServiceStatusChanged.
        /// </summary>
        private static async void RegisterService()
        {
            if (!Initialized)
            {
                Logger.Error("MCF is not initialized.");
                return;
            }

            // Each successful init creates a new service object that replaces the one in
            // agentStatic.
            agentStatic.McfService = new Service(ServiceType.MultiControl);

            if (agentStatic.McfService == null)
            {
                Logger.Error("MCF service is null.");
                return;
            }

            try
            {
                await agentStatic.McfService.Register();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred while registering service " + ex.Message + " " + ex.StackTrace);
            }
            // Register service status cb
            agentStatic.McfService.StateChanged += OnMcfServiceStatusChanged;
            Logger.Info("ServiceStatus Change Subscribed");

            if (agentStatic.McfService.State != ServiceState.Ready)
            {
                Instance.SetServiceAvailable( false);
                Instance.NotifyServiceAvailable( false);
                Logger.Info("============= MCF Service is not Available =============");
                return;
            }

            Instance.SetServiceAvailable( true);
            Instance.NotifyServiceAvailable( true);
            Logger.Info("============= 2. Register the service [PASS] =============");

            // The device ID is fixed before the session opens and before service events are
            // subscribed.
            agentStatic.MyDeviceID = DeviceIdAndVersion.Instance.SetMyDeviceID();
            Instance.InitializeSession();
            Instance.SubscribeServiceEvents();
        }

        /// <summary>
        /// Ready repeats the same setup as RegisterService, with sessionInit and
        /// _registerServiceCallBack keeping it from reopening the session or redoing the one-time
        /// steps; Unavailable runs the full teardown.
        /// </summary>
        private static void OnMcfServiceStatusChanged(object sender, ServiceStateChangedEventArgs e)
        {
            Logger.Start();
            if (agentStatic.McfService.State == ServiceState.Ready)
            {
                Logger.Info("============= MCF Service is Available =============");
                agentStatic.MyDeviceID = DeviceIdAndVersion.Instance.SetMyDeviceID();
                Instance.SubscribeServiceEvents();
                Instance.InitializeSession();
                Instance.SetServiceAvailable(true);
                Instance.NotifyServiceAvailable(true);
            }
            else if (agentStatic.McfService.State == ServiceState.Unavailable)
            {
                Logger.Info("============= MCF Service is not Available =============");
                Instance.HandleServiceUnAvailable();
            }
        }

        /// <summary>
        /// Skipped while multi-control is disabled; otherwise it adds the persistent MultiControl
        /// context with a null payload and 0.
        /// </summary>
        private void RegisterMCAdvertisement()
        {
            Logger.Start();

            // AIS service enabled information.
            if (!EventNotifier.Instance.Proxy.IsMultiControlEnable())
            {
                Logger.Info("Do not - AddPersistentContext - As MC is Disabled");
                return;
            }

            Logger.Info("Mcf API AddPersistentContext called from MC UI App");
            agentStatic.McfService.AddPersistentContext(ContextType.MultiControl, null, 0);
        }

        /// <summary>
        /// Advertising and wake-up handling run only on the first call; the simple message handler
        /// is attached on every call.
        /// </summary>
        private void SubscribeServiceEvents()
        {
            try
            {
                Logger.Start();
                if (!_registerServiceCallBack)
                {
                    if (!isHost)
                    {
                        RegisterMCAdvertisement();
                    }
                    HandleMcfWakeUpRequest();
                    _registerServiceCallBack = true;
                }

                agentStatic.McfService.SimpleMessageReceived += MService_SimpleMessageReceived;

                Logger.End();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in subscribe service events " + ex.Message + " " + ex.StackTrace);
            }
        }

        private void UnsubscribeServiceEvents()
        {
            try
            {
                Logger.Start();
                agentStatic.McfService.SimpleMessageReceived -= MService_SimpleMessageReceived;
                Logger.End();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in unsubscribe service events " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Payloads are decoded as UTF-8 with trailing NULs trimmed; anything that is not JSON
        /// starting with "{" is logged as hex and dropped. A missing FROM is filled from the sender
        /// address. Only AP switching messages carry parsed data, and only an ask records its
        /// sender; other types are forwarded with null data.
        /// </summary>
        private void MService_SimpleMessageReceived(object sender, SimpleMessageReceivedEventArgs e)
        {
            try
            {
                var messageString = Encoding.UTF8.GetString(e.Data).Trim('\0');
                if (!(messageString.Length > 0 && messageString.StartsWith("{")))
                {
                    Logger.Info($"sender = {e.Address}; message = {BitConverter.ToString(e.Data)}");
                    return;
                }
                Logger.Info($"sender = {e.Address}; message = {BitConverter.ToString(e.Data)}");
                MCPacketContainer packet = new MCPacketContainer(messageString);
                if (string.IsNullOrEmpty(packet.FROM))
                    packet.FROM = e.Address;

                object data = null;

                switch (packet.GetMessageType())
                {
                    case MCMessageType.AP_SWITCHING_ASK:
                        {

                            APSwitchingMessage ask = new APSwitchingMessage(packet.PARAM.ToString());
                            Logger.Info($"AP_SWITCHING_ASK received: {ask.AP_SWITCHING.DEVICETYPE} {ask.AP_SWITCHING.SWITCH}");
                            ask.SetFrom(packet.FROM);
                            data = ask;
                            break;

                        }
                    case MCMessageType.AP_SWITCHING_REPLY:
                        {
                            APSwitchingMessage reply = new APSwitchingMessage(packet.PARAM.ToString());
                            Logger.Info($"AP_SWITCHING_REPLY received: {reply.AP_SWITCHING.DEVICETYPE} {reply.AP_SWITCHING.SWITCH}");

                            data = reply;
                            break;
                        }
                    
                }
                messageHandler.InvokeSessionMessageReceived(this, new SessionMessageEventArg() { Message = packet.GetMessageType(), Data = data });
            }
            catch (Exception ex)
            {
                Logger.Error("Exception on receiving simple message: " + ex);
            }

        }
        #region Auto Advertisement for MC UI App
        /// <summary>
        /// IsAdvertisementOn reflects whether the last attempt to add the context succeeded.
        /// </summary>
        public void AdvertisementON()
        {
            try
            {
                Logger.Info("Advertisement is switched ON");
                agentStatic.McfService.AddPersistentContext(ContextType.MultiControl);
                McfAgentStatus.IsAdvertisementOn = true;
            }
            catch (Exception ex)
            {
                McfAgentStatus.IsAdvertisementOn = false;
                Logger.Error("Exception occurred in AdvertisementON " + ex.Message + " " + ex.StackTrace);
            }
        }

        public void AdvertisementOFF()
        {
            try
            {
                Logger.Info("Advertisement is switched OFF");
                agentStatic.McfService.RemovePersistentContext(ContextType.MultiControl);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in AdvertisementOFF " + ex.Message + " " + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// sessionInit becomes true even if opening or subscribing failed, because both of those
        /// catch their own exceptions.
        /// </summary>
        public void InitializeSession()
        {
            Logger.Start();

            try
            {
                if (!sessionInit)
                {
                    OpenSession();
                    SubscribeSessionEvents();
                    sessionInit = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred : " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes before unsubscribing and keeps the session object; Deinitialize is what sets it
        /// to null.
        /// </summary>
        public void DeInitializeSession()
        {
            Logger.Start();
  
            try
            {
                if (sessionInit)
                {
                    CloseSession();
                    UnSubscribeSessionEvents();
                    sessionInit = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred : " + ex.Message + " " + ex.StackTrace);
            }
        }

        private void UnsubscribeEvents()
        {
            Logger.Start();
            UnSubscribeSessionEvents();
            UnsubscribeServiceEvents();
            McfManager.ConnectionStatusChanged -= OnMcfConnectionChanged;
            Logger.End();
        }

        /// <summary>
        /// The alive-check timer is stopped first, so it does not tick against links being dropped;
        /// a null session is skipped.
        /// </summary>
        public void DisconnectAll()
        {
            Logger.Start();
            try
            {
                messageHandler.lastMCFMessageTimer.Stop();
                agentStatic.McfSession?.DisconnectAll();
            }
            catch (Exception e)
            {
                Logger.Error("Exception" + e.Message + " " + e.StackTrace);
            }

            Logger.End();
        }

        /// <summary>
        /// InvalidOperationException is swallowed without logging; other failures are logged.
        /// </summary>
        public void Disconnect(string peerMac)
        {
            try
            {
                agentStatic.McfSession?.Disconnect(peerMac);
            }
            catch (System.InvalidOperationException)
            {

            }
            catch (Exception e)
            {
                Logger.Error("Exception in disconnect" + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Handlers are removed first so teardown does not fire callbacks into the agent. The
        /// finally block shuts down McfManager when an exception stopped the try block before it
        /// could.
        /// </summary>
        public void Deinitialize()
        {
            Logger.Start();
            UnsubscribeEvents();

            try
            {
                agentStatic.McfSession?.DisconnectAll();
            }
            catch (Exception e)
            {
                Logger.Error("Exception" + e.Message + " " + e.StackTrace);
            }

            try
            {
                agentStatic.McfSession?.Close();
                agentStatic.McfSession = null;
                agentStatic.McfService?.StopDiscovery();
                agentStatic.McfService?.Unregister();
                agentStatic.McfService = null;

                if (Initialized == true)
                {
                    McfManager.Deinitialize();
                    Initialized = false;
                }
                Logger.End();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred while Deinitialize " + ex.Message + " " + ex.StackTrace);

            }
            finally
            {
                if (Initialized == true)
                {
                    McfManager.Deinitialize();
                    Initialized = false;
                }

            }

        }


        /// <summary>
        /// Calls are removed from builds without DEBUG, and the method returns at once unless the
        /// simulator is on.
        /// </summary>
        [Conditional("DEBUG")]
        public void MCEventSimulator(string key)
        {
            if (MultiControlProperty.Instance.SimulatorMode == Simulator.OFF)
                return;

            try
            {
                switch (key)
                {
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// With the simulator on, real service state is ignored, so a value set by
        /// SetServiceAvailableRunTimeTest stays in place.
        /// </summary>
        private void SetServiceAvailable(bool value)
        {
            if (MultiControlProperty.Instance.SimulatorMode == Simulator.ON)
            {
                Logger.Info("simul on");
            }
            else
            {
                ServiceAvailable = value;
            }
        }

        /// <summary>
        /// Same simulator rule as SetServiceAvailable, so real availability events do not reach
        /// listeners in simulator mode.
        /// </summary>
        private void NotifyServiceAvailable(bool value)
        {
            if (MultiControlProperty.Instance.SimulatorMode == Simulator.ON)
            {
                Logger.Info("simul on");
            }
            else
            {
                McfEvent?.Invoke(value ? McfAgentEvent.SERVICE_AVAILABLE : McfAgentEvent.SERVICE_UNAVAILABLE, null);
            }
        }

        /// <summary>
        /// The simulator counterpart of the two setters above: it sets the flag and raises the
        /// event directly.
        /// </summary>
        [Conditional("DEBUG")]
        public void SetServiceAvailableRunTimeTest(bool value)
        {
            if (MultiControlProperty.Instance.SimulatorMode == Simulator.OFF)
                return;

            Logger.Info("simul on");
            ServiceAvailable = value;
            McfEvent?.Invoke(value ? McfAgentEvent.SERVICE_AVAILABLE : McfAgentEvent.SERVICE_UNAVAILABLE, null);
        }

        /// <summary>
        /// Only true raises CONNECTION_INTERNAL_ERROR; false clears the flag silently, as
        /// OnMcfConnectionChanged does on every status change.
        /// </summary>
        public void SetConnectionInternalError(bool happen)
        {
            if (MultiControlProperty.Instance.SimulatorMode == Simulator.ON)
            {
                Logger.Info("simul on");
            }
            else
            {
                ConnectionInternalError = happen;
                if (happen)
                    McfEvent?.Invoke(McfAgentEvent.CONNECTION_INTERNAL_ERROR, null);
            }
        }

        /// <summary>
        /// Unlike SetConnectionInternalError, it raises the event for false as well.
        /// </summary>
        [Conditional("DEBUG")]
        public void SetConnectionInternalErrorRuntimeTest(bool happen)
        {
            if (MultiControlProperty.Instance.SimulatorMode == Simulator.OFF)
                return;
            ConnectionInternalError = happen;

            McfEvent?.Invoke(McfAgentEvent.CONNECTION_INTERNAL_ERROR, null);
        }
    }
}
