// Stand-in for the CoBA core's IPC service base: named functions that a connected sender calls.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common.CustomIPC;

namespace Tizen.TV.Service.CoBA.Core
{
    public abstract class ServiceBase : IDisposable
    {
        protected Dictionary<string, Func<Bundle, Bundle>> functionList = new Dictionary<string, Func<Bundle, Bundle>>();

        /// <summary>The app id of the sender of the call being handled.</summary>
        public string Sender { get; set; }

        public virtual void OnConnected() { }
        public virtual void OnTerminate() { }
        public virtual void RegisterListener(IPCListener listener) { }
        public virtual void UnregisterListener(IPCListener listener) { }
        protected abstract void RegisterFunction();

        /// <summary>Calls the function registered under the name; null when there is none.</summary>
        public Bundle Invoke(string function, Bundle bundle)
        {
            return functionList.TryGetValue(function, out var run) ? run(bundle) : null;
        }

        public void Dispose() { }
    }
}
