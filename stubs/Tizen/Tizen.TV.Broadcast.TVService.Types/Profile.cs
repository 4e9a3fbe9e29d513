// Stand-in for the TV service's profiles (which tuner path a control works on).
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Profile
    {
        MAIN,
        SUB,
        HYBRID,
    }
}
