// Stand-in for the TV service's types: profiles, sources, service data tags and search criteria.
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Profile
    {
        TV = 0,
        HYBRIDCAST,
        Host,
        HYBRID,
        LiveTV,
        Consumer,
        Live,
    }

    /// <summary>The TV's antenna and service modes.</summary>
    public class TvMode
    {
        public Tizen.TV.Broadcast.Hybridcast.Types.AntennaMode antennaMode;
        public Tizen.TV.Broadcast.Hybridcast.Types.ServiceMode serviceMode;
    }

    public enum Source
    {
        Error = -1,
        TUNER = 0,
        TV = TUNER,
        AV1,
        COMP1,
        HDMI1,
        HDMI2,
        HDMI3,
        HDMI4,
        USB,
        SCREEN_MIRRORING,
        Tuner = TUNER,
        Tv = TUNER,
        Disable = Error,
        NONE = Error,
        NoConnection = Error,
        Undefined = Error,
        TVUndefined = Error,
        SOURCE_MAX,
    }

    public enum ServiceDataTag
    {
        CHANNEL_MAJOR,
        CHANNEL_MINOR,
        SERVICE_ID,
        SERVICE_NAME,
        CHANNEL_TYPE,
        PROGRAM_SOURCE_ID,
    }

    public enum ServiceDataTagValue
    {
        CHANNEL_TYPE_TV = 0,
        CHANNEL_TYPE_TV_HYBRIDCAST,
    }

    public enum SearchFilter
    {
        CHANNEL_TYPE,
    }

    public enum NavigationMode
    {
        ALL,
    }

    public enum NavigationSortMode
    {
        ORDER_BY_NUMBER,
    }
}
