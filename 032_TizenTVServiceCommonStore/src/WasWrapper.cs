/*
 * Bridges the store UI to the WAS app database and app manager, turning their records into LitJson
 * objects with one shared set of app_ keys and passing install, uninstall, update and monitor
 * requests through. Most calls go to one static AppDB and one static AppManager; methods reached
 * through reflection create their own instance each time. Building the beta-test list fills
 * BetaTestDataManager's dictionaries, and UninstallApp later reads the built-in one to decide
 * which flag to send. Init sets up the other wrappers and reads the sync state. Most methods catch
 * and log exceptions, so callers get null, 0, false, "" or "0/0" instead of an exception.
 */
using System.Collections.Generic;
using System;
using LitJson;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Multimedia;

using Tizen.TV.System.Information;

using Object = System.Object;
using System.IO;

using Tizen.TV.Network.TVConnection;


namespace Tizen.TV.Service.CommonStore

{
    public class WasWrapper
    {
        private static Timer blockTimer = null;
        public enum AppInstalledSourceType { STORE = 0, USB = 1, BUILT_IN = 2 }
        /// <summary>
        /// Set to true by GetTVSyncState when the WAS database reports a complete sync. Nothing in
        /// this class sets it back to false, so once it is true it stays true for the rest of the
        /// process.
        /// </summary>
        public static bool IsSkipTVSyncCheck = false;

        /// <summary>
        /// These shared instances serve every non-reflective query and operation below, so all of
        /// those calls go through the same AppDB and AppManager objects.
        /// </summary>
        static AppDB wasAppDB = new AppDB();
        static AppLaunch wasAppLaunch = new AppLaunch();
        static AppManager wasAppManager = new AppManager();
        static Action<string> WasAppUpdateCallBack = null;
        /// <summary>
        /// Space held back from the free space reported by GetUsedMemoryByte: 70 × 1024 × 1024 =
        /// 73,400,320 bytes.
        /// </summary>
        static long PRESERVED_SIZE = 70 * 1024 * 1024;

        /// <summary>
        /// Filled by GetEmanualId through an out argument and read directly by other code. It stays
        /// null until GetEmanualId has run.
        /// </summary>
        public static string EManualId = null;

        /// <summary>
        /// Each wrapper's Init is called in turn, and then GetTVSyncState runs once so that
        /// IsSkipTVSyncCheck is set before any caller reads it.
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            InstallWrapper.Init();
            UninstallWrapper.Init();
            AutoUpdateWrapper.Init();
            SyncWrapper.Init();
            StorageWrapper.Init();
            NetWorkWrapper.Init();
            LaunchWrapper.Init();

            // The returned state is discarded here. The call matters for its side effect on
            // IsSkipTVSyncCheck.
            GetTVSyncState();
        }

        #region Features API
        /// <summary>
        /// Counts the entries in the same list GetAppList would return for this feature and view
        /// mode. A null list or an exception gives 0, so a failed query looks the same as an empty
        /// one.
        /// </summary>
        public static int GetAppCount(APPFeature feature = APPFeature.APP_FEATURE_INSTALLED, APPViewMode viewMode = APPViewMode.VIEW_MODE_RECENTLY)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int count = 0;
            try
            {
                List<DownloadableApp> wasAppList = wasAppDB.GetAppList(feature, viewMode);
                if (wasAppList != null)
                {
                    count = wasAppList.Count;
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("GetAppCount count = " + count, AppsLogger.LogLevel.LOG_ERROR);
            return count;
        }

        /// <summary>
        /// Writes the WAS value straight into the static EManualId field. If the call throws, the
        /// exception is only logged.
        /// </summary>
        public static void GetEmanualId()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                wasAppDB.GetEmanualId(out EManualId);
                AppsLogger.Log("EManualId : " + EManualId, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Looks up one app by ID in the WAS database and copies its fields under the same keys
        /// that GetAppList and GetRecentlyUsedAppList use. An unknown ID returns an empty JsonData,
        /// not null, and null is returned only when an exception occurs.
        /// </summary>
        public static JsonData GetAppInfo(string appID)
        {
            AppsLogger.I(appID);
            try
            {
                // A LitJson JsonData with no keys set is not an object, so when the app is
                // missing, IsObject on the result is false. IsInstalledApp and IsNormalAppExist
                // depend on exactly that check.
                JsonData jsonData = new JsonData();
                DownloadableApp app = wasAppDB.GetDownloadableApp(appID);
                if (app != null)
                {
                    jsonData["app_id"] = app.StoreId;
                    jsonData["app_title"] = app.Title;
                    jsonData["app_installed_path"] = app.InstalledPath;
                    jsonData["app_icon_path"] = app.IconPath;
                    jsonData["app_panel_icon_path"] = app.AppsPanelIconPath;
                    jsonData["app_version"] = app.Version;
                    jsonData["install_date"] = app.InstallDate;
                    jsonData["app_tizen_id"] = app.AppId;
                    jsonData["app_package_name"] = app.PackageName;
                    string widgetCategory = app.WidgetCategory;
                    // An empty or null widget category is replaced with a fixed default string, so
                    // app_widget_category always holds a non-empty value.
                    jsonData["app_widget_category"] = (string.IsNullOrEmpty(widgetCategory)) ? "d/media.category" : widgetCategory;
                    jsonData["app_runtitle"] = app.Runtitle;
                    jsonData["type"] = app.Type;
                    jsonData["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
                    // Size and use count are cast to int before they are stored, so LitJson keeps
                    // them as integer nodes.
                    jsonData["app_size"] = (int)app.Size;
                    jsonData["use_count"] = (int)app.UseCount;
                    jsonData["app_index"] = app.AppIndex;
                    DownloadableApp.AppsFeature appFeatured = app.Featured;
                    // The feature is stored as its integer value, while the app type on the next
                    // lines and the premium-game value further down are stored as enum member
                    // names from ToString.
                    jsonData["app_featured"] = (int)appFeatured;
                    DownloadableApp.AppsType appType = app.AppType;
                    jsonData["app_type"] = appType.ToString();
                    jsonData["installState"] = app.InstallState;
                    jsonData["is_hidden"] = app.IsHidden;
                    jsonData["is_support_voice"] = app.IsSupportVoice;
                    jsonData["is_support_gesture"] = app.IsSupportGesture;
                    jsonData["is_network"] = app.IsNetwork;
                    jsonData["is_removable"] = app.IsRemovable;
                    jsonData["is_display"] = app.IsDisplay;
                    jsonData["is_lock"] = app.IsLocked;
                    DownloadableApp.AppsPremiumGame appPremiumGame = app.IsPremiumGame;
                    jsonData["is_premium_game"] = appPremiumGame.ToString();
                    jsonData["is_need_login"] = app.IsNeedLogin;
                    jsonData["is_need_update"] = app.IsNeedUpdate;
                    jsonData["installed_source_type"] = app.InstalledSourceType;
                    jsonData["is_updated"] = app.IsUpdated;
                    jsonData["is_ticker"] = app.IsTicker;
                    jsonData["is_multi_screen2"] = app.IsMultiScreen2;
                    jsonData["is_multi_tasking"] = app.IsMultiTasking;
                    jsonData["is_usb_app"] = app.IsUSBApp;
                    jsonData["is_age_auth"] = app.IsAgeAuth;
                    jsonData["app_age_limit"] = app.AgeLimit;
                    jsonData["gamepad"] = app.Gamepad;
                    jsonData["is_need_uninstall"] = app.IsNeedUninstall;
                    AppsLogger.I("WidgetCategory: " + app.WidgetCategory);
                    AppsLogger.I("ret: " + app.ToString());
                }
                // When no app is found, the same empty object built above is returned.
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log($"GetAppInfo Exception: {e?.ToString()}", AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Builds {"applist":[...]} with one node per DownloadableApp. Each node has the same keys
        /// as GetAppInfo, so a change to one mapping has to be made in all three copies.
        /// </summary>
        public static JsonData GetAppList(APPFeature feature = APPFeature.APP_FEATURE_INSTALLED, APPViewMode viewMode = APPViewMode.VIEW_MODE_RECENTLY)
        {
            JsonData jsonData = new JsonData();
            jsonData["applist"] = new JsonData();
            // The array type is set before the loop so that a null or empty WAS list still gives
            // "applist" as an empty array.
            jsonData["applist"].SetJsonType(JsonType.Array);
            try
            {
                List<DownloadableApp> wasAppList = wasAppDB.GetAppList(feature, viewMode);
                if (wasAppList != null)
                {
                    foreach (DownloadableApp app in wasAppList)
                    {
                        JsonData node = new JsonData();
                        node["app_id"] = app.StoreId;
                        node["app_title"] = app.Title;
                        node["app_installed_path"] = app.InstalledPath;
                        node["app_icon_path"] = app.IconPath;
                        node["app_panel_icon_path"] = app.AppsPanelIconPath;
                        node["app_version"] = app.Version;
                        node["install_date"] = app.InstallDate;
                        node["app_tizen_id"] = app.AppId;
                        node["app_package_name"] = app.PackageName;
                        string widgetCategory = app.WidgetCategory;
                        node["app_widget_category"] = (string.IsNullOrEmpty(widgetCategory)) ? "d/media.category" : widgetCategory;
                        node["app_runtitle"] = app.Runtitle;
                        node["type"] = app.Type;
                        node["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
                        node["app_size"] = (int)app.Size;
                        node["use_count"] = (int)app.UseCount;
                        node["app_index"] = app.AppIndex;
                        DownloadableApp.AppsFeature appFeatured = app.Featured;
                        node["app_featured"] = (int)appFeatured;
                        DownloadableApp.AppsType appType = app.AppType;
                        node["app_type"] = appType.ToString();
                        node["installState"] = app.InstallState;
                        node["is_hidden"] = app.IsHidden;
                        node["is_support_voice"] = app.IsSupportVoice;
                        node["is_support_gesture"] = app.IsSupportGesture;
                        node["is_network"] = app.IsNetwork;
                        node["is_removable"] = app.IsRemovable;
                        node["is_display"] = app.IsDisplay;
                        node["is_lock"] = app.IsLocked;
                        DownloadableApp.AppsPremiumGame appPremiumGame = app.IsPremiumGame;
                        node["is_premium_game"] = appPremiumGame.ToString();
                        node["is_need_login"] = app.IsNeedLogin;
                        node["is_need_update"] = app.IsNeedUpdate;
                        node["installed_source_type"] = app.InstalledSourceType;
                        node["is_updated"] = app.IsUpdated;
                        node["is_ticker"] = app.IsTicker;
                        node["is_multi_screen2"] = app.IsMultiScreen2;
                        node["is_multi_tasking"] = app.IsMultiTasking;
                        node["is_usb_app"] = app.IsUSBApp;
                        node["is_age_auth"] = app.IsAgeAuth;
                        node["app_age_limit"] = app.AgeLimit;
                        node["gamepad"] = app.Gamepad;
                        node["is_need_uninstall"] = app.IsNeedUninstall;
                        jsonData["applist"].Add(node);
                    }
                }
                // The whole list is logged on every call, which can produce a large log entry when
                // many apps are installed.
                AppsLogger.Log("WasWrapper.GetAppList, data : " + jsonData, AppsLogger.LogLevel.LOG_ERROR);
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppList exception : " + e, AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Using access to package information Wrapper internally
        /// </summary>
        public static JsonData GetPackageInfo(string packageId)
        {
            // Gives a package's details in roughly the same JSON shape as GetAppInfo. Several keys
            // that Tizen does not supply are filled with fixed values. The result is null when the
            // app is not installed, when package info is missing, or when an exception occurs.
            AppsLogger.Log("packageId = " + packageId, AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // The same packageId string is passed first to the application lookup and then to
                // the package lookup, so both have to accept it.
                var appInfo = ApplicationManager.GetInstalledApplication(packageId);
                if (appInfo != null)
                {
                    var appPkgInfo = Tizen.Applications.PackageManager.GetPackage(packageId);
                    AppsLogger.Log("appPkgInfo : " + appPkgInfo, AppsLogger.LogLevel.LOG_ERROR);
                    JsonData jsonData = new JsonData();
                    if (appPkgInfo != null)
                    {
                        // These six keys come straight from Tizen's PackageManager data.
                        jsonData["app_id"] = appPkgInfo.Id;
                        jsonData["iconPath"] = appPkgInfo.IconPath;
                        jsonData["InstalledTime"] = appPkgInfo.InstalledTime;
                        jsonData["IsPreloaded"] = appPkgInfo.IsPreloaded;
                        jsonData["IsRemovable"] = appPkgInfo.IsRemovable;
                        jsonData["Version"] = appPkgInfo.Version;

                        // From here on the values are fixed placeholders that fill the GetAppInfo
                        // key set. The title repeats the package Id, and app_size is the string
                        // "1", not a number.
                        jsonData["app_title"] = appPkgInfo.Id;
                        jsonData["app_featured"] = 1;
                        jsonData["app_installed_path"] = appPkgInfo.RootPath;
                        jsonData["app_size"] = "1";
                        jsonData["app_tizen_id"] = appPkgInfo.Id;
                        jsonData["is_lock"] = false;
                        jsonData["is_multi_screen2"] = false;
                        jsonData["is_need_update"] = false;
                        jsonData["is_removable"] = true;
                        jsonData["is_hidden"] = false;
                        jsonData["installed_source_type"] = 0;

                        AppsLogger.Log("pkgInfo : " + jsonData, AppsLogger.LogLevel.LOG_ERROR);
                        return jsonData;
                    }
                }
                else
                {
                    AppsLogger.Log(packageId + " is not installed", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log($"GetAppInfo Exception: {e?.ToString()}", AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Merges two WAS queries into one {"applist":[...]}. Every app from the regular installed
        /// list is added. From the built-in list, an app is added only when it carries a beta
        /// target-group tag and one of the two accepted group types. Both passes also record beta
        /// apps in BetaTestDataManager. An exception keeps whatever was collected before it, so the
        /// result is never null.
        /// </summary>
        public static JsonData GetAppListWithBetaTestApp()
        {
            JsonData appListJson = new JsonData();
            appListJson["applist"] = new JsonData();
            appListJson["applist"].SetJsonType(JsonType.Array);
            try
            {
                AppsLogger.Log("Prepare WasAppList", AppsLogger.LogLevel.LOG_ERROR);

                // The regular list is processed first. When the built-in pass then finds an app
                // that is already recorded, AddBetaTestAppInfo updates that existing entry.
                JsonData wasTempAppList = GetAppListJson(false);
                if (wasTempAppList != null && wasTempAppList["app_list"] != null)
                {
                    appListJson = HandleAppListData(appListJson, wasTempAppList["app_list"], false);
                }

                AppsLogger.Log("Prepare BuiltInAppList", AppsLogger.LogLevel.LOG_ERROR);
                // GetAppListJson(true) asks WAS for built-in test apps only. See the ExtraData
                // keys set there.
                JsonData wasBuiltInAppList = GetAppListJson(true);
                if (wasBuiltInAppList != null && wasBuiltInAppList["app_list"] != null)
                {
                    appListJson = HandleAppListData(appListJson, wasBuiltInAppList["app_list"], true);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppListWithBetaTestApp exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            // If the built-in result replaces appListJson, the value logged and returned is still
            // the same object that was passed in, because HandleAppListData returns its first
            // argument.
            AppsLogger.Log("FinalAppList Count = " + appListJson["applist"]?.Count, AppsLogger.LogLevel.LOG_ERROR);
            CommonFunctions.PrintfWholeStr("GetAppListWithBetaTestApp = ", appListJson?.ToString());
            return appListJson;
        }

        /// <summary>
        /// This function is for getting all package names requested through Web API.
        /// </summary>
        public static void GetPackageNameFromWas()
        {
            // Runs only the built-in pass of GetAppListWithBetaTestApp and then throws the JSON
            // away apart from logging it. The purpose of the call is what HandleAppListData writes
            // into BetaTestDataManager: beta records with package names, and the built-in
            // dictionary that UninstallApp reads.
            try
            {

                JsonData appListJson = new JsonData();
                appListJson["applist"] = new JsonData();
                appListJson["applist"].SetJsonType(JsonType.Array);
                AppsLogger.Log("Prepare BuiltInAppList", AppsLogger.LogLevel.LOG_ERROR);
                JsonData wasBuiltInAppList = GetAppListJson(true);
                if (wasBuiltInAppList != null && wasBuiltInAppList["app_list"] != null)
                {
                    appListJson = HandleAppListData(appListJson, wasBuiltInAppList["app_list"], true);
                }

                // HandleAppListData returns the list it was given, so this check is true on every
                // path that reaches this line.
                if (appListJson != null)
                {
                    CommonFunctions.PrintfWholeStr("GetAppListWithBetaTestApp = ", appListJson.ToString());
                    AppsLogger.Log("FinalAppList Count = " + appListJson["applist"]?.Count, AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppListWithBetaTestApp exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Converts each WAS app entry into a store node and appends it to finalAppList["applist"],
        /// which is changed in place and also returned. For a non-built-in list every app is
        /// appended. For a built-in list an app is appended only when its target_group_tag is
        /// non-empty and its target_group_type equals one of two accepted codes. The same
        /// condition, for either kind of list, triggers AddBetaTestAppInfo. One try covers the
        /// whole loop, so an exception on any app stops the loop and keeps the nodes already
        /// appended.
        /// </summary>
        private static JsonData HandleAppListData(JsonData finalAppList, JsonData tmpAppList, bool bBuildInAPP)
        {
            try
            {
                AppsLogger.Log("bBuildInAPP = " + bBuildInAPP, AppsLogger.LogLevel.LOG_ERROR);

                if (tmpAppList == null)
                {
                    AppsLogger.Log("tmpAppList is null", AppsLogger.LogLevel.LOG_ERROR);
                }

                if (tmpAppList?.Count == 0)
                {
                    AppsLogger.Log("app_list is 0", AppsLogger.LogLevel.LOG_ERROR);
                }

                // A null tmpAppList skips the loop, and finalAppList is returned unchanged.
                if (tmpAppList != null)
                {
                    foreach (JsonData app in tmpAppList)
                    {
                        JsonData node = new JsonData();

                        // Some WAS keys are renamed on the way: title→app_title,
                        // tizen_id→app_tizen_id, size→app_size, index→app_index,
                        // featured→app_featured, version→app_version. The JsonData values are
                        // shared, not converted, so their types stay as WAS sent them.
                        node["app_id"] = app["app_id"];
                        node["app_title"] = app["title"];
                        node["app_version"] = app["version"];
                        node["app_icon_path"] = app["icon_path"];
                        node["app_category"] = app["app_category"];
                        node["app_installed_path"] = app["installed_path"];
                        node["installState"] = app["installState"];
                        node["install_date"] = app["install_date"];
                        node["app_tizen_id"] = app["tizen_id"];
                        node["app_package_name"] = app["package_name"];
                        node["app_runtitle"] = app["runtitle"];
                        node["type"] = app["type"];
                        node["app_type"] = app["app_type"];
                        node["launch_type"] = app["launch_type"];
                        node["launch_user_data"] = app["launch_user_data"];
                        node["app_size"] = app["size"];
                        node["use_count"] = app["use_count"];
                        node["app_index"] = app["index"];
                        node["app_featured"] = app["featured"];
                        node["gamepad"] = app["gamepad"];
                        node["is_hidden"] = app["is_hidden"];
                        node["is_support_voice"] = app["is_support_voice"];
                        node["is_support_gesture"] = app["is_support_gesture"];
                        node["is_network"] = app["is_network"];
                        node["is_removable"] = app["is_removable"];
                        node["is_display"] = app["is_display"];
                        node["is_lock"] = app["is_lock"];
                        node["is_need_login"] = app["is_need_login"];
                        node["is_need_update"] = app["is_need_update"];
                        node["is_updated"] = app["is_updated"];
                        node["is_ticker"] = app["is_ticker"];
                        node["is_multi_screen2"] = app["is_multi_screen2"];
                        node["is_multi_tasking"] = app["is_multi_tasking"];
                        node["is_usb_app"] = app["is_usb_app"];
                        node["is_age_auth"] = app["is_age_auth"];
                        node["app_age_limit"] = app["app_age_limit"];
                        node["is_need_uninstall"] = app["is_need_uninstall"];
                        node["is_force_launch_support"] = app["is_force_launch_support"];
                        node["is_websdi_support"] = app["is_websdi_support"];

                        // Here the WAS key is "category", not "app_category". The same default as
                        // GetAppInfo is used when it is empty, so built-in and regular entries
                        // look the same to the UI.
                        string sWidgetCategory = app["category"].ToString();
                        if (string.IsNullOrEmpty(sWidgetCategory))
                            node["app_widget_category"] = "d/media.category";
                        else
                            node["app_widget_category"] = sWidgetCategory;

                        // Beta Test App Info
                        node["content_id"] = app["content_id"];
                        node["target_group_tag"] = app["target_group_tag"];
                        node["target_group_type"] = app["target_group_type"];
                        // These lookups need the tag and type keys to be present in every WAS
                        // entry. A missing key ends the loop through the catch.
                        var target_group_tag = app["target_group_tag"].ToString();
                        var target_group_type = app["target_group_type"].ToString();

                        // For example, a built-in app with an empty tag is neither appended nor
                        // recorded as beta, while a regular app with the same empty tag is still
                        // appended.
                        if (!bBuildInAPP)
                        {
                            finalAppList["applist"].Add(node);
                        }
                        else
                        {
                            // Builtin APP that is a direct Beta Test App
                            if (bBuildInAPP == true && !string.IsNullOrEmpty(target_group_tag))
                            {
                                // This is the same test that is repeated below for the beta-record
                                // step, so for built-in lists, appending and recording always
                                // happen together.
                                if (target_group_type == "CB" ||
                                    target_group_type == "OB")
                                {
                                    AppsLogger.Log("add app " + app["app_id"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                                    finalAppList["applist"].Add(node);
                                }
                            }
                        }
                        // Beta Test App
                        if (!string.IsNullOrEmpty(target_group_tag))
                        {
                            // Direct beta test
                            if (target_group_type == "CB" ||
                                target_group_type == "OB")
                            {
                                AppsLogger.Log("target_group_type = " + target_group_type, AppsLogger.LogLevel.LOG_ERROR);
                                AppsLogger.Log("target_group_tag = " + target_group_tag, AppsLogger.LogLevel.LOG_ERROR);

                                // package_name and version are also converted with ToString, so
                                // these keys are needed for any app that reaches this call.
                                AddBetaTestAppInfo(app["app_id"].ToString(), target_group_tag, bBuildInAPP, app["package_name"].ToString(), app["version"].ToString());
                            }
                        }
                    }
                }
                // The count covers the whole accumulated list, including nodes from earlier calls,
                // and not just this batch.
                AppsLogger.Log("finalAppList Count = " + finalAppList["applist"].Count, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            // The same JsonData instance passed in as finalAppList is returned, with any nodes
            // added.
            return finalAppList;
        }

        /// <summary>
        /// Records or updates an app's entry in BetaTestDataManager.betaAppDictionary, which is
        /// keyed by appid. For built-in apps it also adds the appid to BuiltInAppDictionary. The
        /// ContainsKey checks come before Dictionary.Add because Add throws on a duplicate key.
        /// </summary>
        private static void AddBetaTestAppInfo(string appid, string btgid, bool bBuildInAPP, string packagename, string version)
        {
            AppsLogger.Log("AddBetaTestAppInfo appid = " + appid + ", btgid = " + btgid + ", bBuildInAPP = " + bBuildInAPP + ", packagename = " + packagename, AppsLogger.LogLevel.LOG_ERROR);

            #region BetaTestApp

            // When the appid already exists, a non-built-in call leaves the entry as it is. The
            // existing record keeps its original values.
            if (BetaTestDataManager.Instance.betaAppDictionary.ContainsKey(appid))
            {
                AppsLogger.Log("Already contain betaApp information.", AppsLogger.LogLevel.LOG_ERROR);
                // If this is builtin app, we can add packagename. 
                // Because we couldn't know the packagename before calling GetAppListJson function.
                // GetAppListJson 함수를 호출하기 전에는 packagename을 알 수 없기 때문에
                // 별도로 builtinapp인 경우 packagename을 추가해줌.
                if (bBuildInAPP == true && !string.IsNullOrEmpty(btgid))
                {
                    AppsLogger.Log("Update packagename for Built-in app", AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("builtinApp = " + BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp, AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("NormalAppSupported = " + BetaTestDataManager.Instance.betaAppDictionary[appid].NormalAppSupported, AppsLogger.LogLevel.LOG_ERROR);
                    // The stored BetaAppVersion is not changed on this update path. It keeps
                    // whatever version the first call recorded.
                    BetaTestDataManager.Instance.betaAppDictionary[appid].packageName = packagename;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp = "Y";
                    BetaTestDataManager.Instance.betaAppDictionary[appid].betaTargetGroupTag = btgid;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].IsBetaVersionInstalled = true;
                }
            }
            else
            {
                // A new record stores builtinApp as the text "Y" or "N" and always sets
                // IsBetaVersionInstalled to true.
                BetaTestAppInfo bp = new BetaTestAppInfo();
                bp.appid = appid;
                bp.betaTargetGroupTag = btgid;
                bp.builtinApp = bBuildInAPP ? "Y" : "N";
                bp.packageName = packagename;
                bp.IsBetaVersionInstalled = true;
                bp.BetaAppVersion = version;
                AppsLogger.Log("Add app information to the Dictionary.", AppsLogger.LogLevel.LOG_ERROR);
                BetaTestDataManager.Instance.betaAppDictionary.Add(appid, bp);
            }
            #endregion BetaTestApp

            #region BuiltInApp
            // Key and value are both the appid, so the dictionary works as a set. UninstallApp
            // checks it to decide whether to send the built_in_app flag.
            if (bBuildInAPP && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appid))
            {
                AppsLogger.Log("Add built in app.", AppsLogger.LogLevel.LOG_ERROR);
                BetaTestDataManager.Instance.BuiltInAppDictionary.Add(appid, appid);
            }
            #endregion BuiltInApp
        }

        /// <summary>
        /// Calls AppDB.GetAppListJson through reflection and parses the string it returns with
        /// JsonMapper.ToObject. It returns null when the method is not found, when the result is
        /// null, the text "null" or empty, or when anything throws. Callers read the parsed data's
        /// "app_list" key.
        /// </summary>
        public static JsonData GetAppListJson(bool bBuildInAPP)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            try
            {
                // The existence check and the GetMethod lookup both run by reflection, so this
                // code compiles and runs even against an AppDB that has no such method. In that
                // case the caller gets null.
                if (IsWASMethodExist("GetAppListJson"))
                {
                    AppDB tmpWasAppDB = new AppDB();
                    // GetMethod by name alone throws AmbiguousMatchException if the method has
                    // overloads. That exception is caught below and also gives null.
                    MethodInfo method = tmpWasAppDB.GetType().GetMethod("GetAppListJson");
                    if (null != method)
                    {
                        AppControl launchRequest = new AppControl();

                        // Built-in mode sends built_in_app and test_app_only as "true". Regular
                        // mode sends the installed feature and the recently-used view mode as
                        // their integer values in text, for example
                        // ((int)APP_FEATURE_INSTALLED).ToString().
                        if (bBuildInAPP)
                        {
                            launchRequest.ExtraData?.Add("built_in_app", "true");
                            launchRequest.ExtraData?.Add("test_app_only", "true");
                        }
                        else
                        {
                            launchRequest.ExtraData?.Add("app_featured", ((int)APPFeature.APP_FEATURE_INSTALLED).ToString());
                            launchRequest.ExtraData?.Add("view_mode", ((int)APPViewMode.VIEW_MODE_RECENTLY).ToString());
                        }

                        object[] arg = { launchRequest };
                        // The method is invoked on a new AppDB each time, not on the shared
                        // wasAppDB.
                        var getAppsRet = method.Invoke(tmpWasAppDB, arg);

                        // A result that is not a string makes `as string` give null, which passes
                        // both text comparisons, so such a result is still parsed through its
                        // ToString.
                        if (getAppsRet != null && getAppsRet as string != "null" && getAppsRet as string != "")
                        {
                            return JsonMapper.ToObject(getAppsRet.ToString());
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("GetAppListJson() function is not exit, need use old API", AppsLogger.LogLevel.LOG_ERROR);
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e, AppsLogger.LogLevel.LOG_ERROR);
            }

            return null;
        }

        /// <summary>
        /// Calls AppDB.SetAppChange through reflection with no arguments, and only when
        /// IsWASMethodExist finds it. A missing method does nothing, and exceptions are logged.
        /// </summary>
        public static void SetAppChange()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            try
            {
                if (IsWASMethodExist("SetAppChange"))
                {
                    AppsLogger.Log("Exist", AppsLogger.LogLevel.LOG_ERROR);

                    AppDB tmpWasAppDB = new AppDB();
                    MethodInfo method = tmpWasAppDB.GetType().GetMethod("SetAppChange");
                    if (null != method)
                    {
                        method.Invoke(tmpWasAppDB, null);
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Uninstalls through AppManager.UninstallApp, found by reflection, with an AppControl that
        /// carries the app id. An app listed in BuiltInAppDictionary gets built_in_app=true, and
        /// bForceUninstall is then ignored. Any other app gets force_uninstall=true when the caller
        /// asks for it. The built-in list is filled by AddBetaTestAppInfo, so it has to be loaded
        /// before this call for built-in apps to be flagged.
        /// </summary>
        public static void UninstallApp(string appId, bool bForceUninstall, AppManager.InstallEventHandler UnInstallEventNotify)
        {
            try
            {
                if (IsWASMethodExist("UninstallApp"))
                {
                    AppManager tmpWasAppManager = new AppManager();
                    MethodInfo method = tmpWasAppManager.GetType().GetMethod("UninstallApp");
                    if (null != method)
                    {
                        AppControl launchRequest = new AppControl();
                        // ExtraData is accessed with ?. so that a null bundle skips the extras
                        // instead of throwing. The request is still sent in that case.
                        launchRequest.ExtraData?.Add("id", appId);

                        // Check build_in_app
                        if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            launchRequest.ExtraData?.Add("built_in_app", "true");
                        }
                        // When "force_uninstall_app" is true: do not perform a uninstall check, forces the uninstall
                        // Because there is no popup on the UX server because it is User Operation
                        // Sudo ./agent -m "--command=force_uninstall --force=true --id=<AppID>" -a Quavilor_TVSSP_Agent_Command
                        else if (bForceUninstall == true)
                        {
                            launchRequest.ExtraData?.Add("force_uninstall", "true");
                        }
                        // The argument order must match the reflected signature: AppControl, event
                        // handler, then a null user-data pointer.
                        object[] arg = { launchRequest, UnInstallEventNotify, IntPtr.Zero };
                        method.Invoke(tmpWasAppManager, arg);
                        AppsLogger.Log("ret result = " + Convert.ToString(arg[0]), AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                else
                {
                    AppsLogger.Log("GetAppListJson() function is not exit, need use old API", AppsLogger.LogLevel.LOG_ERROR);
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        #endregion

        /// <summary>
        /// Same node mapping as GetAppList, but the source is WAS's recently-used list, limited to
        /// appCount entries (30 by default). A null list gives an empty "applist" array, and an
        /// exception gives null.
        /// </summary>
        public static JsonData GetRecentlyUsedAppList(int appCount = 30)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            JsonData jsonData = new JsonData();
            jsonData["applist"] = new JsonData();
            jsonData["applist"].SetJsonType(JsonType.Array);

            try
            {
                List<DownloadableApp> wasAppList = wasAppDB.GetRecentlyUsedAppList(appCount);
                if (wasAppList != null)
                {
                    foreach (DownloadableApp app in wasAppList)
                    {
                        JsonData node = new JsonData();
                        node["app_id"] = app.StoreId;
                        node["app_title"] = app.Title;
                        node["app_installed_path"] = app.InstalledPath;
                        node["app_icon_path"] = app.IconPath;
                        node["app_panel_icon_path"] = app.AppsPanelIconPath;
                        node["app_version"] = app.Version;
                        node["install_date"] = app.InstallDate;
                        node["app_tizen_id"] = app.AppId;
                        node["app_package_name"] = app.PackageName;
                        string widgetCategory = app.WidgetCategory;
                        node["app_widget_category"] = (string.IsNullOrEmpty(widgetCategory)) ? "d/media.category" : widgetCategory;
                        node["app_runtitle"] = app.Runtitle;
                        node["type"] = app.Type;
                        node["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
                        node["app_size"] = (int)app.Size;
                        node["use_count"] = (int)app.UseCount;
                        node["app_index"] = app.AppIndex;
                        DownloadableApp.AppsFeature appFeatured = app.Featured;
                        node["app_featured"] = (int)appFeatured;
                        DownloadableApp.AppsType appType = app.AppType;
                        node["app_type"] = appType.ToString();
                        node["installState"] = app.InstallState;
                        node["is_hidden"] = app.IsHidden;
                        node["is_support_voice"] = app.IsSupportVoice;
                        node["is_support_gesture"] = app.IsSupportGesture;
                        node["is_network"] = app.IsNetwork;
                        node["is_removable"] = app.IsRemovable;
                        node["is_display"] = app.IsDisplay;
                        node["is_lock"] = app.IsLocked;
                        DownloadableApp.AppsPremiumGame appPremiumGame = app.IsPremiumGame;
                        node["is_premium_game"] = appPremiumGame.ToString();
                        node["is_need_login"] = app.IsNeedLogin;
                        node["is_need_update"] = app.IsNeedUpdate;
                        node["installed_source_type"] = app.InstalledSourceType;
                        node["is_updated"] = app.IsUpdated;
                        node["is_ticker"] = app.IsTicker;
                        node["is_multi_screen2"] = app.IsMultiScreen2;
                        node["is_multi_tasking"] = app.IsMultiTasking;
                        node["is_usb_app"] = app.IsUSBApp;
                        node["is_age_auth"] = app.IsAgeAuth;
                        node["app_age_limit"] = app.AgeLimit;
                        node["gamepad"] = app.Gamepad;
                        node["is_need_uninstall"] = app.IsNeedUninstall;
                        jsonData["applist"].Add(node);
                    }
                }
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Copies AppManager's debug snapshot into flat JSON keys. A null snapshot gives an empty
        /// JsonData, which is not an object, and an exception gives null.
        /// </summary>
        public static JsonData GetDebugInfo()

        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                JsonData jsonData = new JsonData();
                AppManager.DebugInfo wasDebugInfo = wasAppManager.GetDebugInfo();
                if (wasDebugInfo != null)
                {
                    jsonData["apps_db_status"] = wasDebugInfo.AppsDBStatus;
                    jsonData["networks_status"] = wasDebugInfo.NetworkStatus;
                    jsonData["hubsite_status"] = wasDebugInfo.HubsiteStatus;
                    jsonData["sync_status"] = wasDebugInfo.SyncStatus;
                    jsonData["server_type"] = wasDebugInfo.ServerType;
                    jsonData["duid"] = wasDebugInfo.Duid;
                    jsonData["country"] = wasDebugInfo.Country;
                    jsonData["model_id"] = wasDebugInfo.ModelId;
                    jsonData["mac_addr"] = wasDebugInfo.Mac;
                    jsonData["firmware_version"] = wasDebugInfo.FirmwareVer;
                    jsonData["sef_version"] = wasDebugInfo.SefVer;
                    jsonData["wp_baseline"] = wasDebugInfo.WPBaseline;
                    jsonData["local_time"] = wasDebugInfo.LocalTime;
                    jsonData["product_type"] = wasDebugInfo.ProductType;
                    jsonData["category_type"] = wasDebugInfo.CategoryType;
                    jsonData["chip_info"] = wasDebugInfo.ChipInfo;
                    jsonData["lineup_model"] = wasDebugInfo.Lineup;
                    jsonData["local_set"] = wasDebugInfo.LocalSet;
                    jsonData["wrt_db"] = wasDebugInfo.WebRunTimeDataBase;
                    jsonData["webapp_launchfail"] = wasDebugInfo.WebAppLaunchFail;
                    AppsLogger.Log("ret = " + wasDebugInfo.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log($"GetDebugInfo Exception: {e?.ToString()}", AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Returns {"rating": n} using the value that AppDB writes to the out argument. The 0 set
        /// before the call is replaced by whatever the callee assigns.
        /// </summary>
        public static JsonData GetAppRating(string appID)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                JsonData jsonData = new JsonData();
                int rating = 0;
                wasAppDB.GetAppRating(appID, out rating);
                jsonData["rating"] = rating;
                AppsLogger.Log("ret = " + jsonData?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Passes the rating straight to AppDB without checking its range. Failures are only
        /// logged, so the caller cannot tell that the update did not happen.
        /// </summary>
        public static void SetAppRating(string appID, int rate)
        {
            try
            {
                AppsLogger.Log("appID: " + appID, AppsLogger.LogLevel.LOG_ERROR);
                wasAppDB.SetAppRating(appID, rate);
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Returns "used/total" in bytes for the filesystem under /opt/usr/apps/, and counts the
        /// reserved PRESERVED_SIZE as used. For example, with total 8,000,000,000 and free
        /// 500,000,000, free becomes 426,599,680 and the result is "7573400320/8000000000".
        /// </summary>
        public static string GetUsedMemoryByte()
        {
            try
            {
                DriveInfo drive = new DriveInfo("/opt/usr/apps/");
                AppsLogger.Log("drive.TotalFreeSpace : " + drive.TotalFreeSpace, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("drive.TotalSize : " + drive.TotalSize, AppsLogger.LogLevel.LOG_ERROR);

                // 73MB is preserved by WAS
                // Sometimes it appears Error popup in install.
                long totalFreeSpace = drive.TotalFreeSpace;
                // When free space is at or below 73,400,320 bytes, it is treated as 0 instead of
                // going negative, so "used" equals the total.
                if (totalFreeSpace > PRESERVED_SIZE)
                {
                    totalFreeSpace = totalFreeSpace - PRESERVED_SIZE;
                }
                else
                {
                    totalFreeSpace = 0;
                }
                long usedSize = drive.TotalSize - totalFreeSpace;
                string sMemSize = usedSize.ToString() + "/" + drive.TotalSize;

                AppsLogger.Log("drive result : " + sMemSize, AppsLogger.LogLevel.LOG_ERROR);

                return sMemSize;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            // "0/0" is the fallback when the drive cannot be read. Callers that divide used by
            // total have to handle a zero total.
            return "0/0";
        }

        /// <summary>
        /// Returns whatever SystemSettings writes for the Infolink version key. The bool result of
        /// GetValueString is ignored and there is no try, so a throwing call reaches the caller.
        /// </summary>
        public static string GetInfolinkVer()
        {
            string infolinkVer = string.Empty;
            SystemSettings.GetValueString(SystemSettingsKey.ServicesInfolinkAppVersion, out infolinkVer);
            AppsLogger.Log("infolinkVer: " + infolinkVer, AppsLogger.LogLevel.LOG_ERROR);
            return infolinkVer;
        }

        /// <summary>
        /// The int flag is cast straight to AppLock. C# enum casts accept any int, including values
        /// that have no named member.
        /// </summary>
        public static void SetAppLock(string appID, int flag)
        {
            try
            {
                AppsLogger.Log("appID:" + appID + ", flag: " + flag, AppsLogger.LogLevel.LOG_ERROR);
                wasAppDB.SetAppLock(appID, (AppLock)flag);
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Maps a runtitle to the store ID through AppDB's out argument. It returns "" when an
        /// exception occurs, and otherwise whatever the callee assigned.
        /// </summary>
        public static string GetAppIdByRuntitle(string runtitle)
        {
            try
            {
                AppsLogger.Log("runtitle = " + runtitle, AppsLogger.LogLevel.LOG_ERROR);
                string storeId;
                wasAppDB.GetStoreIdByRuntitle(runtitle, out storeId);
                AppsLogger.Log("storeid = " + storeId, AppsLogger.LogLevel.LOG_ERROR);
                return storeId;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return "";
        }

        public static WASDBSyncState GetTVSyncState()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                WASDBSyncState state;
                wasAppDB.GetDBSyncStatus(out state);
                AppsLogger.Log("ret: " + state, AppsLogger.LogLevel.LOG_ERROR);
                // skip TV Sync check if sync status is complete
                if (state == WASDBSyncState.Complete)
                {
                    // Only a Complete state changes the flag. Other states leave it unchanged.
                    IsSkipTVSyncCheck = true;
                    AppsLogger.Log("TV Sync already complete !", AppsLogger.LogLevel.LOG_ERROR);
                }
                return state;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            // None is returned when the status query throws, so callers cannot tell that apart
            // from a real None state.
            return WASDBSyncState.None;
        }

        /// <summary>
        /// Asks AppManager how much memory each device needs for the operation named by type, with
        /// the int cast straight to NeedMemoryType. The result is {"devicelist":[{device_path,
        /// need_memory}, ...]}, or null if the list is null or an exception occurs.
        /// </summary>
        public static JsonData GetDeviceNeedMemory(int type)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                JsonData jsonData = null;
                int dataCount = 0;
                List<AppManager.DeviceNeedMemory> wasDeviceNeedMemoryList = null;
                // Both the list and the count come back by ref. The loop below uses dataCount, not
                // the list length, so the two have to agree.
                wasAppManager.GetDeviceNeedMemoryForOperation((AppManager.NeedMemoryType)type, ref wasDeviceNeedMemoryList, ref dataCount);
                AppsLogger.Log("wasAppManager GetDeviceNeedMemoryForOperation = " + wasDeviceNeedMemoryList, AppsLogger.LogLevel.LOG_ERROR);

                if (wasDeviceNeedMemoryList == null)
                {
                    return null;
                }

                JsonData resultList = new JsonData();
                resultList["devicelist"] = new JsonData();
                resultList["devicelist"].SetJsonType(JsonType.Array);
                // With dataCount 0 the array is empty. A count larger than the list throws inside
                // the loop, and the catch then returns null.
                for (int i = 0; i < dataCount; i++)
                {
                    JsonData deviceNeedMemory = new JsonData();
                    // A null entry in the list still adds a node, with null for both fields.
                    deviceNeedMemory["device_path"] = wasDeviceNeedMemoryList[i]?.DevicePath;
                    deviceNeedMemory["need_memory"] = wasDeviceNeedMemoryList[i]?.NeedMemory;
                    resultList["devicelist"].Add(deviceNeedMemory);
                }

                jsonData = resultList;

                if (jsonData == null)
                {
                    AppsLogger.Log("get failed. ", AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    AppsLogger.Log("ret: " + jsonData?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e, AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Built-in apps are checked against the installed native package named by
        /// BetaTestDataManager; all other apps go through the WAS DB via GetAppInfo. A null or empty
        /// result or an exception gives false.
        /// </summary>
        public static bool IsInstalledApp(string appID)
        {
            try
            {
                JsonData appInfoData;

                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    appInfoData = GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(appID));
                }
                else
                {
                    appInfoData = GetAppInfo(appID);
                }

                AppsLogger.Log(appID + ": " + (appInfoData != null), AppsLogger.LogLevel.LOG_ERROR);
                // Error ret
                if (appInfoData == null || !appInfoData.IsObject)
                {
                    // Not-found lookups from GetAppInfo come back as an empty JsonData, which is
                    // not an object, so they end up here as false together with nulls.
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return false;
        }

        /// <summary>
        /// Reports whether the in-memory AppModel for this ID is in the Installing or ReInstalling
        /// state. It does not ask WAS. A null ID gives false without a lookup.
        /// </summary>
        public static bool IsInstallingApp(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            if (appID == null)
            {
                AppsLogger.Log("appID is null, just return", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }

            // There is no try here, so any exception from the model container reaches the caller.
            AppModel.AppInstallStatus installStatus = AppModelContainer.GetAppModel(appID).InstallStatus;
            AppsLogger.Log("InstallStatus = " + installStatus, AppsLogger.LogLevel.LOG_ERROR);

            if (installStatus == AppModel.AppInstallStatus.Status_Installing ||
                installStatus == AppModel.AppInstallStatus.Status_ReInstalling)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other list methods, this one returns a bare JSON array, not an object with
        /// "applist". Each entry has app_id, app_title and is_hidden_install. A null WAS list gives
        /// [], and an exception gives null.
        /// </summary>
        public static JsonData GetInstallingApps()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                JsonData jsonData = new JsonData();
                jsonData.SetJsonType(JsonType.Array);

                List<InstallingApp> wasInstallingApp = wasAppManager.GetInstallingApps();
                if (wasInstallingApp != null)
                {
                    foreach (InstallingApp app in wasInstallingApp)
                    {
                        JsonData node = new JsonData();
                        node["app_id"] = app.Id;
                        node["app_title"] = app.Title;
                        node["is_hidden_install"] = app.IsHiddenInstall;
                        jsonData.Add(node);
                    }
                }
                AppsLogger.Log("GetInstallingApps data :" + jsonData?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return jsonData;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Sends an install to the shared AppManager and passes the handler on to it. An exception
        /// is only logged.
        /// </summary>
        public static void InstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("InstallApp id = " + installControl.Id, AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.Install(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// This overload takes an AppControl request and calls AppManager.InstallApp with a null
        /// user-data pointer, not Install.
        /// </summary>
        public static void InstallApp(AppControl installRequest, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.InstallApp(installRequest, InstallEventNotify, IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// This UninstallApp calls the shared AppManager directly with an InstallControl and no
        /// reflection. It never adds the built-in or force flags that the AppId overload sets.
        /// </summary>
        public static void UninstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("UninstallApp id = " + installControl.Id, AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.Uninstall(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Cancelling an install goes to AppManager.CancelDownload, using the same InstallControl
        /// that started it.
        /// </summary>
        public static void CancelInstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("CancelInstallApp id = " + installControl.Id, AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.CancelDownload(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Sends the update to the shared AppManager. An exception is only logged.
        /// </summary>
        public static void UpdateApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("UpdateApp id = " + installControl.Id, AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.Update(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Starts install monitoring through AppManager.MonitorInstall.
        /// UnmonitorWebAppInstallStatus cancels it using the same InstallControl.
        /// </summary>
        public static void MonitorWebAppInstallStatus(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.MonitorInstall(installControl, InstallEventNotify);
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Stops monitoring through CancelMonitorInstall. No handler is passed, so the
        /// InstallControl is the only thing that identifies the watch.
        /// </summary>
        public static void UnmonitorWebAppInstallStatus(InstallControl installControl)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.CancelMonitorInstall(installControl);
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// The caller's count and UserData go to AppManager unchanged, so count has to match the
        /// storeIds actually meant to be uninstalled.
        /// </summary>
        public static void MultiUninstallApps(string[] storeIds, int count, AppManager.InstallEventHandler InstallEventNotify, IntPtr UserData)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.MultiUninstall(storeIds, count, InstallEventNotify, UserData);
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Cancels a batch uninstall. It always passes a null user-data pointer, whatever was given
        /// to MultiUninstallApps.
        /// </summary>
        public static void CancelMultiUninstallApps(AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                wasAppManager.CancelMultiUninstall(InstallEventNotify, IntPtr.Zero);
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// Expects a JsonData shaped like {"rsp":{"return":appId}}. It marks that app's model as
        /// Installed and resets InstallProgress to -1. Any other object type is ignored.
        /// </summary>
        public static void OnAppInstall(Object obj)
        {
            AppsLogger.Log("obj = " + obj, AppsLogger.LogLevel.LOG_ERROR);

            JsonData jsonData = obj as JsonData;
            if (jsonData != null && jsonData["rsp"] != null)
            {
                // There is no try, so an rsp without a "return" key throws to the caller.
                string appID = jsonData["rsp"]["return"].ToString();
                AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);

                AppModel model = AppModelContainer.GetAppModel(appID);
                // A progress of -1 clears the install progress, which is the same value
                // OnAppUninstall writes.
                model.InstallProgress = -1;
                model.InstallStatus = AppModel.AppInstallStatus.Status_Installed;
            }
        }

        /// <summary>
        /// Works like OnAppInstall but sets the model state to None, so IsInstallingApp reports
        /// false for the app afterwards.
        /// </summary>
        public static void OnAppUninstall(Object obj)
        {
            AppsLogger.Log("obj = " + obj, AppsLogger.LogLevel.LOG_ERROR);

            JsonData jsonData = obj as JsonData;
            if (jsonData != null && jsonData["rsp"] != null)
            {
                string appID = jsonData["rsp"]["return"].ToString();
                AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);

                AppModel model = AppModelContainer.GetAppModel(appID);
                model.InstallProgress = -1;
                model.InstallStatus = AppModel.AppInstallStatus.Status_None;
            }
        }

        /// <summary>
        /// Checks the WAS database only, through GetAppInfo. Unlike IsInstalledApp, it never routes
        /// built-in apps to the native package lookup.
        /// </summary>
        public static bool IsNormalAppExist(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);

            // Get WAS Information
            JsonData wasPkgJson = GetAppInfo(appID);
            AppsLogger.Log("ret = " + (wasPkgJson != null), AppsLogger.LogLevel.LOG_ERROR);

            if (wasPkgJson == null || !wasPkgJson.IsObject)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports whether AppDB or AppManager has a public method whose name contains methodName.
        /// Only the names GetAppListJson, SetAppChange and UninstallApp are mapped to a type. Any
        /// other name leaves classType null and returns false.
        /// </summary>
        public static bool IsWASMethodExist(string methodName)
        {
            AppsLogger.Log("methodName = " + methodName, AppsLogger.LogLevel.LOG_ERROR);
            bool isSupport = false;

            try
            {
                Type classType = null;
                switch (methodName)
                {
                    case "GetAppListJson":
                    case "SetAppChange":
                        {
                            classType = typeof(AppDB);
                            break;
                        }
                    case "UninstallApp":
                    {
                            classType = typeof(AppManager);
                            break;
                    }
                }
                if (null != classType)
                {
                    // GetMethods returns public methods, both instance and static, including
                    // inherited ones such as those from Object.
                    var listMethodInfo = classType.GetMethods();

                    foreach (var method in listMethodInfo)
                    {
                        // The match is by substring, not exact name, so UninstallApp is also
                        // satisfied by any method whose name merely contains that text. GetMethod
                        // in the callers still needs the exact name.
                        if (method.Name.IndexOf(methodName) != -1)
                        {
                            isSupport = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("isSupport = " + isSupport, AppsLogger.LogLevel.LOG_ERROR);
            return isSupport;
        }

        /// <summary>
        /// Launches the given ID through a Tizen AppControl launch request and adds two extras: a
        /// caller ID and a home-return flag.
        /// </summary>
        public static void LaunchAppWithAUL(string packageName)
        {
            AppControl launchRequest = new AppControl();
            launchRequest.ApplicationId = packageName;
            AppsLogger.Log("launchRequest.ExtraData =" + launchRequest.ExtraData?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (launchRequest.ExtraData != null)
            {
                launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                // true.ToString() gives "True", so ToLower is what sends the lowercase "true".
                launchRequest.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", true.ToString().ToLower());
            }

            try
            {
                // Launch failures are only logged. The caller gets no result.
                AppControl.SendLaunchRequest(launchRequest);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception :" + e, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Reads installed_source_type from GetAppInfo and returns true only when its text form is
        /// "3". A missing app, whose JSON has no keys, or any other value gives false.
        /// </summary>
        public static bool IsAppInsatalledFromUsb(string appId)
        {
            var jsonData = GetAppInfo(appId);
            if (jsonData != null)
            {
                // On an empty JsonData, this string index turns it into an object and throws on
                // the missing key. There is no try here, so that exception reaches the caller.
                string installedSouceType = ((jsonData as JsonData)["installed_source_type"])?.ToString();
                AppsLogger.Log("installedSouceType :" + installedSouceType, AppsLogger.LogLevel.LOG_ERROR);

                if (installedSouceType != null && installedSouceType.Equals("3"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
