// Stand-in for the TV's downloadable-application database: an app is installed when the device store
// has "package/<id>/version" (asking for another app throws); its other values are "package/<id>/<name>" (title, size, is_lock, ...).
// Ratings, locks and the e-manual id are kept in the device store too.
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.DownloadableApplications
{
    public class DownLoadableAppException : global::System.Exception
    {
        public DownLoadableAppException(string message) : base(message)
        {
        }
    }

    public enum AppLock
    {
        Unlock = 0,
        Lock = 1,
    }

    public class DownloadableApp
    {
        public enum AppsFeature
        {
            None,
            Featured,
        }

        public enum AppsType
        {
            Web,
            Native,
        }

        public enum AppsPremiumGame
        {
            None,
            PremiumGame,
        }

        public string AppId { get; set; }
        public string Version { get; set; }
        public string StoreId => AppId;
        public string Id => AppId;
        public string Title => Get("title");
        public string InstalledPath => Get("installed_path");
        public string IconPath => Get("icon");
        public string AppsPanelIconPath => Get("panel_icon");
        public string FirstscreenIconPath => Get("firstscreen_icon");
        public string InstallDate => Get("install_date");
        public string PackageName => Get("package_name");
        public string WidgetCategory => Get("widget_category");
        public string Runtitle => Get("runtitle");
        public string Type => Get("type");
        public string AgeLimit => Get("age_limit");
        public long Size => DeviceStore.GetInt(Key("size"));
        public uint UseCount => (uint)DeviceStore.GetInt(Key("use_count"));
        public int AppIndex => DeviceStore.GetInt(Key("app_index"));
        public int InstallState => DeviceStore.GetInt(Key("install_state"));
        public int InstalledSourceType => DeviceStore.GetInt(Key("installed_source_type"));
        public AppsFeature Featured => (AppsFeature)DeviceStore.GetInt(Key("featured"));
        public AppsType AppType => (AppsType)DeviceStore.GetInt(Key("app_type"));
        public AppsPremiumGame IsPremiumGame => (AppsPremiumGame)DeviceStore.GetInt(Key("premium_game"));
        public bool IsHidden => DeviceStore.GetBool(Key("is_hidden"));
        public bool IsHiddenInstall => DeviceStore.GetBool(Key("is_hidden_install"));
        public bool IsSupportVoice => DeviceStore.GetBool(Key("is_support_voice"));
        public bool IsSupportGesture => DeviceStore.GetBool(Key("is_support_gesture"));
        public bool IsNetwork => DeviceStore.GetBool(Key("is_network"));
        public bool IsRemovable => !DeviceStore.Contains(Key("is_removable")) || DeviceStore.GetBool(Key("is_removable"));
        public bool IsDisplay => !DeviceStore.Contains(Key("is_display")) || DeviceStore.GetBool(Key("is_display"));
        public bool IsLocked => DeviceStore.GetBool(Key("is_lock"));
        public bool IsNeedLogin => DeviceStore.GetBool(Key("is_need_login"));
        public bool IsNeedUpdate => DeviceStore.GetBool(Key("is_need_update"));
        public bool IsNeedUninstall => DeviceStore.GetBool(Key("is_need_uninstall"));
        public bool IsUpdated => DeviceStore.GetBool(Key("is_updated"));
        public bool IsTicker => DeviceStore.GetBool(Key("is_ticker"));
        public bool IsMultiScreen2 => DeviceStore.GetBool(Key("is_multi_screen2"));
        public bool IsMultiTasking => DeviceStore.GetBool(Key("is_multi_tasking"));
        public bool IsUSBApp => DeviceStore.GetBool(Key("is_usb_app"));
        public bool IsAgeAuth => DeviceStore.GetBool(Key("is_age_auth"));
        public bool Gamepad => DeviceStore.GetBool(Key("gamepad"));

        private string Key(string name) => "package/" + AppId + "/" + name;

        private string Get(string name) => DeviceStore.GetString(Key(name));
    }

    public class AppDB
    {
        /// <summary>The app's entry under its other name: a DownloadableApp converts to it.</summary>
        public struct AppState
        {
            public string AppId { get; set; }

            public static implicit operator AppState(DownloadableApp app) => new AppState { AppId = app?.AppId };
        }

        /// <summary>The installed app; an app that is not installed throws DownLoadableAppException.</summary>
        public DownloadableApp GetDownloadableApp(string appId)
        {
            string key = "package/" + appId + "/version";
            if (!DeviceStore.Contains(key)) throw new DownLoadableAppException("app is not installed: " + appId);
            return new DownloadableApp { AppId = appId, Version = DeviceStore.GetString(key) };
        }

        /// <summary>Every installed app, in the order of their ids.</summary>
        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode viewMode)
        {
            var apps = new List<DownloadableApp>();
            foreach (string key in DeviceStore.Keys("package/"))
            {
                if (!key.EndsWith("/version")) continue;
                string id = key.Substring("package/".Length, key.Length - "package/".Length - "/version".Length);
                apps.Add(GetDownloadableApp(id));
            }
            return apps;
        }

        /// <summary>True while the app installs ("package/ID/installing=true").</summary>
        public bool CheckAppIsInstalling(string appId) => DeviceStore.GetBool("package/" + appId + "/installing");

        public List<DownloadableApp> GetAllAppList() => GetAppList(APPFeature.ALL, APPViewMode.LIST);

        /// <summary>{"app_info":[{name: value, ...}]} from the device store's "package/ID/name" values.</summary>
        public string GetDownloadableAppJson(string appId)
        {
            string prefix = "package/" + appId + "/";
            var info = new global::System.Text.Json.Nodes.JsonObject { ["app_id"] = appId };
            foreach (string key in DeviceStore.Keys(prefix))
            {
                info[key.Substring(prefix.Length)] = DeviceStore.GetString(key);
            }
            var root = new global::System.Text.Json.Nodes.JsonObject { ["app_info"] = new global::System.Text.Json.Nodes.JsonArray(info) };
            return root.ToJsonString();
        }

        private static readonly string[] listNames = { "title", "version", "icon_path", "app_category", "installed_path", "install_date", "tizen_id",
            "package_name", "runtitle", "type", "app_type", "launch_type", "launch_user_data", "size", "use_count", "index", "featured", "app_age_limit",
            "category", "content_id", "target_group_tag", "target_group_type" };

        private static readonly string[] listFlags = { "gamepad", "is_hidden", "is_support_voice", "is_support_gesture", "is_network", "is_removable",
            "is_display", "is_lock", "is_need_login", "is_need_update", "is_updated", "is_ticker", "is_multi_screen2", "is_multi_tasking", "is_usb_app",
            "is_age_auth", "is_need_uninstall", "is_force_launch_support", "is_websdi_support" };

        /// <summary>{"app_list":[{"app_id", name: value…}]} of the installed apps (values "package/ID/name"); with
        /// "built_in_app"=true in the request, only the built-in test apps ("package/ID/built_in_app"=true).</summary>
        public string GetAppListJson(Tizen.Applications.AppControl request)
        {
            string builtIn = null;
            request?.ExtraData?.TryGet("built_in_app", out builtIn);
            var list = new global::System.Text.Json.Nodes.JsonArray();
            foreach (var app in GetAllAppList())
            {
                string prefix = "package/" + app.AppId + "/";
                // The request value is compared with the exact text "true". Any other value, or no
                // value, lists only the apps whose "built_in_app" value does not read true.
                if (DeviceStore.GetBool(prefix + "built_in_app") != (builtIn == "true")) continue;
                var info = new global::System.Text.Json.Nodes.JsonObject { ["app_id"] = app.AppId, ["installState"] = app.InstallState };
                foreach (string name in listNames) info[name] = DeviceStore.GetString(prefix + name);
                info["version"] = app.Version;
                info["icon_path"] = app.IconPath;
                foreach (string name in listFlags) info[name] = DeviceStore.GetBool(prefix + name);
                info["is_removable"] = app.IsRemovable;
                info["is_display"] = app.IsDisplay;
                list.Add(info);
            }
            return new global::System.Text.Json.Nodes.JsonObject { ["app_list"] = list }.ToJsonString();
        }

        public List<DownloadableApp> GetRecentlyUsedAppList(int count)
        {
            var apps = GetAppList(APPFeature.APP_FEATURE_INSTALLED, APPViewMode.VIEW_MODE_RECENTLY);
            // The list is not ordered by use. The first count apps of the same full list are
            // returned, and a count at or above the list's size returns the whole list.
            return apps.Count > count ? apps.GetRange(0, count) : apps;
        }

        public int GetAppRating(string appId, out int rating)
        {
            rating = DeviceStore.GetInt("package/" + appId + "/rating");
            return 0;
        }

        public int SetAppRating(string appId, int rating)
        {
            DeviceStore.Set("package/" + appId + "/rating", rating);
            return 0;
        }

        public int SetAppLock(string appId, AppLock appLock)
        {
            DeviceStore.Set("package/" + appId + "/is_lock", appLock == AppLock.Lock);
            return 0;
        }

        public int GetDBSyncStatus(out WASDBSyncState state)
        {
            state = (WASDBSyncState)DeviceStore.GetInt("was/db_sync_status");
            return 0;
        }

        public int GetEmanualId(out string eManualId)
        {
            eManualId = DeviceStore.GetString("was/emanual_id");
            return 0;
        }

        public int GetStoreIdByRuntitle(string runtitle, out string storeId)
        {
            storeId = null;
            // Every app is checked, so the last app with that runtitle sets storeId. With no
            // match, storeId stays null, and 0 is still returned.
            foreach (var app in GetAppList(APPFeature.APP_FEATURE_INSTALLED, APPViewMode.VIEW_MODE_RECENTLY))
            {
                if (app.Runtitle == runtitle) storeId = app.StoreId;
            }
            return 0;
        }
    }
}
