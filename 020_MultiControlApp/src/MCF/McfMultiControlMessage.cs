/*
 * Encodes local keyboard, mouse button, mouse move and wheel input, plus main-channel
 * notifications, and sends them to the device FocusHandler reports as focused. Input events become
 * short byte packets that start with an ASCII tag ('M', 'K', 'C' or 'W') followed by 16-bit values
 * written high byte first. They go to messageSender.SendInput after agentUtil resolves the peer
 * address. Move and wheel packets end with the milliseconds elapsed since the previous event,
 * tracked in lastMoveDateTime and lastWheelDateTime. Main-channel control wraps a parameter object
 * in MCPacketContainer JSON, picks the message type from the parameter's runtime type, and sends
 * it through SendData.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Input.Keyboard;
using MultiControlApp.MultiControl;
using Quavilor.Tizen.Mcf;
using System;
using System.Text;
using DeviceType = MultiControlApp.Common.DeviceType;

namespace MultiControlApp.MCF
{
    internal sealed class McfMultiControlMessage
    {
        private McfAgent mcfAgent;
        private FocusHandler focusHandler;

        private static McfMultiControlMessage _instance;
        public static McfMultiControlMessage Instance
        {
            get
            {
                // Created lazily on first access and reused afterwards, so the move and wheel
                // timestamps are shared by every caller.
                if (_instance == null)
                    _instance = new McfMultiControlMessage();
                return _instance;
            }
        }

        /// <summary>
        /// Counts raw mouse moves so the debug log fires only on every degreeDamper-th call.
        /// </summary>
        private uint logDamper = 0;
        private readonly uint degreeDamper = 50;
        /// <summary>
        /// Gaps longer than 255 ms are sent as 0. 255 is also the largest value the one-byte delay
        /// field can hold.
        /// </summary>
        private readonly uint moveMaxDelay = 255;
        /// <summary>
        /// Raw moves that arrive less than 7 ms after the last sent move are dropped.
        /// </summary>
        private readonly uint moveIgnoreDelay = 7;
        /// <summary>
        /// Scales move deltas before sending, e.g. a delta of 10 becomes 13.
        /// </summary>
        private readonly float sendingCursorCalibration = 1.3f;
        /// <summary>
        /// Wheel steps are multiplied by this for PC targets, e.g. 1 step becomes 120.
        /// </summary>
        private readonly int mouseScrollScale = 120;

        //To calculate raw mouse move delays
        private DateTime lastMoveDateTime = DateTime.MinValue;
        /// <summary>
        /// Kept apart from lastMoveDateTime so wheel and move delays are measured independently.
        /// </summary>
        private DateTime lastWheelDateTime = DateTime.MinValue;

        private McfMultiControlMessage()
        {
            // Caches the agent and focus singletons that every send in this class goes through.
            mcfAgent = McfAgent.Instance;
            focusHandler = FocusHandler.Instance;
        }

        /// <summary>
        /// SEND Data to focused device
        /// </summary>
        private int SendData(string data, string deviceID, MCMessageType MCMessage)
        {
            try
            {
                Logger.Info("deviceID = " + deviceID + " - " + data);

                // Appends a trailing newline to the payload, e.g. "{...}" becomes "{...}\n".
                data = data.Insert(data.Length, "\n");

                // A null or empty deviceID sends nothing. Every path returns 0.
                if (string.IsNullOrEmpty(deviceID))
                {
                    Logger.Error("no deviceID");
                    return 0;
                }

                mcfAgent.messageSender.SendMessage(deviceID, MessageType.DATA, data, MCMessage);

                return 0;
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// Send raw mouse move event
        /// </summary>
        public int SendMouseRawMoveEvent(int X, int Y)
        {
            DateTime now = DateTime.UtcNow;

            // On the first call the gap is measured from DateTime.MinValue, so it exceeds
            // moveMaxDelay and takes the reset branch.
            TimeSpan timeDiff = now - lastMoveDateTime;

            //Not Valid 
            if (timeDiff.TotalMilliseconds > moveMaxDelay)
            {
                // An over-long gap is sent as delay 0, but the event itself still goes out.
                timeDiff = TimeSpan.Zero;
            }
            //Too Sync
            else if (timeDiff.TotalMilliseconds < moveIgnoreDelay)
            {
                // Dropped moves leave lastMoveDateTime unchanged, so the next call measures from
                // the last move actually sent.
                return 0;
            }

            try
            {
                byte[] data = null;
                float calibratedX = (float)X * sendingCursorCalibration;
                float calibratedY = (float)Y * sendingCursorCalibration;

                // Rounds the scaled value to the nearest integer, e.g. -3 scales to -3.9 and
                // becomes -4.
                X = (int)Math.Round(calibratedX);
                Y = (int)Math.Round(calibratedY);

                // Layout: 'M', X high byte, X low byte, Y high byte, Y low byte, delay in ms.
                data = new byte[6];
                data[0] = (byte)'M';
                // On a little-endian host index 1 is the high byte, e.g. X = 300 (0x012C) gives
                // 0x01 then 0x2C. Values outside the short range wrap when cast.
                data[1] = BitConverter.GetBytes((short)X)[1];
                data[2] = BitConverter.GetBytes((short)X)[0];
                data[3] = BitConverter.GetBytes((short)Y)[1];
                data[4] = BitConverter.GetBytes((short)Y)[0];
                // After the checks above the gap is 0 or between 7 and 255, so the cast keeps it
                // whole apart from truncating fractions, e.g. 12.7 ms becomes 12.
                data[5] = (byte)timeDiff.TotalMilliseconds;

                lastMoveDateTime = now;

                // Resolved with false, whereas the key and button sends pass true.
                string peerDeviceID = focusHandler.FocusedDevice;
                string peerMAC = mcfAgent.agentUtil.GetPeerAddress(peerDeviceID, false); ;

                // Post-increment makes the first call (count 0) log, then every 50th after it.
                if (logDamper++ % degreeDamper == 0)
                {
                    Logger.Debug($"[{X},{Y}] ba: {data[0]} [{data[1]} {data[2]}, {data[3]} {data[4]}] {data[5]} to {peerDeviceID}:{peerMAC}");
                }
                // Separately logs any send that follows a gap of more than 100 ms.
                if (timeDiff.TotalMilliseconds > 100) Logger.Info($"SEND!!!!![{X},{Y}] timediff {timeDiff.TotalMilliseconds} to {peerDeviceID}:{peerMAC}");

                // Returns SendInput's result, which is 0 on every path.
                return mcfAgent.messageSender.SendInput(peerMAC, MessageType.RAW_INPUT, data);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Send Monkey mouse move event
        /// </summary>
        public int SendMonkeyRawMoveEvent(int X, int Y)
        {
            DateTime now = DateTime.UtcNow;

            // Builds the same packet as SendMouseRawMoveEvent but without the 7 ms drop or
            // logging, so every call is sent. It also advances lastMoveDateTime, which is shared
            // with the real mouse path.
            TimeSpan timeDiff = now - lastMoveDateTime;

            //Not Valid 
            if (timeDiff.TotalMilliseconds > moveMaxDelay)
            {
                timeDiff = TimeSpan.Zero;
            }

            try
            {
                byte[] data = null;
                float calibratedX = (float)X * sendingCursorCalibration;
                float calibratedY = (float)Y * sendingCursorCalibration;

                X = (int)Math.Round(calibratedX);
                Y = (int)Math.Round(calibratedY);

                data = new byte[6];
                data[0] = (byte)'M';
                data[1] = BitConverter.GetBytes((short)X)[1];
                data[2] = BitConverter.GetBytes((short)X)[0];
                data[3] = BitConverter.GetBytes((short)Y)[1];
                data[4] = BitConverter.GetBytes((short)Y)[0];
                data[5] = (byte)timeDiff.TotalMilliseconds;

                lastMoveDateTime = now;

                string peerMAC = mcfAgent.agentUtil.GetPeerAddress(focusHandler.FocusedDevice, false); ;
                return mcfAgent.messageSender.SendInput(peerMAC, MessageType.RAW_INPUT, data);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Send KeyUp message to focused device
        /// </summary>
        public void SendKeyUpMessage(int key)
        {
            SendKeyMessage(key, KeyMotionType.KeyUp);
        }

        /// <summary>
        /// Send KeyDown message to focused device
        /// </summary>
        public void SendKeyDownMessage(int key)
        {
            SendKeyMessage(key, KeyMotionType.KeyDown);
        }

        /// <summary>
        /// Send Key Message to focused device
        /// </summary>
        private int SendKeyMessage(int key, KeyMotionType type)
        {
            Logger.Start();
            string focusedDevice = focusHandler.FocusedDevice;
            try
            {
                // Layout: 'K', motion type byte, key high byte, key low byte, e.g. key 0x0141
                // yields 4B-??-01-41, where ?? is the motion byte.
                byte[] data = new byte[4];

                data[0] = (byte)'K';
                data[1] = (byte)type;
                data[2] = BitConverter.GetBytes((short)key)[1];
                data[3] = BitConverter.GetBytes((short)key)[0];

                // Resolved with true, like button sends.
                string peerMAC = mcfAgent.agentUtil.GetPeerAddress(focusedDevice, true);
                Logger.Info("focusedDevice = " + focusedDevice + " - packet Key : " + BitConverter.ToString(data) + ", KEY = " + key.ToString() + ", MOTION = " + type.ToString());

                // Key packets go out as DATA, not RAW_INPUT, as do button and wheel packets.
                return mcfAgent.messageSender.SendInput(peerMAC, MessageType.DATA, data);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// Send mouse button message
        /// </summary>
        public int SendMouseButtonMessage(MouseMotion MOTION, MouseButtonType BUTTON)
        {
            Logger.Start();
            string focusedDevice = focusHandler.FocusedDevice;
            try
            {
                byte[] data = new byte[4];
                data = new byte[3];

                // Three bytes: 'C', motion, button. Each enum value is truncated to a byte by the
                // casts.
                data[0] = 67; // C
                data[1] = (byte)MOTION;
                data[2] = (byte)BUTTON;

                string peerMAC = mcfAgent.agentUtil.GetPeerAddress(focusedDevice, true);
                Logger.Info("focusedDevice = " + focusedDevice + " - packet Key : " + BitConverter.ToString(data) + ", BUTTON : " + BUTTON.ToString() + ", MOTION : " + MOTION.ToString());
                return mcfAgent.messageSender.SendInput(peerMAC, MessageType.DATA, data);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// Send Wheel Message
        /// </summary>
        public int SendWheelMessage(int X, int Y)
        {

            Logger.Start();
            string focusedDevice = focusHandler.FocusedDevice;

            // Scaling happens before packing, so with the PC factor 274 steps (32880) already
            // exceed the short range and wrap when cast.
            if (mcfAgent.agentUtil.GetDeviceType(focusedDevice) == DeviceType.DEVICE_TYPE_PC)
            {
                X *= mouseScrollScale;
                Y *= mouseScrollScale;
            }

            try
            {
                byte[] data = new byte[6];
                data[0] = 87; // W
                data[1] = BitConverter.GetBytes((short)X)[1];
                data[2] = BitConverter.GetBytes((short)X)[0];
                data[3] = BitConverter.GetBytes((short)Y)[1];
                data[4] = BitConverter.GetBytes((short)Y)[0];

                DateTime now = DateTime.UtcNow;
                TimeSpan timeDiff = now - lastWheelDateTime;

                // Gaps over 255 ms, including the first wheel event measured from
                // DateTime.MinValue, send delay 0. Unlike moves, no wheel event is dropped for
                // arriving too soon.
                if (timeDiff.TotalMilliseconds > moveMaxDelay)
                {
                    data[5] = (byte)0;
                }
                else
                {
                    data[5] = (byte)timeDiff.TotalMilliseconds;
                }
                lastWheelDateTime = now;

                // Resolved with false, like raw moves.
                string peerMAC = mcfAgent.agentUtil.GetPeerAddress(focusedDevice, false);
                Logger.Info("focusedDevice = " + focusedDevice + " - packet Wheel : " + BitConverter.ToString(data));
                return mcfAgent.messageSender.SendInput(peerMAC, MessageType.DATA, data);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }
        #region Main Channel Control

        /// <summary>
        /// Send message on main channel
        /// </summary>
        public int SendMainchannelControl(IMCRequestParameter parameter, string deviceID = null, string dragSourceID = null)
        {
            try
            {
                // The NOTI packet kind and DEVICE_INFORMATION message type apply when the
                // parameter matches none of the types below. A null parameter makes GetType throw,
                // and the catch turns that into a logged 0.
                MCPacketType packetType = MCPacketType.NOTI;
                MCMessageType messageType = MCMessageType.DEVICE_INFORMATION;

                //Set message type
                Type paramType = parameter.GetType();
                // Compares exact runtime types, so a subclass of any listed type falls back to
                // DEVICE_INFORMATION.
                if (paramType == typeof(DeviceInformationList))
                    messageType = MCMessageType.DEVICE_LAYOUT_CHANGED;
                else if (paramType == typeof(FocusDeviceChangedInfo))
                    messageType = MCMessageType.FOCUS_DEVICE_CHANGED;
                else if (paramType == typeof(ClipboardSyncDataContract))
                    messageType = MCMessageType.CLIPBOARD_SYNC;
                else if (paramType == typeof(RequestFileInfo))
                    messageType = MCMessageType.REQUEST_FILE;
                else if (paramType == typeof(DragDropInfo))
                    messageType = MCMessageType.DRAG_DROP;
                else if (paramType == typeof(NetworkPerformance))
                    messageType = MCMessageType.NETWORK_PERFORMANCE;
                else if (paramType == typeof(APSwitchingMessage))
                    messageType = MCMessageType.AP_SWITCHING_REPLY;


                // FROM is dragSourceID when one is supplied, otherwise McfAgent.MyDeviceID.
                MCPacketContainer mcContainer = new MCPacketContainer(packetType, messageType, parameter, string.IsNullOrEmpty(dragSourceID) ? McfAgent.MyDeviceID : dragSourceID);

                Logger.Info("PARAM JSON : " + mcContainer.PARAM.ToString());
                Logger.Info("MSG : " + mcContainer.MSG);
                Logger.Info("From : " + mcContainer.FROM);
                // deviceID defaults to null, which SendData rejects without sending, so callers
                // must pass a target device.
                return SendData(mcContainer.ToJson(), deviceID, messageType);
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + " " + e.StackTrace);
                return 0;
            }
        }
        #endregion

    }
}
