/*
 * Keeps two lookup tables built from vconf JSON: home categories keyed by category name, holding
 * the launcher vconf, process name and menu string, and the set of category ids the current model
 * supports. Init fills both, and it first runs when the eagerly created singleton is built, so a
 * later vconf change is only seen after Init is called again. GetTargetCategory and
 * IsAvailableAddToCategory read these tables, with GetAppInfo supplying an installed app's own
 * widget category from the downloadable app DB. Together they build the "add to category" label
 * and decide whether the app already sits in that category's launcher list. AddAppToHomeCategory
 * then opens the home app on that category's page and sends the app id to the category's process.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HomeCategoryInfo = Tizen.TV.Service.AppsCommon.HomeCategoryInfo;

using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
  public class ATHomeCategoryManager
  {
    /// <summary>
    /// Keyed by CategoryName, not by the JSON property key; that key is kept in CategoryKey.
    /// Public, so callers can read or change it between Init calls.
    /// </summary>
    public Dictionary<string, HomeCategoryInfo> HomeCategoryDic = new Dictionary<string, HomeCategoryInfo>();
    /// <summary>
    /// Used as a set: each supported category id is stored as both key and value.
    /// </summary>
    private Dictionary<string, string> SupportedCateDic = new Dictionary<string, string>();
    /// <summary>
    /// Created during type initialisation, so the constructor and Init have run before Instance
    /// first returns.
    /// </summary>
    private static ATHomeCategoryManager instance = new ATHomeCategoryManager();

    public static ATHomeCategoryManager Instance
    {
      get
      {
        return ATHomeCategoryManager.instance;
      }
    }

    private ATHomeCategoryManager()
    {
      ATWidgetLogger.Error("");
      this.Init();
    }

    public void Init()
    {
      // Clearing first makes Init a full rebuild, so entries whose category is gone from vconf do
      // not survive a second call.
      this.HomeCategoryDic.Clear();
      this.SupportedCateDic.Clear();
      this.GetHomeCategoryInfo();
      this.GetSupportedCategoryInCurrentModel();
    }

    public bool IsHomeCategoryVconfExist()
    {
      // Reads the vconf again on every call. GetTargetCategory relies on this to fall back to the
      // main home label when the value is empty now, even if the tables were filled at Init.
      if (string.IsNullOrEmpty(VconfWrapper.GetString(ATWidgetCommonDefine.DB_HOME_CATEGORYINFO, true)))
      {
        ATWidgetLogger.Error("vconf of DB_HOME_CATEGORYINFO doesn't exist or has no value");
        return false;
      }
      return true;
    }

    private string GetHomeCategoryInfo()
    {
      try
      {
        if (this.IsHomeCategoryVconfExist())
        {
          // If parsing throws, the catch below logs it and HomeCategoryDic stays empty.
          JsonData jsonData = JsonMapper.ToObject(VconfWrapper.GetString(ATWidgetCommonDefine.DB_HOME_CATEGORYINFO, true));
          if (jsonData != null)
          {
            JsonData categoryItems = jsonData["category_infos"];
            if (categoryItems != null)
            {
              ATWidgetLogger.Error("categoryItems.Count = " + categoryItems.Count);
              // category_infos is a JSON object, so each entry comes out as a property name and
              // its value. For example, an entry "k1" whose CategoryName is "n1" is stored under
              // "n1". A later entry with the same CategoryName replaces it, so the last one wins.
              foreach (KeyValuePair<string, JsonData> keyValuePair in (IEnumerable) categoryItems)
              {
                string key = keyValuePair.Key;
                JsonData categoryValue = keyValuePair.Value;
                if (categoryValue != null)
                {
                  ATWidgetLogger.Error("categoryKey :" + key + ",categoryValue = " + categoryValue.ToString());
                  HomeCategoryInfo homeCategoryInfo = new HomeCategoryInfo();
                  homeCategoryInfo.CategoryKey = key;
                  homeCategoryInfo.CategoryName = categoryValue["CategoryName"]?.ToString();
                  homeCategoryInfo.ProcessName = categoryValue["ProcessName"]?.ToString();
                  homeCategoryInfo.LauncherVconf = categoryValue["LauncherVconf"]?.ToString();
                  homeCategoryInfo.TranslatedStr = categoryValue["MenuSID"]?.ToString();
                  // If CategoryName comes out null, ContainsKey throws ArgumentNullException. The
                  // catch logs it, the entries not yet read are skipped, and those already stored
                  // stay.
                  if (this.HomeCategoryDic.ContainsKey(homeCategoryInfo.CategoryName))
                  {
                    ATWidgetLogger.Error("cur category already exists,just update value.");
                    this.HomeCategoryDic[homeCategoryInfo.CategoryName] = homeCategoryInfo;
                  }
                  else
                    this.HomeCategoryDic.Add(homeCategoryInfo.CategoryName, homeCategoryInfo);
                }
              }
              ATWidgetLogger.Error("HomeCategoryDic = " + this.HomeCategoryDic.Count);
            }
          }
        }
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception = " + ex.Message);
      }
      // Always returns null; the real result is the filled HomeCategoryDic.
      return null;
    }

    private bool IsCategorySupportedOnCurrentModel(string widgetCategory)
    {
      // A null id is reported as unsupported instead of reaching ContainsKey, which would throw.
      if (widgetCategory != null && this.SupportedCateDic.ContainsKey(widgetCategory))
        return true;
      ATWidgetLogger.Error(widgetCategory + " doesn't supported on current model");
      return false;
    }

    private void GetSupportedCategoryInCurrentModel()
    {
      try
      {
      // If reading or parsing throws, the catch logs it and SupportedCateDic stays empty.
      // IsCategorySupportedOnCurrentModel then returns false for every category.
      JsonData categoryList = JsonMapper.ToObject(VconfWrapper.GetString(ATWidgetCommonDefine.DB_EDEN_CATEGORY_LIST, true));
      if (categoryList != null && categoryList["categories"] != null)
      {
        JsonData categories = categoryList["categories"];
        if (categories != null)
        {
          for (int index = 0; index < categories.Count; ++index)
          {
            JsonData category = categories[index];
            // Entries without an id are skipped, and a repeated id is kept once.
            if (category != null && category["id"] != null)
            {
              string key = category["id"]?.ToString();
              if (this.SupportedCateDic.ContainsKey(key))
              {
                ATWidgetLogger.Error("cur category already exists,just update value.");
                this.SupportedCateDic[key] = key;
              }
              else
                this.SupportedCateDic.Add(key, key);
            }
          }
        }
      }
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception = " + ex.Message);
      }
    }

    public bool IsCategoryExistOnHomeCatVconf(string widgetCategory)
    {
      // Matches against CategoryName keys, so the caller's widget category must equal a category's
      // CategoryName to be found.
      if (widgetCategory != null && this.HomeCategoryDic.ContainsKey(widgetCategory))
        return true;
      ATWidgetLogger.Error(widgetCategory + " doesn't exist on Home categoryinfo vconf");
      return false;
    }

    /// <summary>
    /// Returns null for a null key or for one that is not a CategoryName in HomeCategoryDic.
    /// Callers treat null as "no such category" and do nothing further.
    /// </summary>
    public HomeCategoryInfo GetCategoryInfo(string categoryKey)
    {
      if (categoryKey != null && this.HomeCategoryDic.ContainsKey(categoryKey))
        return this.HomeCategoryDic[categoryKey];
      return null;
    }

    /// <summary>
    /// Gives the MenuSID value stored for the category, or an empty string when the category is
    /// unknown. GetTargetCategory turns that empty string into the main home label.
    /// </summary>
    private string GetTranslatedText(string appWidgetCategory)
    {
      string str = "";
      if (appWidgetCategory != null && this.IsCategoryExistOnHomeCatVconf(appWidgetCategory))
        str = this.HomeCategoryDic[appWidgetCategory].TranslatedStr;
      ATWidgetLogger.Error("translatedStr :" + str);
      return str;
    }

    /// <summary>
    /// Builds the "add to category" label for an app. Returns an empty string when either argument
    /// is null, or when an exception is thrown before anything is appended.
    /// </summary>
    public string GetTargetCategory(string appWidgetCategory, string appId)
    {
      global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder("");
      if (appId == null || appWidgetCategory == null)
        return stringBuilder.ToString();
      try
      {
        ATWidgetLogger.Error("appId :" + appId + ", appWidgetCategory :" + appWidgetCategory);
        // For an installed app, the widget category recorded in the DB replaces the one passed in.
        // For example, a call with "a" while the DB holds "b" builds the label for "b". An app
        // with an empty DB category comes back from GetAppInfo as d/media.category, so that value
        // is used.
        if (this.IsInstalledApp(appId))
        {
          JsonData appInfo = this.GetAppInfo(appId);
          if (appInfo != null)
          {
            string str = appInfo["app_widget_category"]?.ToString();
            if (!string.IsNullOrEmpty(str) && !appWidgetCategory.Equals(str))
              appWidgetCategory = str;
            ATWidgetLogger.Error("wasWgtCate :" + str + ", final appWidgetCategory :" + appWidgetCategory);
          }
        }
        // Both checks must pass for a specific category to be named. Otherwise, or when no
        // translated text is stored, {0} in the template is filled with the main home text.
        if (this.IsHomeCategoryVconfExist() && this.IsCategorySupportedOnCurrentModel(appWidgetCategory))
        {
          // This category is labelled with the fixed word Daily+ instead of its stored MenuSID
          // value.
          if (appWidgetCategory.Equals("d/lifeplus.category"))
          {
            stringBuilder.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", "Daily+"));
          }
          else
          {
            string translatedText = this.GetTranslatedText(appWidgetCategory);
            if (string.IsNullOrEmpty(translatedText))
              stringBuilder.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", AppsLanguageResources.GetText("COM_SID_HOME_M_MAIN")));
            else
              stringBuilder.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", translatedText));
          }
        }
        else
          stringBuilder.Append(AppsLanguageResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", AppsLanguageResources.GetText("COM_SID_HOME_M_MAIN")));
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception Happen! ex = " + ex);
      }
      ATWidgetLogger.Error("finalStr :" + stringBuilder.ToString());
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Decides whether the add-to-category option should be offered. It returns true for null
    /// arguments, an unknown category, an app not found in that category's launcher list, or any
    /// exception, and false only when FindAppInHome finds the app.
    /// </summary>
    public bool IsAvailableAddToCategory(string appWgtCategory, string appId)
    {
      ATWidgetLogger.Error("appWgtCategory:" + appWgtCategory);
      if (appId == null || appWgtCategory == null)
        return true;
      try
      {
        HomeCategoryInfo categoryInfo = ATHomeCategoryManager.Instance.GetCategoryInfo(appWgtCategory);
        if (categoryInfo != null)
        {
          // LauncherVconf names the vconf key that holds the category's launcher list as JSON,
          // which FindAppInHome searches.
          string str = VconfWrapper.GetString(categoryInfo.LauncherVconf, true);
          AppsPPUtils.Instance.PrintfWholeStr(appWgtCategory + " Launcher value :", str);
          if (this.FindAppInHome(appId, str))
          {
            ATWidgetLogger.Error("Find this app in " + appWgtCategory + " Launcher list,  just return!");
            return false;
          }
        }
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception Happen! ex = " + ex);
      }
      ATWidgetLogger.Error("end");
      return true;
    }

    /// <summary>
    /// Does nothing for null arguments or a category missing from HomeCategoryDic. Otherwise it
    /// first launches the home app with switch_page set to the category's name. It then sends a
    /// launch request to the category's ProcessName carrying addToHomeType "app" and addToHomeId
    /// set to the app id.
    /// </summary>
    public void AddAppToHomeCategory(string appWgtCategory, string appId)
    {
      ATWidgetLogger.Error("");
      if (appId == null || appWgtCategory == null)
        return;
      try
      {
        HomeCategoryInfo categoryInfo = this.GetCategoryInfo(appWgtCategory);
        if (categoryInfo != null)
        {
          string processName = categoryInfo.ProcessName;
          string categoryName = categoryInfo.CategoryName;
          Dictionary<string, string> switchPageData = new Dictionary<string, string>();
          switchPageData.Add("switch_page", categoryName);
          string homeId;
          // HOME_ID from the FS config is the app id that receives the page-switch data.
          Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().GetConfigStr(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.StrKey.HOME_ID, out homeId);
          ATWidgetLogger.Error("homeId :" + homeId);
          Tizen.TV.Service.CoBA.Core.Util.AppLauncher.LaunchApp(homeId, switchPageData, false);
          Dictionary<string, string> addToHomeData = new Dictionary<string, string>();
          addToHomeData.Add("addToHomeType", "app");
          addToHomeData.Add("addToHomeId", appId);
          Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
          appControl.ApplicationId = processName;
          // The add-to-home extras are attached only when ExtraData is non-null; otherwise the
          // request is sent without the app id.
          if (appControl.ExtraData != null)
          {
            foreach (KeyValuePair<string, string> keyValuePair in addToHomeData)
              appControl.ExtraData.Add(keyValuePair.Key, keyValuePair.Value);
          }
          // No reply callback is passed, so the outcome of this launch is not observed here.
          Tizen.Applications.AppControl.SendLaunchRequest(appControl, (Tizen.Applications.AppControlReplyCallback) null);
        }
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception Happen! ex = " + ex);
      }
      ATWidgetLogger.Error("end");
    }

    /// <summary>
    /// Flattens the DB record for appID into a JsonData object. Null or empty ids and the id
    /// DownloadedOption return null without opening the DB. An id with no record returns a JsonData
    /// with nothing set, and an exception returns null.
    /// </summary>
    public JsonData GetAppInfo(string appID)
    {
      if (string.IsNullOrEmpty(appID) || appID.Equals("DownloadedOption"))
        return null;
      ATWidgetLogger.Info(appID);
      try
      {
        Tizen.TV.DownloadableApplications.AppDB appDb = new Tizen.TV.DownloadableApplications.AppDB();
        JsonData jsonData = new JsonData();
        Tizen.TV.DownloadableApplications.DownloadableApp downloadableApp = appDb.GetDownloadableApp(appID);
        if (downloadableApp != null)
        {
          jsonData["app_id"] = downloadableApp.StoreId;
          jsonData["app_title"] = downloadableApp.Title;
          jsonData["app_installed_path"] = downloadableApp.InstalledPath;
          jsonData["app_icon_path"] = downloadableApp.IconPath;
          jsonData["app_panel_icon_path"] = downloadableApp.AppsPanelIconPath;
          jsonData["app_version"] = downloadableApp.Version;
          jsonData["install_date"] = downloadableApp.InstallDate;
          jsonData["app_tizen_id"] = downloadableApp.AppId;
          jsonData["app_package_name"] = downloadableApp.PackageName;
          string widgetCategory = downloadableApp.WidgetCategory;
          // An app with no widget category is reported as d/media.category, so this field is never
          // empty in the result.
          jsonData["app_widget_category"] = (string.IsNullOrEmpty(widgetCategory) ? "d/media.category" : widgetCategory);
          jsonData["app_runtitle"] = downloadableApp.Runtitle;
          jsonData["type"] = downloadableApp.Type;
          jsonData["app_firstscreen_icon_path"] = downloadableApp.FirstscreenIconPath;
          jsonData["app_size"] = (int) downloadableApp.Size;
          jsonData["use_count"] = (int) downloadableApp.UseCount;
          jsonData["app_index"] = downloadableApp.AppIndex;
          Tizen.TV.DownloadableApplications.DownloadableApp.AppsFeature featured = downloadableApp.Featured;
          // Featured is stored as its numeric enum value, while the app type and premium-game
          // fields below are stored as enum names.
          jsonData["app_featured"] = (int) featured;
          Tizen.TV.DownloadableApplications.DownloadableApp.AppsType appType = downloadableApp.AppType;
          jsonData["app_type"] = appType.ToString();
          jsonData["installState"] = downloadableApp.InstallState;
          jsonData["is_hidden"] = downloadableApp.IsHidden;
          jsonData["is_support_voice"] = downloadableApp.IsSupportVoice;
          jsonData["is_support_gesture"] = downloadableApp.IsSupportGesture;
          jsonData["is_network"] = downloadableApp.IsNetwork;
          jsonData["is_removable"] = downloadableApp.IsRemovable;
          jsonData["is_display"] = downloadableApp.IsDisplay;
          jsonData["is_lock"] = downloadableApp.IsLocked;
          Tizen.TV.DownloadableApplications.DownloadableApp.AppsPremiumGame isPremiumGame = downloadableApp.IsPremiumGame;
          jsonData["is_premium_game"] = isPremiumGame.ToString();
          jsonData["is_need_login"] = downloadableApp.IsNeedLogin;
          jsonData["is_need_update"] = downloadableApp.IsNeedUpdate;
          jsonData["installed_source_type"] = downloadableApp.InstalledSourceType;
          jsonData["is_updated"] = downloadableApp.IsUpdated;
          jsonData["is_ticker"] = downloadableApp.IsTicker;
          jsonData["is_multi_screen2"] = downloadableApp.IsMultiScreen2;
          jsonData["is_multi_tasking"] = downloadableApp.IsMultiTasking;
          jsonData["is_usb_app"] = downloadableApp.IsUSBApp;
          jsonData["is_age_auth"] = downloadableApp.IsAgeAuth;
          jsonData["app_age_limit"] = downloadableApp.AgeLimit;
          jsonData["gamepad"] = downloadableApp.Gamepad;
          jsonData["is_need_uninstall"] = downloadableApp.IsNeedUninstall;
          AppsPPUtils.Instance.PrintfWholeStr("GetAppInfo = ", jsonData != null ? jsonData.ToString() : null);
        }
        return jsonData;
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("GetAppInfo Exception: " + ex);
        return null;
      }
    }

    /// <summary>
    /// True when GetAppInfo returns the app's record. An id missing from the DB yields an empty
    /// object, which gives false.
    /// </summary>
    public bool IsInstalledApp(string appID)
    {
      try
      {
        // Any non-object result counts as not installed, including null from an empty id, from
        // DownloadedOption or from a DB exception.
        JsonData appInfo = this.GetAppInfo(appID);
        ATWidgetLogger.Error(appID + ": " + ((object) appInfo != null).ToString());
        if (appInfo == null || !appInfo.IsObject)
          return false;
        return true;
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception = " + ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Parses homeData as JSON and walks app_layer.list for entries whose id equals appId. A match
    /// counts only when it has no exclusive field or when exclusive is exactly "T". For example,
    /// {"id":"A","exclusive":"F"} is passed over for app "A", and the scan goes on to the next
    /// entry. Parse errors are logged and give false.
    /// </summary>
    private bool FindAppInHome(string appId, string homeData)
    {
      try
      {
        JsonData homeJson = JsonMapper.ToObject(homeData);
        if (homeJson != null && homeJson["app_layer"] != null)
        {
          JsonData appLayer = homeJson["app_layer"];
          if (appLayer != null && appLayer["list"] != null)
          {
            int count = appLayer["list"].Count;
            ATWidgetLogger.Info("list count = " + count);
            for (int index = 0; index < count; ++index)
            {
              JsonData appItem = appLayer["list"][index];
              if (appItem != null && appItem["id"] != null)
              {
                ATWidgetLogger.Info("id:" + appItem["id"]?.ToString());
                if (appItem["id"].ToString().Equals(appId))
                {
                  ATWidgetLogger.Info("Find " + appId + " in home, exclusive: " + (appItem["exclusive"] != null ? appItem["exclusive"]?.ToString() : ""));
                  if (appItem["exclusive"] != null)
                  {
                    string str = appItem["exclusive"]?.ToString();
                    if (str != null && str == "T")
                    {
                      ATWidgetLogger.Error("app is exclusive");
                      return true;
                    }
                  }
                  if (appItem["exclusive"] == null)
                  {
                    ATWidgetLogger.Error("no exclusive parameter");
                    return true;
                  }
                }
              }
            }
          }
        }
        ATWidgetLogger.Error("Didn't find this app.");
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception Happen! e = " + ex.Message);
      }
      return false;
    }
  }
}
