/*
 * Builds the main page's rows from home data, read first from local storage and then from the
 * store server. Load turns the JSON "categories" array into two parallel lists: a CategoryItem for
 * each row and the collection that fills it. It swaps both lists in at once and raises
 * EVENT_SHOW_MAIN_CONTENT. Server data that loads is written back to the cache. Retail mode
 * replaces the rows with the installed apps alone, and the download and promoted rows are built on
 * request as copied groups.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The rows of the main page. The home data (from the local cache, else from the store server)
    /// lists the rows: each has an id, a type and a title, and a server row its items. The
    /// downloaded-apps row ("EMPTY") shows the installed apps, the promoted row the recommended
    /// and the basic apps. When the rows are known EVENT_SHOW_MAIN_CONTENT tells the main page, or
    /// EVENT_SHOW_MAIN_EMPTY_CONTENT when there are none.
    /// </summary>
    public class MainViewModel
    {
        public const string CACHE_KEY = "MainContentData";

        /// <summary>
        /// Kept index for index with collections: row i is categories[i], filled from
        /// collections[i]. Both lists are replaced, never edited, so lists handed out earlier keep
        /// their old rows.
        /// </summary>
        private List<object> categories = new List<object>();
        private List<object> collections = new List<object>();
        /// <summary>
        /// Keeps EVENT_MAIN_DATA_READY from getting a second handler when FetchLatestData is called
        /// again.
        /// </summary>
        private bool listening = false;

        public List<List<object>> DownloadDataList { get; private set; } = new List<List<object>>();

        public List<List<object>> PromotedAppDataList { get; private set; } = new List<List<object>>();

        public List<object> GetCategoriesList() => categories;

        public List<object> GetMainCollection() => collections;

        /// <summary>Shows the cached home data; false when there is none.</summary>
        public bool FetchCacheData()
        {
            string cache = StoreLocalStorage.Instance.GetItem(CACHE_KEY) as string;
            if (string.IsNullOrEmpty(cache))
            {
                return false;
            }
            try
            {
                // Load raises EVENT_SHOW_MAIN_CONTENT itself when the cache has rows; a cache
                // without rows returns false but stays stored.
                return Load(JsonMapper.ToObject(cache));
            }
            catch (Exception e)
            {
                AppsLogger.Log("bad cache: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                // Removing the unreadable cache means later calls find no cache and return false
                // without parsing.
                StoreLocalStorage.Instance.RemoveItem(CACHE_KEY);
                return false;
            }
        }

        public void FetchLatestData()
        {
            if (!listening)
            {
                EventMediator.On("EVENT_MAIN_DATA_READY", OnMainDataReady);
                listening = true;
            }
            ServerAPI.GetInstance().GetMainData(false);
        }

        public void FetchEUUserCountData()
        {
            ServerAPI.GetInstance().GetEUUserCountData();
        }

        /// <summary>
        /// In retail mode the main page shows only the apps installed from USB.
        /// </summary>
        public void GetUSBInstalledApp()
        {
            categories = new List<object>();
            collections = new List<object>();
            categories.Add(new MainViewCollection.CategoryItem { id = "EMPTY", type = "EMPTY", title = "" });
            collections.Add(MyAppsCollection.Instance);
            EventMediator.Trigger("EVENT_SHOW_MAIN_CONTENT", null);
        }

        public List<List<object>> CreateDownloadDataList()
        {
            // Copies the items, so later changes to the installed apps show only after this runs
            // again.
            DownloadDataList = new List<List<object>> { new List<object>(MyAppsCollection.Instance.GetDataList()) };
            return DownloadDataList;
        }

        /// <summary>Group 0: the recommended apps; group 1: the basic apps.</summary>
        public List<List<object>> CreatePromotedAppDataList()
        {
            PromotedAppDataList = new List<List<object>>
            {
                new List<object>(RecommendedAppsCollection.Instance.GetDataList()),
                new List<object>(BasicAppsCollection.Instance.GetDataList()),
            };
            return PromotedAppDataList;
        }

        public void UpdatePromotedAppList()
        {
            CreatePromotedAppDataList();
        }

        private void OnMainDataReady(object obj)
        {
            JsonData response = obj as JsonData;
            if (response == null)
            {
                return;
            }
            // Only home data with at least one row is cached; otherwise the page is told it is
            // empty and the previous cache stays.
            if (Load(response))
            {
                StoreLocalStorage.Instance.SetItem(CACHE_KEY, response.ToJson());
            }
            else
            {
                EventMediator.Trigger("EVENT_SHOW_MAIN_EMPTY_CONTENT", null);
            }
        }

        private bool Load(JsonData home)
        {
            JsonData rows = DetailViewModel.Find(home, "categories");
            // A missing, non-array or empty "categories" value leaves the current rows untouched.
            if (rows == null || !rows.IsArray || rows.Count == 0)
            {
                return false;
            }
            var newCategories = new List<object>();
            var newCollections = new List<object>();
            foreach (JsonData row in rows)
            {
                if (!row.IsObject)
                {
                    // Non-object rows are skipped in both lists, so the lists stay parallel; if
                    // every row is skipped, the rows become empty yet true is still returned.
                    continue;
                }
                var category = new MainViewCollection.CategoryItem
                {
                    id = ListItemCollection.Read(row, "id"),
                    type = ListItemCollection.Read(row, "type"),
                    title = ListItemCollection.Read(row, "title"),
                };
                newCategories.Add(category);
                switch (category.type)
                {
                    case "EMPTY":
                        newCollections.Add(MyAppsCollection.Instance);
                        break;
                    case "PROMOTEDAPPS":
                        newCollections.Add(RecommendedAppsCollection.Instance);
                        break;
                    case "RECOMMENDATIONROW":
                        // This is the collection current at load time; if
                        // RecommendationRowDataManager later replaces it, this row sees the new
                        // one only on the next load.
                        newCollections.Add(RecommendationRowDataManager.Instance.RecommendationRowCacheDataCollection);
                        break;
                    default:
                        // For example, {"type":"APP","apps":[...]} gets a new collection built
                        // from its own items; a row without "apps" passes null.
                        newCollections.Add(ListItemCollection.FromJson(row.Keys.Contains("apps") ? row["apps"] : null));
                        break;
                }
            }
            // Both lists are swapped in together after the loop, so categories and collections
            // change at the same moment.
            categories = newCategories;
            collections = newCollections;
            EventMediator.Trigger("EVENT_SHOW_MAIN_CONTENT", null);
            return true;
        }
    }
}
