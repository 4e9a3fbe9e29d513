// Stand-in for the TV network library's request helper: the server address is a device value
// ("curl/server", for example "http://127.0.0.1:8080"); the header values are device values too
// (the account token is "db/comss/atoken", the others "curl/header/NAME"); the SoC platform and
// firmware code come from the device store ("systeminfo/soc_platform", "systeminfo/firmcode").
using System.Text;

namespace Tizen.TV.Network.Curl
{
    public static class CurlManager
    {
        /// <summary>The server address followed by the path and "?" and the query.</summary>
        public static int GetUri(string path, string query, out StringBuilder uri)
        {
            uri = new StringBuilder(DeviceStore.GetString("curl/server") + path + "?" + query);
            return 0;
        }

        public static int GetSmartTVClient(out StringBuilder key, out StringBuilder value) => Header("SmartTV-Client", out key, out value);
        public static int GetATokenValue(out StringBuilder key, out StringBuilder value)
        {
            key = new StringBuilder("X-Atoken");
            value = new StringBuilder(DeviceStore.GetString("db/comss/atoken"));
            return 0;
        }
        public static int GetFirmwareVersion(out StringBuilder key, out StringBuilder value) => Header("X-Firmware-Version", out key, out value);
        public static int GetDUIDValue(out StringBuilder key, out StringBuilder value) => Header("X-Duid", out key, out value);

        public static int GetLangCodeQuery(out StringBuilder query)
        {
            query = new StringBuilder("lang=" + DeviceStore.GetString("curl/lang"));
            return 0;
        }

        private static int Header(string name, out StringBuilder key, out StringBuilder value)
        {
            key = new StringBuilder(name);
            value = new StringBuilder(DeviceStore.GetString("curl/header/" + name));
            return 0;
        }

        public static void GetInfoLinkFirmcodeout(out StringBuilder socPlatform, out StringBuilder firmCode)
        {
            socPlatform = new StringBuilder(DeviceStore.GetString("systeminfo/soc_platform"));
            firmCode = new StringBuilder(DeviceStore.GetString("systeminfo/firmcode"));
        }
    }
}
