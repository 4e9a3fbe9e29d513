// Stand-in for the device's vconf key store, over the stand-in host's DeviceStore: a write fires
// the key's change callbacks on the main loop.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VconfKeyNode
    {
        public IntPtr keyname;
        public int Type;
        /// <summary>The key's int (or bool: 1/0) value when the callback was called.</summary>
        public int intValue;
        /// <summary>The key's string value when the callback was called.</summary>
        public IntPtr strValue;
    }

    public static class Vconf
    {
        public delegate void VconfCallBack(IntPtr node, IntPtr userData);

        private static readonly List<KeyValuePair<VconfCallBack, Action<string>>> callbacks = new List<KeyValuePair<VconfCallBack, Action<string>>>();
        private static readonly Dictionary<IntPtr, string> nodes = new Dictionary<IntPtr, string>();

        /// <summary>The getters and setters return 0 on success, as the platform does.</summary>
        public static int GetBool(string key, out bool value) { value = DeviceStore.GetBool(key); return 0; }
        public static int GetInt(string key, out int value) { value = DeviceStore.GetInt(key); return 0; }
        public static int GetString(string key, out string value) { value = DeviceStore.GetString(key); return 0; }
        public static int GetDouble(string key, out double value) { value = DeviceStore.GetDouble(key); return 0; }
        public static bool GetBool(string key) => DeviceStore.GetBool(key);
        public static int GetInt(string key) => DeviceStore.GetInt(key);
        public static string GetString(string key) => DeviceStore.GetString(key);

        public static int SetBool(string key, bool value) { DeviceStore.Set(key, value); return 0; }
        public static int SetInt(string key, int value) { DeviceStore.Set(key, value); return 0; }
        public static int SetString(string key, string value) { DeviceStore.Set(key, value); return 0; }
        public static int SetDouble(string key, double value) { DeviceStore.Set(key, value); return 0; }

        /// <summary>A node in unmanaged memory (a VconfKeyNode naming the key and holding its int value
        /// now), one per key for the run.</summary>
        private static IntPtr NodeOf(string key)
        {
            lock (nodes)
            {
                int value = DeviceStore.GetBool(key) ? 1 : DeviceStore.GetInt(key);
                foreach (var pair in nodes)
                {
                    if (pair.Value != key) continue;
                    Marshal.WriteInt32(pair.Key, (int)Marshal.OffsetOf<VconfKeyNode>(nameof(VconfKeyNode.intValue)), value);
                    Marshal.WriteIntPtr(pair.Key, (int)Marshal.OffsetOf<VconfKeyNode>(nameof(VconfKeyNode.strValue)), Marshal.StringToHGlobalAnsi(DeviceStore.GetString(key)));
                    return pair.Key;
                }
                IntPtr node = Marshal.AllocHGlobal(Marshal.SizeOf<VconfKeyNode>());
                Marshal.StructureToPtr(new VconfKeyNode { keyname = Marshal.StringToHGlobalAnsi(key), intValue = value, strValue = Marshal.StringToHGlobalAnsi(DeviceStore.GetString(key)) }, node, false);
                nodes[node] = key;
                return node;
            }
        }

        /// <summary>0 on success, as the platform returns.</summary>
        public static int NotifyKeyChanged(string key, VconfCallBack callback, IntPtr userData)
        {
            Action<string> fire = k => callback(NodeOf(k), userData);
            lock (callbacks) { callbacks.Add(new KeyValuePair<VconfCallBack, Action<string>>(callback, fire)); }
            DeviceStore.Watch(key, fire);
            return 0;
        }

        public static int NotifyKeyChanged(string key, VconfCallBack callback) => NotifyKeyChanged(key, callback, IntPtr.Zero);


        /// <summary>0 on success, -1 when the callback was not registered.</summary>
        public static int IgnoreKeyChanged(string key, VconfCallBack callback)
        {
            lock (callbacks)
            {
                int index = callbacks.FindIndex(p => p.Key.Equals(callback));
                if (index < 0) return -1;
                DeviceStore.Unwatch(key, callbacks[index].Value);
                callbacks.RemoveAt(index);
            }
            return 0;
        }

        public static string KeynodeGetName(ref VconfKeyNode node) => Marshal.PtrToStringAnsi(node.keyname) ?? "";

        public static int KeynodeGetInt(ref VconfKeyNode node) => node.intValue;

        public static int KeynodeGetBool(ref VconfKeyNode node) => node.intValue != 0 ? 1 : 0;

        /// <summary>The current string value of the key a change callback's node names.</summary>
        public static string KeynodeGetStr(ref VconfKeyNode node)
        {
            return DeviceStore.GetString(Marshal.PtrToStringAnsi(node.keyname) ?? "");
        }
    }
}
