/*
 * Central singleton that ties Multi Control together by reacting to platform events, connection
 * events from McfAgent, session messages from peers, clipboard selection, Wi-Fi state and locale
 * changes. Most layout changes follow one path: LayoutManager is updated, ApplyTopology publishes
 * the list to TopologyMediator, RunConnectionEvents rebuilds gesture, panel and edge windows, and
 * SendDeviceLayoutChanged sends the list to every connected device. Updates published under this
 * object's own ToString() are ignored by its own topology handler, so a layout is not sent twice.
 * Shared state includes the layout retry task, the isMakingEdgeWindow flag and MultiControlStatus,
 * and window work is queued through MainthreadInvoker.
 */
namespace MultiControlApp.MultiControl
{
	using global::MultiControl;    // For WifiDeviceStateChangedEventArgs

	using MultiControlApp.Common;
	using MultiControlApp.Data;
	using MultiControlApp.DataAnalytics;
	using MultiControlApp.ExternEvent;
	using MultiControlApp.Input.Cursor;
	using MultiControlApp.Input.Keyboard;
	using MultiControlApp.Managers;
	using MultiControlApp.MCF;
	using MultiControlApp.Mediator;
	using MultiControlApp.Popups;
	using MultiControlApp.Util;
	using TextResources = MultiControlAppResources.TextResources.Resources;
	using MultiControlApp.View;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;   // For CallerLineNumber attribute
	using System.Text.Json;
	using Tizen.NUI;

	/// <summary>
	/// Sealed class with a private constructor, so the only instance is the one Instance creates on
	/// first access.
	/// </summary>
	internal sealed class MultiController
	{
		private CursorController cursorController;
		private ClipboardManager clipboardManager;
		/// <summary>
		/// Retry task that resends device info to the host; it is replaced in RequestDeviceLayout
		/// and stopped with Done() when a layout arrives, a device disconnects or a connection is
		/// rejected.
		/// </summary>
		private TaskRepeater layoutRequester = null;
		private GestureConnector gestureConnector;
		/// <summary>
		/// Asks about or shows the access point switching prompt for a peer, used by the
		/// NEED_AP_SWITCHING event and the AP_SWITCHING_ASK message.
		/// </summary>
		private WifiTypeConnectionSelector wifiTypeConnectionSelector = null;

		private McfAgent mcfAgent;
		private McfProxy mcfProxy;
		private McfMultiControlMessage mcfMultiControlMessage;
		private KeyboardShare keyboardShare;
		private FocusHandler focusHandler;
		private MyRole myRole;
		private KPIAgent kpiAgent;
		/// <summary>
		/// Backing field for Instance, filled by the ?? assignment the first time Instance is read.
		/// </summary>
		static private MultiController _instance = null;

		/// <summary>
		/// Read on each access; used to find this device's own entry in layouts, version lists and
		/// status lists.
		/// </summary>
		public string MyDeviceID => DeviceIdAndVersion.MyDeviceID;

		/// <summary>
		/// Set to true when screen mirroring starts; nothing in this class sets it back to false.
		/// </summary>
		public bool RenderViewAfterScreenMirroring { get; set; }

		/// <summary>
		/// Directory for the layout file written by HandleOrientation; it ends with a separator so
		/// LayoutFileName can be appended directly.
		/// </summary>
		public static string LayoutPath = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.MultiControlApp/shared/data/DeviceLayout/";
		public static string LayoutFileName = "DeviceLayout.json";
		/// <summary>
		/// Gets MultiControl Singleton instance
		/// </summary>
		public static MultiController Instance => _instance ?? (_instance = new MultiController());
		public DeviceInformationList storedLastLayout = null;
		/// <summary>
		/// Set to true while edge window creation is queued on the main thread; while it is true,
		/// DEVICE_INFORMATION messages are dropped.
		/// </summary>
		public bool isMakingEdgeWindow = false;

		#region Events
		/// <summary>
		/// The constructor subscribes a handler, so the event is not null when the wallpaper
		/// message raises it.
		/// </summary>
		public event MultiControlEventHandler WallpaperChangedEvent;
		#endregion Events

		#region Properties
		/// <summary>
		/// Read from the platform proxy in the constructor and updated by MULTICONTROLSTATUS
		/// events; it gates gesture windows and the restart of advertising after Wi-Fi comes back.
		/// </summary>
		public bool MultiControlStatus { get; set; } = false;
		#endregion Properties
		#region Constructors

		internal bool isActivatedThroughGuideFromWorkspace = false;

		/// <summary>
		/// Order matters here: MultiControlStatus must be read before GestureConnector is built,
		/// because the connector's activation depends on it, and InitGestureConnection needs that
		/// connector to exist.
		/// </summary>
		private MultiController()
		{
			Logger.Start();

			// Peer messages received over sessions are dispatched by
			// McfAgent_SessionMessageReceived.
			McfMessageHandler.SessionMessageReceived += McfAgent_SessionMessageReceived;

			mcfAgent = McfAgent.Instance;
			mcfAgent.McfEvent += Instance_McfEvent;

			TopologyMediator.Instance.TopologyChangedEvent += Instance_TopologyChangedEvent;
			Clipboard.Instance.DataSelected += Instance_DataSelected;
			clipboardManager = new ClipboardManager();

			cursorController = new CursorController(this);
			EventNotifier.Instance.ExternEventIncome += Instance_ExternEventIncome;
			// Initial enable state comes from the platform setting, not from an event.
			MultiControlStatus = EventNotifier.Instance.Proxy.IsMultiControlEnable();
			WallpaperChangedEvent += MultiController_WallpaperChangedEvent;
			Tizen.System.SystemSettings.LocaleLanguageChanged += OnLocaleLanguageChanged;

			Logger.Info($"MultiControl TurnON [{MultiControlStatus}]");

			mcfProxy = McfProxy.Instance;
			focusHandler = FocusHandler.Instance;

			keyboardShare = KeyboardShare.Instance;
			myRole = MyRole.Instance;

			mcfMultiControlMessage = McfMultiControlMessage.Instance;
			wifiTypeConnectionSelector = new WifiTypeConnectionSelector();
			//Check if Gesture works only on host
			gestureConnector = new GestureConnector(MultiControlStatus && DeviceProfile.Instance.IsHostModeActivated);
			// Creates the left and right gesture windows only when the connector was built as
			// activated, that is when Multi Control is enabled and host mode is active.
			InitGestureConnection();
			kpiAgent = KPIAgent.Instance;

			// Wi-Fi activation and deactivation turn advertising on or off through
			// HandleWifiDeviceStatusChanged.
			mcfAgent.wifiAdapter.WifiDeviceStateChangedEventArgs += HandleWifiDeviceStatusChanged;

			Logger.End();
		}

		/// <summary>
		/// Gives other components access to the controller that owns the edge windows and cursor
		/// transfer.
		/// </summary>
		public CursorController GetCursorController()
		{
			return cursorController;
		}

		/// <summary>
		/// Only the connector's Activated flag is checked, unlike RemakeGestureWindow, which also
		/// checks the enable state and the role. Both windows are created on the main thread, each
		/// with its landscape pivot direction.
		/// </summary>
		private void InitGestureConnection()
		{

			if (!gestureConnector.Activated)
			{
				// Do not make gesture Window if it is first Welcome - UX policy
				return;
			}

			MainthreadInvoker.Instance.Invoke(
				() =>
				{
					gestureConnector.MakeGestureWindow(AreaDirection.Left,
					AreaDirectionEx.GetLandScapePivotDirection(AreaDirection.Left));
					gestureConnector.MakeGestureWindow(AreaDirection.Right,
					AreaDirectionEx.GetLandScapePivotDirection(AreaDirection.Right));
				});
		}
		#endregion Constructors

		#region Methods


		/// <summary>
		/// Rebuilds the left and right gesture windows only when three conditions hold: the
		/// connector is activated, Multi Control is on, and this device is not a guest. It is
		/// called after rotation on the host, after disconnections and from RunConnectionEvents.
		/// </summary>
		private void RemakeGestureWindow()
		{

			Logger.Info(string.Empty);
			if (!gestureConnector.Activated)
			{
				// Do not make gesture Window if it is first Welcome - UX policy
				return;
			}
			if (!MultiControlStatus)
			{
				Logger.Info("MC Off.");
			}
			else if (MyRole.Instance.CurrentRole == Role.GUEST)
			{
				Logger.Info("I'm Guest Role. So do not make GestureWindow");
			}
			else
			{
				MainthreadInvoker.Instance.Invoke(
					() =>
					{
						gestureConnector.MakeGestureWindow(AreaDirection.Left,
						AreaDirectionEx.GetLandScapePivotDirection(AreaDirection.Left));
						gestureConnector.MakeGestureWindow(AreaDirection.Right,
						AreaDirectionEx.GetLandScapePivotDirection(AreaDirection.Right));
					});
			}

		}


		/// <summary>
		/// Only logs; its subscription keeps WallpaperChangedEvent non-null.
		/// </summary>
		private void MultiController_WallpaperChangedEvent()
		{
			Logger.Info("dummy");
		}

		/// <summary>
		/// Dispatches platform events by type, where iValue carries the state for each type.
		/// MULTIWINDOW and UNKNOWN are ignored.
		/// </summary>
		private void Instance_ExternEventIncome(EventType type, int iValue, string sValue)
		{
			Logger.Info($"t:{type} i:{iValue} s:{sValue}");

			switch (type)
			{
				case EventType.MULTIWINDOW:
					break;
				case EventType.RECALL:
					// A recall only moves the cursor back when at least one device is connected.
					Recover();
					break;
				case EventType.MULTICONTROLSTATUS:


					// Any non-zero value marks the feature enabled, but only 0 and 1 run the
					// actions below. For example, 2 sets the status to true and does nothing else.
					MultiControlStatus = (iValue == 0) ? false : true;

					if (iValue == 0)
					{
						Logger.Info("Multi-control turned OFF - Multicontroller");
						// Disconnecting and releasing the virtual key happen only when devices are
						// connected. Stopping advertising, the Disconnected broadcast and gesture
						// deactivation happen in every case.
						if (mcfAgent.connectedDevices.Count > 0)
						{
							Logger.Info("Disconnecting all connected devices...from Multicontroller");
							mcfAgent.DisconnectAll();
							//This is for edge case where keyboard is connected and we turn off the MC feature from settings.
							KeyboardShare.Instance.ReleaseVirtualKey();
						}
						mcfAgent.AdvertisementOFF();
						EventNotifier.Instance.BroadCast(EventType.MCCONNCECTION, MCConnectionState.Disconnected);
						// After deactivation, InitGestureConnection and RemakeGestureWindow return
						// early until Activate is called again.
						gestureConnector.Deactivate();
					}
					if (iValue == 1)
					{
						Logger.Info("Multi-control turned ON - Multicontroller");
						mcfAgent.AdvertisementON();
						//This is for edge case where keyboard is connected and the external source switching is ON.
						if (InputSource.Instance.IsUsbSourceChangingOn())
						{
							ToastPopup.Instance.Show(TextResources.COM_SID_MC_CDNOV_IF_THE_USB_PORT_SWITCHING_SETTING_IS_SET_TO_USB_HUB_CABLE_IT_MAY_NOT_WORK_PROPERLY);
						}
						// Gesture windows come back only on host-mode devices, the same rule the
						// constructor uses.
						if (DeviceProfile.Instance.IsHostModeActivated)
						{
							gestureConnector.Activate();
							InitGestureConnection();
						}
					}
					break;
				case EventType.HDMISTATUS:
					HandleHDMIEvent(iValue);
					break;
				case EventType.ORIENTATION:
					HandleOrientation(iValue);
					break;
				case EventType.POWERSTATUS:
					HandlePowerStatus(iValue);
					break;
				case EventType.SSOLOGINSTATECHANGE:
					HandleSsoLoginStatus(iValue);
					break;
				case EventType.SCREENMIRRORINGSTATUS:
					HandleScrrenMirroring(iValue);
					break;
				case EventType.UNKNOWN:
					break;
			}
		}

		/// <summary>
		/// Stops advertising when Wi-Fi is deactivated. When Wi-Fi is activated, advertising
		/// restarts only if Multi Control is enabled.
		/// </summary>
		private void HandleWifiDeviceStatusChanged(object sender, WifiDeviceStateChangedEventArgs args)
		{
			var WiFiDeviceCurrentState = args.State;
			Logger.Info($"Wifi State - {WiFiDeviceCurrentState}");

			if(WiFiDeviceCurrentState == WiFiDeviceCurrentState.Deactivated)
			{
				Logger.Info("Stop Adertisement - Wifi is Disconnected");
				mcfAgent.AdvertisementOFF();
			}
			if(WiFiDeviceCurrentState == WiFiDeviceCurrentState.Activated)
			{
				if (MultiControlStatus)
				{
					Logger.Info("Start Adertisement - Wifi is Connected");
					mcfAgent.AdvertisementON();
				}
			}

		}
		
		/// <summary>
		/// Only the value 1 causes action. A Wi-Fi Direct connection is dropped with a toast, and
		/// the resume flag is set whether or not anything was connected.
		/// </summary>
		private void HandleScrrenMirroring(int screenMirroringStatus)
		{
			// screenMirroringStatus = 1 ScreenMirroring Started
			// screenMirroringStatus = 0 ScreenMirroring Endend
			if (screenMirroringStatus == 1)
			{
				//if already MC COnnected in wifi-p2p
				if (mcfProxy.IsAlreadyMcConnectedAsP2p())
				{
					Logger.Info("Disconnect connected device");
					ToastPopup.Instance.Show(TextResources.TV_SID_MC_CEJUL_MULTI_CONTROL_CONNECTION_USING_WI_FI_DIRECT_IS_DISCONNECTED_FOR_SCREEN_MIRRORING);
					mcfAgent.DisconnectAll();
				}
				RenderViewAfterScreenMirroring = true;
				Logger.Info("--Enable View resume After Screen Mirroring Ends--" + RenderViewAfterScreenMirroring.ToString());
			}
			else
			{
				Logger.Info("--No action taken--" + RenderViewAfterScreenMirroring.ToString());
				// Do nothing
			}
		}

		private void HandleSsoLoginStatus(int loginStatus)
		{
			// Checks the live platform setting instead of the cached MultiControlStatus field.
			if (!EventNotifier.Instance.Proxy.IsMultiControlEnable())
			{
				Logger.Error("MC Enable is Off so ignore, return");
			}
			else
			{
				if (loginStatus == 0)   //SSO LogOut case
				{
					Logger.Info("Handle SSO LogOut case");
					HandleMCAppForSsoLogOut();
				}
				else if (loginStatus == 1)  //SSO LogIn case
				{
					Logger.Info("Handle SSO LogIn case");
					HandleMCAppForSsoLogIn();
				}
				else
				{
					// Do Nothing.
				}
			}
		}

		/// <summary>
		/// Drops every connection when any exist; advertising is left unchanged.
		/// </summary>
		public void HandleMCAppForSsoLogOut()
		{
			if (mcfAgent.connectedDevices.Count > 0)
			{
				Logger.Info("Disconnect connected device");
				mcfAgent.DisconnectAll();
			}
			else
			{
				//Do Nothing.
			}
		}
		public void HandleMCAppForSsoLogIn()
		{
			//keep this API for future use
		}
		private void HandlePowerStatus(int powerStatus)
		{

			// Checks the live setting, so power events already queued when the feature was
			// disabled are dropped.
			if (!EventNotifier.Instance.Proxy.IsMultiControlEnable())
			{
				//Power broadcast event may already be in the queue.
				Logger.Error("MC Enable is Off so ignore, return");
			}
			else
			{
				if (powerStatus == 1) //powerstate off
				{
					Logger.Info("Power state becomes Off by remocon (IR / BT)");
					// The off path disconnects, sets PowerStateStandBy and stops advertising. The
					// power-on path below clears the flag and restarts advertising, and the
					// restart path is handled by MultiControllerUtil.
					HandleMCAppForPowerOff();
				}
				else if (powerStatus == 2)  // power state Restart becomes ON by remocon (IR / BT)
											// When smart key is given while power turned on scenario, it comes as Restart
				{
					Logger.Info("Power state >> Restart >> becomes ON by remocon (IR / BT)");
					MultiControllerUtil.HandleMCAppForPowerOnRestart();
				}
				else if (powerStatus == 0)	// powerstate NoPowerOff becomes ON by remocon (IR / BT)
				{
					Logger.Info("Power state >> NoPowerOff >> becomes ON by remocon (IR / BT)");
					HandleMCAppForPowerOn();
				}
				else
				{
					// Do Nothing.
				}
			}
		}

		/// <summary>
		/// A value of 1 disables Multi Control for the external source. A value of 0 re-enables it
		/// and advertises only when firstLaunch is false. HandleMCAppForExternalSource clears that
		/// flag, so after the first connect event a later disconnect turns the feature back on. Any
		/// other value is ignored.
		/// </summary>
		private void HandleHDMIEvent(int hdmiStatus)
		{
			if(hdmiStatus == 1)
			{
				Logger.Info($"HDMI is connected so it's value is  {hdmiStatus}");
				HandleMCAppForExternalSource();
			}
			else if(hdmiStatus == 0 &&!AppLaunchPreConditions.Instance.firstLaunch)
			{
				EventNotifier.Instance.Proxy.SetMultiControlEnable(true);
				mcfAgent.AdvertisementON();
			}
		}

		/// <summary>
		/// For 1 with a non-TV source, forces focus to a connected device at fixed coordinates. For
		/// 0, injects a RECALL event to bring the cursor back.
		/// </summary>
		private void HandleHDMIEvent_ESB_POC(int hdmiStatus)
		{
			// This is ESB POC demo UX, So no need to use in NEW version.

			if (hdmiStatus == 1 && !InputSource.Instance.IsCurrentSourceTV())
			{
				Logger.Info($"HDMI is connected so it's value is  {hdmiStatus}");
				// Send focus event with focus changed.
				SendFocusChangeForcely(1500, 1000);        // Move to tablet's Bottomleft area.
			}
			else if (hdmiStatus == 0)
			{
				// recall cursor
				EventNotifier.Instance.InjectEventManually(EventType.RECALL, 0, string.Empty);
			}
		}

		/// <summary>
		/// Any state other than Landscape is treated as portrait.
		/// </summary>
		private void UpdateScreenOrientation(OrientationState newOrientation)
		{

			if (newOrientation == OrientationState.Landscape)
				DeviceProfile.Instance.UpdateScreenLandscapeSize();
			else
				DeviceProfile.Instance.UpdateScreenPortraitSize();
		}

		/// <summary>
		/// Handles rotation. It stores the clockwise degree on this device's own entry, refreshes
		/// the screen size, cursor and own layout entry, and rebuilds a one-device layout from the
		/// current own information. Guests then ask the host for a fresh layout, while hosts
		/// recompute and redistribute the layout.
		/// </summary>
		private void HandleOrientation(int orientationState)
		{
			// The integer is cast straight to the enum without a range check.
			OrientationState newOrientation = (OrientationState)orientationState;
			// Get clockwise degree from API :  0 -> 90 -> 180 -> 270
				int clockwiseDegree = EventNotifier.Instance.Proxy.GetOrientationClockwiseDegree();
			//Keep degree for host myself edgewindow
			LayoutManager.Instance.MyselfDeviceInfomation.SetClockwiseRotation(clockwiseDegree);		
					
			Logger.Info(newOrientation.ToString());
			Logger.Info($"MyRoleInstance.CurrentRole: {myRole.CurrentRole}");

			UpdateScreenOrientation(newOrientation);
			LayoutManager.Instance.UpdateMyDeviceScreenSize();
			cursorController.UpdateOrientation();

			// New list holding only a new DeviceInformation built from the JSON of this device's
			// own entry; the version and status lists start as null.
			DeviceInformationList newDeviceInformationList = new DeviceInformationList(new List<DeviceInformation>(), null, null);

			DeviceInformation tmp = new DeviceInformation(LayoutManager.Instance.MyselfDeviceInfomation.ToJson());
			newDeviceInformationList.DEVICE_LIST.Insert(0, tmp);

			Logger.Info(newDeviceInformationList.ToJson());

			// The layout file is written only when no peer is connected. The directory is created
			// when missing, and File.WriteAllText replaces any existing file.
			if (mcfAgent.connectedDevices.Count == 0)
			{
				//While no other devices connected, update my information on layoutfile.
				DirectoryInfo layoutInfo = new DirectoryInfo(LayoutPath);
				if (layoutInfo.Exists == false)
				{
					Logger.Info("Creating DeviceLayout directory");
					layoutInfo.Create();
				}

				File.WriteAllText(LayoutPath + LayoutFileName, newDeviceInformationList.ToJson());
			}

			// Both roles remove the old edge windows first. A guest then requests the layout from
			// the host with retries, while a host re-applies its one-device layout and rebuilds
			// gesture windows. Any other role only gets the file update.
			if (myRole.CurrentRole == Role.GUEST)
			{
				cursorController?.DestroyAllEdgeWindow();
				RequestDeviceLayout(mcfAgent.HostDevice?.Address);
			}
			else if (myRole.CurrentRole == Role.HOST)
			{
				cursorController?.DestroyAllEdgeWindow();
				Logger.Info($"PPKK Set Input Region:  Window Size ({DeviceProfile.Instance.ScreenWidth}, {DeviceProfile.Instance.ScreenHeight}))");
				OnHostDeviceRotated(newDeviceInformationList);
				RemakeGestureWindow();
			}
		}

		/// <summary>
		/// Forwards topology changes from other publishers to connected peers. Changes published
		/// under this object's own ToString() already went through SendDeviceLayoutChanged, so they
		/// are skipped. A null sender throws inside the try block and is logged and dropped.
		/// </summary>
		private void Instance_TopologyChangedEvent(string from)
		{
			Logger.Info(from + " vs " + ToString());
			DeviceInformationList theLatestTopology;

			try
			{
				if (from.Equals(ToString()))
				{
					Logger.Info("equal");
					return;
				}
			}
			catch (Exception ex)
			{
				Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
				return;
			}

			// The mediator's latest topology is sent as it stands, with SendDeviceLayoutChanged
			// filling in its version and status lists.
			theLatestTopology = TopologyMediator.Instance.TheLatestTopology;

			SendDeviceLayoutChanged(theLatestTopology);

		}

		/// <summary>
		/// Disconnects when connected, then always marks standby and stops advertising, so a new
		/// connection cannot start while the device is off.
		/// </summary>
		public void HandleMCAppForPowerOff()
		{
			//  Do disconnect from connected device
			if (mcfAgent.connectedDevices.Count > 0)
			{
				Logger.Info("Disconnect connected device");
				mcfAgent.DisconnectAll();
			}

			McfAgentStatus.PowerStateStandBy = true;
			Logger.Info("Stop device discovery");
			mcfAgent.AdvertisementOFF();
		}
		/// <summary>
		/// Clears the standby mark set by HandleMCAppForPowerOff and restarts advertising.
		/// </summary>
		public void HandleMCAppForPowerOn()
		{
			McfAgentStatus.PowerStateStandBy = false;
			Logger.Info("Start device discovery");
			mcfAgent.AdvertisementON();
		}

		/// <summary>
		/// Removes the lost device from LayoutManager and returns the new layout, or null when
		/// LayoutManager returns null. The save flags depend on whether more than one device
		/// remains, and the result is published under this object's own name, so the local topology
		/// handler does not send it.
		/// </summary>
		private DeviceInformationList UpdateLayoutOnDisconnection(string deviceId)
		{
			DeviceInformationList newLayout = null;
			newLayout = LayoutManager.Instance.RemoveDevice(deviceId);
			if (newLayout != null)
			{
				LayoutManager.Instance.CheckWidthAndHeight(newLayout.DEVICE_LIST, "newDeviceInformationList");

				if (LayoutManagerUtil.CheckMultiDevices(newLayout) > 1)
				{
					//Save layout without recent lost ability 
					newLayout = AppDataSerializer.SaveLayoutJsonFile(newLayout, true, true);
				}
				else
				{
					newLayout = AppDataSerializer.SaveLayoutJsonFile(newLayout, true, false);
				}
				TopologyMediator.Instance.UpdateTopology(ToString(), newLayout);
			}
			return newLayout;
		}

		/// <summary>
		/// Handles connection lifecycle events. The device count is read before the switch and
		/// reflects the agent's list when the event is handled. lostDeviceId holds the peer id for
		/// both connect and disconnect events.
		/// </summary>
		private void Instance_McfEvent(McfAgentEvent mcfEvent, object data, object extra)
		{
			int connectedDeviceCount = mcfAgent.connectedDevices.Count;
			string lostDeviceId = string.Empty;
			Logger.Info($"111: connected device count[{connectedDeviceCount}]");

			Logger.Info(mcfEvent.ToString());

			switch (mcfEvent)
			{

				case McfAgentEvent.DEVICE_CONNECTED:
				case McfAgentEvent.DEVICE_CONNECTED_ACCEPTED:
					String peerName = string.Empty;
					{
						// data is matched as four strings: device id, name, MAC and interface
						// address. When it does not match, the id and name stay empty.
						if (data is ( string did, string name, string peerMa1c, string tinterfaceAddress ))
						{
							lostDeviceId = did;
							peerName = name;
						}

						//while we didnot get host device, connected devices are all guests
						if (myRole.CurrentState == RoleState.TryToBeHost)      //I'm host
						{
							myRole.MoveNext(Trigger.Welcome);
							myRole.MoveNext(Trigger.Waiting);

							EventNotifier.Instance.BroadCast(EventType.MCCONNCECTION, MCConnectionState.ConnectedAsHost);

							LayoutManager.Instance.Reset();
						}
						else if (myRole.CurrentState == RoleState.TryToBeGuest)    //I'm guest
						{
							myRole.MoveNext(Trigger.SayHello);
							myRole.MoveNext(Trigger.Waiting);
							string requestTarget = mcfAgent.HostDevice?.Address;
							RequestDeviceLayout(requestTarget);

							EventNotifier.Instance.BroadCast(EventType.MCCONNCECTION, MCConnectionState.ConnectedAsGuest);
							// On a guest, the connected peer is the host, so its id is stored for
							// analytics.
							kpiAgent.HostDevcieId = lostDeviceId;
						}
						else
						{
							Logger.Info("Seems Other Guest is connected");
						}

						// Started for every connection event, including extra guests joining an
						// existing session.
						cursorController?.Start(); // Start communicating
					}

					// The campaign is recorded only on the first connection, when the count is 1;
					// the per-device entry is always added.
					if (connectedDeviceCount == 1)
						kpiAgent.CampMultiControlConnection();

					kpiAgent.AddDevice(lostDeviceId, mcfProxy.GetDeviceTypeByPeer(peerName));
					break;

				case McfAgentEvent.DEVICE_DISCONNECTED:
				{
                    DeviceInformationList newDeviceInformationList = null;
                    String disconnectedDevName = string.Empty;
	                // Only a matching tuple gives an id, so only then is the layout rebuilt
	                // without the lost device.
	                if (data is ( String did, string name, string peerMac, string interfaceAddress ))
	                {
		                lostDeviceId = did;
		                disconnectedDevName = name;

		                Logger.Info(" 111: Disconnected did: " + lostDeviceId + " Name: " + peerMac);
		                newDeviceInformationList = UpdateLayoutOnDisconnection(lostDeviceId);
	                }

	                // A pending layout request to the lost peer is no longer useful, so its
	                // retries are stopped.
	                if (layoutRequester != null && layoutRequester.isRunning)
		                layoutRequester.Done();

		            // With no peer left, the role leaves WaitInvitation, all windows are torn
		            // down, a Disconnected broadcast is sent and the cursor controller stops.
		            if (connectedDeviceCount == 0)      // no connected device now
		            {
			            if (myRole.CurrentState == RoleState.WaitInvitation) // Add Lost case
				            myRole.MoveNext(Trigger.BreakUp);
			            cursorController?.DestroyAllEdgeWindow();

			            RemakeGestureWindow();

			            EventNotifier.Instance.BroadCast(EventType.MCCONNCECTION, MCConnectionState.Disconnected);

			            cursorController?.Stop();

			            // Resetting to 1 lets the next focus message with any sequence of at least
			            // 1 pass the inversion check.
			            focusHandler.focusedDeviceSequence = 1;
			            kpiAgent.SendConnectionInfo();
		            }
		            else
		            {
			            Logger.Info("connectedDeviceCount not 0 calling to destroy specific edge ");
			            // With null data there is no id, so no single edge is removed.
			            if (data != null)
			            {
				            if (cursorController?.IsTargetDeviceAligned(lostDeviceId) ?? false)
				            {
					            Logger.Info("To be Removed Device is aligned, we can remove that edge now..");
					            cursorController?.DestroySpecificEdgeWindow(lostDeviceId);
				            }
				            else
				            {
					            //Do nothing as we don't support seperated window such as A-window and B-window.
					            // window are just hide and window counter can be messed up.
					            Logger.Info("To be Removed Device is not aligned, no need to take an action..");
				            }
			            }

		            // Applied locally before sending, so cross areas are valid for later
		            // cross-area events; the windows are rebuilt without the panel effect.
		            if (newDeviceInformationList != null)
		            {
			            //First, apply new layout to support ProcessCrossAreaNotifyEvent function.
			            LayoutManager.Instance.SetDeviceList(newDeviceInformationList.DEVICE_LIST);
			            SendDeviceLayoutChanged(newDeviceInformationList);

			            LayoutManager.Instance.PrintCrossArea();

			            RunConnectionEvents(false);
		            }

		            RemakeGestureWindow();
                    }
				}
				break;

				case McfAgentEvent.DEVICE_DISCONNECTED_REJECTED:
					HandleDeviceDisconnectRejected();
					break;
				// Rolls the role back as for a rejection, then retries a peer-to-peer connection
				// to the rejected peer's MAC (the tuple's second string) after a 1000 ms delay.
				case McfAgentEvent.DEVICE_AP_SWITCHING_REJECTED:
				{
					HandleDeviceDisconnectRejected();
					string peerMac;
					if (data is ( string _, string rejectedPeerMac, string _, string _ ))
					{
						peerMac = rejectedPeerMac;

						Logger.Info(" AP Switching Rejected PeerMAC: " + peerMac);

						MultiControllerUtil.DoDelay(() =>
						{
							Logger.Info("delayed p2p connection request");
							mcfProxy.RequestP2pConnection(peerMac);
						}, 1000);


						Logger.Info("leave scope");
					}
				}
				break;
				// Removes all edge windows and trims the latest topology to its first entry, which
				// is kept as the host. A new list is built from the JSON, so the mediator's own
				// object is not edited in place. For example, 3 entries become 1 after
				// RemoveRange(1, 2). Lists with one entry are not republished.
				case McfAgentEvent.CONNECTION_INTERNAL_ERROR:
				case McfAgentEvent.SERVICE_UNAVAILABLE:
					cursorController?.DestroyAllEdgeWindow();
					if (TopologyMediator.Instance.TheLatestTopology != null)
					{
						Logger.Info("TopologyMediator.Instance.TheLatestTopology is not null");
						DeviceInformationList newDeviceInformationList = new DeviceInformationList(TopologyMediator.Instance.TheLatestTopology.ToJson());

						int deivceCount = newDeviceInformationList.DEVICE_LIST.Count;
						if (deivceCount > 1 && deivceCount <= int.MaxValue)
						{
							//Some device may be alive, but not aligned. So we should remove them too, but keep host device.
							newDeviceInformationList.DEVICE_LIST.RemoveRange(1, deivceCount - 1);

							// Published under this object's own name, so the local topology
							// handler does not send it to peers.
							TopologyMediator.Instance.UpdateTopology(ToString(), newDeviceInformationList);
						}
					}
					break;
				case McfAgentEvent.NEED_AP_SWITCHING:
					// The second string of the tuple is passed on as the peer MAC.
					if (data is ( string _, string mac, string _, string _ ))
					{
						wifiTypeConnectionSelector.AskSwitching(mac);
					}
					break;
				default:
					Logger.Info("not handled");
					break;

			}
		}

		/// <summary>
		/// Undoes a pending role transition. A would-be host is refused, a would-be guest says
		/// Sorry and drops its host reference, and a device waiting for an invitation breaks up.
		/// Any running layout retries are stopped.
		/// </summary>
		private void HandleDeviceDisconnectRejected()
		{
			//while we didnot get host device, connected devices are all guests
			if (myRole.CurrentState == RoleState.TryToBeHost)      //I'm host
			{
				myRole.MoveNext(Trigger.BeRefused);
			}
			else if (myRole.CurrentState == RoleState.TryToBeGuest)    //I'm guest
			{
				myRole.MoveNext(Trigger.Sorry);
				mcfAgent.HostDevice?.Dispose();
				mcfAgent.HostDevice = null;
			}
			else if (myRole.CurrentState == RoleState.WaitInvitation)	// Add Lost case
			{
				myRole.MoveNext(Trigger.BreakUp);
			}

			if (layoutRequester != null && layoutRequester.isRunning)
				layoutRequester.Done();

		}

		/// <summary>
		/// Fetches the selected data asynchronously for the reported MIME type; the result
		/// continues in OnClipboardDataReceived.
		/// </summary>
		public void Instance_DataSelected(object sender, ClipboardDataSelectedEventArgs e)
		{
			string mimeType = e.MimeType;
			Logger.Info("OnClipboardDataSelected type:" + mimeType);
			Clipboard.Instance.GetData(mimeType, OnClipboardDataReceived);
		}

		/// <summary>
		/// Failed reads are logged and dropped. Otherwise the MIME type is converted to its Windows
		/// name and the clip is sent to each connected device.
		/// </summary>
		private void OnClipboardDataReceived(bool success, ClipEvent clipEvent)
		{
			if (!success)
			{
				Logger.Error("Data receive fail");
				return;
			}

			Logger.Info("OnClipboardDataReceived type:" + clipEvent.MimeType + ", data:" + clipEvent.Data);

			ClipboardSyncDataContract clipboard = new ClipboardSyncDataContract();
			clipboard.TYPE = clipEvent.MimeType;
			clipboard.CLIP = clipEvent.Data;

			//Convert the type to Windows format.
			string windowsFormatType = clipboardManager.SetTypeForWindows(clipboard.TYPE);
			clipboard.TYPE = windowsFormatType;

			Logger.Info("TYPE: " + clipboard.TYPE + " CLIP: " + clipboard.CLIP);

			// Each key of the connected-device map is used as the destination id.
			foreach (object item in mcfAgent.connectedDevices.Keys)
			{
				Logger.Info("Send to : " + (string)item);
				Logger.Info(clipboard.ToJson());
				mcfMultiControlMessage.SendMainchannelControl(clipboard, (string)item);
			}

			// The toast is shown only when something is connected, but the analytics copy below is
			// recorded in every case.
			if (mcfProxy.AnyConnectedDevice())
			{
				MainthreadInvoker.Instance.Invoke(() =>
				{
					ToastPopup.Instance.Show(
						TextResources.TV_SID_CMS_CAMAY_COPIED + " " +
						TextResources.TV_SID_MC_CEJUN_PASTE_HERE_OR_ON_ANOTHER_CONNECTED_DEVICE);
				});
			}

			kpiAgent.SendCopy(DeviceProfile.Instance.MyDeviceType, clipboard.TYPE);

		}

		/// <summary>
		/// Moves the layout so this device's top-left corner becomes the origin. For example, if
		/// own LEFT is 1920 and TOP is 0, a peer at LEFT 0 moves to -1920 and this device moves to
		/// 0. If this device's id is not found, the first entry is used as the origin. A null
		/// result from HandleHostDisplayChanged changes nothing.
		/// </summary>
		public void OnHostDeviceRotated(DeviceInformationList deviceInformationList)
		{
			DeviceInformationList newDeviceInformationList = MultiControllerUtil.HandleHostDisplayChanged(deviceInformationList);
			if (newDeviceInformationList != null)
			{
				int myIndex = 0;
				for (int i = 0; i < newDeviceInformationList.DEVICE_LIST.Count; i++)
				{
					if (newDeviceInformationList.DEVICE_LIST[i].DEVICE_ID == MyDeviceID)
					{
						myIndex = i;
						break;
					}
				}

				int shiftX = newDeviceInformationList.DEVICE_LIST[myIndex].LEFT;
				int shiftY = newDeviceInformationList.DEVICE_LIST[myIndex].TOP;

				newDeviceInformationList.DEVICE_LIST.ForEach(deviceInformation =>
				{
					deviceInformation.LEFT -= shiftX;
					deviceInformation.TOP -= shiftY;
					deviceInformation.RIGHT -= shiftX;
					deviceInformation.BOTTOM -= shiftY;
				}
				);

				// Apply locally, rebuild windows without the panel effect, then distribute to
				// peers.
				ApplyTopology(newDeviceInformationList);
				RunConnectionEvents(false);
				SendDeviceLayoutChanged(newDeviceInformationList);
			}
		}

		/// <summary>
		/// Sets the LayoutManager list, then publishes to the mediator under this object's own
		/// name. A null list is ignored, and any exception is logged and swallowed.
		/// </summary>
		public void ApplyTopology(DeviceInformationList deviceInformationList)
		{
			Logger.Info("Applying topology ");
			try
			{
				if (deviceInformationList != null)
				{
					LayoutManager.Instance.SetDeviceList(deviceInformationList.DEVICE_LIST);
					TopologyMediator.Instance.UpdateTopology(ToString(), deviceInformationList);

					LayoutManager.Instance.PrintCrossArea();
					Logger.Info(deviceInformationList.ToJson());
				}
			}
			catch (Exception e)
			{
				Logger.Info("ex = " + e.Message);
			}
		}

		/// <summary>
		/// Dispatches messages from peers by type; e.Data is cast with as, and a payload of the
		/// wrong type is dropped.
		/// </summary>
		private void McfAgent_SessionMessageReceived(object sender, SessionMessageEventArg e)
		{
			Logger.Info(e.Message.ToString());
			switch (e.Message)
			{
				case MCMessageType.DEVICE_LAYOUT_CHANGED:    // This message has too much overhead while received from PV device.
					{
						DeviceInformationList deviceInformationList = e.Data as DeviceInformationList;
						// Any layout reply ends the retry loop started by RequestDeviceLayout,
						// even one whose data is not a DeviceInformationList.
						if (layoutRequester != null && layoutRequester.isRunning)
							layoutRequester.Done();
						if (deviceInformationList != null)
							ReceiveDeviceLayoutChanged(deviceInformationList);
					}
					break;
				case MCMessageType.DEVICE_INFORMATION:
					// Dropped while edge window creation is still queued. Otherwise LayoutManager
					// merges the peer's info, and any resulting layout is applied, shown with the
					// panel effect and sent to peers.
					if (isMakingEdgeWindow)
					{
						Logger.Info("111 : ignore. now making EdgeWindow");
					}
					else
					{
						DeviceInformationList deviceInformationList = e.Data as DeviceInformationList;

						if (deviceInformationList != null)
						{
							// The version list only affects the log here.
							if (deviceInformationList.MC_VERSION_LIST != null &&
							    deviceInformationList.MC_VERSION_LIST.Count > 0)
							{
								Logger.Info("mcVersion_list is not null");

							}
							else
								Logger.Info("mcVersion_list = null");

							DeviceInformationList newDeviceInformationList =
								LayoutManager.Instance.HandleDeviceInformation(deviceInformationList);

							if (newDeviceInformationList != null)
							{
								ApplyTopology(newDeviceInformationList);
								RunConnectionEvents();
								SendDeviceLayoutChanged(newDeviceInformationList);
							}
						}
					}
					break;

				// Applies focus transfers using a sequence check. With a stored sequence of 5, an
				// incoming 3 is an inversion and neither field changes, while an incoming 7
				// updates both. An incoming 0 updates the target but not the sequence, and 1 is
				// always accepted. The dispatch below runs whatever the check decides.
				case MCMessageType.FOCUS_DEVICE_CHANGED:
					{
						FocusDeviceChangedInfo focusDeviceChangedInfo = e.Data as FocusDeviceChangedInfo;

						if (focusDeviceChangedInfo != null)
						{
							Logger.Info($"T: {focusDeviceChangedInfo.TARGET}, S: {focusDeviceChangedInfo.SEQ}");

							bool isAcceptableSeq = true;
							bool isAcceptableTarget = true;

							// A non-empty sender becomes the last focused device, which
							// PerformDragnDrop uses as a fallback.
							if (!focusDeviceChangedInfo.GetFrom().Equals(string.Empty))
							{
								focusHandler.LastFocusedDevice = focusDeviceChangedInfo.GetFrom();
								Logger.Info("Last Focused Device : " + focusHandler.LastFocusedDevice);
							}

							if (focusDeviceChangedInfo.SEQ < 1)
							{
								Logger.Error("from sequence 0 device!");
								isAcceptableSeq = false;
								isAcceptableTarget = true;    // from my guest device. ignore.
							}
							else if (focusDeviceChangedInfo.SEQ == 1) // for host receiving //Recall proprocess
							{
								isAcceptableSeq = isAcceptableTarget = true;
							}
							else if (focusHandler.focusedDeviceSequence > focusDeviceChangedInfo.SEQ)
							{
								Logger.Error("UDP sequence inversion!");

								isAcceptableSeq = false;
								isAcceptableTarget = false;
							}
							if (isAcceptableSeq)
								focusHandler.focusedDeviceSequence = focusDeviceChangedInfo.SEQ;

							if (isAcceptableTarget)
								focusHandler.FocusedDevice = focusDeviceChangedInfo.TARGET;

							if (focusDeviceChangedInfo.TARGET.Equals(MyDeviceID))
							{
								ReceivedFocus(focusDeviceChangedInfo.X, focusDeviceChangedInfo.Y);
							}
							else
							{
								// A message that targets its own sender recalls the cursor to that
								// device.
								if (focusDeviceChangedInfo.TARGET.Equals(focusDeviceChangedInfo.GetFrom()))
								{
									// Recall cursor 
									cursorController.Recallee(focusDeviceChangedInfo.TARGET);
								}
								else
								{
									Logger.Info("Target is not ME. Ignore.");
								}
							}
						}
					}
					break;
				// Applies the clip locally with a toast, then records the copy with the sender's
				// device type.
				case MCMessageType.CLIPBOARD_SYNC:
					{
						ClipboardSyncDataContract clipboardSyncData = e.Data as ClipboardSyncDataContract;

						if (clipboardSyncData != null)
						{
							Logger.Info(clipboardSyncData.ToJson());
							ReceivedClipboardData(clipboardSyncData);

							string from = clipboardSyncData.GetFrom();
							kpiAgent.SendCopy(mcfProxy.GetDeviceType(from), clipboardSyncData.TYPE);
						}
						break;
					}
				case MCMessageType.DRAG_DROP:
				{
					DragDropInfo dragDropInfo = e.Data as DragDropInfo;
					if (dragDropInfo != null)
					{
						Logger.Info("TYPE: " + dragDropInfo.TYPE + " DATA: " + dragDropInfo.DATA + " Thumbnail: " + dragDropInfo.THUMBNAIL);
						PerformDragnDrop(dragDropInfo);
					}
				}

				break;

				// File requests are only logged.
				case MCMessageType.REQUEST_FILE:
					{
						RequestFileInfo requestFile = e.Data as RequestFileInfo;
						if (requestFile != null)
						{
							Logger.Info(requestFile.ToJson());
						}
					}
					break;
				// Saves each non-empty Base64 wallpaper as deviceID_displayNumber.png in the
				// layout directory, then raises WallpaperChangedEvent even if nothing was saved.
				// An exception, such as invalid Base64, ends the loop and skips the event.
				case MCMessageType.WALLPAPER_INFORMATION:
					try
					{
						WallpaperInformation wallpaperInformation = e.Data as WallpaperInformation;
						if (wallpaperInformation != null)
						{
							List<string> tmp = new List<string>();
							foreach (WallpaperInfo wallpaperInfo in wallpaperInformation.wallpaper_list)
							{
								if (!string.IsNullOrEmpty(wallpaperInfo.wallpaper))
								{
									Logger.Info("WALLPAPER_INFORMATION - start save");
									string wallFileName = $"{wallpaperInfo.deviceID}_{wallpaperInfo.displayNumber}.png";
									// Names with separators or invalid characters are skipped, so
									// writes stay inside the layout directory.
									if (!IsPlainFileName(wallFileName))
									{
										Logger.Error("WALLPAPER_INFORMATION - invalid file name, skip");
										continue;
									}
									byte[] decodedBinaryData = Convert.FromBase64String(wallpaperInfo.wallpaper);
									string wallPath = $"{AppDataSerializer.LayoutPath}{wallFileName}";
									AppDataSerializer.SaveImageFileBytes(decodedBinaryData, wallPath);
									Logger.Info("WALLPAPER_INFORMATION - end save - wallPath = " + wallPath);
									tmp.Add(wallPath);
								}

							}

							WallpaperChangedEvent.Invoke();
						}
					}
					catch (Exception ex)
					{
						Logger.Info("WALLPAPER_INFORMATION ex = " + ex.Message);
					}
					break;

				// Reads the sender id from the message and shows the switching popup for that
				// device; failures are logged.
				case MCMessageType.AP_SWITCHING_ASK:
				{
					APSwitchingMessage message = e.Data as APSwitchingMessage;
					if (message != null)
					{
						DeviceType type = (DeviceType)message.AP_SWITCHING.DEVICETYPE;
						message.GetFrom(out var did);
						Logger.Info($"DeviceType: {type}, Switch: {message.AP_SWITCHING.SWITCH}");

						try
						{
							// ignore isWifiP2pConnected, Connect with *WiFi*
							wifiTypeConnectionSelector.SetTargetDevice(did).ShowPopup();
						}
						catch (Exception ex)
						{
							Logger.Info(ex.Message);
						}
					}
				}
				break;
				case MCMessageType.AP_SWITCHING_REPLY:
				{
					APSwitchingMessage message = e.Data as APSwitchingMessage;
					if (message != null)
					{
						DeviceType type = (DeviceType)message.AP_SWITCHING.DEVICETYPE;
						Logger.Info($"DeviceType: {type}, Switch: {message.AP_SWITCHING.SWITCH}");
						try
						{
							// A SWITCH value of 1 sends 0 to the pending connection; any other
							// value sends 203.
							if (message.AP_SWITCHING.SWITCH == 1)
							{
								mcfAgent.ResponsePendingConnection(0);
							}
							else
							{
								mcfAgent.ResponsePendingConnection(203);
							}
						}
						catch (Exception ex)
						{
							Logger.Info(ex.Message);
						}
					}
				}
				break;
				// The decoded status is only logged.
				case MCMessageType.STATUS_INFORMATION:
				{
					StatusInformation status = e.Data as StatusInformation;
					if (status != null)
					{
						DeviceStatus devicestatus = StatusInfoEx.GetDeviceStatus(status.Info);
						Logger.Info($"Status: {devicestatus}");
					}
				}
				break;
				case MCMessageType.NETWORK_PERFORMANCE:
				{
					NetworkPerformance np = e.Data as NetworkPerformance;
					if (np != null)
					{
						Logger.Info("Network Performance " + np.NETWORK_PERFORM?.TYPE + ", " + np.NETWORK_PERFORM?.FREQUENCY);

						// Handled only when a device id is present and IS_LOW equals 1.
						if(np.NETWORK_PERFORM != null && np.NETWORK_PERFORM.DEVICE_ID != null)
						{
							if(np.NETWORK_PERFORM.IS_LOW == 1)
							{
								MultiControllerUtil.HandleNetworkPerformance(np);
							}
						}
					}
				}
				break;
				default:
					Logger.Info("not handled");
					break;
			}
		}

		/// <summary>
		/// True only when the name has no invalid file name characters, no separator of either
		/// kind, and is unchanged by GetFileName. For example, "abc_1.png" passes and "a/b_1.png"
		/// fails.
		/// </summary>
		private static bool IsPlainFileName(string fileName)
		{
			return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
				&& fileName.IndexOf(Path.DirectorySeparatorChar) < 0
				&& fileName.IndexOf(Path.AltDirectorySeparatorChar) < 0
				&& Path.GetFileName(fileName) == fileName;
		}

		/// <summary>
		/// Places the peer's clip on the local clipboard and shows the copied toast on the main
		/// thread.
		/// </summary>
		private void ReceivedClipboardData(ClipboardSyncDataContract clipboardSyncData)
		{
			clipboardManager?.SetClipboardData(clipboardSyncData);

			MainthreadInvoker.Instance.Invoke(() =>
			{
				ToastPopup.Instance.Show(
					TextResources.TV_SID_CMS_CAMAY_COPIED + " " +
					TextResources.TV_SID_MC_CEJUN_PASTE_HERE_OR_ON_ANOTHER_CONNECTED_DEVICE);
			});
		}
		/// <summary>
		/// Puts a received file on the local clipboard.
		/// </summary>
		internal void ReceivedFile(string filePath)
		{
			clipboardManager?.SetFileToClipboard(filePath);
		}

		/// <summary>
		/// Hands the received coordinates to the cursor controller, which places the cursor on this
		/// screen.
		/// </summary>
		private void ReceivedFocus(int x, int y)
		{
			Logger.Info($"x : {x}, y : {y}");

			cursorController?.Received(x, y);
		}

		/// <summary>
		/// A list with a single entry is ignored. Otherwise FindConvertDiff runs while
		/// LayoutManager still holds the previous list, then the new list replaces it and cross
		/// areas are converted to this screen. Guests show the panel effect and other roles do not.
		/// </summary>
		public void ReceiveDeviceLayoutChanged(DeviceInformationList deviceInformationList)
		{
			if (deviceInformationList.DEVICE_LIST.Count == 1)
			{
				Logger.Error("PC disconnect All situation. ignore");
				return;
			}
			LayoutManager.Instance.FindConvertDiff(deviceInformationList.DEVICE_LIST);
			LayoutManager.Instance.SetDeviceList(deviceInformationList.DEVICE_LIST);

			LayoutManager.Instance.ConvertCrossAreaToMyScreen();

			LayoutManager.Instance.PrintCrossArea();

			Logger.Info("Current role of this device is  " + MyRole.Instance.CurrentRole.ToString());
			if (MyRole.Instance.CurrentRole == Role.GUEST)
			{
				RunConnectionEvents();
			}
			else
			{
				RunConnectionEvents(false);
			}
		}

		/// <summary>
		/// Completes the version and status lists in place, then sends the list to each connected
		/// device. The first pass adds a missing entry for each device: this device's own spec, the
		/// agent's known value, or a default entry with version "0.0". The second pass refreshes
		/// every entry, including ones for devices not in DEVICE_LIST.
		/// </summary>
		public void SendDeviceLayoutChanged(DeviceInformationList deviceInformationList)
		{
			if (deviceInformationList.MC_VERSION_LIST == null)
			{
				deviceInformationList.MC_VERSION_LIST = new List<MCVersion>();
			}

			foreach (DeviceInformation device in deviceInformationList.DEVICE_LIST)
			{
				MCVersion version = deviceInformationList.MC_VERSION_LIST.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));

				if (version == null)
				{
					if (device.DEVICE_ID == MyDeviceID)
					{
						deviceInformationList.MC_VERSION_LIST.Add(new MCVersion(device.DEVICE_ID,
						                                                        MCSpecification.MCProtocolVersion(),
						                                                        MCSpecification.MCSupportedFeatures()));
					}
					else
					{
						//get version from agent's variable
						MCVersion versionList = mcfAgent.MCVersions.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));

						if (versionList == null)
						{
							// Used when the agent has no version for a peer.
							deviceInformationList.MC_VERSION_LIST.Add(new MCVersion(device.DEVICE_ID, "0.0",
							                                                        new MCFeatures(0, 0, 0, 0, 0, 0, 0)));
						}
						else
						{
							//copy one
							deviceInformationList.MC_VERSION_LIST.Add(versionList);
						}
					}
				}
			}

			for (int i = 0; i < deviceInformationList.MC_VERSION_LIST.Count; i++)
			{
				if (deviceInformationList.MC_VERSION_LIST[i].DEVICE_ID == MyDeviceID)
				{
					// This device's entry is always rebuilt from the local specification.
					deviceInformationList.MC_VERSION_LIST[i] = new MCVersion(MyDeviceID,
					                                                         MCSpecification.MCProtocolVersion(),
					                                                         MCSpecification.MCSupportedFeatures());
				}
				else
				{
					//update from agent's latest variable
					MCVersion version = mcfAgent.MCVersions.Find(x => x.DEVICE_ID.Equals(deviceInformationList.MC_VERSION_LIST[i].DEVICE_ID));
					if (version != null)
					{
						deviceInformationList.MC_VERSION_LIST[i] = version;
					}
				}
			}


			//Status info
			if (deviceInformationList.STATUS_LIST == null)
				deviceInformationList.STATUS_LIST = new List<StatusInfo>();


			// Status entries follow the same two passes as versions, with status 0 for this device
			// and for unknown peers.
			foreach (DeviceInformation device in deviceInformationList.DEVICE_LIST)
			{
				StatusInfo statusInfo = deviceInformationList.STATUS_LIST.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));
				if (statusInfo == null)
				{
					if (device.DEVICE_ID == MyDeviceID)
						deviceInformationList.STATUS_LIST.Add(new StatusInfo(MyDeviceID, 0));
					else
					{
						StatusInfo status = mcfAgent.statusInfos.Find(x => x.DEVICE_ID.Equals(device.DEVICE_ID));
						if (status == null)
							deviceInformationList.STATUS_LIST.Add(new StatusInfo(device.DEVICE_ID, 0));
						else
							deviceInformationList.STATUS_LIST.Add(status);
					}
				}
			}

			for (int i = 0; i < deviceInformationList.STATUS_LIST.Count; i++)
			{
				if (deviceInformationList.STATUS_LIST[i].DEVICE_ID == MyDeviceID)
					deviceInformationList.STATUS_LIST[i] = new StatusInfo(MyDeviceID, 0);
				else
				{
					StatusInfo status = mcfAgent.statusInfos.Find(x => x.DEVICE_ID.Equals(deviceInformationList.STATUS_LIST[i].DEVICE_ID));
					if (status != null)
						deviceInformationList.STATUS_LIST[i] = status;
				}
			}

			// Each connected device receives the same completed list.
			if (mcfAgent.connectedDevices.Count > 0)
			{
				foreach (object item in mcfAgent.connectedDevices.Keys)
				{
					Logger.Info(deviceInformationList.ToJson());
					mcfMultiControlMessage.SendMainchannelControl(deviceInformationList, (string)item);
				}
			}
		}

		/// <summary>
		/// Skips the work when no gesture window is showing. Otherwise it queues, on the main
		/// thread, destruction of the gesture window for each cross area's direction over a copy of
		/// the list.
		/// </summary>
		private void DestroyGestureWindow()
		{
			int availableCount = gestureConnector.GetShowingGestureWindowCount();
			Logger.Info($"Showing {availableCount}");
			if (availableCount == 0)
				return;

			MainthreadInvoker.Instance.Invoke(() =>
			{
				Logger.Info("-- MainThread Start --");
				List<CrossArea> crossAreaList = new List<CrossArea>(LayoutManager.Instance.GetCrossAreaList());
				Logger.Debug($"{crossAreaList.Count} crossAreas");
				for (int i = 0; i < crossAreaList.Count; i++)
				{
					var crossArea = crossAreaList[i];

					Logger.Info($"[{i}] {crossArea.direction} Direction");
					GestureConnector.GestureDirection gestureDirection =
						gestureConnector.ConvertToGestureDirection(crossArea.direction);

					gestureConnector.DestroyGestureWindow(gestureDirection);

					//Destroy connecting window manually.
					gestureConnector.DisposeConnectingWindow();
				}
				Logger.Info("-- MainThread End --");
			});
		}

		/// <summary>
		/// On the main thread, shows a connection panel for each cross area, with the device type
		/// looked up from the agent.
		/// </summary>
		private void ShowConnectionPanelEffect()
		{
			Logger.Info("");

			MainthreadInvoker.Instance.Invoke(() =>
			{
				Logger.Info("-- MainThread Start --");
				List<CrossArea> crossAreaList = new List<CrossArea>(LayoutManager.Instance.GetCrossAreaList());

				foreach (CrossArea crossArea in crossAreaList)
				{
					var area = crossArea;
					Logger.Info(
						$"CrossAreaList : {area.deviceID}, {area.direction}, {area.start.X}, {area.start.Y}, {area.end.X}, {area.end.Y}NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN");
				}

				crossAreaList.ForEach(crossArea =>
				{
					Logger.Info(crossArea.direction.ToString() + " panel");
					DeviceType deviceType = mcfAgent.agentUtil.GetDeviceType(crossArea.deviceID);
					var part = new ConnectionPanelV3(deviceType, crossArea);
					part.Show();
				});

				Logger.Info("-- MainThread End --");
			});
		}
		/// <summary>
		/// The flag is set before queuing and cleared inside the queued call after CreateEdgeWindow
		/// returns. A null cursor controller still clears it.
		/// </summary>
		public void MakeEdgeWindow()
		{
			isMakingEdgeWindow = true;
			MainthreadInvoker.Instance.Invoke(() =>
			{
				cursorController?.CreateEdgeWindow();
				isMakingEdgeWindow = false;
			});
		}

		/// <summary>
		/// Rebuilds all connection visuals in order: rehash cross areas, destroy and remake gesture
		/// windows, optionally show panels, then make edge windows. The caller attributes fill line
		/// and func automatically, for the log only.
		/// </summary>
		public void RunConnectionEvents(bool showConnectionEffect = true,
		                                [CallerLineNumber]   int line = 0, [CallerMemberName] string func = "")
		{
			Logger.Info($"caller : {func} {line}");
			LayoutManager.Instance.HashCrossarea();
			DestroyGestureWindow();
			RemakeGestureWindow();
			if (showConnectionEffect)
			{
				ShowConnectionPanelEffect();
			}
			MakeEdgeWindow();
		}

		/// <summary>
		/// On the main thread, picks the cross area used to start the drag. The sender's area is
		/// tried first, then the last focused device's, then the focused device's. The drag starts
		/// from that area's edge window.
		/// </summary>
		private void PerformDragnDrop(DragDropInfo dragDropInfo)
		{
			try
			{
				MainthreadInvoker.Instance.Invoke(() =>
				{
					string fromDeviceId = dragDropInfo.From;
					Logger.Info("From Device Id: " + fromDeviceId);
					//Get applicable cross area
					List<CrossArea> crossAreas = LayoutManager.Instance.GetCrossAreaList();
					// A cross area with an empty device id marks that no area has been found yet.
					CrossArea crossAreaTmp = new CrossArea(string.Empty, DeviceType.DEVICE_TYPE_UNKNOWN,
					                                       AreaDirection.Left, 0, 0, 0, 0);

					foreach (CrossArea crossArea in crossAreas)
					{
						CrossArea tmpCrossArea = crossArea;
						Logger.Info("Device Id: " + tmpCrossArea.deviceID + " Device Type: " +
						            tmpCrossArea.deviceType.ToString() + " Direction: " + tmpCrossArea.direction.ToString());
						//This is to get the applicable cross area
						if (fromDeviceId.Equals(tmpCrossArea.deviceID))
						{
							crossAreaTmp = tmpCrossArea;
							break;
						}
					}

					//Devices connected via keyboard usb is not in the anywhere in the edge - So update crossaea with last focused device
					if (crossAreaTmp.deviceID.Equals(string.Empty))
					{
						foreach (CrossArea crossArea in crossAreas)
						{
							CrossArea tmpCrossArea = crossArea;
							//Check last focused device
							Logger.Info("LastFocusedDevice Id: " + focusHandler.LastFocusedDevice);
							if (focusHandler.LastFocusedDevice.Equals(tmpCrossArea.deviceID))
							{
								Logger.Info("Device Id: " + tmpCrossArea.deviceID + " Device Type: " +
								            tmpCrossArea.deviceType.ToString() + " Direction: " +
								            tmpCrossArea.direction.ToString());
								crossAreaTmp = tmpCrossArea;
								Logger.Info("CrossArea: " + crossAreaTmp.ToString() + " CA " + tmpCrossArea.ToString());
								break;
							}
						}
					}

					// Last fallback: the device currently focused.
					if (crossAreaTmp.deviceID.Equals(string.Empty))
					{
						foreach (CrossArea crossArea in crossAreas)
						{
							CrossArea tmpCrossArea = crossArea;
							//Check focused device
							Logger.Info("Focused Device Id: " + focusHandler.FocusedDevice);
							if (focusHandler.FocusedDevice.Equals(tmpCrossArea.deviceID))
							{
								Logger.Info("Device Id: " + tmpCrossArea.deviceID + " Device Type: " +
								            tmpCrossArea.deviceType.ToString() + " Direction: " +
								            tmpCrossArea.direction.ToString());
								crossAreaTmp = tmpCrossArea;
								Logger.Info("CrossArea: " + crossAreaTmp.ToString() + " CA " + tmpCrossArea.ToString());
								break;
							}
						}
					}


					//if valid cross area
					if (!crossAreaTmp.deviceID.Equals(string.Empty))
					{
						//Get the right edge
						EdgeWindow edgeWindow = cursorController?.GetEdgeWindow(crossAreaTmp.deviceID, crossAreaTmp.direction);
						// Without an edge window for the chosen area, the drag is abandoned.
						if (edgeWindow == null)
						{
							Logger.Error("GetEdgeWindow failed");
							return;
						}

						Logger.Info("Edge Window found. ProcessDragInfo ");
						cursorController?.StartDragFromEdge(dragDropInfo, edgeWindow); //This propagates to right remote device.
					}
					else
					{
						Logger.Error("Cross area not found.!!");
					}
				});
			}
			catch (Exception e)
			{
				Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
			}
		}


		/// <summary>
		/// Disables the setting and clears firstLaunch, so a later HDMI 0 event re-enables the
		/// feature. A toast and a disconnect happen only when devices are connected, and
		/// advertising stops in every case.
		/// </summary>
		public void HandleMCAppForExternalSource()
		{
			// Set MC Enable as UnChecked and kill connection
			EventNotifier.Instance.Proxy.SetMultiControlEnable(false);
            AppLaunchPreConditions.Instance.firstLaunch = false;
            if (mcfAgent.connectedDevices.Count > 0)
			{
				ToastPopup.Instance.Show(TextResources.COM_SID_MC_CDNOV_MULTI_CONTROL_IS_NOT_AVAILABLE_ON_THE_CURRENT_SOURCE);
				mcfAgent.DisconnectAll();
			}
			mcfAgent.AdvertisementOFF();				
		}


		/// <summary>
		/// Sends network info, refreshes the screen size and sends device info at once, then starts
		/// a TaskRepeater that repeats the same steps toward dest. Any running repeater is stopped
		/// first, so only one is active. dest may be null when no host device is known.
		/// </summary>
		private void RequestDeviceLayout(string dest)
		{
			Logger.Info(string.Empty);
			mcfProxy.SendNetworkInfo(dest);
			UpdateScreenOrientation(EventNotifier.Instance.Proxy.GetOrientationState());
			LayoutManager.Instance.UpdateMyDeviceScreenSize();
			mcfProxy.SendDeviceInfo(dest);

			if (layoutRequester != null && layoutRequester.isRunning)
			{
				layoutRequester.Done();
				layoutRequester = null;
			}

			layoutRequester = new TaskRepeater("ReqeuestLayout", dest, 3, null, (str) =>
			{
				mcfProxy.SendNetworkInfo(str);
				UpdateScreenOrientation(EventNotifier.Instance.Proxy.GetOrientationState());
				LayoutManager.Instance.UpdateMyDeviceScreenSize();
				mcfProxy.SendDeviceInfo(str);

			});
			layoutRequester.Run();
		}

		/// <summary>
		/// Drops every connection, stops discovery and removes all edge windows without changing
		/// the enable setting.
		/// </summary>
		public void ForceDisconnect()
		{
			//this is force disable case
			mcfAgent.DisconnectAll();

			mcfAgent.StopDiscovery();
			cursorController?.DestroyAllEdgeWindow();
		}

		private void Recover()
		{
			// Without any connected device there is nothing to recall.
			if (mcfAgent.connectedDevices.Count <= 0)
				return;
			cursorController?.RecallCursor(MyDeviceID);
		}

		/// <summary>
		/// Logs the enable state, edge windows and cross areas for diagnostics.
		/// </summary>
		public void PrintEdgeStatus()
		{
			Logger.Info($"me[{MyDeviceID}], MC Enable Status[{MultiControlStatus}]");
			cursorController?.LogEdgeWindowStatus();
			LayoutManager.Instance.PrintCrossArea();
		}

		//ESB POC method
		private void SendFocusChangeForcely(int x, int y)
		{
			// The target ends up as the last key enumerated, or empty when nothing is connected.
			string target = string.Empty;
			foreach (object item in mcfAgent.connectedDevices.Keys)
			{
				target = (string)item;
			}

			cursorController.SendFocusChangeManually(target, x, y);
		}


		/// <summary>
		/// Refreshes the configuration views for the new language. On a host-mode device, a guest
		/// role deactivates the guest view and any other role destroys the host view; otherwise the
		/// guest view is deactivated. Exceptions are logged.
		/// </summary>
		private void OnLocaleLanguageChanged(object sender, Tizen.System.LocaleLanguageChangedEventArgs e)
		{
			Logger.Info("OnLocaleLanguageChanged");
			try
			{
				// Host and Guest devices need to update display after language changed.
				if (DeviceProfile.Instance.IsHostModeActivated)
				{
					if (myRole.CurrentRole == Role.GUEST)
					{
						ConfigurationHandler.Instance.guestConfigurationView?.Deactivate();
					}
					else
					{
						ConfigurationHandler.Instance.hostConfigurationView?.OnDestroy();
					}
				}
				else
				{
					ConfigurationHandler.Instance.guestConfigurationView?.Deactivate();
				}
			}
			catch (System.Exception ex)
			{
				Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
			}

		}
		#endregion Methods
	}
}
