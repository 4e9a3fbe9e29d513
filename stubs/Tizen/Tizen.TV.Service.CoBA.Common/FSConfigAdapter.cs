// Stand-in for the CoBA service library's configuration adapter, over the stand-in host's
// DeviceStore: each key reads the vconf key the platform keeps it in, and an int listener is told
// when its key is written.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public interface IConfigIntListener
    {
        void OnChange(FSConfigAdapter.IntKey key, int value);
    }

    public class FSConfigAdapter
    {
        public enum StrKey
        {
            Language,
        }

        public enum IntKey
        {
            AccessibilityHighContrast,
        }

        public enum BoolKey
        {
            CommonScreenReaderInQuickLaunchEnable,
        }

        private static readonly FSConfigAdapter instance = new FSConfigAdapter();
        private readonly Dictionary<KeyValuePair<IntKey, IConfigIntListener>, global::System.Action<string>> listeners = new Dictionary<KeyValuePair<IntKey, IConfigIntListener>, global::System.Action<string>>();

        public static FSConfigAdapter GetInstance() => instance;

        internal static string StoreKey(StrKey key) => key switch
        {
            StrKey.Language => "db/menu_widget/language",
            _ => key.ToString(),
        };

        internal static string StoreKey(IntKey key) => key switch
        {
            IntKey.AccessibilityHighContrast => "db/menu/system/accessibility/highcontrast",
            _ => key.ToString(),
        };

        internal static string StoreKey(BoolKey key) => key switch
        {
            BoolKey.CommonScreenReaderInQuickLaunchEnable => "db/setting/accessibility/tts",
            _ => key.ToString(),
        };

        public bool GetConfigStr(StrKey key, out string value)
        {
            value = DeviceStore.GetString(StoreKey(key));
            return true;
        }

        public bool GetConfigInt(IntKey key, out int value)
        {
            value = DeviceStore.GetInt(StoreKey(key));
            return true;
        }

        public bool GetConfigBool(BoolKey key, out bool value)
        {
            value = DeviceStore.GetBool(StoreKey(key));
            return true;
        }

        public void RegisterConfigIntChanged(IntKey key, IConfigIntListener listener)
        {
            var id = new KeyValuePair<IntKey, IConfigIntListener>(key, listener);
            lock (listeners)
            {
                if (listeners.ContainsKey(id)) return;
                global::System.Action<string> fire = k => listener.OnChange(key, DeviceStore.GetInt(k));
                listeners[id] = fire;
                DeviceStore.Watch(StoreKey(key), fire);
            }
        }

        public void UnregisterConfigIntChanged(IntKey key, IConfigIntListener listener)
        {
            var id = new KeyValuePair<IntKey, IConfigIntListener>(key, listener);
            lock (listeners)
            {
                if (!listeners.TryGetValue(id, out var fire)) return;
                listeners.Remove(id);
                DeviceStore.Unwatch(StoreKey(key), fire);
            }
        }
    }
}
