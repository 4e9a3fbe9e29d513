/*
 * Static helpers behind the store's per-app actions: deciding whether an app can be added to a
 * home launcher list and doing the add, deciding which menu options are enabled for an app,
 * launching or opening an app from a My Apps list, the beta-test review and leave flows, sync and
 * auto-update checks, and a few view and locale utilities. AddToHome and IsNeedDisplayAddToHome
 * choose between the same two paths. When HomeCategoryManager has a category vconf that contains
 * the app's widget category, it decides and performs the add. Otherwise IsAvailableAddToHome
 * searches launcher JSON lists read from vconf through IsCategoryExist and FindAppInHome, and the
 * add is sent as an AppControl launch request. Results the user must see are shown as
 * PopupController message boxes, selected by a msgBoxType value in a JsonData.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Every member is static, so the class is used without an instance, and its two static fields
    /// are shared by all callers.
    /// </summary>
    public class CommonOperation
    {
        public static bool DetailShowErrorPopup = false;

        /// <summary>
        /// Adds an app to a home launcher after checking that it may be added. Hotel mode, or an
        /// app found in the built-in dictionary, shows the ADDINSTALLEDAPPTOHOME box and stops.
        /// Missing app info returns silently. A failed availability check or a reached maximum each
        /// shows its own box. The add itself goes either to HomeCategoryManager or, when the
        /// category vconf path does not apply, as a launch request to the package named by
        /// AddToHomePkgName. lastFocusWidget is passed to every popup.
        /// </summary>
        public static void AddToHome(string appId,string appTitle,string iconURL,FluxViewEx lastFocusWidget)
        {
            // appId is tested for null or empty before the dictionary lookup, so an empty id skips
            // the built-in check and goes on to the app info lookup.
            if ((DeviceInfo.Instance.IsHotelMode) || (!string.IsNullOrEmpty(appId) && BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId)))
            {
                AppsLogger.Log("Hotel Mode / builtin app doesn't support!", AppsLogger.LogLevel.LOG_ERROR);

                var popupParams = new JsonData();
                popupParams["msgBoxType"] = (int)CommonDefines.PopupMessageBoxType.ADDINSTALLEDAPPTOHOME;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupParams);
                return;
            }

            // Without app info there is no widget category to decide on, so the method logs and
            // returns without any popup.
            JsonData appInfo = WasWrapper.GetAppInfo(appId);
            if (appInfo == null)
            {
                AppsLogger.Log("appInfo is null, return", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.I("AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" + iconURL);

            bool bAvailable = false;
            bool bReachMax = false;
            // The widget category picks which of the two availability paths, and later which of
            // the two add paths, is used.
            string appWidgetCategory = appInfo["app_widget_category"]?.ToString();
            if (HomeCategoryManager.Instance.IsHomeCategoryVconfExist() && HomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(appWidgetCategory))
            {
                bAvailable = HomeCategoryManager.Instance.IsAvailableAddToCategory(appWidgetCategory, appId);
            }
            else
            {
                // Only this path can fill bReachMax; on the category path it stays at its initial
                // false.
                IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
            }
            // This is checked before bReachMax, so an app that is already on home reports
            // ADDTOHOMEFAIL even if the maximum is also reached.
            if (!bAvailable)
            {
                AppsLogger.Log("It has already added to home,failed to add to home. ", AppsLogger.LogLevel.LOG_ERROR);

                var popupParams = new JsonData();
                popupParams["msgBoxType"] = (int)CommonDefines.PopupMessageBoxType.ADDTOHOMEFAIL;
                // Of the three popups in this method, only this one also carries the app id.
                popupParams["appId"] = appId;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupParams);
                return;
            }

            if (bReachMax)
            {
                AppsLogger.Log("It has reached to max count,failed to add to home. ", AppsLogger.LogLevel.LOG_ERROR);

                var popupParams = new JsonData();
                popupParams["msgBoxType"] = (int)CommonDefines.PopupMessageBoxType.ADDTOHOMEREACHTOMAX;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupParams);
                return;
            }

            AppsLogger.I("Add to home --> " + appWidgetCategory);
            // The vconf condition is evaluated again here rather than reused, so the add goes to
            // HomeCategoryManager only if the condition still holds at this moment.
            if (HomeCategoryManager.Instance.IsHomeCategoryVconfExist() && HomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(appWidgetCategory))
            {
                AppsLogger.Log("new logic", AppsLogger.LogLevel.LOG_ERROR);
                HomeCategoryManager.Instance.AddAppToHomeCategory(appWidgetCategory, appId);
            }
            else
            {
                // The target is the package named by AddToHomePkgName; its folder under /usr/apps/
                // is also passed as the --root extra.
                string pkgName = DeviceInfo.GetInstance().AddToHomePkgName;
                try
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = pkgName;
                    AppsLogger.Log("ApplicationId : " + pkgName, AppsLogger.LogLevel.LOG_ERROR);
                    // Extras are added only when the AppControl exposes an ExtraData collection;
                    // the launch request is sent either way.
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("--root", "/usr/apps/" + DeviceInfo.GetInstance().AddToHomePkgName + "/");
                        appControl.ExtraData.Add("type", "web_app");
                        appControl.ExtraData.Add("appId", appId);
                        appControl.ExtraData.Add("title", appTitle);
                        // The same icon URL serves as both the focused and the unfocused icon.
                        appControl.ExtraData.Add("iconPathFocus", iconURL);
                        appControl.ExtraData.Add("iconPathUnfocus", iconURL);
                    }
                    // Any exception from building or sending the request is logged and swallowed,
                    // so the caller gets no sign that the add did not happen.
                    AppControl.SendLaunchRequest(appControl);
                }
                catch(Exception e)
                {
                    AppsLogger.Log("SendLaunchRequest exception e: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                AppsLogger.Log("Add to home end", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Returns whether the add option should be offered. It uses the same two-path choice as
        /// AddToHome, but the caller supplies the widget category instead of having it read from
        /// app info. Unlike AddToHome, it ignores hotel mode, built-in apps and the reached-maximum
        /// flag.
        /// </summary>
        public static bool IsNeedDisplayAddToHome(string appId,string appWgtCategory)
        {
            bool bAvailable = false;
            if (HomeCategoryManager.Instance.IsHomeCategoryVconfExist() && HomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(appWgtCategory))
            {
                bAvailable = HomeCategoryManager.Instance.IsAvailableAddToCategory(appWgtCategory, appId);
            }
            else
            {
                bool bReachMax = false;
                IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
            }

            AppsLogger.Log("IsNeedDisplayAddToHome :" + bAvailable.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return bAvailable;
        }

        /// <summary>
        /// Searches the launcher lists stored in vconf for an existing entry for appId. If the app
        /// is installed and its widget category appears in the DB_EDEN_CATEGORY_LIST JSON, only the
        /// list that matches that category is searched; in every other case the media launcher list
        /// is searched. A hit sets bAvailable to false. Every path, including the exception path,
        /// returns true and leaves bReachMax false, so callers read the outcome from bAvailable
        /// only.
        /// </summary>
        public static bool IsAvailableAddToHome(string appId, out bool bAvailable, out bool bReachMax)
        {
            bAvailable = true;
            bReachMax = false;

            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // This stays empty when the app is not installed or has no info, which sends
                // control to the media launcher fallback below.
                string wasWgtCate = "";

                if (appId != null && WasWrapper.IsInstalledApp(appId))
                {
                    AppsLogger.Log("app is installed", AppsLogger.LogLevel.LOG_ERROR);
                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        wasWgtCate = appInfo["app_widget_category"]?.ToString();
                        AppsLogger.Log("wasWgtCate :" + wasWgtCate, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }

                // The category list is expected as JSON with a categories array of objects that
                // have an id; IsCategoryExist parses it.
                string launcherCategory = VconfWrapper.GetString(CommonDefines.DB_EDEN_CATEGORY_LIST, true);
                if (launcherCategory != null && !string.IsNullOrEmpty(wasWgtCate) && IsCategoryExist(wasWgtCate, launcherCategory))
                {
                    // Each case reads a different launcher list key but applies the same
                    // FindAppInHome test. A category that is in the category list but has no case
                    // here reaches default, searches nothing, and leaves the app available.
                    switch (wasWgtCate)
                    {
                        // Category ids are compared as exact strings, so any other spelling falls
                        // to default.
                        case "d/media.category":
                            //Check Media Launcher direct
                            string mediaList = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST, true);
                            CommonFunctions.PrintfWholeStr("Media Launcher value :", mediaList);

                            if (FindAppInHome(appId, mediaList))
                            {
                                AppsLogger.Log("Find this app in Media Launcher list,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                                bAvailable = false;
                                return true;
                            }
                            break;
                        case "d/work.category":
                            // Check WorkSpace
                            string wpData = VconfWrapper.GetString(CommonDefines.DB_WORKSPACE_LAUNCHER_LIST, true);
                            CommonFunctions.PrintfWholeStr("WorkSpaceList Launcher value :", wpData);
                            if (FindAppInHome(appId, wpData))
                            {
                                AppsLogger.Log("Find this app in Work Space List,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                                bAvailable = false;
                                return true;
                            }
                            break;
                        // Both game category ids share the game launcher list.
                        case "d/game.category":
                        case "d/game.cnaot.category":
                            //Check Game Launcher
                            string gameList = VconfWrapper.GetString(CommonDefines.DB_GAME_HOME_LAUNCHER_LIST, true);
                            CommonFunctions.PrintfWholeStr("Game Launcher value :", gameList);
                            if (FindAppInHome(appId, gameList))
                            {
                                AppsLogger.Log("Find this app in Media Launcher list,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                                bAvailable = false;
                                return true;
                            }
                            break;

                        // Both lifeplus category ids share the LifePlus launcher list.
                        case "d/lifeplus.category":
                        case "d/lifeplus.aot.category":
                            //Check LifePlus
                            string lifePlusSpaceList = VconfWrapper.GetString(CommonDefines.DB_LifePlus_LAUNCHER_LIST, true);
                            CommonFunctions.PrintfWholeStr("LifePlusList Launcher value :", lifePlusSpaceList);
                            if (FindAppInHome(appId, lifePlusSpaceList))
                            {
                                AppsLogger.Log("Find this app in LifePlusList,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                                bAvailable = false;
                                return true;
                            }
                            break;
                        case "d/art.category":
                            //Check AmbientWorkspace
                            string ambient_dbData = VconfWrapper.GetString(CommonDefines.DB_AMBIENT_LAUNCHER_LIST, true);
                            CommonFunctions.PrintfWholeStr("AmbientList Launcher value :", ambient_dbData);
                            if (FindAppInHome(appId, ambient_dbData))
                            {
                                AppsLogger.Log("Find this app in AmbientList,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                                bAvailable = false;
                                return true;
                            }
                            break;
                        default:
                            break;

                    }
                }
                else
                {
                    //Check Media Launcher
                    string mediaList = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST, true);
                    CommonFunctions.PrintfWholeStr("Media Launcher value :", mediaList);

                    // This branch covers uninstalled apps, apps without a widget category, and
                    // categories that are not in the category list. For all of them only the media
                    // launcher list is searched.
                    if (FindAppInHome(appId, mediaList))
                    {
                        AppsLogger.Log("Find this app in Media Launcher list,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                        bAvailable = false;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception above is logged, and the app is then reported as available.
                AppsLogger.Log("Exception Happen! ex = " + e, AppsLogger.LogLevel.LOG_ERROR);
            }
            bAvailable = true;
            AppsLogger.Log("Didn't Find this app in home,  Available AddToHome", AppsLogger.LogLevel.LOG_ERROR);
            return true;
        }

        /// <summary>
        /// Parses cateListData as JSON and looks in its categories array for an entry whose id
        /// string equals cateId exactly. For example, {"categories":[{"id":"d/game.category"}]}
        /// matches "d/game.category". A parse error or a missing array is logged and gives false.
        /// </summary>
        static private bool IsCategoryExist(string cateId,string cateListData)
        {
            try
            {
                // Malformed JSON makes JsonMapper.ToObject throw; the catch below turns that into
                // false.
                JsonData cateListJson = JsonMapper.ToObject(cateListData);
                if (cateListJson != null && cateListJson["categories"] != null)
                {
                    JsonData appLayerJson = cateListJson["categories"];
                    int count = 0;
                    count = appLayerJson.Count;
                    AppsLogger.I("list count = " + count.ToString());
                    for (int i = 0; i < count; i++)
                    {
                        JsonData listItem = appLayerJson[i];
                        if (listItem != null && listItem["id"] != null)
                        {
                            AppsLogger.Log("category id:" + listItem["id"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            // The comparison is ordinal and case-sensitive, and the first match
                            // returns at once.
                            if (listItem["id"].ToString().Equals(cateId))
                            {
                                AppsLogger.Log("Find this category, category id is : " + cateId, AppsLogger.LogLevel.LOG_ERROR);
                                return true;
                            }
                        }
                    }
                }
                AppsLogger.Log("Didn't find this category.", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("FindAppInHome Exception Happen! e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return false;
        }

        /// <summary>
        /// Parses a launcher list shaped like {"app_layer":{"list":[{"id":..,"exclusive":..}]}}.
        /// Returns true when an entry has the matching id and either has exclusive "T" or has no
        /// exclusive field at all. A parse error or a missing app_layer or list gives false.
        /// </summary>
        static public bool FindAppInHome(string appId,string homeData)
        {
            try
            {
                JsonData homeJson = JsonMapper.ToObject(homeData);
                if (homeJson != null && homeJson["app_layer"] != null)
                {
                    JsonData appLayerJson = homeJson["app_layer"];
                    if (appLayerJson != null && appLayerJson["list"] != null)
                    {
                        int count = 0;
                        count = appLayerJson["list"].Count;
                        AppsLogger.I("list count = " + count.ToString());
                        for (int i = 0; i < count; i++)
                        {
                            JsonData listItem = appLayerJson["list"][i];
                            if (listItem != null && listItem["id"] != null)
                            {
                                AppsLogger.I("id:" + listItem["id"]?.ToString());
                                if (listItem["id"].ToString().Equals(appId))
                                {
                                    AppsLogger.I("Find " + appId + " in home,exclusive: " + (listItem["exclusive"] != null ? listItem["exclusive"]?.ToString() : ""));
                                    if (listItem["exclusive"] != null)
                                    {
                                        // Only the exact string "T" marks an entry exclusive. Any
                                        // other value, for example "F", lets the scan continue, so
                                        // an app listed only non-exclusively counts as not found.
                                        if (listItem["exclusive"]?.ToString() == "T")
                                        {
                                            AppsLogger.Log("This app is exclusive,  can't add to other launcher list,  disable AddToHome button.", AppsLogger.LogLevel.LOG_ERROR);
                                            return true;
                                        }
                                    }
                                    if (listItem["exclusive"] == null)
                                    {
                                        AppsLogger.Log("There is no exclusive parameter,  disable AddToHome button.", AppsLogger.LogLevel.LOG_ERROR);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                AppsLogger.Log("Didn't find this app.", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("FindAppInHome Exception Happen! e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return false;
        }

        /// <summary>
        /// Decides whether an app may be removed. An install in progress, the e-manual id, and
        /// built-in dictionary apps always block removal. Otherwise IsRemovableByCountry allows
        /// removal outright. Failing that, the featured and is_removable rules below decide. A null
        /// model gives false.
        /// </summary>
        public static bool CheckAppRemovable(AppModel appModel)
        {
            if (appModel == null)
            {
                AppsLogger.Log("appModel is null!", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
            AppsLogger.Log("appModel id = " + appModel.AppId + ", app_title = " + appModel.app_title, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("WasWrapper.EManualId = " + WasWrapper.EManualId, AppsLogger.LogLevel.LOG_ERROR);
            bool bRemovable = true;
            try
            {
                // A null AppId makes Equals throw here. The catch below then logs it, and the
                // result stays true.
                if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling
                    || appModel.AppId.Equals(WasWrapper.EManualId) || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appModel.AppId))
                {
                    bRemovable = false;
                }
                else if (DeviceInfo.Instance.IsRemovableByCountry)
                {
                    // The country setting overrides the featured and is_removable rules below, but
                    // not the install-state, e-manual and built-in checks above.
                    bRemovable = true;
                }
                else
                {
                    // This applies on top of the general rule below. For these browser entries,
                    // matched by title or by id, is_removable false blocks removal whatever
                    // app_featured is.
                    if (appModel.app_title.Equals("Web Browser") || appModel.app_title.Equals("Internet") || appModel.AppId.Equals("org.tizen.browser") || appModel.AppId.Equals("3202010022079"))
                    {
                        if (appModel.app_featured.Equals(2) || !appModel.is_removable)
                        {
                            bRemovable = false;
                        }
                    }
                    // Worked cases: app_featured 2 is blocked; 1 with is_removable false is
                    // blocked; 1 with is_removable true, or 0 with either value, stays removable
                    // unless the id is one of the two listed.
                    if (appModel.app_featured.Equals(2) || (appModel.app_featured.Equals(1) && !appModel.is_removable) 
                        || appModel.AppId.Equals("3202106024199") || appModel.AppId.Equals("Ja2mti1oVw.PSBWebApp"))
                    {
                        bRemovable = false;
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("CheckAppRemovable e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log("bRemovable = " + bRemovable.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return bRemovable;
        }

        /// <summary>
        /// Each option index has its own rules. Unlisted indices, 3 included, are always available.
        /// A null model, or one whose id has no app model, gives false.
        /// </summary>
        public static bool CheckOptionAvailable(int optionIndex, ListItemModel model)
        {
            if (model == null)
            {
                return false;
            }
            bool bAvailable = true;
            AppModel appModel = AppModelContainer.GetAppModel(model.Id);
            if (appModel == null)
            {
                AppsLogger.Log("appModel is null!", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }

            // This is read only when age lock is supported, and only option 2 uses it. A failed
            // read is logged and leaves it empty.
            string appAgeLimit = "";
            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
                try
                {
                    JsonData appInfo = WasWrapper.GetAppInfo(model.Id);
                    if (appInfo != null)
                    {
                        appAgeLimit = appInfo["app_age_limit"]?.ToString();
                    }              
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception :" + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            
            AppsLogger.Log("model.Id = " + model.Id + ", app_title = " + appModel.app_title, AppsLogger.LogLevel.LOG_ERROR);
            // Each case can only clear bAvailable, which starts as true.
            switch (optionIndex)
            {
                // Index 0 is blocked in hotel mode, while the app is installing or reinstalling,
                // and for built-in dictionary apps.
                case 0:
                    if (DeviceInfo.Instance.IsHotelMode || appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling 
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id)) 
                    {
                        bAvailable = false;
                    }
                    break;
                // Index 2 requires bParentalLock to be true. It is blocked in hotel mode, on LFD
                // models, during an install, for three listed ids, when the age limit calls for a
                // lock image, and for built-in dictionary apps.
                case 2:
                    AppsLogger.Log("IsHotelMode = " + DeviceInfo.Instance.IsHotelMode.ToString() + " ,IsParentalLock = " + DeviceInfo.Instance.bParentalLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (DeviceInfo.Instance.IsHotelMode || CommonStatusFunction.IsLFDModel() || !DeviceInfo.Instance.bParentalLock || appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling
                        || model.Id.Equals("3202106024199") || model.Id.Equals("Ja2mti1oVw.PSBWebApp") || model.Id.Equals("3202108024633") || BrazilLockController.Instance.IsNeedShowLockImage(appAgeLimit)
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))
                    {
                        bAvailable = false;
                    }
                    break;
                // Index 1 follows CheckAppRemovable's answer exactly.
                case 1:
                    if (CheckAppRemovable(appModel))
                    {
                        bAvailable = true;
                    }
                    else
                    {
                        bAvailable = false;
                    }
                    break;
                // Index 4 is off in retail mode. Otherwise it is blocked during an install, for
                // the built-in source type, the e-manual id, browser entries matched by MainText
                // or id, USB installs, and built-in dictionary apps.
                case 4:
                    if (CommonStatusFunction.IsRetailMode())
                    {
                        bAvailable = false;
                    }
                    else if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling
                        || appModel.installed_source_type.Equals((int)WasWrapper.AppInstalledSourceType.BUILT_IN) || model.Id.Equals(WasWrapper.EManualId) 
                        || model.MainText.Equals("Web Browser") || model.Id.Equals("org.tizen.browser") || model.Id.Equals("3202010022079") || appModel.IsUsbInstall
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))
                    {
                        bAvailable = false;
                    }
                    break;
                // Index 5 uses the same rules as index 4, except that install state and USB
                // installs do not block it and two more listed ids do.
                case 5:
                    if (CommonStatusFunction.IsRetailMode())
                    {
                        bAvailable = false;
                    }
                    else if (appModel.installed_source_type.Equals((int)WasWrapper.AppInstalledSourceType.BUILT_IN) || model.Id.Equals(WasWrapper.EManualId) 
                        || model.MainText.Equals("Web Browser") || model.Id.Equals("org.tizen.browser") || model.Id.Equals("3202010022079") 
                        || model.Id.Equals("3202106024199") || model.Id.Equals("Ja2mti1oVw.PSBWebApp") 
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))
                    {
                        bAvailable = false;
                    }
                    break;
                // Indices 6 and 7 are blocked only while the app is installing or reinstalling.
                case 6:
                case 7:
                    if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling)
                    {
                        bAvailable = false;
                    }
                    break;
                default:
                    break;
            }

            AppsLogger.Log("optionIndex = " + optionIndex.ToString() + ", bAvailable = " + bAvailable.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            return bAvailable;
        }

        /// <summary>
        /// Returns the localized string TV_SID_ADD_TO_HOME when bAvailable is true, and
        /// TV_SID_ADDED_HOME otherwise.
        /// </summary>
        public static String GetAppTargetCategory(string appWidgetCategory, string appId, bool bAvailable)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            StringBuilder sb = new StringBuilder("");
            if (bAvailable)
            {
                sb.Append(StoreResources.GetText("TV_SID_ADD_TO_HOME"));
            }
            else
            {
                sb.Append(StoreResources.GetText("TV_SID_ADDED_HOME"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Looks up the application info for pkgName, reads its shared resource path, and disposes
        /// the ApplicationInfo once the path has been copied into the local.
        /// </summary>
        public static string GetPkgSharedResPath(string pkgName)
        {
            string resPath = "";
            ApplicationInfo detailAppInfo = new ApplicationInfo(pkgName);
            if (detailAppInfo != null)
            {
                AppsLogger.Log("detailAppInfo.SharedResourcePath = " + detailAppInfo.SharedResourcePath, AppsLogger.LogLevel.LOG_ERROR);
                resPath = detailAppInfo.SharedResourcePath;
                detailAppInfo.Dispose();
            }
            AppsLogger.Log("resPath = " + resPath, AppsLogger.LogLevel.LOG_ERROR);
            return resPath;
        }

        /// <summary>
        /// Hides the loading view and triggers EVENT_MAIN_UPDATE_LAYOUT before showing the general
        /// server error box. It passes errorCode, which defaults to empty, and no focus widget.
        /// </summary>
        public static void ShowSeverErrorMsgBox(string errorCode = "")
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LoadingView.Instance.HideLoading();
            EventMediator.Trigger("EVENT_MAIN_UPDATE_LAYOUT", null);
            var popupParams = new JsonData();
            popupParams["msgBoxType"] = (int)CommonDefines.PopupMessageBoxType.GENERALSERVERERROR;
            popupParams["errorCode"] = errorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupParams);
        }

        /// <summary>
        /// Does the same as ShowSeverErrorMsgBox, but shows the THISAPPNOTSUPPORT box and does not
        /// trigger the layout update event.
        /// </summary>
        public static void ShowAppNotSupportMsgBox(string errorCode = "")
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LoadingView.Instance.HideLoading();
            var popupParams = new JsonData();
            popupParams["msgBoxType"] = (int)CommonDefines.PopupMessageBoxType.THISAPPNOTSUPPORT;
            popupParams["errorCode"] = errorCode; 
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupParams);
        }

        /// <summary>
        /// Handles selecting an item in a My Apps list. An installed app is launched, unless it is
        /// installing, in which case an updating toast is shown instead. An app that is not
        /// installed opens DetailView. The current view's parameter records the focus widget with
        /// its group and item indices, and DetailView receives only the app id.
        /// </summary>
        public static void ClickMyAppsItem(ListHEx linearView, ListItemModel model, int groupIndex, int itemIndex)
        {
            if (linearView == null)
            {
                AppsLogger.Log("linearView.is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log("linearView.Name = " + linearView.Name, AppsLogger.LogLevel.LOG_ERROR);

            if (WasWrapper.IsInstalledApp(model.Id))
            {
                AppModel appModel = AppModelContainer.GetAppModel(model.Id);
                AppsLogger.Log("IsAppInstalling = " + appModel?.InstallStatus, AppsLogger.LogLevel.LOG_ERROR);
                // Only Status_Installing stops the launch here; an app in Status_ReInstalling is
                // still launched.
                if (appModel != null && appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing)
                {
                    InstallWrapper.DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdating, model.Id);
                    return;
                }
                LaunchWrapper.LaunchApp(model.Id,"","");
            }
            else
            {
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                viewInfo.navigateViewInfo.ViewID = "DetailView";
                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                AppsViewInfo currentAppsViewInfo = new AppsViewInfo();
                currentAppsViewInfo.FocusWidget = StoreFocusController.GetFocus();
                currentAppsViewInfo.FocusWidgetGroupIndex = groupIndex;
                currentAppsViewInfo.FocusWidgetItemIndex = itemIndex;
                AppsViewInfo appsViewInfo = new AppsViewInfo();
                appsViewInfo.AppID = model.Id;
                viewInfo.currentViewInfo.Parameter = currentAppsViewInfo;
                viewInfo.navigateViewInfo.Parameter = appsViewInfo;
                Router.GetInstance().Navigate("DetailView", viewInfo);
            }
        }

        /// <summary>
        /// Counts every view under a layer by adding GetChildCnt for each top-level child. For
        /// example, a layer with two children, one of them holding three leaf views, gives 1 + (1 +
        /// 3) = 5. A null layer, or one with no children, gives 0.
        /// </summary>
        public static int GetAttachedViewCnt(Layer layer)
        {
            if (layer == null)
            {
                return 0;
            }

            int count = 0;
            uint sceneCount = layer.GetChildCount();
            if (sceneCount == 0)
            {
                return count;
            }

            for (uint sceneIndex = 0; sceneIndex < sceneCount; sceneIndex++)
            {
                View sceneView = layer.GetChildAt(sceneIndex);
                if (sceneView != null)
                {
                    count += GetChildCnt(sceneView);
                }
            }
            return count;
        }

        /// <summary>
        /// Recursively counts a view and all its descendants, the view itself included, so a leaf
        /// gives 1 and a null view gives 0.
        /// </summary>
        public static int GetChildCnt(View view)
        {
            if (view == null)
            {
                return 0;
            }
            int count = 1;
            uint childCount = view.GetChildCount();
            if (childCount == 0)
            {
                return count;
            }
            for (uint childIndex = 0; childIndex < childCount; childIndex++)
            {
                View childView = view.GetChildAt(childIndex);
                if (childView != null)
                {
                    count += GetChildCnt(childView);
                }
            }
            return count;
        }

        /// <summary>
        /// Turns a Tizen locale string into a .NET culture name. It cuts everything from the first
        /// dot, remaps a few codes, and turns underscores into hyphens. For example, "en_US.UTF-8"
        /// becomes "en_US" and then "en-US", and "ckb_I" becomes "ckb_IQ" and then "ckb-IQ". A null
        /// language throws at Contains.
        /// </summary>
        public static string TizenToDotnetLocale(string language)
        {
            if (language.Contains("."))
            {
                // Only the first dot counts, so "a.b.c" keeps "a".
                language = language.Substring(0, language.IndexOf('.'));
            }
            // Keys here carry no dot because the suffix is already cut. Values with no match pass
            // through unchanged apart from the underscore replacement.
            switch (language)
            {
                case "az_AZ":
                    language = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    language = "bs";
                    break;
                case "ckb-I":
                case "ckb_I":
                    language = "ckb_IQ";
                    break;
                case "kok_I":
                    language = "kok_IN";
                    break;
                case "sr_RS":
                    language = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    language = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    language = "pa-IN";
                    break;
                case "ha_NG":
                    language = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    language = "ku";
                    break;
                case "mni_I":
                    language = "mni_IN";
                    break;
                case "sat_I":
                    language = "sat_IN";
                    break;
                case "mai_I":
                    language = "mai_IN";
                    break;
                default:
                    break;
            }

            // localization with underscore not working
            return language.Replace('_', '-');
        }

        /// <summary>
        /// Requests review info for a beta-test app. The activation code comes from
        /// betaAppReviewDictionary when it is present, otherwise from the JSON dictionary stored
        /// locally under BetaTestDataManager's localKey. If neither source has the code, an empty
        /// code is sent. The version comes from betaAppDictionary, keyed by the item id. A null
        /// itemView, or an app that is not a beta-test app, returns without any request.
        /// </summary>
        public static void OnPressReview(Tizen.TV.FLUX.Component.Component itemView, ListItemModel itemModel, AppModel appModel)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string activationcode = "";
            try
            {
                if (itemView == null)
                {
                    return;
                }
                if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
                {
                    AppsLogger.Log("Not betaTest app.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                if (BetaTestDataManager.Instance.betaAppReviewDictionary.ContainsKey(itemModel.Id))
                {
                    AppsLogger.Log("case 1", AppsLogger.LogLevel.LOG_ERROR);
                    // A code held in memory takes precedence over the locally stored one.
                    activationcode = BetaTestDataManager.Instance.betaAppReviewDictionary[itemModel.Id];
                }
                else
                {
                    AppsLogger.Log("case 2", AppsLogger.LogLevel.LOG_ERROR);
                    //Before request betaApp review info,  need regain activationCode.
                    string localData = StoreLocalStorage.Instance.GetItem(BetaTestDataManager.Instance.localKey) as string;
                    AppsLogger.Log("ActivationCode data exists : " + (localData != null).ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (localData != null)
                    {
                        // The stored value is a JSON object that maps app ids to activation codes.
                        Dictionary<string, string> BetaCode = JsonHelper.ParseJson<Dictionary<string, string>>(localData);
                        // If there is no entry for this id, the code stays empty and the request
                        // is still sent.
                        if (BetaCode.ContainsKey(itemModel.Id))
                        {
                            activationcode = BetaCode[itemModel.Id];
                        }
                    }
                }
 
                AppsLogger.Log("activationcode exists : " + (!string.IsNullOrEmpty(activationcode)).ToString(), AppsLogger.LogLevel.LOG_ERROR);
                ServerAPI.GetInstance().GetBetaAppReviewInfo(itemModel.Id, activationcode, BetaTestDataManager.Instance.betaAppDictionary[itemModel.Id].BetaAppVersion);

            }
            catch (Exception e)
            {
                // A throw anywhere in the try, including from the request above, leads to one more
                // request here with whatever activation code had been found by then.
                ServerAPI.GetInstance().GetBetaAppReviewInfo(itemModel.Id, activationcode, BetaTestDataManager.Instance.betaAppDictionary[itemModel.Id].BetaAppVersion);
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Takes an app out of beta testing. If a DetailView view model exists for the id, its
        /// terms flag is cleared and its version may be replaced. The app is then either
        /// reinstalled as its normal version or uninstalled, and its BTGID is removed from vconf in
        /// both branches. Exceptions are logged and end the flow at that point.
        /// </summary>
        public static void OnPressLeave(Tizen.TV.FLUX.Component.Component itemView, ListItemModel itemModel, AppModel appModel)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (itemView == null)
                {
                    return;
                }
                if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
                {
                    AppsLogger.Log("Not betaTest app.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // If no view model is returned, this update is skipped and the leave still
                // proceeds.
                DetailViewModel detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, itemModel.Id) as DetailViewModel;
                if (detailViewModel != null && detailViewModel.model != null)
                {
                    detailViewModel.model.IsTermsChecked = false;
                    string normalVersion = BetaTestDataManager.Instance.GetNormalAppVersion(itemModel.Id);
                    AppsLogger.Log("normalVersion = " + normalVersion, AppsLogger.LogLevel.LOG_ERROR);
                    
                    // The version is replaced only when a normal app exists and its version string
                    // is not empty; otherwise the view keeps its current version.
                    if (BetaTestDataManager.Instance.IsNormalAppExistence(itemModel.Id) && !string.IsNullOrEmpty(normalVersion))
                    {
                        detailViewModel.model.version = normalVersion;
                    }
                }

                if (BetaTestDataManager.Instance.IsNormalAppExistence(itemModel.Id))
                {
                    AppsLogger.Log("reinstall case", AppsLogger.LogLevel.LOG_ERROR);
                    // In this branch the BTGID is removed before the install starts. The uninstall
                    // branch below removes it after uninstalling.
                    BetaTestDataManager.Instance.RemoveBTGIDFromVconf(itemModel.Id);
                    InstallMgr.InstallApp(itemModel.Id, itemModel.MainText, appModel.app_size, false, appModel.AppIconUrl, null, false);

                    if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(itemModel.Id))
                    {
                        //After reinstall bulit in APP(pre-loaded) ,  need remove it from Apps.
                        AppsLogger.Log("After reinstall built in app,  need remove it from Apps.", AppsLogger.LogLevel.LOG_ERROR);

                        // The payload carries the id under both app_id and appID, and eventType
                        // repeats the event name.
                        JsonData param = new JsonData();
                        param["app_id"] = itemModel.Id;
                        param["appID"] = itemModel.Id;
                        param["eventType"] = "EVENT_UNINSTALL_START";
                        EventMediator.Trigger("EVENT_UNINSTALL_START", param);
                    }
                }
                else
                {
                    AppsLogger.Log("uninstall case", AppsLogger.LogLevel.LOG_ERROR);
                    UninstallMgr.UninstallApp(itemModel.Id);

                    AppsLogger.Log("use new api to uninstall betatest app then remove BTGID.", AppsLogger.LogLevel.LOG_ERROR);
                    BetaTestDataManager.Instance.RemoveBTGIDFromVconf(itemModel.Id);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Starts sync, auto-update monitoring and a query for installing apps, in that order, but
        /// only once the file /run/was_ready exists. Without the file, all three calls are skipped,
        /// and nothing here retries them.
        /// </summary>
        public static void CheckAppSyncAndAutoUpdate()
        {
            AppsLogger.Log("CheckAppSyncAndAutoUpdate", AppsLogger.LogLevel.LOG_ERROR);
            bool wasReady = global::System.IO.File.Exists("/run/was_ready");
            AppsLogger.Log("wasReady = " + wasReady.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (!wasReady)
            {
                AppsLogger.Log("WAS process not ready,  can't call was AppManager API!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            
            SyncWrapper.StartSync();
            AutoUpdateWrapper.MonitorAppAutoUpdate();
            InstallWrapper.GetInstallingApps(null);
        }

        /// <summary>
        /// Reads the DB_COBALT_YOUTUBE_UPDATE vconf int and shows the auto-update popup when the
        /// read succeeded, auto-update is on, and the value equals YouTubeUpdateFail. Exceptions
        /// are logged and swallowed.
        /// </summary>
        public static void OnCheckYoutubeUpdate()
        {
            try
            {
                AppsLogger.Log("Check Youtube Update status when first enter Appstore.", AppsLogger.LogLevel.LOG_ERROR);
                int callResult;
                int youtubeUpdateStatus = -1;
                callResult = Tizen.TV.System.Vconf.GetInt(CommonDefines.DB_COBALT_YOUTUBE_UPDATE, out youtubeUpdateStatus);
                AppsLogger.Log("result = " + callResult.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("youtubeUpdateStatus = " + youtubeUpdateStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // Both the call result and the stored value are compared with the ERROR code, so
                // either a failed read or a stored ERROR value skips the popup.
                if (callResult != (int)CommonDefines.VCONFErrorCode.ERROR && youtubeUpdateStatus != (int)CommonDefines.VCONFErrorCode.ERROR)
                {
                    bool isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
                    AppsLogger.Log("isAutoUpdateOn = " + isAutoUpdateOn.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (isAutoUpdateOn && youtubeUpdateStatus == (int)CommonDefines.YouTubeUpdateStatus.YouTubeUpdateFail)
                    {
                        PopupController.ShowPopup(CommonDefines.PopupType.AutoUpdatePopup);
                        AppsLogger.Log("After show youtube update fail popup,  set vconf value to 2.", AppsLogger.LogLevel.LOG_ERROR);
                        // Writing YouTubeUpdateChecked means later calls no longer match
                        // YouTubeUpdateFail, so each recorded failure shows the popup only once.
                        VconfWrapper.SetInt(CommonDefines.DB_COBALT_YOUTUBE_UPDATE, (int)CommonDefines.YouTubeUpdateStatus.YouTubeUpdateChecked);
                    }
                }                
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Set once the auto-update popup has been shown, so OnCheckAutoUpdate shows it at most
        /// once for the life of the static field; nothing in this class resets it.
        /// </summary>
        static bool bAutoUpdateChecked = false;
        /// <summary>
        /// Shows the auto-update popup when auto-update is on, the state is COMPLETE or
        /// FAIL_MEMORY_FULL, the popup has not been shown yet, and the auto-update collection holds
        /// at least one entry after GetDeviceNeedMemory runs.
        /// </summary>
        public static void OnCheckAutoUpdate()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
            int autoUpdateStatus = (int)AutoUpdateWrapper.CheckAppAutoUpdateState();
            AppsLogger.Log("autoUpdateStatus[0:init, 1:start, 2:complete, 3:failed other, 4: failed memory full] = " + autoUpdateStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (isAutoUpdateOn)
            {
                if ((autoUpdateStatus == (int)CommonDefines.AUTO_UPDATE_STATE.COMPLETE) || (autoUpdateStatus == (int)CommonDefines.AUTO_UPDATE_STATE.FAIL_MEMORY_FULL))
                {
                    if (!bAutoUpdateChecked)
                    {
                        AutoUpdateViewModel.GetDeviceNeedMemory();
                        AppsLogger.Log("AutoUpdateViewModel.AutoUpdateCollection.DataList.Count = " + AutoUpdateViewModel.autoUpdateCollection?.DataList?.Count, AppsLogger.LogLevel.LOG_ERROR);
                        // If the collection or its list is null, the lifted comparison is false.
                        // Nothing is shown and the latch stays unset, so a later call checks
                        // again.
                        if (AutoUpdateViewModel.autoUpdateCollection?.DataList?.Count > 0)
                        {
                            PopupController.ShowPopup(CommonDefines.PopupType.AutoUpdatePopup);
                            bAutoUpdateChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the data.rsp.content value of a JSON response to local storage under
        /// EUUserCountData, in its string form.
        /// </summary>
        public static void OnParseUserCountData(object obj)
        {
            try
            {
                AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
                // The pattern match both rejects null and non-JsonData arguments and binds
                // jsonObject.
                if (!(obj is JsonData jsonObject))
                {
                    AppsLogger.Log("no jsonObject, no UserCount data", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // A null content returns early. An exception while walking the data and rsp path
                // is caught below, so nothing is stored.
                if (jsonObject["data"]["rsp"]["content"] == null)
                {
                    AppsLogger.Log("UserCount data is null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                string strContent = jsonObject["data"]["rsp"]["content"].ToString();
                StoreLocalStorage.Instance.SetItem("EUUserCountData", strContent);
                AppsLogger.Log("EUUserCountData is : " + strContent, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
