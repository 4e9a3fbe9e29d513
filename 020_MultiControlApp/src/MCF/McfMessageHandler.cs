/*
 * Receives raw MCF socket messages and splits them into two kinds. Input streaming data goes
 * straight to GetInputMessage. JSON control packets are parsed into a typed payload chosen by
 * message type and broadcast through the static SessionMessageReceived event. Each message
 * restarts lastMCFMessageTimer, whose interval follows the device role, and alive-check requests
 * and acknowledgements are answered or settled here against McfAliveChecker's dictionary. The
 * timer must be assigned before any message arrives or a reset method is called, since they use it
 * without a null check.
 */
namespace MultiControlApp.MCF
{
    using global::MultiControlApp.Common;
    using global::MultiControlApp.Data;
    using global::MultiControlApp.MultiControl;
    using Quavilor.Tizen.Mcf;
    using System;
    using System.Text;
    using System.Timers;

    internal sealed class McfMessageHandler
    {
        /// <summary>
        /// Message received event
        /// </summary>
        public static event EventHandler<SessionMessageEventArg> SessionMessageReceived;

        /// <summary>
        /// Timeout in seconds
        /// </summary>
        private int lastMCFMessageTimeout = 60;

        /// <summary>
        /// Reference to McfAgentStatic
        /// </summary>
        private readonly McfAgentStatic agentStatic;

        /// <summary>
        /// Reference to McfAliveChecker
        /// </summary>
        private readonly McfAliveChecker aliveChecker;

        /// <summary>
        /// Reference to McfAgent
        /// </summary>
        private McfAgent mcfAgent;

        /// <summary>
        /// MCF Message received event
        /// </summary>
        public Action<byte[], int> GetInputMessage;

        /// <summary>
        /// Reference to MyRole
        /// </summary>
        private MyRole myRole;

        /// <summary>
        /// Timer for when MCF message isn't detected
        /// </summary>
        public Timer lastMCFMessageTimer = null;

        public McfMessageHandler(McfAgent mcfAgent, McfAgentStatic agentStatic, McfAliveChecker aliveChecker, MyRole myRole)
        {
            this.mcfAgent = mcfAgent;
            this.agentStatic = agentStatic;
            this.aliveChecker = aliveChecker;
            this.myRole = myRole;
        }

        /// <summary>
        /// Calls Message received event
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        public void InvokeSessionMessageReceived(object sender, SessionMessageEventArg e)
        {
            // Because the event is static, subscribers hear every handler instance, and other code
            // can raise it with its own sender.
            SessionMessageReceived?.Invoke(sender, e);
        }

        /// <summary>
        /// Set timeout period when role is changed
        /// </summary>
        /// <param name="before">before</param>
        /// <param name="after">after</param>
        public void Instance_RoleChangedEvent(Role before, Role after)
        {
            // Before the timer exists nothing is adjusted, and the stored timeout is left
            // unchanged as well.
            if (this.lastMCFMessageTimer == null)
            {
                return;
            }

            // HOST uses 60 seconds and GUEST 70; any other role keeps the previous timeout, yet
            // the interval is still written from it.
            if (after == Role.HOST)
            {
                this.lastMCFMessageTimeout = 60;
            }
            else if (after == Role.GUEST)
            {
                this.lastMCFMessageTimeout = 70;
            }

            // Interval is in milliseconds, so a GUEST timeout of 70 becomes 70000.
            this.lastMCFMessageTimer.Interval = this.lastMCFMessageTimeout * 1000;
        }

        /// <summary>
        /// Count the ALIVE CHECK timeout period from the time
        /// when the message is last received.
        /// </summary>
        /// <param name="restart">restart or not</param>
        public void ResetLastMCFMessageTimer(bool restart = true)
        {
            // Stop then Start restarts the countdown from zero; with restart false the timer stays
            // stopped until something starts it again.
            this.lastMCFMessageTimer.Stop();
            if (restart)
            {
                Logger.Info("interval : " + this.lastMCFMessageTimer.Interval.ToString());
                this.lastMCFMessageTimer.Start();
            }
        }

        /// <summary>
        /// Same restart as above without the log line, used on the input streaming path so each
        /// input message writes no log.
        /// </summary>
        public void ResetLastMCFMessageTimerNoLog()
        {
            this.lastMCFMessageTimer.Stop();
            this.lastMCFMessageTimer.Start();
        }

        /// <summary>
        /// Invoked when a MCF Socket Message Received.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">MessageReceivedEventArgs e.</param>
        public void OnMcfMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Serializes handling on the sendLock object held in McfAgentStatic, so any other code
            // locking it waits until this message is fully handled.
            lock (this.agentStatic.sendLock)
            {
                try
                {
                    // The message is streaming.
                    if ((e.Message.Length != 0) && (e.Message[0] != 0x7B))
                    {
                        // A first byte other than '{' (0x7B) marks non-JSON input data, passed on
                        // with the current count of connected devices; a message starting with
                        // 0x01 takes this path, while an empty message falls through and is
                        // rejected below.
                        try
                        {
                            GetInputMessage?.Invoke(e.Message, mcfAgent.connectedDevices.Count);
                        }
                        catch (Exception ex)
                        {
                            // A failure in the input consumer is only logged, so the timer reset
                            // and early return still happen.
                            Logger.Error($"connectedDevices {mcfAgent.connectedDevices} HostDevice {mcfAgent.HostDevice}: " + ex);
                        }
                        this.ResetLastMCFMessageTimerNoLog();
                        return;
                    }

                    // Restarted before parsing, so even a packet that later fails to parse counts
                    // as activity.
                    this.ResetLastMCFMessageTimer();

                    var jsonStr = Encoding.UTF8.GetString(e.Message);
                    // Leading and trailing NUL padding is stripped; a message made only of zero
                    // bytes stops here with no event.
                    jsonStr = jsonStr.Trim('\0');
                    if (jsonStr.Length <= 0)
                    {
                        Logger.Error("len <= 0");
                        return;
                    }

                    // Only the first 40 characters are logged; a 200-character packet logs
                    // characters 0 to 39.
                    Logger.Debug("RAW : " + jsonStr.Substring(0, Math.Min(40, jsonStr.Length)));

                    var packet = new MCPacketContainer(jsonStr);
                    var msgType = packet.GetMessageType();
                    // Stays null for types handled only here, such as REQUEST_CONNECT and the
                    // alive-check messages, so subscribers receive null Data for them.
                    object data = null;

                    Logger.Info($"I am {myRole.CurrentRole}, msg : {msgType}, from : {packet.FROM}");

                    switch (msgType)
                    {
                        case MCMessageType.DEVICE_LAYOUT_CHANGED:
                            {
                                data = new DeviceInformationList(packet.PARAM.ToString())
                                {
                                    From = packet.FROM,
                                };
                                Logger.Info(((DeviceInformationList)data).ToJson());
                                break;
                            }

                        case MCMessageType.DEVICE_INFORMATION:
                            {
                                var deviceInfoList = new DeviceInformationList(packet.PARAM.ToString())
                                {
                                    From = packet.FROM,
                                };
                                data = deviceInfoList;

                                // Merges into McfAgent.MCVersions by DEVICE_ID: a stored entry
                                // with the same ID is replaced, others are kept, and a packet
                                // without this list leaves the stored list untouched.
                                deviceInfoList.MC_VERSION_LIST?.ForEach(x =>
                                {
                                    var item = mcfAgent.MCVersions.Find(y => y.DEVICE_ID.Equals(x.DEVICE_ID));
                                    if (item != null)
                                    {
                                        _ = mcfAgent.MCVersions.Remove(item);
                                    }

                                    mcfAgent.MCVersions.Add(x);
                                });
                                // The same replace-by-DEVICE_ID merge is applied to statusInfos.
                                deviceInfoList.STATUS_LIST?.ForEach(x =>
                                {
                                    var item = mcfAgent.statusInfos.Find(y => y.DEVICE_ID.Equals(x.DEVICE_ID));
                                    if (item != null)
                                    {
                                        _ = mcfAgent.statusInfos.Remove(item);
                                    }

                                    mcfAgent.statusInfos.Add(x);
                                });
                                Logger.Info(((DeviceInformationList)data).ToJson());
                                break;
                            }

                        case MCMessageType.REQUEST_CONNECT:
                            break;

                        case MCMessageType.FOCUS_DEVICE_CHANGED:
                            {
                                var focusChangedInfo = new FocusDeviceChangedInfo(packet.PARAM.ToString());
                                focusChangedInfo.SetFrom(packet.FROM);
                                data = focusChangedInfo;
                                break;
                            }

                        case MCMessageType.CLIPBOARD_SYNC:
                            {
                                var clipboardDataContract = new ClipboardSyncDataContract(packet.PARAM.ToString());
                                clipboardDataContract.SetFrom(packet.FROM);
                                data = clipboardDataContract;
                                // Records the sender as the copy source device along with the
                                // parsed clipboard payload.
                                this.mcfAgent.CopySourceDeviceID = packet.FROM;
                                Logger.Info(data.ToString());
                                break;
                            }

                        case MCMessageType.REQUEST_FILE:
                            data = new RequestFileInfo(packet.PARAM.ToString())
                            {
                                From = packet.FROM,
                            };
                            break;

                        case MCMessageType.DRAG_DROP:
                            data = new DragDropInfo(packet.PARAM.ToString())
                            {
                                From = packet.FROM,
                            };
                            break;

                        case MCMessageType.NETWORK_INFORMATION:
                            data = new NetworkInformation(packet.PARAM.ToString())
                            {
                                From = packet.FROM,
                            };
                            Logger.Info(data.ToString());
                            break;

                        case MCMessageType.NETWORK_PERFORMANCE:
                            data = new NetworkPerformance(packet.PARAM.ToString());
                            break;

                        case MCMessageType.MSG_ALIVE_CHECK:
                            // The ACK goes to the address stored under the sender's ID in
                            // connectedDevices, so the sender must already be registered there.
                            mcfAgent.messageSender.SendAckAliveCheck((string)mcfAgent.connectedDevices[packet.FROM]);
                            break;

                        case MCMessageType.MSG_ACK_ALIVE_CHECK:
                            try
                            {
                                // AckAliveChecker is no longer invoked when the ACK MESSAGE is received after the timeout.
                                // Since AckAliveChecker is removed, there is no reference returned, resulting in an exception.
                                this.aliveChecker.aliveCheckerDictionary[packet.FROM]?.Okay(packet.FROM);
                                // Removing the entry lets the next alive round add a fresh checker
                                // for this device, since Dictionary.Add throws on a duplicate key.
                                this.aliveChecker.aliveCheckerDictionary.Remove(packet.FROM);

                            }
                            catch
                            {
                                Logger.Error("it's not my ack.");
                            }
                            break;

                        case MCMessageType.WALLPAPER_INFORMATION:
                            data = new WallpaperInformation(packet.PARAM.ToString())
                            {
                                From = packet.FROM,
                            };
                            break;

                        case MCMessageType.AP_SWITCHING_ASK:
                            data = new APSwitching(packet.PARAM.ToString());
                            break;

                        case MCMessageType.STATUS_INFORMATION:
                            {
                                var status = new StatusInformation(packet.PARAM.ToString())
                                {
                                    From = packet.FROM,
                                };
                                var info = status.Info;
                                // A single status replaces the stored entry with the same
                                // DEVICE_ID, or is appended when none exists.
                                var item = mcfAgent.statusInfos.Find(y => y.DEVICE_ID.Equals(info.DEVICE_ID));
                                if (item != null)
                                {
                                    _ = mcfAgent.statusInfos.Remove(item);
                                }

                                mcfAgent.statusInfos.Add(info);
                                data = status;
                                break;
                            }

                        // Unknown types still raise SessionMessageReceived below, with null Data.
                        default:
                            Logger.Info("MC MSG TYPE : Invalid");
                            break;
                    }

                    // Delivers the message to the subscribers.
                    SessionMessageReceived?.Invoke(this, new SessionMessageEventArg
                    {
                        Message = packet.GetMessageType(),
                        Data = data
                    });
                }
                catch (Exception ex)
                {
                    // Any parse or handling error is logged and no event is raised for that
                    // message.
                    Logger.Error("Message received failed: " + ex.Message + " " + ex.StackTrace);
                }
                // Runs for every JSON-path message that does not return early, including failed
                // ones; the streaming and empty-message returns skip it.
                Logger.End("END");
            }
        }
    }
}
