// Stand-in for the native framework's small objects: session policies, session messages, simple
// and instant messages and commands. Each keeps what is set on it.
using System;
using System.Collections.Generic;

namespace McfNative
{
    internal sealed class PolicyRec
    {
        internal int NetworkType = -1;
        internal int NetworkTopology = -1;
        internal int RequiredWiFi;
        internal int DisconnectableWiFi;
        internal int ConnectedInterfaces;
        internal bool InterfaceConnected;
        internal int[] Desired = new int[0];

        internal PolicyRec Copy() => (PolicyRec)MemberwiseClone();
    }

    internal sealed class MessageRec
    {
        internal byte[] Data;
        internal int Type;
        internal int Traffic;
    }

    internal sealed class AddressedMessage
    {
        internal string Address;
        internal byte[] Data;
    }

    internal sealed class CommandRec
    {
        internal string Address;
        internal int Type;
        internal int Id;
        internal byte[] Payload;
    }

    internal static class Objects
    {
        internal static byte[] Copy(byte[] data, int len)
        {
            if (data == null || len <= 0) return new byte[0];
            var copy = new byte[Math.Min(len, data.Length)];
            Array.Copy(data, copy, copy.Length);
            return copy;
        }

        internal static int With<T>(IntPtr h, Action<T> use) where T : class
        {
            var o = Host.Get<T>(h);
            if (o == null) return Errors.InvalidParameter;
            use(o);
            return Errors.None;
        }

        internal static int Destroy<T>(IntPtr h) where T : class => Host.Get<T>(h) != null && Host.Remove(h) ? Errors.None : Errors.InvalidParameter;
    }

    public static class SessionPolicy
    {
        public static int Create(out IntPtr policy)
        {
            policy = Host.Add(new PolicyRec());
            return Errors.None;
        }

        public static int Clone(IntPtr policy, out IntPtr clone)
        {
            clone = IntPtr.Zero;
            var p = Host.Get<PolicyRec>(policy);
            if (p == null) return Errors.InvalidParameter;
            clone = Host.Add(p.Copy());
            return Errors.None;
        }

        public static int Destroy(IntPtr policy) => Objects.Destroy<PolicyRec>(policy);

        public static int GetNetworkType(IntPtr h, out int v) { int r = 0; int ret = Objects.With<PolicyRec>(h, p => r = p.NetworkType); v = r; return ret; }
        public static int SetNetworkType(IntPtr h, int v) => v < -1 ? Errors.InvalidParameter : Objects.With<PolicyRec>(h, p => p.NetworkType = v);
        public static int GetNetworkTopology(IntPtr h, out int v) { int r = 0; int ret = Objects.With<PolicyRec>(h, p => r = p.NetworkTopology); v = r; return ret; }
        public static int SetNetworkTopology(IntPtr h, int v) => v < -1 ? Errors.InvalidParameter : Objects.With<PolicyRec>(h, p => p.NetworkTopology = v);
        public static int GetRequiredWiFiInterface(IntPtr h, out int v) { int r = 0; int ret = Objects.With<PolicyRec>(h, p => r = p.RequiredWiFi); v = r; return ret; }
        public static int GetDisconnectableWiFiInterface(IntPtr h, out int v) { int r = 0; int ret = Objects.With<PolicyRec>(h, p => r = p.DisconnectableWiFi); v = r; return ret; }
        public static int IsWiFiInterfaceConnected(IntPtr h, out bool v) { bool r = false; int ret = Objects.With<PolicyRec>(h, p => r = p.InterfaceConnected); v = r; return ret; }

        public static int SetDesiredWiFiInterfaces(IntPtr h, int connectedInterfaces, int[] available, int count)
        {
            if (available == null || count < 0 || count > available.Length) return Errors.InvalidParameter;
            return Objects.With<PolicyRec>(h, p =>
            {
                p.ConnectedInterfaces = connectedInterfaces;
                p.Desired = new List<int>(available).GetRange(0, count).ToArray();
            });
        }
    }

    public static class SessionMessage
    {
        public static int Create(byte[] data, int len, out IntPtr message)
        {
            message = IntPtr.Zero;
            if (data == null || len <= 0) return Errors.InvalidParameter;
            message = Host.Add(new MessageRec { Data = Objects.Copy(data, len) });
            return Errors.None;
        }

        public static int Destroy(IntPtr message) => Objects.Destroy<MessageRec>(message);
        public static int SetType(IntPtr h, int type) => type < 0 ? Errors.InvalidParameter : Objects.With<MessageRec>(h, m => m.Type = type);
        public static int SetTrafficType(IntPtr h, int traffic) => traffic < 0 ? Errors.InvalidParameter : Objects.With<MessageRec>(h, m => m.Traffic = traffic);
    }

    public static class SimpleMessage
    {
        public static int Create(string address, byte[] data, int len, out IntPtr message)
        {
            message = IntPtr.Zero;
            if (string.IsNullOrEmpty(address) || data == null || len <= 0) return Errors.InvalidParameter;
            message = Host.Add(new AddressedMessage { Address = address, Data = Objects.Copy(data, len) });
            return Errors.None;
        }

        public static int Destroy(IntPtr message) => Objects.Destroy<AddressedMessage>(message);
    }

    public static class InstantMessage
    {
        public static int Create(string address, byte[] data, int len, out IntPtr message) => SimpleMessage.Create(address, data, len, out message);
        public static int Destroy(IntPtr message) => Objects.Destroy<AddressedMessage>(message);
    }

    public static class Command
    {
        public static int Create(string address, int type, int id, byte[] payload, int len, out IntPtr command)
        {
            command = IntPtr.Zero;
            if (string.IsNullOrEmpty(address)) return Errors.InvalidParameter;
            command = Host.Add(new CommandRec { Address = address, Type = type, Id = id, Payload = Objects.Copy(payload, len) });
            return Errors.None;
        }

        public static int Destroy(IntPtr command) => Objects.Destroy<CommandRec>(command);

        public static int GetAddress(IntPtr h, out IntPtr address) { IntPtr r = IntPtr.Zero; int ret = Objects.With<CommandRec>(h, c => r = Memory.String(c.Address)); address = r; return ret; }
        public static int GetType(IntPtr h, out int type) { int r = 0; int ret = Objects.With<CommandRec>(h, c => r = c.Type); type = r; return ret; }
        public static int GetId(IntPtr h, out int id) { int r = 0; int ret = Objects.With<CommandRec>(h, c => r = c.Id); id = r; return ret; }

        public static int GetPayload(IntPtr h, out IntPtr payload, out int len)
        {
            IntPtr r = IntPtr.Zero;
            int l = 0;
            int ret = Objects.With<CommandRec>(h, c => r = Memory.Bytes(c.Payload, out l));
            payload = r;
            len = l;
            return ret;
        }
    }
}
