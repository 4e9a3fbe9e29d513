// Stand-in for the TV service context: the remote-content configuration of the tuner, from the
// device store ("tvservice/remote_antenna_mode": 0 invalid, 1 air, 2 cable, 3 satellite).
namespace Tizen.TV
{
    public class TVServiceContext
    {
        public enum EnRemoteAntennaMode
        {
            REMOTE_INVALID,
            REMOTE_AIR,
            REMOTE_CABLE,
            REMOTE_SATELLITE,
        }

        public class RemoteContentConfig
        {
            public EnRemoteAntennaMode AntennaMode { get; set; }
        }

        public static RemoteContentConfig GetRemoteContentConfig()
        {
            return new RemoteContentConfig { AntennaMode = (EnRemoteAntennaMode)DeviceStore.GetInt("tvservice/remote_antenna_mode") };
        }
    }
}
