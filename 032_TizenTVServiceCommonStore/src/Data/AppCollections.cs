using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The apps the store server recommends for the promoted row of the main page.
    /// </summary>
    public class RecommendedAppsCollection : BaseCollection
    {
        public static RecommendedAppsCollection Instance { get; } = new RecommendedAppsCollection();

        public string RecommendedListTitle { get; private set; } = "";

        /// <summary>Name of the item last clicked on the main page.</summary>
        public string MainViewClickedItemName { get; set; } = "";

        private bool listening = false;

        public void Init()
        {
            if (!listening)
            {
                EventMediator.On("EVENT_RECOMMENDED_DATA_READY", OnRecommendedDataReady);
                listening = true;
            }
            ServerAPI.GetInstance().GetRecommendedData();
        }

        /// <summary>
        /// Asks for the recommendations again when the launcher's set of apps changed while the
        /// store was in the background.
        /// </summary>
        public void CheckEdenLauncherVariation(object obj)
        {
            string launcherList = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST, false);
            if (launcherList != lastLauncherList)
            {
                lastLauncherList = launcherList;
                ServerAPI.GetInstance().GetRecommendedData();
            }
        }

        private string lastLauncherList = null;

        private void OnRecommendedDataReady(object obj)
        {
            JsonData response = obj as JsonData;
            JsonData apps = DetailViewModel.Find(response, "apps");
            JsonData title = DetailViewModel.Find(response, "title");
            RecommendedListTitle = title?.ToString() ?? "";
            DataList = ListItemCollection.FromJson(apps).GetDataList();
            EventMediator.Trigger("EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST", null);
        }
    }

    /// <summary>
    /// The basic apps shown after the recommended ones in the promoted row.
    /// </summary>
    public class BasicAppsCollection : BaseCollection
    {
        public static BasicAppsCollection Instance { get; } = new BasicAppsCollection();

        public string BasicAppsTitle { get; set; } = "";
    }

    /// <summary>
    /// The recommendation row of the main page, kept in local storage between runs.
    /// </summary>
    public class RecommendationRowDataManager
    {
        public const string CACHE_KEY = "RecommendationRowCacheData";

        public static RecommendationRowDataManager Instance { get; } = new RecommendationRowDataManager();

        public BaseCollection RecommendationRowCacheDataCollection { get; private set; } = new ListItemCollection();

        private bool listening = false;

        public void Init()
        {
            string cache = StoreLocalStorage.Instance.GetItem(CACHE_KEY) as string;
            if (!string.IsNullOrEmpty(cache))
            {
                RecommendationRowCacheDataCollection = ListItemCollection.FromJson(DetailViewModel.Find(JsonMapper.ToObject(cache), "apps"));
            }
            if (!listening)
            {
                EventMediator.On("EVENT_RECOMMENDATION_ROW_DATA_READY", OnDataReady);
                listening = true;
            }
            ServerAPI.GetInstance().GetRecommendationRowData();
        }

        private void OnDataReady(object obj)
        {
            JsonData response = obj as JsonData;
            if (response == null)
            {
                return;
            }
            RecommendationRowCacheDataCollection = ListItemCollection.FromJson(DetailViewModel.Find(response, "apps"));
            StoreLocalStorage.Instance.SetItem(CACHE_KEY, response.ToJson());
        }
    }

    /// <summary>
    /// The editor's choice apps, kept in local storage between runs.
    /// </summary>
    public class EditorChoiceDataManager
    {
        public const string CACHE_KEY = "EditorChioceCacheData";

        public static EditorChoiceDataManager Instance { get; } = new EditorChoiceDataManager();

        public BaseCollection EditorChoiceCacheDataCollection { get; private set; } = new ListItemCollection();

        private bool listening = false;

        public void ReadEditorChoiceCacheData()
        {
            string cache = StoreLocalStorage.Instance.GetItem(CACHE_KEY) as string;
            if (!string.IsNullOrEmpty(cache))
            {
                EditorChoiceCacheDataCollection = ListItemCollection.FromJson(Items(JsonMapper.ToObject(cache)));
            }
        }

        public void RequestEditorChoiceData(int count)
        {
            if (!listening)
            {
                EventMediator.On("EVENT_EDITOR_CHOICE_DATA_READY", OnDataReady);
                listening = true;
            }
            ServerAPI.GetInstance().GetEditorChoiceData("EDITORCHOICE", 1, count);
        }

        /// <summary>The list's apps: the items of its first page ("apps": [{"page", "items"}]).</summary>
        private static JsonData Items(JsonData response)
        {
            JsonData pages = DetailViewModel.Find(response, "apps");
            return pages != null && pages.IsArray && pages.Count > 0 && pages[0].IsObject && pages[0].ContainsKey("items") ? pages[0]["items"] : pages;
        }

        private void OnDataReady(object obj)
        {
            JsonData response = obj as JsonData;
            if (response == null)
            {
                return;
            }
            EditorChoiceCacheDataCollection = ListItemCollection.FromJson(Items(response));
            StoreLocalStorage.Instance.SetItem(CACHE_KEY, response.ToJson());
        }
    }

    /// <summary>
    /// The category and genre rows of the main page (one group each).
    /// </summary>
    public class MainCategoryIDManager
    {
        public static MainCategoryIDManager Instance { get; } = new MainCategoryIDManager();

        public List<List<object>> GroupContentDataList { get; set; } = new List<List<object>>();

        public List<List<object>> GenreDataList { get; set; } = new List<List<object>>();
    }
}
