/*
 * Keeps the "my apps" list of a TV store in step with the device's installed-app list from
 * WasWrapper, and keeps the user's saved order of that list in a vconf string. GetAppList builds
 * the installed list in one of two ways: the comma-separated id order saved under
 * DB_APPSTORE_APP_CACHE, with unknown apps added at the end, or, when nothing is saved, the
 * 200–299 app_index block first. UpdateCollection compares that list with the models held by
 * BaseCollection, removes and inserts models, and can also reorder them, then reports the changes
 * through AppModelContainer and EventMediator. The collection holds ids in reverse of the saved
 * order, because new models go in at index 0; SaveCacheData reverses them back before saving.
 * Install, uninstall, download, USB storage and vconf events drive these updates, and the
 * singleton constructor registers for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Multimedia.Vision;
using static Tizen.TV.System.Vconf;
using LitJson;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

using Tizen.TV.Network;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Tizen.TV.Service.CommonStore
{
    public class MyAppsCollection : BaseCollection
    {
        /// <summary>
        /// Set by both the storage connect and disconnect events, and cleared once OnUsbAppChange
        /// has passed a change on to OnWasAppChange.
        /// </summary>
        private bool bUsbConnect;
        /// <summary>
        /// Index of the model removed most recently by any removal path; it stays -1 until the
        /// first removal.
        /// </summary>
        private int removedAppIndexInList = -1;

        /// <summary>
        /// Built eagerly and only once, so the constructor registers the event and vconf handlers a
        /// single time per process.
        /// </summary>
        static private MyAppsCollection instance = new MyAppsCollection();
        /// <summary>
        /// The private constructor only registers handlers. EVENT_UNINSTALL_START is routed to
        /// OnUninstallSuccess, so the model is removed when the uninstall starts.
        /// </summary>
        private MyAppsCollection()
        {
            EventMediator.On("EVENT_UNINSTALL_START", OnUninstallSuccess);
            EventMediator.On("EVENT_INSTALL_SUCCESS", OnInstallSuccess);
            EventMediator.On("EVENT_DOWNLOAD_CANCELED", OnInstallCanceled);
            EventMediator.On("EVENT_DOWNLOAD_FAILED", OnInstallFailed);
            EventMediator.On("EVENT_INSTALL_FAILED", OnInstallFailed);
            EventMediator.On("EVENT_WAS_APP_CHANGE", OnWasAppChange);


            // Both storage events go to the same handler. It only sets a flag, and the refresh
            // happens later when MEMORY_WAS_APP_CHANGE changes.
            EventMediator.On("EVENT_CONNECT_STORAGE", OnUsbConnectChange);
            EventMediator.On("EVENT_DISCONNECT_STORAGE", OnUsbConnectChange);

            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnUsbAppChange, null);

            //From setting backup store
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_APPSTORE_APP_CACHE, UpdateSettingList, null);
        }
        public static MyAppsCollection Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Other code can read which row was just removed, and can also overwrite the value.
        /// </summary>
        public int RemovedAppIndexInList
        {
            get { return removedAppIndexInList; }
            set { removedAppIndexInList = value; }
        }
        /// <summary>
        /// Runs as a vconf callback when the saved order key changes, and is the only caller that
        /// asks UpdateCollection to reorder existing models.
        /// </summary>
        public void UpdateSettingList(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool bSettingListMove = true;
            UpdateCollection(bSettingListMove);
        }

        /// <summary>
        /// Returns a JSON array of app objects or null. The saved order wins when present;
        /// otherwise items keep the order WasWrapper gave them. Items whose app_id or app_index is
        /// null are dropped only on the no-cache path.
        /// </summary>
        private JsonData GetAppList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData jsObj = null;
            // Uses the beta-test-aware list call when WAS offers it and falls back to the category
            // list view otherwise. Both results must carry an "applist" member.
            if (WasWrapper.IsWASMethodExist("GetAppListJson"))
            {
                AppsLogger.Log("Use new GetAppListJson to get BetaTest app.", AppsLogger.LogLevel.LOG_ERROR);
                jsObj = WasWrapper.GetAppListWithBetaTestApp();
            }
            else
            {
                AppsLogger.Log("Use original GetAppList", AppsLogger.LogLevel.LOG_ERROR);
                jsObj = WasWrapper.GetAppList(Tizen.TV.DownloadableApplications.APPFeature.CATEGORY, Tizen.TV.DownloadableApplications.APPViewMode.LIST);
            }

            if (null == jsObj)
            {
                AppsLogger.Log("GetAppList is null!", AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
            JsonData items = jsObj["applist"];
            AppsLogger.Log("wasItems.Count :" + items.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            //get cache item
            string strCacheItems = VconfWrapper.GetString(CommonDefines.DB_APPSTORE_APP_CACHE, true);
            AppsLogger.Log("cacheItems string :" + strCacheItems, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("cacheIstring size :" + strCacheItems.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            List<string> cacheItems;
            // An empty or missing saved string means no user order exists yet. Any other string is
            // split on commas with empty entries kept, so "a,,b" yields three ids.
            if (string.IsNullOrEmpty(strCacheItems))
            {
                cacheItems = null;
            }
            else
            {
                cacheItems = new List<string>(strCacheItems.Split(',', StringSplitOptions.None));
            }
            //if app cache not exist, just use was order of items
            if (null == cacheItems || 0 == cacheItems.Count)
            {
                AppsLogger.Log("cache data not exist", AppsLogger.LogLevel.LOG_ERROR);
                JsonData data = new JsonData();
                data["appList"] = new JsonData();
                data["appList"].SetJsonType(JsonType.Array);

                // Add new items (download app, index:200~299)
                foreach (JsonData item in items)
                {
                    if (item["app_id"] != null && item["app_index"] != null)
                    {
                        int resultForAppIndex = -1;
                        // A failed parse leaves the index at 0, so such an item falls outside
                        // 200–299 and ends up in the second pass.
                        int.TryParse(item["app_index"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out resultForAppIndex);

                        if (resultForAppIndex >= 200 && resultForAppIndex < 300)
                        {
                            data["appList"].Add(item);
                        }
                    }
                }
                //add the others , reorder all item by was index
                foreach (JsonData item in items)
                {
                    if (item["app_id"] != null && item["app_index"] != null)
                    {
                        int resultForAppIndex = -1;
                        int.TryParse(item["app_index"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out resultForAppIndex);
                        if (resultForAppIndex < 200 || resultForAppIndex >= 300)
                        {
                            data["appList"].Add(item);
                        }
                    }
                }


                CommonFunctions.PrintfWholeStr("reorderItems string = ", data?.ToString());
                return data["appList"];
            }

            //if app cache exist, reorder items to cache items order
            AppsLogger.Log("cache data exist", AppsLogger.LogLevel.LOG_ERROR);
            JsonData newItems = new JsonData();
            newItems["appList"] = new JsonData();
            newItems["appList"].SetJsonType(JsonType.Array);
            List<string> addedApps = new List<string>();
            addedApps.Clear();
            //copy item as cache items order
            if (null != cacheItems && 0 != cacheItems.Count)
            {
                // The outer loop walks the saved ids, so the output follows the saved order.
                // addedApps stops a repeated saved id or a repeated WAS entry from being added
                // twice.
                foreach (string cacheItemId in cacheItems)
                {
                    foreach (JsonData item in items)
                    {
                        if (null != item["app_id"] && null != cacheItemId && item["app_id"].ToString() == cacheItemId && !addedApps.Contains(item["app_id"].ToString()))
                        {
                            // Netflix is left out while CheckNetflixVisible is false, even if it
                            // is in the saved order. The no-cache path above does not filter it;
                            // UpdateCollection and Parse filter it later.
                            if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
                            {
                                AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                                continue;
                            }
                            newItems["appList"].Add(item);
                            addedApps.Add(item["app_id"].ToString());
                        }
                    }
                }
            }

            //copy new item in was
            foreach (JsonData item in items)
            {
                if (item["app_id"] != null && !cacheItems.Contains(item["app_id"].ToString()))
                {
                    AppsLogger.Log(item["app_title"].ToString() + " is new app", AppsLogger.LogLevel.LOG_ERROR);
                    if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
                    {
                        AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                        continue;
                    }
                    newItems["appList"].Add(item);
                }
            }
            CommonFunctions.PrintfWholeStr("newItems string = ", newItems?.ToString());
            AppsLogger.Log("addedApps.count:" + addedApps.Count.ToString() + ", newItems.Count :" + newItems["appList"].Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return newItems["appList"];
        }
        /// <summary>
        /// Syncs the models with GetAppList in three steps: remove, add, then reorder when isMoved
        /// is true. It notifies listeners only when one of those steps changed something.
        /// </summary>
        private void UpdateCollection(bool isMoved = false)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData newItems = GetAppList();

            if (null == newItems)
            {
                return;
            }

            AppsLogger.Log("newItems.Count: " + newItems.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            List<object> dataList = GetDataList();
            AppsLogger.Log("dataList.Count: " + dataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);


            int i;
            bool bNeedUpdate = false;
            List<ChangeItem> changeAppList = new List<ChangeItem>();

            for (i = 0; i < dataList.Count; i++)
            {
                ListItemModel list_item_model = dataList[i] as ListItemModel;

                // An app that is still installing is kept even when WAS does not list it yet, so
                // the collection can hold a model for an install that is still in progress.
                if (list_item_model != null && !WasWrapper.IsInstallingApp(list_item_model.Id) && !IsExist(list_item_model.Id, newItems))
                {
                    AppsLogger.Log("remove data : id =" + list_item_model.Id + ",title = " + list_item_model.MainText, AppsLogger.LogLevel.LOG_ERROR);
                    removedAppIndexInList = i;
                    RemoveModel(i, true, 0);
                    // Steps back one place so the model that moved into slot i after the removal
                    // is checked too.
                    i--;
                    bNeedUpdate = true;
                    ChangeItem changeApp = new ChangeItem();
                    changeApp.appId = list_item_model.Id;
                    changeApp.changeType = CommonDefines.ChangeType.eRemove;
                    changeAppList.Add(changeApp);
                }
            }

            int newItemCount = newItems.Count;
            for (i = 0; i < newItemCount; ++i)
            {
                JsonData item = newItems[i];

                // Each installed app without a model gets a new one at index 0, so several new
                // apps end up in reverse of their order in newItems.
                if (!IsExist((string)item["app_id"], null, dataList, null))
                {
                    if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
                    {
                        AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                        continue;
                    }
                    ListItemModel app_model = new ListItemModel();
                    app_model.Id = item["app_id"]?.ToString();
                    app_model.MainText = item["app_title"]?.ToString();
                    app_model.limitedAge = item["app_age_limit"]?.ToString();
                    string appWidgetCategory = item["app_widget_category"]?.ToString();
                    // An empty or missing widget category falls back to "d/media.category". Parse
                    // uses the same default.
                    app_model.AppWidgeCategory = string.IsNullOrEmpty(appWidgetCategory) ? "d/media.category" : appWidgetCategory;

                    AppsLogger.Log("add new model data : id =" + app_model.Id + ",title = " + app_model.MainText + ",AppWidgeCategory :" + app_model.AppWidgeCategory, AppsLogger.LogLevel.LOG_ERROR);
                    InsertModel(0, app_model, true);

                    bNeedUpdate = true;
                    ChangeItem changeApp = new ChangeItem();
                    changeApp.appId = app_model.Id;
                    changeApp.changeType = CommonDefines.ChangeType.eAdd;
                    changeAppList.Add(changeApp);
                }
            }

            //Reordering
            if (isMoved && dataList?.Count > 0)
            {
                List<string> results = new List<string>();
                // Inserting at 0 reverses newItems so it matches the collection's reversed layout.
                // Saved "a,b,c" gives results c, b, a, which is the target order of the models.
                foreach (JsonData data in newItems)
                {
                    string resultStr = data["app_id"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(resultStr))
                    {
                        results.Insert(0, resultStr);
                    }
                }

                // newIndex is the target slot and currentIndex is the model's present slot. When
                // no model matches, itemModel stays null and the step is skipped.
                for (int newIndex = 0; newIndex < results.Count; newIndex++)
                {
                    string appId = results[newIndex];
                    int oldIndex = newIndex;

                    int currentIndex = 0;
                    ListItemModel itemModel = null;
                    foreach (ListItemModel model in dataList)
                    {
                        if (model?.Id == appId)
                        {
                            itemModel = model;
                            break;
                        }
                        currentIndex++;
                    }

                    AppsLogger.Log($"oldIndex = {currentIndex}, newIndex = {oldIndex}", AppsLogger.LogLevel.LOG_ERROR);

                    if (itemModel != null && oldIndex != -1 && oldIndex != currentIndex)
                    {
                        AppsLogger.Log("update order index of model : id =" + itemModel.Id + ",title = " + itemModel.MainText + ", new index = " + oldIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        // The list is read again after each move, so the next search sees the new
                        // positions. The moved model now sits at newIndex, and later steps only
                        // move other ids.
                        MoveModel(currentIndex, oldIndex);
                        dataList = GetDataList();

                        bNeedUpdate = true;
                        ChangeItem changeApp = new ChangeItem();
                        changeApp.appId = itemModel.Id;
                        // Entries for moved apps carry only the app id. Only the remove and add
                        // entries set a changeType.
                        changeAppList.Add(changeApp);
                    }
                }
            }

            // AppModelContainer is updated before EVENT_APP_NUMBER_CHANGE is triggered, and both
            // receive the same change list.
            if (bNeedUpdate)
            {
                AppsLogger.Log("event app change", AppsLogger.LogLevel.LOG_ERROR);
                AppModelContainer.UpdateAppModel(changeAppList);
                EventMediator.Trigger("EVENT_APP_NUMBER_CHANGE", changeAppList);
            }
        }

        /// <summary>
        /// Returns true when appId is found in any of the sources passed in. Null sources are
        /// skipped, so with all of them null the result is false. The cache source is read through
        /// its "appList" member.
        /// </summary>
        private bool IsExist(string appId, JsonData jsObj = null, List<object> dataList = null, JsonData cacheItem = null)
        {
            bool bExsit = false;

            if (null != jsObj)
            {
                foreach (JsonData jsData in jsObj)
                {
                    if (null != (string)jsData["app_id"] && (string)jsData["app_id"] == appId)
                    {
                        bExsit = true;
                        break;
                    }
                }
            }

            if (null != dataList)
            {
                foreach (ListItemModel model in dataList)
                {
                    if (null != model.Id && appId == model.Id)
                    {
                        bExsit = true;
                        break;
                    }
                }
            }

            if (null != cacheItem)
            {
                foreach (JsonData item in cacheItem["appList"])
                {
                    if (null != item["app_id"] && appId == item["app_id"].ToString())
                    {
                        bExsit = true;
                        break;
                    }
                }
            }
            return bExsit;
        }

        /// <summary>
        /// Builds the saved-order string from the current models by reversing them and dropping
        /// repeated ids, keeping the first occurrence. It writes to vconf only when
        /// bSettingListMove is true.
        /// </summary>
        public void SaveCacheData(bool bSettingListMove = false)
        {
            AppsLogger.Log("SaveCacheData start.", AppsLogger.LogLevel.LOG_ERROR);
            List<string> dataList = new List<string>();
            List<string> settingItems = new List<string>();

            foreach (ListItemModel model in GetDataList())
            {
                dataList.Add(model.Id);
            }
            // Reversing undoes the index-0 insert layout. Models c, b, a become "a,b,c".
            dataList.Reverse();

            foreach (string iter in dataList)
            {
                if (!settingItems.Contains(iter))
                {
                    settingItems.Add(iter);
                }
            }

            AppsLogger.Log("count after :" + settingItems.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only "MyApp page reordering" call this function to save settingItems
            if (bSettingListMove)
            {
                AppsLogger.Log("SettingListMove", AppsLogger.LogLevel.LOG_ERROR);
                string strCacheItems = string.Join(",", settingItems);
                CommonFunctions.PrintfWholeStr("settingItems string = ", strCacheItems);
                // The constructor watches this key, so a change to the saved order here leads to
                // UpdateSettingList and a reorder pass.
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, strCacheItems);
            }
            AppsLogger.Log("SaveCacheData end.", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Loads the installed list and hands it to Parse, which either builds the models or runs a
        /// sync.
        /// </summary>
        public void Fetch()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData items = GetAppList();
            Parse(items);
            WasWrapper.GetEmanualId();
        }
        /// <summary>
        /// Clears all models before Fetch, so Parse normally takes its path that builds the list
        /// from scratch. Listeners then get EVENT_UPDATE_MAIN_DOWNLOAD_LIST.
        /// </summary>
        public void Refresh()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int listCountBeforeRefresh = GetDataList().Count;

            AppsLogger.Log("clear all data", AppsLogger.LogLevel.LOG_ERROR);
            RemoveAllData();
            ClearAll();

            Fetch();

            AppsLogger.Log("listCountBeforeRefresh : " + listCountBeforeRefresh.ToString() + ",dataList.count: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", null);
        }

        /// <summary>
        /// Any exception is logged and swallowed, and the return value is always 0. A null items
        /// does nothing.
        /// </summary>
        private int Parse(JsonData items)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (items != null)
                {
                    AppsLogger.Log("items.Count:" + items.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("items:" + items.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("this.DataList.Count:" + DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    if (DataList.Count > 0)
                    {
                        CommonFunctions.PrintfWholeStr("DataList string = ", DataList?.ToString());

                        // When models already exist, the items passed in are not used.
                        // UpdateCollection calls GetAppList again and syncs against that fresh
                        // list.
                        UpdateCollection(false);
                    }
                    else
                    {
                        // Each item is inserted at index 0, so the first item of the list ends up
                        // last in the collection.
                        foreach (JsonData item in items)
                        {
                            if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
                            {
                                AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                                continue;
                            }
                            ListItemModel app_model = new ListItemModel();
                            app_model.Id = item["app_id"]?.ToString();
                            app_model.MainText = item["app_title"]?.ToString();
                            app_model.limitedAge = item["app_age_limit"]?.ToString();
                            string appWidgetCategory = item["app_widget_category"]?.ToString();
                            app_model.AppWidgeCategory = string.IsNullOrEmpty(appWidgetCategory) ? "d/media.category" : appWidgetCategory;

                            AppsLogger.Log("model data : id =" + app_model.Id + ",title = " + app_model.MainText + ",limitedAge = " + app_model.limitedAge + ",AppWidgeCategory :" + app_model.AppWidgeCategory, AppsLogger.LogLevel.LOG_ERROR);
                            // An empty id is skipped. A null id passes this check.
                            if (app_model.Id != "")
                            {
                                InsertModel(0, app_model, true);
                            }
                            else
                            {
                                AppsLogger.Log("[MyAppsCollection] app_id is empty, skip", AppsLogger.LogLevel.LOG_ERROR);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return 0;
        }

        /// <summary>
        /// Refreshes the id, title and widget category of the existing model from GetAppInfo. It
        /// adds no model when none matches the event's appID.
        /// </summary>
        private void OnInstallSuccess(object obj)
        {
            AppsLogger.Log(obj as JsonData, AppsLogger.LogLevel.LOG_ERROR);

            JsonData item_data = obj as JsonData;
            if (item_data == null)
            {
                // Unexpected operation
                return;
            }

            ListItemModel app_model = null;
            List<object> dataList = GetDataList();

            AppsLogger.Log("datalist count before: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only the first model with the event's appID is updated.
            foreach (ListItemModel model in dataList)
            {
                if (model.Id == (string)item_data["appID"])
                {
                    app_model = model;
                    break;
                }
            }

            if (app_model != null)
            {
                JsonData appInfo = WasWrapper.GetAppInfo((string)item_data["appID"]);
                AppsLogger.Log("appInfo: " + appInfo?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (appInfo != null)
                {
                    app_model.Id = appInfo["app_id"]?.ToString();
                    app_model.MainText = appInfo["app_title"]?.ToString();
                    app_model.AppWidgeCategory = appInfo["app_widget_category"]?.ToString();
                }
            }

            AppsLogger.Log("datalist count after: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }
        /// <summary>
        /// Does nothing during a multi-app uninstall. Otherwise it tells the setting list about
        /// focus and data count around the removal.
        /// </summary>
        private void OnUninstallSuccess(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (!UninstallMgr.IsMultiUninstall)
            {
                EventMediator.Trigger("EVENT_SETTING_LIST_FOCUS", null);
                JsonData item_data = obj as JsonData;
                if (null != item_data)
                {
                    // Removes the model with notify flag 1 and also takes the app off the apps
                    // tab.
                    RemoveData((string)item_data["appID"]);
                    InstallWrapper.RemoveAppFromAppsTab((string)item_data["appID"]);
                }
                EventMediator.Trigger("EVENT_SETTING_CHECK_DATA_COUNT", null);
            }
        }

        /// <summary>
        /// A cancelled download removes the model only when the app is not installed; that check is
        /// done inside RemoveModelFromCollection.
        /// </summary>
        private void OnInstallCanceled(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveModelFromCollection(obj);
        }

        /// <summary>
        /// A failed download or install keeps the model of an app that is already installed, for
        /// example a failed update of an older version.
        /// </summary>
        private void OnInstallFailed(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData item_data = obj as JsonData;
            if (null != item_data && !WasWrapper.IsInstalledApp((string)item_data["appID"]))
            {
                RemoveModelFromCollection(obj);
            }
        }

        /// <summary>
        /// Removes only the first model that matches the event's appID, and only if the app is not
        /// installed. It records that model's index in removedAppIndexInList.
        /// </summary>
        private void RemoveModelFromCollection(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData item_data = obj as JsonData;
            if (item_data == null)
            {
                // Unexpected operation
                return;
            }

            AppsLogger.Log("datalist count before: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            //Remove model if user cancel or installation failed to old version app
            if (!WasWrapper.IsInstalledApp((string)item_data["appID"]))
            {
                // The count is read again on each pass, but the loop stops right after the single
                // removal anyway.
                for (int i = 0; i < GetDataList().Count; i++)
                {
                    ListItemModel model = GetModel(i) as ListItemModel;
                    if (model != null && model.Id == (string)item_data["appID"])
                    {
                        removedAppIndexInList = i;
                        RemoveModel(i, true, 0);
                        break;
                    }
                }
            }

            AppsLogger.Log("datalist count after: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        private void OnUsbConnectChange(object obj)
        {
            AppsLogger.Log("OnUsbConnectChange", AppsLogger.LogLevel.LOG_ERROR);
            bUsbConnect = true;
        }
        /// <summary>
        /// Vconf callback for MEMORY_WAS_APP_CHANGE. It acts only after a storage connect or
        /// disconnect event and handles one change per event.
        /// </summary>
        private void OnUsbAppChange(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("OnUsbAppChange bUsbConnect:" + bUsbConnect.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (bUsbConnect)
            {
                OnWasAppChange(null);
                bUsbConnect = false;
            }
        }

        /// <summary>
        /// Runs UpdateCollection while the sync state is one of the four listed ones. In any other
        /// state it runs only when obj's text is "AppRemoved".
        /// </summary>
        private void OnWasAppChange(object obj)
        {
            AppsLogger.Log("AppInstallType: " + obj?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            switch (SyncWrapper.GetAppSyncState())
            {
                case Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus.SCHEDULED:
                case Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus.SCHEDULED_IMMEDIATELY:
                case Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus.AGREEMENT_ACCEPT_PENDING:
                case Tizen.TV.DownloadableApplications.AppManager.AppSyncStatus.IN_PROGRESS:
                    {
                        // do nothing
                        break;
                    }
                default:
                    {
                        // A null obj, as sent by OnUsbAppChange, gives a null string here, so
                        // outside the listed sync states the update is skipped.
                        if (obj?.ToString() != "AppRemoved")
                        {
                            AppsLogger.Log("app sync not complete and not changed by uninstall", AppsLogger.LogLevel.LOG_ERROR);
                            return;
                        }
                        break;
                    }
            }


            UpdateCollection();
        }

        /// <summary>
        /// Skips a model whose id is already present, and otherwise inserts it at index 0 like
        /// every other add path.
        /// </summary>
        public void AddData(ListItemModel model)
        {
            List<object> dataList = GetDataList();
            AppsLogger.Log("AddData", AppsLogger.LogLevel.LOG_ERROR);
            foreach (ListItemModel data in dataList)
            {
                if (data.Id == model.Id)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            InsertModel(0, model, true);
        }

        /// <summary>
        /// Returns true when a model with this id is in the collection, and false otherwise,
        /// including for an empty collection.
        /// </summary>
        public bool ValidateAppidInDownloadList(string appID)
        {
            AppsLogger.Log("ValidateAppidInDownloadList appID :" + appID, AppsLogger.LogLevel.LOG_ERROR);
            List<object> dataList = GetDataList();

            foreach (ListItemModel data in dataList)
            {
                if (data.Id == appID)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first model with this id, using notify flag 1 unlike the flag 0 used by
        /// UpdateCollection, and records its index. An empty or null list returns at once.
        /// </summary>
        private void RemoveData(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);

            List<object> dataList = GetDataList();
            if (dataList == null || dataList.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < dataList.Count; i++)
            {
                ListItemModel data = dataList[i] as ListItemModel;
                if (data != null && appId == data.Id)
                {
                    AppsLogger.Log("Find index = " + i.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    removedAppIndexInList = i;
                    RemoveModel(i, true, 1);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes models from index 0 as many times as there were models at the start. The count
        /// check inside the loop stops early if the list runs out first.
        /// </summary>
        private void RemoveAllData()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            List<object> dataList = GetDataList();
            if (dataList == null || dataList.Count <= 0)
            {
                return;
            }

            int listCountBeforeRefresh = GetDataList().Count;
            AppsLogger.Log("listCountBeforeRefresh  = " + listCountBeforeRefresh.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            for (int i = 0; i < listCountBeforeRefresh; i++)
            {
                if (GetDataList().Count > 0)
                {
                    AppsLogger.Log("remove app data: " + i.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    RemoveModel(0, true, 1);
                }
            }
        }
    }
}
