// Stand-in for the TV network API: the network type comes from the device store ("network/type",
// e.g. "Wired" or "Wireless").
namespace Tizen.TV.Network.TVConnection
{
    public static class NetworkAPIs
    {
        public static string GetNetworkType() => DeviceStore.GetString("network/type");
    }
}
