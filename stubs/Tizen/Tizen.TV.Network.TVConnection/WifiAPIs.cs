// Stand-in for the TV Wi-Fi API: the Wi-Fi setting comes from the device store ("wifi/activated").
namespace Tizen.TV.Network.TVConnection
{
    public static class WifiAPIs
    {
        public static int GetWifiState(ref int state)
        {
            state = DeviceStore.GetBool("wifi/activated") ? 1 : 0;
            return 0;
        }
    }
}
