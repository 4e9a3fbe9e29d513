/*
 * Sends payloads over the McfSession held by the shared McfAgentStatic object, wrapping them in a
 * SessionMessage. Text is UTF-8 encoded first. Text sent to a known peer address uses SECURED
 * traffic, while sends by device ID and input byte packets use PRIORITIZED traffic. The
 * synchronous methods hold agentStatic.sendLock around each send, and the async variants do not
 * take it. Exceptions are logged and not rethrown, and the int-returning methods return 0 on every
 * path. SendMCPacket turns a request into MCPacketContainer JSON and sends it through the async
 * text path, and SendAckAliveCheck builds on it.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using Quavilor.Tizen.Mcf;
using System;
using System.Text;

namespace MultiControlApp.MCF
{
    internal class McfMessageSender
    {
        /// <summary>
        /// Shared agent state that supplies the session, the send lock and this device's own ID.
        /// </summary>
        private readonly McfAgentStatic agentStatic;
        /// <summary>
        /// Resolves device IDs to peer addresses for the sends that take a device ID.
        /// </summary>
        private readonly McfAgentUtil agentUtil;

        public McfMessageSender(McfAgentStatic agentStatic, McfAgentUtil agentUtil)
        {
            this.agentStatic = agentStatic;
            this.agentUtil = agentUtil;
        }

        /// <summary>
        /// Send Text message to guest
        /// </summary>
        public void SendMessageToPeer(string peerMAC, MessageType messageType, string msgStr)
        {
            Logger.Start();
            try
            {
                // Serializes this send with the other synchronous methods here that lock the same
                // object.
                lock (agentStatic.sendLock)
                {
                    byte[] data = Encoding.UTF8.GetBytes(msgStr);
                    SessionMessage sMsg = new SessionMessage(data)
                    {
                        MessageType = messageType,
                        TrafficType = TrafficType.SECURED
                    };

                    Logger.Info("Peer MAC : " + peerMAC);
                    // When no session exists, the null-conditional skips the send without
                    // throwing.
                    agentStatic.McfSession?.SendMessage(peerMAC, sMsg);

                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred while sending message to guest " + e.Message + " " + e.StackTrace);
            }
            Logger.Info("Message send to guest successfully ");
        }

        /// <summary>
        /// Send Text message to guest Async
        /// </summary>
        public async void SendMessageToPeerAsync(string peerMAC, MessageType messageType, string msgStr)
        {
            // Because the method is async void, callers cannot await it or observe failures. A
            // caught exception returns before the success log below.
            Logger.Start();
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(msgStr);
                SessionMessage sMsg = new SessionMessage(data)
                {
                    MessageType = messageType,
                    TrafficType = TrafficType.SECURED
                };

                Logger.Info("Peer MAC : " + peerMAC);
                await agentStatic.McfSession?.SendMessage(peerMAC, sMsg);
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred while sending message to guest " + e.Message + " " + e.StackTrace);
                return;
            }
            Logger.Info("Message send to guest successfully ");
        }

        /// <summary>
        /// Send Text message to guest by deviceID
        /// </summary>
        public int SendMessage(string deviceID, MessageType messageType, string msg, MCMessageType MCMessage)
        {
            try
            {
                lock (agentStatic.sendLock)
                {
                    byte[] data = Encoding.UTF8.GetBytes(msg);
                    SessionMessage sMsg = new SessionMessage(data)
                    {
                        MessageType = messageType,
                        TrafficType = TrafficType.PRIORITIZED
                    };
                    string peerMAC = agentUtil.GetPeerAddress(deviceID, true);
                    // An unresolved device sends nothing. The method returns 0 whether or not the
                    // message went out, so the result carries no status.
                    if (string.IsNullOrEmpty(peerMAC))
                        return 0;
                    agentStatic.McfSession?.SendMessage(peerMAC, sMsg);
                }

                return 0;
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// Send Input Event to destination
        /// </summary>
        public int SendInput(string peerAddress, MessageType messageType, byte[] msg)
        {
            try
            {
                lock (agentStatic.sendLock)
                {
                    // The message is built before the address check, so an empty address only
                    // costs the allocation.
                    SessionMessage sMsg = new SessionMessage(msg)
                    {
                        MessageType = messageType,
                        TrafficType = TrafficType.PRIORITIZED
                    };

                    // A null or empty address logs an error and returns 0 without sending.
                    if (string.IsNullOrEmpty(peerAddress))
                    {
                        Logger.Error("dest is null, peer[" + peerAddress + "]");
                        return 0;
                    }
                    agentStatic.McfSession?.SendMessage(peerAddress, sMsg);
                }

                return 0;
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// Send Input Event to destination
        /// </summary>
        public async void SendInputAsync(string deviceID, MessageType messageType, byte[] msg)
        {
            try
            {
                SessionMessage sMsg = new SessionMessage(msg)
                {
                    MessageType = MessageType.RAW_INPUT,
                    TrafficType = TrafficType.PRIORITIZED
                };

                Logger.Info("to : " + deviceID);
                // Resolved with true, as in SendMessage, before the awaited send.
                string destAddress = agentUtil.GetPeerAddress(deviceID, true);
                await agentStatic.McfSession?.SendMessage(destAddress, sMsg);

            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        public void SendMCPacket(string peerMac, MCPacketType packetType, MCMessageType messageType, IMCRequestParameter param, string deviceID)
        {
            // Packs the packet kind, message kind, parameter and sender ID into one container and
            // sends its JSON as DATA without waiting for completion.
            MCPacketContainer mcPacket = new MCPacketContainer(packetType, messageType, param, deviceID);
            string json = mcPacket.ToJson();
            Logger.Info(json);
            SendMessageToPeerAsync(peerMac, MessageType.DATA, json);
        }

        public void SendAckAliveCheck(string peerMac)
        {
            Logger.Info("Dest : " + peerMac);

            // An alive-check ack is a REQ packet with no parameter, sent under this device's own
            // ID.
            SendMCPacket(peerMac, MCPacketType.REQ, MCMessageType.MSG_ACK_ALIVE_CHECK, null, agentStatic.MyDeviceID);
        }
    }
}
