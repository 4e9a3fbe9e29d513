// Stand-in for the TV service's signal, source-state and picture enums.
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum SignalType
    {
        CurrentSourceType,
        CurrentSourceState,
        VideoResolution,
        ChannelChanged,
        InternalError,
    }

    public enum SourceState
    {
        Initializing,
        Playing,
        NoSignal,
        InStandby,
        GuideMatrix,
        NO_SIGNAL = NoSignal,
    }

    public enum Resolution
    {
        HD480P,
        RESOLUTION_1080P,
        AudioChannel,
        OTHER,
    }

    public enum AVStatus
    {
        BLANK,
        SCRAMBLED,
    }
}
