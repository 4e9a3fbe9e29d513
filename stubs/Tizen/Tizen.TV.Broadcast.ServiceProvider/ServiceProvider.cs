// Stand-in for the provider recommender: it answers from the device store. "serviceprovider/selected_port"
// is the port the set-top box was found on (none when absent); "serviceprovider/lineups" is the JSON
// list of the lineups found, each with its "port" and the GeneralMsoInfo fields. A port's status is
// REQUEST_FAILURE when nothing was scanned, else no, single or multiple recommendation by its count;
// a zip code is recommendable when every lineup found has the same one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Tizen.TV.Broadcast.ServiceProvider
{
    public static class ServiceProviderCommonDefines
    {
        public enum SPACSRecoStatus
        {
            REQUEST_FAILURE = -1,
            SP_NO_RECOMMENDATION = 0,
            SP_SINGLE_RECOMMENDATION,
            SP_MULTI_RECOMMENDATION,
        }

        public class GeneralMsoInfo
        {
            public int mso_id;
            public string mso_name = "";
            public int headend_id;
            public string headend_name = "";
            public string headend_mbr_name = "";
            public string headend_device_type = "";
            public string zip_code = "";
            public string zip_city_name = "";
        }
    }

    public static class ServiceProvider
    {
        private const string SelectedPortKey = "serviceprovider/selected_port";
        private const string LineupsKey = "serviceprovider/lineups";

        /// <summary>The lineups found, with the port each was found on.</summary>
        private static List<(int port, ServiceProviderCommonDefines.GeneralMsoInfo info)> Lineups()
        {
            var found = new List<(int, ServiceProviderCommonDefines.GeneralMsoInfo)>();
            string text = DeviceStore.GetString(LineupsKey);
            if (string.IsNullOrEmpty(text)) return found;
            var options = new JsonSerializerOptions { IncludeFields = true };
            foreach (JsonElement item in JsonDocument.Parse(text).RootElement.EnumerateArray())
            {
                int port = item.TryGetProperty("port", out JsonElement p) ? p.GetInt32() : -1;
                found.Add((port, item.Deserialize<ServiceProviderCommonDefines.GeneralMsoInfo>(options)));
            }
            return found;
        }

        public static bool GetServiceProviderSelectedPort(ref IntPtr port)
        {
            if (!DeviceStore.Contains(SelectedPortKey)) return false;
            port = new IntPtr(DeviceStore.GetInt(SelectedPortKey));
            return true;
        }

        public static ServiceProviderCommonDefines.SPACSRecoStatus GetServiceProviderRecoStatus(ref int port)
        {
            if (!DeviceStore.Contains(LineupsKey)) return ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;
            int tvsPort = port;
            int count = Lineups().Count(l => l.port == tvsPort);
            return count == 0 ? ServiceProviderCommonDefines.SPACSRecoStatus.SP_NO_RECOMMENDATION
                : count == 1 ? ServiceProviderCommonDefines.SPACSRecoStatus.SP_SINGLE_RECOMMENDATION
                : ServiceProviderCommonDefines.SPACSRecoStatus.SP_MULTI_RECOMMENDATION;
        }

        public static List<ServiceProviderCommonDefines.GeneralMsoInfo> GetServiceProviderList(ref int port)
        {
            int tvsPort = port;
            return Lineups().Where(l => l.port == tvsPort).Select(l => l.info).ToList();
        }

        public static bool IsZipRecommendable(ref string zipcode)
        {
            List<string> zipcodes = Lineups().Select(l => l.info.zip_code).Distinct().ToList();
            if (zipcodes.Count != 1 || string.IsNullOrEmpty(zipcodes[0])) return false;
            zipcode = zipcodes[0];
            return true;
        }
    }
}
