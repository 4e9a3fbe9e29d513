// Stand-in for the hybrid broadcast API factory. Its live API knows a set-top box's channels only
// where the device store lists them ("hybridcast/channels", "major-minor" entries separated by ';';
// the featured ones in "hybridcast/featured") and no programmes; the service finder gives the TV
// service's id of the channel with that number ("tvservice/services"). The TV Plus version comes
// from the device store ("tvplus/freesia_version"); a TV Plus deep link is written to standard error.
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Source = Tizen.TV.Broadcast.Hybridcast.Types.Source;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static class HybridcastAPIFactory
    {
        public static ILive GetLiveAPI() => new LiveAPI();

        public static IServiceFinder GetServiceFinderAPI() => new ServiceFinder();

        public static ITVPlus GetTVPlusAPI() => new TVPlusAPI();

        private static List<LiveChannelAttribute> Channels(string key)
        {
            var channels = new List<LiveChannelAttribute>();
            foreach (string entry in DeviceStore.GetString(key).Split(';'))
            {
                string[] number = entry.Trim().Split('-');
                if (number.Length != 2
                    || !int.TryParse(number[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int major)
                    || !int.TryParse(number[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int minor))
                {
                    continue;
                }
                channels.Add(new LiveChannelAttribute { ChannelNumber = entry.Trim(), Major = major, Minor = minor });
            }
            return channels;
        }

        private sealed class LiveAPI : ILive
        {
            // The set-up each activity was given, and the activity each source was given; kept for the run.
            private static readonly Dictionary<LiveContentActivity, LiveMSOConfigAttribute> configs = new Dictionary<LiveContentActivity, LiveMSOConfigAttribute>();
            private static readonly Dictionary<Source, MBRActivityID> activities = new Dictionary<Source, MBRActivityID>();
            private static string envCountry = "", envLanguage = "";

            public bool SetRemoteContentConfigByActivityID(LiveContentActivity activity, LiveMSOConfigAttribute config)
            {
                configs[activity] = config;
                return true;
            }

            public bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config)
            {
                bool found = configs.TryGetValue(activity, out config);
                config ??= new LiveMSOConfigAttribute();
                return found;
            }

            public bool GetRemoteContentEnv(ref string country, ref string language)
            {
                country = envCountry;
                language = envLanguage;
                return true;
            }

            public bool SetRemoteContentEnv(string country, string language)
            {
                envCountry = country;
                envLanguage = language;
                return true;
            }

            public bool DeleteActivityID(MBRActivityID activityId)
            {
                foreach (Source source in new List<Source>(activities.Keys))
                {
                    if (activities[source] == activityId)
                    {
                        activities.Remove(source);
                    }
                }
                return true;
            }

            public bool AllocateActivityIDBySourceID(Source source, ref MBRActivityID activityId)
            {
                if (!activities.TryGetValue(source, out activityId))
                {
                    activityId = MBRActivityID.STB1 + activities.Count;
                    activities[source] = activityId;
                }
                return true;
            }

            public bool GetActivityIDBySourceID(Source source, ref MBRActivityID activityId)
            {
                if (!activities.TryGetValue(source, out activityId))
                {
                    activityId = MBRActivityID.Undefined;
                    return false;
                }
                return true;
            }

            public bool AppendSourceIDIntoActivityID(ref MBRActivityID activityId, ref Source source)
            {
                activities[source] = activityId;
                return true;
            }

            public bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceId, ulong time, out LiveProgramAttribute program)
            {
                program = new LiveProgramAttribute();
                return false;
            }

            public bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                channels = Channels("hybridcast/featured");
                return channels.Count > 0;
            }

            public bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                channels = Channels("hybridcast/channels");
                return channels.Count > 0;
            }
        }

        private sealed class ServiceFinder : IServiceFinder
        {
            public bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId)
            {
                serviceId = 0;
                var list = new List<ServiceData>();
                TVServiceAPI.Instance().CreateServiceNavigation(Profile.TV, 0).GetServiceList(new CriteriaHelper(), list);
                foreach (ServiceData service in list)
                {
                    if ((int)service.Get(ServiceDataTag.CHANNEL_MAJOR) == channel.Major && (int)service.Get(ServiceDataTag.CHANNEL_MINOR) == channel.Minor)
                    {
                        serviceId = (ulong)service.Get(ServiceDataTag.SERVICE_ID);
                        return true;
                    }
                }
                return false;
            }
        }

        private sealed class TVPlusAPI : ITVPlus
        {
            public bool GetFreesiaVersion(ref string version)
            {
                version = DeviceStore.GetString("tvplus/freesia_version");
                return version != "";
            }

            public bool SetDeepLink(string deepLink)
            {
                Log.Write("I", "TVPLUS", "deep link " + deepLink);
                return true;
            }

            /// <summary>The TV Plus content is rating-locked when the device store says "tvplus/rating_locked=true".</summary>
            public bool CheckTVPlusRatingLock() => DeviceStore.GetBool("tvplus/rating_locked");
        }
    }
}
