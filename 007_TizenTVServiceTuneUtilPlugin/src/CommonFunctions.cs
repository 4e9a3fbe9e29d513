using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    /// <summary>
    /// Reads the tuning setup (set-top box configuration, current source, country) and looks
    /// channels up in the TV service's channel list. A channel number is written "major-minor"
    /// ("7-1"); "7.1" and a bare "7" (minor 0) are read as well.
    /// </summary>
    public static class CommonFunctions
    {
        public const string VCONF_MSO_CONFIG = "db/comss/mso_config";
        public const string VCONF_MVPD_TYPE = "db/menu/source/mvpd_type";
        public const string VCONF_TV_SOURCE = "db/menu/source/tv_source";
        public const string VCONF_COUNTRY_CODE = "db/comss/countrycode";
        public const string VCONF_AOV_MODE = "db/multi-assistant/aov_mode";

        /// <summary>
        /// Countries whose broadcasts number channels major-minor; elsewhere a channel is found by
        /// its program source id.
        /// </summary>
        private static readonly List<string> listOfChannelsCountries = new List<string> { "US", "CA", "KR", "MX" };

        /// <summary>
        /// How the set receives live TV: "" for the antenna or cable on the tuner, "ip" for a box
        /// with a local tuning service, "mbr" for a box driven through the multi-brand remote.
        /// </summary>
        public static string MsoConfig
        {
            get { return Vconf.GetString(VCONF_MSO_CONFIG) ?? ""; }
        }

        /// <summary>
        /// "RF", "IP" or "MBR" from MsoConfig; "" for a configuration this plug-in cannot tune.
        /// </summary>
        public static string GetChannelType()
        {
            string channelType;
            switch (MsoConfig.ToLowerInvariant())
            {
                case "":
                    channelType = "RF";
                    break;
                case "ip":
                    channelType = "IP";
                    break;
                case "mbr":
                    channelType = "MBR";
                    break;
                default:
                    channelType = "";
                    break;
            }
            PluginLogger.I("MsoConfig = " + MsoConfig + ", channelType = " + channelType);
            return channelType;
        }

        /// <summary>
        /// The box's source type, for example "livetv_dish".
        /// </summary>
        public static string GetMvpdType()
        {
            return Vconf.GetString(VCONF_MVPD_TYPE) ?? "";
        }

        /// <summary>
        /// The input the live TV comes from (0 the tuner, 13 to 16 HDMI 1 to 4).
        /// </summary>
        public static int GetTVSource()
        {
            return Vconf.GetInt(VCONF_TV_SOURCE);
        }

        public static void GetMajorMinorChannel(string channelNum, ref int major, ref int minor)
        {
            major = 0;
            minor = 0;
            if (string.IsNullOrEmpty(channelNum))
            {
                return;
            }
            string[] parts = channelNum.Trim().Split('-', '.');
            int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
            if (parts.Length > 1)
            {
                int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
            }
        }

        public static bool IsCountryUsingListofChannels()
        {
            string countryCode = (Vconf.GetString(VCONF_COUNTRY_CODE) ?? "").ToUpperInvariant();
            return listOfChannelsCountries.Contains(countryCode);
        }

        /// <summary>
        /// The TV service's channels in number order, with their major, minor, service id and
        /// program source id.
        /// </summary>
        public static List<ServiceData> GetServices()
        {
            var services = new List<ServiceData>();
            using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.TV, 0))
            {
                CriteriaHelper criteria = new CriteriaHelper();
                NavigationModeHelper.GetNavigationCriteria(NavigationMode.ALL, ref criteria, NavigationSortMode.ORDER_BY_NUMBER);
                criteria.Fetch((int)ServiceDataTag.CHANNEL_MAJOR);
                criteria.Fetch((int)ServiceDataTag.CHANNEL_MINOR);
                criteria.Fetch((int)ServiceDataTag.SERVICE_ID);
                criteria.Fetch((int)ServiceDataTag.PROGRAM_SOURCE_ID);
                serviceNavigation.GetServiceList(criteria, services);
            }
            return services;
        }

        public static ulong GetServiceId(ServiceData service) => (ulong)service.Get(ServiceDataTag.SERVICE_ID);

        public static string GetChannelNumber(ServiceData service) => service.Get(ServiceDataTag.CHANNEL_MAJOR) + "-" + service.Get(ServiceDataTag.CHANNEL_MINOR);

        public static string GetProgramSourceId(ServiceData service) => service.Get(ServiceDataTag.PROGRAM_SOURCE_ID) as string ?? "";

        /// <summary>
        /// Returns false, with tcServiceId 0, when no channel has that program source id.
        /// </summary>
        public static bool GetTCServiceIdByProgramSourceID(string sourceId, out ulong tcServiceId)
        {
            tcServiceId = 0;
            foreach (ServiceData service in GetServices())
            {
                if (!string.IsNullOrEmpty(sourceId) && GetProgramSourceId(service) == sourceId)
                {
                    tcServiceId = GetServiceId(service);
                    return true;
                }
            }
            PluginLogger.E("no channel with source id " + sourceId);
            return false;
        }

        /// <summary>
        /// -1 and -1 when the service id is not a number or no channel has it.
        /// </summary>
        public static void GetMajorAndMinor(string serviceID, out int major, out int minor)
        {
            major = -1;
            minor = -1;
            ServiceData service = FindService(serviceID);
            if (service != null)
            {
                major = (int)service.Get(ServiceDataTag.CHANNEL_MAJOR);
                minor = (int)service.Get(ServiceDataTag.CHANNEL_MINOR);
            }
        }

        /// <summary>
        /// "major-minor" of the channel with that service id; "" when there is none.
        /// </summary>
        public static string GetChannelNumber(string tcServiceId)
        {
            ServiceData service = FindService(tcServiceId);
            return service == null ? "" : GetChannelNumber(service);
        }

        private static ServiceData FindService(string serviceID)
        {
            if (!ulong.TryParse(serviceID, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong id))
            {
                return null;
            }
            foreach (ServiceData service in GetServices())
            {
                if (GetServiceId(service) == id)
                {
                    return service;
                }
            }
            return null;
        }

        /// <summary>
        /// A TV Plus channel's service id joins its provider id (high 32 bits) and its service id
        /// within the provider (low 32 bits), for example provider 3 and service 5 give
        /// "12884901893". Null when either is not a number that fits.
        /// </summary>
        public static string GetTCServiceIdFromProviderIDAndServiceID(string providerId, string serviceId)
        {
            if (!uint.TryParse(providerId, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint provider) ||
                !uint.TryParse(serviceId, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint service))
            {
                PluginLogger.E("invalid providerId = " + providerId + ", serviceId = " + serviceId);
                return null;
            }
            return (((ulong)provider << 32) | service).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// True when the set ("provider_id", "service_id") names a TV Plus (virtual) channel, that
        /// is when both ids give a service id.
        /// </summary>
        public static bool GetTCServiceIdForVC(JsonObject tripletSet)
        {
            string providerId = tripletSet?["provider_id"]?.ToString();
            string serviceId = tripletSet?["service_id"]?.ToString();
            return GetTCServiceIdFromProviderIDAndServiceID(providerId, serviceId) != null;
        }

        public static bool IsAOVMode()
        {
            return Vconf.GetBool(VCONF_AOV_MODE);
        }

        /// <summary>
        /// In AOV mode the TV viewer is asked to tune the channel itself, once it comes up.
        /// </summary>
        public static void LaunchAOVMode(string channelType, string channelNum, string sourceId)
        {
            PluginLogger.I("channelType = " + channelType + ", channelNum = " + channelNum + ", sourceId = " + sourceId);
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.tv-viewer";
            appControl.ExtraData.Add("aov_mode", "true");
            appControl.ExtraData.Add("channel_type", channelType ?? "");
            appControl.ExtraData.Add("channel_number", channelNum ?? "");
            appControl.ExtraData.Add("source_id", sourceId ?? "");
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
