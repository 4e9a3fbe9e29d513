// Stand-in for the CoBA service library's messages to the home service: what is focused and the events sent;
// messages to other apps are written to standard error.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public class IPCManager
    {
        /// <summary>The one manager, the same that Singleton gives.</summary>
        public static IPCManager GetInstance() => Singleton<IPCManager>.GetInstance();

        public int LastFocusedLayerIndex { get; private set; } = -1;
        public int LastFocusedItemIndex { get; private set; } = -1;

        private string proxyAppId;

        /// <summary>Connects to the app's view DB process: the app is kept.</summary>
        public void ProxyInit(string appId) => proxyAppId = appId;

        /// <summary>The view DB of the connected app: its shared/trusted/sqlite.db, or null.</summary>
        public string DBPath() => proxyAppId == null ? null : "/home/owner/apps_rw/" + proxyAppId + "/shared/trusted/sqlite.db";

        public void FocusedLayerIndex(int layerIndex) => LastFocusedLayerIndex = layerIndex;

        public void FocusedItemIndex(int itemIndex) => LastFocusedItemIndex = itemIndex;

        public void SendCommonEvent(Dictionary<string, string> data, string appId)
        {
            var pairs = new List<string>();
            if (data != null)
            {
                foreach (var pair in data) pairs.Add(pair.Key + "=" + pair.Value);
            }
            Console.Error.WriteLine($"IPC common event to {appId}: {string.Join(", ", pairs)}");
        }
    }
}
