// Stand-in for the network connection manager: the current connection's type and state are the device
// store's "network/connection_type" (a ConnectionType name) and "network/connection_state" (a
// ConnectionState name); Disconnected when unset.
using System;

namespace Tizen.Network.Connection
{
    public enum ConnectionType
    {
        Disconnected,
        WiFi,
        Cellular,
        Ethernet,
        Bluetooth,
        Net_Proxy,
    }

    public class ConnectionItem
    {
        public ConnectionType Type { get; internal set; }
        public ConnectionState State { get; internal set; }
    }

    public static class ConnectionManager
    {
        public static event global::System.EventHandler ConnectionTypeChanged;

        public static event global::System.EventHandler EthernetCableStateChanged;

        public static event global::System.EventHandler IPAddressChanged;

        public static event global::System.EventHandler ProxyAddressChanged;

        public static ConnectionItem CurrentConnection => new ConnectionItem
        {
            Type = Enum.TryParse(DeviceStore.GetString("network/connection_type"), out ConnectionType type) ? type : ConnectionType.Disconnected,
            State = Enum.TryParse(DeviceStore.GetString("network/connection_state"), out ConnectionState state) ? state : ConnectionState.Disconnected,
        };
    }
}
