/*
 * Keeps the Apps tab's preview data in step with several data sources. Init starts the dependent
 * managers once, attaches change handlers and requests the first fetch. When home data is ready,
 * or when the downloaded, recommended or promotion lists change, work is queued on the
 * ATThreadManager worker; that work copies row, section and tile data from the ATHomeViewModel
 * rows into ATPreviewManager and publishes the result. Rows whose source list becomes empty are
 * dropped, and the KPI bookkeeping dictionaries are kept in step. A repeating timer only raises a
 * stale flag, and the refetch waits for the next resume or tab change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.TV.Service.AppsTab
{
    public class AppsTabDataManager: Singleton<AppsTabDataManager>
    {
        /// <summary>
        /// Guards Init against running twice. It is set only after every subscription and the first
        /// fetch, and OnExit clears it so a later Init subscribes again.
        /// </summary>
        bool bInit = false;
        /// <summary>
        /// Current refresh timer. It is null until CreateTimer runs, and StopTimer disposes it and
        /// sets it back to null.
        /// </summary>
        private global::System.Timers.Timer timer;
        /// <summary>
        /// Set on each timer tick and cleared when RefreshAppsHomeDataEvery2Hours consumes it, so
        /// several ticks before the next resume still cause a single refetch.
        /// </summary>
        private bool IsOverTwoHours = false;
        /// <summary>
        /// True until the first tab change, which runs PreInitialize instead of a promotion
        /// refresh. Nothing here sets it back to true, so OnExit followed by a new Init does not
        /// reset it.
        /// </summary>
        private bool bChangedToAppsTabFirstTime = true;
        /// <summary>
        /// One edit tile, created lazily and reused for every downloaded-row refresh. Because the
        /// same object is used each time, the Contains check in AddDownloadedEditTile finds it and
        /// no second copy is appended.
        /// </summary>
        TileData downloadedEditTile;
        /// <summary>
        /// GetCategoryListInfoForKPI sets this to the view model's ContentList dictionary itself,
        /// not a copy, so it reflects later row additions and removals.
        /// </summary>
        public Dictionary<string, ATContentRowViewModel> contentList;

        /// <summary>
        /// Constructor of AppsTabDataManager.
        /// </summary>
        private AppsTabDataManager()
        {
            // The constructor only logs. All setup waits for Init, so no events are attached
            // before then.
            AppsCommonLogger.Error("AppsTabDataUtil Constructor");
        }

        public void ClearData()
        {
        }

        /// <summary>
        /// Initialize, fetch data and create watcher.
        /// </summary>
        public void Init()
        {
            // Later calls return at once until OnExit clears the flag, which keeps the handlers
            // below from being attached twice.
            if(bInit)
            {
                return ;
            }

            AppsCommonLogger.Error("Init");

            AppsCommonLogger.Error("========================================");

            // These managers are started before any handler is attached and before FetchData runs
            // further down.
            AppTileDataManager.Instance.Init();
            InstallManager.Instance.Init();
            WASEventMonitor.Instance.Init();
            AppsDeviceInfo.Instance.Init("Business Process");
            InstallingAppManager.Instance.Init();
            LockAppManager.Instance.Init("Business Process");
            BrazilLockManager.Instance.Init();

            // Language strings are reloaded only when IsLanguageChanged reports a change;
            // otherwise the strings already loaded are kept.
            if(AppsCommonFunction.IsLanguageChanged())
            {
                AppsLanguageResources.LoadAppsLanguageResource();
            }

            // A device info change runs ForceRefreshAppsData, which resets the etag and refetches
            // everything.
            AppsDeviceInfo.Instance.OnChangedEvent += ForceRefreshAppsData;

            // Without agreed terms, and outside B2B, UpdateAppsTabData would return early, so only
            // the live TV banner row is published here. The fetch below still runs.
            if(!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
            {
                AppsCommonLogger.Error("User has not agreed the terms.");

                UpdateLiveTVBanner();
            }

            // These handlers, together with the device info handler above, are the six detached in
            // OnExit. Adding one here needs the matching removal there, or a later Init would
            // attach it a second time.
            AppsHomeDataManager.Instance.OnHomeDataReadyEvent += OnHomeDataReady;
            WASAppListManager.Instance.OnDownloadedListChangedEvent += OnUpdateDownloadedList;
            RecommendedListManager.Instance.OnRecommendedDataChangedEvent += OnRecommendedDataChange;
            BenefitForYouDataManager.Instance.OnPromotionDataChangedEvent += OnUpdateBenefitForYouList;
            AppTileDataManager.Instance.OnAppDataChangedEvent += OnAppDataChanged;

            // Fetch data of AppsTab.
            Singleton<ATHomeViewModel>.GetInstance().FetchData();

            ATHomeCategoryManager.Instance.Init();

            // The flag is set only after every call above has returned. If one of them throws,
            // Init is not marked done and can be called again.
            bInit = true;
            AppsCommonLogger.Error("========================================");

            // CreateTimer stops any previous timer first, so an Init after OnExit replaces the
            // timer instead of adding a second one.
            CreateTimer();
        }

        /// <summary>
        /// On exit, destroy instance.
        /// </summary>
        public void OnExit()
        {
            try
            {
                // Clearing the flag first lets the next Init run its full setup again. The timer
                // is not touched here.
                bInit = false;
                AppsCommonLogger.Error("OnExit");

                // Each removal mirrors one addition in Init.
                AppsDeviceInfo.Instance.OnChangedEvent -= ForceRefreshAppsData;
                AppsHomeDataManager.Instance.OnHomeDataReadyEvent -= OnHomeDataReady;
                WASAppListManager.Instance.OnDownloadedListChangedEvent -= OnUpdateDownloadedList;
                RecommendedListManager.Instance.OnRecommendedDataChangedEvent -= OnRecommendedDataChange;
                BenefitForYouDataManager.Instance.OnPromotionDataChangedEvent -= OnUpdateBenefitForYouList;
                AppTileDataManager.Instance.OnAppDataChangedEvent -= OnAppDataChanged;

            }catch(Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Runs when the home data is ready. The full rebuild and PreInitialize are handed to the
        /// ATThreadManager worker rather than run on the thread that raised the event.
        /// </summary>
        private void OnHomeDataReady()
        {
            AppsCommonLogger.Error("OnHomeDataReady");
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate (object o)
                {
                    AppsCommonLogger.Error("Send to worker Thread.");
                    // The full rebuild runs before PreInitialize. PreInitialize is also called on
                    // the first tab change, so it can run once from each path.
                    UpdateAppsTabData();
                    PreInitialize();
                    return null;
                }, null);
        }

        /// <summary>
        /// Builds a repeating System.Timers.Timer whose interval is
        /// AppsCommonDefine.TimeOfRefreshAppsTab milliseconds. AutoReset defaults to true, so
        /// TimerTick fires every interval until StopTimer runs.
        /// </summary>
        private void CreateTimer()
        {
            // Any existing timer is disposed first, so only one timer at a time is wired to
            // TimerTick.
            StopTimer();

            AppsCommonLogger.Error("CreateTimer! ");
            timer = new global::System.Timers.Timer(
                AppsCommonDefine.TimeOfRefreshAppsTab);
            // Elapsed is raised on a thread pool thread. TimerTick therefore only sets a flag and
            // leaves the refetch to RefreshAppsHomeDataEvery2Hours.
            timer.Elapsed += TimerTick;

            timer.Start();
        }

        private void StopTimer()
        {
            // With no timer this only logs. Otherwise it stops the timer, detaches the handler,
            // disposes the timer and drops the reference so CreateTimer can build a fresh one.
            AppsCommonLogger.Error("StopTimer! ");

            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Update when time out.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void TimerTick(object source, EventArgs e)
        {
            // Nothing is fetched here; the tick only marks the data as stale.
            IsOverTwoHours = true;
        }

        /// <summary>
        /// Update each App data.
        /// </summary>
        /// <param name="instanceID"></param>
        /// <param name="appTile"></param>
        private void OnAppDataChanged(string instanceID, TileData appTile)
        {
            // A single tile update sends only that tile's UI JSON to the preview manager, under
            // its instance ID, without rebuilding any row.
            AppsCommonLogger.Info("OnAppDataChanged instanceID = " + instanceID);
            string strJson = appTile.getUIJson();
            Singleton<ATPreviewManager>.GetInstance().UpdateTileItemData(instanceID, strJson);
        }

        /// <summary>
        /// Update AppsTab data.
        /// </summary>
        public void UpdateAppsTabData()
        {
            // Full rebuild. The content id list is cleared and the view model prepares its rows.
            // Each row's sections and tiles are then handed to the preview manager, followed by
            // its category data and a per-row Notify, and UpdateChildList and UpdateCompAppsTab
            // publish the result. An exception is logged and ends the rebuild midway, so rows
            // already sent stay sent.
            try
            {
                // Without agreed terms (and outside B2B) nothing is changed, so the rows published
                // earlier stay as they are.
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                {
                    AppsCommonLogger.Error("User has not agreed the terms.");
                    return;
                }

                AppsCommonLogger.Error("display full list");
                // Cleared before the rows are sent again below.
                // ClearContentChildWhileTermsNotReady uses the same clear-then-UpdateChildList
                // pair on its own.
                Singleton<ATPreviewManager>.GetInstance().ClearContentIdList();

                Singleton<ATHomeViewModel>.GetInstance().PrepareAppsTabData();

                foreach(global::System.Collections.Generic.KeyValuePair<string, ATContentRowViewModel>
                            keyValuePair in Singleton<ATHomeViewModel>.GetInstance().ContentList)
                {
                    ATContentRowViewModel rowViewModel = keyValuePair.Value;
                    AppsCommonLogger.Error("rowViewModel.CategoryData.InstanceID :" + rowViewModel.CategoryData.InstanceID);
                    foreach(SectionData sectionData in rowViewModel.SectionDataList)
                    {
                        AppsCommonLogger.Error("sectionData.InstanceID :" + sectionData.InstanceID);
                        // A section with no entry in TileDataDic sends no tiles, but it is still
                        // in the SectionDataList passed to SetCategoryDataToPM below.
                        if (rowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = rowViewModel.TileDataDic[sectionData.InstanceID];

                            // Here the downloaded row is matched by its category instance ID,
                            // while UpdateAppsTabCategory matches its section ID "DOWNLOADED-0".
                            // Both paths append the edit tile to the view model's own tile list.
                            if(rowViewModel.CategoryData.InstanceID == "CategoryID_Content_DOWNLOADED" )
                            {
                                AddDownloadedEditTile(tileList);
                            }

                            // The tile list is sent first, then the section together with the same
                            // list.
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(tileList, true);
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                        }
                    }
                    Singleton<ATPreviewManager>.GetInstance().SetCategoryDataToPM(
                            rowViewModel.CategoryData, rowViewModel.SectionDataList);

                    // Each row is notified only after its sections and category data have been
                    // set.
                    Singleton<ATPreviewManager>.GetInstance().Notify(rowViewModel.CategoryData.InstanceID);
                }

                AppsCommonLogger.Error("UpdateChildList ");
                // Called once after all rows, not once per row.
                Singleton<ATPreviewManager>.GetInstance().UpdateChildList();

                ATCommonFunction.UpdateCompAppsTab();

                AppsCommonLogger.Error("UpdateAppsTabData end.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Appends the shared edit tile to a non-empty downloaded tile list, which changes the list
        /// the view model holds. A null or empty list gets no edit tile, so an empty downloaded row
        /// never shows one. For example, a list of 3 app tiles becomes 4 with the edit tile last; a
        /// second call finds that tile with Contains and the list stays at 4.
        /// </summary>
        private void AddDownloadedEditTile(List<TileData> tileDatas)
        {
            if (tileDatas == null)
            {
                AppsCommonLogger.Error("tileDatas is null, just return.");
                return;
            }

            AppsCommonLogger.Info("tileDatas.Count: " + tileDatas.Count.ToString()
                + ", downloadedCategory.sectionData0.Count : " +
                 WASAppListManager.Instance.downloadedCategory.sectionData0.Count.ToString());
            if (tileDatas.Count > 0)
            {
                AppsCommonLogger.Info("downloadedEditTile :" + downloadedEditTile?.ToString());
                if (downloadedEditTile == null)
                {
                    downloadedEditTile = new TileData();
                    downloadedEditTile.ClassID = "d/apps.tab.launcher.edittile";
                    downloadedEditTile.extra_app_id = "DownloadedOption";
                    downloadedEditTile.InstanceID = "DOWNLOADED-0-DownloadedOption";
                    AppsCommonLogger.Info("Create downloadedEditTile");
                }

                if (downloadedEditTile != null)
                {
                    if (tileDatas.Contains(downloadedEditTile))
                    {
                        AppsCommonLogger.Info("downloadedEditTile already exists.");
                        return;
                    }
                    else
                    {
                        AppsCommonLogger.Info("Add downloadedEditTile");
                        tileDatas.Add(downloadedEditTile);
                    }
                }
            }
        }

        /// <summary>
        /// Clear contenId List.
        /// </summary>
        public void ClearContentChildWhileTermsNotReady()
        {
            // Runs the same clear-and-publish steps as the start and end of UpdateAppsTabData,
            // with no rows added in between.
            AppsCommonLogger.Error("Begin");
            Singleton<ATPreviewManager>.GetInstance().ClearContentIdList();
            Singleton<ATPreviewManager>.GetInstance().UpdateChildList();

            // Notify coba to refresh.
            ATCommonFunction.UpdateCompAppsTab();

            AppsCommonLogger.Error("end.");
        }

        /// <summary>
        /// On resume to AppsTab.
        /// </summary>
        public void OnResume()
        {
            AppsCommonLogger.Error("OnResume");

            try
            {
                // The KPI payload is built from the current rows. A null result means ContentList
                // is empty or building failed, and then no page-enter event is logged.
                LitJson.JsonData kpiInfo = GetCategoryListInfoForKPI("P01_MAIN_ENTER");

                if (kpiInfo != null)
                {
                    // Duration is reported as zero on entry.
                    kpiInfo["du"] = 0.ToString() ?? "";
                    AppsTabKPILogger.Instance.EnterThePage("P01_MAIN_ENTER", kpiInfo);
                }

                // If it has be in AppsTab for more than two hours,then update the data.
                RefreshAppsHomeDataEvery2Hours();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
            }
        }

        public void OnChangedToAppsTab()
        {
            // Unlike OnResume, no page-enter KPI is logged here. The stale check runs first, then
            // either the first-entry setup or a promotion refresh.
            AppsCommonLogger.Error("OnChangedToAppsTab");

            try
            {
                // If it has be in AppsTab for more than two hours,then update the data.
                RefreshAppsHomeDataEvery2Hours();

                IsFirstTimeEnterAppsTab();

                // Both rows are marked again as needing a row impression KPI on every tab change.
                AppsTabKPILogger.isNeedRowImpressionKPI["RECOMMENDED"] = true;
                AppsTabKPILogger.isNeedRowImpressionKPI["BENEFIT_FOR_YOU"] = true;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Is the first time to enter AppsTab after root and select text.
        /// </summary>
        private void IsFirstTimeEnterAppsTab()
        {
            try
            {
                // The first tab change runs PreInitialize; every later one asks
                // BenefitForYouDataManager to refresh the promotion list instead.
                if (bChangedToAppsTabFirstTime)
                {
                    AppsCommonLogger.Error("It's FirstTimeEnterAppsTab");
                    PreInitialize();
                    // The flag is cleared only after PreInitialize returns. If PreInitialize
                    // throws, the next tab change tries again.
                    bChangedToAppsTabFirstTime = false;
                }
                else
                {
                    BenefitForYouDataManager.Instance.UpdateBenefitForYouList();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Starts app sync and storage. It is reached from OnHomeDataReady on the worker and from
        /// the first tab change, so both Init calls can run more than once.
        /// </summary>
        private void PreInitialize()
        {
            AppSyncManager.Init();
            StorageWrapper.Instance.Init();
        }

        /// <summary>
        /// Get Category Row List.
        /// </summary>
        /// <returns></returns>
        public LitJson.JsonData GetCategoryListInfoForKPI(string eventName)
        {
            AppsCommonLogger.Error("");
            // Returns null when there are no rows or when building throws; OnResume checks for
            // null before logging.
            LitJson.JsonData kpiInfo = null;

            try
            {
                contentList = Singleton<ATHomeViewModel>.GetInstance().ContentList;

                // A null ContentList throws here, the exception is caught below, and the method
                // returns null.
                if (contentList.Count <= 0)
                {
                    return kpiInfo;
                }

                int categorySum = 0;
                string categoryTitles = "";
                string downAppOnOff = "false";
                int downloadCategoryListSum = 0;
                int genreCategorySum = 0;
                string genreTitle = "";
                int carouselCategoryListSum = 0;
                string carouselTitles = "";

                // The downloaded app count comes from WASAppListManager's section list, not from
                // the DOWNLOADED row, so it is reported even after that row has been removed.
                downloadCategoryListSum = WASAppListManager.Instance.downloadedCategory.sectionData0.Count;

                LitJson.JsonData kpiData = new LitJson.JsonData();
                kpiData["category_sum"] = contentList.Count.ToString();

                // Only events other than P01_MAIN_ENTER carry the zeroed banner fields.
                if (eventName != "P01_MAIN_ENTER")
                {
                    kpiData["banner_sum"] = 0.ToString();
                    kpiData["banner_titles"] = "";
                }

                foreach(global::System.Collections.Generic.KeyValuePair<string, ATContentRowViewModel>
                           keyValuePair in contentList)
                {
                    // Keys not listed here, such as ATLIVETVBANNER, count only toward
                    // category_sum. For example, rows RECOMMENDED, DOWNLOADED, GENRE and
                    // ATLIVETVBANNER give category_sum "4", ac_sum "2", gc_sum "1" and da_onoff
                    // "true".
                    switch(keyValuePair.Key)
                    {
                        case "RECOMMENDED":
                        case "POPULAR_THIS_WEEK":
                        case "EDITORSCHOICE":
                        case "BESTAPPS":
                        case "BENEFIT_FOR_YOU":
                            categorySum++;
                            categoryTitles += keyValuePair.Value.CategoryData.title + ",";
                            break;
                        case "DOWNLOADED":
                            categorySum++;
                            categoryTitles += keyValuePair.Value.CategoryData.title + ",";
                            downAppOnOff = "true";
                            break;
                        case "GROUPCONTENT":
                        case "GENRE":
                            genreCategorySum++;
                            genreTitle += keyValuePair.Value.CategoryData.title + ",";
                            break;
                    }

                    // These fields are rewritten on every pass, so the values after the last row
                    // are the ones kept. The carousel counters are not changed in this method and
                    // stay "0" and "".
                    kpiData["ac_sum"] = categorySum.ToString();

                    // Titles are cut to their first 98 characters, which can split a title or drop
                    // its trailing comma. For example, 120 characters of titles keep characters 0
                    // to 97. The genre titles are not cut.
                    if(categoryTitles.Length > 98)
                    {
                        categoryTitles = categoryTitles.Substring(0, 98);
                    }

                    kpiData["ac_titles"] = categoryTitles;
                    kpiData["da_onoff"] = downAppOnOff;
                    kpiData["da_sum"] = downloadCategoryListSum.ToString();
                    kpiData["gc_sum"] = genreCategorySum.ToString();
                    kpiData["gc_titles"] = genreTitle;
                    kpiData["cg_sum"] = carouselCategoryListSum.ToString();
                    kpiData["cg_title"] = carouselTitles;
                }

                // Only a fully built object is returned; an exception midway leaves kpiInfo null.
                kpiInfo = kpiData;
            }
            catch(Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }

            return kpiInfo;
        }

        /// <summary>
        /// Refresh AppsHome data every 2 hours.
        /// </summary>
        public void RefreshAppsHomeDataEvery2Hours()
        {
            try
            {
                AppsCommonLogger.Error("UpdateAppsHomeDataByTimeStamp");

                // The flag is cleared before fetching, so a fetch that throws is not retried until
                // the next tick sets the flag again.
                if (IsOverTwoHours)
                {
                    IsOverTwoHours = false;
                    Singleton<ATHomeViewModel>.GetInstance().FetchData();
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Force refresh data.
        /// Update strings when language change.
        /// </summary>
        private void ForceRefreshAppsData()
        {
            AppsCommonLogger.Error("ForceRefreshAppsData");

            try
            {
                // Without agreed terms the live TV banner is refreshed, but this branch does not
                // return: the etag reset and the fetch below run either way.
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                {
                    AppsCommonLogger.Error("User has not agreed the terms.");
                    OnUpdateATPreviewGuide();
                }

                // Clear etag and request for refersh data with new http parm.
                AppsCommonServerAPI.GetInstance().EtagValue = "";
                AppsCommonServerAPI.GetInstance().SetHttpParm();

                // Repeats the FetchData and ATHomeCategoryManager.Init pair that Init runs.
                Singleton<ATHomeViewModel>.GetInstance().FetchData();

                ATHomeCategoryManager.Instance.Init();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Update livetv banner item.
        /// </summary>
        private void UpdateLiveTVBanner()
        {
            AppsCommonLogger.Error("");

            try
            {
                // Uses the same publishing loop as UpdateAppsTabData, but the rows come from
                // LoadLiveTVBanner instead of PrepareAppsTabData and the downloaded edit tile is
                // not added.
                Singleton<ATPreviewManager>.GetInstance().ClearContentIdList();
                Singleton<ATHomeViewModel>.GetInstance().LoadLiveTVBanner();

                foreach(global::System.Collections.Generic.KeyValuePair<string, ATContentRowViewModel>
                             keyValuePair in Singleton<ATHomeViewModel>.GetInstance().ContentList)
                {
                    AppsCommonLogger.Error(" keyValuePair.Key : " + keyValuePair.Key);
                    ATContentRowViewModel rowViewModel = keyValuePair.Value;

                    foreach(SectionData sectionData in rowViewModel.SectionDataList)
                    {
                        AppsCommonLogger.Error("sectionData.InstanceID : " + sectionData.InstanceID);
                        if (rowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = rowViewModel.TileDataDic[sectionData.InstanceID];
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(tileList, true);
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                        }
                    }
                    Singleton<ATPreviewManager>.GetInstance().SetCategoryDataToPM(
                            rowViewModel.CategoryData, rowViewModel.SectionDataList);

                    Singleton<ATPreviewManager>.GetInstance().Notify(rowViewModel.CategoryData.InstanceID);
                }

                AppsCommonLogger.Error("UpdateChildList ");
                Singleton<ATPreviewManager>.GetInstance().UpdateChildList();

                // Notify coba to refresh.
                ATCommonFunction.UpdateCompAppsTab();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception : " + e.ToString());
            }

            AppsCommonLogger.Error("end");
        }

        private void OnUpdateATPreviewGuide()
        {
            AppsCommonLogger.Error("");

            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                    delegate (object s)
                    {
                        AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# start,  function : OnUpdateATPreviewGuide");

                        // Replaces the banner section's tiles in place with the single tile from
                        // GetTVBannerTileData, then republishes only the ATLIVETVBANNER row.
                        ATContentRowViewModel cateRowViewModel = null;
                        Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue("ATLIVETVBANNER", out cateRowViewModel);

                        AppsCommonLogger.Error("cateRowViewModel : " + cateRowViewModel?.ToString());
                        if (cateRowViewModel != null)
                        {
                            SectionData ret = cateRowViewModel.SectionDataList.Find(section => section.InstanceID == "ATLIVETVBANNER-0");
                            AppsCommonLogger.Error("ret : " + ret);
                            if (ret != null)
                            {

                                AppsCommonLogger.Error("ret.InstanceID : " + ret.InstanceID);
                                List<TileData> tileList = cateRowViewModel.TileDataDic[ret.InstanceID];
                                if (tileList != null)
                                {
                                    // The list is cleared and refilled rather than replaced, so
                                    // TileDataDic keeps holding the same list object.
                                    tileList.Clear();
                                    TileData liveTVBannerData = Singleton<ATHomeViewModel>.GetInstance().GetTVBannerTileData();
                                    tileList.Add(liveTVBannerData);
                                }
                            }
                        }

                        // Runs even when the row or section was not found; UpdateAppsTabCategory
                        // does nothing for a missing row.
                        UpdateAppsTabCategory("ATLIVETVBANNER");

                        AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# end,  function : OnUpdateATPreviewGuide");

                        return null;
                    }
                    , null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        private void OnUpdateDownloadedList()
        {
            AppsCommonLogger.Error("OnUpdateDownloadedList");
            try
            {
                // Queued on the worker thread. UpdateDownloadCategroy then removes the DOWNLOADED
                // row or updates it, depending on whether the downloaded list is empty.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate (object s)
                {
                    AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# start,  function : OnUpdateDownloadedList");

                    AppsCommonLogger.Error("update Downloaded list");
                    UpdateDownloadCategroy("DOWNLOADED");

                    AppsCommonLogger.Error("update Downloaded list end.");

                    AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# end,  function : OnUpdateDownloadedList");

                    return null;
                }
                , null);
            }
            catch(Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }
        }

        private void OnRecommendedDataChange()
        {
            AppsCommonLogger.Error("");

            try
            {
                // Uses the same worker-thread pattern. UpdateRecommendedCategory drops the
                // RECOMMENDED row when section 0 of the recommended data is empty.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate (object s)
                 {
                     AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# start,  function : OnRecommendedDataChange");

                     AppsCommonLogger.Error("update Recommended list");
                     UpdateRecommendedCategory("RECOMMENDED");

                     AppsCommonLogger.Error("update Recommended list end.");
                     AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# end,  function : OnRecommendedDataChange");

                     return null;
                 }
                , null);
            }
            catch(Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }
        }

        private void OnUpdateBenefitForYouList()
        {
            AppsCommonLogger.Error("");
            /* Promotion data changed notification will recieve one after the other,
             * so we should handle every changed event in order.
             */
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate (object s)
                {
                    AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# start,  function :  OnUpdateBenefitForYouList");

                    AppsCommonLogger.Error("update BenefitForYou list");
                    UpdateBenefitForYouCategory("BENEFIT_FOR_YOU");

                    AppsCommonLogger.Error("update BenefitForYou list end.");
                    AppsCommonLogger.Error("Debug for #SendTaskToWorkerThread# end,  function : OnUpdateBenefitForYouList");

                    return null;
                }
                , null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }
        }

        private void UpdateRecommendedCategory(string categoryId)
        {
            AppsCommonLogger.Error("");

            // Google don't want to keep empty "RECOMMENDED" category.
            if (RecommendedListManager.Instance.recommendedCategory.sectionData0.Count == 0)
            {
                // Only section 0 decides whether the row is removed, even if section 1 still has
                // items.
                AppsCommonLogger.Error("Remove recommended list");
                RemoveCategory(categoryId);

                // Update kpiListIndexInfo to failitate KPI Report
                int listIndex = 0;
                if (AppsTabKPILogger.kpiListTitleInfo.ContainsKey("RECOMMENDED"))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Remove("RECOMMENDED");
                }
                // Renumbering happens only if RECOMMENDED had an index entry; its title entry is
                // removed independently above.
                if (AppsTabKPILogger.kpiListIndexInfo.ContainsKey("RECOMMENDED"))
                {
                    AppsTabKPILogger.kpiListIndexInfo.Remove("RECOMMENDED");

                    // Keys are copied into a list because values are reassigned inside the loop.
                    // The remaining entries are renumbered from 1 in enumeration order. For
                    // example, if DOWNLOADED=1, RECOMMENDED=2 and BENEFIT_FOR_YOU=3 enumerate in
                    // that order, the result is DOWNLOADED=1 and BENEFIT_FOR_YOU=2.
                    List<string> keys = new List<string>(AppsTabKPILogger.kpiListIndexInfo.Keys);
                    foreach (string key in keys)
                    {
                        listIndex++;
                        AppsTabKPILogger.kpiListIndexInfo[key] = listIndex;
                        AppsCommonLogger.Error("list:" + key + " listIndex:" + listIndex);
                    }
                }
            }
            else
            {
                // A non-empty section 0 goes to AddCategory, which syncs both sections when the
                // row already exists or rebuilds everything when it does not.
                AddCategory(categoryId);
            }
        }

        private void UpdateBenefitForYouCategory(string categoryId)
        {
            AppsCommonLogger.Error("benefitForYouCategroy.sectionData0.Count: " + BenefitForYouDataManager.Instance.benefitForYouCategroy.sectionData0.Count.ToString());
            // Empty promotion data removes the row and its KPI title. Otherwise the row is added
            // or updated, and the title is registered only once, so an existing entry is left
            // unchanged.
            if (BenefitForYouDataManager.Instance.benefitForYouCategroy.sectionData0.Count == 0)
            {
                AppsCommonLogger.Error("benefitForYou category has no data. need remove this category.");
                RemoveCategory("BENEFIT_FOR_YOU");
                if (AppsTabKPILogger.kpiListTitleInfo.ContainsKey("BENEFIT_FOR_YOU"))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Remove("BENEFIT_FOR_YOU");
                }
            }
            else
            {
                AddCategory("BENEFIT_FOR_YOU");
                if (!AppsTabKPILogger.kpiListTitleInfo.ContainsKey("BENEFIT_FOR_YOU"))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Add("BENEFIT_FOR_YOU", BenefitForYouDataManager.Instance.benefitForYouCategroy.sectionTitle0);
                }
            }
        }

        // ATHomeViewModel has cached data, update RECOMMENDED while VM exits.
        private void UpdateCategoryWhileVMExists(string categoryId)
        {
            AppsCommonLogger.Error("");
            try
            {
                // The section decisions below read only RecommendedListManager's data; AddCategory
                // calls this method only with RECOMMENDED.
                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);

                AppsCommonLogger.Error("cateRowViewModel : " + cateRowViewModel?.ToString());
                if (cateRowViewModel != null)
                {
                    AppsCommonLogger.Error("cateRowViewModel.SectionDataList.Count : " + cateRowViewModel.SectionDataList.Count.ToString());

                    // Section 0 is settled before section 1, so that when both exist, inserting at
                    // index 1 places section 1 after section 0. For example, an empty sectionData0
                    // with 5 items in sectionData1 removes RECOMMENDED-0 and keeps or adds
                    // RECOMMENDED-1.
                    if (RecommendedListManager.Instance.recommendedCategory.sectionData0.Count == 0)
                    {
                        AppsCommonLogger.Error("remove RECOMMENDED-0");
                        RemoveSection(0, categoryId, cateRowViewModel);
                    }
                    else
                    {
                        AddSection(0, categoryId, cateRowViewModel);
                    }

                    if (RecommendedListManager.Instance.recommendedCategory.sectionData1.Count == 0)
                    {
                        AppsCommonLogger.Error("remove RECOMMENDED-1");
                        RemoveSection(1, categoryId, cateRowViewModel);
                    }
                    else
                    {
                        AddSection(1, categoryId, cateRowViewModel);
                    }

                    AppsCommonLogger.Error("cateRowViewModel.SectionDataList.Count : " + cateRowViewModel.SectionDataList.Count.ToString());

                    // After the section list has changed, the row is republished.
                    UpdateAppsTabCategory(categoryId);

                    AppsCommonLogger.Error("end");
                }
            }
            catch(Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        private void RemoveSection(int index, string categoryId, ATContentRowViewModel cateRowViewModel)
        {
            try
            {
                AppsCommonLogger.Error("");
                if (cateRowViewModel == null)
                {
                    AppsCommonLogger.Error("cateRowViewModel is null, just return.");
                    return;
                }

                // Section IDs follow categoryId + "-" + index, for example RECOMMENDED-1. The
                // section and its tile list are removed together so the two collections stay in
                // step; a missing section is a no-op.
                SectionData ret = cateRowViewModel.SectionDataList.Find(
                    section => section.InstanceID == (categoryId + "-" + index.ToString()));

                AppsCommonLogger.Error("ret : " + ret);
                if (ret != null)
                {
                    cateRowViewModel.SectionDataList.Remove(ret);
                    cateRowViewModel.TileDataDic.Remove(ret.InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        private void AddSection(int index, string categoryId, ATContentRowViewModel cateRowViewModel)
        {
            try
            {
                AppsCommonLogger.Error("");
                if (cateRowViewModel == null)
                {
                    AppsCommonLogger.Error("cateRowViewModel is null, just return.");
                    return;
                }

                // Does nothing if the section already exists, so repeated calls do not duplicate
                // it.
                SectionData ret = cateRowViewModel.SectionDataList.Find(
                    section => section.InstanceID == (categoryId + "-" + index.ToString()));

                AppsCommonLogger.Error("ret : " + ret);
                if (ret == null)
                {
                    AppsCommonLogger.Error("add RECOMMENDED-" + index.ToString());
                    ret = new SectionData();
                    // Section 0 gets the localized recommended title; section 1 gets the title
                    // carried in the recommended data.
                    ret.title = (index == 0) ? AppsLanguageResources.GetText("TV_SID_RECOMMENDED_ABBR_W9") : RecommendedListManager.Instance.recommendedCategory.sectionTitle1;
                    ret.InstanceID = categoryId + "-" + index.ToString();

                    // Inserting at the index keeps section 0 ahead of section 1. List.Insert
                    // throws when the index exceeds the list's count, and the catch below only
                    // logs that.
                    cateRowViewModel.SectionDataList.Insert(index, ret);

                    switch (index)
                    {
                        case 0:
                            // The dictionary stores RecommendedListManager's list object itself,
                            // so the row shows later changes made to that same list. An index
                            // other than 0 or 1 adds the section with no tile entry.
                            cateRowViewModel.TileDataDic.Add(ret.InstanceID, RecommendedListManager.Instance.recommendedCategory.sectionData0);
                            break;
                        case 1:
                            cateRowViewModel.TileDataDic.Add(ret.InstanceID, RecommendedListManager.Instance.recommendedCategory.sectionData1);
                            break;

                    }

                    AppsCommonLogger.Error("cateRowViewModel.TileDataDic.Count = " + cateRowViewModel.TileDataDic.Count.ToString());
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        private void UpdateAppsTabCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Error("UpdateAppsTabCategory: " + categoryId);

                // Republishes one row, like one pass of UpdateAppsTabData's loop. Null tile lists
                // are skipped, no UpdateChildList or UpdateCompAppsTab call follows, and a missing
                // row does nothing.
                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);

                if (cateRowViewModel != null)
                {
                    foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                    {
                        AppsCommonLogger.Error("sectionData.InstanceID: " + sectionData.InstanceID);
                        if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];
                            AppsCommonLogger.Error("tileList.Count : " + tileList?.Count);

                            if (tileList != null)
                            {
                                if(sectionData.InstanceID == "DOWNLOADED-0")
                                {
                                    AddDownloadedEditTile(tileList);
                                }
                                Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(tileList, true);
                                Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                            }
                        }
                    }
                    Singleton<ATPreviewManager>.GetInstance().SetCategoryDataToPM(
                            cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);

                    Singleton<ATPreviewManager>.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                }
            }
            catch(Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        private void UpdateDownloadCategroy(string categoryId)
        {
            AppsCommonLogger.Error("downloadedCategory.sectionData0.Count: " + WASAppListManager.Instance.downloadedCategory.sectionData0.Count.ToString());
            // An empty downloaded list removes the row and its KPI title. Otherwise the row is
            // added or refreshed and its title is registered once from sectionTitle0.
            if (WASAppListManager.Instance.downloadedCategory.sectionData0.Count == 0)
            {
                AppsCommonLogger.Error("download category has no data. need remove this category.");
                RemoveCategory("DOWNLOADED");
                if (AppsTabKPILogger.kpiListTitleInfo.ContainsKey("DOWNLOADED"))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Remove("DOWNLOADED");
                }
            }
            else
            {
                AddCategory("DOWNLOADED");
                if (!AppsTabKPILogger.kpiListTitleInfo.ContainsKey("DOWNLOADED"))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Add("DOWNLOADED", WASAppListManager.Instance.downloadedCategory.sectionTitle0);
                }
            }
        }

        private void RemoveCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Error("RemoveCategory: " + categoryId);

                // The row's sections and tiles are cleared before it leaves ContentList, so
                // anything still holding the same row object sees it empty. The preview manager
                // entry is then removed, notified and its child list dropped, and the change is
                // published. A categoryId with no row does nothing.
                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Error("cateRowViewModel: " + cateRowViewModel?.ToString());
                if (cateRowViewModel != null)
                {
                    SectionData ret = cateRowViewModel.SectionDataList.Find(
                                    section => section.InstanceID == categoryId);
                    AppsCommonLogger.Error("ret : " + ret);

                    cateRowViewModel.SectionDataList.Clear();
                    cateRowViewModel.TileDataDic.Clear();

                    if (Singleton<ATHomeViewModel>.GetInstance().ContentList.ContainsKey(categoryId))
                    {
                        AppsCommonLogger.Error("Remove from ContentList");
                        Singleton<ATHomeViewModel>.GetInstance().ContentList.Remove(categoryId);
                        Singleton<ATPreviewManager>.GetInstance().Remove(cateRowViewModel.CategoryData.InstanceID, false);
                    }
                    Singleton<ATPreviewManager>.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                    Singleton<ATPreviewManager>.GetInstance().RemoveChildList(cateRowViewModel.CategoryData.InstanceID);
                    Singleton<ATPreviewManager>.GetInstance().UpdateChildList();

                    ATCommonFunction.UpdateCompAppsTab();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Update one category( RECOMMENDED, DOWNLOADED , BENEFIT_FOR_YOU).
        /// </summary>
        /// <param name="categoryId"></param>
        private void AddCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Error("AddCategory: " + categoryId);

                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);

                AppsCommonLogger.Error("cateRowViewModel: " + cateRowViewModel?.ToString() +
                                       ",AppsHomeData.Instance.AppsData?.Count: " +
                                       AppsHomeData.Instance.AppsData?.Count);

                // When there is no row yet, a full UpdateAppsTabData rebuild creates rows from all
                // data, provided home data has loaded. If AppsData is null, comparing the null
                // Count with 0 is false, so nothing happens, the same as for an empty list.
                if(cateRowViewModel == null)
                {
                    if(AppsHomeData.Instance.AppsData?.Count > 0)
                    {
                        // We search all rows when receive all data loaded.
                        // If didn't found need row when only update data, need update all data.
                        UpdateAppsTabData();
                    }
                    else
                    {
                        AppsCommonLogger.Error("AppsHomeData.Instance.AppsData not ready,  don't need do anything.");
                    }
                }
                else
                {
                    AppsCommonLogger.Error(categoryId + " ViewModel exits, just update data.");
                    // Only these three ids are handled; any other id with an existing row does
                    // nothing.
                    switch(categoryId)
                    {
                        case "RECOMMENDED":
                            UpdateCategoryWhileVMExists(categoryId);
                            break;
                        case "DOWNLOADED":
                            UpdateAppsTabCategory("DOWNLOADED");
                            break;
                        case "BENEFIT_FOR_YOU":
                            UpdateAppsTabCategory("BENEFIT_FOR_YOU");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Cache data in Coba.
        /// When user open AppsTab at first time after system boot-up,
        /// cache doens't exits,if user select text language,
        /// because of some reason, Coba can't clear cache ( may be Term is not
        /// ready). This will lead to AppsTab without the rows when user enter
        /// AppsTab. So we should check this and clear cache with UpdateAppsTabData.
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private bool IsCobaCacheExist(string categoryId)
        {
            // Reads the preview cache directly. A category counts as cached only if it has child
            // sections and its first section has at least one child. For example, children ["X-0"]
            // with X-0 having 3 children returns true, while X-0 with no children returns false;
            // sections after the first are not checked.
            string[] sections = PreviewManager.GetInstance().Childs(categoryId);
            if(sections == null)
            {
                // category is not cached.
                return false;
            }
            int sectionCount = sections.Length;

            AppsCommonLogger.Error("sectionCount :" + sectionCount.ToString());

            List<string> sectionChildren = PreviewManager.GetInstance().Childs(sections[0])?.ToList<string>();
            if(sectionChildren != null)
            {
                AppsCommonLogger.Error("sectionChildren.Count :" + sectionChildren.Count.ToString());
                if(sectionChildren.Count <= 0)
                {
                    // section is not cached.
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // section is not cached.
                return false;
            }
        }
    }
}
