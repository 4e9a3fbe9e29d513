/*
 * Keeps a process-wide view of home-screen categories and uses it to build the localized "add to
 * category" label and to hand an app over to a category's launcher. Init must run first. It clears
 * and refills one dictionary of category details from the DB_HOME_CATEGORYINFO JSON and one set of
 * model-supported ids from DB_EDEN_CATEGORY_LIST. Later lookups read these cached dictionaries,
 * apart from the vconf existence check and the launcher-list read, which go to vconf each time.
 * The static launch helpers look up the home package id and start it with a switch_page payload.
 */
using Tizen.Applications;
using LitJson;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Text;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Singleton created eagerly with the type. The private constructor only logs, so nothing is
    /// loaded until Init is called.
    /// </summary>
    public class ATHomeCategoryManager
    {
        /// <summary>
        /// Category details keyed by CategoryName, not by the JSON property name that ends up in
        /// CategoryKey. Init is the only method here that fills it, but it is public and callers
        /// can change it.
        /// </summary>
        public Dictionary<string, HomeCategoryInfo> HomeCategoryDic = new Dictionary<string, HomeCategoryInfo>();
        /// <summary>
        /// Ids of the categories the current model supports. Each entry's key and value are the
        /// same id.
        /// </summary>
        private Dictionary<string, string> SupportedCateDic = new Dictionary<string, string>();
        private static ATHomeCategoryManager instance = new ATHomeCategoryManager();

        public static ATHomeCategoryManager Instance
        {
            get
            {
                return instance;
            }
        }

        private ATHomeCategoryManager()
        {
            AppsCommonLogger.Error("");
        }

        /// <summary>
        /// Clears both caches before reloading, so a repeated Init drops categories no longer in
        /// vconf. A failure while loading details is caught and logged inside GetHomeCategoryInfo.
        /// An exception from the supported-list load is not caught here and reaches the caller.
        /// </summary>
        public void Init()
        {
            HomeCategoryDic.Clear();
            SupportedCateDic.Clear();

            GetHomeCategoryInfo();
            GetSupportedCategoryInCurrentModel();
        }

        /// <summary>
        /// Reads the vconf on every call rather than using the cache. Null and empty both count as
        /// missing.
        /// </summary>
        public bool IsHomeCategoryVconfExist()
        {
            if (string.IsNullOrEmpty(VconfWrapper.GetString(AppsCommonDefine.DB_HOME_CATEGORYINFO, true)))
            {
                AppsCommonLogger.Error("vconf of DB_HOME_CATEGORYINFO doesn't exist or has no value");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each property of the category_infos object becomes one entry: its name goes to
        /// CategoryKey and its value supplies the other fields. TranslatedStr is resolved once here
        /// from MenuSID, so the cached text only changes after another Init. Always returns null;
        /// the results go only into HomeCategoryDic.
        /// </summary>
        private string GetHomeCategoryInfo()
        {
            try
            {
                if (IsHomeCategoryVconfExist())
                {
                    JsonData json = JsonMapper.ToObject(VconfWrapper.GetString(AppsCommonDefine.DB_HOME_CATEGORYINFO, true));
                    if (json != null)
                    {
                        JsonData categoryItems = json["category_infos"];
                        if (categoryItems != null)
                        {
                            AppsCommonLogger.Error("categoryItems.Count = " + categoryItems.Count);
                            foreach (KeyValuePair<string, JsonData> item in categoryItems)
                            {
                                string key = item.Key;
                                JsonData value = item.Value;
                                if (value != null)
                                {
                                    AppsCommonLogger.Error("categoryKey :" + key + ",categoryValue = " + value);
                                    HomeCategoryInfo info = new HomeCategoryInfo();
                                    info.CategoryKey = key;
                                    info.CategoryName = value["CategoryName"]?.ToString();
                                    info.ProcessName = value["ProcessName"]?.ToString();
                                    info.LauncherVconf = value["LauncherVconf"]?.ToString();
                                    info.MenuSID = value["MenuSID"]?.ToString();
                                    info.TranslatedStr = string.IsNullOrEmpty(info.MenuSID) ? null : AppsLanguageResources.GetText(info.MenuSID);

                                    // Entries that share a CategoryName overwrite each other, so
                                    // the last one in the JSON wins. A missing CategoryName gives
                                    // a null key, and the dictionary call throws. The catch below
                                    // then ends the loop, keeping the entries added so far.
                                    if (HomeCategoryDic.ContainsKey(info.CategoryName))
                                    {
                                        AppsCommonLogger.Error("cur category already exists,just update value.");
                                        HomeCategoryDic[info.CategoryName] = info;
                                    }
                                    else
                                    {
                                        HomeCategoryDic.Add(info.CategoryName, info);
                                    }
                                }
                            }
                            AppsCommonLogger.Error("HomeCategoryDic = " + HomeCategoryDic.Count);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Depends on Init having filled SupportedCateDic. Before that, every category reads as
        /// unsupported.
        /// </summary>
        private bool IsCategorySupportedOnCurrentModel(string widgetCategory)
        {
            if (widgetCategory != null && SupportedCateDic.ContainsKey(widgetCategory))
            {
                return true;
            }
            AppsCommonLogger.Error(widgetCategory + " doesn't supported on current model");
            return false;
        }

        /// <summary>
        /// Walks the categories array by index and keeps each element's id. Elements without an id
        /// are skipped, and repeated ids collapse into one entry. There is no try here, so parse or
        /// lookup exceptions propagate to Init's caller.
        /// </summary>
        private void GetSupportedCategoryInCurrentModel()
        {
            JsonData json = JsonMapper.ToObject(VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_CATEGORY_LIST, true));
            if (json != null && json["categories"] != null)
            {
                JsonData categoryItems = json["categories"];
                if (categoryItems != null)
                {
                    for (int i = 0; i < categoryItems.Count; i++)
                    {
                        JsonData value = categoryItems[i];
                        if (value != null && value["id"] != null)
                        {
                            string id = value["id"]?.ToString();
                            if (SupportedCateDic.ContainsKey(id))
                            {
                                AppsCommonLogger.Error("cur category already exists,just update value.");
                                SupportedCateDic[id] = id;
                            }
                            else
                            {
                                SupportedCateDic.Add(id, id);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks only the cached dictionary, so the argument must match a CategoryName as loaded
        /// by Init.
        /// </summary>
        public bool IsCategoryExistOnHomeCatVconf(string widgetCategory)
        {
            if (widgetCategory != null && HomeCategoryDic.ContainsKey(widgetCategory))
            {
                return true;
            }
            AppsCommonLogger.Error(widgetCategory + " doesn't exist on Home categoryinfo vconf");
            return false;
        }

        /// <summary>
        /// Returns null for a null or unknown key instead of throwing.
        /// </summary>
        public HomeCategoryInfo GetCategoryInfo(string categoryKey)
        {
            HomeCategoryInfo HomeCateory = null;
            if (categoryKey != null && HomeCategoryDic.ContainsKey(categoryKey))
            {
                return HomeCategoryDic[categoryKey];
            }
            return HomeCateory;
        }

        /// <summary>
        /// Returns an empty string for an unknown category, but null for a known category whose
        /// MenuSID was missing.
        /// </summary>
        private string GetOSDId(string appWidgetCategory)
        {
            string osdId = "";
            if (appWidgetCategory != null && IsCategoryExistOnHomeCatVconf(appWidgetCategory))
            {
                osdId = HomeCategoryDic[appWidgetCategory].MenuSID;
            }
            return osdId;
        }

        /// <summary>
        /// Returns an empty string for an unknown category and null for a known one that had no
        /// MenuSID. Callers therefore test the result with IsNullOrEmpty.
        /// </summary>
        private string GetTranslatedText(string appWidgetCategory)
        {
            string translatedStr = "";
            if (appWidgetCategory != null && IsCategoryExistOnHomeCatVconf(appWidgetCategory))
            {
                translatedStr = HomeCategoryDic[appWidgetCategory].TranslatedStr;
            }
            AppsCommonLogger.Error("translatedStr :" + translatedStr);
            return translatedStr;
        }

        /// <summary>
        /// Builds the label by filling {0} of the add-to-category template. Returns an empty string
        /// when either argument is null. After an exception it returns whatever had already been
        /// appended.
        /// </summary>
        public string GetTargetCategory(string appWidgetCategory, string appId)
        {
            StringBuilder targetCategory = new StringBuilder("");
            if (appId == null || appWidgetCategory == null)
            {
                return targetCategory.ToString();
            }
            try
            {
                AppsCommonLogger.Error("appId :" + appId + ", appWidgetCategory :" + appWidgetCategory);
                // For an installed app, a non-empty category recorded by WAS replaces the one
                // passed in.
                if (WasWrapper.IsInstalledApp(appId))
                {
                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        string wasWgtCate = appInfo["app_widget_category"]?.ToString();
                        if (!string.IsNullOrEmpty(wasWgtCate) && !appWidgetCategory.Equals(wasWgtCate))
                        {
                            appWidgetCategory = wasWgtCate;
                        }
                        AppsCommonLogger.Error("wasWgtCate :" + wasWgtCate + ", final appWidgetCategory :" + appWidgetCategory);
                    }
                }

                // The same string is checked as a supported id and then looked up as a
                // CategoryName. Example: if "x" is supported and its TranslatedStr is "Sports",
                // {0} becomes "Sports". With no translation, an unsupported category or an empty
                // vconf, {0} becomes the home main-menu text.
                if ((IsHomeCategoryVconfExist()) && IsCategorySupportedOnCurrentModel(appWidgetCategory))
                {
                    // This category skips the cached translation and always shows the fixed name
                    // Daily+.
                    if (appWidgetCategory.Equals("d/lifeplus.category"))
                    {
                        targetCategory.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", "Daily+"));
                    }
                    else
                    {                     
                        string translatedStr = GetTranslatedText(appWidgetCategory);
                       
                        if (string.IsNullOrEmpty(translatedStr))
                        {
                            targetCategory.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", AppsLanguageResources.GetText("COM_SID_HOME_M_MAIN")));
                        }
                        else
                        {
                            targetCategory.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", translatedStr));
                        }
                    }
                }
                else
                {
                    targetCategory.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", AppsLanguageResources.GetText("COM_SID_HOME_M_MAIN")));
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception Happen! ex = " + e);
            }
            AppsCommonLogger.Error("finalStr :" + targetCategory.ToString());
            return targetCategory.ToString();
        }

        /// <summary>
        /// Returns false only when the app is already in the category's launcher list. Null
        /// arguments, an unknown category or an exception all give true.
        /// </summary>
        public bool IsAvailableAddToCategory(string appWgtCategory, string appId)
        {
            AppsCommonLogger.Error("appWgtCategory:" + appWgtCategory);
            if (appId == null || appWgtCategory == null)
            {
                return true;
            }
            try
            {
                HomeCategoryInfo categoryInfo = Instance.GetCategoryInfo(appWgtCategory);
                if (categoryInfo != null)
                {
                    // LauncherVconf holds the name of the vconf key that stores this launcher's
                    // list, and that key is read on each call.
                    string content = VconfWrapper.GetString(categoryInfo.LauncherVconf, true);
                    AppsCommonFunction.Instance.PrintfWholeStr(appWgtCategory + " Launcher value :", content);
                    if (AppsCommonFunction.FindAppInHome(appId, content))
                    {
                        AppsCommonLogger.Error("Find this app in " + appWgtCategory + " Launcher list,  just return!");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception Happen! ex = " + e);
            }
            AppsCommonLogger.Error("end");
            return true;
        }

        /// <summary>
        /// Does nothing for null arguments or for a category not in the cache. Otherwise it first
        /// starts the home app with switch_page set to the category's CategoryName. It then sends a
        /// launch request to the category's ProcessName carrying the app id.
        /// </summary>
        public void AddAppToHomeCategory(string appWgtCategory, string appId)
        {
            AppsCommonLogger.Error("");
            if (appId == null || appWgtCategory == null)
            {
                return;
            }
            try
            {
                HomeCategoryInfo categoryInfo = GetCategoryInfo(appWgtCategory);
                if (categoryInfo != null)
                {
                    string appName = categoryInfo.ProcessName;
                    string switchPage = categoryInfo.CategoryName;
                    Dictionary<string, string> payload = new Dictionary<string, string>();
                    payload.Add("switch_page", switchPage);
                    
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOME_PACKAGE, out string homeId);
                    AppsCommonLogger.Error("homeId :" + homeId);
                    AppLauncher.LaunchApp(homeId, payload, false);

                    Dictionary<string, string> EXTRA_DATA = new Dictionary<string, string>(); ;
                    EXTRA_DATA.Add("addToHomeType", "app");
                    EXTRA_DATA.Add("addToHomeId", appId);
                    AppControl control = new AppControl();
                    control.ApplicationId = appName;
                    // When ExtraData is null, the request is still sent, but without the
                    // addToHomeType and addToHomeId entries.
                    if (control.ExtraData != null)
                    {
                        foreach (KeyValuePair<string, string> kvp in EXTRA_DATA)
                        {
                            control.ExtraData.Add(kvp.Key, kvp.Value);
                        }
                    }
                    AppControl.SendLaunchRequest(control);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception Happen! ex = " + e);
            }
            AppsCommonLogger.Error("end");
        }

        /// <summary>
        /// When noRaise is left at its default of true, the payload also carries __NO_RAISE_WINDOW
        /// set to enable, next to switch_page.
        /// </summary>
        internal static void LaunchSwitchPage(string switchPage, bool noRaise = true)
        {
            Dictionary<string, string> payload = null;
            payload = new Dictionary<string, string>();
            payload.Add("switch_page", switchPage);
            if (noRaise)
            {
                payload.Add("__NO_RAISE_WINDOW", "enable");
            }
            LaunchHome(payload);
        }

        /// <summary>
        /// Reads the home package id from FSConfigAdapter on each call and launches it with the
        /// given payload, or with none when the payload is null.
        /// </summary>
        internal static void LaunchHome(Dictionary<string, string> payload = null)
        {
            AppsCommonLogger.Error("");
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOME_PACKAGE, out string homeId);
            if (payload == null)
            {
                AppLauncher.LaunchApp(homeId, null, false);
            }
            else
            {
                AppLauncher.LaunchApp(homeId, payload, false);
            }
        }

        /// <summary>
        /// Starts a fixed app id, passing the caller's payload unchanged.
        /// </summary>
        internal static void LaunchMedia(Dictionary<string, string> payload)
        {
            AppsCommonLogger.Error("");
            AppLauncher.LaunchApp("com.quavilor.tv.home.media", payload, false);
        }

    }
}
