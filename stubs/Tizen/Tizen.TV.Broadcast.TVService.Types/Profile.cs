// Stand-in for the TV service's profiles (which screen or tuner a control works on).
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Profile
    {
        LiveTV,
    }
}
