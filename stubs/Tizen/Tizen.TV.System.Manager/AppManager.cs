// Stand-in for the app manager's debug information: the server type from the device store ("appmanager/server_type").
using System;

namespace Tizen.TV.System.Manager
{
    public class AppManager
    {
        public class DebugInfo
        {
            public string ServerType { get; set; }
        }

        public DebugInfo GetDebugInfo()
        {
            return new DebugInfo { ServerType = Tizen.DeviceStore.GetString("appmanager/server_type") };
        }
    }
}
