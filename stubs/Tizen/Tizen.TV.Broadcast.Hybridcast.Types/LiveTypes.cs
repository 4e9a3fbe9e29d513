// Stand-in for the hybrid broadcast live API's types.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity
    {
        WATCH,
        RECORD,
        LiveContentActivityHybridTv,
        None,
        Primary,
        Secondary,
        HBBTV,
        CONTENT_ACTIVITY_0 = Primary,
        CONTENT_ACTIVITY_1 = Secondary,
    }

    public enum Source
    {
        NoSource = -1,
        Antenna = 0,
        DTV = Antenna,
        Av1, Av2, Av3,
        Comp1, Comp2, Comp3,
        Component1 = Comp1, Component2 = Comp2,
        Hdmi1, Hdmi2, Hdmi3, Hdmi4, Hdmi5, Hdmi6, Hdmi7, Hdmi8,
        HDMI1 = Hdmi1, HDMI2 = Hdmi2, HDMI3 = Hdmi3, HDMI4 = Hdmi4,
        HDMI5 = Hdmi5, HDMI6 = Hdmi6, HDMI7 = Hdmi7, HDMI8 = Hdmi8,
        DVI, DVI2,
        End,
    }

    public enum AntennaMode
    {
        NoConnection = -1,
        Disabled = NoConnection,
        Air = 0,
        Cable,
        Satellite,
        DvbtCable,
        None = NoConnection,
        Undefined = NoConnection,
    }

    public enum ServiceMode
    {
        NoSvc = -1,
        Atv = 0,
        Dtv,
        None = NoSvc,
        Undefined = NoSvc,
    }

    public enum MBRActivityID
    {
        Undefined = -1,
        WATCHTV = 0,
        TWON,
        STB1,
        STB2,
    }

    /// <summary>The provider set-up stored for a live activity: kept as set.</summary>
    public class LiveMSOConfigAttribute
    {
        public string Headend { get; set; } = "";
        public string ZipCode { get; set; } = "";
        public Source SourceType { get; set; } = Source.NoSource;
        public AntennaMode AntennaMode { get; set; } = AntennaMode.NoConnection;
        public ServiceMode ServiceMode { get; set; } = ServiceMode.NoSvc;
        public string DeviceType { get; set; } = "";
        public string AdditionalInfoWithJsonFormat { get; set; } = "";
    }

    public class LiveProgramAttribute
    {
        public string ProgramId { get; set; } = "";
    }

    public class LiveChannelAttribute
    {
        public string ChannelNumber { get; set; }
        public string ChannelName { get; set; }
        public int Major { get; set; } = -1;
        public int Minor { get; set; } = -1;
    }
}
