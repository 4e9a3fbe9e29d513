// Stand-in for the hybrid broadcast API factory: the TV Plus version comes from the device store ("tvplus/freesia_version").
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static class HybridcastAPIFactory
    {
        private class TVPlusAPI : ITVPlus
        {
            public bool GetFreesiaVersion(ref string version)
            {
                version = Tizen.DeviceStore.GetString("tvplus/freesia_version");
                return version != "";
            }
        }

        public static ITVPlus GetTVPlusAPI() => new TVPlusAPI();
    }
}
