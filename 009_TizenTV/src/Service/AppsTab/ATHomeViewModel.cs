/*
 * Builds the row view models for the Apps tab home screen and keeps them in one shared dictionary
 * keyed by category id. FetchData hands the data fetch to a worker thread. PrepareAppsTabData then
 * reads AppsHomeData.Instance.AppsData and turns each non-empty category into a row, using the
 * switch helpers below for its layout values. It appends a fixed SETTING row whose option tiles
 * depend on device support and country, and fills the KPI logger's row index and title tables.
 * PrepareAppsTabData clears the dictionary first, so LoadLiveTVBanner must run after it or the
 * banner row is lost.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Singleton holder of the Apps tab rows; PrepareAppsTabData and LoadLiveTVBanner both mutate
    /// the same contentList instance.
    /// </summary>
    public class ATHomeViewModel : Singleton<ATHomeViewModel>
    {
        /// <summary>
        /// Hands out the live dictionary itself, so a caller sees rows added or cleared by later
        /// calls to PrepareAppsTabData and LoadLiveTVBanner.
        /// </summary>
        public Dictionary<string, ATContentRowViewModel> ContentList
        {
            get { return contentList; }
        }

        /// <summary>
        /// Maps a category id such as "RECOMMENDED", "SETTING" or "ATLIVETVBANNER" to the row view
        /// model built for it.
        /// </summary>
        private Dictionary<string, ATContentRowViewModel> contentList = new Dictionary<string, ATContentRowViewModel>();

        // constructor
        public ATHomeViewModel()
        {
            AppsCommonLogger.Error("");

            // First, clear List data.
            contentList.Clear();
        }

        /// <summary>
        /// Safty check, load apphome data once when apply or not exist data
        /// Bring to working thread first, do not block the mainthread.
        /// </summary>
        public void FetchData()
        {
            AppsCommonLogger.Error("FetchData");
            // Queues the fetch and returns at once, so AppsData may still be unfilled when
            // FetchData returns. The lambda ignores its state argument and returns null as the
            // task result.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(o =>
            {
                AppsHomeDataManager.Instance.FetchAppsHomeData();
                return null;
            }, null);
        }

        // prepare datas for Main UI tab of Apps
        public void PrepareAppsTabData()
        {
            AppsCommonLogger.Error("");

            // [1] Make AppsList for each category.
            contentList.Clear();
            // The KPI tables are static on AppsTabKPILogger and are cleared together with
            // contentList, so row indexes restart from 1 on every rebuild.
            AppsTabKPILogger.kpiListIndexInfo.Clear();
            AppsTabKPILogger.kpiListTitleInfo.Clear();

            // categoryId and vm are reused by the category loop and afterwards by the SETTING
            // block.
            string categoryId = "";
            ATContentRowViewModel vm = null;

            // cause SETTING is always exist, if total index is 0, it's not effective.
            int totalCount = 0;

            AppsCommonLogger.Error("AppsHomeData.Instance.AppsData?.Count :" + AppsHomeData.Instance.AppsData?.Count);
            // totalCount rises once per category that yields a row and once more for SETTING, so
            // SETTING's index is the number of category rows plus one. For example, three
            // categories with one empty one give indexes 1 and 2 to the rows and 3 to SETTING.
            if (AppsHomeData.Instance.AppsData != null)
            {
                foreach (KeyValuePair<string, AppsCategoryData> item in AppsHomeData.Instance.AppsData)
                {
                    categoryId = item.Key;
                    var categoryValue = item.Value;

                    AppsCommonLogger.Error("categoryId = " + categoryId + ", categoryTitle = " + categoryValue?.sectionTitle0);
                    // Found that, after modify, there are empty category, skip null category.
                    if (categoryValue != null)
                    {
                        // Only an empty sectionData0 list is skipped. If sectionData0 is null, the
                        // lifted comparison 0 == null is false and the category still gets a row.
                        if (0 == categoryValue.sectionData0?.Count)
                        {
                            AppsCommonLogger.Error("categoryId = " + categoryId + " have no data,  just skip this category.");
                            continue;
                        }                       
                    }
                    else
                    {
                        continue;
                    }

                    // total count
                    totalCount++;
                    // ContainsKey keeps the first value recorded for a key; the tables were just
                    // cleared, so each category id is written once per rebuild.
                    if (!AppsTabKPILogger.kpiListIndexInfo.ContainsKey(categoryId))
                    {
                        AppsTabKPILogger.kpiListIndexInfo.Add(categoryId, totalCount);
                    }
                    if (!AppsTabKPILogger.kpiListTitleInfo.ContainsKey(categoryId))
                    {
                        AppsTabKPILogger.kpiListTitleInfo.Add(categoryId, categoryValue.sectionTitle0);
                    }

                    // each row 
                    int ExpectedWidth = GetExpectedWidth(categoryId);
                    // Each helper switches on the category id. An unknown id gets the
                    // EDITORSCHOICE width, height, gap and focus scale, a selected scale of 1.0
                    // and layer type "list".
                    int listHeight = GetListHeight(categoryId);
                    int itemGap = GetListItemGap(categoryId);
                    float focusScale = GetListItemfocusScale(categoryId);
                    float selectedScale = GetListItemSelectedScale(categoryId);
                    string listlayertype = GetListLayerType(categoryId);

                    vm = new ATContentRowViewModel();
                    // Arguments are passed in the order id, title, width, height, item gap, focus
                    // scale, selected scale, layer type.
                    vm.SetCategoryData(categoryId, categoryValue.sectionTitle0, ExpectedWidth, listHeight, itemGap, focusScale, selectedScale,listlayertype);

                    // Hard code for Recommendation
                    if (categoryId == "RECOMMENDED")
                    {
                        // Section ids are the category id plus "-" and an index.
                        // SetSectionTileData attaches tiles by that same string, so
                        // "RECOMMENDED-0" and "RECOMMENDED-1" take sectionData0 and sectionData1.
                        vm.AddSection(categoryId + "-0", categoryValue.sectionTitle0, categoryId + "-1", categoryValue.sectionTitle1);          // categorytitle no use for now
                        vm.SetSectionTileData(categoryId + "-0", categoryValue.sectionData0);
                        vm.SetSectionTileData(categoryId + "-1", categoryValue.sectionData1);
                    }
                    else
                    {
                        // Every other category gets one section, "<id>-0". An empty id and title
                        // are passed for the second section.
                        vm.AddSection(categoryId + "-0", categoryValue.sectionTitle0, "", "");          // categorytitle no use for now
                        vm.SetSectionTileData(categoryId + "-0", categoryValue.sectionData0);
                    }

                    // If the id is already present, the new view model replaces the old one;
                    // otherwise it is added. Either way each id keeps one row.
                    ATContentRowViewModel temVm = null;
                    // [ADD] Safty check abount duplicate ID, just for avoid unexpecte exception
                    if (ContentList.TryGetValue(categoryId, out temVm))
                    {
                        AppsCommonLogger.Error("current category has existed,just update value.");
                        ContentList[categoryId] = vm;
                    }
                    else
                    {
                        ContentList.Add(categoryId, vm);
                    }
                }
            }


            // Second, prepare the setting info
            categoryId = "SETTING";
            vm = new ATContentRowViewModel();
            // The width and height are literals here rather than values from GetExpectedWidth and
            // GetListHeight, so editing the SETTING cases in those helpers does not change this
            // row. The gap, scales and layer type match what the helpers return for SETTING.
            vm.SetCategoryData(categoryId, "Settings", 22, 38, AppsCommonDefine.APPS_SETTING_OPTION_ITEM_GAP, AppsCommonDefine.APPS_FOCUSED_SCALE_120, AppsCommonDefine.APPS_FOCUSED_SCALE_110, "list");
            vm.AddSection(categoryId + "-0", AppsLanguageResources.GetText("COM_SID_SETTINGS"), "", ""); //String can be replace later

            totalCount++;
            // SETTING gets an index entry but no entry in kpiListTitleInfo.
            if (!AppsTabKPILogger.kpiListIndexInfo.ContainsKey(categoryId))
            {
                AppsTabKPILogger.kpiListIndexInfo.Add(categoryId, totalCount);
            }

            // [K-387] add Applock at V9.2
            AppsDeviceInfo.Instance.GetCommonConfigurationInfoFromComSSAPI();

            List<TileData> SettingDataList = new List<TileData>();
            var appsSetting = LoadAppsSettingTile();
            SettingDataList.Add(appsSetting);

            if (AppsCommonFunction.IsAutoUpgradeSupport())
            {
                var updateAll = LoadUpdateAllTile();
                SettingDataList.Add(updateAll);

                var autoUpdate = LoadAutoUpdateSwitcherTile();
                SettingDataList.Add(autoUpdate);
            }

            // Appslock only suppor in Brazil project now    
            if (BrazilLockManager.Instance.IsAgeLockSupport())
            {
                var appsLock = LoadAppLockTile();
                SettingDataList.Add(appsLock);
            }

            // Copyright only support in US project now
            if (AppsDeviceInfo.Instance.Countrycode == "US")
            {
                var copyright = LoadCopyRightTile();
                SettingDataList.Add(copyright);
            }

            // The loop below edits the same TileData objects in SettingDataList after they have
            // been handed to the view model.
            vm.SetSectionTileData(categoryId + "-0", SettingDataList);


            // Update categorytitle according to language
            for (int i = 0; i < SettingDataList.Count; i++)
            {
                var tileData = SettingDataList[i];
                if(tileData != null){
                    tileData.content_detail.row_title = AppsLanguageResources.GetText("TV_SID_APPS_CDSEP_APP_SETTINGS");
                    // start from 1
                    tileData.content_detail.content_position = (i + 1).ToString();
                }
            }
            
            // SETTING is inserted after all category rows, so it is the last entry this method
            // adds.
            ContentList.Add(categoryId, vm);
        }

        /// <summary>
        /// Each Load method returns a new TileData. The focused icon is a file name appended to
        /// AppsResourceManager.GetImagePath(). The action_type value is the tag that identifies the
        /// option, and every settings tile shares the type "VPATSettingOptionTile".
        /// </summary>
        private TileData LoadAppsSettingTile()
        {
            var temData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_APPS_CDSEP_APP_SETTINGS"),
                extra_app_id = "SETTING_AppsSetting",
                subtitle = "",
                action_type = "AppsSetting",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_appsettings.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-0"
            };
            return temData;
        }

        private TileData LoadUpdateAllTile()
        {
            var temData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_UPDATE_ALL"),
                extra_app_id = "SETTING_AppsUpdateAll",
                subtitle = "",
                action_type = "AppsUpdateAll",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_updateall.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-1"
            };
            return temData;
        }

        /// <summary>
        /// The subtitle is the auto-update state text read when the tile is built, so it reflects
        /// that state only as of the last PrepareAppsTabData call.
        /// </summary>
        private TileData LoadAutoUpdateSwitcherTile()
        {
            var temData = new TileData()
            {
                title = AppsLanguageResources.GetText("COM_AUTO_UPDATE"),
                extra_app_id = "SETTING_AppsAutoUpdate",
                subtitle = AppsCommonFunction.Instance.GetAutoUpdateStateText(),
                action_type = "AppsAutoUpdate",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_autoupdate.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING_AppsAutoUpdate"
            };
            return temData;
        }

        /// <summary>
        /// Same shape as the other settings tiles, but the subtitle is the current age lock text,
        /// which is also logged.
        /// </summary>
        private TileData LoadAppLockTile()
        {
            var temData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_SETTINGS_CBJUL_APP_LOCK_SETTINGS"),
                extra_app_id = "SETTING_AppsAppLock"
            };

            // Read once per rebuild; a later change to the age lock setting is shown only after
            // PrepareAppsTabData runs again.
            string curAgeSet = AppsCommonFunction.Instance.GetAgeLockText();
            AppsCommonLogger.Error("curAgeSet :" + curAgeSet);
            temData.subtitle = curAgeSet;
            temData.action_type = "AppsAppLock";
            temData.focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_applock.json";
            temData.type = "VPATSettingOptionTile";
            temData.InstanceID = "SETTING_AppsAppLock";
            return temData;
        }

        private TileData LoadCopyRightTile()
        {
            var temData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_COPYRIGHT"),
                extra_app_id = "SETTING_AppsCopyright",
                subtitle = "",
                action_type = "AppsCopyright",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_copyright.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-4"
            };
            return temData;
        }

        /// <summary>
        /// Follows the SETTING-0-n InstanceID pattern. Its title is a literal rather than a text
        /// looked up through AppsLanguageResources.
        /// </summary>
        private TileData LoadEUDSATile()
        {
            var temData = new TileData()
            {
                title = "Digital Service Acts",
                extra_app_id = "SETTING_AppsEUDSA",
                subtitle = "",
                action_type = "AppsEUDSA",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_dsa.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-5"
            };
            return temData;
        }

        /// <summary>
        /// Adds a one-tile row keyed "ATLIVETVBANNER" after any rows already present. Because it
        /// uses Add, a second call without a rebuild in between throws on the duplicate key. That
        /// exception is caught below, and the existing row is kept.
        /// </summary>
        public void LoadLiveTVBanner()
        {
            AppsCommonLogger.Error("");

            try
            {
                var temVm = new ATContentRowViewModel();
                string temId = "ATLIVETVBANNER";
                // For preview tile, it need two row,so we have to add a new apptile row 
                // ignore the apptile row data, just the display the preivew tile, so set to 2.
                temVm.SetCategoryData(temId, "ATLiveTVBanner", AppsCommonDefine.APPS_PREVIEW_GUIDE_WIDTH, AppsCommonDefine.APPS_PREVIEW_GUIDE_HEIGHT, 2, AppsCommonDefine.APPS_FOCUSED_SCALE_100, AppsCommonDefine.APPS_FOCUSED_SCALE_110, "list");
                temVm.AddSection(temId + "-0", "", "", ""); //String can be replace later


                List<TileData> tems = new List<TileData>();
                var tvbannerTile = GetTVBannerTileData();
                tems.Add(tvbannerTile);
                temVm.SetSectionTileData(temId + "-0", tems);

                // PrepareAppsTabData clears contentList, so calling it after this line drops the
                // banner row.
                ContentList.Add(temId, temVm);
            }
            catch (Exception e)
            {
                // Any exception while building or adding the banner row is only logged, so the
                // caller gets no signal that the row is missing.
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Builds the banner tile on each call. It is a "VPATPreviewGuide" tile with no focused
        /// icon; its title and subtitle are localized sign-in texts.
        /// </summary>
        public TileData GetTVBannerTileData()
        {
            TileData bannerData = new TileData();
            bannerData.title = AppsLanguageResources.GetText("COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN");
            bannerData.extra_app_id = "ATLIVETVBANNER-0Tile";
            bannerData.action_type = "AppsPreview";
            bannerData.focused_icon = "";
            bannerData.subtitle = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
            bannerData.type = "VPATPreviewGuide";
            bannerData.InstanceID = "ATLIVETVBANNER-0Tile-0";

            // set AccessibilityInfo
            var stringBuilder = new StringBuilder(bannerData.title);
            // The accessibility text joins title and subtitle with no separator, then adds a comma
            // and the localized button word. For title T, subtitle S and button text B,
            // content_title becomes "TS,B".
            stringBuilder.Append(bannerData.subtitle).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
            bannerData.content_detail.content_title = stringBuilder.ToString();
            return bannerData;
        }


        /// <summary>
        /// Each row width are different, so we define some hard code, may need to modify
        /// </summary>
        /// <param name="categoryId"> currrent category</param>
        /// <returns></returns>
        private int GetExpectedWidth(string categoryId)
        {
            AppsCommonLogger.Error("GetExpectedWidth categoryId = " + categoryId);
            int expectedWidth = 0;
            // RECOMMENDED, POPULAR_THIS_WEEK and DOWNLOADED share one width; EDITORSCHOICE and
            // BESTAPPS share another. GROUPCONTENT, GENRE, BENEFIT_FOR_YOU and SETTING each have
            // their own.
            switch (categoryId)
            {
                //HARD CODE for Recommendation_row
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    expectedWidth = AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_W;
                    break;

                //Hard for editors choice row
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    expectedWidth = AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W;
                    break;

                //HARD CODE forgroup content_row
                case "GROUPCONTENT":
                    expectedWidth = AppsCommonDefine.GROUP_CATEGORY_TILE_W;
                    break;

                case "GENRE":
                    expectedWidth = AppsCommonDefine.GENRE_CATEGORY_TILE_W;
                    break;

                // HARD CODE for Benefit_for_you_row
                case "BENEFIT_FOR_YOU":
                    expectedWidth = AppsCommonDefine.BenefitForYou_CATEGORY_TILE_W;
                    break;

                // HARD CODE for setting_row
                case "SETTING":
                    expectedWidth = AppsCommonDefine.SETTING_CATEGORY_TILE_W;
                    break;

                // Unknown ids reuse the EDITORSCHOICE width, so a new category still gets a row
                // without a code change here.
                default:
                    AppsCommonLogger.Error("For other applist,  use same expected_width with EditorsChoice");
                    expectedWidth = AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W;
                    break;
            }

            AppsCommonLogger.Error("expected_width = " + expectedWidth.ToString());
            return expectedWidth;
        }

        /// <summary>
        /// each rows have different listHeight, so hard code here
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private int GetListHeight(string categoryId)
        {
            AppsCommonLogger.Error("GetListHeight categoryId = " + categoryId);

            int listHeight = 0;
            // RECOMMENDED and POPULAR_THIS_WEEK share a height, but DOWNLOADED has its own height
            // even though it shares their width, gap and scales.
            switch (categoryId)
            {
                //Hard for Recommed_row
                case "RECOMMENDED":
                    listHeight = AppsCommonDefine.APP_RECOMMEND_CATEGORY_LIST_H;
                    break;

                //Hard for Recommed_row
                case "POPULAR_THIS_WEEK":
                    listHeight = AppsCommonDefine.APP_RECOMMEND_CATEGORY_LIST_H;
                    break;

                //Hard for editors choice row
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    listHeight = AppsCommonDefine.APP_APPS_CONTENT_CATEGORY_LIST_H;
                    break;

                case "DOWNLOADED":
                    listHeight = AppsCommonDefine.APP_DOWNLOADED_CATEGORY_LIST_H;
                    break;

                //Hard for group content row
                case "GROUPCONTENT":
                    listHeight = AppsCommonDefine.APP_GROUP_CONTENT_CATEGORY_LIST_H;
                    break;

                case "GENRE":
                    listHeight = AppsCommonDefine.APP_GENRE_CATEGORY_LIST_H;
                    break;

                case "BENEFIT_FOR_YOU":
                    listHeight = AppsCommonDefine.APP_BENRFITFORYOU_CATEGORY_LIST_H;
                    break;

                // HARD CODE for setting_row
                case "SETTING":
                    listHeight = AppsCommonDefine.APP_SETTING_CATEGORY_LIST_H;
                    break;

                // Unknown ids fall back to the EDITORSCHOICE height, matching the width fallback.
                default:
                    AppsCommonLogger.Error("For other applist,  use same list height with EditorsChoice");
                    listHeight = AppsCommonDefine.APP_APPS_CONTENT_CATEGORY_LIST_H;
                    break;
            }

            AppsCommonLogger.Error("listHeight = " + listHeight.ToString());

            return listHeight;
        }

        /// <summary>
        /// Each rows have differnet tile Gapsize in horizontal axis, add here
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private int GetListItemGap(string categoryId)
        {
            AppsCommonLogger.Error("GetListHeight categoryId = " + categoryId);

            int itemGap = 0;
            // The grouping matches GetExpectedWidth, so rows with equal width also get equal
            // horizontal gaps.
            switch (categoryId)
            {
                //Hard for Recommed_row
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    itemGap = AppsCommonDefine.APPS_DOWNLOAD_LIST_ITEM_GAP;
                    break;

                //Hard for editors choice row
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    itemGap = AppsCommonDefine.APPS_APP_LIST_ITEM_GAP;
                    break;

                //Hard for group content row
                case "GROUPCONTENT":
                    itemGap = AppsCommonDefine.APPS_GROUP_CONTENT_LIST_ITEM_GAP;
                    break;

                case "GENRE":
                    itemGap = AppsCommonDefine.APPS_GENRE_LIST_ITEM_GAP;
                    break;

                case "BENEFIT_FOR_YOU":
                    itemGap = AppsCommonDefine.APPS_BENRFITFORYOU_LIST_ITEM_GAP;
                    break;

                case "SETTING":
                    itemGap = AppsCommonDefine.APPS_SETTING_OPTION_ITEM_GAP;
                    break;

                // Unknown ids use the EDITORSCHOICE gap, in line with the width and height
                // fallbacks.
                default:
                    AppsCommonLogger.Error("For other applist,  use same itemGap with EditorsChoice");
                    itemGap = AppsCommonDefine.APPS_APP_LIST_ITEM_GAP;
                    break;
            }

            AppsCommonLogger.Error("itemGap = " + itemGap.ToString());

            return itemGap;
        }

        /// <summary>
        /// Each rows have differnet tile focusscale in horizontal axis, add here
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private float GetListItemfocusScale(string categoryId)
        {
            AppsCommonLogger.Error("GetListItemfocusScale categoryId = " + categoryId);

            // Every case, including default, reassigns focusScale, so the 1.1f start value is
            // never returned as is.
            float focusScale = 1.1f;
            switch (categoryId)
            {
                // focus tile will destory downloaded tile's basic size, so set to 138.
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_138;
                    break;

                //Hard for editors choice row
                case "EDITORSCHOICE":
                case "BESTAPPS":
                case "GROUPCONTENT":
                case "GENRE":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
                // BENEFIT_FOR_YOU gets the smallest focus scale here, 105, and SETTING the 120
                // scale also used for the SETTING row in PrepareAppsTabData.
                case "BENEFIT_FOR_YOU":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_105;
                    break;
                case "SETTING":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_120;
                    break;
                default:
                    AppsCommonLogger.Error("For other applist,  use 110");
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
            }

            AppsCommonLogger.Error("focusScale = " + focusScale.ToString());

            return focusScale;
        }


        /// <summary>
        /// Each rows have differnet tile SelectedScale in horizontal axis, add here
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private float GetListItemSelectedScale(string categoryId)
        {
            AppsCommonLogger.Error("GetListItemSelectedScale categoryId = " + categoryId);

            // Only the RECOMMENDED, POPULAR_THIS_WEEK and DOWNLOADED rows and SETTING grow when
            // selected. Every other id, known or not, keeps a scale of 1.0.
            float selectedScale = 1.0f;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    selectedScale = AppsCommonDefine.APPS_SELECTED_SCALE_122;
                    break;

                case "SETTING":
                    // Category id may be changed
                    selectedScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
                default:
                    AppsCommonLogger.Error("For other applist,  not define , keep normal");
                    selectedScale = 1.0f;                   
                    break;
            }

            AppsCommonLogger.Error("selectedScale = " + selectedScale.ToString());

            return selectedScale;
        }

        /// <summary>
        /// GetListLayerType
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private string GetListLayerType(string categoryId)
        {
            AppsCommonLogger.Error("GetListLayerType categoryId = " + categoryId);

            string layertype = "";
            // Only DOWNLOADED gets "applist"; every other id, including unknown ones, gets "list".
            // The separate cases return the same value as default.
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                    layertype = "list";
                    break;

                case "DOWNLOADED":
                    layertype = "applist";
                    break;

                //Hard for editors choice row
                case "EDITORSCHOICE":
                case "BESTAPPS":
                case "GROUPCONTENT":
                case "GENRE":
                    layertype = "list";
                    break;

                case "SETTING":
                    layertype = "list";
                    break;

                default:
                    layertype = "list";
                    break;
            }

            AppsCommonLogger.Error("layertype = " + layertype);

            return layertype;
        }
    }
}
