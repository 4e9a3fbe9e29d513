// Stand-in for the native multi-device framework's connection (initialise, deinitialise), its
// handle table, its error codes and its memory: the framework's work is done for this process in
// memory, and every callback answers on the stand-in host's main loop.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.Applications;

namespace McfNative
{
    public static class Framework
    {
        private static Action<int, IntPtr> connectionCallback;

        /// <summary>Connects to the framework; the status (0 when connected) comes back through the callback.
        /// The device value mcf/up_after=N: the framework is not running until N seconds of the run
        /// (the main loop's clock) have passed, and connecting fails with an I/O error before that.</summary>
        public static int Initialize(Action<int, IntPtr> callback, IntPtr userData)
        {
            if (MainLoop.Now < DeviceStore.GetDouble("mcf/up_after") * 1000)
            {
                Host.Log("initialize: the framework is not running");
                return Errors.IOError;
            }
            lock (Host.Sync) { connectionCallback = callback; Host.Initialized = true; }
            Host.Log("initialize");
            Peer.Listen();
            Host.Post(() => callback?.Invoke(Errors.None, userData));
            return Errors.None;
        }

        /// <summary>Disconnects from the framework: every registration ends and each service becomes unavailable.</summary>
        public static int Deinitialize()
        {
            List<ServiceRec> services;
            lock (Host.Sync)
            {
                if (!Host.Initialized) return Errors.InvalidOperation;
                Host.Initialized = false;
                connectionCallback = null;
                services = new List<ServiceRec>(Host.Services);
            }
            Host.Log("deinitialize");
            foreach (var s in services) Service.Detach(s, ServiceRec.Unavailable);
            return Errors.None;
        }
    }

    /// <summary>Buffers the framework hands out; the caller releases them with Free.</summary>
    public static class Memory
    {
        public static IntPtr String(string s) => s == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(s);

        public static IntPtr Bytes(byte[] b, out int len)
        {
            len = b?.Length ?? 0;
            if (len == 0) return IntPtr.Zero;
            IntPtr p = Marshal.AllocHGlobal(len);
            Marshal.Copy(b, 0, p, len);
            return p;
        }

        public static void Free(IntPtr p)
        {
            if (p != IntPtr.Zero) Marshal.FreeHGlobal(p);
        }
    }

    public static class Errors
    {
        public const int None = 0;
        public const int IOError = -5;
        public const int InvalidParameter = -22;
        public const int InvalidOperation = -38;
        public const int NoData = -61;
        public const int NotSupported = -1073741822;
        public const int NoDevice = -1073741827;
    }

    /// <summary>The framework's state for this process: handles, services and their devices.</summary>
    internal static class Host
    {
        internal static readonly object Sync = new object();
        internal static bool Initialized;
        internal static readonly List<ServiceRec> Services = new List<ServiceRec>();
        private static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        private static long next = 0x10000;

        internal static IntPtr Add(object o)
        {
            lock (Sync)
            {
                next += 8;
                var h = (IntPtr)next;
                handles[h] = o;
                return h;
            }
        }

        internal static T Get<T>(IntPtr h) where T : class
        {
            lock (Sync) { return handles.TryGetValue(h, out object o) ? o as T : null; }
        }

        internal static bool Remove(IntPtr h)
        {
            lock (Sync) { return handles.Remove(h); }
        }

        /// <summary>What reaches the framework, in the log under the tag MCF.</summary>
        internal static void Log(string message) => global::Tizen.Log.Info("MCF", message);

        /// <summary>Answers on the host's main loop, as the framework's callbacks come on the app's loop.</summary>
        internal static void Post(Action a) => MainLoop.Post(a);

        internal static ServiceRec ServiceByAddress(string address)
        {
            lock (Sync) { return Services.Find(s => s.Device != null && s.Device.Address == address); }
        }

        /// <summary>Runs the callback with a handle that lives only during the call, as a native callback's argument does.</summary>
        internal static void WithTemp(object o, Action<IntPtr> use)
        {
            IntPtr h = Add(o);
            try { use(h); } finally { Remove(h); }
        }
    }
}
