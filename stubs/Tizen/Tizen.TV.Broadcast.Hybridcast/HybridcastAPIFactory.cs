// Stand-in for the hybrid broadcast API factory: the TV Plus version comes from the device store ("tvplus/freesia_version").
// The live channels are the TV service's scanned channels ("tvservice/services"); the featured ones
// are those whose number is listed in "hybridcast/featured" ("major-minor" entries separated by ';').
// A TV Plus deep link is written to standard error.
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static class HybridcastAPIFactory
    {
        private class TVPlusAPI : ITVPlus
        {
            public bool GetFreesiaVersion(ref string version)
            {
                version = Tizen.DeviceStore.GetString("tvplus/freesia_version");
                return version != "";
            }

            public bool SetDeepLink(string deepLink)
            {
                Log.Write("I", "TVPLUS", "deep link " + deepLink);
                return true;
            }
        }

        private class LiveAPI : ILive, IServiceFinder
        {
            private static List<ServiceInfo> Services()
            {
                TVServiceAPI.Instance().CreateServiceList(Profile.HYBRID, 0).GetServiceList(out List<ServiceInfo> services);
                return services;
            }

            public bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                var featured = new List<string>(Tizen.DeviceStore.GetString("hybridcast/featured").Split(';'));
                channels = new List<LiveChannelAttribute>();
                foreach (var service in Services())
                {
                    if (featured.Contains(service.Major + "-" + service.Minor)) channels.Add(new LiveChannelAttribute { Major = service.Major, Minor = service.Minor });
                }
                return true;
            }

            public bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                channels = new List<LiveChannelAttribute>();
                foreach (var service in Services())
                {
                    channels.Add(new LiveChannelAttribute { Major = service.Major, Minor = service.Minor });
                }
                return true;
            }

            public bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId)
            {
                serviceId = 0;
                foreach (var service in Services())
                {
                    if (service.Major == channel.Major && service.Minor == channel.Minor)
                    {
                        serviceId = service.ServiceId;
                        return true;
                    }
                }
                return false;
            }
        }

        public static ITVPlus GetTVPlusAPI() => new TVPlusAPI();

        public static ILive GetLiveAPI() => new LiveAPI();

        public static IServiceFinder GetServiceFinderAPI() => new LiveAPI();
    }
}
