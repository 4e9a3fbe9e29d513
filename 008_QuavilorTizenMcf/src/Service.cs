using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using Tizen;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    /// The Service class provides methods and events for MCF services.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public class Service : IDisposable
    {
        /// <summary>
        /// Guards against repeated teardown. Public methods do not consult it.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// This counter supplies the per-request keys for _callback_map. It is read and advanced
        /// only under that lock.
        /// </summary>
        private int _requestId = 0;

        /// <summary>
        /// Invoked when the state of the service changes.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<ServiceStateChangedEventArgs> _stateChanged;
        /// <summary>
        /// Invoked when a command (unicast message) is received.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<CommandReceivedEventArgs> _commandReceived;
        /// <summary>
        /// Invoked when a device is found.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<DeviceFoundEventArgs> _deviceFound;
        /// <summary>
        /// Invoked when a device is lost.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<DeviceLostEventArgs> _deviceLost;
        /// <summary>
        /// Event Handler of SimpleMessageReceived
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<SimpleMessageReceivedEventArgs> _simpleMessageReceived;
        /// <summary>
        /// Event Handler of ContextChanged
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<ContextChangedEventArgs> _contextChanged;
        /// <summary>
        /// Event Handler of InstantMessageReceived
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<InstantMessageReceivedEventArgs> _instantMessageReceived;
        /// <summary>
        /// Event Handler of NearbyDeviceFound
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<NearbyDeviceFoundEventArgs> _nearbyDeviceFound;
        /// <summary>
        /// Event Handler of NearbyDeviceLost
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private event EventHandler<NearbyDeviceLostEventArgs> _nearbyDeviceLost;

        /// <summary>
        /// IntPtr.Zero means not created or already disposed. Event accessors test for this value.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Each native callback delegate is stored in a field rather than a local. This keeps it
        /// reachable while the native layer holds a pointer to it. If it were collected, the next
        /// native call into it would reach a freed thunk.
        /// </summary>
        private Interop.Mcf.Service.StateChangedCallback _stateChangedCallback;
        private Interop.Mcf.Service.CommandReceivedCallback _commandReceivedCallback;
        private Interop.Mcf.Service.ForeachFoundDeviceCallback _foreachFoundDeviceCallback;
        private Interop.Mcf.Service.DeviceFoundCallback _deviceFoundCallback;
        private Interop.Mcf.Service.DeviceLostCallback _deviceLostCallback;
        private Interop.Mcf.Service.SimpleMessageReceivedCallback _simpleMessageReceivedCallback;
        private Interop.Mcf.Service.ContextChangedCallback _contextChangedCallback;
        private Interop.Mcf.Service.ForeachNearbyDeviceCallback _foreachNearbyDeviceCallback;
        private Interop.Mcf.Service.InstantMessageReceivedCallback _instantMessageReceivedCallback;
        private Interop.Mcf.Service.NearbyDeviceFoundCallback _nearbyDeviceFoundCallback;
        private Interop.Mcf.Service.NearbyDeviceLostCallback _nearbyDeviceLostCallback;
        /// <summary>
        /// Completion delegates for pending async requests, keyed by request id. Each entry keeps
        /// its delegate reachable for as long as the native side may still call it. The entry is
        /// removed by the delegate itself when the result arrives.
        /// </summary>
        private Dictionary<IntPtr, Interop.Mcf.Service.HandleCallback> _callback_map = new Dictionary<IntPtr, Interop.Mcf.Service.HandleCallback>();

        /// <summary>
        /// Creates a new instance of the Service class.
        /// </summary>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <param name="type">The type of service</param>
        /// <since_tizen> 9 </since_tizen>
        public Service(ServiceType type)
        {
            // If creation fails, the constructor throws. No object is handed out, and the handle
            // stays as the out parameter left it.
            int ret = Interop.Mcf.Service.Create((int)type, out _handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.Create. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Destructor of the Service.
        /// </summary>
        ~Service()
        {
            // This runs Dispose with disposing false, so no native call is made from the finalizer
            // thread.
            Dispose(false);
        }

        /// <summary>
        /// Returns the raw handle. After Dispose it is IntPtr.Zero.
        /// </summary>
        internal IntPtr GetHandle()
        {
            return _handle;
        }

        /// <summary>
        /// Registers an application to MCF.<br/>
        /// This means starting the MCF service.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported. The service is already registered.</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <returns>The task</returns>
        /// <since_tizen> 9 </since_tizen>
        public Task Register()
        {
            TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();

            IntPtr key;
            lock (_callback_map) {
                // Post-increment hands out the current value, so the first request gets key 0 and
                // the next gets 1. The counter is read and advanced under the lock, so concurrent
                // callers never share a key. After int.MaxValue it wraps in the default unchecked
                // context, and keys repeat only after 2^32 requests.
                key = (IntPtr)(this._requestId++);
                // The key is passed as the native user data, and it comes back here as requestId.
                // Removing by requestId therefore drops exactly this request's entry once its
                // result is delivered.
                _callback_map[key] = delegate(IntPtr handle, int result, IntPtr requestId) {
                    McfLogger.Info($"Register done. result[{result}]");
                    if (result != (int)McfError.None) {
                        // SetException and SetResult run awaiting continuations inline on the
                        // thread that invokes this callback. Either one throws if the native side
                        // reports the same request twice.
                        task?.SetException(McfError.GetException(result));
                    } else {
                        task?.SetResult(true);
                    }

                    lock (_callback_map) {
                        _callback_map.Remove(requestId);
                    }
                };
            }

            // The delegate is taken from the map rather than a local, so the instance handed to
            // native code is the one the map keeps alive. On an immediate failure, Register
            // reports the error through the returned task rather than by throwing.
            int ret = Interop.Mcf.Service.Register(_handle, _callback_map[key], key);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.Register. ret[{ret}]");
                task?.SetException(McfError.GetException(ret));
            }

            return task.Task;
        }

        /// <summary>
        /// Unregisters an application from MCF.<br/>
        /// This means stopping the MCF service.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported. The service is not registered.</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <since_tizen> 9 </since_tizen>
        public void Unregister()
        {
            int ret = Interop.Mcf.Service.Unregister(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.Unregister. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// The state of the service.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ServiceState State {
            // A failing native query is logged and reported as ServiceState.Invalid. No exception
            // is thrown.
            get {
                int state;
                int ret = Interop.Mcf.Service.GetState(_handle, out state);
                if (ret != (int)McfError.None) {
                    McfLogger.Error($"Interop.Mcf.Service.GetState. ret[{ret}]");
                    return ServiceState.Invalid;
                }

                return (ServiceState)state;
            }
        }

        /// <summary>
        /// Invoked when the state of the service changes.
        /// </summary>
        public event EventHandler<ServiceStateChangedEventArgs> StateChanged
        {
            add {
                // Handlers added while the handle is zero (after Dispose) are dropped silently.
                // The native callback is set only for the first subscriber, and it is set before
                // the handler is stored. If the native registration throws, the handler is
                // therefore not kept and the event stays empty.
                if (_handle != IntPtr.Zero) {
                    if (_stateChanged == null) {
                        RegisterStateChangedEvent();
                    }
                    _stateChanged += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    // The native callback is unset only when the last handler leaves. A remove
                    // that empties the list on a disposed service does nothing.
                    _stateChanged -= value;
                    if (_stateChanged == null) {
                        UnregisterStateChangedEvent();
                    }
                }
            }
        }

        private void RegisterStateChangedEvent()
        {
            // Events whose service handle is zero are ignored. Subscribers get a null sender, and
            // the native handle is carried in the event args.
            _stateChangedCallback = delegate(IntPtr serviceHandle, int state, IntPtr userData) {
                if (serviceHandle != IntPtr.Zero) {
                    _stateChanged?.Invoke(null, new ServiceStateChangedEventArgs(serviceHandle, (ServiceState)state));
                }
            };
            int ret = Interop.Mcf.Service.SetStateChangedCb(_handle, _stateChangedCallback, IntPtr.Zero);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetStateChangedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterStateChangedEvent()
        {
            int ret = Interop.Mcf.Service.UnsetStateChangedCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetStateChangedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Sets the service ID.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <since_tizen> 9 </since_tizen>
        public void SetAppId(int appId)
        {
            int ret = Interop.Mcf.Service.SetAppId(_handle, appId);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetAppId. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Starts to discover devices with their contexts.<br/>
        /// Call this method after registering to MCF service.
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/multiconnectivity</privilege>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <since_tizen> 9 </since_tizen>
        public void StartDiscovery()
        {
            int ret = Interop.Mcf.Service.StartDiscovery(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.StartDiscovery. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Stops to discover devices with their contexts.
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/multiconnectivity</privilege>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <since_tizen> 9 </since_tizen>
        public void StopDiscovery()
        {
            int ret = Interop.Mcf.Service.StopDiscovery(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.StopDiscovery. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Updates the context of the service.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <param name="type">The context type</param>
        /// <param name="context">The context to be updated</param>
        /// <param name="len">The context length</param>
        /// <since_tizen> 9 </since_tizen>
        public void UpdateContext(ContextType type, byte[] context, int len)
        {
            // The type is passed as its integer value, and the array and len go to the native call
            // as given.
            int ret = Interop.Mcf.Service.UpdateContext(_handle, (int)type, context, len);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UpdateContext. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Removes the context of the service.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <param name="type">The context type</param>
        /// <since_tizen> 9 </since_tizen>
        public void RemoveContext(ContextType type)
        {
            int ret = Interop.Mcf.Service.RemoveContext(_handle, (int)type);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.RemoveContext. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Adds the persistent context of the service.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <param name="type">The context type</param>
        /// <param name="context">The persistent context to be added</param>
        /// <param name="len">The persistent context length</param>
        /// <since_tizen> 9 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddPersistentContext(ContextType type, byte[] context, int len)
        {
            int ret = Interop.Mcf.Service.AddPersistentContext(_handle, (int)type, context, len);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.AddPersistentContext. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Adds the persistent context of the service with no context data.
        /// </summary>
        /// <param name="type">The context type</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddPersistentContext(ContextType type)
        {
            AddPersistentContext(type, null, 0);
        }

        /// <summary>
        /// Removes the persistent context of the service.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <param name="type">The context type</param>
        /// <since_tizen> 9 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemovePersistentContext(ContextType type)
        {
            int ret = Interop.Mcf.Service.RemovePersistentContext(_handle, (int)type);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.RemovePersistentContext. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Sends a command (unicast message) to a remote device.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <exception cref="ArgumentException">In case of bad arguments.</exception>
        /// <param name="command">The command to send</param>
        /// <returns>The task</returns>
        /// <since_tizen> 9 </since_tizen>
        public Task SendCommand(Command command)
        {
            // A Command with a zero handle is rejected together with null. The same
            // ArgumentException is thrown for both.
            if (command == null || command.GetHandle() == IntPtr.Zero) {
                throw new ArgumentException("command is null");
            }

            TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();

            IntPtr key;
            lock (_callback_map) {
                key = (IntPtr)(this._requestId++);
                _callback_map[key] = delegate(IntPtr handle, int result, IntPtr requestId) {
                    McfLogger.Info($"SendCommand done. result[{result}]");
                    if (result != (int)McfError.None) {
                        task?.SetException(McfError.GetException(result));
                    } else {
                        task?.SetResult(true);
                    }

                    lock (_callback_map) {
                        _callback_map.Remove(requestId);
                    }
                };
            }

            // Unlike Register, a failure to start the send is thrown synchronously, and no task is
            // returned.
            int ret = Interop.Mcf.Service.SendCommand(_handle, command.GetHandle(), _callback_map[key], key);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SendCommand. ret[{ret}]");
                throw McfError.GetException(ret);
            }

            return task.Task;
        }

        /// <summary>
        /// Invoked when a command (unicast message) is received.
        /// </summary>
        public event EventHandler<CommandReceivedEventArgs> CommandReceived
        {
            add {
                // Here only the native registration depends on the handle. The handler is stored
                // even when the handle is zero.
                if (_handle != IntPtr.Zero && _commandReceived == null) {
                    RegisterCommandReceivedEvent();
                }
                _commandReceived += value;
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _commandReceived -= value;
                    if (_commandReceived == null) {
                        UnregisterCommandReceivedEvent();
                    }
                }
            }
        }

        private void RegisterCommandReceivedEvent()
        {
            _commandReceivedCallback = delegate(IntPtr command, IntPtr userData) {
                if (command != IntPtr.Zero) {
                    string address;
                    IntPtr addressTemp;
                    // The address buffer is native-allocated. It is copied into a managed string
                    // first and then freed with libc free. Reversing these two steps would read
                    // freed memory.
                    int ret = Interop.Mcf.Command.GetAddress(command, out addressTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Command.GetAddress. result[{ret}]");
                        // An exception thrown here is raised on the thread that invoked the native
                        // callback, not on the subscriber's thread.
                        throw McfError.GetException(ret);
                    }
                    address = Marshal.PtrToStringAnsi(addressTemp);
                    Interop.Libc.Free(addressTemp);

                    int type;
                    ret = Interop.Mcf.Command.GetType(command, out type);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Command.GetType. result[{ret}]");
                        throw McfError.GetException(ret);
                    }

                    int id;
                    ret = Interop.Mcf.Command.GetId(command, out id);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Command.GetId. result[{ret}]");
                        throw McfError.GetException(ret);
                    }

                    IntPtr payloadTemp;
                    int payloadLen;
                    ret = Interop.Mcf.Command.GetPayload(command, out payloadTemp, out payloadLen);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Command.GetPayload. ret[{ret}]");
                        throw McfError.GetException(ret);
                    }

                    byte[] payload = null;
                    // A zero or negative length leaves the payload null, and in that case the
                    // native buffer is not freed here. A positive length copies the bytes and then
                    // frees the native buffer.
                    if (payloadLen > 0) {
                        payload = new byte[payloadLen];
                        Marshal.Copy(payloadTemp, payload, 0, payloadLen);
                        Interop.Libc.Free(payloadTemp);
                    }

                    // The received command is rebuilt as a managed Command holding copies of the
                    // native fields, so subscribers never see the native command pointer.
                    Command cmdArg = new Command.Builder()
                        .SetAddress(address)
                        .SetType((CommandType)type )
                        .SetId(id)
                        .SetPayload(payload)
                        .Build();
                    _commandReceived?.Invoke(null, new CommandReceivedEventArgs(cmdArg));
                }
            };
            int ret = Interop.Mcf.Service.SetCommandReceivedCb(_handle, _commandReceivedCallback, IntPtr.Zero);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetCommandReceivedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterCommandReceivedEvent()
        {
            int ret = Interop.Mcf.Service.UnsetCommandReceivedCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetCommandReceivedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Gets the devices found in the middle of discovery.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <returns>The devices found in the middle of discovery</returns>
        /// <since_tizen> 9 </since_tizen>
        public IEnumerable<Device> GetFoundDevices()
        {
            List<Device> devices = new List<Device>();
            // The list is filled synchronously during ForeachFoundDevice and is returned only
            // after that call completes. The callback returns true after adding a device and false
            // on a null pointer or a failed clone. A failed clone is logged, not thrown.
            _foreachFoundDeviceCallback = delegate(IntPtr device, IntPtr userData) {
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // Each Device wraps its own clone, never the pointer passed to the callback.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        return false;
                    }

                    devices.Add(new Device(deviceTemp));
                    return true;
                }

                return false;
            };

            int res = Interop.Mcf.Service.ForeachFoundDevice(_handle, _foreachFoundDeviceCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.ForeachFoundDevice. ret[{res}]");
                throw McfError.GetException(res);
            }

            return devices;
        }

        /// <summary>
        /// Gets the device of this application
        /// </summary>
        /// <pre>The application must register to MCF service.</pre>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <returns>The device of this application</returns>
        /// <since_tizen> 9 </since_tizen>
        public static Device ThisDevice {
            get {
                IntPtr handle;
                // This property is static and needs no Service instance. Any native failure is
                // logged and yields null instead of an exception.
                int ret = Interop.Mcf.Service.GetThisDevice(out handle);
                if (ret != (int)McfError.None) {
                    McfLogger.Error($"Interop.Mcf.Service.GetThisDevice. ret[{ret}]");
                    return null;
                }

                return new Device(handle);
            }
        }

        /// <summary>
        /// Gets my device
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <param name="address"> The address of the peer device </param>
        /// <since_tizen> 9 </since_tizen>
        public Device GetMyDevice(string address)
        {
            IntPtr deviceHandle;
            // Any native failure is logged and yields null instead of an exception.
            int ret = Interop.Mcf.Service.GetMyDevice(_handle, address, out deviceHandle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.GetMyDevice. ret[{ret}]");
                return null;
            }

            return new Device(deviceHandle);
        }

        /// <summary>
        /// Invoked when a device is found.
        /// </summary>
        public event EventHandler<DeviceFoundEventArgs> DeviceFound
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_deviceFound == null) {
                        RegisterDeviceFoundEvent();
                    }
                    _deviceFound += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _deviceFound -= value;
                    if (_deviceFound == null) {
                        UnregisterDeviceFoundEvent();
                    }
                }
            }
        }

        private void RegisterDeviceFoundEvent()
        {
            _deviceFoundCallback = delegate(IntPtr device, IntPtr userData) {
                McfLogger.Info($"device[{device}]");
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // The callback's device pointer is cloned so the Device in the event args has
                    // a handle of its own. If the clone fails, the exception is thrown on the
                    // native callback thread.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        throw McfError.GetException(ret);
                    }
                    _deviceFound?.Invoke(null, new DeviceFoundEventArgs (new Device(deviceTemp)));
                }
            };
            int res = Interop.Mcf.Service.SetDeviceFoundCb(_handle, _deviceFoundCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetDeviceFoundCb. ret[{res}]");
                throw McfError.GetException(res);
            }
        }

        private void UnregisterDeviceFoundEvent()
        {
            int ret = Interop.Mcf.Service.UnsetDeviceFoundCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetDeviceFoundCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Invoked when a device is lost.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<DeviceLostEventArgs> DeviceLost
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_deviceLost == null) {
                        RegisterDeviceLostEvent();
                    }
                    _deviceLost += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _deviceLost -= value;
                    if (_deviceLost == null) {
                        UnregisterDeviceLostEvent();
                    }
                }
            }
        }

        private void RegisterDeviceLostEvent()
        {
            _deviceLostCallback = delegate(IntPtr device, IntPtr userData) {
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // The callback's device pointer is cloned so the Device in the event args has
                    // a handle of its own. If the clone fails, the exception is thrown on the
                    // native callback thread.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        throw McfError.GetException(ret);
                    }
                    _deviceLost?.Invoke(null, new DeviceLostEventArgs (new Device(deviceTemp)));
                }
            };
            int res = Interop.Mcf.Service.SetDeviceLostCb(_handle, _deviceLostCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetDeviceLostCb. ret[{res}]");
                throw McfError.GetException(res);
            }
        }

        private void UnregisterDeviceLostEvent()
        {
            int ret = Interop.Mcf.Service.UnsetDeviceLostCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetDeviceLostCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Sends a simple message to a remote device.
        /// </summary>
        /// <pre>The application must register to MCF service.<br>
        /// Peer service MUST be registered before sending simple message to it.<br>
        /// It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <exception cref="ArgumentException">In case of bad arguments.</exception>
        /// <param name="message">The simple message to send</param>
        /// <returns>The task</returns>
        /// <since_tizen> 9 </since_tizen>
        public Task SendSimpleMessage(SimpleMessage message)
        {
            // A SimpleMessage with a zero handle is rejected together with null. The same
            // ArgumentException is thrown for both.
            if (message == null || message.GetHandle() == IntPtr.Zero) {
                throw new ArgumentException("message is null");
            }

            TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();

            IntPtr key;
            lock (_callback_map) {
                key = (IntPtr)(this._requestId++);
                _callback_map[key] = delegate(IntPtr handle, int result, IntPtr requestId) {
                    McfLogger.Info($"SendSimpleMessage done. result[{result}]");
                    if (result != (int)McfError.None) {
                        task?.SetException(McfError.GetException(result));
                    } else {
                        task?.SetResult(true);
                    }

                    lock (_callback_map) {
                        _callback_map.Remove(requestId);
                    }
                };
            }

            // A failure to start the send is thrown from this call. Only the delivery result
            // reaches the returned task.
            int ret = Interop.Mcf.Service.SendSimpleMessage(_handle, message.GetHandle(), _callback_map[key], key);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SendSimpleMessage. ret[{ret}]");
                throw McfError.GetException(ret);
            }

            return task.Task;
        }

        /// <summary>
        /// Invoked when a simple message is received.
        /// </summary>
        /// <pre>The application must register to MCF service.<br>
        /// It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<SimpleMessageReceivedEventArgs> SimpleMessageReceived
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_simpleMessageReceived == null) {
                        RegisterSimpleMessageReceivedEvent();
                    }
                    _simpleMessageReceived += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _simpleMessageReceived -= value;
                    if (_simpleMessageReceived == null) {
                        UnregisterSimpleMessageReceivedEvent();
                    }
                }
            }
        }

        private void RegisterSimpleMessageReceivedEvent()
        {
            // The data is copied into a managed array and is not freed here. If len is zero or
            // less, subscribers get null data together with the original len.
            _simpleMessageReceivedCallback = delegate(string address, IntPtr data, int len, IntPtr userData) {
                byte[] dataTemp = null;
                if (len > 0) {
                    dataTemp = new byte[len];
                    Marshal.Copy(data, dataTemp, 0, len);
                }

                _simpleMessageReceived?.Invoke(null, new SimpleMessageReceivedEventArgs(address, dataTemp, len));
            };
            int ret = Interop.Mcf.Service.SetSimpleMessageReceivedCb(_handle, _simpleMessageReceivedCallback, IntPtr.Zero);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetSimpleMessageReceivedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterSimpleMessageReceivedEvent()
        {
            int ret = Interop.Mcf.Service.UnsetSimpleMessageReceivedCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetSimpleMessageReceivedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Invoked when the context of some device changes.
        /// </summary>
        /// <pre>It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<ContextChangedEventArgs> ContextChanged
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_contextChanged == null) {
                        RegisterContextChangedEvent();
                    }
                    _contextChanged += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _contextChanged -= value;
                    if (_contextChanged == null) {
                        UnRegisterContextChangedEvent();
                    }
                }
            }
        }

        private void RegisterContextChangedEvent()
        {
            _contextChangedCallback = delegate(IntPtr device, IntPtr userData)
            {
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // The callback's device pointer is cloned so the Device in the event args has
                    // a handle of its own. If the clone fails, the exception is thrown on the
                    // native callback thread.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        throw McfError.GetException(ret);
                    }
                    _contextChanged?.Invoke(null, new ContextChangedEventArgs (new Device(deviceTemp)));
                }
            };

            int res = Interop.Mcf.Service.SetContextChangedCb(_handle, _contextChangedCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetContextChangedCb. ret[{res}]");
                throw McfError.GetException(res);
            }
        }

        private void UnRegisterContextChangedEvent()
        {
            int ret = Interop.Mcf.Service.UnsetContextChangedCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetContextChangedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Gets the nearby devices found in the middle of discovery.
        /// </summary>
        /// <pre>It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <returns>The nearby devices found in the middle of discovery</returns>
        /// <since_tizen> 9 </since_tizen>
        public IEnumerable<Device> GetNearbyDevices()
        {
            List<Device> devices = new List<Device>();
            // The list is filled synchronously during ForeachNearbyDevice. The callback returns
            // true after adding a device and false on a null pointer or a failed clone, and a
            // failed clone is logged rather than thrown.
            _foreachNearbyDeviceCallback = delegate(IntPtr device, IntPtr userData) {
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // Each Device wraps its own clone, never the pointer passed to the callback.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        return false;
                    }

                    devices.Add(new Device(deviceTemp));
                    return true;
                }

                return false;
            };

            int res = Interop.Mcf.Service.ForeachNearbyDevice(_handle, _foreachNearbyDeviceCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.ForeachNearbyDevice. ret[{res}]");
                throw McfError.GetException(res);
            }

            return devices;
        }

        /// <summary>
        /// Sends an instant message to a remote device.
        /// </summary>
        /// <pre>The application must register to MCF service.<br>
        /// Peer service MUST be registered before sending instant message to it.<br>
        /// It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <exception cref="NotSupportedException">Not supported</exception>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        /// <exception cref="McfException">In case of any other errors.</exception>
        /// <exception cref="ArgumentException">In case of bad arguments.</exception>
        /// <param name="message">The instant message to be sent</param>
        /// <returns>The task</returns>
        /// <since_tizen> 9 </since_tizen>
        public Task SendInstantMessage(InstantMessage message)
        {
            // An InstantMessage with a zero handle is rejected together with null. The same
            // ArgumentException is thrown for both.
            if (message == null || message.GetHandle() == IntPtr.Zero) {
                throw new ArgumentException("message is null");
            }

            TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();

            IntPtr key;
            lock (_callback_map) {
                key = (IntPtr)(this._requestId++);
                _callback_map[key] = delegate (IntPtr handle, int result, IntPtr requestId) {
                    McfLogger.Info($"SendInstantMessage done. result[{result}]");
                    if (result != (int)McfError.None) {
                        task?.SetException(McfError.GetException(result));
                    } else {
                        task?.SetResult(true);
                    }

                    lock (_callback_map) {
                        _callback_map.Remove(requestId);
                    }
                };
            }

            // A failure to start the send is thrown from this call. Only the delivery result
            // reaches the returned task.
            int ret = Interop.Mcf.Service.SendInstantMessage(_handle, message.GetHandle(), _callback_map[key], key);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SendInstantMessage. ret[{ret}]");
                throw McfError.GetException(ret);
            }

            return task.Task;
        }

        /// <summary>
        /// Invoked when an instant message is received.<br/>
        /// <pre>It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<InstantMessageReceivedEventArgs> InstantMessageReceived
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_instantMessageReceived == null) {
                        RegisterInstantMessageReceivedEvent();
                    }
                    _instantMessageReceived += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _instantMessageReceived -= value;
                    if (_instantMessageReceived == null) {
                        UnregisterInstantMessageReceivedEvent();
                    }
                }
            }
        }

        private void RegisterInstantMessageReceivedEvent()
        {
            // The strings are marshalled by the interop signature before this runs, so the handler
            // receives managed strings only.
            _instantMessageReceivedCallback = delegate(string address, string action, string extra, IntPtr userData) {
                _instantMessageReceived?.Invoke(null, new InstantMessageReceivedEventArgs(address, action, extra));
            };
            int ret = Interop.Mcf.Service.SetInstantMessageReceivedCb(_handle, _instantMessageReceivedCallback, IntPtr.Zero);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetInstantMessageReceivedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterInstantMessageReceivedEvent()
        {
            int ret = Interop.Mcf.Service.UnsetInstantMessageReceivedCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetInstantMessageReceivedCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Invoked when a nearby device is found.
        /// </summary>
        /// <pre>It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<NearbyDeviceFoundEventArgs> NearbyDeviceFound
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_nearbyDeviceFound == null) {
                        RegisterNearbyDeviceFoundEvent();
                    }
                    _nearbyDeviceFound += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _nearbyDeviceFound -= value;
                    if (_nearbyDeviceFound == null) {
                        UnregisterNearbyDeviceFoundEvent();
                    }
                }
            }
        }

        private void RegisterNearbyDeviceFoundEvent()
        {
            _nearbyDeviceFoundCallback = delegate(IntPtr device, IntPtr userData) {
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // The callback's device pointer is cloned so the Device in the event args has
                    // a handle of its own. If the clone fails, the exception is thrown on the
                    // native callback thread.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        throw McfError.GetException(ret);
                    }
                    _nearbyDeviceFound?.Invoke(null, new NearbyDeviceFoundEventArgs(new Device(deviceTemp)));
                }
            };
            int res = Interop.Mcf.Service.SetNearbyDeviceFoundCb(_handle, _nearbyDeviceFoundCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetNearbyDeviceFoundCb. ret[{res}]");
                throw McfError.GetException(res);
            }
        }

        private void UnregisterNearbyDeviceFoundEvent()
        {
            int ret = Interop.Mcf.Service.UnsetNearbyDeviceFoundCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetNearbyDeviceFoundCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Invoked when a nearby device is lost.
        /// </summary>
        /// <pre>It MUST be called when <see cref="ServiceState"/> is <see cref="ServiceState.Registered"/>.</pre>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<NearbyDeviceLostEventArgs> NearbyDeviceLost
        {
            add {
                if (_handle != IntPtr.Zero) {
                    if (_nearbyDeviceLost == null) {
                        RegisterNearbyDeviceLostEvent();
                    }
                    _nearbyDeviceLost += value;
                }
            }

            remove {
                if (_handle != IntPtr.Zero) {
                    _nearbyDeviceLost -= value;
                    if (_nearbyDeviceLost == null) {
                        UnregisterNearbyDeviceLostEvent();
                    }
                }
            }
        }

        private void RegisterNearbyDeviceLostEvent()
        {
            _nearbyDeviceLostCallback = delegate(IntPtr device, IntPtr userData) {
                if (device != IntPtr.Zero) {
                    IntPtr deviceTemp;
                    // The callback's device pointer is cloned so the Device in the event args has
                    // a handle of its own. If the clone fails, the exception is thrown on the
                    // native callback thread.
                    int ret = Interop.Mcf.Device.Clone(device, out deviceTemp);
                    if (ret != (int)McfError.None) {
                        McfLogger.Error($"Interop.Mcf.Device.Clone. result[{ret}]");
                        throw McfError.GetException(ret);
                    }
                    _nearbyDeviceLost?.Invoke(null, new NearbyDeviceLostEventArgs(new Device(deviceTemp)));
                }
            };
            int res = Interop.Mcf.Service.SetNearbyDeviceLostCb(_handle, _nearbyDeviceLostCallback, IntPtr.Zero);
            if (res != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetNearbyDeviceLostCb. ret[{res}]");
                throw McfError.GetException(res);
            }
        }

        private void UnregisterNearbyDeviceLostEvent()
        {
            int ret = Interop.Mcf.Service.UnsetNearbyDeviceLostCb(_handle);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.UnsetNearbyDeviceLostCb. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterDiscoveryEvent()
        {
            McfLogger.Info("Unregister discovery events");
            // All four unsets share one try block. If one throws, the ones after it are skipped.
            // The unsets run whether or not anyone subscribed.
            try {
                UnregisterDeviceFoundEvent();
                UnregisterDeviceLostEvent();
                UnregisterNearbyDeviceFoundEvent();
                UnregisterNearbyDeviceLostEvent();
            }
            catch (Exception e) {
                McfLogger.Error($"Exception: {e.Message}");
            }
        }

        /// <summary>
        /// Releases the Mcf.Service.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after an explicit Dispose, because the native handle has
            // already been destroyed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implementation of the Mcf.Service.
        /// </summary>
        /// <param name="disposing">Flag indicating if explicitly called.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) {
                return;
            }

            // Native teardown runs only on an explicit Dispose with a live handle. The finalizer
            // path only marks the object disposed.
            if (disposing && _handle != IntPtr.Zero) {
                // Native callbacks are unset before Destroy, so the native layer is not left
                // pointing at delegates of a service being torn down. Failures here are logged and
                // swallowed so that Destroy still runs.
                UnregisterDiscoveryEvent();
                // Any exception from this unset propagates out of Dispose, and then Destroy and
                // the handle reset below are skipped.
                UnregisterStateChangedEvent();

                int ret = Interop.Mcf.Service.Destroy(_handle);
                if (ret != (int)McfError.None) {
                    McfLogger.Error($"Interop.Mcf.Service.Destroy. ret[{ret}]");
                }

                // Zeroing the handle makes every event accessor ignore later add and remove calls.
                // This includes the unsubscribe-triggered unset, which would otherwise run against
                // a destroyed handle.
                _handle = IntPtr.Zero;
                McfLogger.Info("_handle is released.");
            }
            // This is set on both paths, so a second Dispose or a later finalizer does nothing.
            _disposed = true;
        }

        /// <summary>
        /// Sets the scan duty cycle for multi-connectivity operations.
        /// </summary>
        /// <param name="scanDuty">The scan duty cycle</param>
        /// <since_tizen> 9 </since_tizen>
        public void SetScanDuty(ScanDuty scanDuty)
        {
            // The enum is passed to the native side as its integer value.
            int ret = Interop.Mcf.Service.SetScanDuty(_handle, (int)scanDuty);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.SetScanDuty. ret[{ret}]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Gets the device address of the specified device.
        /// </summary>
        /// <param name="id">The device ID</param>
        /// <returns>Device address</returns>
        public string GetDeviceAddress(int id)
        {
            IntPtr devAddr;
            // Any native failure is logged and yields an empty string. On success, the native
            // buffer is copied into a managed string before it is freed.
            int ret = Interop.Mcf.Service.GetDeviceAddress(_handle, id, out devAddr);
            if (ret != (int)McfError.None) {
                McfLogger.Error($"Interop.Mcf.Service.GetDeviceAddress. ret[{ret}]");
                return "";
            }

            string address = Marshal.PtrToStringAnsi(devAddr);
            Interop.Libc.Free(devAddr);

            return address;
        }
    }
}
