// Stand-in for the CoBA core's TV mode cache: the TV service's current antenna and service modes.
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class TvModeCache
    {
        public bool GetTvMode(out TvMode tvMode) => Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out tvMode);
    }
}
