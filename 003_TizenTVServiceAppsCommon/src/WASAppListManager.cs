/*
 * Builds and maintains the "DOWNLOADED" app row: a single category whose tile list and id-keyed
 * dictionary are rebuilt from three sources in a fixed order, namely the persisted id cache, the
 * WAS app list and apps still being installed. GetWASAppListInOder clears both collections, fills
 * them through the three GetAppListFrom* helpers and then SortDownloadedListData reverses the list
 * and numbers positions. Install and remove calls patch the same two collections in place and
 * raise OnDownloadedListChangedEvent so listeners can re-read downloadedCategory. An app-sync
 * completion event triggers a full rebuild, but only when sync has reached a finished state and no
 * rebuild is already running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.AppsCommon;


/// 获取and操作已下载的app列表数据文件
/// 调用WAS接口，获取已下载（用户）app列表数据 + app安装时手动添加的数据
/// 监听 EVENT_APP_SYNC_COMPLETED ，安装、卸载时，如 AppSync 未在进行中，则更新数据。
namespace Tizen.TV.Service.AppsCommon
{


    /// <summary>
    /// Singleton: the constructor is private and the only instance is created eagerly in the static
    /// field below, so the event subscription in the constructor happens once per process.
    /// </summary>
    public class WASAppListManager
    {
        public delegate void AppsDownloadedDelegate();
        /// <summary>
        /// Raised after a full rebuild through UpdateDownloadList, after a new single install,
        /// after every InsatallMultiApp call (even when nothing was added) and after a removal of a
        /// listed app; handlers should read downloadedCategory afresh.
        /// </summary>
        public event AppsDownloadedDelegate OnDownloadedListChangedEvent;
        private static WASAppListManager instance = new WASAppListManager();

        public static WASAppListManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The row shown to callers; sectionData0 holds the ordered tiles, and each tile's
        /// InstanceID is built from categoryId as "DOWNLOADED-0-&lt;appId&gt;".
        /// </summary>
        public AppsCategoryData downloadedCategory;
        /// <summary>
        /// Keyed by extra_app_id and kept in step with sectionData0; every add path checks it
        /// first, which is what keeps an app from appearing twice when it comes from more than one
        /// source.
        /// </summary>
        public Dictionary<string, TileData> DownloadTileDataDictionary = new Dictionary<string, TileData>();

        /// <summary>
        /// True only while GetWASAppListInOder is rebuilding; UpdateDownloadedListAfterSync reads
        /// it to skip a sync-triggered rebuild that would clear the lists mid-build.
        /// </summary>
        private bool IsGettingWASAppList = false;

        public delegate void ATAppPropertyChangedDelegate(object obj);

        /// <summary>
        /// Sets the fixed category id, tile type and localized title, and starts with an empty tile
        /// list so later Add and Clear calls never hit null.
        /// </summary>
        private WASAppListManager()
        {
            AppsCommonLogger.Error("");
            downloadedCategory = new AppsCategoryData();
            downloadedCategory.categoryId = "DOWNLOADED";
            downloadedCategory.categoryType = "VPATDownloadaedAppTile";
            downloadedCategory.sectionTitle0 = AppsLanguageResources.GetText("COM_SID_APPS_SERVICE_DOWNLOADED_APP");
            downloadedCategory.sectionData0 = new List<TileData>();

            // Any later EVENT_APP_SYNC_COMPLETED notification runs OnAppSyncCompleted, which may
            // rebuild the whole list.
            EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncCompleted);

            WasWrapper.GetEmanualId();
        }

        /// <summary>
        /// Seeds the DB_APPSTORE_APP_CACHE vconf key once: it does nothing if the key already holds
        /// text, otherwise it keeps the ids from the local MyApps cache that also appear in the WAS
        /// list and stores them comma-separated. Any exception is logged and swallowed, so callers
        /// continue even if seeding fails.
        /// </summary>
        public void CheckLocalAppsCache()
        {
            try
            {
                // A non-blank value means the cache was seeded earlier; it is never overwritten
                // here, only edited by RemoveAppFromCache.
                var cacheData = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, true);
                if (!string.IsNullOrWhiteSpace(cacheData))
                {
                    AppsCommonLogger.Error(" vconf is not null, just return ");
                    return;
                }

                // Without local MyApps data there is nothing to order, so the key stays empty and
                // GetAppListFromCache adds no tiles.
                var appData = AppsTabLocalStorage.Instance.GetMyAppsCacheData();
                if (string.IsNullOrWhiteSpace(appData))
                {
                    AppsCommonLogger.Error(" appscache_23 MyAppsData  don't exist, just return ");
                    return;
                }

                JsonData wasItems = null;

                // The same WAS query used by GetAppListFromWAS; its "applist" array is the filter
                // that drops cached ids for apps no longer installed.
                wasItems = WasWrapper.GetAppListWithBetaTestApp();

                if (wasItems == null)
                {
                    AppsCommonLogger.Error("Get wasAppList is null!");
                    return;
                }

                var wasAppList = wasItems["applist"];

                AppsCommonLogger.Error("wasItems.Count :" + wasAppList.Count);

                var cacheDataJson = JsonMapper.ToObject(appData);
                AppsCommonFunction.Instance.PrintfWholeStr("cacheData string : ", cacheDataJson?.ToString());
                if (cacheDataJson != null && cacheDataJson["appList"] != null)
                {
                    JsonData appList = cacheDataJson["appList"];
                    AppsCommonLogger.Error("applist.Count : " + appList?.Count);
                    if (appList != null && appList.Count > 0)
                    {
                        var checkList = new List<string>();
                        // Nested scan: for each cached app the whole WAS list is walked, so the
                        // cost is cache size times WAS size.
                        foreach (JsonData app in appList)
                        {
                            if (app != null && app["app_id"] != null)
                            {
                                var cacheAppId = app["app_id"].ToString();
                                foreach (JsonData wasApp in wasAppList)
                                {
                                    if (wasApp["app_id"] != null && cacheAppId != null && wasApp["app_id"].ToString() == cacheAppId)
                                    {
                                        // This continue only moves to the next WAS entry; it keeps
                                        // an id that occurs twice in the cache, or twice in WAS,
                                        // from being stored twice.
                                        if (checkList.Contains(cacheAppId))
                                        {
                                            AppsCommonLogger.Error(cacheAppId + " is already added in cacheList, no need add again.");
                                            continue;
                                        }
                                        else
                                        {
                                            // Inserting at the front reverses the cache order:
                                            // cached A, B, C are stored as "C,B,A".
                                            // SortDownloadedListData reverses the list again
                                            // later, so those apps end up as A, B, C.
                                            checkList.Insert(0, cacheAppId);
                                        }
                                    }

                                }
                            }
                        }
                        var cacheAppIds = string.Join(",", checkList);
                        AppsCommonLogger.Error("cacheAppIds :" + cacheAppIds);
                        // Written only when the cache had at least one entry; if none matched, an
                        // empty string is stored, which still counts as present on the next call
                        // only if it is not blank, so an empty result is retried next time.
                        VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, cacheAppIds);
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Full rebuild: both collections are cleared first, so any tile added by AddInsatallApp or
        /// InsatallMultiApp survives only if it comes back from the cache, WAS or
        /// InstallingAppManager.
        /// </summary>
        public void GetWASAppListInOder()
        {
            try
            {
                IsGettingWASAppList = true;
                // Clearing both collections together keeps the dictionary and the list consistent;
                // clearing only one would make the duplicate checks below reject or accept the
                // wrong ids.
                downloadedCategory.sectionData0.Clear();
                DownloadTileDataDictionary.Clear();
                /*
                 * get app list first from  cache,  if not  in cache,  get the list  from  the WAS
                 */
                GetAppListFromCache();
                // Runs after the cache pass, so the dictionary already holds cached ids and WAS
                // only adds apps the cache did not cover; installing apps are added last for the
                // same reason.
                GetAppListFromWAS();
                GetAppListFromInstallingApp();

                // Must run after all three sources are in, because it reverses the combined list
                // and assigns positions to every tile.
                SortDownloadedListData();
                IsGettingWASAppList = false;

                AppsCommonLogger.Error("downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count + ", DownloadTileDataDictionary count = " + DownloadTileDataDictionary.Count);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
                // Cleared in the catch too, otherwise a failed rebuild would block every later
                // sync-triggered update.
                IsGettingWASAppList = false;
            }
        }

        /// <summary>
        /// Adds one tile per cached id in stored order, looking each id up through
        /// WasWrapper.GetAppInfo and skipping ids with no info, duplicates and a hidden Netflix.
        /// </summary>
        private void GetAppListFromCache()
        {
            AppsCommonLogger.Error("");
            /*
             * Get app list from cache first
             */
            CheckLocalAppsCache();
            // An empty string splits into one empty entry, which the IsNullOrEmpty check skips, so
            // an empty cache adds nothing; a null value skips the whole block.
            string appCacheData = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, true);
            AppsCommonLogger.Error("appCacheData :" + appCacheData);
            if (appCacheData != null)
            {
                List<string> appCachelist = new List<string>(appCacheData?.Split(','));
                if (appCachelist != null && appCachelist.Count > 0)
                {
                    AppsCommonLogger.Error("appCachelist.Count : " + appCachelist.Count);
                    foreach (var data in appCachelist)
                    {
                        // Empty entries also come from stray commas such as "A,,B".
                        if (!string.IsNullOrEmpty(data))
                        {
                            JsonData appData = WasWrapper.GetAppInfo(data);
                            if (appData != null)
                            {
                                TileData tileData = GetNewTileData(appData);
                                if (tileData != null)
                                {
                                    // The dictionary is keyed by the tile's extra_app_id, taken
                                    // from the info's "app_id", which may differ from the cached
                                    // text if the lookup returns another id.
                                    if (DownloadTileDataDictionary.ContainsKey(tileData.extra_app_id))
                                    {
                                        AppsCommonLogger.Error(tileData.extra_app_id + " is already added in DownloadTileDataDictionary, no need add again.");
                                        continue;
                                    }

                                    // Redundant with the same check inside GetNewTileData, which
                                    // already returns null for a hidden Netflix, but harmless.
                                    if (data == AppsCommonDefine.NetFlix_ID && AppsCommonFunction.Instance.CheckNetflixVisible() == false)
                                    {
                                        AppsCommonLogger.Error("Don't show Netflix!");
                                        continue;
                                    }

                                    AppsCommonLogger.Error(data + " is in cache, add to downloadedCategory.sectionData0");
                                    // Example: categoryId "DOWNLOADED" and id "X" give InstanceID
                                    // "DOWNLOADED-0-X".
                                    tileData.InstanceID = downloadedCategory.categoryId + "-0-" + data;
                                    tileData.limitedAge = appData["app_age_limit"]?.ToString();
                                    // The age lock flag is only ever set to true here; a fresh
                                    // TileData supplies the false default.
                                    if (BrazilLockManager.Instance.IsNeedAgeLock(tileData.limitedAge))
                                    {
                                        tileData.is_agelock = true;
                                    }
                                    //Parents Lock
                                    tileData.parental_lock = AppsDeviceInfo.Instance.bParentalLock;
                                    // Dictionary and list are updated together so later passes and
                                    // IsDuplicated see this app.
                                    DownloadTileDataDictionary.Add(tileData.extra_app_id, tileData);
                                    downloadedCategory.sectionData0.Add(tileData);
                                }
                            }
                        }
                    }
                }
            }
            AppsCommonLogger.Error("downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count);
        }

        /// <summary>
        /// Adds every installed app not already taken from the cache, grouping them by the
        /// "app_index" ranges described below and appending the groups in a fixed order.
        /// </summary>
        private void GetAppListFromWAS()
        {
            AppsCommonLogger.Error("");
            /*
             ** Update cache downloadedCategory.sectionData0 
             */
            JsonData wasItems = null;

            // A null result only logs; the tiles from the cache pass stay as they are.
            wasItems = WasWrapper.GetAppListWithBetaTestApp();

            // Temporary buckets, one per app_index range, so each group can be appended as a block
            // after the loop.
            List<TileData> recommendedList = new List<TileData>();
            List<TileData> myAppList = new List<TileData>();
            List<TileData> defaultAppList = new List<TileData>();
            List<TileData> userAppList = new List<TileData>();


            if (wasItems != null)
            {
                var wasAppList = wasItems["applist"];

                AppsCommonLogger.Error("wasItems.Count :" + wasAppList?.Count);

                if (wasAppList != null && wasAppList.Count > 0)
                {
                    foreach (JsonData data in wasAppList)
                    {
                        // Entries lacking "app_id" or "app_index" are skipped entirely.
                        if (data != null && data["app_id"] != null && data["app_index"] != null)
                        {
                            var appid = data["app_id"].ToString();
                            var dpgIndex = 0;
                            // If the index text does not parse, dpgIndex stays 0, so the app falls
                            // into the recommended bucket.
                            int.TryParse(data["app_index"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out dpgIndex);
                            var age_limit = data["app_age_limit"]?.ToString();

                            // Apps already placed by the cache pass keep their cache position and
                            // are not grouped again.
                            if (DownloadTileDataDictionary.ContainsKey(appid))
                            {
                                AppsCommonLogger.Error(appid + " is already added in DownloadTileDataDictionary, no need add again.");
                                continue;
                            }

                            if (appid == AppsCommonDefine.NetFlix_ID && AppsCommonFunction.Instance.CheckNetflixVisible() == false)
                            {
                                AppsCommonLogger.Error("Don't show Netflix!");
                                continue;
                            }


                            // A null tile (hidden Netflix or null data) is neither registered nor
                            // bucketed.
                            TileData tileData = GetNewTileData(data);
                            if (tileData != null)
                            {
                                AppsCommonLogger.Error("appId: " + appid);
                                tileData.InstanceID = downloadedCategory.categoryId + "-0-" + appid;
                                tileData.limitedAge = age_limit;
                                if (BrazilLockManager.Instance.IsNeedAgeLock(tileData.limitedAge))
                                {
                                    tileData.is_agelock = true;
                                }
                                //Parents Lock
                                tileData.parental_lock = AppsDeviceInfo.Instance.bParentalLock;


                                // Registered before bucketing, so a negative app_index, which
                                // matches no range below, leaves the id in the dictionary without
                                // a tile in sectionData0.
                                DownloadTileDataDictionary.Add(tileData.extra_app_id, tileData);

                                /*
                                  * "app_index":
                                   - 0~99: Recommended App
                                   - 100~199: My App
                                   - 200~299: Default App
                                   - 300~ Download App
                                   */
                                if (dpgIndex >= 0 && dpgIndex <= 99)
                                {
                                    AppsCommonLogger.Error(appid + " is [recommended app] in was ");
                                    recommendedList.Add(tileData);
                                }
                                else if (dpgIndex >= 100 && dpgIndex <= 199)
                                {
                                    AppsCommonLogger.Error(appid + " is [my app] in was ");
                                    myAppList.Add(tileData);
                                }
                                else if (dpgIndex >= 200 && dpgIndex <= 299)
                                {
                                    AppsCommonLogger.Error(appid + " is [default app] in was ");
                                    defaultAppList.Add(tileData);
                                }
                                else if (dpgIndex >= 300)
                                {
                                    AppsCommonLogger.Error(appid + " is [user app] in was ");
                                    // Example: app_index 305 lands here, 150 in the my-app bucket
                                    // and 42 in the recommended bucket.
                                    userAppList.Add(tileData);
                                }
                            }
                        }
                    }
                    // Groups are appended default, recommended, my, user, which is not the numeric
                    // order of the index ranges; after the reverse in SortDownloadedListData user
                    // apps come first and default apps last among the WAS-sourced tiles.
                    downloadedCategory.sectionData0.AddRange(defaultAppList);
                    downloadedCategory.sectionData0.AddRange(recommendedList);
                    downloadedCategory.sectionData0.AddRange(myAppList);
                    downloadedCategory.sectionData0.AddRange(userAppList);
                }
                AppsCommonLogger.Error("downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count);
            }
            else
            {
                AppsCommonLogger.Error("GetWASAppList is null!");
            }
        }

        /// <summary>
        /// Adds tiles for apps InstallingAppManager still tracks as installing, so an install in
        /// progress stays visible across a rebuild.
        /// </summary>
        private void GetAppListFromInstallingApp()
        {
            AppsCommonLogger.Error("");
            /*
             * Add installing app data
             */
            if (InstallingAppManager.Instance.InstallingAppDataDict.Count > 0)
            {
                AppsCommonLogger.Error("Add Installing apps to Downloaded list. count = " + InstallingAppManager.Instance.InstallingAppDataDict.Count);
                // The tile objects are taken from InstallingAppManager as they are and their
                // InstanceID is set in place, so the same objects end up in this manager's list.
                foreach (TileData data in InstallingAppManager.Instance.InstallingAppDataDict.Values)
                {
                    if (data != null)
                    {
                        if (DownloadTileDataDictionary.ContainsKey(data.extra_app_id))
                        {
                            AppsCommonLogger.Error(data.extra_app_id + " is already added in DownloadTileDataDictionary, no need add again.");
                            continue;
                        }
                        // Same InstanceID scheme as the other sources.
                        data.InstanceID = downloadedCategory.categoryId + "-0-" + data.extra_app_id;
                        DownloadTileDataDictionary.Add(data.extra_app_id, data);
                        downloadedCategory.sectionData0.Add(data);
                    }
                }
            }
            AppsCommonLogger.Error("downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count);
        }

        /// <summary>
        /// Linear scan of the visible list by extra_app_id; it can detect a tile that is in
        /// sectionData0 but missing from the dictionary.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            foreach (var app in downloadedCategory.sectionData0)
            {
                if (app.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add to sectionData,  don't need add again, appid = " + appId);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reverses the built list and gives each tile a 1-based content_position plus the row
        /// index and title. Errors are logged and swallowed, leaving the list partly numbered.
        /// </summary>
        private void SortDownloadedListData()
        {
            try
            {
                AppsCommonLogger.Error("downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count);
                if (downloadedCategory.sectionData0.Count > 1)
                {
                    // With cache ids stored reversed and installing apps added last, the reverse
                    // puts installing apps first, then WAS groups, then cached apps in their
                    // original cache order.
                    downloadedCategory.sectionData0.Reverse();
                }

                int position = 0;
                if (downloadedCategory.sectionData0.Count > 0)
                {
                    foreach (var data in downloadedCategory.sectionData0)
                    {
                        AppsCommonLogger.Error("appid = " + data.extra_app_id);
                        /* Don't need add row_position in EditTile, for lazy load*/
                        if (data.extra_app_id != "DownloadedOption")
                        {
                            // The edit tile with id "DownloadedOption" is skipped and does not
                            // consume a number, so the numbering of real apps stays 1, 2, 3 even
                            // when it is present.
                            position++;
                            // Assumes content_detail is non-null for every tile; a null there
                            // throws, and the catch below stops the numbering at that tile.
                            data.content_detail.row_position = downloadedCategory.categoryIndex;
                            data.content_detail.row_title = downloadedCategory.sectionTitle0;
                            data.content_detail.content_position = position.ToString();
                        }
                    }
                }

                AppsCommonLogger.Error("SortDownloadedListData End.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Removes one id from the comma-separated vconf cache and writes the rest back in the same
        /// order; an absent id or a null cache leaves the key untouched.
        /// </summary>
        public void RemoveAppFromCache(string storeId)
        {
            var appCacheData = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, true);
            AppsCommonLogger.Error("appCacheData :" + appCacheData);
            if (appCacheData != null)
            {
                List<string> appCachelist = new List<string>(appCacheData?.Split(','));
                // Matching is exact and case-sensitive on the whole entry.
                if (appCachelist != null && appCachelist.Count > 0 && appCachelist.Contains(storeId))
                {
                    AppsCommonLogger.Error("Remove app " + storeId + " from cache.");
                    // List.Remove drops only the first occurrence, so a duplicated id would leave
                    // one copy behind.
                    appCachelist.Remove(storeId);
                }
                else
                {
                    AppsCommonLogger.Error("appid " + storeId + " is not in the cache");
                    return;
                }
                // Example: "C,B,A" with storeId "B" is written back as "C,A"; removing the last id
                // writes an empty string, which makes CheckLocalAppsCache re-seed the key on the
                // next rebuild.
                var orderedAppIds = string.Join(",", appCachelist);
                AppsCommonLogger.Error("orderedAppIds :" + orderedAppIds);
                VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, orderedAppIds);
            }
        }

        /**
         * Receive notify from EVENT_APP_SYNC_COMPLETED， get downloaded app list from WAS
         */
        private void OnAppSyncCompleted(object para)
        {
            AppsCommonLogger.Error("");
            UpdateDownloadedListAfterSync();
        }

        /// <summary>
        /// Public entry to the same guarded rebuild the sync event triggers, so callers get the
        /// same state checks.
        /// </summary>
        public void NeedUpdateDownloadedList()
        {
            AppsCommonLogger.Error("");
            UpdateDownloadedListAfterSync();
        }

        /// <summary>
        /// Rebuilds only when no rebuild is running and the sync is in a terminal state: WAS
        /// reports completed, or the app-sync status is Retry, Finish or Fail. Any other state only
        /// logs, so an in-progress sync does not trigger a rebuild.
        /// </summary>
        private void UpdateDownloadedListAfterSync()
        {
            AppsCommonLogger.Error("");

            try
            {
                // Read before the flag check, so a throwing state query is caught below even when
                // a rebuild is running.
                var appSyncStat = AppSyncManager.GetAppSyncState();
                if (IsGettingWASAppList == false)
                {
                    // The WAS state alone is enough; the three status values are alternatives
                    // checked only if WAS is not completed.
                    if (AppSyncManager.GetWASAppSyncState() == (int)AppSyncWasState.WAS_COMPLETED
                        || appSyncStat == AppManager.AppSyncStatus.Retry 
                        || appSyncStat == AppManager.AppSyncStatus.Finish 
                        || appSyncStat == AppManager.AppSyncStatus.Fail)
                    {
                        AppsCommonLogger.Error("AppSync completed, update ");
                        UpdateDownloadList();
                    }
                    else
                    {
                        AppsCommonLogger.Error("AppSync is in progress, don't need update downloaded list.");
                    }
                }
                else
                {
                    AppsCommonLogger.Error("Is gettingWASAppList， don't update downloaded list");
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
                // Resetting the flag here can clear it while another rebuild is in progress if the
                // state query throws.
                IsGettingWASAppList = false;
            }
        }

        /// Get downloaded app list  from  WAS again，and then emit event ， actually the app has been installed before  EVENT_APP_SYNC_COMPLETED emitted!!!
        public void UpdateDownloadList()
        {
            AppsCommonLogger.Error("");
            try
            {
                // Synchronous rebuild; the event below fires only after the list is complete, and
                // fires even if the rebuild logged an internal error.
                GetWASAppListInOder();

                // Skipped if the rebuild throws past its own catch, which the catch here then
                // logs.
                OnDownloadedListChangedEvent?.Invoke();
                AppsCommonLogger.Error("end");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Appends the trailing edit tile only when the row already has apps, so an empty row never
        /// shows an edit tile alone. The tile is not put in the dictionary, and
        /// SortDownloadedListData skips it by its id.
        /// </summary>
        private void AddDownloadedEditTile()
        {
            if (downloadedCategory.sectionData0.Count > 0)
            {
                // Its InstanceID follows the same "DOWNLOADED-0-<id>" pattern as real app tiles.
                TileData downloadedEditTile = new TileData();
                downloadedEditTile.ClassID = "d/apps.tab.launcher.edittile";
                downloadedEditTile.extra_app_id = "DownloadedOption";
                downloadedEditTile.InstanceID = "DOWNLOADED-0-DownloadedOption";
                AppsCommonLogger.Info("Create downloadedEditTile");
                downloadedCategory.sectionData0.Add(downloadedEditTile);
            }
        }

        /// <summary>
        /// Maps one WAS app JSON object to a tile, or returns null for null input or a hidden
        /// Netflix. Fields read without a null check ("is_lock", "is_multi_screen2",
        /// "is_need_update", "is_removable", "is_hidden", "app_featured") must be present,
        /// otherwise the call throws to its caller.
        /// </summary>
        public TileData GetNewTileData(JsonData jsonObj)
        {
            if (jsonObj == null)
            {
                AppsCommonLogger.Error("jsonObj is null, just return ");
                return null;
            }

            AppsCommonLogger.Error("app_title = " + jsonObj["app_title"]?.ToString());
            TileData ntileData = new TileData();
            ntileData.extra_app_id = jsonObj["app_id"]?.ToString();
            // extra_app_id is set before this check, but the tile is discarded when Netflix must
            // be hidden.
            if (jsonObj["app_id"]?.ToString() == AppsCommonDefine.NetFlix_ID && AppsCommonFunction.Instance.CheckNetflixVisible() == false)
            {
                AppsCommonLogger.Error("Don't show Netflix app!");
                return null;
            }
            ntileData.title = jsonObj["app_title"]?.ToString();
            ntileData.type = "VPATDownloadaedAppTile";

            // Built-in apps take the icon path straight from "iconPath"; others get a thumbnail
            // computed from the whole object.
            if (BetaTestDataManager.Instance.IsBuiltInApp(ntileData.extra_app_id))
            {
                ntileData.focused_icon = jsonObj["iconPath"]?.ToString();
            }
            else
            {
                ntileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(jsonObj);
            }
            // Only the text "0" or "False" gives false; any other text, such as "1" or "True",
            // gives true. The same rule applies to the four flags below.
            ntileData.is_lock = (jsonObj["is_lock"].ToString() == "0" || jsonObj["is_lock"].ToString() == "False") ? false : true;
            ntileData.is_multi_screen2 = (jsonObj["is_multi_screen2"].ToString() == "0" || jsonObj["is_multi_screen2"].ToString() == "False") ? false : true;
            ntileData.is_need_update = (jsonObj["is_need_update"].ToString() == "0" || jsonObj["is_need_update"].ToString() == "False") ? false : true;
            ntileData.is_removable = (jsonObj["is_removable"].ToString() == "0" || jsonObj["is_removable"].ToString() == "False") ? false : true;
            ntileData.is_hidden = (jsonObj["is_hidden"].ToString() == "0" || jsonObj["is_hidden"].ToString() == "False") ? false : true;
            // Any installed path containing "/opt/media" marks the app as USB-installed; a missing
            // path makes IndexOf yield null, the comparison is false, and the flag becomes false.
            if ((jsonObj["app_installed_path"]?.ToString())?.IndexOf("/opt/media") > -1) ntileData.is_usb_installed = true;
            else ntileData.is_usb_installed = false;

            ntileData.is_reinstall = false;
            ntileData.is_installed = true;

            int app_featured = 0;
            // An unparsable value leaves app_featured at 0.
            int.TryParse(jsonObj["app_featured"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out app_featured);
            ntileData.app_featured = app_featured;

            // Missing size defaults to "1" and missing category to "d/media.category".
            ntileData.app_size = (jsonObj["app_size"] != null) ? jsonObj["app_size"].ToString() : "1";
            ntileData.app_widget_category = (jsonObj["app_widget_category"] != null) ? jsonObj["app_widget_category"].ToString() : "d/media.category";
            AppsCommonLogger.Error("Downloaded list : appid = " + ntileData.extra_app_id + ", app_widget_category = " + ntileData.app_widget_category + ", appicon = " + ntileData.focused_icon);
            return ntileData;

        }

        /**
         * set app  INSTALLING status，maybe problems：Only show "Install" ，but   actually in "Downloading。。" status
         * 1. Call this function after   call  DPM  install function，  but the App Item is not shown  in DPG!
         * 2. Add this app in  Sections list，if not added before
         * 
         */
        public void AddInsatallApp(TileData installingApp, string appInstallStatus)
        {
            try
            {
                // Adds one tile to the front of the row while it installs. When the id is already
                // listed and the status is "AppInstalled", the id is only dropped from
                // InstallingAppManager, since the existing tile already represents it. Exceptions,
                // including a null installingApp, are logged and swallowed.
                AppsCommonLogger.Error("AddInsatallApp extra_app_id = " + installingApp.extra_app_id);
                // Checks both the dictionary and the visible list, so a tile present in only one
                // of them still counts as listed.
                if (DownloadTileDataDictionary.ContainsKey(installingApp.extra_app_id) || IsDuplicated(installingApp.extra_app_id))
                {
                    AppsCommonLogger.Error("Downloaded list already contain " + installingApp.extra_app_id);
                    // Only "AppInstalled" clears tracking; other statuses for a listed app change
                    // nothing.
                    if (appInstallStatus == "AppInstalled")
                    {
                        InstallingAppManager.Instance.RemoveInstallingApp(installingApp.extra_app_id);
                    }
                }
                else
                {
                    AppsCommonLogger.Error("add a new app to Downloaded list");
                    // The new tile takes content_position "1" because it is inserted at index 0;
                    // the other tiles keep their old positions.
                    installingApp.InstanceID = downloadedCategory.categoryId + "-0-" + installingApp.extra_app_id;
                    installingApp.content_detail.row_position = downloadedCategory.categoryIndex;
                    installingApp.content_detail.row_title = downloadedCategory.sectionTitle0;
                    installingApp.content_detail.content_position = "1";
                    // Only "AppStartInstall" registers the app with InstallingAppManager, which is
                    // what lets a later rebuild re-add it through GetAppListFromInstallingApp;
                    // other statuses add the tile here only.
                    if (appInstallStatus == "AppStartInstall")
                    {
                        InstallingAppManager.Instance.AddInstallingApp(installingApp.extra_app_id);
                        InstallingAppManager.Instance.AddInstallingDataApp(installingApp.extra_app_id, installingApp);
                    }
                    DownloadTileDataDictionary.Add(installingApp.extra_app_id, installingApp);
                    // Front insertion keeps a freshly started install at the head of the row,
                    // matching the order the post-sort rebuild gives installing apps.
                    downloadedCategory.sectionData0.Insert(0, installingApp);
                    AppsCommonLogger.Error("downloadedCategory.sectionData0.Count : " + downloadedCategory.sectionData0.Count);

                    // Fired only on this add path; the already-listed branch raises no event.
                    OnDownloadedListChangedEvent?.Invoke();
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Renumbers content_position 1..n across the whole list in its current order, including
        /// any edit tile, without touching row fields.
        /// </summary>
        private void ResetAppPositionAfterInstallApp()
        {
            try
            {
                AppsCommonLogger.Error("ResetAppPositionAfterInstallApp start.");
                int position = 0;
                if (downloadedCategory.sectionData0.Count > 0)
                {
                    foreach (var data in downloadedCategory.sectionData0)
                    {
                        AppsCommonLogger.Error("appid = " + data.extra_app_id);
                       
                        // Example: three tiles get "1", "2" and "3" from front to back.
                        position++;
                        data.content_detail.content_position = position.ToString();
                    }
                }

                AppsCommonLogger.Error("ResetAppPositionAfterInstallApp End.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Registers a batch of installing apps. Each is added to InstallingAppManager and inserted
        /// at the front of the row, so the last item of the input ends up first.
        /// </summary>
        public void InsatallMultiApp(List<TileData> installList)
        {
            try
            {
                AppsCommonLogger.Error("InsatallMultiApp");
                // The counter advances for every input item, including ones skipped below, so each
                // tile's content_position is its 1-based place in the input: with input [X, Y] the
                // row starts Y ("2"), X ("1").
                int i = 0;
                foreach (var installingApp in installList)
                {
                    installingApp.InstanceID = downloadedCategory.categoryId + "-0-" + installingApp.extra_app_id;

                    i++;
                    installingApp.content_detail.row_position = downloadedCategory.categoryIndex;
                    installingApp.content_detail.row_title = downloadedCategory.sectionTitle0;
                    installingApp.content_detail.content_position = i.ToString();

                    // Already-listed apps still get their InstanceID and row fields overwritten
                    // before this skip, since those writes come first.
                    if (DownloadTileDataDictionary.ContainsKey(installingApp.extra_app_id))
                    {
                        AppsCommonLogger.Error("Downloaded list already contain " + installingApp.extra_app_id);
                        continue;
                    }
                    AppsCommonLogger.Error("add " + installingApp.extra_app_id + " to Downloaded list.");
                    // Unlike AddInsatallApp, there is no status argument: every new id here is
                    // tracked as installing.
                    InstallingAppManager.Instance.AddInstallingApp(installingApp.extra_app_id);
                    InstallingAppManager.Instance.AddInstallingDataApp(installingApp.extra_app_id, installingApp);
                    DownloadTileDataDictionary.Add(installingApp.extra_app_id, installingApp);
                    // The dictionary was just checked, so this only guards against a tile that is
                    // in sectionData0 without a dictionary entry.
                    if (!IsDuplicated(installingApp.extra_app_id))
                    {
                        downloadedCategory.sectionData0.Insert(0, installingApp);
                    }
                }
                
                // Fires once for the whole batch, even when every item was skipped or the list was
                // empty.
                OnDownloadedListChangedEvent?.Invoke();

            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /**
         * remove from  downloadlist
         * */
        public void RemoveInsatalledApp(string appId)
        {
            try
            {
                // Always drops the app from installing and beta-test tracking, even when it is not
                // in the row, so a later rebuild cannot re-add it from those sources.
                AppsCommonLogger.Error("RemoveInsatalledApp appId = " + appId);

                InstallingAppManager.Instance.RemoveInstallingApp(appId);
                if (BetaTestDataManager.Instance.IsBetaTestApp(appId))
                {
                    BetaTestDataManager.Instance.RemoveBetaTestApp(appId);

                }
                // The row is only edited when the dictionary knows the id; otherwise no cache edit
                // and no event happen.
                if (DownloadTileDataDictionary.ContainsKey(appId))
                {
                    AppsCommonLogger.Error("remove.");
                    int appCount = downloadedCategory.sectionData0.Count;
                    AppsCommonLogger.Error("before remove,appCount : " + appCount);
                    // Removing from the list inside this foreach is only valid because every path
                    // after the removal breaks out of the loop at once.
                    foreach (var appdata in downloadedCategory.sectionData0)
                    {
                        AppsCommonLogger.Error("appdata.extra_app_id :" + appdata.extra_app_id);
                        if (appdata.extra_app_id == appId)
                        {
                            AppsCommonLogger.Error("remove " + appId);
                            DownloadTileDataDictionary.Remove(appId);
                            // Dictionary entry, list tile and the tile held by AppTileDataManager
                            // for the "DOWNLOADED" row are removed together so the three stay in
                            // step.
                            downloadedCategory.sectionData0.Remove(appdata);

                            AppTileDataManager.Instance.RemoveTile(appId, "DOWNLOADED");
                            var afterRemovedCount = downloadedCategory.sectionData0.Count;
                            AppsCommonLogger.Error("afterRemovedCount :" + afterRemovedCount);
                            // With more than one tile left the removal stands as is; with one or
                            // none the whole row is rebuilt from all sources instead.
                            if (afterRemovedCount > 1)
                            {
                                break;
                            }
                            else
                            {
                                // This rebuild runs before RemoveAppFromCache below, so the
                                // removed id is still in the vconf cache while the rebuild reads
                                // it.
                                GetWASAppListInOder();
                                break;
                            }
                        }
                    }
                    // Runs even when the id was in the dictionary but not found in the list, and
                    // the event then fires in both cases.
                    RemoveAppFromCache(appId);
                    OnDownloadedListChangedEvent?.Invoke();
                }
                else
                {
                    AppsCommonLogger.Error("This app not shown in Downloaded list.");
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }
    }
}
