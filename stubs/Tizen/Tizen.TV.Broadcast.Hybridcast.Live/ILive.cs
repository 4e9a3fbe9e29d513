// Stand-in for the hybrid broadcast live channel lists.
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public interface ILive
    {
        bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
    }
}
