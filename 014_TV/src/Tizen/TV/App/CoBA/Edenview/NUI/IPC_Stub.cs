using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's end of the DB processes' IPC (port "DGP_STUB"): a call received is passed to
    /// every registered receiver.
    /// </summary>
    public class IPC_Stub
    {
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
