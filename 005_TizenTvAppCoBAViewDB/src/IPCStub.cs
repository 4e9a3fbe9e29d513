/*
 * Keeps one static Stub that listens on port "DGB_STUB" and serves calls with IPCService.
 * Initialize creates the stub on first use, starts listening and reports whether it is listening.
 * The finalizer disposes the stub.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class IPCStub : Singleton<IPCStub>
    {
        string port = "DGB_STUB";
        internal static Stub stub;

        public bool Initialize()
        {
            // A stub that is already listening is reused, so repeated calls skip Listen.
            if (stub != null && stub.IsListening())
            {
                return true;
            }

            FSLogger.DebugC("");

            try
            {
                if (stub == null)
                {
                    stub = new Stub(port);
                }

                stub.Listen(typeof(IPCService));
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s", e.Message);
            }

            // After an exception this still returns false unless the stub is listening.
            return stub != null && stub.IsListening();
        }
        ~IPCStub()
        {
            stub?.Dispose();
            stub = null;
        }
    }
}
