using System;
using System.Runtime.InteropServices;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    ///  Defines the Command class for MCF(Multi-Connectivity Framework).
    /// </summary>
    ///<see href="https://docs.tizen.org/application/native/guides/connectivity/mcf">Check here for more information</see>
    ///<remarks>This class supports IDisposable interface.  So Usage of using statement can help to resource releasing.</remarks>
    public class Command : IDisposable
    {
        private bool _disposed = false;
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Builder of Command
        /// </summary>
        /// <see cref="Command.Builder"/>
        public class Builder
        {
            /// <summary>
            /// Addresses must be exactly 17 characters long. SetAddress rejects any other length,
            /// so this constant is the only length rule the builder enforces.
            /// </summary>
            const int _addressLen = 17;

            /// <summary>
            /// Sets the device address of this Command.
            /// </summary>
            /// <remarks>
            /// Address is needed to build Command.  Without setting the address, Command can't be built.
            /// </remarks>
            /// <param name="address">The device address of this command</param>
            /// <returns>Builder of Command</returns>
            /// <exception cref="ArgumentException">If address is either null or empty.</exception>
            public Builder SetAddress(string address)
            {
                // IsNullOrEmpty must come first: the OR short-circuits, so a null address never
                // reaches the Length check. Null, empty and wrong-length addresses all surface as
                // ArgumentException through InvalidParameter.
                if (string.IsNullOrEmpty(address) || address.Length != _addressLen)
                {
                    throw McfError.GetException((int)McfErrorCode.InvalidParameter);
                }

                Address = address;
                return this;
            }

            /// <summary>
            /// Sets the type of this Command.
            /// </summary>
            /// <remarks>
            /// Type is needed to build Command.  Without setting the type, Command can't be built.
            /// </remarks>
            /// <param name="type">The type of this command</param>
            /// <returns>Builder of Command</returns>
            /// <exception cref="ArgumentException">If type is invalid type <see cref="McfError"/></exception>
            /// <see cref="CommandType"/>
            public Builder SetType(CommandType type)
            {
                // Invalid is the "not set" marker that Build checks for, so callers cannot set it
                // explicitly.
                if (type == CommandType.Invalid)
                {
                    throw McfError.GetException((int)McfErrorCode.InvalidParameter);
                }

                Type = type;
                return this;
            }

            /// <summary>
            /// Sets the id of this Command.
            /// </summary>
            /// <param name="id">The id of this command</param>
            /// <returns>Builder of Command</returns>
            public Builder SetId(int id)
            {
                Id = id;
                return this;
            }

            /// <summary>
            /// Sets the payload of this Command.
            /// </summary>
            /// <param name="payload">The payload of this command</param>
            /// <returns>Builder of Command</returns>
            public Builder SetPayload(byte[] payload)
            {
                Payload = payload;
                return this;
            }

            /// <summary>
            /// Build Command with Builder
            /// </summary>
            /// <remarks>
            /// Command.Address and Command.Type should be set.  Otherwise, Builder can't build Command.
            /// </remarks>
            /// <exception cref="InvalidOperationException">If address is either null or empty or Type is Invalid.</exception>
            public Command Build()
            {
                // Address starts as "" and Type as Invalid. This check therefore catches a builder
                // where SetAddress or SetType was never called, and raises
                // InvalidOperationException rather than ArgumentException.
                if (string.IsNullOrEmpty(Address) || Type == CommandType.Invalid)
                {
                    throw McfError.GetException((int)McfErrorCode.InvalidOperation);
                }

                return new Command(this);
            }

            internal string Address = "";
            internal CommandType Type = CommandType.Invalid;
            internal int    Id = 0;
            /// <summary>
            /// Payload may stay null; the constructor then passes length 0.
            /// </summary>
            internal byte[] Payload;
        }

        private Command(Builder builder)
        {
            // A null payload is sent as a null pointer with length 0. On failure the exception
            // propagates and no Command is handed to the caller.
            int ret = Interop.Mcf.Command.Create(builder.Address, (int)builder.Type, builder.Id, builder.Payload, builder.Payload?.Length ?? 0, out _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.Command.Create. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }
        /// <summary>
        /// Wraps an existing native handle. This instance owns it from here on and destroys it in
        /// Dispose.
        /// </summary>
        internal Command(IntPtr handle)
        {
            _handle = handle;
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }

        /// <summary>
        /// Destructor of Command
        /// </summary>
        ~Command()
        {
            // Finalizer path: only the native handle is released, and the disposing flag is not
            // consulted.
            Dispose(false);
        }

        /// <summary>
        /// Gets the address of this Command
        /// </summary>
        /// <returns>The address of this Command</returns>
        public string Address
        {
            get
            {
                // On native failure this returns "" instead of throwing. The string is copied into
                // managed memory before the native buffer is freed, so these two steps must stay
                // in this order.
                int ret = Interop.Mcf.Command.GetAddress(_handle, out IntPtr out_addr);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Command.GetAddress. ret[" + ret + "]");
                    return "";
                }

                var retstr = Marshal.PtrToStringAnsi(out_addr);

                Interop.Libc.Free(out_addr);

                return retstr;
            }
        }

        /// <summary>
        /// Gets the type of this Command
        /// </summary>
        /// <returns>The type of this Command</returns>
        public CommandType Type
        {
            get
            {
                // Returns Invalid on failure, the same value the builder uses for "unset".
                int ret = Interop.Mcf.Command.GetType(_handle, out int out_type);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Command.GetType. ret[" + ret + "]");
                    return CommandType.Invalid;
                }

                return (CommandType)out_type;
            }
        }

        /// <summary>
        /// Gets the payload of this Command
        /// </summary>
        /// <returns>The payload of this Command</returns>
        public byte[] Payload
        {
            get
            {
                IntPtr out_payload = IntPtr.Zero;
                // Returns null both on native failure and for a zero-length payload, so callers
                // cannot tell the two apart. Bytes are copied out before the native buffer is
                // freed.
                int ret = Interop.Mcf.Command.GetPayload(_handle, out out_payload, out int out_payload_len);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Command.GetPayload. ret[" + ret + "]");
                    return null;
                }
                if (out_payload_len > 0)
                {
                    byte[] val = new byte[out_payload_len];
                    Marshal.Copy(out_payload, val, 0, out_payload_len);
                    Interop.Libc.Free(out_payload);
                    return val;
                }
                return null;
            }
        }


        /// <summary>
        /// Gets the Id of this Command
        /// </summary>
        /// <returns>The id of this Command</returns>
        public int Id
        {
            get
            {
                // Returns 0 on failure, which is also the builder's default id.
                int ret = Interop.Mcf.Command.GetId(_handle, out int out_id);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Command.GetId. ret[" + ret + "]");
                    return 0;
                }

                return out_id;
            }
        }

        /// <summary>
        /// Disposes the Command
        /// </summary>
        /// <remarks>
        /// You should call this method explicitly or surround Command in using statement.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            // Suppresses the finalizer so the native handle is not released a second time.
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Disposes the Command
        /// </summary>
        /// <param name="disposing">
        /// true means explicit disposing which can clean up managed objects.
        /// false means disposing by GC.  So managed object should not be touched on that case.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes Dispose idempotent; both the explicit call and the finalizer reach this point.
            if (_disposed)
            {
                return;
            }

            // A failed Destroy is only logged. The handle is cleared regardless, so it is never
            // destroyed twice.
            if (_handle != IntPtr.Zero)
            {
                int ret = Interop.Mcf.Command.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Command.Destroy. ret[" + ret + "]");
                }

                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }
    }
}
