// Stand-in for the Wi-Fi manager: the connection state is the device store's "wifi/connection_state"
// (a WiFiConnectionState name; Disconnected when unset); a write of it raises ConnectionStateChanged
// on the main loop. No Wi-Fi network is saved.
using System;

namespace Tizen.Network.WiFi
{
    public enum WiFiConnectionState
    {
        Disconnected,
        Association,
        Configuration,
        Connected,
        Failure,
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(WiFiConnectionState state)
        {
            State = state;
        }

        public WiFiConnectionState State { get; }
    }

    public static class WiFiManager
    {
        private static EventHandler<ConnectionStateChangedEventArgs> connectionStateChanged;

        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged
        {
            add
            {
                if (connectionStateChanged == null) DeviceStore.Watch("wifi/connection_state", OnStore);
                connectionStateChanged += value;
            }
            remove
            {
                connectionStateChanged -= value;
                if (connectionStateChanged == null) DeviceStore.Unwatch("wifi/connection_state", OnStore);
            }
        }

        private static void OnStore(string key) => connectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs(ConnectionState));

        public static WiFiConnectionState ConnectionState =>
            Enum.TryParse(DeviceStore.GetString("wifi/connection_state"), out WiFiConnectionState state) ? state : WiFiConnectionState.Disconnected;

        public static global::System.Collections.Generic.IEnumerable<WiFiConfiguration> GetWiFiConfigurations() => new global::System.Collections.Generic.List<WiFiConfiguration>();
    }

    public enum WiFiSecurityType
    {
        None = 0,
        Wep = 1,
        Wpa2Psk = 3,
        Eap = 4,
    }
}
