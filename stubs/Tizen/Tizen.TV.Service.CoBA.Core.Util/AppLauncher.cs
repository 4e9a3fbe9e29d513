// Stand-in for the CoBA core's app launcher: the launch request (app id and extra data) is written to
// standard error.
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public static class AppLauncher
    {
        public static void LaunchApp(string appId, Dictionary<string, string> payload = null, bool confirm = true)
        {
            var request = new AppControl { ApplicationId = appId, Operation = AppControlOperations.Default };
            if (payload != null)
            {
                foreach (var pair in payload) request.ExtraData.Add(pair.Key, pair.Value);
            }
            AppControl.SendLaunchRequest(request);
        }

        /// <summary>Launches an installed downloadable app, as LaunchApp does.</summary>
        public static void LaunchDownloadApps(string appId, Dictionary<string, string> payload = null) => LaunchApp(appId, payload, false);

        public static bool LaunchAppWithResult(string appId, Dictionary<string, string> payload = null, bool bConfirm = true, AppControlReplyCallback replyCallback = null)
        {
            var request = new AppControl { ApplicationId = appId, Operation = AppControlOperations.Default };
            if (payload != null)
            {
                foreach (var pair in payload) request.ExtraData.Add(pair.Key, pair.Value);
            }
            AppControl.SendLaunchRequest(request, replyCallback);
            return true;
        }
    }
}
