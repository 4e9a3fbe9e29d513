/*
 * Supplies the fallback hint entries for the quick settings and connected-device items, and
 * launches the app that matches a selected hint. The constructor fills a list of string resource
 * IDs for each item, adding the remote control guide ID only when remote guide support is on;
 * callers read the map through GetDefaultSIDMap. Execute turns the displayed hint text back into
 * an app ID through GetAppId and launches only when a match is found. The e-manual app ID is read
 * from system configuration on each lookup and falls back to a fixed default.
 */
using System.Collections.Generic;
using QuickLaunch.Action.AppLaunch;
using QuickLaunch.Apps.Model;
using QuickLaunch.Config;
using QuickLaunch.TextResource;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace QuickLaunch.Data.AIHint
{
    internal class AIHintDefault : Singleton<AIHintDefault>
    {
        /// <summary>
        /// Both keys are created up front with empty lists so the constructor can index them
        /// directly without a missing-key exception.
        /// </summary>
        private Dictionary<AppsItemName, List<string>> defaultSIDMap = new Dictionary<AppsItemName, List<string>>()
        {
            { AppsItemName.QuickSettings, new List<string>() },
            { AppsItemName.ConnectedDevice, new List<string>() }
        };

        //AppId
        private const string ConnectionGuideAppId = @"org.tizen.connection-guide-app";
        private const string RemoteControlGuideAppId = @"com.quavilor.tv.remoteguide";
        private readonly string FMS_EMANUAL_APP_ID = "com.quavilor/featureconf/emanual.app_id";

        public AIHintDefault()
        {
            // Order matters here: with support on, QuickSettings holds [remote guide, user guide];
            // without it, just [user guide].
            if (SupportConfig.IsRemoteGuideSupport)
            {
                defaultSIDMap[AppsItemName.QuickSettings].Add("COM_SID_REMOTE_CONTROL_GUIDE_KR_GUIDE");
            }
            defaultSIDMap[AppsItemName.QuickSettings].Add("COM_SID_SETTINGS_CDAUG_USER_GUIDE");
            defaultSIDMap[AppsItemName.ConnectedDevice].Add("COM_CONNECTION_GUIDE");
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so any change a caller makes to it or
        /// its lists shows up here.
        /// </summary>
        public Dictionary<AppsItemName, List<string>> GetDefaultSIDMap()
        {
            return defaultSIDMap;
        }

        // org.tizen.connection-guide-app
        // 20202100001 for emanual app id
        public void Execute(string data)
        {
            Log.E($"Execute Default Item : {data}");

            // Text that matches no hint yields an empty string, and the launch is then skipped.
            string appId = GetAppId(data);
            if (!string.IsNullOrEmpty(appId))
            {
                AppLauncher.Launch(appId, true, false, false, null);
            }
        }

        public string GetAppId(string text)
        {
            // Exact, case-sensitive equality against the current localized resource text, so the
            // caller must pass the resolved text, not the SID key.
            if (text == TextResource.TextResource.Resources.COM_CONNECTION_GUIDE)
            {
                return ConnectionGuideAppId;
            }
            else if (text == TextResource.TextResource.Resources.COM_SID_REMOTE_CONTROL_GUIDE_KR_GUIDE)
            {
                return RemoteControlGuideAppId;
            }
            else if (text == TextResource.TextResource.Resources.COM_SID_SETTINGS_CDAUG_USER_GUIDE)
            {
                return GetEmanualAppId();
            }
            else
            {
                return string.Empty;
            }
        }

        private string GetEmanualAppId()
        {
            string DEFAULT_EMANUAL_APP_ID = "20202100001";
            try
            {
                // Looked up on every call, with no caching.
                string appId = system_info.GetCustomString(FMS_EMANUAL_APP_ID);
                // A null or empty configuration value falls back to the default ID.
                if (string.IsNullOrEmpty(appId))
                {
                    Log.E($"emanual app id is not defined in {FMS_EMANUAL_APP_ID}");
                    return DEFAULT_EMANUAL_APP_ID;
                }
                Log.E($"emanual is {appId}");
                return appId;
            }
            catch (global::System.Exception e)
            {
                // A failed configuration lookup is logged and also falls back to the default, so
                // the exception does not reach Execute.
                Log.E($"Fail to get {FMS_EMANUAL_APP_ID}. error {e.Message}");
                return DEFAULT_EMANUAL_APP_ID;
            }
        }
    }

}
