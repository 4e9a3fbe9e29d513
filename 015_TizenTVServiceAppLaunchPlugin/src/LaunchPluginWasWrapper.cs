/*
 * Sends a single launch request to a fixed app, with the extras action=unlock and the given appId.
 * Nothing reads a reply, so the caller does not learn whether the unlock happened.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Asks the app service to unlock an app after the right PIN.
    /// </summary>
    class LaunchPluginWasWrapper
    {
        public static LaunchPluginWasWrapper Instance { get; } = new LaunchPluginWasWrapper();

        public void UnlockApp(string appId)
        {
            // String concatenation logs a null appId as an empty value.
            LaunchPluginLogger.Log("appId = " + appId);
            AppControl request = new AppControl();
            request.ApplicationId = "com.quavilor.tv.was";
            request.Operation = AppControlOperations.Default;
            request.ExtraData.Add("action", "unlock");
            request.ExtraData.Add("appId", appId);
            AppControl.SendLaunchRequest(request);
        }
    }
}
