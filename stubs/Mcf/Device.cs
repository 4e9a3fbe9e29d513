// Stand-in for the native framework's device records and its device id table. Device n is the
// device of the n-th live service of this process; its values are device values (Tizen.DeviceStore):
// mcf/device<n>/address (else 02:00:00:00:00:<n+1>), /id (else the next free id), /name, /model, /type, /screen, /wifi,
// /frame_version, /app_version, /core_version, /platform_version, and /ap: the access point it is
// connected to (devices with the same value, empty included, share one access point).
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen;

namespace McfNative
{
    internal sealed class DeviceRec
    {
        internal readonly int Index;
        internal readonly Dictionary<int, byte[]> Contexts = new Dictionary<int, byte[]>();
        internal readonly HashSet<int> Persistent = new HashSet<int>();

        internal DeviceRec(int index)
        {
            Index = index;
            DeviceIdHolder.IdOf(Address, true, DeviceStore.GetInt(Key("id")));
        }

        private string Key(string name) => "mcf/device" + Index.ToString(CultureInfo.InvariantCulture) + "/" + name;

        internal string Address
        {
            get
            {
                string a = DeviceStore.GetString(Key("address"));
                return a.Length > 0 ? a : "02:00:00:00:00:" + (Index + 1).ToString("X2", CultureInfo.InvariantCulture);
            }
        }

        internal string Name => DeviceStore.GetString(Key("name"));
        internal string Model => DeviceStore.GetString(Key("model"));
        internal string Ap => DeviceStore.GetString(Key("ap"));
        internal int Type => DeviceStore.GetInt(Key("type"));
        internal int Screen => DeviceStore.Contains(Key("screen")) ? DeviceStore.GetInt(Key("screen")) : 1;
        internal int WiFi => DeviceStore.Contains(Key("wifi")) ? DeviceStore.GetInt(Key("wifi")) : 2;
        internal int FrameVersion => DeviceStore.GetInt(Key("frame_version"));
        internal long AppVersion => (long)DeviceStore.GetDouble(Key("app_version"));
        internal long CoreVersion => (long)DeviceStore.GetDouble(Key("core_version"));
        internal int PlatformVersion => DeviceStore.GetInt(Key("platform_version"));

        private static readonly Dictionary<int, DeviceRec> all = new Dictionary<int, DeviceRec>();

        internal static DeviceRec Of(int index)
        {
            lock (Host.Sync)
            {
                if (!all.TryGetValue(index, out DeviceRec d)) all[index] = d = new DeviceRec(index);
                return d;
            }
        }
    }

    public static class Device
    {
        private static DeviceRec Rec(IntPtr h) => Host.Get<DeviceRec>(h);

        internal static IntPtr NewHandle(DeviceRec d) => Host.Add(d);

        public static int Clone(IntPtr device, out IntPtr clone)
        {
            clone = IntPtr.Zero;
            var d = Rec(device);
            if (d == null) return Errors.InvalidParameter;
            clone = Host.Add(d);
            return Errors.None;
        }

        public static int Destroy(IntPtr device) => Host.Remove(device) ? Errors.None : Errors.InvalidParameter;

        private static int Int(IntPtr device, Func<DeviceRec, int> get, out int value)
        {
            var d = Rec(device);
            value = d == null ? 0 : get(d);
            return d == null ? Errors.InvalidParameter : Errors.None;
        }

        private static int Str(IntPtr device, Func<DeviceRec, string> get, out IntPtr value)
        {
            var d = Rec(device);
            value = d == null ? IntPtr.Zero : Memory.String(get(d));
            return d == null ? Errors.InvalidParameter : Errors.None;
        }

        public static int GetType(IntPtr device, out int type) => Int(device, d => d.Type, out type);
        public static int GetName(IntPtr device, out IntPtr name) => Str(device, d => d.Name, out name);
        public static int GetModelName(IntPtr device, out IntPtr name) => Str(device, d => d.Model, out name);
        public static int GetAddress(IntPtr device, out IntPtr address) => Str(device, d => d.Address, out address);
        public static int GetId(IntPtr device, out int id) => Int(device, d => DeviceIdHolder.IdOf(d.Address, true), out id);
        public static int GetFrameVersion(IntPtr device, out int version) => Int(device, d => d.FrameVersion, out version);
        public static int GetScreenState(IntPtr device, out int state) => Int(device, d => d.Screen, out state);
        public static int GetWiFiState(IntPtr device, out int state) => Int(device, d => d.WiFi, out state);

        /// <summary>All contexts the device advertises, one after another.</summary>
        public static int GetRawContext(IntPtr device, out IntPtr context, out int len)
        {
            context = IntPtr.Zero;
            len = 0;
            var d = Rec(device);
            if (d == null) return Errors.InvalidParameter;
            var all = new List<byte>();
            lock (Host.Sync) { foreach (var c in d.Contexts.Values) if (c != null) all.AddRange(c); }
            context = Memory.Bytes(all.ToArray(), out len);
            return Errors.None;
        }

        public static int GetContext(IntPtr device, int serviceType, int contextType, out IntPtr context, out int len)
        {
            context = IntPtr.Zero;
            len = 0;
            var d = Rec(device);
            if (d == null) return Errors.InvalidParameter;
            byte[] c;
            lock (Host.Sync) { if (!d.Contexts.TryGetValue(contextType, out c)) return Errors.NoData; }
            context = Memory.Bytes(c, out len);
            return Errors.None;
        }

        /// <summary>State 0 when the device is on this device's access point, else 1.</summary>
        public static int CheckApStatus(IntPtr device, Action<IntPtr, int, int, IntPtr> callback, IntPtr userData)
        {
            var d = Rec(device);
            if (d == null) return Errors.InvalidParameter;
            int state = d.Ap == DeviceRec.Of(0).Ap ? 0 : 1;
            Host.Post(() => callback(device, Errors.None, state, userData));
            return Errors.None;
        }

        public static int CheckVersion(IntPtr device, Action<IntPtr, int, long, long, int, IntPtr> callback, IntPtr userData)
        {
            var d = Rec(device);
            if (d == null) return Errors.InvalidParameter;
            Host.Post(() => callback(device, Errors.None, d.AppVersion, d.CoreVersion, d.PlatformVersion, userData));
            return Errors.None;
        }
    }

    /// <summary>Ids the framework gives to addresses: its own devices' and those it discovers.</summary>
    public static class DeviceIdHolder
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        internal static int IdOf(string address, bool create, int wanted = 0)
        {
            lock (Host.Sync)
            {
                if (address == null) return 0;
                if (!ids.TryGetValue(address, out int id) && create) ids[address] = id = wanted > 0 ? wanted : ids.Count + 1;
                return id;
            }
        }

        public static int GetDeviceAddress(int id, out IntPtr address)
        {
            address = IntPtr.Zero;
            lock (Host.Sync)
            {
                foreach (var pair in ids)
                {
                    if (pair.Value == id)
                    {
                        address = Memory.String(pair.Key);
                        return Errors.None;
                    }
                }
            }
            return Errors.NoData;
        }

        public static int GetDeviceId(string address, out int id)
        {
            id = IdOf(address, false);
            return id == 0 ? Errors.NoData : Errors.None;
        }
    }
}
