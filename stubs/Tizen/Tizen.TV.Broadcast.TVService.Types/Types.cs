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
        Main = TV,
        One = TV,
    }

    /// <summary>The TV's antenna and service modes.</summary>
    public class TvMode
    {
        public Tizen.TV.Broadcast.Hybridcast.Types.AntennaMode antennaMode;
        public Tizen.TV.Broadcast.Hybridcast.Types.ServiceMode serviceMode;

        public TvMode()
        {
        }

        public TvMode(Tizen.TV.Broadcast.Hybridcast.Types.AntennaMode antennaMode, Tizen.TV.Broadcast.Hybridcast.Types.ServiceMode serviceMode)
        {
            this.antennaMode = antennaMode;
            this.serviceMode = serviceMode;
        }

        /// <summary>Two modes are the same when both their antenna and service modes are.</summary>
        public static bool operator ==(TvMode a, TvMode b) => ReferenceEquals(a, b) || (a is not null && b is not null && a.antennaMode == b.antennaMode && a.serviceMode == b.serviceMode);

        public static bool operator !=(TvMode a, TvMode b) => !(a == b);

        public override bool Equals(object obj) => obj is TvMode other && this == other;

        public override int GetHashCode() => ((int)antennaMode * 31) + (int)serviceMode;
    }

    /// <summary>The kinds of source whose channels a TV mode holds.</summary>
    public enum TVSourceType
    {
        TV,
        TVPlusReal,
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
        SERVICE_DATA_TAG_ATSC3_0,
        SERVICE_DATA_TAG_ANTENNA_SZCZ,
        SERVICE_DATA_TAG_LOCKED,
        SERVICE_DATA_TAG_IS_LOCKED_CH = SERVICE_DATA_TAG_LOCKED,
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
