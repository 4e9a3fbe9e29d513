/*
 * Static wrappers, grouped by native object kind, that hand every call to McfNative: framework
 * set-up, Service handles for discovery, context, commands and messages, Session connections to
 * peers, Device queries, and helper objects for policies, messages, commands and files. Native
 * objects stay opaque IntPtr handles, and out strings and buffers come back as raw pointers for
 * the caller to read. Create, Open and Clone each have a matching Destroy or Close here; the
 * wrappers keep no record of handles, so pairing those calls is up to the caller. Every callback
 * is converted to the native delegate type through callback.Invoke.
 */
using System;
using Native = global::McfNative;

/// <summary>
/// The binding's entry points into the multi-device framework. Each call passes its arguments to
/// the framework as they are and returns the framework's result code; callbacks come back on the
/// application's main loop.
/// </summary>
internal static partial class Interop
{
    internal static partial class Mcf
    {
        /// <summary>
        /// status reaches the handler as a raw int; no enum mapping happens here.
        /// </summary>
        internal delegate void ConnectionStatusChangedCallback(int status, IntPtr userData);

        /// <summary>
        /// callback.Invoke is a method-group conversion to the native delegate type, so a null
        /// callback throws NullReferenceException here before the framework is reached, and
        /// changing this delegate's parameters without the native one stops the build; the same
        /// holds for every callback wrapper below.
        /// </summary>
        internal static int Initialize(ConnectionStatusChangedCallback callback, IntPtr userData) => Native.Framework.Initialize(callback.Invoke, userData);
        internal static int Deinitialize() => Native.Framework.Deinitialize();

        /// <summary>
        /// Every call here except Create and GetThisDevice takes a handle that Create returns.
        /// </summary>
        internal static class Service
        {
            /// <summary>
            /// Shared by Register, SendCommand, SendSimpleMessage and SendInstantMessage, each of
            /// which gets a result int through it besides the code it returns.
            /// </summary>
            internal delegate void HandleCallback(IntPtr handle, int result, IntPtr userData);
            internal delegate void StateChangedCallback(IntPtr handle, int state, IntPtr userData);
            internal delegate void CommandReceivedCallback(IntPtr command, IntPtr userData);
            /// <summary>
            /// The bool the handler returns goes back to the framework unchanged; the two foreach
            /// callbacks are the only ones here with a return value.
            /// </summary>
            internal delegate bool ForeachFoundDeviceCallback(IntPtr device, IntPtr userData);
            internal delegate void DeviceFoundCallback(IntPtr device, IntPtr userData);
            internal delegate void DeviceLostCallback(IntPtr device, IntPtr userData);
            /// <summary>
            /// data arrives as a raw pointer with a separate int len, not as a managed array, so
            /// the handler reads the bytes from the pointer itself; only address is marshalled to a
            /// string.
            /// </summary>
            internal delegate void SimpleMessageReceivedCallback(string address, IntPtr data, int len, IntPtr userData);
            internal delegate void ContextChangedCallback(IntPtr device, IntPtr userData);
            internal delegate bool ForeachNearbyDeviceCallback(IntPtr device, IntPtr userData);
            /// <summary>
            /// Unlike the simple-message callback, every field except userData arrives as a string.
            /// </summary>
            internal delegate void InstantMessageReceivedCallback(string address, string action, string extra, IntPtr userData);
            internal delegate void NearbyDeviceFoundCallback(IntPtr device, IntPtr userData);
            internal delegate void NearbyDeviceLostCallback(IntPtr device, IntPtr userData);

            /// <summary>
            /// type is passed as a raw int; the new handle comes back through the out parameter,
            /// next to the returned code.
            /// </summary>
            internal static int Create(int type, out IntPtr handle) => Native.Service.Create(type, out handle);
            internal static int Destroy(IntPtr handle) => Native.Service.Destroy(handle);
            internal static int Register(IntPtr handle, HandleCallback callback, IntPtr userData) => Native.Service.Register(handle, callback.Invoke, userData);
            internal static int Unregister(IntPtr handle) => Native.Service.Unregister(handle);
            internal static int GetState(IntPtr handle, out int state) => Native.Service.GetState(handle, out state);
            internal static int SetStateChangedCb(IntPtr handle, StateChangedCallback callback, IntPtr userData) => Native.Service.SetStateChangedCb(handle, callback.Invoke, userData);
            internal static int UnsetStateChangedCb(IntPtr handle) => Native.Service.UnsetStateChangedCb(handle);
            internal static int SetAppId(IntPtr handle, int appId) => Native.Service.SetAppId(handle, appId);
            internal static int StartDiscovery(IntPtr handle) => Native.Service.StartDiscovery(handle);
            internal static int StopDiscovery(IntPtr handle) => Native.Service.StopDiscovery(handle);
            /// <summary>
            /// context and len are passed separately and the wrapper never compares len with
            /// context.Length, so the caller keeps them in agreement; AddPersistentContext works
            /// the same way.
            /// </summary>
            internal static int UpdateContext(IntPtr handle, int type, byte[] context, int len) => Native.Service.UpdateContext(handle, type, context, len);
            internal static int RemoveContext(IntPtr handle, int type) => Native.Service.RemoveContext(handle, type);
            internal static int AddPersistentContext(IntPtr handle, int type, byte[] context, int len) => Native.Service.AddPersistentContext(handle, type, context, len);
            internal static int RemovePersistentContext(IntPtr handle, int type) => Native.Service.RemovePersistentContext(handle, type);
            /// <summary>
            /// command is an opaque handle passed as given, like those Command.Create returns.
            /// </summary>
            internal static int SendCommand(IntPtr handle, IntPtr command, HandleCallback callback, IntPtr userData) => Native.Service.SendCommand(handle, command, callback.Invoke, userData);
            internal static int SetCommandReceivedCb(IntPtr handle, CommandReceivedCallback callback, IntPtr userData) => Native.Service.SetCommandReceivedCb(handle, callback.Invoke, userData);
            internal static int UnsetCommandReceivedCb(IntPtr handle) => Native.Service.UnsetCommandReceivedCb(handle);
            internal static int ForeachFoundDevice(IntPtr handle, ForeachFoundDeviceCallback callback, IntPtr userData) => Native.Service.ForeachFoundDevice(handle, callback.Invoke, userData);
            /// <summary>
            /// Takes no service handle, unlike the rest of Service.
            /// </summary>
            internal static int GetThisDevice(out IntPtr device) => Native.Service.GetThisDevice(out device);
            /// <summary>
            /// The device is looked up by an address string on the given service handle.
            /// </summary>
            internal static int GetMyDevice(IntPtr handle, string address, out IntPtr device) => Native.Service.GetMyDevice(handle, address, out device);
            internal static int SetDeviceFoundCb(IntPtr handle, DeviceFoundCallback callback, IntPtr userData) => Native.Service.SetDeviceFoundCb(handle, callback.Invoke, userData);
            internal static int UnsetDeviceFoundCb(IntPtr handle) => Native.Service.UnsetDeviceFoundCb(handle);
            internal static int SetDeviceLostCb(IntPtr handle, DeviceLostCallback callback, IntPtr userData) => Native.Service.SetDeviceLostCb(handle, callback.Invoke, userData);
            internal static int UnsetDeviceLostCb(IntPtr handle) => Native.Service.UnsetDeviceLostCb(handle);
            /// <summary>
            /// message is an opaque handle, like those SimpleMessage.Create returns;
            /// SendInstantMessage below has the same shape.
            /// </summary>
            internal static int SendSimpleMessage(IntPtr handle, IntPtr message, HandleCallback callback, IntPtr userData) => Native.Service.SendSimpleMessage(handle, message, callback.Invoke, userData);
            internal static int SetSimpleMessageReceivedCb(IntPtr handle, SimpleMessageReceivedCallback callback, IntPtr userData) => Native.Service.SetSimpleMessageReceivedCb(handle, callback.Invoke, userData);
            internal static int UnsetSimpleMessageReceivedCb(IntPtr handle) => Native.Service.UnsetSimpleMessageReceivedCb(handle);
            internal static int SetContextChangedCb(IntPtr handle, ContextChangedCallback callback, IntPtr userData) => Native.Service.SetContextChangedCb(handle, callback.Invoke, userData);
            internal static int UnsetContextChangedCb(IntPtr handle) => Native.Service.UnsetContextChangedCb(handle);
            internal static int ForeachNearbyDevice(IntPtr handle, ForeachNearbyDeviceCallback callback, IntPtr userData) => Native.Service.ForeachNearbyDevice(handle, callback.Invoke, userData);
            internal static int SendInstantMessage(IntPtr handle, IntPtr message, HandleCallback callback, IntPtr userData) => Native.Service.SendInstantMessage(handle, message, callback.Invoke, userData);
            internal static int SetInstantMessageReceivedCb(IntPtr handle, InstantMessageReceivedCallback callback, IntPtr userData) => Native.Service.SetInstantMessageReceivedCb(handle, callback.Invoke, userData);
            internal static int UnsetInstantMessageReceivedCb(IntPtr handle) => Native.Service.UnsetInstantMessageReceivedCb(handle);
            internal static int SetNearbyDeviceFoundCb(IntPtr handle, NearbyDeviceFoundCallback callback, IntPtr userData) => Native.Service.SetNearbyDeviceFoundCb(handle, callback.Invoke, userData);
            internal static int UnsetNearbyDeviceFoundCb(IntPtr handle) => Native.Service.UnsetNearbyDeviceFoundCb(handle);
            internal static int SetNearbyDeviceLostCb(IntPtr handle, NearbyDeviceLostCallback callback, IntPtr userData) => Native.Service.SetNearbyDeviceLostCb(handle, callback.Invoke, userData);
            internal static int UnsetNearbyDeviceLostCb(IntPtr handle) => Native.Service.UnsetNearbyDeviceLostCb(handle);
            /// <summary>
            /// scanDuty goes through as a raw int; no range is checked here.
            /// </summary>
            internal static int SetScanDuty(IntPtr handle, int scanDuty) => Native.Service.SetScanDuty(handle, scanDuty);
            /// <summary>
            /// Returns the address as an IntPtr, not a string, so the caller converts it;
            /// DeviceIdHolder has a variant that needs no service handle.
            /// </summary>
            internal static int GetDeviceAddress(IntPtr handle, int id, out IntPtr address) => Native.Service.GetDeviceAddress(handle, id, out address);
        }

        /// <summary>
        /// A session is opened on a Service handle and ended with Close; every other call takes
        /// that session, and peers are named by peerMac strings.
        /// </summary>
        internal static class Session
        {
            internal delegate void StatusChangedCallback(IntPtr handle, int status, IntPtr userData);
            internal delegate void PeerStatusChangedCallback(IntPtr handle, string peerMac, int status, IntPtr userData);
            internal delegate void ConnectionRequestReceivedCallback(IntPtr handle, string peerMac, IntPtr policy, IntPtr userData);
            /// <summary>
            /// len here is a uint, while the Service message callback uses int.
            /// </summary>
            internal delegate void MessageReceivedCallback(IntPtr handle, string peerMac, IntPtr data, uint len, IntPtr userData);
            internal delegate void FileInfoReceivedCallback(IntPtr handle, IntPtr file, IntPtr userData);
            internal delegate void MessageSentCallback(IntPtr handle, IntPtr message, int result, IntPtr userData);

            internal static int Open(IntPtr service, out IntPtr session) => Native.Session.Open(service, out session);
            internal static int Close(IntPtr session) => Native.Session.Close(session);
            /// <summary>
            /// Each Set…Cb in this class has an Unset…Cb that takes only the session.
            /// </summary>
            internal static int SetStatusChangedCb(IntPtr session, StatusChangedCallback callback, IntPtr userData) => Native.Session.SetStatusChangedCb(session, callback.Invoke, userData);
            internal static int UnsetStatusChangedCb(IntPtr session) => Native.Session.UnsetStatusChangedCb(session);
            internal static int SetPeerStatusChangedCb(IntPtr session, PeerStatusChangedCallback callback, IntPtr userData) => Native.Session.SetPeerStatusChangedCb(session, callback.Invoke, userData);
            internal static int UnsetPeerStatusChangedCb(IntPtr session) => Native.Session.UnsetPeerStatusChangedCb(session);
            /// <summary>
            /// Two separate out codes: the framework's fail reason and an app-specific one.
            /// </summary>
            internal static int GetFailReason(IntPtr session, out int reason) => Native.Session.GetFailReason(session, out reason);
            internal static int GetAppSpecificFailReason(IntPtr session, out int reason) => Native.Session.GetAppSpecificFailReason(session, out reason);
            /// <summary>
            /// policy is an opaque handle, like those SessionPolicy.Create returns; the request,
            /// response, accept and deny calls all take one.
            /// </summary>
            internal static int RequestConnection(IntPtr session, string peerMac, IntPtr policy) => Native.Session.RequestConnection(session, peerMac, policy);
            /// <summary>
            /// confirm is a raw int, as in DenyConnection and ResponseReceiveFile.
            /// </summary>
            internal static int ResponseConnection(IntPtr session, string peerMac, int confirm, IntPtr policy) => Native.Session.ResponseConnection(session, peerMac, confirm, policy);
            internal static int AcceptConnection(IntPtr session, string peerMac, IntPtr policy) => Native.Session.AcceptConnection(session, peerMac, policy);
            internal static int DenyConnection(IntPtr session, string peerMac, int confirm, IntPtr policy) => Native.Session.DenyConnection(session, peerMac, confirm, policy);
            /// <summary>
            /// peerIp comes back as a raw pointer for the caller to convert.
            /// </summary>
            internal static int GetPeerIp(IntPtr session, string peerMac, out IntPtr peerIp) => Native.Session.GetPeerIp(session, peerMac, out peerIp);
            internal static int GetConnectedWifiType(IntPtr session, out int type) => Native.Session.GetConnectedWifiType(session, out type);
            internal static int GetNetworkRole(IntPtr session, out int role) => Native.Session.GetNetworkRole(session, out role);
            internal static int Disconnect(IntPtr session, string peerMac) => Native.Session.Disconnect(session, peerMac);
            /// <summary>
            /// Unlike Disconnect, takes no peer.
            /// </summary>
            internal static int DisconnectAll(IntPtr session) => Native.Session.DisconnectAll(session);
            internal static int SetConnectionRequestReceivedCb(IntPtr session, ConnectionRequestReceivedCallback callback, IntPtr userData) => Native.Session.SetConnectionRequestReceivedCb(session, callback.Invoke, userData);
            internal static int UnsetConnectionRequestReceivedCb(IntPtr session) => Native.Session.UnsetConnectionRequestReceivedCb(session);
            internal static int SendMessage(IntPtr session, string peerMac, IntPtr message, MessageSentCallback callback, IntPtr userData) => Native.Session.SendMessage(session, peerMac, message, callback.Invoke, userData);
            internal static int SetMessageReceivedCb(IntPtr session, MessageReceivedCallback callback, IntPtr userData) => Native.Session.SetMessageReceivedCb(session, callback.Invoke, userData);
            internal static int UnsetMessageReceivedCb(IntPtr session) => Native.Session.UnsetMessageReceivedCb(session);
            internal static int SetFileInfoReceivedCb(IntPtr session, FileInfoReceivedCallback callback, IntPtr userData) => Native.Session.SetFileInfoReceivedCb(session, callback.Invoke, userData);
            internal static int UnsetFileInfoReceivedCb(IntPtr session) => Native.Session.UnsetFileInfoReceivedCb(session);
            internal static int SendFile(IntPtr session, string peerMac, IntPtr file) => Native.Session.SendFile(session, peerMac, file);
            /// <summary>
            /// Takes userData but no callback; confirm and filePath are passed unchanged.
            /// </summary>
            internal static int ResponseReceiveFile(IntPtr session, IntPtr file, int confirm, string filePath, IntPtr userData) => Native.Session.ResponseReceiveFile(session, file, confirm, filePath, userData);
        }

        internal static class Device
        {
            internal delegate void CheckApStatusCallback(IntPtr device, int result, int state, IntPtr userData);
            /// <summary>
            /// appVersion and frameworkVersion come as long while platformVersion is an int; result
            /// is a raw int.
            /// </summary>
            internal delegate void CheckVersionCallback(IntPtr device, int result, long appVersion, long frameworkVersion, int platformVersion, IntPtr userData);

            /// <summary>
            /// The clone is a separate handle that needs its own Destroy.
            /// </summary>
            internal static int Clone(IntPtr device, out IntPtr clone) => Native.Device.Clone(device, out clone);
            internal static int Destroy(IntPtr device) => Native.Device.Destroy(device);
            internal static int GetType(IntPtr device, out int type) => Native.Device.GetType(device, out type);
            internal static int GetName(IntPtr device, out IntPtr name) => Native.Device.GetName(device, out name);
            internal static int GetModelName(IntPtr device, out IntPtr name) => Native.Device.GetModelName(device, out name);
            internal static int GetAddress(IntPtr device, out IntPtr address) => Native.Device.GetAddress(device, out address);
            internal static int GetId(IntPtr device, out int id) => Native.Device.GetId(device, out id);
            /// <summary>
            /// The context arrives as a pointer with a separate len; GetContext also takes a
            /// service type and a context type.
            /// </summary>
            internal static int GetRawContext(IntPtr device, out IntPtr context, out int len) => Native.Device.GetRawContext(device, out context, out len);
            internal static int GetContext(IntPtr device, int serviceType, int contextType, out IntPtr context, out int len) => Native.Device.GetContext(device, serviceType, contextType, out context, out len);
            internal static int GetFrameVersion(IntPtr device, out int version) => Native.Device.GetFrameVersion(device, out version);
            internal static int GetScreenState(IntPtr device, out int state) => Native.Device.GetScreenState(device, out state);
            internal static int GetWiFiState(IntPtr device, out int state) => Native.Device.GetWiFiState(device, out state);
            internal static int CheckApStatus(IntPtr device, CheckApStatusCallback callback, IntPtr userData) => Native.Device.CheckApStatus(device, callback.Invoke, userData);
            internal static int CheckVersion(IntPtr device, CheckVersionCallback callback, IntPtr userData) => Native.Device.CheckVersion(device, callback.Invoke, userData);
        }

        /// <summary>
        /// Converts between an int device ID and an address without any service handle.
        /// </summary>
        internal static class DeviceIdHolder
        {
            internal static int GetDeviceAddress(int id, out IntPtr address) => Native.DeviceIdHolder.GetDeviceAddress(id, out address);
            /// <summary>
            /// The address goes in as a string and the id comes out as an int; GetDeviceAddress
            /// goes the other way and returns the address as a pointer.
            /// </summary>
            internal static int GetDeviceId(string address, out int id) => Native.DeviceIdHolder.GetDeviceId(address, out id);
        }

        /// <summary>
        /// Policy handles come from Create or Clone and go back through Destroy; the getters and
        /// setters work on the raw handle.
        /// </summary>
        internal static class SessionPolicy
        {
            internal static int Create(out IntPtr policy) => Native.SessionPolicy.Create(out policy);
            internal static int Clone(IntPtr policy, out IntPtr clone) => Native.SessionPolicy.Clone(policy, out clone);
            internal static int Destroy(IntPtr policy) => Native.SessionPolicy.Destroy(policy);
            internal static int GetNetworkType(IntPtr policy, out int type) => Native.SessionPolicy.GetNetworkType(policy, out type);
            internal static int SetNetworkType(IntPtr policy, int type) => Native.SessionPolicy.SetNetworkType(policy, type);
            internal static int GetNetworkTopology(IntPtr policy, out int topology) => Native.SessionPolicy.GetNetworkTopology(policy, out topology);
            internal static int SetNetworkTopology(IntPtr policy, int topology) => Native.SessionPolicy.SetNetworkTopology(policy, topology);
            internal static int GetRequiredWiFiInterface(IntPtr policy, out int type) => Native.SessionPolicy.GetRequiredWiFiInterface(policy, out type);
            internal static int IsWiFiInterfaceConnected(IntPtr policy, out bool connected) => Native.SessionPolicy.IsWiFiInterfaceConnected(policy, out connected);
            internal static int GetDisconnectableWiFiInterface(IntPtr policy, out int type) => Native.SessionPolicy.GetDisconnectableWiFiInterface(policy, out type);
            /// <summary>
            /// availableInterfaces and count are passed separately, and the wrapper doesn't check
            /// count against the array's length; connectedInterfaces is a raw int.
            /// </summary>
            internal static int SetDesiredWiFiInterfaces(IntPtr policy, int connectedInterfaces, int[] availableInterfaces, int count) => Native.SessionPolicy.SetDesiredWiFiInterfaces(policy, connectedInterfaces, availableInterfaces, count);
        }

        internal static class SessionMessage
        {
            /// <summary>
            /// The bytes and len are passed as given, and the handle comes back through the out
            /// parameter.
            /// </summary>
            internal static int Create(byte[] message, int len, out IntPtr handle) => Native.SessionMessage.Create(message, len, out handle);
            internal static int Destroy(IntPtr handle) => Native.SessionMessage.Destroy(handle);
            /// <summary>
            /// Both setters take raw ints.
            /// </summary>
            internal static int SetType(IntPtr handle, int type) => Native.SessionMessage.SetType(handle, type);
            internal static int SetTrafficType(IntPtr handle, int type) => Native.SessionMessage.SetTrafficType(handle, type);
        }

        internal static class SimpleMessage
        {
            /// <summary>
            /// address, bytes and len are passed unchanged; InstantMessage.Create below has the
            /// same shape.
            /// </summary>
            internal static int Create(string address, byte[] message, int len, out IntPtr handle) => Native.SimpleMessage.Create(address, message, len, out handle);
            internal static int Destroy(IntPtr handle) => Native.SimpleMessage.Destroy(handle);
        }

        internal static class InstantMessage
        {
            internal static int Create(string address, byte[] message, int len, out IntPtr handle) => Native.InstantMessage.Create(address, message, len, out handle);
            internal static int Destroy(IntPtr handle) => Native.InstantMessage.Destroy(handle);
        }

        internal static class Command
        {
            /// <summary>
            /// address, type, id and payload with its len go in unchanged; the getters below return
            /// the address and payload as raw pointers.
            /// </summary>
            internal static int Create(string address, int type, int id, byte[] payload, int len, out IntPtr handle) => Native.Command.Create(address, type, id, payload, len, out handle);
            internal static int Destroy(IntPtr handle) => Native.Command.Destroy(handle);
            internal static int GetAddress(IntPtr handle, out IntPtr address) => Native.Command.GetAddress(handle, out address);
            internal static int GetType(IntPtr handle, out int type) => Native.Command.GetType(handle, out type);
            internal static int GetId(IntPtr handle, out int id) => Native.Command.GetId(handle, out id);
            internal static int GetPayload(IntPtr handle, out IntPtr payload, out int len) => Native.Command.GetPayload(handle, out payload, out len);
        }

        internal static class File
        {
            /// <summary>
            /// status is a raw int and progress a double, reported for a session and file together.
            /// </summary>
            internal delegate void FileStatusUpdatedCallback(IntPtr session, IntPtr file, int status, double progress, IntPtr userData);

            /// <summary>
            /// info and len are passed unchanged, like the other byte-array wrappers.
            /// </summary>
            internal static int Create(string path, byte[] info, int len, out IntPtr handle) => Native.File.Create(path, info, len, out handle);
            internal static int Clone(IntPtr file, out IntPtr clone) => Native.File.Clone(file, out clone);
            internal static int Destroy(IntPtr file) => Native.File.Destroy(file);
            internal static int GetSequence(IntPtr file, out int sequence) => Native.File.GetSequence(file, out sequence);
            /// <summary>
            /// size is a long, unlike the int lengths elsewhere.
            /// </summary>
            internal static int GetSize(IntPtr file, out long size) => Native.File.GetSize(file, out size);
            internal static int GetInfo(IntPtr file, out IntPtr info, out int len) => Native.File.GetInfo(file, out info, out len);
            /// <summary>
            /// The handler is set per session and file pair, and Unset and CancelFile take the same
            /// pair.
            /// </summary>
            internal static int SetFileStatusUpdatedCb(IntPtr session, IntPtr file, FileStatusUpdatedCallback callback, IntPtr userData) => Native.File.SetFileStatusUpdatedCb(session, file, callback.Invoke, userData);
            internal static int UnsetFileStatusUpdatedCb(IntPtr session, IntPtr file) => Native.File.UnsetFileStatusUpdatedCb(session, file);
            internal static int CancelFile(IntPtr session, IntPtr file) => Native.File.CancelFile(session, file);
        }
    }
}
