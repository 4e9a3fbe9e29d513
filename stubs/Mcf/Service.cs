// Stand-in for the native framework's service: register, state, app id, contexts (advertising),
// discovery of the other services of this process that advertise, and simple, instant and command
// messages between services of this process.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace McfNative
{
    internal sealed class ServiceRec
    {
        internal const int Unavailable = 0;
        internal const int Available = 1;
        internal const int Ready = 2;

        internal IntPtr Handle;
        internal int Type;
        internal int AppId;
        internal int ScanDuty;
        internal int State = Available;
        /// <summary>The device this service stands for while it is registered; null otherwise.</summary>
        internal DeviceRec Device;
        internal bool Discovering;
        internal readonly Dictionary<string, DeviceRec> Found = new Dictionary<string, DeviceRec>();
        internal SessionRec Session;

        internal Action<IntPtr, int, IntPtr> StateChanged;
        internal Action<IntPtr, IntPtr> CommandReceived;
        internal Action<IntPtr, IntPtr> DeviceFound;
        internal Action<IntPtr, IntPtr> DeviceLost;
        internal Action<IntPtr, IntPtr> NearbyDeviceFound;
        internal Action<IntPtr, IntPtr> NearbyDeviceLost;
        internal Action<IntPtr, IntPtr> ContextChanged;
        internal Action<string, IntPtr, int, IntPtr> SimpleMessageReceived;
        internal Action<string, string, string, IntPtr> InstantMessageReceived;
        internal readonly Dictionary<string, IntPtr> UserData = new Dictionary<string, IntPtr>();

        internal bool Advertising => State == Ready && Device != null && Device.Contexts.Count > 0;
    }

    public static class Service
    {
        private static ServiceRec Rec(IntPtr h) => Host.Get<ServiceRec>(h);

        public static int Create(int type, out IntPtr handle)
        {
            var s = new ServiceRec { Type = type };
            lock (Host.Sync) { Host.Services.Add(s); }
            handle = s.Handle = Host.Add(s);
            return Errors.None;
        }

        public static int Destroy(IntPtr handle)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            if (s.Device != null) Unregister(handle);
            lock (Host.Sync) { Host.Services.Remove(s); }
            Host.Remove(handle);
            return Errors.None;
        }

        public static int Register(IntPtr handle, Action<IntPtr, int, IntPtr> callback, IntPtr userData)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            lock (Host.Sync)
            {
                if (s.Device != null) return Errors.NotSupported;
                // A registered service stands for the first device no other registered service holds.
                int index = 0;
                while (Host.Services.Exists(o => o.Device != null && o.Device.Index == index)) index++;
                s.Device = DeviceRec.Of(index);
            }
            Host.Log("register " + s.Device.Address);
            Host.Post(() =>
            {
                SetState(s, ServiceRec.Ready);
                callback(handle, Errors.None, userData);
                Announce(s);
            });
            return Errors.None;
        }

        public static int Unregister(IntPtr handle)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            if (s.Device == null) return Errors.NotSupported;
            Detach(s, ServiceRec.Available);
            return Errors.None;
        }

        /// <summary>Ends the registration: the session's peers are let go, the device and its contexts
        /// (all but the persistent ones) are released, and the services that found it lose it.</summary>
        internal static void Detach(ServiceRec s, int state)
        {
            Host.Log("unregister " + s.Device?.Address);
            SessionRec session;
            lock (Host.Sync) { session = s.Session; s.Session = null; }
            if (session != null) Session.DisconnectAll(session.Handle);
            lock (Host.Sync)
            {
                if (s.Device != null)
                {
                    foreach (int type in new List<int>(s.Device.Contexts.Keys))
                    {
                        if (!s.Device.Persistent.Contains(type)) s.Device.Contexts.Remove(type);
                    }
                }
                s.Device = null;
                s.Discovering = false;
            }
            SetState(s, state);
            Announce(s);
        }

        internal static void SetState(ServiceRec s, int state)
        {
            lock (Host.Sync)
            {
                if (s.State == state) return;
                s.State = state;
            }
            Host.Post(() => s.StateChanged?.Invoke(s.Handle, state, Data(s, "state")));
        }

        public static int GetState(IntPtr handle, out int state)
        {
            var s = Rec(handle);
            state = s?.State ?? -1;
            return s == null ? Errors.InvalidParameter : Errors.None;
        }

        private static IntPtr Data(ServiceRec s, string key)
        {
            lock (Host.Sync) { return s.UserData.TryGetValue(key, out IntPtr d) ? d : IntPtr.Zero; }
        }

        private static int Set(IntPtr handle, string key, IntPtr userData, Action<ServiceRec> set)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            lock (Host.Sync) { set(s); s.UserData[key] = userData; }
            return Errors.None;
        }

        public static int SetStateChangedCb(IntPtr h, Action<IntPtr, int, IntPtr> cb, IntPtr d) => Set(h, "state", d, s => s.StateChanged = cb);
        public static int UnsetStateChangedCb(IntPtr h) => Set(h, "state", IntPtr.Zero, s => s.StateChanged = null);
        public static int SetCommandReceivedCb(IntPtr h, Action<IntPtr, IntPtr> cb, IntPtr d) => Set(h, "command", d, s => s.CommandReceived = cb);
        public static int UnsetCommandReceivedCb(IntPtr h) => Set(h, "command", IntPtr.Zero, s => s.CommandReceived = null);
        public static int SetDeviceFoundCb(IntPtr h, Action<IntPtr, IntPtr> cb, IntPtr d) => Set(h, "found", d, s => s.DeviceFound = cb);
        public static int UnsetDeviceFoundCb(IntPtr h) => Set(h, "found", IntPtr.Zero, s => s.DeviceFound = null);
        public static int SetDeviceLostCb(IntPtr h, Action<IntPtr, IntPtr> cb, IntPtr d) => Set(h, "lost", d, s => s.DeviceLost = cb);
        public static int UnsetDeviceLostCb(IntPtr h) => Set(h, "lost", IntPtr.Zero, s => s.DeviceLost = null);
        public static int SetNearbyDeviceFoundCb(IntPtr h, Action<IntPtr, IntPtr> cb, IntPtr d) => Set(h, "nearbyfound", d, s => s.NearbyDeviceFound = cb);
        public static int UnsetNearbyDeviceFoundCb(IntPtr h) => Set(h, "nearbyfound", IntPtr.Zero, s => s.NearbyDeviceFound = null);
        public static int SetNearbyDeviceLostCb(IntPtr h, Action<IntPtr, IntPtr> cb, IntPtr d) => Set(h, "nearbylost", d, s => s.NearbyDeviceLost = cb);
        public static int UnsetNearbyDeviceLostCb(IntPtr h) => Set(h, "nearbylost", IntPtr.Zero, s => s.NearbyDeviceLost = null);
        public static int SetContextChangedCb(IntPtr h, Action<IntPtr, IntPtr> cb, IntPtr d) => Set(h, "context", d, s => s.ContextChanged = cb);
        public static int UnsetContextChangedCb(IntPtr h) => Set(h, "context", IntPtr.Zero, s => s.ContextChanged = null);
        public static int SetSimpleMessageReceivedCb(IntPtr h, Action<string, IntPtr, int, IntPtr> cb, IntPtr d) => Set(h, "simple", d, s => s.SimpleMessageReceived = cb);
        public static int UnsetSimpleMessageReceivedCb(IntPtr h) => Set(h, "simple", IntPtr.Zero, s => s.SimpleMessageReceived = null);
        public static int SetInstantMessageReceivedCb(IntPtr h, Action<string, string, string, IntPtr> cb, IntPtr d) => Set(h, "instant", d, s => s.InstantMessageReceived = cb);
        public static int UnsetInstantMessageReceivedCb(IntPtr h) => Set(h, "instant", IntPtr.Zero, s => s.InstantMessageReceived = null);

        public static int SetAppId(IntPtr handle, int appId) => Set(handle, "appid", IntPtr.Zero, s => s.AppId = appId);
        public static int SetScanDuty(IntPtr handle, int duty) => Set(handle, "duty", IntPtr.Zero, s => s.ScanDuty = duty);

        public static int StartDiscovery(IntPtr handle)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            if (s.State != ServiceRec.Ready) return Errors.InvalidOperation;
            lock (Host.Sync) { s.Discovering = true; }
            Host.Log("start discovery " + s.Device?.Address);
            Host.Post(() => Discover(s));
            return Errors.None;
        }

        public static int StopDiscovery(IntPtr handle)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            lock (Host.Sync) { s.Discovering = false; }
            Host.Log("stop discovery " + s.Device?.Address);
            return Errors.None;
        }

        /// <summary>Tells the discovering services what they now find and lose.</summary>
        private static void Announce(ServiceRec changed)
        {
            List<ServiceRec> all;
            lock (Host.Sync) { all = new List<ServiceRec>(Host.Services); }
            foreach (var s in all) if (s != changed && s.Discovering) Host.Post(() => Discover(s));
        }

        private static void Discover(ServiceRec s)
        {
            List<DeviceRec> found = new List<DeviceRec>(), lost = new List<DeviceRec>();
            lock (Host.Sync)
            {
                if (!s.Discovering) return;
                var now = new HashSet<string>();
                foreach (var o in Host.Services)
                {
                    if (o == s || o.Type != s.Type || !o.Advertising) continue;
                    now.Add(o.Device.Address);
                    if (s.Found.ContainsKey(o.Device.Address)) continue;
                    s.Found[o.Device.Address] = o.Device;
                    found.Add(o.Device);
                }
                foreach (var pair in new List<KeyValuePair<string, DeviceRec>>(s.Found))
                {
                    if (now.Contains(pair.Key)) continue;
                    s.Found.Remove(pair.Key);
                    lost.Add(pair.Value);
                }
            }
            foreach (var o in found)
            {
                DeviceIdHolder.IdOf(o.Address, true);
                Host.WithTemp(o, d => s.DeviceFound?.Invoke(d, Data(s, "found")));
                Host.WithTemp(o, d => s.NearbyDeviceFound?.Invoke(d, Data(s, "nearbyfound")));
            }
            foreach (var o in lost)
            {
                Host.WithTemp(o, d => s.DeviceLost?.Invoke(d, Data(s, "lost")));
                Host.WithTemp(o, d => s.NearbyDeviceLost?.Invoke(d, Data(s, "nearbylost")));
            }
        }

        private static int Foreach(IntPtr handle, Func<IntPtr, IntPtr, bool> callback, IntPtr userData)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            var devices = new List<DeviceRec>();
            lock (Host.Sync) { devices.AddRange(s.Found.Values); }
            foreach (var d in devices)
            {
                bool more = true;
                Host.WithTemp(d, h => more = callback(h, userData));
                if (!more) break;
            }
            return Errors.None;
        }

        public static int ForeachFoundDevice(IntPtr h, Func<IntPtr, IntPtr, bool> cb, IntPtr d) => Foreach(h, cb, d);
        public static int ForeachNearbyDevice(IntPtr h, Func<IntPtr, IntPtr, bool> cb, IntPtr d) => Foreach(h, cb, d);

        private static int Context(IntPtr handle, int type, byte[] context, int len, bool persistent, bool remove)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            if (context != null && (len < 0 || len > context.Length)) return Errors.InvalidParameter;
            if (s.Device == null) return Errors.InvalidOperation;
            lock (Host.Sync)
            {
                if (remove)
                {
                    if (persistent) s.Device.Persistent.Remove(type);
                    s.Device.Contexts.Remove(type);
                }
                else
                {
                    if (persistent) s.Device.Persistent.Add(type);
                    byte[] copy = new byte[context == null ? 0 : len];
                    if (context != null) Array.Copy(context, copy, len);
                    s.Device.Contexts[type] = copy;
                }
            }
            Announce(s);
            List<ServiceRec> all;
            lock (Host.Sync) { all = new List<ServiceRec>(Host.Services); }
            DeviceRec device = s.Device;
            Host.Log((remove ? "remove " : "add ") + (persistent ? "persistent " : "") + "context " + type + " " + device.Address);
            foreach (var o in all)
            {
                bool knows;
                lock (Host.Sync) { knows = o.Found.ContainsKey(device.Address); }
                if (o != s && knows) Host.Post(() => Host.WithTemp(device, d => o.ContextChanged?.Invoke(d, Data(o, "context"))));
            }
            return Errors.None;
        }

        public static int UpdateContext(IntPtr h, int type, byte[] context, int len) => Context(h, type, context, len, false, false);
        public static int RemoveContext(IntPtr h, int type) => Context(h, type, null, 0, false, true);
        public static int AddPersistentContext(IntPtr h, int type, byte[] context, int len) => Context(h, type, context, len, true, false);
        public static int RemovePersistentContext(IntPtr h, int type) => Context(h, type, null, 0, true, true);

        /// <summary>The device of this application: the first service's device.</summary>
        public static int GetThisDevice(out IntPtr device)
        {
            device = Device.NewHandle(DeviceRec.Of(0));
            return Errors.None;
        }

        /// <summary>The device that has the given address, among the devices this process knows.</summary>
        public static int GetMyDevice(IntPtr handle, string address, out IntPtr device)
        {
            device = IntPtr.Zero;
            if (Rec(handle) == null || string.IsNullOrEmpty(address)) return Errors.InvalidParameter;
            var o = Host.ServiceByAddress(address);
            if (o == null) return Errors.NoDevice;
            device = Device.NewHandle(o.Device);
            return Errors.None;
        }

        public static int GetDeviceAddress(IntPtr handle, int id, out IntPtr address)
        {
            address = IntPtr.Zero;
            if (Rec(handle) == null) return Errors.InvalidParameter;
            return DeviceIdHolder.GetDeviceAddress(id, out address);
        }

        /// <summary>Delivers to the registered service at the address; the sender's callback gets the result.</summary>
        private static int Send(IntPtr handle, string to, Action<string, ServiceRec> deliver, Action<IntPtr, int, IntPtr> callback, IntPtr userData)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            string from = s.Device?.Address;
            if (s.State != ServiceRec.Ready || from == null) return Errors.InvalidOperation;
            Host.Log("send " + from + " -> " + to);
            var peer = Host.ServiceByAddress(to);
            if (peer == null || peer.State != ServiceRec.Ready)
            {
                Host.Post(() => callback(handle, Errors.NoDevice, userData));
                return Errors.None;
            }
            Host.Post(() =>
            {
                deliver(from, peer);
                callback(handle, Errors.None, userData);
            });
            return Errors.None;
        }

        public static int SendSimpleMessage(IntPtr handle, IntPtr message, Action<IntPtr, int, IntPtr> callback, IntPtr userData)
        {
            var m = Host.Get<AddressedMessage>(message);
            if (m == null) return Errors.InvalidParameter;
            return Send(handle, m.Address, (from, peer) =>
            {
                IntPtr data = Memory.Bytes(m.Data, out int len);
                try { peer.SimpleMessageReceived?.Invoke(from, data, len, Data(peer, "simple")); }
                finally { Memory.Free(data); }
            }, callback, userData);
        }

        public static int SendInstantMessage(IntPtr handle, IntPtr message, Action<IntPtr, int, IntPtr> callback, IntPtr userData)
        {
            var m = Host.Get<AddressedMessage>(message);
            if (m == null) return Errors.InvalidParameter;
            return Send(handle, m.Address, (from, peer) =>
                peer.InstantMessageReceived?.Invoke(from, Encoding.UTF8.GetString(m.Data), "", Data(peer, "instant")), callback, userData);
        }

        public static int SendCommand(IntPtr handle, IntPtr command, Action<IntPtr, int, IntPtr> callback, IntPtr userData)
        {
            var c = Host.Get<CommandRec>(command);
            if (c == null) return Errors.InvalidParameter;
            return Send(handle, c.Address, (from, peer) =>
            {
                var received = new CommandRec { Address = from, Type = c.Type, Id = c.Id, Payload = c.Payload };
                Host.WithTemp(received, h => peer.CommandReceived?.Invoke(h, Data(peer, "command")));
            }, callback, userData);
        }
    }
}
