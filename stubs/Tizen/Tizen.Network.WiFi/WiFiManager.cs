// Stand-in for the Wi-Fi manager: the device's Wi-Fi state comes from the device store
// ("wifi/activated" true when on; "wifi/connection_state" a WiFiConnectionState name; the connected
// access point's "wifi/essid", "wifi/bssid", "wifi/frequency"). Scans find no access point.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.Network.WiFi
{
    public static class WiFiManager
    {
        /// <summary>
        /// Nothing in this stub raises this event, so a change of "wifi/connection_state" reaches
        /// no handler; the platform raises it on each connection state change.
        /// </summary>
        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>No Wi-Fi network is saved here.</summary>
        public static IEnumerable<WiFiConfiguration> GetWiFiConfigurations() => new List<WiFiConfiguration>();
        public static event EventHandler<DeviceStateChangedEventArgs> DeviceStateChanged;

        public static bool IsActive => DeviceStore.GetBool("wifi/activated");

        public static WiFiConnectionState ConnectionState =>
            Enum.TryParse(DeviceStore.GetString("wifi/connection_state"), out WiFiConnectionState state) ? state : WiFiConnectionState.Disconnected;

        public static Task ActivateAsync()
        {
            DeviceStore.Set("wifi/activated", true);
            DeviceStateChanged?.Invoke(null, new DeviceStateChangedEventArgs(WiFiDeviceState.Activated));
            return Task.CompletedTask;
        }

        public static Task DeactivateAsync()
        {
            DeviceStore.Set("wifi/activated", false);
            DeviceStateChanged?.Invoke(null, new DeviceStateChangedEventArgs(WiFiDeviceState.Deactivated));
            return Task.CompletedTask;
        }

        public static Task ScanAsync() => Task.CompletedTask;

        public static Task ScanSpecificAPAsync(string essid) => Task.CompletedTask;

        public static IEnumerable<WiFiAP> GetFoundAPs() => new List<WiFiAP>();

        public static IEnumerable<WiFiAP> GetFoundSpecificAPs() => new List<WiFiAP>();

        public static WiFiAP GetConnectedAP()
        {
            if (ConnectionState != WiFiConnectionState.Connected) return null;
            return new WiFiAP(DeviceStore.GetString("wifi/essid"), DeviceStore.GetString("wifi/bssid"), DeviceStore.GetInt("wifi/frequency"), WiFiConnectionState.Connected);
        }
    }

    public enum WiFiConnectionState
    {
        Failure = -1,
        Disconnected = 0,
        Association = 1,
        Configuration = 2,
        Connected = 3,
    }

    public enum WiFiDeviceState
    {
        Deactivated = 0,
        Activated = 1,
    }

    public enum WiFiSecurityType
    {
        None = 0,
        Wep = 1,
        Wpa2Psk = 3,
        Eap = 4,
    }

    public enum WiFiRssiLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
    }

    public enum IPConfigType
    {
        None = 0,
        Static = 1,
        Dynamic = 2,
        Auto = 3,
        Fixed = 4,
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(WiFiConnectionState state, WiFiAP ap) { State = state; AP = ap; }
        public WiFiConnectionState State { get; }
        public WiFiAP AP { get; }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        public DeviceStateChangedEventArgs(WiFiDeviceState state) { State = state; }
        public WiFiDeviceState State { get; }
    }
}
