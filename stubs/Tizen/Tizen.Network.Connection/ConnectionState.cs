// Stand-in for the network connection states.
namespace Tizen.Network.Connection
{
    public enum ConnectionState
    {
        Deactivated,
        Disconnected,
        Connected,
    }
}
