// Stand-in for the CoBA service library's network check: connected when the device store says
// "network/connected=true".
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSNetworkUtil
    {
        public static bool FlagNetworkConnected() => DeviceStore.GetBool("network/connected");
    }
}
