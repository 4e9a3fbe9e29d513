// Stand-in for the SAF network utility plug-in: CheckNetworkAsync tells its callback, on the main loop,
// {"result": 0} while the network is connected ("network/default_gateway" not set false), else
// {"result": 1}; ConnectWifi asks the network settings app to open its Wi-Fi page (null: done).
using System;
using System.Text.Json.Nodes;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.SAFNetworkUtilPlugin
{
    public class NetworkUtilPlugin : UtilityPlugIn
    {
        public const string SettingsApp = "org.tizen.NetworkSetting-Tizen";

        private static bool Connected => !DeviceStore.Contains("network/default_gateway") || DeviceStore.GetBool("network/default_gateway");

        public void CheckNetworkAsync(Action<JsonObject, object> callback, object userData)
        {
            var answer = new JsonObject { ["result"] = Connected ? 0 : 1 };
            Log.Info("SAFNETWORK", "network check: " + answer.ToJsonString());
            MainLoop.Post(() => callback?.Invoke(answer, userData));
        }

        public object ConnectWifi()
        {
            var request = new AppControl { ApplicationId = SettingsApp };
            request.ExtraData.Add("page", "wifi");
            AppControl.SendLaunchRequest(request);
            return null;
        }
    }
}
