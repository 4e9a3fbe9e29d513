// Stand-in for the CoBA core's TV key (remote shortcut) manager: options set are kept; a key's
// profile is the device store's "tvkey/<uuid>/launcher_position" (no profile when unset).
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class TVKeyManager
    {
        public class TVKeyProfileInfo
        {
            public int launcherPosition;
        }

        private readonly Dictionary<string, string> options = new Dictionary<string, string>();

        public void SetTVKeyOption(string key, string value)
        {
            lock (options) { options[key] = value; }
        }

        public bool GetTVKeyProfileData(string uuid, out TVKeyProfileInfo info)
        {
            string key = "tvkey/" + uuid + "/launcher_position";
            info = DeviceStore.Contains(key) ? new TVKeyProfileInfo { launcherPosition = DeviceStore.GetInt(key) } : null;
            return info != null;
        }
    }
}
