using System;
using System.Collections.Generic;
using System.Text.Json;
namespace Tizen.TV.Service.AppsCommon
{
    public class AppsHomeDataManager
    {
        public delegate void AppsCommonDelegate();
        /// <summary>
        /// Raised when rows are ready to show: after the full chain, after the downloaded row is
        /// seeded into an empty home, and after cached rows are restored.
        /// </summary>
        public event AppsCommonDelegate OnHomeDataReadyEvent;

        // For Check AppsHomeData every 2 hours when Back the Apps Page.
        public bool isRreshEvery2Hours;

        /// <summary>
        /// Built on first use of the class, which also runs the constructor's event subscriptions.
        /// </summary>
        private static AppsHomeDataManager instance = new AppsHomeDataManager();
        public static AppsHomeDataManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// At most one retry timer exists, because CreateTimer and TimerTick both dispose the
        /// previous one through StopTimer.
        /// </summary>
        private global::System.Timers.Timer timer;

        /// <summary>
        /// Each completion event is routed to the handler that requests the next row, so the row
        /// loading order is set by these subscriptions.
        /// </summary>
        private AppsHomeDataManager()
        {
            EventMediator.On("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", UpdateDownloadedRowDirectly);

            EventMediator.On("EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE", OnRequestMainDataComplete);
            EventMediator.On("EVENT_PARSE_RECOMMEND_DATA_COMPLETE", OnRequestRecommendDataComplete);
            EventMediator.On("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", OnRequestEditorChoiceDataComplete);
            EventMediator.On("EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE", OnRequestPopularThisWeekDataComplete);
            EventMediator.On("EVENT_PARSE_COPYRIGHT_DATA_COMPLETE", OnRequestCopyrightDataComplete);

            EventMediator.On("EVENT_RETRY_REQUEST_MAIN_DATA", RetryGetMainData);
        }

        /// <summary>
        /// 0.get main data > 1.get downloaded data > 2.recommended data > 3.EditorChoice data > 4.popularThisWeek data > 5.MainCategoryData
        /// </summary>
        public void FetchAppsHomeData()
        {
            AppsCommonLogger.Error("AppsVersion = " + AppsCommonDefine.AppsVersion);
            // Retail and emulator devices skip server requests and show only installed apps.
            if (AppsCommonFunction.Instance.IsRetailMode() || AppsCommonFunction.Instance.IsSDKEmulator())
            {
                AppsCommonLogger.Error("Retail mode and network is abnormal or Emulator mode, just need get installed apps.");
                //0.get main data and 1.get downloaded data in first.
                UpdateDownloadedRowDirectly();
            }
            else
            {
                AppsCommonLogger.Error("Retail mode & network is ok, or Normal mode,  Start request Main data.");
                // Requests main data when online, and also when offline with no cache. Only the
                // offline-with-cache case goes to the retry path, which shows the cache and
                // schedules a retry.
                if (AppsDeviceInfo.Instance.GetNetworkStatus() || !AppsDeviceInfo.Instance.bAppsTabCacheExist)
                {
                    MainCategoryManager.Instance.GetMainCategoryData();
                }
                else
                {
                    AppsCommonLogger.Error("No Network,  request data after 30 second.");
                    RetryGetMainData();
                }
            }
        }

        private void UpdateDownloadedRowDirectly(object obj = null)
        {
            try
            {
                // With rows already present, only the downloaded list is refreshed and no ready
                // event is raised here.
                if (AppsHomeData.Instance.AppsData.Count > 0) //already have other row data, but downloaded row data is null.
                {
                    AppsCommonLogger.Error("Already contain some rows,  just update Downloaded row.");
                    //update downloaded category data
                    WASAppListManager.Instance.NeedUpdateDownloadedList();
                }
                else //no other row data, show downloaded data first.
                {
                    AppsCommonLogger.Error("No other row data,  update Downloaded row directly!");
                    //0.get main data and 1.get downloaded data in first.
                    AppsHomeData.Instance.AppsData.Clear();
                    // Seeds an empty home with only the downloaded category, keyed by its
                    // categoryId. The ready event below makes that row appear without waiting for
                    // server data.
                    AppsHomeData.Instance.AppsData.Add(WASAppListManager.Instance.downloadedCategory.categoryId,
                                                    WASAppListManager.Instance.downloadedCategory);
                    //update downloaded category data
                    AppsCommonLogger.Error("RequestDownloadedAppData.");
                    WASAppListManager.Instance.GetWASAppListInOder();
                    OnHomeDataReadyEvent?.Invoke();
                }
            }
            catch (Exception E)
            {
                AppsCommonLogger.Error("Exception = " + E.Message);
            }
        }


        /// <summary>
        /// 0.get main data > 1.get downloaded data > 2.recommended data > 3.EditorChoice data > 4.popularThisWeek data > 5.MainCategoryData
        /// </summary>
        private void OnRequestMainDataComplete(object obj = null)
        {
            AppsCommonLogger.Error("");

            //0.get main data and 1.get downloaded data in first.
            //update the Downloaded app category
            //update downloaded category data
            AppsCommonLogger.Error("RequestDownloadedAppData.");
            // Downloaded apps are requested together with the recommended request, without waiting
            // for it to complete.
            WASAppListManager.Instance.GetWASAppListInOder();

            //request recommended data
            AppsCommonLogger.Error("Request Recommended data.");
            RecommendedListManager.Instance.GetRecommendedProvidebyQuavilorData();
        }

        /// <summary>
        /// 2.recommended data > 3.EditorChoice data > 4.popularThisWeek data
        /// </summary>
        private void OnRequestRecommendDataComplete(object obj)
        {
            //request EditorChoice data
            AppsCommonLogger.Error("Start request EditorChoice data.");
            EditorChoiceDataManager.Instance.PrepareEditorChoiceData();
        }

        /// <summary>
        /// 3.EditorChoice data > 4.popularThisWeek data
        /// </summary>
        private void OnRequestEditorChoiceDataComplete(object para)
        {
            AppsCommonLogger.Error("");
            PopularThisWeekDataManager.Instance.PreparePopularThisWeekData();
        }

        /// <summary>
        /// 4.popularThisWeek data > finish other row data
        /// </summary>
        private void OnRequestPopularThisWeekDataComplete(object para)
        {
            AppsCommonLogger.Error("");
            if (AppsDeviceInfo.Instance.Countrycode == "US")
            {
                //request remove app data
                SettingsDataManager.Instance.PrepareCopyrightData();
            }
            else
            {
                OnHomeDataReady();
            }
        }

        private void OnRequestCopyrightDataComplete(object para)
        {
            AppsCommonLogger.Error("");
            OnHomeDataReady();
        }

        /// <summary>
        /// all data been finished and got home data ready
        /// </summary>
        private void OnHomeDataReady(object obj = null)
        {
            AppsCommonLogger.Error("");

            try
            {
                //Save Apps Home Data to Local cache
                if (AppsHomeData.Instance.AppsData != null && AppsHomeData.Instance.AppsData.Count > 0)
                {
                    // Stored under AppsHomeCacheData, the key ParseHomeLocalCache reads, so
                    // offline retries restore the last completed home. An empty home is not
                    // written, which leaves the previous cache in place.
                    var localAppsData = JsonSerializer.Serialize(AppsHomeData.Instance.AppsData, AppsCommonDefine.SerializerOption);
                    if (!string.IsNullOrWhiteSpace(localAppsData))
                    {
                        AppsCommonLogger.Error("set AppsHomeData to local cache");
                        AppsTabLocalStorage.Instance.SetItem("AppsHomeCacheData", localAppsData);
                    }
                }
            }
            catch (Exception E)
            {
                AppsCommonLogger.Error("Exception e = " + E.Message);
            }
            // Raised even when caching failed, because the in-memory rows are still complete.
            OnHomeDataReadyEvent?.Invoke();
        }

        /// <summary>
        /// Retry request main data
        /// </summary>
        private void RetryGetMainData(object obj = null)
        {
            AppsCommonLogger.Error("RetryGetMainData! ");
            // First retry with no cache shows the downloaded row and marks the cache as existing,
            // so the next retry takes the cache branch.
            if (!AppsDeviceInfo.Instance.bAppsTabCacheExist)
            {
                //used for no tab cache && no record in emulator mode
                AppsCommonLogger.Error("There is no Apps Tab cache and no network,  show Downloaded row first.");
                EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY");
                AppsDeviceInfo.Instance.bAppsTabCacheExist = true;
            }
            else
            {
                // The cache is only loaded into an empty home, so rows already on screen are not
                // replaced by cached ones.
                if (AppsHomeData.Instance.AppsData.Count < 1)
                {
                    AppsCommonLogger.Error("GetAppsAllTileCount 1: " + AppTileDataManager.Instance.GetAppsAllTileCount().ToString());
                    //request apps home page failed, show sequence apps home cache data.
                    ParseHomeLocalCache();
                    AppsCommonLogger.Error("GetAppsAllTileCount 2: " + AppTileDataManager.Instance.GetAppsAllTileCount().ToString());
                    if (AppsHomeData.Instance.AppsData.Count > 0)
                    {
                        foreach (var map in AppsHomeData.Instance.AppsData)
                        {
                            // Makes the cached DOWNLOADED row the manager's downloaded category
                            // before its list is refreshed.
                            if (map.Key == "DOWNLOADED")
                            {
                                WASAppListManager.Instance.downloadedCategory = map.Value;
                            }
                        }
                        WASAppListManager.Instance.GetWASAppListInOder();
                        //refresh apps home page
                        OnHomeDataReadyEvent?.Invoke();
                    }
                }
            }
            // A retry is scheduled on every path through this method, including when the cache was
            // missing or empty.
            CreateTimer();
        }

        private void ParseHomeLocalCache()
        {
            AppsCommonLogger.Error("");
            //read path
            try
            {
                var localData = AppsTabLocalStorage.Instance.GetItem("AppsHomeCacheData") as string;

                //Deserialize data
                if (!string.IsNullOrWhiteSpace(localData))
                {
                    // Replaces AppsData as a whole. On a read or parse exception, AppsData is left
                    // unchanged.
                    AppsHomeData.Instance.AppsData = JsonSerializer.Deserialize<Dictionary<string, AppsCategoryData>>(localData, AppsCommonDefine.SerializerOption);
                }
            }
            catch (Exception E)
            {
                AppsCommonLogger.Error("Exception e = " + E.Message);
            }
        }

        private void CreateTimer()
        {
            StopTimer();
            AppsCommonLogger.Error("CreateTimer! ");

            // System.Timers.Timer takes its interval in milliseconds.
            timer = new global::System.Timers.Timer(AppsCommonDefine.TimeOfRetryGetMainData);
            timer.Elapsed += TimerTick;
            timer.Start();
        }

        private void StopTimer()
        {
            AppsCommonLogger.Error("StopTimer! ");

            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private void TimerTick(object? source, EventArgs e)
        {
            // Stopping at the first tick makes the timer one-shot. Elapsed runs on a thread-pool
            // thread, so the main data request starts off the caller's thread. A further retry
            // needs RetryGetMainData to run again.
            StopTimer();
            AppsCommonLogger.Error("RetryGetMainData after 30 second.");
            MainCategoryManager.Instance.GetMainCategoryData();
        }
    }
}
