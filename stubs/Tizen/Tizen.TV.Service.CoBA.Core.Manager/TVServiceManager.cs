// Stand-in for the CoBA core's TV service manager: the current TV mode comes from the TV service stand-in;
// the mode that holds a source's channels is the device store's "tvservice/tvmode/<TVSourceType>" ("antenna,service" numbers).
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class TVServiceManager
    {
        public void InitializeServiceListCache()
        {
        }

        public bool GetCurrentTvMode(out TvMode tvMode)
        {
            tvMode = new TvMode();
            using (var navigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
            {
                return navigation.GetTvMode(tvMode) == 0;
            }
        }

        public bool GetTvModeForSourceChange(TVSourceType sourceType, out TvMode tvMode)
        {
            tvMode = null;
            string[] parts = DeviceStore.GetString("tvservice/tvmode/" + sourceType).Split(',');
            if (parts.Length != 2 || !int.TryParse(parts[0], out int antenna) || !int.TryParse(parts[1], out int service)) return false;
            tvMode = new TvMode((Tizen.TV.Broadcast.Hybridcast.Types.AntennaMode)antenna, (Tizen.TV.Broadcast.Hybridcast.Types.ServiceMode)service);
            return true;
        }
    }
}
