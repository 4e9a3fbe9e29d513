/*
 * Builds and refreshes the context menu shown on app tiles in the apps tab. AttachMenu reads the
 * focused element's UI JSON for the app id and widget category, and replaces the category with the
 * installed one when they differ. It then asks GetMenuList for the items and stores them on the
 * element. GetMenuList reads the component that AttachMenu saved in a shared static field, so it
 * returns null until AttachMenu has run with a non-null component. Each menu item re-reads the
 * element's UI JSON when built and in Update, then acts in OnSelected by logging a KPI event and
 * adding the app to home or opening its detail page. ClearAndUpdateMenu posts the rebuild to the
 * main thread.
 */
using System.Collections.Generic;
using Tizen.NUI;
using System.Text.Json.Nodes;
using Tizen.Applications;
using LitJson;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsCommon;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Static helpers that turn a tile component's UI JSON into a list of MenuItem objects and
    /// decide which items are enabled.
    /// </summary>
    public class ATLauncherCommon
    {

        /// <summary>
        /// Component most recently passed to AttachMenu. GetMenuList hands it to every item it
        /// creates, so a menu built there always targets this component rather than one passed in.
        /// </summary>
        private static Component eleComp = null;

        public ATLauncherCommon()
        {

        }

        /// <summary>
        /// This function will added to attach the context menu for the component while this component focused.
        /// </summary>
        /// <returns>True/False. "True" is success. "False" is failed.</returns>
        public static bool AttachMenu(Component comp)
        {
            if (comp == null)
            {
                return false;
            }
            // Records the component before the element check, so eleComp is updated even when this
            // call later returns false.
            AppsCommonLogger.Error("comp.InstanceID: " + comp.InstanceID);

            eleComp = comp;
            Element element = comp.CurrentElement;

            if (element == null)
            {
                return false;
            }
            AppsCommonLogger.Info("element.UIJson: " + element.UIJson?.ToString());

            JsonObject uiJson = null;
            try
            {
                // A null UIJson is parsed as an empty string. Malformed text or JSON that is not
                // an object leaves uiJson null, and the method then returns false.
                uiJson = JsonNode.Parse(element?.UIJson ?? string.Empty) as JsonObject;
            }
            catch (global::System.Text.Json.JsonException e)
            {
                AppsCommonLogger.Error("invalid UIJson: " + e.Message);
            }

            if (uiJson == null)
            {
                return false;
            }

            string appId = uiJson["extra_app_id"]?.ToFullString();

            if (appId == null)
            {
                return false;
            }

            string appWgtCategory = uiJson["app_widget_category"]?.ToString();

            AppsCommonLogger.Error("appId :" + appId + ",appWgtCategory :" + appWgtCategory);

            // An installed app may report a different category from the one cached in the tile
            // JSON. A non-empty category that differs wins. For example, a tile saying "game" for
            // an app now installed as "video" builds the menu with "video".
            string checkCategory = AppsCommonFunction.GetWasCategory(appId);
            //Update category after installation
            if (!string.IsNullOrEmpty(checkCategory) && !checkCategory.Equals(appWgtCategory))
            {
                appWgtCategory = checkCategory;
                AppsCommonLogger.Error("after installed successfully, update to " + appWgtCategory);
            }

            List<MenuItem> menu = GetMenuList(appId, appWgtCategory);

            // A null list means the app id was empty or no component was stored. The existing menu
            // is then left unchanged and false is returned.
            if (menu != null)
            {
                // attach to the component
                element.Menu = menu;
                return true;
            };
            return false;
        }

        /// <summary>
        /// Builds the context menu items for the given app.
        /// </summary>
        /// <returns>list of menu items, or null if there is no app or component.</returns>
        public static List<MenuItem> GetMenuList(string appId, string appWgtCategory)
        {
            AppsCommonLogger.Error("appId :" + appId);

            // A null appId would pass this test. AttachMenu guards against it, and IsVisible also
            // returns false for null.
            if (appId != "" && eleComp != null)
            {
                // create and append menu for the component
                List<MenuItem> menu = new List<MenuItem>();
                
                // While the app is installing, the menu holds only Cancel, and its Enable is not
                // set here. Otherwise items are appended in the order Add to Home (conditional),
                // Delete, Lock (non-LFD only), Reinstall, View Detail. For a non-LFD TV app
                // already on home, that gives four items.
                if (InstallingAppManager.Instance.IsAppInstalling(appId))
                {
                    //Display cancel menu if app status is ready or installing
                    menu.Add(new LauncherMenuCancel(eleComp));
                    AppsCommonLogger.Error("Menu Cancel");
                }
                else
                {
                    if (IsNeedDisplayAddToHome(appId, appWgtCategory))
                    {
                        menu.Add(new LauncherMenuAddToHome(eleComp));
                    }
                    else
                    {
                        AppsCommonLogger.Error(appId + " has added to home");
                    }
                    menu.Add(new LauncherMenuDelete(eleComp));
                    if (!AppsCommonFunction.IsLFDModel())
                    {
                        menu.Add(new LauncherMenuLock(eleComp));
                    }
                    menu.Add(new LauncherMenuReinstall(eleComp));
                    menu.Add(new LauncherMenuViewDetail(eleComp));

                    // The enable pass runs only in the non-installing branch. Each item's ID is
                    // routed through IsVisible, so items stay listed even when their option is
                    // unavailable.
                    for (int i = 0; i < menu.Count; i++)
                    {
                        menu[i].Enable = IsVisible(menu[i].ID, appId);
                    }
                }

                AppsCommonLogger.Error("menu.Count: " + menu.Count);

                return menu;
            }
            return null;
        }

        /// <summary>
        /// Decides whether Add to Home appears at all. When the home-category vconf has been
        /// received and lists this category, the category manager decides per category and app.
        /// Otherwise the general add-to-home check is used, and its isModified output is ignored.
        /// </summary>
        private static bool IsNeedDisplayAddToHome(string appId, string appWgtCategory)
        {
            bool canAddToHome = false;
            if (ATHomeCategoryManager.Instance.IsHomeCategoryVconfExist() &&//HomeCategoryVconf is received
                ATHomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(appWgtCategory))
            {
                canAddToHome = ATHomeCategoryManager.Instance.IsAvailableAddToCategory(appWgtCategory, appId);
            }
            else
            {
                bool isModified = false;
                AppsCommonFunction.IsAvailableAddToHome(appId, out canAddToHome, out isModified);
            }

            AppsCommonLogger.Error(":" + canAddToHome);
            return canAddToHome;
        }

        /// <summary>
        /// Maps a menu item ID to its option-availability check. The IDs must match the strings the
        /// items assign to ID. Cancel and any unrecognised ID are always enabled, and a null appId
        /// disables everything.
        /// </summary>
        private static bool IsVisible(string menuID, string appId)
        {
            if (appId == null)
            {
                return false;
            }
            AppsCommonLogger.Info("appId : " + appId + ", menuID : " + menuID);

            bool ret = false;
            switch (menuID)
            {
                case "ATLauncherMenuAddToHome":
                    ret = CheckAddToHomeEnableState(appId);
                    break;
                case "ATLauncherMenuDelete":
                    ret = AppsCommonFunction.CheckOptionAvailable(AppsCommonType.App_Option_Delete, appId);
                    break;
                case "ATLauncherMenuLock":
                    ret = AppsCommonFunction.CheckOptionAvailable(AppsCommonType.App_Option_Lock, appId);
                    break;
                case "ATLauncherMenuReinstall":
                    ret = AppsCommonFunction.CheckOptionAvailable(AppsCommonType.App_Option_ReInstall, appId);
                    break;
                case "ATLauncherMenuViewDetail":
                    ret = AppsCommonFunction.CheckOptionAvailable(AppsCommonType.APP_Option_Display_Detail, appId);
                    break;
                case "ATLauncherMenuCancel":
                    ret = true;
                    break;
                default:
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Shared by IsVisible and LauncherMenuAddToHome.Update, so the menu build and later
        /// refreshes use the same rule.
        /// </summary>
        public static bool CheckAddToHomeEnableState(string appId)
        {
            return AppsCommonFunction.CheckOptionAvailable(AppsCommonType.App_Option_AddToHome, appId);
        }

        /// <summary>
        /// uiJson and appId are used only for the guard below. The rebuilt menu takes its data from
        /// the component's current element through AttachMenu.
        /// </summary>
        public static void ClearAndUpdateMenu(Component comp, JsonObject uiJson, string appId)
        {
            try
            {
                if (comp == null || uiJson == null || string.IsNullOrEmpty(appId))
                    return;

                AppsCommonLogger.Error("update menu for Downloaded row tile.");
                // The clear and rebuild run on the main thread. The old list is emptied in place,
                // then AttachMenu assigns a new list to element.Menu. If AttachMenu then fails,
                // the element keeps the now-empty old list.
                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread(delegate (FSEventManager.Object obj)
                {
                    List<MenuItem> menu = comp?.CurrentElement?.Menu;
                    AppsCommonLogger.Error("menu.Count :" + menu?.Count.ToString());
                    //clear
                    menu?.Clear();
                    ATLauncherCommon.AttachMenu(comp);
                }, null);
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
        }
    }

    /// <summary>
    /// Menu item that adds the tile's app to the home screen. Its title depends on the product type
    /// and the target category.
    /// </summary>
    class LauncherMenuAddToHome : MenuItem
    {
        Component component;
        private string appId;
        private string appWidgetCategory;
        private JsonObject uiJson;

        public LauncherMenuAddToHome(Component comp)
        {
            ID = "ATLauncherMenuAddToHome";
            component = comp;

            GetUIData();
        }

        /// <summary>
        /// Refreshes appId, appWidgetCategory and uiJson from the element's current JSON. If the
        /// element is null, the values from the previous read are kept.
        /// </summary>
        void GetUIData()
        {
            Element element = component.CurrentElement;
            if (element == null)
            {
                return;
            }

            uiJson = JsonNode.Parse(element?.UIJson).AsObject();
            if (uiJson != null)
            {
                if (uiJson["extra_app_id"] != null)
                {
                    appId = uiJson["extra_app_id"].ToFullString();
                }
                if (uiJson["app_widget_category"] != null)
                {
                    string value = uiJson["app_widget_category"].ToFullString();
                    appWidgetCategory = value;
                }
            }

            AppsCommonLogger.Info("[LauncherMenuAddToHome] " + appId + ", appWidgetCategory : " + appWidgetCategory);
        }

        public override void Update()
        {
            try
            {
                AppsCommonLogger.Error("[LauncherMenuAddToHome]");

                GetUIData();

                if (appId == null)
                {
                    AppsCommonLogger.Error("appId is null, just return");
                    return;
                }

                // Enable is set before the title because The Wall branch chooses between its "add"
                // and "added" texts based on it.
                Enable = ATLauncherCommon.CheckAddToHomeEnableState(appId);

                // LFD models choose between a task-bar text and a favourites text depending on the
                // flip product. Other non-Wall TVs show the title returned by the category manager
                // for this category and app.
                if (AppsCommonFunction.IsLFDModel())
                {
                    if (AppsCommonFunction.IsFlipProduct())
                    {
                        Title = AppsLanguageResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                    }
                    else
                    {
                        Title = AppsLanguageResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                    }
                }
                else if (FSSystemProperty.IsTheWall)
                {
                    if (Enable)
                    {
                        Title = AppsLanguageResources.GetText("WALL_SID_ADD_TO_HOME");
                    }
                    else
                    {
                        Title = AppsLanguageResources.GetText("WALL_SID_ADDED_HOME");
                    }
                }
                else
                {
                    Title = ATHomeCategoryManager.Instance.GetTargetCategory(appWidgetCategory, appId);
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("[LauncherMenuAddToHome], Exception = " + e.Message);
            }
        }

        public override void OnSelected()
        {
            base.OnSelected();

            if (appId == null)
            {
                AppsCommonLogger.Error("[LauncherMenuAddToHome] appId is null, just return");
                return;
            }

            // When Message.Show reports that the network-check popup is displayed, the action
            // stops before any KPI log or home request.
            if (Message.Show(Message.Type.B2B_Network_Check, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Error("Nudge popup is shown");
                return;
            }

            AppsCommonLogger.Error("[LauncherMenuAddToHome] OnSelected, Visible : " + Visible);

            JsonObject logBody = new JsonObject();
            logBody["appid"] = appId;
            // The position is read from content_detail.content_position when both exist, and
            // otherwise stays null. ssostatus is "n" when the login state is 0 and "y" for any
            // other value.
            logBody["appposition"] = uiJson["content_detail"]?["content_position"]?.ToFullString();
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                logBody["ssostatus"] = "n";
            }
            else
            {
                logBody["ssostatus"] = "y";
            }
            AppsTabKPILogger.Instance.AddEventLog("LPADDTOHOME", logBody);

            // request to the Application Service about add to home
            if (!InstallingAppManager.Instance.IsAppInstalling(appId))
            {
                JsonData obj = WasWrapper.GetAppInfo(appId);
                if (obj != null)
                {
                    AppsCommonFunction.AddToHome(appId, obj["app_title"]?.ToString(), obj["app_icon_path"]?.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Menu item that opens the app's detail page in the store app. The page is gated by an
    /// age-based PIN popup, or a message box appears when details are unavailable.
    /// </summary>
    class LauncherMenuViewDetail : MenuItem
    {
        Component component;
        private string appId;
        private string appTitle;
        private string appLimitAge;
        private JsonObject uiJson;

        public LauncherMenuViewDetail(Component comp)
        {
            ID = "ATLauncherMenuViewDetail";
            component = comp;

            GetUIData();
        }

        /// <summary>
        /// The age limit is fetched only when the JSON has an app id. appTitle may stay null when
        /// the JSON has no title.
        /// </summary>
        void GetUIData()
        {
            Element element = component.CurrentElement;
            if (element == null)
            {
                return;
            }

            uiJson = JsonNode.Parse(element?.UIJson).AsObject();
            if ((uiJson != null) && (uiJson["extra_app_id"] != null))
            {
                appId = uiJson["extra_app_id"].ToFullString();
                appTitle = uiJson["title"]?.ToFullString();
                appLimitAge = WasWrapper.GetAppLimitedAge(appId);
            }

            AppsCommonLogger.Info("[LauncherMenuViewDetail] " + appId);
        }

        public override void Update()
        {
            GetUIData();

            Enable = AppsCommonFunction.CheckOptionAvailable(AppsCommonType.APP_Option_Display_Detail, appId);

            Title = AppsLanguageResources.GetText("TV_SID_VIEW_DETAILS");
        }

        /// <summary>
        /// Unlike Add to Home, the KPI event here is logged before the network check, so it is
        /// recorded even when the popup stops the action. base.OnSelected runs only when neither
        /// early return is taken.
        /// </summary>
        public override void OnSelected()
        {
            AppsCommonLogger.Error("[LauncherMenuViewDetail] OnSelected, View Detail");

            if (appId == null)
            {
                AppsCommonLogger.Error("[LauncherMenuViewDetail] appId is null, just return");
                return;
            }

            // Add log to kpi

            JsonObject logBody = new JsonObject();
            logBody["appid"] = appId;
            logBody["appposition"] = uiJson["content_detail"]?["content_position"]?.ToFullString();
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                logBody["ssostatus"] = "n";
            }
            else
            {
                logBody["ssostatus"] = "y";
            }
            AppsTabKPILogger.Instance.AddEventLog("LPVIEWDETAILS", logBody);

            if (Message.Show(Message.Type.B2B_Network_Check, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Error("Nudge popup is shown");
                return;
            }

            if (Enable)
            {
                // When the lock manager wants the lock image for this age limit, the detail page
                // opens only through the PIN popup's callback. Otherwise it opens straight away.
                if (BrazilLockManager.Instance.IsNeedShowLockImage(appLimitAge))
                {
                    DisplayPinPopup(appTitle);
                }
                else
                {
                    DeeplinkAppsDetail();
                }
            }
            else
            {
                // A disabled item still reacts to selection with a "no details" message box. The
                // message text is nested as serialized JSON under the extraParams key.
                string commandName = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> extraParams = new Dictionary<string, string>();
                extraParams["type"] = ((int)AppsCommonType.AppsCommonMessageType.MESSAGE_BOX).ToString();
                extraParams["command"] = "AppsTabMessageBoxPopupInfo";
                JsonObject msgBody = new JsonObject();
                msgBody["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS");
                extraParams["extraParams"] = msgBody.ToFullString();
                Singleton<AppsServiceManager>.GetInstance().InvokeService(commandName, extraParams, null, false);
            }

            base.OnSelected();
        }

        /// <summary>
        /// Shows the PIN popup through the apps service, and AppClickPinPopupCallback is registered
        /// to open the detail page afterwards.
        /// </summary>
        private void DisplayPinPopup(string title)
        {
            AppsCommonLogger.Error("");

            string commandName = "AppsTabPinPopupInfo";
            Dictionary<string, string> extraParams = new Dictionary<string, string>();
            extraParams["command"] = "AppsTabPinPopupInfo";
            extraParams["title"] = title;
            extraParams["appId"] = appId;
            Singleton<AppsServiceManager>.GetInstance().InvokeService(commandName, extraParams, AppClickPinPopupCallback, false);
        }
        private void AppClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Error("AppClickPinPopupCallback");

            DeeplinkAppsDetail();
        }

        /// <summary>
        /// Sends a launch request to the store app asking for its detail sub-menu with widget_id
        /// set to appId. The extras are added only when ExtraData is non-null, and the request is
        /// sent either way.
        /// </summary>
        private void DeeplinkAppsDetail()
        {
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "com.quavilor.tv.store";
            if (appControl.ExtraData != null)
            {
                appControl.ExtraData.Add("Sub_Menu", "detail");
                appControl.ExtraData.Add("widget_id", appId);
                appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            }
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
