using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's end of the DB processes' IPC (port "DGP_STUB"): a call received is passed to
    /// every registered receiver. The stub makes one of these for each connected DB process; the
    /// home's own instance (the Singleton) holds the receivers.
    /// </summary>
    public class IPC_Stub : ServiceBase
    {
        public IPC_Stub()
        {
            RegisterFunction();
        }

        /// <summary>
        /// The calls the DB processes (005) send. IsServiceReady is answered at once with
        /// KEY_RETURN_VALUE 1 when the service manager has that command; the others go to the receivers.
        /// </summary>
        protected override void RegisterFunction()
        {
            foreach (string name in new[] { "DBChanged", "RequestLoadPage", "RequestMove", "RequestMenu", "SetFocus", "UpdateAll", "OnSelectedDone", "DBReset", "ShowMessageBox", "ShowToastPopup", "ResetAndTerminate", "Pause" })
            {
                functionList[name] = bundle =>
                {
                    Singleton<IPC_Stub>.GetInstance().Received(Sender, name, bundle);
                    return null;
                };
            }
            functionList["IsServiceReady"] = bundle =>
            {
                bundle.TryGetItem("SERVICE_COMMAND", out string command);
                var reply = new Bundle();
                reply.AddItem(CommonKey.KEY_RETURN_VALUE, ServiceManager.GetInstance().IsServiceReady(command) ? "1" : "0");
                return reply;
            };
            functionList["InvokeService"] = bundle =>
            {
                InvokeService(Sender, bundle);
                return null;
            };
        }

        /// <summary>
        /// A DB process's service command (005's InvokeService: SERVICE_COMMAND and its values): run by the handler the
        /// home's service manager has for it (a widget); each reply goes back to that process's stub (DGB_STUB) as
        /// InvokeReplyCB with the call's callbackId.
        /// </summary>
        private static void InvokeService(string process, Bundle bundle)
        {
            var values = new Dictionary<string, string>();
            foreach (string key in bundle.Keys)
            {
                bundle.TryGetItem(key, out string value);
                values[key] = value;
            }
            values.Remove("SERVICE_COMMAND", out string command);
            values.TryGetValue("callbackId", out string callbackId);
            ServiceManager.GetInstance().InvokeService(command, values, reply =>
            {
                var data = new Bundle();
                foreach (var pair in reply as IDictionary<string, string> ?? new Dictionary<string, string> { ["reply"] = reply?.ToString() })
                {
                    data.AddItem(pair.Key, pair.Value);
                }
                if (!data.Keys.Contains("callbackId") && callbackId != null)
                {
                    data.AddItem("callbackId", callbackId);
                }
                var proxy = new Proxy(process, "DGB_STUB");
                proxy.Connected += (s, e) =>
                {
                    proxy.SendAsync("InvokeReplyCB", data);
                    proxy.Dispose();
                };
                proxy.Connect();
            });
        }

        private Stub stub = null;
        private readonly List<IReceived> listeners = new List<IReceived>();

        public void Initialize()
        {
            if (stub == null)
            {
                stub = new Stub("DGP_STUB");
                stub.Listen(typeof(IPC_Stub));
            }
        }

        public void RegisterListener(IReceived listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void UnregisterListener(IReceived listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        public void Received(string process, string funcName, Bundle data)
        {
            FSLogger.InfoC($"{process}: {funcName}");
            List<IReceived> targets;
            lock (listeners)
            {
                targets = new List<IReceived>(listeners);
            }
            foreach (var listener in targets)
            {
                listener.Received(process, funcName, data);
            }
        }
    }
}
