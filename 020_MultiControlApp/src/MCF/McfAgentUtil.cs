/*
 * Resolves a numeric device ID string to a peer address through one static holder that every
 * instance shares. It then asks the MCF service in the shared agent state for the device at that
 * address, to read its type and name. Exceptions from the service are caught and logged, so
 * callers get DEVICE_TYPE_UNKNOWN or an empty string instead. Two checks read the current
 * session's Wi-Fi connection type to tell access-point links from P2P ones, and return false when
 * no session exists.
 */
using System;
using System.Globalization;

using MultiControlApp.Common;

using Quavilor.Tizen.Mcf;

using DeviceType = MultiControlApp.Common.DeviceType;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.MCF
{
    internal sealed class McfAgentUtil
    {
        /// <summary>
        /// Device ID vs peer address map
        /// </summary>
        private static readonly DeviceIdHolder mDeviceIdHolder = new DeviceIdHolder();

        /// <summary>
        /// Shared agent state; its McfService and McfSession are read again on every call, not
        /// cached here.
        /// </summary>
        private readonly McfAgentStatic agentStatic;

        public McfAgentUtil(McfAgentStatic agentStatic)
        {
            this.agentStatic = agentStatic;
        }

        /// <summary>
        /// Get device type.
        /// </summary>
        /// <param name="deviceID">Device ID.</param>
        /// <returns>Device type</returns>
        public DeviceType GetDeviceType(string deviceID)
        {
            // An ID that is not an integer gives an empty address, which is still passed to the
            // service; any exception from that lookup ends in the catch below.
            var peerMac = GetPeerAddress(deviceID, logging: true);

            try
            {
                var dev = agentStatic.McfService.GetMyDevice(peerMac);
                var deviceTypeMcf = GetDeviceType(dev);
                return deviceTypeMcf;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
            }

            return DeviceType.DEVICE_TYPE_UNKNOWN;
        }

        private static DeviceType GetDeviceType(Device device)
        {
            // Maps the MCF library's device kinds onto the app's own enum; any kind not listed
            // becomes DEVICE_TYPE_UNKNOWN.
            return device.Type switch
            {
                Quavilor.Tizen.Mcf.DeviceType.Phone => DeviceType.DEVICE_TYPE_PHONE,
                Quavilor.Tizen.Mcf.DeviceType.Tablet => DeviceType.DEVICE_TYPE_TABLET,
                Quavilor.Tizen.Mcf.DeviceType.Watch => DeviceType.DEVICE_TYPE_WATCH,
                Quavilor.Tizen.Mcf.DeviceType.Tv => DeviceType.DEVICE_TYPE_TV,
                Quavilor.Tizen.Mcf.DeviceType.Pc => DeviceType.DEVICE_TYPE_PC,
                Quavilor.Tizen.Mcf.DeviceType.Projector => DeviceType.DEVICE_TYPE_PROJECTOR,
                Quavilor.Tizen.Mcf.DeviceType.Monitor => DeviceType.DEVICE_TYPE_MONITOR,
                _ => DeviceType.DEVICE_TYPE_UNKNOWN,
            };
        }

        public (DeviceType type, string name) GetDeviceInfo(string peerMac)
        {
            try
            {
                var dev = agentStatic.McfService.GetMyDevice(peerMac);
                // One service lookup supplies both the type and the name, so a failure loses both
                // together.
                return (GetDeviceType(dev), dev.Name);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
            }

            return (DeviceType.DEVICE_TYPE_UNKNOWN, string.Empty);
        }

        public string GetPeerAddress(string deviceId, bool logging = true)
        {
            // Only an integer in invariant culture is accepted, such as "12" or " -3 "; "12a" or
            // an empty string takes the else branch and yields an empty address.
            if (int.TryParse(deviceId, NumberStyles.Integer, CultureInfo.InvariantCulture, out int intDeviceId))
            {
                var peerMac = mDeviceIdHolder.GetDeviceAddress(intDeviceId);

                if (logging)
                {
                    Logger.Info($"{intDeviceId}, peer {peerMac}");
                }
                return peerMac;
            }
            else
            {
                Logger.Error("cannot find peer address for " + deviceId);
                return string.Empty;
            }
        }

        public string GetDeviceName(string peerMac)
        {
            try
            {
                var dev = agentStatic.McfService.GetMyDevice(peerMac);
                return dev.Name;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
            }

            return string.Empty;
        }

        public bool IsApConnected()
        {
            // With no session there is no connection type to read, so both checks report not
            // connected.
            if (agentStatic.McfSession == null)
            {
                return false;
            }

            Logger.Info(agentStatic.McfSession.ConnectedWifiType.ToString());
            // Infra and Local both count as an AP connection; P2p and every other type do not.
            return agentStatic.McfSession.ConnectedWifiType == WiFiType.Infra || agentStatic.McfSession.ConnectedWifiType == WiFiType.Local;
        }

        public bool IsP2pConnected()
        {
            if (agentStatic.McfSession == null)
            {
                return false;
            }

            Logger.Info(agentStatic.McfSession.ConnectedWifiType.ToString());
            return agentStatic.McfSession.ConnectedWifiType == WiFiType.P2p;
        }
    }
}
