// Stand-in for the CoBA business-plug-in interface's kind of remote that made a selection (and the kind of remote control the TV has: MBR, SBR, UPC).
namespace Tizen.TV.Service.CoBA.BPI
{
    public enum RemoteType
    {
        None,
        Remote,
        Touch,
        Voice,
        ARC,
        Normal,
        MBR,
        SBR,
        UPC,
    }
}
