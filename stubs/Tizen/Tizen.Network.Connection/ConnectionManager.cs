// Stand-in for the connection manager: the current connection's type and state come from the device
// store ("network/connection_type" a ConnectionType name, "network/connection_state" a
// ConnectionState name).
using System;

namespace Tizen.Network.Connection
{
    public static class ConnectionManager
    {
        public static ConnectionItem CurrentConnection => new ConnectionItem(
            Enum.TryParse(DeviceStore.GetString("network/connection_type"), out ConnectionType type) ? type : ConnectionType.Disconnected,
            Enum.TryParse(DeviceStore.GetString("network/connection_state"), out ConnectionState state) ? state : ConnectionState.Disconnected);
    }

    public class ConnectionItem
    {
        public ConnectionItem(ConnectionType type, ConnectionState state) { Type = type; State = state; }
        public ConnectionType Type { get; }
        public ConnectionState State { get; }
    }

    public enum ConnectionType
    {
        Disconnected = 0,
        WiFi = 1,
        Cellular = 2,
        Ethernet = 3,
        Bluetooth = 4,
        Net_Proxy = 5,
    }

}
