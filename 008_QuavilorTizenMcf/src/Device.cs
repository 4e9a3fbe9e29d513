using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    ///  Defines the Device class for MCF(Multi-Connectivity Framework).
    /// </summary>
    /// <remarks>
    /// Device class can get the information of remote device.
    /// User can get device via DeviceDiscoveredEventArgs or accepted device via ConnectionRequestedEventArgs.
    /// </remarks>
    ///<see href="https://docs.tizen.org/application/native/guides/connectivity/mcf#2.2_Device_Discovery">Device-Discovery</see>
    ///<see href="https://docs.tizen.org/application/native/guides/connectivity/mcf#2.3_Session_Connection">Sesssion-Connection</see>
    ///<remarks>This class supports IDisposable interface.  So Usage of using statement can help to resource releasing.</remarks>
    public class Device : IDisposable
    {
        private bool _disposed = false;
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Constructor of Device
        /// </summary>
        /// <param name="handle">Native Handle of MCF Device</param>
        /// <remarks>
        /// This can be called internally(e.g, upon Device Discovered Event)
        /// This can't be called by user
        /// </remarks>
        internal Device(IntPtr handle)
        {
            // Takes ownership of the native handle, which Dispose destroys. To keep a device
            // beyond the event that delivered it, keep a Clone.
            _handle = handle;
        }

        /// <summary>
        /// Destructor of Device
        /// </summary>
        ~Device()
        {
            // Finalizer path releases only the native handle.
            Dispose(false);
        }

        /// <summary>
        /// Makes a clone of Device
        /// </summary>
        /// <remarks>
        /// Clone() copies native handle of the device and that will be destructed. The other memebers of device will be destructed by GC.
        /// Hence, if user wants to maintain device, user can keep clone of Device.
        /// </remarks>
        /// <returns>clone of Device</returns>
        public Device Clone()
        {
            // Returns null on native failure instead of throwing. The clone owns its own native
            // handle and must be disposed separately from the original.
            int ret = Interop.Mcf.Device.Clone(_handle, out IntPtr out_device);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.Device.Clone. ret[" + ret + "]");
                return null;
            }
            return new Device(out_device);
        }

        /// <summary>
        /// Gets the type of this Device
        /// </summary>
        /// <see cref="Device.DeviceType"/>
        /// <returns>The type of this Device</returns>
        public DeviceType Type
        {
            get
            {
                // Returns Unknown on failure; the native value is cast without a range check.
                int ret = Interop.Mcf.Device.GetType(_handle, out int out_type);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetType. ret[" + ret + "]");
                    return DeviceType.Unknown;
                }

                return (DeviceType)out_type;
            }
        }

        /// <summary>
        /// Gets the name of this Device
        /// </summary>
        /// <returns>The name of this Device</returns>
        public string Name
        {
            get
            {
                // Returns "" on failure. The string is copied before the native buffer is freed.
                int ret = Interop.Mcf.Device.GetName(_handle, out IntPtr out_name);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetName. ret[" + ret + "]");
                    return "";
                }

                var retStr = Marshal.PtrToStringAnsi(out_name);
                Interop.Libc.Free(out_name);

                return retStr;
            }
        }

        /// <summary>
        /// Gets the raw context of this Device
        /// </summary>
        /// <remarks>
        /// The raw context is of advertisement packet of device.
        /// </remarks>
        /// <see href="https://docs.tizen.org/application/native/guides/connectivity/mcf#2.2_Device_Discovery">Device-Discovery</see>
        /// <returns>The raw context of this Device</returns>
        public byte[] RawContext
        {
            get
            {
                IntPtr outRawCtx = IntPtr.Zero;
                // Null means either a native failure or an empty context. Bytes are copied before
                // the buffer is freed.
                int ret = Interop.Mcf.Device.GetRawContext(_handle, out outRawCtx, out int outRawCtxLen);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetRawContext. ret[" + ret + "]");
                    return null;
                }

                if (outRawCtxLen > 0)
                {
                    var rawCtx = new byte[outRawCtxLen];
                    Marshal.Copy(outRawCtx, rawCtx, 0, outRawCtxLen);
                    Interop.Libc.Free(outRawCtx);
                    return rawCtx;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the context from Context Map
        /// </summary>
        /// <remarks>
        /// The context consists of several components.  Each component can be parsed
        /// with these parameters which are the key of context map.
        /// </remarks>
        /// <param name="serviceType">The service type of frame. Normally frame has only one service type.</param>
        /// <param name="contextType">The context type of service.  Normally there are at least a few context types.</param>
        /// <see href="https://docs.tizen.org/application/native/guides/connectivity/mcf/#22-device-discovery"></see>
        /// <exception cref="System.ArgumentException">In case of any invalid parameter</exception>
        /// <exception cref="System.InvalidOperationException">In case of any problem relating to other MCF module or ISA.</exception>
        /// <exception cref="System.OutOfMemoryException">In case of out of memory.</exception>
        /// <returns>The context of this Device if exist. Otherwise null.</returns>
        public byte[] GetContext(int serviceType, int contextType)
        {
            IntPtr outCtx = IntPtr.Zero;
            // Unlike the property getters, this throws on native failure. A zero-length context
            // still yields null rather than an empty array.
            int ret = Interop.Mcf.Device.GetContext(_handle, serviceType, contextType, out outCtx, out int outCtxLen);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.Device.GetContext. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }

            if (outCtxLen > 0)
            {
                var context = new byte[outCtxLen];
                Marshal.Copy(outCtx, context, 0, outCtxLen);
                Interop.Libc.Free(outCtx);
                return context;
            }

            return null;
        }

        /// <summary>
        /// Check whether device supports ISA p2p communication
        /// </summary>
        /// <remarks>
        /// This method is aynchronous method that supports IAsyncOperation.
        /// User can call this method like await device.CheckApStatus();
        /// If user call this method, internal operation will invoke system popup automatically and user should select system popup.
        /// Then user can receive ApStatus.
        /// </remarks>
        /// <exception cref="System.ArgumentException">In case of any invalid parameter</exception>
        /// <exception cref="System.InvalidOperationException">In case of any problem relating to other MCF module or ISA.</exception>
        /// <exception cref="System.OutOfMemoryException">In case of out of memory.</exception>
        /// <exception cref="System.UnauthorizedAccessException">If MCF has no privilege.</exception>
        /// <exception cref="System.NotSupportedException">If platform doesn't support MCF.</exception>
        /// <returns>
        /// TaskCompletionSource of ApState via async-await pattern.
        /// You can use this method like this : await device.CheckApStatus();
        /// </returns>
        public Task<ApStatus> CheckApStatus()
        {
            // The task is completed from the native callback, not on the calling thread.
            var tcs = new TaskCompletionSource<ApStatus>();

            // Callback errors become a faulted task through the same McfError mapping used for
            // synchronous failures. TaskCompletionSource throws if it is completed twice, so this
            // relies on the callback firing once.
            GCHandle cbHandle = default(GCHandle);
            Interop.Mcf.Device.CheckApStatusCallback ckCallback = (device, result, state, userData) =>
            {
                if (cbHandle.IsAllocated)
                {
                    cbHandle.Free();
                }

                if (result != (int)McfErrorCode.None)
                {
                    tcs?.SetException(McfError.GetException(result));
                    return;
                }

                // The native state is cast to ApStatus without a range check.
                tcs?.SetResult((ApStatus)state);
            };

            // A synchronous rejection throws here directly; no task is returned in that case.
            cbHandle = GCHandle.Alloc(ckCallback);
            int ret = Interop.Mcf.Device.CheckApStatus(_handle, ckCallback, IntPtr.Zero);
            if (ret != (int)McfErrorCode.None)
            {
                if (cbHandle.IsAllocated)
                {
                    cbHandle.Free();
                }
                McfLogger.Error("Interop.Mcf.Device.CheckApStatus. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Check the version of ISA framework that the device has
        /// </summary>
        /// <remarks>
        /// This method is aynchronous method that supports IAsyncOperation.
        /// User is able to get the version of ISA framework that the device has
        /// </remarks>
        /// <exception cref="System.ArgumentException">In case of any invalid parameter</exception>
        /// <exception cref="System.InvalidOperationException">In case of any problem relating to other MCF module or ISA.</exception>
        /// <exception cref="System.OutOfMemoryException">In case of out of memory.</exception>
        /// <exception cref="System.UnauthorizedAccessException">If MCF has no privilege.</exception>
        /// <exception cref="System.NotSupportedException">If the device already has the same version</exception>
        /// <returns>
        /// If ISA p2p connection is not connected, user can only receive FrameVersion version.
        /// If ISA p2p connection is connected, user can receive all the privided type of ISA version of device.
        /// You can use this method like this : Version version = await device.CheckVersion();
        /// </returns>
        public Task<Version> CheckVersion()
        {
            var tcs = new TaskCompletionSource<Version>();

            // Follows the CheckApStatus pattern. Native errors fault the task, and success
            // delivers the three version values.
            GCHandle cbHandle = default(GCHandle);
            Interop.Mcf.Device.CheckVersionCallback ckCallback = (device, result, appVersion, frameworkVersion, platformVersion, userData) =>
            {
                if (cbHandle.IsAllocated)
                {
                    cbHandle.Free();
                }

                McfLogger.Info($"CheckVersion done. result[{result}]");

                if (result != (int)McfErrorCode.None)
                {
                    tcs?.SetException(McfError.GetException(result));
                    return;
                }

                // Argument order is app, framework, platform, matching the callback's parameter
                // order.
                tcs?.SetResult(new Version(appVersion, frameworkVersion, platformVersion));
            };

            cbHandle = GCHandle.Alloc(ckCallback);
            int ret = Interop.Mcf.Device.CheckVersion(_handle, ckCallback, IntPtr.Zero);
            if (ret != (int)McfErrorCode.None)
            {
                if (cbHandle.IsAllocated)
                {
                    cbHandle.Free();
                }
                McfLogger.Error("Interop.Mcf.Device.CheckVersion. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Gets the version of MCF that this Device is using
        /// </summary>
        /// <see cref="Device.FrameVersion"/>
        /// <returns>The version of MCF that this Device is using</returns>
        public FrameVersion Version
        {
            get
            {
                // Returns FrameVersion.Unknown on failure.
                int ret = Interop.Mcf.Device.GetFrameVersion(_handle, out int out_version);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetFrameVersion. ret[" + ret + "]");
                    return FrameVersion.Unknown;
                }

                return (FrameVersion)out_version;
            }
        }

        /// <summary>
        /// Gets the model name of this Device if exist. Otherwise, empty string will be returned.
        /// </summary>
        /// <remarks>
        /// Model name can be gotten when device is quavilor.  Otherwise, empty string will be returned.
        /// </remarks>
        /// <returns>The model name of this Device if exist. Otherwise, empty string.</returns>
        public string ModelName
        {
            get
            {
                // Returns "" both on failure and for devices that have no model name.
                int ret = Interop.Mcf.Device.GetModelName(_handle, out IntPtr out_name);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetModelName. ret[" + ret + "]");
                    return "";
                }

                var retStr = Marshal.PtrToStringAnsi(out_name);
                Interop.Libc.Free(out_name);

                return retStr;
            }
        }
        /// <summary>
        /// Gets the screen state of this Device
        /// </summary>
        ///<see cref="Device.ScreenState"/>
        ///<returns>The screen state of this Device</returns>
        public ScreenState ScreenState
        {
            get
            {
                // Returns Unknown on failure.
                int ret = Interop.Mcf.Device.GetScreenState(_handle, out int out_state);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetScreenState. ret[" + ret + "]");
                    return ScreenState.Unknown;
                }

                return (ScreenState)out_state;
            }
        }

        /// <summary>
        /// Gets the wifi state of this Device
        /// </summary>
        ///<see cref="Device.WiFiState"/>
        ///<returns>The wifi state of this Device</returns>
        public WiFiState WiFiState
        {
            get
            {
                // Returns Unknown on failure.
                int ret = Interop.Mcf.Device.GetWiFiState(_handle, out int out_state);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetWiFiState. ret[" + ret + "]");
                    return WiFiState.Unknown;
                }

                return (WiFiState)out_state;
            }
        }

        /// <summary>
        /// Gets the address of this Device
        /// </summary>
        /// <returns>The address of this Device</returns>
        public string Address
        {
            get
            {
                // Returns "" on failure. The string is copied before the native buffer is freed.
                int ret = Interop.Mcf.Device.GetAddress(_handle, out IntPtr out_addr);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetAddress. ret[" + ret + "]");
                    return "";
                }

                var retstr = Marshal.PtrToStringAnsi(out_addr);
                Interop.Libc.Free(out_addr);

                return retstr;
            }
        }

        /// <summary>
        /// Hidden from editor completion. On failure the out value is overwritten with 0 rather
        /// than used.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Id
        {
            get
            {
                int ret = Interop.Mcf.Device.GetId(_handle, out int out_id);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.GetId. ret[" + ret + "]");
                    out_id = 0;
                }

                return out_id;
            }
        }

        /// <summary>
        /// Disposes the Device
        /// </summary>
        /// <remarks>
        /// You should call this method explicitly or surround Device in using statement.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the Device
        /// </summary>
        /// <param name="disposing">
        /// true means explicit disposing which can clean up managed objects.
        /// false means disposing by GC.  So managed object should not be touched on that case.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Idempotent guard; the explicit Dispose and the finalizer both arrive here.
            if (_disposed)
            {
                return;
            }

            // A failed Destroy is only logged, and the handle is cleared either way.
            if (_handle != IntPtr.Zero)
            {
                int ret = Interop.Mcf.Device.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.Device.Destroy. ret[" + ret + "]");
                }

                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }
    }
}
