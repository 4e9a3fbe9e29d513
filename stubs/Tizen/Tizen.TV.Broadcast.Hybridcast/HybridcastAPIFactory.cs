// Stand-in for the hybrid broadcast API factory: its live API knows no set-top box channels or
// programmes here.
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static class HybridcastAPIFactory
    {
        public static ILive GetLiveAPI() => new LiveAPI();

        private sealed class LiveAPI : ILive
        {
            public bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceId, ulong time, out LiveProgramAttribute program)
            {
                program = new LiveProgramAttribute();
                return false;
            }

            public bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                channels = new List<LiveChannelAttribute>();
                return false;
            }
        }
    }
}
