// Stand-in for the hybrid broadcast live API (a set-top box's channels and programmes).
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public interface ILive
    {
        bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceId, ulong time, out LiveProgramAttribute program);
        bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool SetRemoteContentConfigByActivityID(LiveContentActivity activity, LiveMSOConfigAttribute config);
        bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config);
        bool GetRemoteContentEnv(ref string country, ref string language);
        bool SetRemoteContentEnv(string country, string language);
        bool DeleteActivityID(MBRActivityID activityId);
        bool AllocateActivityIDBySourceID(Source source, ref MBRActivityID activityId);
        bool GetActivityIDBySourceID(Source source, ref MBRActivityID activityId);
        bool AppendSourceIDIntoActivityID(ref MBRActivityID activityId, ref Source source);
    }
}
