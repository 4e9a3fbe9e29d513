/*
 * Wraps a native session message handle. The public constructor copies a byte payload into a newly
 * created native message, the two write-only properties push a message type and a traffic type
 * onto that handle, and Dispose or the finalizer destroys it once. Other code in the assembly
 * reaches the handle through GetHandle or the internal field.
 */
using System;

namespace Quavilor.Tizen.Mcf
{
    public class SessionMessage : IDisposable
    {
        // Members
        internal IntPtr _handle = IntPtr.Zero;
        private bool _disposed = false;

        public SessionMessage(byte[] message)
        {
            McfParam.CheckParameter(message);
            // The length comes from the array itself, so the whole payload is passed, and the
            // native create is attempted only after the argument has gone through CheckParameter.
            int ret = Interop.Mcf.SessionMessage.Create(message, message.Length, out _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.SessionMessage.Create. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        // private constructor for method use
        private SessionMessage(IntPtr handle)
        {
            _handle = handle;
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }
        public MessageType MessageType
        {
            set
            {
                int ret = Interop.Mcf.SessionMessage.SetType(_handle, (int)value);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionMessage.SetType. ret[" + ret + "]");
                    // Whatever code the native setter returned, the exception raised is built from
                    // InvalidParameter; the actual return code appears only in the log line above.
                    throw McfError.GetException((int)McfErrorCode.InvalidParameter);
                }
            }
        }
        public TrafficType TrafficType
        {
            set
            {
                int ret = Interop.Mcf.SessionMessage.SetTrafficType(_handle, (int)value);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionMessage.SetTrafficType. ret[" + ret + "]");
                    throw McfError.GetException((int)McfErrorCode.InvalidParameter);
                }
            }
        }

        ~SessionMessage()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag does not change the work, so Dispose and the finalizer both destroy
        /// the native handle, and _disposed makes any later call return at once. A failed Destroy
        /// is only logged, so neither path throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == true)
            {
                return;
            }
            if (_handle != IntPtr.Zero)
            {
                int ret = Interop.Mcf.SessionMessage.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionMessage.Destroy. ret[" + ret + "]");
                }
                _handle = IntPtr.Zero;
            }
            _disposed = true;
        }
    }
}
