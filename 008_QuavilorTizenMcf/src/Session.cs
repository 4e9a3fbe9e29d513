using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    /// Wraps one native session handle. A zero handle means the session is not open: either Open
    /// was never called or Close succeeded. Most calls check the handle and throw when it is zero.
    /// Event subscriptions made while it is zero are silently dropped.
    /// </summary>
    public class Session : IDisposable
    {
        private IntPtr _handle = IntPtr.Zero;
        private Boolean _disposed = false;
        /// <summary>
        /// Source of per-send request ids. It is only read and incremented under the _callback_map
        /// lock.
        /// </summary>
        private int _requestId = 0;
        /// <summary>
        /// The native side keeps only function pointers to these delegates. Holding them in fields
        /// stops the garbage collector from collecting them while a native registration still
        /// points at them.
        /// </summary>
        private Interop.Mcf.Session.StatusChangedCallback _statusChangedCallback = null;
        private Interop.Mcf.Session.PeerStatusChangedCallback _peerStatusChangedCallback = null;
        private Interop.Mcf.Session.ConnectionRequestReceivedCallback _connectionRequestReceivedCallback = null;
        private Interop.Mcf.Session.MessageReceivedCallback _messageReceivedCallback = null;
        private Interop.Mcf.Session.FileInfoReceivedCallback _fileInfoReceivedCallback = null;
        /// <summary>
        /// Keeps each pending SendMessage completion delegate alive until its native callback
        /// fires. The key is the request id, which the native call hands back as the callback's
        /// last argument.
        /// </summary>
        private Dictionary<IntPtr, Interop.Mcf.Session.MessageSentCallback> _callback_map = new Dictionary<IntPtr, Interop.Mcf.Session.MessageSentCallback>();

        /// <summary>
        /// Session creates a communication channel between two computers. This channel will use one of two transport protocols and is selected accordingly to policy the prameter.
        /// In addition Session allows data exchange between two computers through TCP/IP.
        /// </summary>
        public Session() { }

        internal Session(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// The finalizer path goes through Dispose(false). It does nothing once Dispose has already
        /// run.
        /// </summary>
        ~Session()
        {
            Dispose(false);
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }

        private void CheckHandle()
        {
            // Zero is the only "not open" marker. Close sets it back to zero, so any call after
            // Close fails here.
            if (GetHandle() == (IntPtr)0)
            {
                throw new InvalidOperationException("No session handle. Open session first.");
            }
        }

        /// <summary>
        /// Open session and provide the TCP/IP port to establish a connection between two systems.
        /// </summary>
        /// <param name="service">The service.</param>
        public void Open(Service service)
        {
            // The native call writes straight into _handle. Passing a null service throws
            // NullReferenceException before any native call.
            int ret = Interop.Mcf.Session.Open(service.GetHandle(), out _handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.Open. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Close session which was opened by Mcf.Session.Open.
        /// </summary>
        public void Close()
        {
            CheckHandle();

            int ret = Interop.Mcf.Session.Close(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.Close. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
            // The handle is cleared only after the native close succeeds. A failed close leaves
            // the handle set, so Close can be retried.
            _handle = (IntPtr)0;
            _statusChanged = null;
            _peerStatusChanged = null;
            _connectionRequestReceived = null;
            _messageReceived = null;
            _fileInfoReceived = null;
        }

        /// <summary>
        /// Occurs when a session is status is changed.
        /// </summary>
        public event EventHandler<SessionStatusChangedEventArgs> StatusChanged
        {
            add
            {
                // Handlers added before Open are dropped, not queued. They will not fire after a
                // later Open.
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                // The native callback is installed only for the first subscriber. It is registered
                // before the handler is added, so if registration throws, the handler is not kept.
                if (_statusChanged == null)
                {
                    RegisterStatusChangedEvent();
                }
                _statusChanged += value;
            }
            remove
            {
                // After Close the handle is zero. Removing a handler then returns here without
                // touching the list or calling the native unset.
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                _statusChanged -= value;
                // The native callback is removed only when the last handler goes away.
                if (_statusChanged == null)
                {
                    UnregisterStatusChangedEvent();
                }
            }
        }

        private event EventHandler<SessionStatusChangedEventArgs> _statusChanged;

        private void RegisterStatusChangedEvent()
        {
            CheckHandle();
            // Assigned to the field before being passed to native code, so the field holds the
            // same delegate the native side calls.
            _statusChangedCallback = (handle, status, userData) =>
            {
                if (handle != (IntPtr)0)
                {
                    // The sender is always null. Handlers find the session through the event
                    // arguments.
                    _statusChanged?.Invoke(null, new SessionStatusChangedEventArgs(this, (SessionStatus)status));
                }
            };
            int ret = Interop.Mcf.Session.SetStatusChangedCb(_handle, _statusChangedCallback, IntPtr.Zero);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SetStatusChangedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterStatusChangedEvent()
        {
            CheckHandle();
            int ret = Interop.Mcf.Session.UnsetStatusChangedCb(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.UnsetStatusChangedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Occurs when a session is peer status is changed.
        /// </summary>
        public event EventHandler<PeerStatusChangedEventArgs> PeerStatusChanged
        {
            add
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                if (_peerStatusChanged == null)
                {
                    RegisterPeerStatusChangedEvent();
                }
                _peerStatusChanged += value;
            }
            remove
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                _peerStatusChanged -= value;
                if (_peerStatusChanged == null)
                {
                    UnregisterPeerStatusChangedEvent();
                }
            }
        }

        private event EventHandler<PeerStatusChangedEventArgs> _peerStatusChanged;

        private void RegisterPeerStatusChangedEvent()
        {
            CheckHandle();
            _peerStatusChangedCallback = (handle, peerMac, status, userData) =>
            {
                if (handle != (IntPtr)0)
                {
                    _peerStatusChanged?.Invoke(null, new PeerStatusChangedEventArgs(this, peerMac, (PeerStatus)status));
                }
            };
            int ret = Interop.Mcf.Session.SetPeerStatusChangedCb(_handle, _peerStatusChangedCallback, IntPtr.Zero);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SetPeerStatusChangedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        private void UnregisterPeerStatusChangedEvent()
        {
            CheckHandle();
            int ret = Interop.Mcf.Session.UnsetPeerStatusChangedCb(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.UnsetPeerStatusChangedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Gets the reason of session fail.
        /// </summary>
        /// <value>The FailReason value.</value>
        public FailReason Reason
        {
            get
            {
                int reason;
                // Unlike most members, this getter does not check the handle. Any native error
                // reads as Unclassified instead of throwing.
                int ret = Interop.Mcf.Session.GetFailReason(_handle, out reason);
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.Session.GetFailReason. ret[" + ret + "]");
                    return FailReason.Unclassified;
                }
                return (FailReason)reason;
            }
        }

        /// <summary>
        /// Request connection to peer by using service and policy configured.
        /// </summary>
        /// <param name="peerMac">The peer's MAC address. If the peer is BLE device, use BLE address.</param>
        /// <param name="policy">The policy to make connection.</param>
        public void RequestConnection(String peerMac, SessionPolicy policy)
        {
            CheckHandle();
            // The policy is checked before peerMac, so a call with both invalid reports the
            // policy.
            if (policy == null || policy.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("policy is null");
            }
            McfParam.CheckParameter(peerMac);

            int ret = Interop.Mcf.Session.RequestConnection(_handle, peerMac, policy.GetHandle());
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.RequestConnection. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Response connection to peer.
        /// </summary>
        /// <param name="peerMac">The peer's MAC address.</param>
        /// <param name="confirm">The resonse value.</param>
        /// <param name="policy">The policy to make connection.</param>
        public void ResponseConnection(String peerMac, ConfirmType confirm, SessionPolicy policy)
        {
            CheckHandle();
            if (policy == null || policy.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("policy is null");
            }
            McfParam.CheckParameter(peerMac);

            int ret = Interop.Mcf.Session.ResponseConnection(_handle, peerMac, (int)confirm, policy.GetHandle());
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.ResponseConnection. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Inclusive range for app-defined deny codes: 200 and 255 pass, 199 and 256 fail unless
        /// ConfirmType defines them.
        /// </summary>
        const int DENY_APP_SPECIFIC_MIN = 200;
        const int DENY_APP_SPECIFIC_MAX = 255;

        private void CheckConfirm(int confirm)
        {
            // A value passes if it is a defined ConfirmType member or lies within 200..255.
            // Anything else throws before any native call.
            if (Enum.IsDefined(typeof(ConfirmType), confirm) || (confirm >= DENY_APP_SPECIFIC_MIN && confirm <= DENY_APP_SPECIFIC_MAX)) return;
            throw new ArgumentException("Not allowed confirm value");
        }

        /// <summary>
        /// Response connection to peer.
        /// </summary>
        /// <param name="peerMac">The peer's MAC address.</param>
        /// <param name="confirm">The resonse value. If you want to deny by app's own reason, use between 200 and 255.</param>
        /// <param name="policy">The policy to complate this response.</param>
        public void ResponseConnection(String peerMac, int confirm, SessionPolicy policy)
        {
            CheckHandle();
            if (policy == null || policy.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("policy is null");
            }
            McfParam.CheckParameter(peerMac);
            CheckConfirm(confirm);

            int ret;

            // Zero goes to the native accept call. Every other allowed value, defined ConfirmType
            // members included, is sent as a deny code.
            if (confirm == 0)
            {
                ret = Interop.Mcf.Session.AcceptConnection(_handle, peerMac, policy.GetHandle());
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.Session.AcceptConnection. ret[" + ret + "]");
                    throw McfError.GetException(ret);
                }
            }
            else
            {
                ret = Interop.Mcf.Session.DenyConnection(_handle, peerMac, confirm, policy.GetHandle());
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.Session.DenyConnection. ret[" + ret + "]");
                    throw McfError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// Gets the specific reason of connection fail sent by peer when the session is closed.
        /// </summary>
        /// <value>The value of app specific reason for connection fail defined by app.</value>
        public int AppSpecificFailReason
        {
            get
            {
                int reason;
                // No handle check. Any native error reads as 0, which is indistinguishable from a
                // peer that sent reason 0.
                int ret = Interop.Mcf.Session.GetAppSpecificFailReason(_handle, out reason);
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.Session.GetAppSpecificFailReason. ret[" + ret + "]");
                    return 0;
                }
                return reason;
            }
        }

        /// <summary>
        /// Gets the peer's IP address as string.
        /// </summary>
        public String GetPeerIp(string peerMac)
        {
            CheckHandle();
            // On native failure this returns an empty string rather than null or an exception.
            McfParam.CheckParameter(peerMac);

            IntPtr peerIp;
            int ret = Interop.Mcf.Session.GetPeerIp(_handle, peerMac, out peerIp);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.GetPeerIp. ret[" + ret + "]");
                return "";
            }

            // The native string is copied into a managed string before its buffer is released with
            // libc free. Swapping these two lines would read freed memory.
            String address = Marshal.PtrToStringAnsi(peerIp);
            Interop.Libc.Free(peerIp);
            return address;
        }

        /// <summary>
        /// Gets the type of the last connected wifi type.
        /// WiFiType values 'NORMAL' or 'NAN' are fixed at connection time and values 'P2P_GO' or 'P2P_GC' can be changed when 'P2pRole' is swapped.
        /// </summary>
        /// <value>Enum value of WiFiType.</value>
        public WiFiType ConnectedWifiType
        {
            get
            {
                int ret, type;
                // On native error this returns WiFiType.Invalid instead of throwing.
                ret = Interop.Mcf.Session.GetConnectedWifiType(_handle, out type);
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.Session.GetConnectedWifiType. ret[" + ret + "]");
                    return WiFiType.Invalid;
                }
                return (WiFiType)type;
            }
        }

        /// <summary>
        /// Gets the session role.
        /// If the connected WiFi of session is P2P, Role returns whether device is GroupOwner or not.
        /// </summary>
        public NetworkRole NetworkRole
        {
            get
            {
                int role;
                // On native error this returns NetworkRole.Unknown instead of throwing.
                int ret = Interop.Mcf.Session.GetNetworkRole(_handle, out role);
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.Session.GetRole. ret[" + ret + "]");
                    return NetworkRole.Unknown;
                }
                return (NetworkRole)role;
            }
        }

        /// <summary>
        /// Disconnect specified peer.
        /// </summary>
        /// <param name="peerMac">The peer's MAC address.</param>
        public void Disconnect(String peerMac)
        {
            CheckHandle();
            McfParam.CheckParameter(peerMac);

            int ret = Interop.Mcf.Session.Disconnect(_handle, peerMac);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.Disconnect. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Disconnect all peer.
        /// </summary>
        public void DisconnectAll()
        {
            CheckHandle();
            int ret = Interop.Mcf.Session.DisconnectAll(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.DisconnectAll. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Occurs when a connection request is incoming.
        /// </summary>
        public event EventHandler<ConnectionRequestReceivedEventArgs> ConnectionRequestReceived
        {
            add
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                if (_connectionRequestReceived == null)
                {
                    RegisterConnectionRequestReceivedEvent();
                }
                _connectionRequestReceived += value;
            }
            remove
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                _connectionRequestReceived -= value;
                if (_connectionRequestReceived == null)
                {
                    UnregisterConnectionRequestReceivedEvent();
                }
            }
        }

        private event EventHandler<ConnectionRequestReceivedEventArgs> _connectionRequestReceived;

        private void RegisterConnectionRequestReceivedEvent()
        {
            CheckHandle();
            _connectionRequestReceivedCallback = (handle, peerMac, policy, userData) =>
            {
                if (handle != (IntPtr)0)
                {
                    IntPtr clone;
                    // Handlers get a SessionPolicy built on a clone. The policy pointer passed
                    // into the callback is not kept after this call returns.
                    int ret = Interop.Mcf.SessionPolicy.Clone(policy, out clone);
                    if (ret != (int)McfError.MCF_ERROR_NONE)
                    {
                        McfLogger.Error("Interop.Mcf.SessionPolicy.Clone. result[" + ret + "]");
                        return;
                    }
                    SessionPolicy sessionPolicy = new SessionPolicy(clone);//clone for element adding in callback
                    // The request is only raised for a non-zero callback handle. Policy cloning
                    // happens before any handler runs.
                    _connectionRequestReceived?.Invoke(null, new ConnectionRequestReceivedEventArgs(this, peerMac, sessionPolicy));
                }
            };
            int result = Interop.Mcf.Session.SetConnectionRequestReceivedCb(_handle, _connectionRequestReceivedCallback, IntPtr.Zero);
            if (result != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SetConnectionRequestReceivedCb. ret[" + result + "]");
                throw McfError.GetException(result);
            }
        }

        private void UnregisterConnectionRequestReceivedEvent()
        {
            CheckHandle();
            int ret = Interop.Mcf.Session.UnsetConnectionRequestReceivedCb(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.UnsetConnectionRequestReceivedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Sends a message to a peer.
        /// </summary>
        /// <param name="peerMac">The peer's MAC address.</param>
        /// <param name="message">The message to send.</param>
        public Task SendMessage(String peerMac, SessionMessage message)
        {
            CheckHandle();

            if (message == null || message.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("message is null");
            }
            McfParam.CheckParameter(peerMac);

            // This completion source is finished from the native send callback, not from the
            // SendMessage call itself.
            var task = new TaskCompletionSource<bool>();
            IntPtr userData;
            Interop.Mcf.Session.MessageSentCallback callback;

            lock (_callback_map)
            {
                // Taking and incrementing the id inside the lock gives concurrent sends distinct
                // keys. The first send uses 0, the next 1, and so on.
                userData = (IntPtr)(_requestId++);
                // key is the user data the native side returns. The entry removes itself after
                // completing, under the same lock used to add it.
                _callback_map[userData] = callback = (handle, msg, result, key) =>
                {
                    McfLogger.Info("SendMessage done. result[" + result + "]");
                    if (result != (int)McfError.MCF_ERROR_NONE)
                    {
                        // A non-zero native result faults the task with the exception mapped from
                        // that code. Zero completes it with true.
                        task?.SetException(McfError.GetException(result));
                    }
                    else
                    {
                        task?.SetResult(true);
                    }
                    lock (_callback_map)
                    {
                        _callback_map.Remove(key);
                    }
                };
            }

            // The delegate passed here is the one held in the map, so the map's reference keeps it
            // alive until the completion runs.
            int ret = Interop.Mcf.Session.SendMessage(_handle, peerMac, message.GetHandle(), callback, userData);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SendMessage. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
            // The returned task completes only when the native send callback reports a result.
            return task.Task;
        }

        /// <summary>
        /// Occurs when a message from a peer is received.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                if (_messageReceived == null)
                {
                    RegisterMessageReceivedEvent();
                }
                _messageReceived += value;
            }
            remove
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                _messageReceived -= value;
                if (_messageReceived == null)
                {
                    UnregisterMessageReceivedEvent();
                }
            }
        }

        private event EventHandler<MessageReceivedEventArgs> _messageReceived;

        private void RegisterMessageReceivedEvent()
        {
            CheckHandle();
            _messageReceivedCallback = (handle, peerMac, data, len, userData) =>
            {
                byte[] msg = null;
                // A zero-length message reaches handlers as a null Message, not an empty array.
                if (len > 0)
                {
                    msg = new byte[len];
                    // The native buffer is copied into a managed array before handlers run.
                    // Handlers never see the native pointer.
                    Marshal.Copy(data, msg, 0, (int)len);
                }
                _messageReceived?.Invoke(null, new MessageReceivedEventArgs(this, peerMac, msg));
            };
            int result = Interop.Mcf.Session.SetMessageReceivedCb(_handle, _messageReceivedCallback, IntPtr.Zero);
            if (result != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SetMessageReceivedCb. ret[" + result + "]");
                throw McfError.GetException(result);
            }
        }

        private void UnregisterMessageReceivedEvent()
        {
            CheckHandle();
            int ret = Interop.Mcf.Session.UnsetMessageReceivedCb(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.UnsetMessageReceivedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Occurs when a file information is received.
        /// </summary>
        public event EventHandler<FileInfoReceivedEventArgs> FileInfoReceived
        {
            add
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                if (_fileInfoReceived == null)
                {
                    RegisterFileInfoReceivedEvent();
                }
                _fileInfoReceived += value;
            }
            remove
            {
                if (_handle == (IntPtr)0)
                {
                    return;
                }
                _fileInfoReceived -= value;
                if (_fileInfoReceived == null)
                {
                    UnregisterFileInfoReceivedEvent();
                }
            }
        }

        private event EventHandler<FileInfoReceivedEventArgs> _fileInfoReceived;

        private void RegisterFileInfoReceivedEvent()
        {
            CheckHandle();
            _fileInfoReceivedCallback = (handle, fileHandle, userData) =>
            {
                IntPtr clone;
                // The received file handle is cloned. Handlers get a File built on the clone
                // together with the session handle from the callback.
                int ret = Interop.Mcf.File.Clone(fileHandle, out clone);
                if (ret != (int)McfError.MCF_ERROR_NONE)
                {
                    McfLogger.Error("Interop.Mcf.File.Clone. result[" + ret + "]");
                    return;
                }
                _fileInfoReceived?.Invoke(null, new FileInfoReceivedEventArgs(this, new File(clone, handle)));
            };
            int result = Interop.Mcf.Session.SetFileInfoReceivedCb(_handle, _fileInfoReceivedCallback, IntPtr.Zero);
            if (result != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SetFileInfoReceivedCb. ret[" + result + "]");
                throw McfError.GetException(result);
            }
        }

        private void UnregisterFileInfoReceivedEvent()
        {
            CheckHandle();
            int ret = Interop.Mcf.Session.UnsetFileInfoReceivedCb(_handle);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.UnsetFileInfoReceivedCb. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Sends the file to receiver.
        /// </summary>
        /// <param name="peerMac">The peer's MAC address.</param>
        /// <param name="file">File instance to be sent.</param>
        public void SendFile(String peerMac, File file)
        {
            CheckHandle();
            McfParam.CheckParameter(peerMac);
            // peerMac is checked before the file, so a call with both invalid reports peerMac.
            if (file == null || file.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("file is null");
            }

            int ret = Interop.Mcf.Session.SendFile(_handle, peerMac, file.GetHandle());
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.SendFile. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Cancel file sending.
        /// </summary>
        /// <param name="file">File instance want to cancel.</param>
        public void CancelFile(File file)
        {
            if (file == null || file.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("file is null");
            }

            int ret = Interop.Mcf.File.CancelFile(_handle, file.GetHandle());
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.File.CancelFile. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Response the file received notification.
        /// </summary>
        /// <param name="file">File instance to be received.</param>
        /// <param name="confirm">The response value.</param>
        /// <param name="filePath">Save path for receiving file</param>
        public void ResponseReceiveFile(File file, FileConfirm confirm, String filePath)
        {
            CheckHandle();
            // filePath is checked before the file.
            McfParam.CheckParameter(filePath);
            if (file == null || file.GetHandle() == (IntPtr)0)
            {
                throw new ArgumentException("file is null");
            }

            int ret = Interop.Mcf.Session.ResponseReceiveFile(_handle, file.GetHandle(), (int)confirm, filePath, IntPtr.Zero);
            if (ret != (int)McfError.MCF_ERROR_NONE)
            {
                McfLogger.Error("Interop.Mcf.Session.ResponseReceiveFile. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Idempotent: only the first call sets the flag, and later calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // An explicit Dispose closes a session still open, which releases the native handle
            // and its callbacks. A failed close throws and leaves the session undisposed.
            if (disposing && _handle != (IntPtr)0)
            {
                Close();
            }
            _disposed = true;
        }
    }

    /// <summary>
    /// This class provides the data and the event that are related to the session.StatusChanged event.
    /// </summary>
    public class SessionStatusChangedEventArgs : EventArgs
    {
        private Session _session;
        private SessionStatus _status = SessionStatus.Invalid;

        internal SessionStatusChangedEventArgs(Session session, SessionStatus status)
        {
            _session = session;
            _status = status;
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get
            {
                return _session;
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public SessionStatus Status
        {
            get
            {
                return _status;
            }
        }
    }

    /// <summary>
    /// This class provides the data and the event that are related to the session.PeerStatusChanged event.
    /// </summary>
    public class PeerStatusChangedEventArgs : EventArgs
    {
        private Session _session;
        private String _peerMac;
        private PeerStatus _status = PeerStatus.Disconnected;

        internal PeerStatusChangedEventArgs(Session session, String peerMac, PeerStatus status)
        {
            _session = session;
            _peerMac = peerMac;
            _status = status;
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get
            {
                return _session;
            }
        }

        /// <summary>Gets the peer MAC address.</summary>
        /// <value>The MAC address.</value>
        public String PeerMac
        {
            get
            {
                return _peerMac;
            }
        }


        /// <summary>
        /// Gets the peer status.
        /// </summary>
        /// <value>The status.</value>
        public PeerStatus PeerStatus
        {
            get
            {
                return _status;
            }
        }
    }

    /// <summary>
    /// This class provides the data and the event that are related to the session.ConnectionRequestReceived event.
    /// </summary>
    public class ConnectionRequestReceivedEventArgs : EventArgs
    {
        private Session _session;
        private String _peerMac;
        private SessionPolicy _policy;

        internal ConnectionRequestReceivedEventArgs(Session session, String peerMac, SessionPolicy policy)
        {
            _session = session;
            _peerMac = peerMac;
            _policy = policy;
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get
            {
                return _session;
            }
        }

        /// <summary>Gets the peer MAC address.</summary>
        /// <value>The MAC address.</value>
        public String PeerMac
        {
            get
            {
                return _peerMac;
            }
        }

        /// <summary>
        /// Gets the peer policy.
        /// </summary>
        /// <value>The session policy.</value>
        public SessionPolicy Policy
        {
            get
            {
                return _policy;
            }
        }
    }

    /// <summary>
    /// This class provides the data and the event that are related to the session.MessageReceived event.
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        private Session _session;
        private String _peerMac;
        private byte[] _message;

        internal MessageReceivedEventArgs(Session session, String peerMac, byte[] message)
        {
            _session = session;
            _peerMac = peerMac;
            _message = message;
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get
            {
                return _session;
            }
        }

        /// <summary>Gets the peer MAC address.</summary>
        /// <value>The MAC address.</value>
        public String PeerMac
        {
            get
            {
                return _peerMac;
            }
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public byte[] Message
        {
            get
            {
                return _message;
            }
        }
    }

    /// <summary>
    /// This class provides the data and the event that are related to the session.FileInfoReceived event.
    /// </summary>
    public class FileInfoReceivedEventArgs : EventArgs
    {
        private Session _session;
        private File _file;

        internal FileInfoReceivedEventArgs(Session session, File file)
        {
            _session = session;
            _file = file;
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get
            {
                return _session;
            }
        }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <value>The file information.</value>
        public File File
        {
            get
            {
                return _file;
            }
        }
    }

    /// <summary>
    /// This class provides the data and the event that are related to the session.FileStatusUpdated event.
    /// </summary>
    public class FileStatusUpdatedEventArgs : EventArgs
    {
        private Session _session;
        private File _file;
        private FileStatus _status;
        private double _progress;

        internal FileStatusUpdatedEventArgs(Session session, File file, FileStatus status, double progress)
        {
            _session = session;
            _file = file;
            _status = status;
            _progress = progress;
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session
        {
            get
            {
                return _session;
            }
        }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <value>The file information.</value>
        public File File
        {
            get
            {
                return _file;
            }
        }

        /// <summary>
        /// Gets the file status.
        /// </summary>
        /// <value>The status.</value>
        public FileStatus Status
        {
            get
            {
                return _status;
            }
        }

        /// <summary>
        /// Gets the file progress.
        /// </summary>
        /// <value>The progress.</value>
        public double Progress
        {
            get
            {
                return _progress;
            }
        }
    }
}
