// Stand-in for the hybrid broadcast service finder: the service id of a live channel.
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public interface IServiceFinder
    {
        bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId);
    }
}
