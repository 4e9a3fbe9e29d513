/*
 * Keeps a single recommended row whose tiles are rebuilt whenever the server's reply arrives
 * through the event mediator. A request starts the server call. When EVENT_RECOMMENDED_DATA_READY
 * arrives, OnRecommendedDataReady reads data.rsp.apps, replaces the row's tiles and raises
 * OnRecommendedDataChangedEvent. It then triggers EVENT_PARSE_RECOMMEND_DATA_COMPLETE whether
 * parsing succeeded, found nothing or threw.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Singleton that requests the server's recommended apps, builds the "RECOMMENDED" row tiles
    /// and triggers EVENT_PARSE_RECOMMEND_DATA_COMPLETE.
    /// </summary>
    public class RecommendedListManager
    {
        public delegate void RecommendedDataChangedHandler();

        /// <summary>Raised after the recommended row has been rebuilt.</summary>
        public event RecommendedDataChangedHandler OnRecommendedDataChangedEvent;

        public AppsCategoryData recommendedCategory = null;

        /// <summary>
        /// Created when the type is first used. Its constructor subscribes to the ready event, so
        /// replies are handled only after something has touched Instance.
        /// </summary>
        private static RecommendedListManager instance = new RecommendedListManager();
        public static RecommendedListManager Instance
        {
            get
            {
                return instance;
            }
        }

        private RecommendedListManager()
        {
            recommendedCategory = new AppsCategoryData();
            recommendedCategory.categoryId = "RECOMMENDED";
            recommendedCategory.categoryType = AppsCommonDefine.TileType.VPATAppContentTile.ToString();

            EventMediator.On("EVENT_RECOMMENDED_DATA_READY", OnRecommendedDataReady);
        }

        public void GetRecommendedProvidebyQuavilorData()
        {
            AppsCommonLogger.Error("");
            AppsCommonServerAPI.GetInstance().GetRecommendedData();
        }

        private void OnRecommendedDataReady(object para)
        {
            try
            {
                JsonData jsonObj = para as JsonData;
                if (jsonObj == null || jsonObj["data"] == null || jsonObj["data"]["rsp"] == null)
                {
                    AppsCommonLogger.Error("data is null");
                    EventMediator.Trigger("EVENT_PARSE_RECOMMEND_DATA_COMPLETE", null);
                    return;
                }

                JsonData rsp = jsonObj["data"]["rsp"];
                // Without an apps array, the earlier tiles stay and no change event is raised; the
                // complete event still fires below.
                if (rsp.ContainsKey("apps") && rsp["apps"] != null && rsp["apps"].IsArray)
                {
                    // Cleared before filling, so an empty array leaves an empty row and still
                    // raises the change event.
                    recommendedCategory.sectionData0.Clear();
                    foreach (JsonData item in rsp["apps"])
                    {
                        TileData tile = new TileData();
                        // A missing id or title becomes an empty string.
                        tile.extra_app_id = item.ContainsKey("id") ? item["id"].ToString() : "";
                        tile.title = item.ContainsKey("title") ? item["title"].ToString() : "";
                        if (item.ContainsKey("icon") && item["icon"] != null)
                        {
                            tile.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eRecommendedIcon, item["icon"].ToString());
                        }
                        tile.type = "VPATAppContentTile";
                        // Built from the category id and the app id: id abc gives
                        // RECOMMENDED-0-abc. Two apps with the same id get the same InstanceID.
                        tile.InstanceID = recommendedCategory.categoryId + "-0-" + tile.extra_app_id;
                        recommendedCategory.sectionData0.Add(tile);
                    }
                    OnRecommendedDataChangedEvent?.Invoke();
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
            EventMediator.Trigger("EVENT_PARSE_RECOMMEND_DATA_COMPLETE", null);
        }
    }
}
