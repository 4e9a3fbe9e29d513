// Stand-in for the TV network library's request helper: the SoC platform and firmware code come
// from the device store ("systeminfo/soc_platform", "systeminfo/firmcode").
using System.Text;

namespace Tizen.TV.Network.Curl
{
    public static class CurlManager
    {
        public static void GetInfoLinkFirmcodeout(out StringBuilder socPlatform, out StringBuilder firmCode)
        {
            socPlatform = new StringBuilder(DeviceStore.GetString("systeminfo/soc_platform"));
            firmCode = new StringBuilder(DeviceStore.GetString("systeminfo/firmcode"));
        }
    }
}
