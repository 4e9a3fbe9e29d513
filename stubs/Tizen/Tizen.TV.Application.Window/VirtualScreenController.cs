// Stand-in for the TV window system's virtual-screen controller: virtual screens and process ids are
// logged; selecting the app behind a virtual screen is a launch request written to standard error.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Application.Window
{
    public class VirtualScreenController : IDisposable
    {
        private string appId;
        private Dictionary<string, string> launchParams;

        public static int GetAppPid(string appId) => DeviceStore.GetInt("app/" + appId + "/pid");

        public static void VirtualScreenAssignPID(int pid, int virtualScreenId)
        {
            Log.Write("I", "VIRTUALSCREEN", "assign pid=" + pid + " screen=" + virtualScreenId);
        }

        public static void VirtualScreenReleasePID(int pid, int virtualScreenId)
        {
            Log.Write("I", "VIRTUALSCREEN", "release pid=" + pid + " screen=" + virtualScreenId);
        }

        public void InitInstantOn()
        {
        }

        public bool IsLockState(bool isLocked) => isLocked;

        public void SetAppData(string id, string bpId, string appId, bool isLocked, Dictionary<string, string> launchParams)
        {
            this.appId = appId;
            this.launchParams = launchParams;
        }

        public void OnSelected()
        {
            if (string.IsNullOrEmpty(appId))
            {
                return;
            }
            var request = new AppControl { ApplicationId = appId };
            if (launchParams != null)
            {
                foreach (var pair in launchParams)
                {
                    request.ExtraData.Add(pair.Key, pair.Value);
                }
            }
            AppControl.SendLaunchRequest(request);
        }

        public void Dispose()
        {
        }
    }

    public class Wind
    {
        public bool Shown { get; private set; }

        public void ShowWind() => Shown = true;

        public void HideWind() => Shown = false;
    }

    public static class WindManager
    {
        private static readonly Wind wind = new Wind();

        public static Wind GetWind() => wind;
    }
}
