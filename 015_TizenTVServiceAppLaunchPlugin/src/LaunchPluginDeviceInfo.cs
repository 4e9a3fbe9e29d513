using Tizen.TV.System;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Device facts the plug-in checks.
    /// </summary>
    class LaunchPluginDeviceInfo
    {
        public static LaunchPluginDeviceInfo Instance { get; } = new LaunchPluginDeviceInfo();

        /// <summary>"1" where the country's update notification is on.</summary>
        public string IsUpdateNotification => Vconf.GetString("db/apps/update_notification");
    }
}
