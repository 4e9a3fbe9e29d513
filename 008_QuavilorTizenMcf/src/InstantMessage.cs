using System;


namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    ///  Defines the InstantMessage class for MCF(Multi-Connectivity Framework).
    /// </summary>
    ///<see href="https://docs.tizen.org/application/native/guides/connectivity/mcf#2.5_Instant_Message_Transmission">Instant-Message-Transmission</see>
    ///<remarks>This class supports IDisposable interface.  So Usage of using statement can help to resource releasing.</remarks>
    public class InstantMessage : IDisposable
    {
        private bool _disposed = false;
        /// <summary>
        /// Internal so that other classes in this assembly can read the native message handle.
        /// </summary>
        internal IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Constructor of InstantMessage
        /// </summary>
        /// <param name="address">The address of InstantMessage for sending</param>
        /// <param name="message">The message of InstantMessage for sending</param>
        /// <remarks>
        /// This API is internal API that user doesn't need to use this API. Just use SendInstantMessage of Endpoint.
        /// </remarks>
        public InstantMessage(string address, byte[] message)
        {
            // Address and message must both be non-empty; otherwise ArgumentException is raised
            // before any native call.
            McfParam.CheckParameter(address);
            McfParam.CheckParameter(message);

            // The length passed to native always equals the array length.
            int ret = Interop.Mcf.InstantMessage.Create(address, message, message.Length, out _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.InstantMessage.Create. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Constructor of InstantMessage
        /// </summary>
        /// <param name="handle">The handle of instant message received from MCF native</param>
        /// <remarks>
        /// This is internal constructor that user don't need to create instant message instance internally
        /// </remarks>
        private InstantMessage(IntPtr handle)
        {
            // Takes ownership of a native handle, which Dispose destroys.
            _handle = handle;
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }

        /// <summary>
        /// Destructor of InstantMessage
        /// </summary>
        ~InstantMessage()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the InstantMessage
        /// </summary>
        /// <remarks>
        /// You should call this method explicitly or surround InstantMessage in using statement.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the InstantMessage
        /// </summary>
        /// <param name="disposing">
        /// true means explicit disposing which can clean up managed objects.
        /// false means disposing by GC.  So managed object should not be touched on that case.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Idempotent guard for the explicit and finalizer paths.
            if (_disposed)
            {
                return;
            }

            // A failed Destroy is only logged, and the handle is cleared regardless.
            if (_handle != IntPtr.Zero)
            {
                int ret = Interop.Mcf.InstantMessage.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.InstantMessage.Destroy. ret[" + ret + "]");
                }

                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }
    }
}
