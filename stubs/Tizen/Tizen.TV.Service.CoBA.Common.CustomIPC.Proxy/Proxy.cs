// Stand-in for the CoBA custom IPC's proxy to another app's port: the other app is not this program, so each
// request is written to standard error and no connection is made.
using System;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    public class Proxy : IDisposable
    {
        private readonly string appId;
        private readonly string port;

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler Rejected;

        public Proxy(string appId, string port)
        {
            this.appId = appId;
            this.port = port;
        }

        public void Connect()
        {
            Console.Error.WriteLine("IPC connect: " + appId + " port=" + port);
        }

        public void SendAsync(string function, Bundle bundle)
        {
            Console.Error.WriteLine("IPC send: " + appId + " port=" + port + " function=" + function + " " + bundle);
        }

        /// <summary>Nothing answers here: the reply is null.</summary>
        public Bundle SendSync(string function, Bundle bundle)
        {
            Console.Error.WriteLine("IPC send: " + appId + " port=" + port + " function=" + function + " " + bundle);
            return null;
        }

        public void Dispose()
        {
        }
    }
}
