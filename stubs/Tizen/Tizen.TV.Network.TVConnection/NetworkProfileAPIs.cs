// Stand-in for the TV network profile API: the default-gateway check reads the device store
// ("network/default_gateway", true when reachable).
namespace Tizen.TV.Network.TVConnection
{
    public static class NetworkProfileAPIs
    {
        public static int ConnProfileCheckDefaultGateway(ref bool isPingSucceed)
        {
            isPingSucceed = DeviceStore.GetBool("network/default_gateway");
            return 0;
        }
    }
}
