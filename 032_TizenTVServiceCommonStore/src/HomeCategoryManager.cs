/*
 * Keeps an in-memory picture of the TV home screen's categories and answers store questions about
 * them. These cover which label to show on an add-to-category action, whether an app is already
 * placed there, and how to hand an app to a category. Init clears and refills two dictionaries
 * from vconf JSON: HomeCategoryDic, keyed by each entry's CategoryName, and SupportedCateDic, a
 * set of category ids listed for the current model. The lookups read only those dictionaries, so
 * Init has to run before them and again whenever the vconf data should be re-read.
 * GetTargetCategoryStr also asks the installed-app service for the app's own widget category and
 * falls back to the Home label whenever a category cannot be resolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Applications;
using System.Text;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One category entry, filled by GetHomeCategoryInfo from one property of the category_infos
    /// JSON object.
    /// </summary>
    public class HomeCategoryInfo
    {
        public string CategoryKey { get; set; }
        public string CategoryName { get; set; }
        public string ProcessName { get; set; }
        public string MenuSID { get; set; }
        public string LauncherVconf{ get; set; }
        /// <summary>
        /// Holds the JSON MenuSID value, which GetTranslatedText returns as the category name
        /// placed into the add-to-category text.
        /// </summary>
        public string TranslatedStr{ get; set; }
    }

    public class HomeCategoryManager
    {
        /// <summary>
        /// Created eagerly once per process; the private constructor only logs, so the dictionaries
        /// stay empty until Init runs.
        /// </summary>
        private static HomeCategoryManager instance = new HomeCategoryManager();
        public static HomeCategoryManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Keyed by CategoryName rather than CategoryKey, so every lookup below must be given the
        /// category name as it appears in the vconf JSON.
        /// </summary>
        public Dictionary<string, HomeCategoryInfo> HomeCategoryDic = new Dictionary<string, HomeCategoryInfo>();

        /// <summary>
        /// Used as a set: each key maps to itself, holding the category ids the current model
        /// supports.
        /// </summary>
        private Dictionary<string, string> SupportedCateDic = new Dictionary<string, string>();

        private HomeCategoryManager()
        {
            AppsLogger.LogError();
        }

        /// <summary>
        /// Clearing first keeps categories removed from vconf from lingering; the home parse
        /// catches its own errors, but an exception from the supported-category parse leaves Init
        /// and reaches the caller.
        /// </summary>
        public void Init()
        {
            HomeCategoryDic.Clear();
            SupportedCateDic.Clear();
            GetHomeCategoryInfo();
            GetSupportedCategoryInCurrentModel();
        }

        public bool IsHomeCategoryVconfExist()
        {
            // Reads vconf on every call rather than a cached copy, so it reflects the current
            // value; null or empty counts as missing.
            if (string.IsNullOrEmpty(VconfWrapper.GetString(CommonDefines.DB_HOME_CATEGORYINFO)))
            {
                AppsLogger.LogError("vconf of DB_HOME_CATEGORYINFO doesn't exist or has no value");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each property name of category_infos becomes CategoryKey and its value supplies the
        /// other fields. A later entry with the same CategoryName replaces the earlier one. Any
        /// exception, such as a null CategoryName used as a dictionary key, is logged and ends the
        /// parse, keeping the entries already added. The returned string is always null; the result
        /// is the filled dictionary.
        /// </summary>
        private string GetHomeCategoryInfo()
        {
            try
            {
                if (IsHomeCategoryVconfExist())
                {
                    JsonData jsonObj = JsonMapper.ToObject(VconfWrapper.GetString(CommonDefines.DB_HOME_CATEGORYINFO));
                    if (jsonObj != null)
                    {
                        JsonData jsonCategoryItems = jsonObj["category_infos"];
                        if(jsonCategoryItems != null)
                        {
                            AppsLogger.LogError("categoryItems.Count = " + jsonCategoryItems.Count);
                            foreach (KeyValuePair<string, JsonData> item in (IEnumerable)jsonCategoryItems)
                            {
                                string categoryKey = item.Key;
                                JsonData categoryValue = item.Value;

                                if(categoryValue != null)
                                {
                                    AppsLogger.LogError("categoryKey :" + categoryKey + ",categoryValue = " + categoryValue);
                                    HomeCategoryInfo info = new HomeCategoryInfo();
                                    info.CategoryKey = categoryKey;
                                    info.CategoryName = categoryValue["CategoryName"]?.ToString();
                                    info.ProcessName = categoryValue["ProcessName"]?.ToString();
                                    info.LauncherVconf = categoryValue["LauncherVconf"]?.ToString();
                                    info.TranslatedStr = categoryValue["MenuSID"]?.ToString();

                                    if (HomeCategoryDic.ContainsKey(info.CategoryName))
                                    {
                                        AppsLogger.LogError("cur category already exists,just update value.");
                                        HomeCategoryDic[info.CategoryName] = info;
                                    }
                                    else
                                    {
                                        HomeCategoryDic.Add(info.CategoryName, info);
                                    }
                                }
                            }
                            AppsLogger.LogError("HomeCategoryDic = " + HomeCategoryDic.Count);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppsLogger.LogError("GetHomeCategoryInfo, Exception = " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Null is rejected before ContainsKey, because Dictionary throws on a null key; a null
        /// category therefore counts as unsupported.
        /// </summary>
        private bool IsCategorySupportedOnCurrentModel(string widgetCategory)
        {
            if (widgetCategory != null && SupportedCateDic.ContainsKey(widgetCategory))
            {
                return true;
            }
            AppsLogger.LogError(widgetCategory + " doesn't supported on current model");
            return false;
        }

        /// <summary>
        /// Reads the categories array, where each element is an object with an id. Elements with no
        /// id are skipped, and duplicate ids collapse into one key. There is no try/catch here, so
        /// malformed JSON propagates to Init.
        /// </summary>
        private void GetSupportedCategoryInCurrentModel()
        {
            JsonData jsonObj = JsonMapper.ToObject(VconfWrapper.GetString(CommonDefines.DB_EDEN_CATEGORY_LIST));
            if (jsonObj != null && jsonObj["categories"] != null)
            {
                JsonData categoryItems = jsonObj["categories"];
                if (categoryItems != null)
                {
                    for (int idx = 0; idx < categoryItems.Count; idx++)
                    {
                        JsonData item = categoryItems[idx];
                        if (item != null && item["id"] != null)
                        {
                            string categoryKey = item["id"]?.ToString();
                            if (SupportedCateDic.ContainsKey(categoryKey))
                            {
                                AppsLogger.LogError("cur category already exists,just update value.");
                                SupportedCateDic[categoryKey] = categoryKey;
                            }
                            else
                            {
                                SupportedCateDic.Add(categoryKey, categoryKey);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches against CategoryName keys, not the CategoryKey property names from the JSON.
        /// </summary>
        public bool IsCategoryExistOnHomeCatVconf(string widgetCategory)
        {
            if (widgetCategory != null && HomeCategoryDic.ContainsKey(widgetCategory))
            {
                return true;
            }
            AppsLogger.LogError(widgetCategory + " doesn't exist on Home categoryinfo vconf");
            return false;
        }

        /// <summary>
        /// Returns null for a null or unknown name, so callers must null-check the result.
        /// </summary>
        public HomeCategoryInfo GetCategoryInfo(string categoryKey)
        {
            HomeCategoryInfo ret = null;
            if (categoryKey != null && HomeCategoryDic.ContainsKey(categoryKey))
            {
                return HomeCategoryDic[categoryKey];
            }
            return ret;
        }

        /// <summary>
        /// Yields an empty string for a null or unknown category, otherwise the stored entry's
        /// MenuSID.
        /// </summary>
        private string GetOSDId(string appWidgetCategory)
        {
            string menuSId = "";
            if (appWidgetCategory != null && IsCategoryExistOnHomeCatVconf(appWidgetCategory))
            {
                menuSId = HomeCategoryDic[appWidgetCategory].MenuSID;
            }
            return menuSId;
        }

        /// <summary>
        /// Yields an empty string for a null or unknown category, otherwise the stored
        /// TranslatedStr.
        /// </summary>
        private string GetTranslatedText(string appWidgetCategory)
        {
            string translatedStr = "";
            if(appWidgetCategory != null && IsCategoryExistOnHomeCatVconf(appWidgetCategory))
            {
                translatedStr = HomeCategoryDic[appWidgetCategory].TranslatedStr;
            }
            AppsLogger.LogError("translatedStr :" + translatedStr);
            return translatedStr;
        }

        /// <summary>
        /// Builds the localized add-to-category label by filling {0} of one resource template. When
        /// the app is installed, the category reported by the app service replaces the one passed
        /// in. That category names its own entry only if vconf exists and the model supports it;
        /// every other case gets the Home main text. Example: a supported category whose
        /// TranslatedStr is empty also gets the Home text.
        /// </summary>
        public string GetTargetCategoryStr(string appWidgetCategory, string appId)
        {
            StringBuilder retSb = new StringBuilder("");
            if (appId == null || appWidgetCategory == null)
            {
                return retSb.ToString();
            }
            try
            {
                AppsLogger.LogError("appId :" + appId + ", appWidgetCategory :" + appWidgetCategory);
                if (appId != null && WasWrapper.IsInstalledApp(appId))
                {
                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        string wasWgtCate = appInfo["app_widget_category"]?.ToString();
                        // If the app info has no widget category, wasWgtCate is null, Equals(null)
                        // is false, and appWidgetCategory becomes null. The support check then
                        // fails and the Home label is used.
                        if (!appWidgetCategory.Equals(wasWgtCate))
                        {
                            appWidgetCategory = wasWgtCate;
                        }
                        AppsLogger.LogError("wasWgtCate :" + wasWgtCate + ", final appWidgetCategory :" + appWidgetCategory);
                    }
                }
                if (IsHomeCategoryVconfExist() && IsCategorySupportedOnCurrentModel(appWidgetCategory))
                {
                    // This category skips the lookup and always gets the fixed name Daily+.
                    if (appWidgetCategory.Equals("d/lifeplus.category"))
                    {
                        retSb.Append(StoreResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", "Daily+"));
                    }
                    else
                    {
                        string translatedStr = GetTranslatedText(appWidgetCategory);
                        if (string.IsNullOrEmpty(translatedStr))
                        {
                            retSb.Append(StoreResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", StoreResources.GetText("COM_SID_HOME_M_MAIN")));
                        }
                        else
                        {
                            retSb.Append(StoreResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", translatedStr));
                        }
                    }
                }
                else
                {
                    retSb.Append(StoreResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", StoreResources.GetText("COM_SID_HOME_M_MAIN")));
                }
            }
            catch (Exception ex)
            {
                // After an exception the builder may still be empty, so the caller can receive an
                // empty string.
                AppsLogger.LogError("Exception Happen! ex = " + ex);
            }
            AppsLogger.LogError("finalStr = " + retSb.ToString());
            return retSb.ToString();
        }

        /// <summary>
        /// Returns false only when the category is known and appId is found in that category's
        /// launcher list. Null arguments, unknown categories and exceptions all give true.
        /// </summary>
        public bool IsAvailableAddToCategory(string appWgtCategory, string appId)
        {
            AppsLogger.LogError();
            if (appId == null || appWgtCategory == null)
            {
                return true;
            }
            try
            {
                HomeCategoryInfo catItem = GetCategoryInfo(appWgtCategory);
                
                if(catItem != null)
                {
                    // LauncherVconf names another vconf key, and its value is the launcher list
                    // that FindAppInHome searches for appId.
                    string curCategoryVconf = VconfWrapper.GetString(catItem.LauncherVconf);
                    if (CommonOperation.FindAppInHome(appId, curCategoryVconf))
                    {
                        AppsLogger.LogError("Find this app in " + appWgtCategory + " Launcher list,  just return!");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsLogger.LogError("Exception Happen! ex = " + ex);
            }
            AppsLogger.LogError("end");
            return true;
        }

        /// <summary>
        /// Does nothing for null arguments or an unknown category; exceptions are logged and not
        /// rethrown.
        /// </summary>
        public void AddAppToHomeCategory(string appWgtCategory, string appId)
        {
            AppsLogger.LogError();
            if (appId == null || appWgtCategory == null)
            {
                return;
            }
            try
            {
                HomeCategoryInfo catItem = GetCategoryInfo(appWgtCategory);
                if (catItem != null)
                {
                    string homeProcessName = catItem.ProcessName;
                    string categoryToLaunch = catItem.CategoryName;

                    Dictionary<string, string> launchParam = new Dictionary<string, string>();
                    // switch_page carries the CategoryName, which tells the home app which page to
                    // open.
                    launchParam.Add("switch_page", categoryToLaunch);

                    string homeId;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOME_ID, out homeId);
                    AppsLogger.LogError("homeId :" + homeId);
                    // Home is launched first, and only afterwards is the add request sent to the
                    // category's own process.
                    AppLauncher.LaunchApp(homeId, launchParam, false);

                    Dictionary<string, string> extraArgs = new Dictionary<string, string>();
                    extraArgs.Add("addToHomeType", "app");
                    extraArgs.Add("addToHomeId", appId);

                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = homeProcessName;
                    // When ExtraData is null the request is still sent, only without the
                    // addToHomeType and addToHomeId arguments.
                    if(appControl.ExtraData != null)
                    {
                        foreach(KeyValuePair<string, string> pair in extraArgs)
                        {
                            appControl.ExtraData.Add(pair.Key, pair.Value);
                        }
                    }
                    AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.LogError("Exception Happen! ex = " + ex);
            }
            AppsLogger.LogError("end");
        }
    }
}
