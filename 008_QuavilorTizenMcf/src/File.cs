using System;
using System.Runtime.InteropServices;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    ///  Defines the File class for MCF(Multi-Connectivity Framework).
    /// </summary>
    ///<see href="https://docs.tizen.org/application/native/guides/connectivity/mcf#2.4_Data_Transmission">Data-Transmission</see>
    ///<remarks>This class supports IDisposable interface.  So Usage of using statement can help to resource releasing.</remarks>
    public class File : IDisposable
    {
        private bool _disposed = false;
        /// <summary>
        /// Internal so that other classes in this assembly can read the native file handle.
        /// </summary>
        internal IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Borrowed from the Session and used only to set or unset the status callback. It is never
        /// destroyed here.
        /// </summary>
        private IntPtr _sessionHandle = IntPtr.Zero;

        /// <summary>
        /// Constructor of File
        /// </summary>
        /// <param name="session">The session of file</param>
        /// <param name="path">The path of file for sending</param>
        /// <param name="info">The information for sending ex) type | serial-number</param>
        /// <remarks>
        /// This is external constructor that user can create file for sending
        /// </remarks>
        public File(Session session, string path, byte[] info)
        {
            // The session must exist and hold a live handle. This is checked before the path, and
            // both raise ArgumentException.
            if (session == null || session.GetHandle() == IntPtr.Zero)
            {
                throw new ArgumentException("session is null");
            }

            McfParam.CheckParameter(path);
            // A null info array is sent with length 0.
            int info_len = 0;
            if (info != null)
            {
                info_len = info.Length;
            }

            int ret = Interop.Mcf.File.Create(path, info, info_len, out _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.File.Create. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }

            // The session handle is stored only after the native file was created.
            _sessionHandle = session.GetHandle();
        }

        /// <summary>
        /// Constructor of File
        /// </summary>
        /// <param name="handle">The handle of file received from MCF native</param>
        /// <remarks>
        /// This is internal constructor that user don't need to create file instance internally
        /// </remarks>
        internal File(IntPtr handle, IntPtr sessionHandle)
        {
            // Takes ownership of a native file handle; the session handle is only borrowed.
            _handle = handle;
            _sessionHandle = sessionHandle;
        }

        /// <summary>
        /// Destructor of File
        /// </summary>
        ~File()
        {
            Dispose(false);
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }
        /// <summary>
        /// Makes a clone of File
        /// </summary>
        /// <remarks>
        /// Clone() copies native handle of the file and that will be destructed. The other memebers of file will be destructed by GC.
        /// Hence, if user wants to maintain file, user can keep clone of File.
        /// </remarks>
        /// <returns>clone of File</returns>
        public File Clone()
        {
            // Returns null on failure. The clone owns a new file handle but shares the same
            // session handle.
            int ret = Interop.Mcf.File.Clone(_handle, out IntPtr out_file);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.File.Clone. ret[" + ret + "]");
                return null;
            }
            return new File(out_file , _sessionHandle);
        }


        /// <summary>
        /// Gets the sequence of this file
        /// </summary>
        /// <returns>The sequence of this File</returns>
        public int Sequence
        {
            get
            {
                // Returns -1 on failure.
                int ret = Interop.Mcf.File.GetSequence(_handle, out int out_seq);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.File.GetSequence. ret[" + ret + "]");
                    return -1;
                }

                return out_seq;
            }
        }

        /// <summary>
        /// Gets the size of this File
        /// </summary>
        /// <returns>The size of this File</returns>
        public long Size
        {
            get
            {
                // Returns 0 on failure, which is indistinguishable from an empty file.
                int ret = Interop.Mcf.File.GetSize(_handle, out long out_size);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.File.GetSize. ret[" + ret + "]");
                    return 0;
                }

                return out_size;
            }
        }

        /// <summary>
        /// Gets the information of File
        /// </summary>
        /// <returns>The information of File</returns>
        public byte[] Info
        {
            get
            {
                IntPtr out_info = IntPtr.Zero;
                // Null means a native failure or empty info. Bytes are copied before the buffer is
                // freed.
                int ret = Interop.Mcf.File.GetInfo(_handle, out out_info, out int out_info_len);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.File.GetInfo. ret[" + ret + "]");
                    return null;
                }
                if (out_info_len > 0)
                {
                    byte[] val = new byte[out_info_len];
                    Marshal.Copy(out_info, val, 0, out_info_len);
                    Interop.Libc.Free(out_info);
                    return val;
                }
                return null;
            }
        }

        /// <summary>
        /// Held in a field so the delegate stays reachable while native code can still invoke it.
        /// </summary>
        Interop.Mcf.File.FileStatusUpdatedCallback _fileStatusUpdatedCallback;
        private event EventHandler<FileStatusUpdatedEventArgs> _fileStatusUpdated;

        /// <summary>
        /// The event is related to file status.
        /// </summary>
        /// <see cref="FileStatus"/>
        /// <see cref="FileStatusUpdatedEventArgs"/>
        /// <seealso href="https://docs.tizen.org/application/native/guides/connectivity/mcf#2.4.5_File_Status">File-Status</seealso>
        /// <remarks>
        /// This event returns FileStatus with additional informaion.
        /// File Status of Transferring and Transfered returns the progress ratio.
        /// If user intends file transfer, use below event handler. 
        /// device.ConnectionRequested += RequestCallback;
        /// void RequestCallback(object sender, ConnectionRequestedEventArgs eh)
        /// {
        /// file.FileStatusUpdated += callback;
        /// }
        /// File status is independent to each Endpoind.  Hence Endpoint has its own file status.
        /// If sender requests file transfer, receiver's file status will be {NotStarted -> Transfering -> Transfered}
        /// </remarks>
        public event EventHandler<FileStatusUpdatedEventArgs> FileStatusUpdated
        {
            add
            {
                // Adding a handler after Dispose, or to a File without a handle, is silently
                // ignored.
                if (_handle == IntPtr.Zero)
                {
                    return;
                }

                // The native callback is registered once, on the first handler. Registration runs
                // before the handler is added, so a throw leaves the handler list unchanged.
                if (_fileStatusUpdated == null)
                {
                    RegisterFileStatusUpdatedEvent();
                }

                _fileStatusUpdated += value;
            }
            remove
            {
                // Removing a handler after Dispose is silently ignored.
                if (_handle == IntPtr.Zero)
                {
                    return;
                }

                _fileStatusUpdated -= value;

                // Unregisters only when the last handler leaves. If native unset fails, the
                // handler is already removed when the exception is thrown.
                if (_fileStatusUpdated == null)
                {
                    UnregisterFileStatusUpdatedEvent();
                }
            }
        }

        private void RegisterFileStatusUpdatedEvent()
        {
            _fileStatusUpdatedCallback = (session, file, status, progress, userData) =>
            {
                // Sender is null. Each invocation wraps the native session in a new Session and
                // passes this File, not the native file pointer.
                _fileStatusUpdated?.Invoke(null, new FileStatusUpdatedEventArgs(new Session(session), this, (FileStatus)status, progress));
            };

            int ret = Interop.Mcf.File.SetFileStatusUpdatedCb(_sessionHandle, _handle, _fileStatusUpdatedCallback, IntPtr.Zero);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.File.SetFileStatusUpdatedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterFileStatusUpdatedEvent()
        {
            int ret = Interop.Mcf.File.UnsetFileStatusUpdatedCb(_sessionHandle, _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.File.UnsetFileStatusUpdatedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Disposes the File
        /// </summary>
        /// <remarks>
        /// You should call this method explicitly or surround File in using statement.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the File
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
                int ret = Interop.Mcf.File.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.File.Destroy. ret[" + ret + "]");
                }

                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }
    }
}
