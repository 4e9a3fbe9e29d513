// Stand-in for the TV's resource manager (multi-view zones), over the stand-in host's DeviceStore:
// "rsc/audio_focus" is the focused zone, "rsc/zone/<id>/appid" the app in a zone (zones 0-3).
using System.Collections.Generic;

namespace Tizen.TV.System.RscManCenter
{
    public class RscZone
    {
        private readonly int id;

        internal RscZone(int id)
        {
            this.id = id;
        }

        public int GetZoneId() => id;

        public string GetAppId() => DeviceStore.GetString("rsc/zone/" + id + "/appid");
    }

    public static class RscCenter
    {
        public static int GetAudioFocus(out int zoneId)
        {
            zoneId = DeviceStore.GetInt("rsc/audio_focus");
            return 0;
        }

        public static List<RscZone> GetZoneList()
        {
            var zones = new List<RscZone>();
            for (int id = 0; id < 4; id++)
            {
                if (DeviceStore.Contains("rsc/zone/" + id + "/appid")) zones.Add(new RscZone(id));
            }
            return zones;
        }
    }
}
