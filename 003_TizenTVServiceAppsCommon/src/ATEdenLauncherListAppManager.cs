/*
 * Tracks which app ids are placed on the launcher home screen and raises an event for each app
 * that was added or removed. Init reads every category's app list once into a saved set and
 * subscribes to vconf change notifications for five launcher list keys. Each notification re-reads
 * the category list into a fresh set and compares it with the saved set. It then toggles the saved
 * set to match and invokes OnEdenLauncherListAppChangedEvent once per changed id. The bInited flag
 * decides which of the two static dictionaries the parsing code fills, so reads before and after
 * Init land in different sets.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.AppsCommon
{
    public class ATEdenLauncherListAppManager
    {
        /// <summary>
        /// Handlers receive one changed app id as a string, and the argument does not say whether
        /// the app was added or removed.
        /// </summary>
        public delegate void ATEdenLauncherListAppChangedDelegate(object obj);
        public event ATEdenLauncherListAppChangedDelegate OnEdenLauncherListAppChangedEvent;

        /// <summary>
        /// Created when the class is first accessed, so Instance never returns null.
        /// </summary>
        private static ATEdenLauncherListAppManager instance = new ATEdenLauncherListAppManager();
        public static ATEdenLauncherListAppManager Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// False until Init's first read completes. AddCategoryAppToDic uses it to send parsed ids
        /// to the saved set before Init and to curHomeAppDict after.
        /// </summary>
        private bool bInited = false;
        /// <summary>
        /// Last known set of home-screen app ids, used as a set with each value equal to its key.
        /// Init seeds it, and every change check brings it up to date.
        /// </summary>
        private static Dictionary<string, string> ATEdenLauncherListAppDict = new Dictionary<string, string>();
        /// <summary>
        /// Fresh snapshot of home-screen app ids, cleared and rebuilt by every GetChangedAppInHome
        /// call.
        /// </summary>
        private static Dictionary<string, string> curHomeAppDict = new Dictionary<string, string>();

        /// <summary>
        /// Only the first call seeds the saved set and registers the callbacks, so repeated calls
        /// do not double the notifications. Any exception from GetHomeCategoryList escapes Init
        /// before the flag is set or any callback is registered.
        /// </summary>
        public void Init()
        {
            AppsCommonLogger.Error("");
            if (!bInited)
            {
                // Drops anything put into the saved set by calls made before Init, such as
                // GetChangedAppInHome, so the baseline is only this read.
                ATEdenLauncherListAppDict.Clear();

                //get current appId installed on basic launcher
                GetHomeCategoryList();

                // Must follow the baseline read, because from here on parsed ids go to
                // curHomeAppDict instead of the saved set.
                bInited = true;

                //daemon notify
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, new VconfCallBack(this.OnEdenLauncherListChange), null);
                // All five keys share one handler, which rescans every category rather than only
                // the one whose key changed.
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST, new VconfCallBack(this.OnEdenLauncherListChange), null);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST, new VconfCallBack(this.OnEdenLauncherListChange), null);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST, new VconfCallBack(this.OnEdenLauncherListChange), null);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST, new VconfCallBack(this.OnEdenLauncherListChange), null);
            }
        }

        //When home screenUn installs an app or installs an app,daemon will send a notification to tvService and tvBasicLauncher
        //At this time tvService acquires installed applications
        //1. Collect the changed apps
        //2. Send the information of the collected apps to the corresponding stream.
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Error("There is app change in Launcher list, need update LongPress Menu.");
            // Exceptions from the rescan or from event handlers are caught and logged, so none
            // escape the vconf callback. A handler that throws stops delivery of the remaining ids
            // for that notification.
            try
            {
                //Collect the changed apps
                List<String> changedApplist = GetChangedAppInHome();
                AppsCommonLogger.Error("changedApplist.Count :" + changedApplist.Count.ToString());

                //Send the information of the collected apps to the corresponding stream.
                if (changedApplist != null && changedApplist.Count > 0)
                {
                    foreach (string changedAppId in changedApplist)
                    {
                        AppsCommonLogger.Error("changedAppId :" + changedAppId);
                        if (changedAppId != null)
                        {
                            // Invoked once per id: removed ids first, then added ids, in the order
                            // GetChangedAppInHome built the list.
                            OnEdenLauncherListAppChangedEvent?.Invoke(changedAppId);
                        }
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                AppsCommonLogger.Error("Exception Happen! e = " + ex.Message);
            }
        }

        /// <summary>
        /// 
        /// This funtion is to find the changed apps 
        ///        1. Get current apps list 
        ///        2. Compare with last time saved list to find out the changed apps 
        ///        3. Store the change apps list into a dictionary.
        /// </summary>
        public List<String> GetChangedAppInHome()
        {
            // Expects Init to have run. Before it, the rescan below fills the saved set instead
            // and curHomeAppDict stays empty, so every saved id would be reported as removed.
            curHomeAppDict.Clear();
            GetHomeCategoryList();

            List<String> changedApplist = new List<String>();

            //The changed apps is in ATEdenLauncherListAppDict, but not in curHomeAppDict
            AppsCommonLogger.Error("ATEdenLauncherListAppDict.Count :" + ATEdenLauncherListAppDict.Count.ToString());
            // Example: saved {A, B} and current {B, C} give A from this loop and C from the next,
            // so the list is [A, C].
            foreach (KeyValuePair<string, string> kvp in ATEdenLauncherListAppDict)
            {
                string appId = kvp.Key;
                if (!curHomeAppDict.ContainsKey(appId))
                {
                    AppsCommonLogger.Error(appId + " has removed from launcheList");
                    changedApplist.Add(appId);
                }
            }

            //The changed apps is in curHomeAppDict, but not in ATEdenLauncherListAppDict
            AppsCommonLogger.Error("curHomeAppDict.Count :" + curHomeAppDict.Count.ToString());
            foreach (KeyValuePair<string, string> kvp in curHomeAppDict)
            {
                string appId = kvp.Key;
                if (!ATEdenLauncherListAppDict.ContainsKey(appId))
                {
                    AppsCommonLogger.Error(appId + " has added to launcheList");
                    changedApplist.Add(appId);
                }
            }

            // Toggling each changed id makes the saved set equal the current one. In the example,
            // A is present and removed, and C is absent and added, leaving {B, C}.
            UpdateSavedATEdenLauncherListDic(changedApplist);

            return changedApplist;
        }

        /// <summary>
        /// Relies on the list holding each id at most once, which the symmetric difference built by
        /// GetChangedAppInHome ensures. An id listed twice would be toggled back.
        /// </summary>
        private void UpdateSavedATEdenLauncherListDic(List<String> changedApplist)
        {
            AppsCommonLogger.Error("");
            if (changedApplist != null && changedApplist.Count > 0)
            {
                foreach (string appId in changedApplist)
                {
                    if (ATEdenLauncherListAppDict.ContainsKey(appId)) //remove the same app.
                    {
                        AppsCommonLogger.Error("Remove " + appId);
                        ATEdenLauncherListAppDict.Remove(appId);
                    }
                    else
                    {
                        AppsCommonLogger.Error("Add " + appId);
                        ATEdenLauncherListAppDict.Add(appId, appId);
                    }
                }
            }
        }

        /// <summary>
        /// get apps list from basic launcher home
        /// </summary>
        private void GetHomeCategoryList()
        {
            // Reads the home category list, whose category ids each select the launcher list key
            // that holds that category's apps. Exceptions from parsing are not caught in this
            // method.
            string appDataString = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_CATEGORY_LIST, true);
            if (appDataString != null)
            {
                LitJson.JsonData rootInfoJson = LitJson.JsonMapper.ToObject(appDataString);
                if (null != rootInfoJson && null != rootInfoJson["categories"])
                {
                    LitJson.JsonData appDataJsonArray = rootInfoJson["categories"];
                    if (null != appDataJsonArray)
                    {
                        AppsCommonLogger.Error("list count = " + appDataJsonArray.Count.ToString());
                        // Categories are visited in array order, and AddToDictionary keeps an id
                        // that appears in several categories only once.
                        for (int i = 0; i < appDataJsonArray.Count; ++i)
                        {
                            LitJson.JsonData appInfoJson = appDataJsonArray[i];
                            if (null != appInfoJson && null != appInfoJson["id"])
                            {
                                AppsCommonLogger.Error("category id:" + appInfoJson["id"]?.ToString());
                                GetAppListForCategory(appInfoJson["id"].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// get every category's app list from basic launcher databases.
        /// </summary>
        /// <param name="category"></param>
        private void GetAppListForCategory(string category)
        {
            // Maps a category id to its launcher list key. The paired game ids share one key, as
            // do the paired lifeplus ids, and any other id contributes no apps.
            switch (category)
            {
                case "d/media.category":
                    {
                        string strAppList = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, true);
                        AddCategoryAppToDic(strAppList);
                        break;
                    }
                case "d/work.category":
                    {
                        string strAppList = VconfWrapper.GetString(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST, true);
                        AddCategoryAppToDic(strAppList);
                        break;
                    }
                case "d/game.cnaot.category":
                case "d/game.category":
                    {
                        string strAppList = VconfWrapper.GetString(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST, true);
                        AddCategoryAppToDic(strAppList);
                        break;
                    }
                case "d/lifeplus.aot.category":
                case "d/lifeplus.category":
                    {
                        string strAppList = VconfWrapper.GetString(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST, true);
                        AddCategoryAppToDic(strAppList);
                        break;
                    }
                case "d/art.category":
                    {
                        string strAppList = VconfWrapper.GetString(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST, true);
                        AddCategoryAppToDic(strAppList);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// split app list string 
        /// </summary>
        /// <param name="cateogryAppList"></param>
        private void AddCategoryAppToDic(string cateogryAppList)
        {
            // A parse failure stops this category partway but keeps the ids already added. Other
            // categories are still read through their own calls.
            try
            {
                // A null list adds nothing, so the change check treats every app of that category
                // as gone.
                if (cateogryAppList == null)
                {
                    AppsCommonLogger.Error("cateogryAppList is null, just return. ");
                    return;
                }

                // Expected shape is an object whose app_layer holds a list array of objects, each
                // with an id field.
                LitJson.JsonData rootInfoJson = LitJson.JsonMapper.ToObject(cateogryAppList);
                if (null != rootInfoJson && null != rootInfoJson["app_layer"])
                {
                    LitJson.JsonData appLayerJson = rootInfoJson["app_layer"];
                    if (null != appLayerJson && null != appLayerJson["list"])
                    {
                        int count = appLayerJson["list"].Count;
                        AppsCommonLogger.Error("Applist count = " + count.ToString());
                        for (int i = 0; i < count; i++)
                        {
                            LitJson.JsonData appInfoJson = appLayerJson["list"][i];
                            if (null != appInfoJson && null != appInfoJson["id"])
                            {
                                AppsCommonLogger.Error("app id:" + appInfoJson["id"]?.ToString());
                                string appId = appInfoJson["id"].ToString();
                                // Before Init, ids build the saved baseline. After it, they build
                                // the fresh snapshot that is compared against that baseline.
                                if (bInited)
                                {
                                    AddToDictionary(curHomeAppDict, appId);
                                }
                                else
                                {
                                    AddToDictionary(ATEdenLauncherListAppDict, appId);
                                }
                            }
                        }
                    }
                }

            }
            catch (global::System.Exception ex)
            {
                AppsCommonLogger.Error("Exception Happen! e = " + ex.Message);
            }
        }

        /// <summary>
        /// The dictionary is used as a set: the value repeats the key, and a duplicate id is logged
        /// and ignored instead of throwing.
        /// </summary>
        private void AddToDictionary(Dictionary<string, string> dic, string appId)
        {
            if (!dic.ContainsKey(appId))
            {
                dic.Add(appId, appId);
            }
            else
            {
                AppsCommonLogger.Error(appId + " has already added in dic."); ;
            }
        }

        private void RemoveFromDictionary(Dictionary<string, string> dic, string appId)
        {
            if (dic.ContainsKey(appId))
            {
                dic.Remove(appId);
            }
        }
    }
}
