// Stand-in for the Wi-Fi manager: the connection state is the device store's "wifi/connection_state"
// (a WiFiConnectionState name; Disconnected when unset).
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

    public static class WiFiManager
    {
        public static WiFiConnectionState ConnectionState =>
            Enum.TryParse(DeviceStore.GetString("wifi/connection_state"), out WiFiConnectionState state) ? state : WiFiConnectionState.Disconnected;

        public static event EventHandler ConnectionStateChanged;

        public static event EventHandler DeviceStateChanged;
    }
}
