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

    public interface IAdditionalConfigIntListener
    {
        void OnChange(string key, int value);
    }

    public interface IConfigStrListener
    {
        void OnChange(FSConfigAdapter.StrKey key, string value);
    }

    public class FSConfigAdapter
    {
        public enum StrKey
        {
            HOME_PACKAGE,
            Language,
            LANGUAGE,
            HOME_ID,
            ModelCode,
            Svn,
            AMBIENT_HOME_ID,
            ConfigStrCurrentPage,
            ConfigStrHomeTab,
            Feature_CSFSLaunchID,
            Feature_HomeCategoryLoadingOrder,
            HOME_SH_RESET,
            MODEL_SETTINGS_CHINA_EDITION,
            Network_SettingStatus,
            RM_XCV_ATOKEN,
            SITEID,
            SYS_INDIVIDUAL_REQUEST_MODEL_CODE,
            CURRENT_PAGE_NAME,
            FullscreenAppId,
            CURRENT_AppID,
            AImanI_AppID,
            FULL_SCREEN_APP_ID,
            STRING_CBHM_I_HOME_CURRENT_FULLSCREEN_APPID,
            STRING_CBHM_I_HOME_APPLICATION_ID,
            CONFIG_CURRENT_ITEM_ID,
            CONFIG_CURRENT_FOCUSED_ITEM_ID,
            DB_ATSC_TVPLUS_APP_CONTEXT,
            LastService,
        }

        public enum IntKey
        {
            DbLoginStatus,
            LoginStatus,
            AccessibilityHighContrast,
            BASE_DISPLAY_VERTICAL,
            BASE_FACTORY_RESET,
            BASE_RESET_SMART_HUB,
            BOOT_COUNT_FIRST_MIDDLEWARE,
            BOOT_COUNT_SECOND_MIDDLEWARE,
            ConfigIntCSFSShow,
            Feature_HomeLowMemKillPolicy,
            LauncherShowingState,
            LauncherReadyValue,
            DisplayWillBeOn,
            WIDGET_FR_VERSION_INT,
            WIDGET_SR_VERSION_INT,
            FIRST_SCREEN_STATE,
            ID_CBHM_I_HOME_SUPERVISE_TYPE,
            NUM_OF_V_SERVICE,
            SetupDone,
            AutoStart,
            TVPlusRestriction,
            CHM_PVR_ENABLE,
            HdrItemContentsNoPreview,
        }

        public enum BoolKey
        {
            CommonScreenReaderInQuickLaunchEnable,
            IS_TV_RATING_SUPPORT,
            IS_V_CHIP_RATING_SUPPORT,
            CONFIG_IS_CHANNEL_LOCK_ENABLED,
            CONFIG_IS_PARENTAL_LOCK_ENABLED,
            BOOL_CBHM_I_STANDALONE_TYPE_SUPPORT,
        }

        private static readonly FSConfigAdapter instance = new FSConfigAdapter();
        private readonly Dictionary<KeyValuePair<IntKey, IConfigIntListener>, global::System.Action<string>> listeners = new Dictionary<KeyValuePair<IntKey, IConfigIntListener>, global::System.Action<string>>();

        private readonly Dictionary<KeyValuePair<StrKey, IConfigStrListener>, global::System.Action<string>> strListeners = new Dictionary<KeyValuePair<StrKey, IConfigStrListener>, global::System.Action<string>>();

        public static FSConfigAdapter GetInstance() => instance;

        internal static string StoreKey(StrKey key) => key switch
        {
            StrKey.Language => "db/menu_widget/language",
            StrKey.LANGUAGE => "db/menu_widget/language",
            StrKey.FullscreenAppId => "memory/appfw/current_fullscreen_appid",
            StrKey.FULL_SCREEN_APP_ID => StoreKey(StrKey.FullscreenAppId),
            StrKey.STRING_CBHM_I_HOME_CURRENT_FULLSCREEN_APPID => StoreKey(StrKey.FullscreenAppId),
            StrKey.STRING_CBHM_I_HOME_APPLICATION_ID => StoreKey(StrKey.HOME_ID),
            _ => key.ToString(),
        };

        internal static string StoreKey(IntKey key) => key switch
        {
            IntKey.AccessibilityHighContrast => "db/menu/system/accessibility/highcontrast",
            IntKey.LoginStatus => "sso/login_status",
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

        /// <summary>A key given as its vconf name.</summary>
        public bool GetConfigStr(string key, out string value)
        {
            value = DeviceStore.GetString(key);
            return true;
        }

        public bool SetConfigStr(StrKey key, string value) => SetConfigStr(StoreKey(key), value);

        public bool SetConfigStr(string key, string value)
        {
            DeviceStore.Set(key, value);
            return true;
        }

        public bool SetConfigInt(IntKey key, int value) => SetConfigInt(StoreKey(key), value);

        public bool SetConfigInt(string key, int value)
        {
            DeviceStore.Set(key, value);
            return true;
        }

        public void RegisterConfigStrChanged(StrKey key, IConfigStrListener listener)
        {
            var id = new KeyValuePair<StrKey, IConfigStrListener>(key, listener);
            lock (listeners)
            {
                if (strListeners.ContainsKey(id)) return;
                global::System.Action<string> fire = k => listener.OnChange(key, DeviceStore.GetString(k));
                strListeners[id] = fire;
                DeviceStore.Watch(StoreKey(key), fire);
            }
        }

        public void UnregisterConfigStrChanged(StrKey key, IConfigStrListener listener)
        {
            var id = new KeyValuePair<StrKey, IConfigStrListener>(key, listener);
            lock (listeners)
            {
                if (!strListeners.TryGetValue(id, out var fire)) return;
                strListeners.Remove(id);
                DeviceStore.Unwatch(StoreKey(key), fire);
            }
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

        /// <summary>A key given as its vconf name.</summary>
        public bool GetConfigBool(string key, out bool value)
        {
            value = DeviceStore.GetBool(key);
            return true;
        }

        public bool GetConfigInt(string key, out int value)
        {
            value = DeviceStore.GetInt(key);
            return true;
        }

        private readonly Dictionary<KeyValuePair<string, IAdditionalConfigIntListener>, global::System.Action<string>> namedListeners = new Dictionary<KeyValuePair<string, IAdditionalConfigIntListener>, global::System.Action<string>>();

        /// <summary>A listener of a key given as its vconf name: told the key and its new value.</summary>
        public void RegisterConfigIntChanged(string key, IAdditionalConfigIntListener listener)
        {
            var id = new KeyValuePair<string, IAdditionalConfigIntListener>(key, listener);
            lock (listeners)
            {
                if (namedListeners.ContainsKey(id)) return;
                global::System.Action<string> fire = k => listener.OnChange(key, DeviceStore.GetInt(k));
                namedListeners[id] = fire;
                DeviceStore.Watch(key, fire);
            }
        }

        public void UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener listener)
        {
            var id = new KeyValuePair<string, IAdditionalConfigIntListener>(key, listener);
            lock (listeners)
            {
                if (!namedListeners.TryGetValue(id, out var fire)) return;
                namedListeners.Remove(id);
                DeviceStore.Unwatch(key, fire);
            }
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
