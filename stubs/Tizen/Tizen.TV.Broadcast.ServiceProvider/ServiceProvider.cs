// Stand-in for the provider recommender: it knows no set-top box, so it recommends nothing.
using System;
using System.Collections.Generic;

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
        public static bool GetServiceProviderSelectedPort(ref IntPtr port) => false;

        public static ServiceProviderCommonDefines.SPACSRecoStatus GetServiceProviderRecoStatus(ref int port) => ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;

        public static List<ServiceProviderCommonDefines.GeneralMsoInfo> GetServiceProviderList(ref int port) => new List<ServiceProviderCommonDefines.GeneralMsoInfo>();

        public static bool IsZipRecommendable(ref string zipcode) => false;
    }
}
