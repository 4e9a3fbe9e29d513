using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Opens an installed app through the app launch plug-in, with the content to show when one is given.
    /// </summary>
    public static class LaunchWrapper
    {
        public static void Init()
        {
            AppsLogger.Log("");
        }

        public static void LaunchApp(string appId, string contentId = "", string param = "")
        {
            AppsLogger.Log("appId = " + appId + ", contentId = " + contentId);
            var launchParam = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(contentId))
            {
                launchParam["PAYLOAD"] = contentId;
            }
            if (!string.IsNullOrEmpty(param))
            {
                launchParam["param"] = param;
            }
            launchParam["CallerId"] = "com.quavilor.tv.store";
            launchParam["__K_EX_ENABLE_HOME_RETURN"] = "true";
            AppLaunchPluginWrapper.Instance.LaunchApp(appId, launchParam);
        }
    }

    /// <summary>
    /// Sends a launch request to another app, with its extra data.
    /// </summary>
    public static class AppLauncher
    {
        /// <param name="returnToStore">whether the launched app comes back to the store when it closes</param>
        public static void LaunchApp(string appId, Dictionary<string, string> extraData, bool returnToStore)
        {
            var request = new AppControl
            {
                ApplicationId = appId,
                Operation = AppControlOperations.Default,
            };
            request.ExtraData.Add("CallerId", "com.quavilor.tv.store");
            if (returnToStore)
            {
                request.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");
            }
            if (extraData != null)
            {
                foreach (var pair in extraData)
                {
                    request.ExtraData.Add(pair.Key, pair.Value);
                }
            }
            AppControl.SendLaunchRequest(request);
        }
    }
}
