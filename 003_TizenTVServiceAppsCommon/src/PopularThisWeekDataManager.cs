/*
 * Builds the "popular this week" apps row from server recommendation data, picking apps by
 * category and keeping the picks in local storage. PreparePopularThisWeekData asks the server API
 * for row data. OnRecommendationRowDataReady, subscribed in the constructor, parses the response
 * into per-category tile lists in ServerDataDictionary and passes control to
 * SaveRecommendationRowData. That method ranks categories by use counts from the device app
 * database, either computed by CalculateCategoryPriority or restored from cache. It then picks up
 * to two visible apps per category, starting from a stored per-category index, and writes them to
 * the "PopularThisWeekCacheData" item. ReadPopularThisWeekCacheData turns that item into tiles in
 * PopularThisWeekCategory.sectionData0 before the completion event is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Tizen.TV.DownloadableApplications;
using System.Globalization;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Used through the Instance singleton. All its state lives in its fields and in
    /// AppsTabLocalStorage items, so each result depends on what earlier calls left behind.
    /// </summary>
    public class PopularThisWeekDataManager
    {
        /// <summary>
        /// Created by the static field initializer, so the constructor's event subscription is in
        /// place as soon as the type is first used.
        /// </summary>
        private static PopularThisWeekDataManager instance = new PopularThisWeekDataManager();
        /// <summary>
        /// Row model read by consumers. Its sectionData0 list is created once and afterwards only
        /// cleared and refilled, never replaced.
        /// </summary>
        public AppsCategoryData PopularThisWeekCategory;
        /// <summary>
        /// Scratch map used only by CalculateCategoryPriority. It is keyed by server category id
        /// and sums app and use counts per category before they are copied into
        /// CategoryPriorityList.
        /// </summary>
        private Dictionary<string, CategoryPriority> categoryDictionary = new Dictionary<string, CategoryPriority>();
        /// <summary>
        /// Categories in the order their apps are cached, highest total use count first. The list
        /// is kept in memory between responses and mirrored in the "CategoryPriorityCacheData"
        /// item.
        /// </summary>
        private List<CategoryPriority> CategoryPriorityList = new List<CategoryPriority>();
        /// <summary>
        /// Tile lists keyed by server category id. Only the first list seen for an id is stored,
        /// and nothing here removes entries, so a later response cannot replace the apps of an id
        /// already present.
        /// </summary>
        private Dictionary<string, List<TileData>> ServerDataDictionary = new Dictionary<string, List<TileData>>();
        /// <summary>
        /// Device app database, read for installed apps with their use counts and for each app's
        /// store category.
        /// </summary>
        private AppDB wasAppDB = new AppDB();

        public static PopularThisWeekDataManager Instance
        {
            get { return instance; }
        }

        private PopularThisWeekDataManager()
        {
            PopularThisWeekCategory = new AppsCategoryData();
            PopularThisWeekCategory.categoryType = "POPULAR_THIS_WEEK";
            PopularThisWeekCategory.sectionData0 = new List<TileData>();
            // Subscribing here means every row-data event rebuilds the row, whichever caller
            // requested the data.
            EventMediator.On("EVENT_RECOMMENDATION_ROW_DATA_READY", OnRecommendationRowDataReady);
        }

        /// <summary>
        /// Only sends the request; parsing happens when the row-data event reaches
        /// OnRecommendationRowDataReady. A failure while requesting is logged and swallowed, so
        /// callers get no signal.
        /// </summary>
        public void PreparePopularThisWeekData()
        {
            try
            {
                AppsCommonLogger.Error("PreparePopularThisWeekData");
                AppsCommonServerAPI.GetInstance().GetRecommendationRowData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /*
         * The content order can be distinguished by using content index which is the unique value.
         * The content title is not unique so another row can define the same title and different content.
         */
        private void OnRecommendationRowDataReady(object para)
        {
            // Every step runs inside one try. An exception from any field, such as
            // Convert.ToBoolean on an adminApp text other than true or false, ends the whole parse
            // without the completion event.
            try
            {
                AppsCommonLogger.Error("OnRecommendationRowDataReady start.");
                // Cleared before any validation, so a rejected response leaves the row empty. On
                // the failure paths, no completion is signalled.
                PopularThisWeekCategory.sectionData0.Clear();
                if (null == para)
                {
                    AppsCommonLogger.Error("object is null");
                    return;
                }
                JsonData jsonData = para as JsonData;
                if (jsonData == null || jsonData["data"] == null || jsonData["data"]["rsp"] == null)
                {
                    AppsCommonLogger.Error(" data is null");
                    return;
                }
                // Only an explicit "fail" stat rejects the response; a missing stat or any other
                // value goes on to parsing.
                if (jsonData["data"]["rsp"]["stat"] != null && jsonData["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsCommonLogger.Error("server data error ");
                    return;
                }
                
                // Without a categories node the save step is skipped, so the completion event is
                // not raised either.
                if (jsonData["data"]["rsp"]["categories"] != null)
                {
                    JsonData categoryList = jsonData["data"]["rsp"]["categories"];
                    AppsCommonLogger.Error("Category Count = " + categoryList?.Count);
                    if (categoryList != null)
                    {
                        foreach (JsonData categoryItem in categoryList)
                        {
                            // Both default to empty text. Categories without an id therefore all
                            // map to the key "", and only the first of them is kept in
                            // ServerDataDictionary.
                            string categoryTitle = "";
                            string categoryIndex = "";
                            if (categoryItem["title"] != null)
                            {
                                categoryTitle = categoryItem["title"].ToString();
                                AppsCommonLogger.Error("categoryTitle = " + categoryTitle);
                            }
                            if (categoryItem["id"] != null)
                            {
                                categoryIndex = categoryItem["id"].ToString();
                                AppsCommonLogger.Error("categoryId = " + categoryIndex);
                            }
                            // A category whose apps node is null is passed over and not stored.
                            if (categoryItem["apps"] != null)
                            {
                                // A category with an empty apps array is skipped, and parsing
                                // goes on with the next category.
                                if (categoryItem["apps"].Count == 0)
                                {
                                    AppsCommonLogger.Error("no apps data");
                                    continue;
                                }
                                // Every app of the category becomes a tile, visible or not;
                                // visibility is applied later, when the cache is written.
                                List<TileData> appsList = new List<TileData>();
                                AppsCommonLogger.Error("banner_data Count = " + categoryItem["apps"].Count);

                                foreach (JsonData itemJsonData in categoryItem["apps"])
                                {
                                    TileData tileData = new TileData();
                                    if (itemJsonData["id"] != null)
                                    {
                                        tileData.extra_app_id = itemJsonData["id"].ToString();
                                    }
                                    if (itemJsonData["screenshot"] != null)
                                    {
                                        tileData.focused_icon = itemJsonData["screenshot"].ToString();
                                    }
                                    // The icon falls back to icon_r only when icon is null.
                                    // ReadPopularThisWeekCacheData later treats any URL containing
                                    // "_r" as a template with {w} and {h} placeholders.
                                    if (itemJsonData["icon"] != null)
                                    {
                                        tileData.extension.appicon = itemJsonData["icon"].ToString();
                                    }
                                    else if(itemJsonData["icon_r"] != null)
                                    {
                                        tileData.extension.appicon = itemJsonData["icon_r"].ToString();
                                    }
                                    if (itemJsonData["title"] != null)
                                    {
                                        tileData.title = itemJsonData["title"].ToString();
                                    }
                                    if (itemJsonData["adminApp"] != null)
                                    {
                                        tileData.AdminApp = Convert.ToBoolean(itemJsonData["adminApp"].ToString());
                                    }
                                    if (itemJsonData["limitAge"] != null)
                                    {
                                        tileData.limitedAge = itemJsonData["limitAge"].ToString();
                                        // is_agelock is only ever set to true here, so a tile that
                                        // needs no lock keeps its default value.
                                        if (BrazilLockManager.Instance.IsNeedAgeLock(tileData.limitedAge))
                                        {
                                            tileData.is_agelock = true;
                                        }
                                    }
                                    appsList.Add(tileData);
                                    // SaveRecommendationRowData caches a tile only when its id is
                                    // in ExcludedAppManager's RecommendationRowAllDataDictionary
                                    // with status AppShown.
                                    ExcludedAppManager.Instance.CheckRecommendationRowAppVisible(tileData);
                                }

                                // The first list per id wins. A repeated id in the same response,
                                // or an id already stored from an earlier response, keeps the
                                // stored list, and the new one is dropped.
                                if (!ServerDataDictionary.ContainsKey(categoryIndex))
                                {
                                    ServerDataDictionary.Add(categoryIndex, appsList);
                                }
                                AppsCommonLogger.Error(categoryTitle + " category app count is : " + appsList.Count.ToString());
                            }
                        }
                    }

                    // Runs even when no category produced tiles, in which case the cached row is
                    // rebuilt from whatever ServerDataDictionary already holds.
                    SaveRecommendationRowData();
                }
                AppsCommonLogger.Error("OnRecommendationRowDataReady end.");
            }
            catch (Exception err)
            {
                AppsCommonLogger.Error("OnRecommendationRowDataReady exception = " + err.Message);
            }
        }

        private void SaveRecommendationRowData(object obj = null)
        {
            try
            {
                // Must run before IsWeekChanged. On the very first save it stores the current
                // week, so that save counts as an unchanged week and no apps are skipped.
                CheckWeekValidity();
                AppsCommonLogger.Error("Save RecommendationRow data to cache!");
                JsonData cacheItems = new JsonData();
                cacheItems["appList"] = new JsonData();
                // Typed as an array so the saved text holds a list even when no app is added.
                cacheItems["appList"].SetJsonType(JsonType.Array);

                // IsWeekChanged also stores the current week, so it is called once here and its
                // result is reused below.
                bool bIsWeekChanged = IsWeekChanged();
                if (!bIsWeekChanged)
                {
                    AppsCommonLogger.Error("Week not Changed");
                    // A non-empty in-memory list from an earlier response is reused as is. Only an
                    // empty one is restored from cache, and that restore may itself recalculate.
                    if (CategoryPriorityList.Count == 0)
                    {
                        GetCategoryPriorityFromCache();
                    }
                }
                else
                {
                    AppsCommonLogger.Error("Week Changed,  need calculate new category.");
                    CalculateCategoryPriority();
                }

                // Categories are visited in priority order, so apps of the most used category come
                // first in the cached list. The list's titles are server category ids; an id with
                // no tiles in ServerDataDictionary is skipped.
                foreach (CategoryPriority categoryItem in CategoryPriorityList)
                {
                    AppsCommonLogger.Error("categoryTitle = "+ categoryItem.categoryTitle);
                    ServerDataDictionary.TryGetValue(categoryItem.categoryTitle, out var tileList);
                    if (tileList == null)
                    {
                        continue;
                    }

                     AppsCommonLogger.Error("appList.DataList.Count = " + tileList?.Count);
                    int startIndex = 0;
                    // The per-category start index is stored as text under the category id plus
                    // "AppIndex"; a missing one is written as 0.
                    string cacheAppIndex = (string)AppsTabLocalStorage.Instance.GetItem(categoryItem.categoryTitle + "AppIndex");
                    if (string.IsNullOrEmpty(cacheAppIndex))
                    {
                        AppsCommonLogger.Error("There is no cache index for " + categoryItem.categoryTitle);
                        AppsTabLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex", startIndex.ToString());
                    }
                    else{
                        startIndex = int.Parse(cacheAppIndex, CultureInfo.InvariantCulture);
                    }
                    
                    int curIndex = startIndex; /*current index of server data for traversal*/
                    int lastAppIndex = startIndex;
                    int savedCount = 0;/*current count number of data record for cache*/
                    // Counts visible apps passed over after a week change; the first two of them
                    // are skipped, not cached.
                    int count_onlyOnce_1 = 0;
                    // Collects at most two visible apps per category. The walk starts at
                    // startIndex, wraps to 0 at the end of the list and stops on returning to
                    // startIndex. So when startIndex lies inside the list, a category with too few
                    // visible apps ends after one full pass with fewer than two cached.
                    while (savedCount < 2)
                    {
                        JsonData cacheItem = new JsonData();
                        if (curIndex < tileList?.Count) /*not the end of the list*/
                        {
                            TileData tile = tileList?[curIndex];
                            // A tile whose id is missing from RecommendationRowAllDataDictionary,
                            // or whose status is not AppShown, is passed over without being
                            // counted.
                            if (tile != null && ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.ContainsKey(tile.extra_app_id))
                            {
                                ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.TryGetValue(tile.extra_app_id, out AppVisible status);
                                if (status == AppVisible.AppShown)
                                {
                                    cacheItem["Id"] = tile.extra_app_id;
                                    cacheItem["Thumbnail"] = tile.focused_icon;
                                    cacheItem["Icon"] = tile.extension.appicon;
                                    cacheItem["MainText"] = tile.title;
                                    cacheItem["AdminApp"] = tile.AdminApp;
                                    cacheItem["limitedAge"] = tile.limitedAge;

                                    // After a week change, the first two visible apps from the old
                                    // start are skipped and the next two are cached. Example with
                                    // five visible tiles and a stored index of 0: tiles 0 and 1
                                    // are skipped, lastAppIndex becomes 2, and tiles 2 and 3 are
                                    // cached. Later saves in the same week start at 2 and cache 2
                                    // and 3 again. The following week skips 2 and 3, stores 4, and
                                    // caches 4 and 0.
                                    if (bIsWeekChanged && count_onlyOnce_1 < 2)
                                    {
                                        count_onlyOnce_1++;
                                        if (2 == count_onlyOnce_1)
                                        {
                                            lastAppIndex = curIndex + 1;
                                            // The modulo wraps an index past the last tile back to
                                            // 0; for example, skipping tiles 3 and 4 of five
                                            // stores 0.
                                            lastAppIndex = lastAppIndex % (tileList.Count);
                                            AppsCommonLogger.Error("savedAppIndex = " + lastAppIndex);
                                        }
                                    }
                                    else
                                    {
                                        AppsCommonLogger.Error(tile.title + " status : " + ((status == AppVisible.AppShown) ? "AppShown" : "AppHide"));
                                        cacheItems["appList"].Add(cacheItem);
                                        savedCount++;
                                    }
                                }
                            }
                            curIndex++;
                        }
                        // Checked after the increment, so the walk returns to the head before the
                        // cycle test below compares against startIndex.
                        if (curIndex == tileList?.Count) /*find at the end of the list,  start to find again from the head*/
                        {
                            AppsCommonLogger.Error("Find in the end of the list,  start to find in the head.");
                            curIndex = 0;
                        }
                        if (curIndex == startIndex)/*cycle a round of the server list*/
                        {
                            AppsCommonLogger.Error("Already cycle a round of the list, savedCount = " + savedCount);
                            break;
                        }
                    }

                    /*last index of this round, which will be the start index of next round*/
                    if (lastAppIndex != startIndex)
                    {
                        // lastAppIndex differs from startIndex only after a week change has
                        // skipped two apps, so same-week saves leave the stored index untouched.
                        AppsCommonLogger.Error("Save to cache, categoryItem.categoryTitle = " + categoryItem.categoryTitle + ", lastAppIndex = " + lastAppIndex);
                        AppsTabLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex", lastAppIndex.ToString());
                    }
                }

                AppsCommonLogger.Error("RecommendationRow cached count = " + cacheItems["appList"].Count);
                // The whole cached list is replaced on each save, not merged with the previous
                // one.
                AppsTabLocalStorage.Instance.SetItem("PopularThisWeekCacheData", cacheItems.ToString());

                AppsCommonLogger.Error("Save cache data end!");
                // sectionData0 was cleared at the start of the parse, so on the usual path it is
                // empty here and is rebuilt from the cache just written.
                ReadCacheAgainForRenderList( );
            }
            catch (Exception err)
            {
                // An exception here, including int.Parse on a non-numeric stored index, means the
                // completion event is not raised.
                AppsCommonLogger.Error("SaveRecommendationRowData exception = " + err.Message);
            }
        }

        /// <summary>
        /// Only initializes the stored week when it is missing or empty. It never updates an
        /// existing value; that is left to IsWeekChanged.
        /// </summary>
        private void CheckWeekValidity()
        {
            AppsCommonLogger.Error("");
            if (string.IsNullOrEmpty((string)AppsTabLocalStorage.Instance.GetItem("previousWeek")))
            {
                AppsCommonLogger.Error("previousWeek not exist,  need initialize it.");
                string currentWeek = AppsCommonFunction.GetCurrentWeek();
                AppsTabLocalStorage.Instance.SetItem("previousWeek", currentWeek);
                AppsCommonLogger.Error("The initialize week is : "+ currentWeek);
            }
        }

        /// <summary>
        /// Compares plain strings, so any difference in GetCurrentWeek's text counts as a change. A
        /// changed week is written at once, so a second call within the same week returns false.
        /// </summary>
        private bool IsWeekChanged()
        {
            AppsCommonLogger.Error("IsWeekChanged");
            string previousWeek = (string)AppsTabLocalStorage.Instance.GetItem("previousWeek");
            string currentWeek = AppsCommonFunction.GetCurrentWeek();
            bool isWeekChanged = previousWeek != currentWeek;
            AppsCommonLogger.Error("IsWeekChanged = " + isWeekChanged);
            if (isWeekChanged)
            {
                AppsCommonLogger.Error("Update current week to cache,  currentWeek = " + currentWeek);
                AppsTabLocalStorage.Instance.SetItem("previousWeek", currentWeek); /*save current week to cache*/
            }
            return isWeekChanged;
        }

        /// <summary>
        /// Appends tiles built from the cached JSON to sectionData0 without clearing it.
        /// IsDuplicated keeps an app id from being added twice, both across categories and across
        /// repeated calls. Being public, it can also be called without a server response, using the
        /// cache from an earlier save.
        /// </summary>
        public void ReadPopularThisWeekCacheData()
        {
            AppsCommonLogger.Error("");
            try
            {
                string cacheData = AppsTabLocalStorage.Instance.GetItem("PopularThisWeekCacheData") as string;
                if (cacheData == null || cacheData.Length == 0)
                {
                    AppsCommonLogger.Error("Popular this week cache data does not exist");
                    return;
                }
                JsonData cacheItems = JsonMapper.ToObject(cacheData);
                if (cacheItems != null && cacheItems["appList"] != null)
                {
                    int index = 0;
                    foreach (JsonData cacheItem in cacheItems["appList"])
                    {
                        TileData tileData = new TileData();

                        // index counts every cache entry, including those later dropped as
                        // duplicates. So content_position is the entry's 1-based place in the
                        // cache and can have gaps.
                        index++;
                        if (cacheItem["Id"] != null)
                        {
                            tileData.extra_app_id = cacheItem["Id"].ToString();
                        }
                        if (cacheItem["Icon"] != null)
                        {
                            // An icon URL containing "_r" is filled in as a template with the
                            // promoted icon width and height. Any other URL goes through
                            // GetReplacedThumbnailUrl with the popular-this-week icon type.
                            if (cacheItem["Icon"].ToString().Contains("_r"))
                            {
                                tileData.focused_icon = (cacheItem["Icon"].ToString()).Replace("{w}", AppsCommonDefine.PROMOTED_ICON_W).Replace("{h}", AppsCommonDefine.PROMOTED_ICON_H);
                            }
                            else
                            {
                                tileData.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon, cacheItem["Icon"].ToString());
                            }
                        }
                        if (cacheItem["MainText"] != null)
                        {
                            tileData.title = cacheItem["MainText"].ToString();
                        }
                        if (cacheItem["AdminApp"] != null)
                        {
                            tileData.AdminApp = Convert.ToBoolean(cacheItem["AdminApp"].ToString());
                        }
                        if (cacheItem["limitedAge"] != null)
                        {
                            tileData.limitedAge = cacheItem["limitedAge"].ToString();
                            if (BrazilLockManager.Instance.IsNeedAgeLock(tileData.limitedAge))
                            {
                                tileData.is_agelock = true;
                            }
                        }
                        // The parental lock flag is copied at read time, so it reflects the device
                        // setting when the row is rebuilt.
                        tileData.parental_lock = AppsDeviceInfo.Instance.bParentalLock;
                        // InstanceID joins categoryId, "-0-" and the app id. Within this row it
                        // stays unique only because duplicate app ids are dropped below.
                        tileData.InstanceID = PopularThisWeekCategory.categoryId + "-0-" + tileData.extra_app_id;
                        tileData.type = "VPATDownloadaedAppTile";
                        tileData.content_detail.row_position = PopularThisWeekCategory.categoryIndex;
                        tileData.content_detail.row_title = PopularThisWeekCategory.sectionTitle0;
                        tileData.content_detail.content_position = index.ToString();
                        AppsCommonLogger.Error("list index : " + tileData.content_detail.row_position + " & list title : " + tileData.content_detail.row_title + " & content_position : " + tileData.content_detail.content_position);

                        /*Remove duplicated app*/
                        if (!IsDuplicated(tileData.extra_app_id))
                        {
                            AppsCommonLogger.Error("PopularThisWeek : appid = " + tileData.extra_app_id + ", appicon = " + tileData.focused_icon);
                            PopularThisWeekCategory.sectionData0.Add(tileData);
                        }
                    }
                    AppsCommonLogger.Error("PopularThisWeekCategory.sectionData0.Count = " + PopularThisWeekCategory.sectionData0.Count);
                }
            }
            catch (Exception err)
            {
                AppsCommonLogger.Error("exception = " + err.Message);
            }
        }

        /// <summary>
        /// Linear scan by app id over the tiles already in sectionData0.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            foreach (TileData tileData in PopularThisWeekCategory.sectionData0)
            {
                if (tileData.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid = " + appId);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The completion event is raised whether or not any tile was read, so listeners can
        /// receive an empty row.
        /// </summary>
        private void ReadCacheAgainForRenderList()
        {
            if (PopularThisWeekCategory.sectionData0.Count == 0)
            {
                AppsCommonLogger.Error("PopularThisWeekCategory.sectionData0.Count == 0");
                ReadPopularThisWeekCacheData();
            }
            EventMediator.Trigger("EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE", null);
        }

        /// <summary>
        /// Returns the app_category of the first app_info entry in the app's JSON from the
        /// database. It returns empty text when that field is absent or parsing throws, so such
        /// apps match only a server category stored under the empty id.
        /// </summary>
        private string GetCategoryInfoFromWAS(string appID)
        {
            string category = "";
            try
            {
                JsonData appData = JsonMapper.ToObject(wasAppDB.GetDownloadableAppJson(appID));
                if (appData != null && appData["app_info"] != null && appData["app_info"].Count > 0)
                {
                    JsonData itemData = appData["app_info"][0];
                    if (itemData != null && itemData["app_category"] != null)
                    {
                        category = itemData["app_category"].ToString();
                    }
                }
            }
            catch(Exception err)
            {
                AppsCommonLogger.Error("GetCategoryInfoFromWAS exception = " + err.Message);
            }
            return category;
        }

        /*note: 
         * 1. The app count and use count have something to do with the apps user perform a install & start operation in store.
         * 2. The user may install & start apps that are not in store, in this case, we don't calculate these apps.
         */
        public void CalculateCategoryPriority()
        {
            // Rebuilds CategoryPriorityList from scratch, with one entry per server category id.
            // Its appCount and useCount are summed over installed apps whose database category
            // equals that id; categories with no matching app stay in the list with zero counts.
            try
            {
                AppsCommonLogger.Error("CalculateCategoryPriority IN.");
                CategoryPriorityList.Clear();
                categoryDictionary.Clear();
                List<DownloadableApp> downloadableApps = wasAppDB.GetAppList(APPFeature.ALL, APPViewMode.MODE_DEVICE);
                // If the database returns null, both collections stay empty and the cached
                // priority is not rewritten.
                if (downloadableApps != null)
                {
                    foreach (KeyValuePair<string, List<TileData>> serverData in ServerDataDictionary)
                    {
                        CategoryPriority kv = new CategoryPriority();
                        kv.categoryTitle = serverData.Key;
                        kv.appCount = 0;
                        kv.useCount = 0;
                        // Seeded from ServerDataDictionary, so only categories the server has sent
                        // can be ranked; installed apps in any other category are ignored below.
                        categoryDictionary.Add(serverData.Key, kv);
                    }

                    AppsCommonLogger.Error("Get app played count from WAS.");
                    foreach (DownloadableApp app in downloadableApps)
                    {
                        string appId = app.StoreId;
                        // One database lookup per installed app, each parsing that app's JSON.
                        string category = GetCategoryInfoFromWAS(appId);
                        uint usedCount = app.UseCount;
                        if (categoryDictionary.ContainsKey(category))
                        {
                            categoryDictionary.TryGetValue(category, out var kv);
                            kv.appCount += 1;
                            // Example: two installed apps in category X, used 3 and 5 times, give
                            // X an appCount of 2 and a useCount of 8.
                            kv.useCount += usedCount;
                        }
                    }

                    foreach (KeyValuePair<string, CategoryPriority> kv in categoryDictionary)
                    {
                        CategoryPriority categoryPriority = new CategoryPriority();
                        categoryPriority.categoryTitle = kv.Value.categoryTitle;
                        categoryPriority.useCount = kv.Value.useCount;
                        categoryPriority.appCount = kv.Value.appCount;
                        CategoryPriorityList.Add(categoryPriority);
                    }
                    AppsCommonLogger.Error("CategoryPriorityList.Count = " + CategoryPriorityList.Count);
                    // Sorts by useCount, highest first, and appCount plays no part. List.Sort is
                    // not stable, so categories with equal counts may come out in any order.
                    CategoryPriorityList.Sort((category1, category2) => category2.useCount.CompareTo(category1.useCount));
                    // Saved right after sorting, so the cache holds the same order that
                    // GetCategoryPriorityFromCache restores.
                    SetCategoryPriorityToCache();
                    foreach (CategoryPriority categoryItem in CategoryPriorityList)
                    {
                        AppsCommonLogger.Error("Category = "+ categoryItem.categoryTitle +", useCount = "+ categoryItem.useCount);
                    }
                    AppsCommonLogger.Error("CalculateCategoryPriority END.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("CalculateCategoryPriority exception = " + e.Message);
            }
        }

        /// <summary>
        /// Restores CategoryPriorityList in its saved order. A missing cache, or a server category
        /// id absent from the cache, triggers a full recalculation instead.
        /// </summary>
        private void GetCategoryPriorityFromCache()
        {
            AppsCommonLogger.Error("GetCategoryPriorityFromCache IN.");
            try
            {
                CategoryPriorityList.Clear();
                string cacheData = AppsTabLocalStorage.Instance.GetItem("CategoryPriorityCacheData") as string;
                if (!string.IsNullOrEmpty(cacheData))
                {
                    JsonData cacheItems = JsonMapper.ToObject(cacheData);
                    AppsCommonFunction.Instance.PrintfWholeStr("cacheItems string : ", cacheItems?.ToString());
                    Dictionary<string, string> cachedCategoryIdDir = new Dictionary<string, string>();
                    if (cacheItems != null && cacheItems["categoryList"] != null)
                    {
                        foreach (JsonData cacheItem in cacheItems["categoryList"])
                        {
                            CategoryPriority categoryPriority = new CategoryPriority();
                            if (cacheItem["categoryTitle"] != null)
                            {
                                categoryPriority.categoryTitle = cacheItem["categoryTitle"].ToString();
                                /*Check category id release or not*/
                                cachedCategoryIdDir.Add(categoryPriority.categoryTitle, "");
                            }
                            if (cacheItem["useCount"] != null)
                            {
                                // useCount is parsed as uint and appCount as int, matching how
                                // SetCategoryPriorityToCache writes them. A non-numeric value
                                // throws, and the catch below ends the restore with only the
                                // entries read so far.
                                categoryPriority.useCount = uint.Parse(cacheItem["useCount"].ToString(), CultureInfo.InvariantCulture);
                            }
                            if (cacheItem["appCount"] != null)
                            {
                                categoryPriority.appCount = int.Parse(cacheItem["appCount"].ToString(), CultureInfo.InvariantCulture);
                            }
                            CategoryPriorityList.Add(categoryPriority);
                        }
                        AppsCommonLogger.Error("CategoryPriority cached count = " + CategoryPriorityList.Count);
                    }
                    // Cached ids the server no longer sends are kept in the list; only ids that
                    // are new to the cache force a recalculation.
                    if (cachedCategoryIdDir != null && cachedCategoryIdDir.Count > 0 && ServerDataDictionary.Count > 0)
                    {
                        AppsCommonLogger.Error("verify CategoryID Validity");
                        /*If any new category id exists, re-calc it immediately.*/
                        foreach (KeyValuePair<string, List<TileData>> serverData in ServerDataDictionary)
                        {
                            /*couldn't find the category id,  re-calc category priority. But, only calc once, to prevent use case that, one category don't have client resource.*/
                            if (!cachedCategoryIdDir.ContainsKey(serverData.Key))
                            {
                                AppsCommonLogger.Error("New category id is : " + serverData.Key);
                                CalculateCategoryPriority();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Error("CategoryPriority cache data not exist");
                    CalculateCategoryPriority();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetCategoryPriorityFromCache exception = " + e.Message);
            }
            AppsCommonLogger.Error("GetCategoryPriorityFromCache END.");
        }

        /// <summary>
        /// Writes CategoryPriorityList in its current order under "CategoryPriorityCacheData",
        /// replacing the previous value.
        /// </summary>
        private void SetCategoryPriorityToCache()
        {
            AppsCommonLogger.Error("SetCategoryPriorityToCache IN.");
            JsonData cacheItems = new JsonData();
            cacheItems["categoryList"] = new JsonData();
            cacheItems["categoryList"].SetJsonType(JsonType.Array);
            foreach (CategoryPriority categoryItem in CategoryPriorityList)
            {
                JsonData cacheItem = new JsonData();
                cacheItem["categoryTitle"] = categoryItem.categoryTitle;
                // useCount is a uint, which JsonData has no implicit conversion for, so it is
                // widened to long; every uint value fits.
                cacheItem["useCount"] = (long)categoryItem.useCount;
                cacheItem["appCount"] = categoryItem.appCount;
                cacheItems["categoryList"].Add(cacheItem);
            }
            AppsCommonLogger.Error("CategoryPriority cached count = " + cacheItems["categoryList"].Count);
            AppsTabLocalStorage.Instance.SetItem("CategoryPriorityCacheData", cacheItems.ToString());

            AppsCommonLogger.Error("Save CategoryPriority cache data end!");
        }
    }
}
