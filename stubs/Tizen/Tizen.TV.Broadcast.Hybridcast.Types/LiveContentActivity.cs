// Stand-in for the hybrid broadcast live content activities.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity
    {
        LiveContentActivityHybridTv,
    }
}
