// Stand-in for the CoBA custom IPC's stub: listens on a port and creates the service type for each connection.
using System;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public class Stub : IDisposable
    {
        private readonly string port;
        private Type serviceType;

        public Stub(string port)
        {
            this.port = port;
        }

        public void Listen(Type serviceType)
        {
            this.serviceType = serviceType;
        }

        public bool IsListening() => serviceType != null;

        public void Dispose()
        {
            serviceType = null;
        }
    }
}
