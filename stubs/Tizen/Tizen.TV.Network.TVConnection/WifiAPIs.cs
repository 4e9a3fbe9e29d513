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

        public static int SetWifiState(bool on)
        {
            DeviceStore.Set("wifi/activated", on);
            return 0;
        }
    }
}
