/*
 * Collects up to 20 editor's-choice app tiles for one category row by paging through server
 * results. PrepareEditorChoiceData resets state and requests page 1; each answer arrives through
 * the EVENT_EDITOR_CHOICE_DATA_READY subscription made in the private constructor, is parsed into
 * TileData, and is handed to a background task that keeps only apps ExcludedAppManager marks
 * AppShown. That task either stops at 20 valid tiles or requests the next page, so the cycle
 * repeats until 20 are found or a later page comes back empty. UpdateEditorChoiceData then copies
 * the collected tiles into the category's sectionData0, and EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE
 * is triggered.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    public class EditorChoiceDataManager
    {
        public delegate void AppsEditorChoiceDelegate();

        /// <summary>
        /// Page number of the last request: set to 1 by PrepareEditorChoiceData and raised by one
        /// in RequestEditorChoiceData before each further request.
        /// </summary>
        private int editorchoicePageIndex = 0;

        /// <summary>
        /// Category whose sectionData0 receives the final, de-duplicated tile list in
        /// UpdateEditorChoiceData.
        /// </summary>
        public AppsCategoryData editorChoiceCategroy = null;

        /// <summary>
        /// Accumulates AppShown tiles across all pages of one run; SaveEditorChoiceData stops
        /// adding once it holds 20, and only PrepareEditorChoiceData empties it.
        /// </summary>
        private List<TileData> editorChoiceValidDataList = new List<TileData>();

        public List<TileData> EditorChoiceDataList { get { return this.editorChoiceValidDataList; } }

        /// <summary>
        /// Holds only the tiles parsed from the most recent server response; it is cleared at the
        /// start of each response.
        /// </summary>
        private List<TileData> serverEditorChoiceData = new List<TileData>();

        /// <summary>
        /// Eager static instance, so the constructor and its event subscription run once.
        /// </summary>
        private static EditorChoiceDataManager instance = new EditorChoiceDataManager();
        public static EditorChoiceDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        private EditorChoiceDataManager()
        {
            AppsCommonLogger.Error("");

            editorChoiceCategroy = new AppsCategoryData();

            editorChoiceValidDataList.Clear();

            // Every server response, for page 1 and for later pages, comes back through this
            // handler; without it nothing is parsed.
            EventMediator.On("EVENT_EDITOR_CHOICE_DATA_READY", OnEditorChoiceDataReady);
        }

        /// <summary>
        /// When start App, call this function.
        /// </summary>
        public void PrepareEditorChoiceData()
        {
            AppsCommonLogger.Error("");

            try
            {
                editorchoicePageIndex = 1;

                // Emptied here so a restart does not count tiles from an earlier run toward the
                // 20-tile target.
                editorChoiceValidDataList.Clear();
                ExcludedAppManager.Instance.GetAllAppList();

                AppsCommonLogger.Error("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex);

                // Same request RequestEditorChoiceData makes, but fixed to page 1.
                AppsCommonServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE", editorchoicePageIndex, 30);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }

            return;
        }

        /// <summary>
        /// EditorChoice App data ready handler.
        /// </summary>
        /// <param name="editorDataPara"></param>
        private void OnEditorChoiceDataReady(object editorDataPara)
        {
            AppsCommonLogger.Error("OnEditorChoiceDataReady start.");

            try
            {
                AppsCommonLogger.Error("OnEditorChoiceDataReady start.");

                if (editorDataPara == null)
                {
                    AppsCommonLogger.Error("editorDataPara is null");
                    return;
                }

                // Cleared before parsing so the save task sees only this page's tiles.
                this.serverEditorChoiceData.Clear();

                JsonData jsonObj = editorDataPara as JsonData;

                AppsCommonLogger.Error("EditorChoice jsonObj" + jsonObj);

                if (jsonObj == null || jsonObj["data"] == null || jsonObj["data"]["rsp"] == null)
                {
                    AppsCommonLogger.Error(" data is null");
                    return;
                }

                // A failed response is dropped without triggering the completion event or
                // requesting another page.
                if (jsonObj["data"]["rsp"]["stat"] != null && jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsCommonLogger.Error("server data error ");
                    return;
                }

                if (jsonObj["data"]["rsp"]["apps"] != null)
                {
                    // Only the first element of the apps array is read.
                    var appsJsonObj = jsonObj["data"]["rsp"]["apps"][0];

                    AppsCommonLogger.Error("items.Count = " + appsJsonObj["items"]?.Count + 
                                           " editorchoicePageIndex = " + editorchoicePageIndex);

                    // An empty page after the first means the server has no more data, so whatever
                    // was collected so far (fewer than 20 tiles) is published.
                    if (appsJsonObj["items"] != null && appsJsonObj["items"].Count == 0 && editorchoicePageIndex > 1)
                    {
                        AppsCommonLogger.Error("There is no items on page 2. Need to request other categories's data.");
                        UpdateEditorChoiceData();
                        EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                        return;
                    }

                    // Empty first page: completion is signalled without calling
                    // UpdateEditorChoiceData, so sectionData0 is left as it was.
                    if (appsJsonObj["items"] != null && appsJsonObj["items"].Count == 0)
                    {
                        AppsCommonLogger.Error("no apps data");
                        EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                        return;
                    }

                    if (appsJsonObj["page"] != null)
                    {
                        string currentPage = appsJsonObj["page"].ToString();
                        AppsCommonLogger.Error("currentPage ：" + currentPage);
                    }

                    if (appsJsonObj["items"] != null && appsJsonObj["items"].Count > 0)
                    {
                        foreach (JsonData editorJsonObj in appsJsonObj["items"])
                        {
                            TileData appData = new TileData();

                            if (editorJsonObj["id"] != null)
                            {
                                appData.extra_app_id = editorJsonObj["id"].ToString();
                            }

                            if (editorJsonObj["title"] != null)
                            {
                                appData.title = editorJsonObj["title"].ToString();
                            }

                            if (editorJsonObj["screenshot"] != null)
                            {
                                appData.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentThumbnail, 
                                                                                                           editorJsonObj["screenshot"].ToString());
                            }

                            AppsCommonLogger.Error("editorJsonObj['icon'] = " + editorJsonObj["icon"] + ", icon_r : " + editorJsonObj["icon_r"]);

                            // The icon field is preferred and icon_r is the fallback; with
                            // neither, appicon keeps its default.
                            if (editorJsonObj["icon"] != null)
                            {
                                appData.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, 
                                                                                                                editorJsonObj["icon"].ToString());
                            }
                            else if (editorJsonObj["icon_r"] != null)
                            {
                                appData.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon,
                                                                                                                editorJsonObj["icon_r"].ToString());
                            }

                            if (editorJsonObj["adminApp"] != null)
                            {
                                appData.AdminApp = Convert.ToBoolean(editorJsonObj["adminApp"].ToString());
                            }

                            // is_agelock is set only when limitAge is present and the lock manager
                            // asks for it; otherwise it keeps its default.
                            if (editorJsonObj["limitAge"] != null)
                            {
                                appData.limitedAge = editorJsonObj["limitAge"].ToString();

                                if (BrazilLockManager.Instance.IsNeedAgeLock(appData.limitedAge))
                                {
                                    appData.is_agelock = true;
                                }
                            }

                            serverEditorChoiceData.Add(appData);

                            // Called for every parsed tile before the save step filters them
                            // against EditorChoiceAllDataDictionary.
                            ExcludedAppManager.Instance.CheckEditorChoiceAppVisible(appData);
                        }
                    }

                    // Also runs when items is missing; then no tiles were parsed and the save step
                    // simply requests the next page if fewer than 20 are collected.
                    SaveEditorChoiceData();
                }

                AppsCommonLogger.Error("OnEditorChoiceDataReady end.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("OnEditorChoiceDataReady exception = " + ex.Message);
            }
        }

        private void SaveEditorChoiceData(object obj = null)
        {
            AppsCommonLogger.Error("EditorChoice Available count = " + ExcludedAppManager.Instance.EditorChoiceAvailableAppCount);
            // The filtering runs on a thread-pool task, so this method and OnEditorChoiceDataReady
            // return before it finishes; the completion event and any next-page request are raised
            // from that task, and its exceptions are only logged.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    AppsCommonLogger.Error("Save EditorChoice data to cache! serverEditorChoiceData.Count = " + serverEditorChoiceData.Count);
                    
                    // Rebuilt for this page only; UpdateEditorChoiceData clears and refills it
                    // from the whole valid list once 20 are reached.
                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();

                    foreach (object item in serverEditorChoiceData)
                    {
                        TileData itemTile = item as TileData;

                        // No need to check is_available.
                        if (itemTile != null && ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.ContainsKey(itemTile.extra_app_id))
                        {
                            AppVisible appStatus;
                            ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.TryGetValue(itemTile.extra_app_id, out appStatus);

                            // Only AppShown tiles join the valid list; other statuses are skipped
                            // silently.
                            if (appStatus == AppVisible.AppShown)
                            {
                                editorChoiceValidDataList.Add(itemTile);

                                // Guards the Add below against an app id appearing twice in the
                                // same page.
                                if (!ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.ContainsKey(itemTile.extra_app_id))
                                {
                                    AppsCommonLogger.Error("EditorChoice app title = " + itemTile.title +
                                                           ", appStatus = " + (appStatus == AppVisible.AppShown ? "AppShown" : "AppHide"));
                                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(itemTile.extra_app_id, AppVisible.AppShown);
                                }
                            }

                            // The check runs after each tile found in the dictionary, so the list
                            // never grows past 20 and the rest of the page is ignored after the
                            // break.
                            if (editorChoiceValidDataList.Count == 20)
                            {
                                AppsCommonLogger.Error("Prepare 20 Editor Choice app data.");

                                UpdateEditorChoiceData();
                                EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                                break;
                            }
                        }
                        else
                        {
                            AppsCommonLogger.Error("appid = " + itemTile?.extra_app_id + " not contain in EditorChoiceDictionary!");
                        }
                    }

                    AppsCommonLogger.Error("editorChoiceValidDataList count = " + editorChoiceValidDataList.Count);

                    // If validate app is less than 20, request more data.    
                    if (editorChoiceValidDataList.Count < 20)
                    {
                        AppsCommonLogger.Error("EditorChoice app is not enough,  request more data.");
                        RequestEditorChoiceData();
                    }
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Error("SaveEditorChoiceData exception = " + ex.Message);
                }
            });

            return;
        }

        public void RequestEditorChoiceData()
        {
            AppsCommonLogger.Error("");

            // Incremented before the request, so the first call after PrepareEditorChoiceData asks
            // for page 2.
            editorchoicePageIndex++;

            AppsCommonLogger.Error("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex);

            AppsCommonServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE", editorchoicePageIndex, 30);
        }

        /// <summary>
        /// Update categoryData.
        /// </summary>
        public void UpdateEditorChoiceData()
        {
            AppsCommonLogger.Error("");

            try
            {
                // Both collections are cleared together so their keys stay in step; the
                // IsDuplicated check then keeps the dictionary Add below from meeting an existing
                // key.
                editorChoiceCategroy.sectionData0.Clear();
                ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();

                // One-based position counter for content_position, counting only tiles actually
                // added.
                int idx = 0;
                foreach (TileData itemTile in editorChoiceValidDataList)
                {
                    idx++;

                    // Example: categoryId "C5" and app "A1" give "C5-0-A1".
                    itemTile.InstanceID = editorChoiceCategroy.categoryId + "-0-" + itemTile.extra_app_id;
                    itemTile.type = "VPATAppContentTile";
                    itemTile.content_detail.row_title = editorChoiceCategroy.sectionTitle0;
                    itemTile.content_detail.row_position = editorChoiceCategroy.categoryIndex;
                    itemTile.content_detail.content_position = idx.ToString();

                    AppsCommonLogger.Error("itemTile.extra_app_id : " + itemTile.extra_app_id);

                    // is_installed is only ever set to true here, never reset to false.
                    if (WasWrapper.IsInstalledApp(itemTile.extra_app_id))
                    {
                        itemTile.is_installed = true;
                    }

                    if (IsDuplicated(itemTile.extra_app_id))
                    {
                        AppsCommonLogger.Error(itemTile.extra_app_id + " has already added into section. no need add it again");
                        // Undoes the increment so positions stay contiguous: ids A, B, A, C get
                        // positions 1, 2, 3, with the second A skipped.
                        idx--;
                        continue;
                    }

                    editorChoiceCategroy.sectionData0.Add(itemTile);
                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(itemTile.extra_app_id, AppVisible.AppShown);
                }

                AppsCommonLogger.Error("editorChoiceCategroy.sectionData0.Count : " + editorChoiceCategroy.sectionData0.Count);
            }
            catch (Exception exp)
            {
                AppsCommonLogger.Error(exp.ToString());
            }
        }

        /// <summary>
        /// Linear scan of sectionData0 by extra_app_id; true on the first match.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            // check already added app.
            foreach (var appdata in editorChoiceCategroy.sectionData0)
            {
                if (appdata.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid");
                    return true;
                }
            }

            return false;
        }
    }
}
