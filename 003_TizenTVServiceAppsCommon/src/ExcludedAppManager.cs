/*
 * Decides whether each store-recommended app tile is shown or hidden in the editor choice, best
 * apps and recommendation row lists, mainly by hiding apps that are already installed. One shared
 * instance loads the installed store ids from the app database when it is built. The Check methods
 * then classify each tile and record one result per app id, and UpdateInstalledApp and
 * UpdateRemovedApp flip those records when install state changes and raise cache-save events. Call
 * order matters: best apps reads the editor choice records, and the recommendation row reads
 * EditorChoiceDisplayDataDictionary, which code here only reads and clears.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.AppsCommon
{
    public class ExcludedAppManager
    {
        /// <summary>
        /// Created by the static initializer, so the constructor and its database load run once,
        /// when the class is first used.
        /// </summary>
        private static ExcludedAppManager instance = new ExcludedAppManager();
        private AppDB wasAppDB = new AppDB();
        /// <summary>
        /// Keys are store ids of installed apps; values are the database IsHidden flag, or false
        /// for ids added by UpdateInstalledApp. Only the keys are consulted.
        /// </summary>
        private Dictionary<string, bool> InstalledAppsDictionary = new Dictionary<string, bool>();

        /// <summary>
        /// Each list map holds one AppVisible per app id. The Check methods keep the first value
        /// recorded for an id, and the Update methods later overwrite it.
        /// </summary>
        public Dictionary<string, AppVisible> EditorChoiceAllDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> EditorChoiceDisplayDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> BestAppsAllDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> RecommendationRowAllDataDictionary = new Dictionary<string, AppVisible>();

        /// <summary>
        /// Raised on every Shown result in a Check method, including repeat ids whose record is not
        /// replaced. The editor choice count is also adjusted by the Update methods; the best apps
        /// count is not.
        /// </summary>
        public int EditorChoiceAvailableAppCount = 0;
        public int BestAppsAvailableAppCount = 0;

        public static ExcludedAppManager Instance
        {
            get
            {
                return instance;
            }
        }

        // Private Constructor
        private ExcludedAppManager()
        {
            AppsCommonLogger.Error("constructor");

            EditorChoiceAllDataDictionary.Clear();
            EditorChoiceDisplayDataDictionary.Clear();
            RecommendationRowAllDataDictionary.Clear();
            BestAppsAllDataDictionary.Clear();

            // Loads the installed apps before any Check call, so the first classification can
            // already hide installed apps.
            GetAllAppList();
        }

        public void CheckEditorChoiceAppVisible(TileData appTileData)
        {
            AppVisible appVisiable;
            // Rules are tried in order: admin, installed, Netflix, default. An admin tile for an
            // installed app is therefore shown and counted.
            if (appTileData.AdminApp)
            {
                appVisiable = AppVisible.AppShown;
                EditorChoiceAvailableAppCount++;
            }
            else if (InstalledAppsDictionary.ContainsKey(appTileData.extra_app_id))
            {
                appVisiable = AppVisible.AppHide;
            }
            else if (appTileData.extra_app_id == AppsCommonDefine.NetFlix_ID
                && !AppsCommonFunction.Instance.CheckNetflixVisible())
            {
                AppsCommonLogger.Error("Don't show Netflix");
                appVisiable = AppVisible.AppHide;
            }
            else
            {
                appVisiable = AppVisible.AppShown;
                EditorChoiceAvailableAppCount++;
            }

            // A duplicate id keeps its first result, but the count above has already been raised
            // for this call.
            if (!EditorChoiceAllDataDictionary.ContainsKey(appTileData.extra_app_id))
            {
                EditorChoiceAllDataDictionary.Add(appTileData.extra_app_id, appVisiable);
                AppsCommonLogger.Error("EditorChoice appid = " + appTileData.extra_app_id + ", appStatus = " +
                    (appVisiable == AppVisible.AppShown ? "AppShown" : "AppHide"));
            }
        }

        /// <summary>
        /// Same rules as the editor choice check, plus one more: any id already in
        /// EditorChoiceAllDataDictionary is hidden. The editor choice tiles must therefore be
        /// checked first, or duplicates across the two lists are not caught.
        /// </summary>
        public void CheckBestAppsAppVisible(TileData appTileData)
        {
            AppVisible appVisiable;

            if (appTileData.AdminApp)
            {
                appVisiable = AppVisible.AppShown;
                BestAppsAvailableAppCount++;
            }
            else if (InstalledAppsDictionary.ContainsKey(appTileData.extra_app_id))
            {
                appVisiable = AppVisible.AppHide;
            }
            else if (EditorChoiceAllDataDictionary.ContainsKey(appTileData.extra_app_id))
            {
                AppsCommonLogger.Error("This app display in EditorChoice list,  can't shown in BestApps list. appid = " + appTileData.extra_app_id);
                appVisiable = AppVisible.AppHide;
            }
            else if (appTileData.extra_app_id == AppsCommonDefine.NetFlix_ID
                && !AppsCommonFunction.Instance.CheckNetflixVisible())
            {
                AppsCommonLogger.Error("Don't show Netflix");
                appVisiable = AppVisible.AppHide;
            }
            else
            {
                appVisiable = AppVisible.AppShown;
                BestAppsAvailableAppCount++;
            }

            if (!BestAppsAllDataDictionary.ContainsKey(appTileData.extra_app_id))
            {
                BestAppsAllDataDictionary.Add(appTileData.extra_app_id, appVisiable);
            }
        }

        // must after EditorChoice checking.
        public void CheckRecommendationRowAppVisible(TileData appTileData)
        {
            AppsCommonLogger.Error("check PopularThisWeekDataManager,appTileData.extra_app_id: " + appTileData.extra_app_id);
            AppVisible appVisiable;

            // This row keeps no available count; only the dictionary entry is recorded.
            if (appTileData.AdminApp)
            {
                appVisiable = AppVisible.AppShown;
            }
            else if (InstalledAppsDictionary.ContainsKey(appTileData.extra_app_id))
            {
                appVisiable = AppVisible.AppHide;
            }
            else if (EditorChoiceDisplayDataDictionary.ContainsKey(appTileData.extra_app_id))
            {
                AppsCommonLogger.Error("EditorChoiceDisplayDataDictionary includes this app  ");
                appVisiable = AppVisible.AppHide;
            }
            else if (appTileData.extra_app_id == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
            {
                appVisiable = AppVisible.AppHide;
            }
            else
            {
                appVisiable = AppVisible.AppShown;
            }

            if (!RecommendationRowAllDataDictionary.ContainsKey(appTileData.extra_app_id))
            {
                RecommendationRowAllDataDictionary.Add(appTileData.extra_app_id, appVisiable);
            }
        }

        /// <summary>
        /// Handles an install event. It records the app as installed, then turns a Shown entry into
        /// Hide in the editor choice and recommendation row maps, raising the matching cache-save
        /// event. Best apps records are left unchanged.
        /// </summary>
        public void UpdateInstalledApp(object obj)
        {
            var data = obj as LitJson.JsonData;
            // Returns early when obj is not a LitJson.JsonData or its appID value converts to
            // null.
            if (data == null || (string)data["appID"] == null)
            {
                AppsCommonLogger.Error("data = " + data);
                return;
            }
            var appID = data["appID"].ToString();
            AppsCommonLogger.Error("UpdateInstalledApp appid = " + appID);

            if (!InstalledAppsDictionary.ContainsKey(appID))
            {
                // Adds the id, so later Check calls hide this app without reloading the database.
                InstalledAppsDictionary.Add(appID, false);
            }

            if (EditorChoiceAllDataDictionary.ContainsKey(appID))
            {
                AppVisible appVisiable;
                EditorChoiceAllDataDictionary.TryGetValue(appID, out appVisiable);
                if (appVisiable == AppVisible.AppHide)
                {
                    AppsCommonLogger.Error("EditorChoice already hide this app.");
                }
                else if (appVisiable == AppVisible.AppShown)
                {
                    EditorChoiceAllDataDictionary.Remove(appID);
                    EditorChoiceAllDataDictionary.Add(appID, AppVisible.AppHide);
                    // Keeps the count in step with the entry just switched from Shown to Hide; an
                    // entry that was already Hide is not counted again.
                    EditorChoiceAvailableAppCount--;
                    AppsCommonLogger.Error("Don't show this app in Editor Choice list, appid = " + appID);
                    EventMediator.Trigger("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", null);
                }
            }
            else
            {
                AppsCommonLogger.Error("installed app not shown in EditorChoice list");
            }

            if (RecommendationRowAllDataDictionary.ContainsKey(appID))
            {
                AppVisible appVisiable;
                RecommendationRowAllDataDictionary.TryGetValue(appID, out appVisiable);
                if (appVisiable == AppVisible.AppHide)
                {
                    AppsCommonLogger.Error("RecommendationRow already hide this app.");
                    return;
                }
                else if (appVisiable == AppVisible.AppShown)
                {
                    RecommendationRowAllDataDictionary.Remove(appID);
                    RecommendationRowAllDataDictionary.Add(appID, AppVisible.AppHide);
                    AppsCommonLogger.Error("Don't show this app in RecommendationRow, appid = " + appID);
                    EventMediator.Trigger("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", null);
                    return;
                }
            }
            else
            {
                AppsCommonLogger.Error("installed app not shown in RecommendationRow");
            }
        }

        /// <summary>
        /// Handles an uninstall event, mirroring UpdateInstalledApp. The reason an entry was hidden
        /// is not stored, so any Hide entry in the editor choice map is turned back to Shown, and
        /// the count goes up by one.
        /// </summary>
        public void UpdateRemovedApp(object obj)
        {
            var data = obj as LitJson.JsonData;
            if (data == null || (string)data["appID"] == null)
            {
                AppsCommonLogger.Error("data = " + data);
                return;
            }
            var appID = data["appID"].ToString();
            AppsCommonLogger.Error("UpdateRemovedApp appid = " + appID);

            if (InstalledAppsDictionary.ContainsKey(appID))
            {
                // Removing the id lets later Check calls show this app again.
                InstalledAppsDictionary.Remove(appID);
            }

            if (EditorChoiceAllDataDictionary.ContainsKey(appID))
            {
                AppVisible appVisiable;
                EditorChoiceAllDataDictionary.TryGetValue(appID, out appVisiable);
                if (appVisiable == AppVisible.AppShown)
                {
                    AppsCommonLogger.Error("UpdateInstalledApp already show this app.");
                }
                else if (appVisiable == AppVisible.AppHide)
                {
                    EditorChoiceAllDataDictionary.Remove(appID);
                    EditorChoiceAllDataDictionary.Add(appID, AppVisible.AppShown);
                    EditorChoiceAvailableAppCount++;
                    AppsCommonLogger.Error("Restore this app to Editor Choice list, appid = " + appID);
                    EventMediator.Trigger("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", null);
                }
            }
            else
            {
                AppsCommonLogger.Error("uninstalled app not appear in EditorChoice list");
            }

            if (RecommendationRowAllDataDictionary.ContainsKey(appID))
            {
                AppVisible appVisiable;
                RecommendationRowAllDataDictionary.TryGetValue(appID, out appVisiable);
                if (appVisiable == AppVisible.AppShown)
                {
                    AppsCommonLogger.Error("RecommendationRow already Shown this app.");
                    return;
                }
                else if (appVisiable == AppVisible.AppHide)
                {
                    // A recommendation row entry is restored only if editor choice does not
                    // display the app. Otherwise it stays Hide and no event is raised.
                    if (!EditorChoiceDisplayDataDictionary.ContainsKey(appID))
                    {
                        RecommendationRowAllDataDictionary.Remove(appID);
                        RecommendationRowAllDataDictionary.Add(appID, AppVisible.AppShown);
                        AppsCommonLogger.Error("Restore this app in RecommendationRow, appid = " + appID);
                        EventMediator.Trigger("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", null);
                        return;
                    }
                }
            }
            else
            {
                AppsCommonLogger.Error("uninstalled app not shown in RecommendationRow list");
            }
        }

        /// <summary>
        /// Rebuilds the installed-app map from the app database. Duplicate store ids keep their
        /// first IsHidden value, and a null list leaves the map empty.
        /// </summary>
        public void GetAllAppList()
        {
            AppsCommonLogger.Error("");
            try
            {
                // Cleared first so a reload drops apps that are no longer in the database. If the
                // load throws, the exception is logged and the map is left empty or only partly
                // filled.
                InstalledAppsDictionary.Clear();
                List<DownloadableApp> allAppDataList = wasAppDB.GetAllAppList();

                if (allAppDataList != null)
                {
                    foreach (DownloadableApp item in allAppDataList)
                    {
                        string StoreId = item.StoreId;
                        bool IsHidden = item.IsHidden;

                        if (!InstalledAppsDictionary.ContainsKey(StoreId))
                        {
                            InstalledAppsDictionary.Add(StoreId, IsHidden);
                        }
                    }
                }
                AppsCommonLogger.Error("installedAppsDic.Count = " + InstalledAppsDictionary.Count);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetAppList exception : " + e);
            }
        }
    }
}
