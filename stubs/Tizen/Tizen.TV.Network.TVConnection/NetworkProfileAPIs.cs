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

        /// <summary>The default-DNS check reads "network/default_dns" (true when reachable).</summary>
        public static int ConnProfileCheckDefaultDns(ref bool isPingSucceed)
        {
            isPingSucceed = DeviceStore.GetBool("network/default_dns");
            return 0;
        }
    }
}
