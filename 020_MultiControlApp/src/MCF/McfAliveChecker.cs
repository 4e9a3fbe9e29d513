namespace MultiControlApp.MCF
{
    using MultiControlApp.Common;
    using MultiControlApp.Data;
    using MultiControlApp.MultiControl;
    using System;
    using System.Collections.Generic;
    using System.Timers;

    /// <summary>
    /// Pings peers when no message has arrived for the idle interval, and disconnects any peer that
    /// does not acknowledge within ackTimeoutSec seconds. A host pings every guest; a guest pings
    /// only its host.
    /// </summary>
    internal class McfAliveChecker
    {
        /// <summary>
        /// ACK_TIME_OUT_SEC
        /// </summary>
        private const int ackTimeoutSec = 5;

        /// <summary>
        /// Reference to McfAgent
        /// </summary>
        private readonly McfAgent mcfAgent;

        /// <summary>
        /// It stores the device ID and the AliveChecker which checks
        /// whether the ALIVE MESSAGE was received within the timeout period.
        /// </summary>
        public readonly Dictionary<string, AliveChecker> aliveCheckerDictionary = new ();

        /// <summary>
        /// Reference to MyRole
        /// </summary>
        private MyRole myRole;

        /// <summary>
        /// Creates the alive checker.
        /// </summary>
        /// <param name="mcfAgent">McfAgent</param>
        public McfAliveChecker(McfAgent mcfAgent)
        {
            this.mcfAgent = mcfAgent;
            this.myRole = MyRole.Instance;
        }

        /// <summary>
        /// Callback handler of LastMCFMessageTimer
        /// </summary>
        /// <param name="sender">LastMCFMessageTimer</param>
        /// <param name="e">ElapsedEventArgs</param>
        public void LastMCFMessageTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Logger.Info("Send MSG_ALIVE_CHECK");
                // A role that is neither HOST nor GUEST sends no ping.
                if (this.myRole.CurrentRole == Role.HOST)
                {
                    // An ALIVE MESSAGE is sent to all guests.
                    foreach (string deviceId in mcfAgent.connectedDevices.Keys)
                    {
                        // connectedDevices maps a device ID to its peer address, and the cast
                        // expects a string value.
                        RunAliveChecker(deviceId, (string)mcfAgent.connectedDevices[deviceId]);
                    }
                }

                if (this.myRole.CurrentRole == Role.GUEST)
                {
                    var deviceId = mcfAgent.HostDevice.Id.ToString();
                    RunAliveChecker(deviceId, mcfAgent.HostDevice.Address);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        private void RunAliveChecker(string deviceId, string peerAddress)
        {
            // After attempting to send an ALIVE MESSAGE to a peer,
            // it is checked whether an ACK MESSAGE was received within the timeout.
            var aliveChecker = new AliveChecker(deviceId, ackTimeoutSec, (string did) =>
            {
                // If the ACK MESSAGE is not received within the timeout,
                // the peer connection is disconnected.
                Logger.Debug("McfAgent try to disconnect " + did);
                // Uses the address captured when this checker was created, not one looked up again
                // at timeout.
                mcfAgent.Disconnect(peerAddress);
                // Removing the entry lets a later tick register a new checker for this device.
                this.aliveCheckerDictionary.Remove(deviceId);
            });

            // Add throws if this device still has a pending checker from an earlier tick. The
            // handler above catches it, and host-side devices later in the loop are not pinged on
            // that tick.
            this.aliveCheckerDictionary.Add(deviceId, aliveChecker);

            // An ALIVE MESSAGE is sent.
            aliveChecker.SendAliveMessage(() =>
            {
                SendAliveCheck(peerAddress);
            });
        }

        /// <summary>
        /// Send ALIVE CHECK message regardless of role.
        /// </summary>
        private void SendAliveCheck(string peerMac)
        {
            Logger.Info("Dest : " + peerMac);
            mcfAgent.messageSender.SendMCPacket(peerMac, MCPacketType.REQ, MCMessageType.MSG_ALIVE_CHECK, null, McfAgent.MyDeviceID);
        }
    }
}
