using Tizen.TV.System;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Reads device keys; a read that fails gives the empty string.
    /// </summary>
    static class VconfWrapper
    {
        public static string GetString(string key, bool log = false)
        {
            string value = "";
            if (Vconf.GetString(key, out value) != 0)
            {
                value = "";
            }
            if (log)
            {
                LaunchPluginLogger.Log(key + " = " + value);
            }
            return value ?? "";
        }
    }
}
