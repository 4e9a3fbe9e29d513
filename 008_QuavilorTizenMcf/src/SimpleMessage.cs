/*
 * Wraps a native message built from an address string and a byte payload. The constructor creates
 * it, other assembly code reaches it through GetHandle or the internal field, and Dispose or the
 * finalizer destroys it once.
 */
using System;

namespace Quavilor.Tizen.Mcf
{
    public class SimpleMessage : IDisposable
    {
        private const int _addressLen = 17;
        // Members
        private bool _disposed = false;
        internal IntPtr _handle = IntPtr.Zero;

        public SimpleMessage(string address, byte[] message)
        {
            McfParam.CheckParameter(address);
            McfParam.CheckParameter(message);
            // Both arguments go through CheckParameter before the native call, and the full array
            // length is sent with the payload.
            int ret = Interop.Mcf.SimpleMessage.Create(address, message, message.Length, out _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.SimpleMessage.Create. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        // private constructor for method use
        private SimpleMessage(IntPtr handle)
        {
            _handle = handle;
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }

        ~SimpleMessage()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A repeated call returns at once. A failed Destroy is logged, and the handle is zeroed
        /// either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == true)
            {
                return;
            }
            if (_handle != IntPtr.Zero)
            {
                int ret = Interop.Mcf.SimpleMessage.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SimpleMessage.Destroy. ret[" + ret + "]");
                }
                _handle = IntPtr.Zero;
            }
            _disposed = true;
        }
    }
}
