// Stand-in for the TV service's input sources (13 to 16 are HDMI 1 to 4).
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Source
    {
        TV = 0,
        AV1 = 1,
        COMP1 = 7,
        HDMI1 = 13,
        HDMI2 = 14,
        HDMI3 = 15,
        HDMI4 = 16,
    }
}
