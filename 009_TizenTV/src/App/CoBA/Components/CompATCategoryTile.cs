/*
 * Renders one apps-tab content tile and turns a selection of it into an action. Run builds the
 * single element, fills it with UI JSON that PreviewManager holds for this instance ID, and
 * registers for content-status updates; OnUpdate reloads that JSON and OnExit unregisters.
 * OnSelected parses the selected element's JSON, stops early for the terms check or a nudge popup,
 * logs a KPI event and dispatches on its "type" to open store pages, launch apps, open the
 * promotion app or run a setting option. Popups are requested through AppsServiceManager services,
 * and their reply callbacks read "button_clicked" and the element field that Run created.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;
using LitJson;
using global::Tizen.Applications;
using global::Tizen.TV.DownloadableApplications;
using global::Tizen.TV.Service.AppsCommon;
using global::Tizen.TV.Service.CoBA.BPI;
using global::Tizen.TV.Service.CoBA.Core;
using global::Tizen.TV.Service.CoBA.Core.Util;
using global::Tizen.TV.Service.CoBA.Common;
using global::System.Runtime.InteropServices;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Acts as a content-status listener so PreviewManager can call OnUpdate whenever the data
    /// stored under this tile's instance ID changes.
    /// </summary>
    internal class CompATCategoryTile : Component, IContentStatusListener
    {
        /// <summary>
        /// Passed to the base constructor as this component's class identifier.
        /// </summary>
        public static readonly string CLASS_ID = "d/apps.tab.content.layer.tile";
        /// <summary>
        /// The one element this tile shows. Run creates it and OnExit clears it. The popup
        /// callbacks read this field rather than a selected element, so they act on this tile's
        /// current JSON.
        /// </summary>
        private CompATCategoryTileElement element;
        private String instanceID = null;
        /// <summary>
        /// Cached PreviewManager used for listener registration; the data reads call GetInstance
        /// again.
        /// </summary>
        private PreviewManager pm = PreviewManager.GetInstance();

        /// <summary>
        /// Reassigned in getListIndex to the logger's shared kpiListIndexInfo dictionary, so it
        /// refers to that same object and is not a private copy.
        /// </summary>
        private Dictionary<string, int> kpiListInformation = new Dictionary<string, int>();

        public CompATCategoryTile(Component parent, string instanceId)
            : base(parent, CompATCategoryTile.CLASS_ID, instanceId)
        {

        }

        /// <summary>
        /// Factory with the parent/instance-ID signature, returning a new tile that has not been
        /// run yet; Run must follow before the tile has an element.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            // Implement DYNAMIC CREAT COMPONET BUILDER TYPE
            Component comp = new CompATCategoryTile(parent, instanceId);
            AppsCommonLogger.Error("InstanceID = " + comp?.InstanceID);
            return comp;
        }

        /// <summary>
        /// The element is built before the listener is registered and the data is read, so OnUpdate
        /// and OnSelected always have an element to fill. Any exception here is logged and base.Run
        /// still executes.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Info(InstanceID + " / " + syncCount.ToString());
            try
            {
                // CheckTime wraps only element creation, so the timing it records covers that step
                // alone.
                using (new CheckTime("CompATCategoryTile:" + this.InstanceID, "Run"))
                {
                    this.element = new CompATCategoryTileElement(this);
                    this.Elements = new Element[] { element };
                }

                // Registration is keyed by InstanceID, and OnUpdate ignores ids that differ from
                // it. OnExit must undo this with the same ID.
                pm.RegisterContentStatusListener(this, this.InstanceID);
                AppsCommonLogger.Info("InstanceID = " + this.InstanceID);

                // A null, empty or whitespace-only result hides the whole tile; otherwise the raw
                // JSON becomes the element's UI description.
                string data = PreviewManager.GetInstance().Data(this.InstanceID);
                if (string.IsNullOrWhiteSpace(data))
                {
                    this.Visible = false;
                }
                else
                {
                    AppsCommonLogger.Info("DATA: " + data);
                    element.UIJson = data;

                    // Marks the element as current only when it has data, so a hidden tile has no
                    // current element set here.
                    this.CurrentElement = this.element;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }

            base.Run(syncCount);

            return;
        }

        public override void OnExit()
        {
            pm.UnregisterContentStatusListener(this, InstanceID);

            base.OnExit();

            AppsCommonLogger.Error("OnExit " + this.InstanceID);

            this.element = null;
            this.Elements = null;
        }

        /// <summary>
        /// Called by PreviewManager with the id whose content changed. Calls for other tiles, or
        /// any call while InstanceID is null or empty, return without work.
        /// </summary>
        public void OnUpdate(string id)
        {
            AppsCommonLogger.Error("OnUpdate id:" + id + ", InstanceID: " + this.InstanceID);
            if (String.IsNullOrEmpty(this.InstanceID) || id != this.InstanceID)
                return;
            try
            {
                string data = PreviewManager.GetInstance().Data(this.InstanceID);
                // The same rule as in Run: blank data hides the tile, and any other data replaces
                // the element JSON. This branch never sets Visible back to true.
                if (String.IsNullOrWhiteSpace(data))
                {
                    this.Visible = false;
                }
                else
                {
                    element.UIJson = data;

                    this.CurrentElement = this.element;
                }

                AppsCommonLogger.Info("UpdateAll, before");
                // UpdateAll is queued to the main thread, presumably because this callback may
                // arrive on another thread; the null argument is the task's unused payload.
                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>((o) =>
                {
                    UpdateAll();
                }, null);
                AppsCommonLogger.Info("UpdateAll, end");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Maps a parent row ID to its category keyword and looks up that category's list index in
        /// the KPI logger's table. Keywords are tested in a fixed order and the first substring
        /// match wins, so an ID holding both "GENRE" and "RECOMMENDED" maps to RECOMMENDED.
        /// </summary>
        private int getListIndex(String elementParId)
        {
            AppsCommonLogger.Error("");
            String categoryId = "";
            // The initial 1 is returned only if an exception is thrown first, for example a null
            // elementParId failing on Contains or a null table. A completed TryGetValue overwrites
            // it.
            int returnValue = 1;
            try
            {
                if (elementParId.Contains("RECOMMENDED"))
                {
                    categoryId = "RECOMMENDED";
                }
                else if (elementParId.Contains("DOWNLOADED"))
                {
                    categoryId = "DOWNLOADED";
                }
                else if (elementParId.Contains("POPULAR_THIS_WEEK"))
                {
                    categoryId = "POPULAR_THIS_WEEK";
                }
                else if (elementParId.Contains("EDITORSCHOICE"))
                {
                    categoryId = "EDITORSCHOICE";
                }
                else if (elementParId.Contains("GROUPCONTENT"))
                {
                    categoryId = "GROUPCONTENT";
                }
                else if (elementParId.Contains("GENRE"))
                {
                    categoryId = "GENRE";
                }
                else if (elementParId.Contains("BESTAPPS"))
                {
                    categoryId = "BESTAPPS";
                }
                else if (elementParId.Contains("SETTING"))
                {
                    categoryId = "SETTING";
                }
                else if (elementParId.Contains("BENEFIT_FOR_YOU"))
                {
                    categoryId = "BENEFIT_FOR_YOU";
                }
                else
                {
                    // The ID matched no keyword, so categoryId stays empty. The lookup then runs
                    // with an empty key, which gives 0 unless the table holds such a key.
                    AppsCommonLogger.Error("Can not get categoryId");
                }

                kpiListInformation = AppsTabKPILogger.kpiListIndexInfo;
                // TryGetValue sets returnValue to 0 when the key is missing. OnSelected treats 0
                // as "no index" and falls back to the row_position in the tile JSON. Example:
                // "row_DOWNLOADED" maps to DOWNLOADED, then the table value for DOWNLOADED, or 0
                // if it has none.
                kpiListInformation.TryGetValue(categoryId, out returnValue);

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Ordering: parse the JSON, compute the category index, apply the terms gate, apply the
        /// nudge-popup gate, then dispatch on type. Every early return skips base.OnSelected, and
        /// so does any exception, which is caught and logged at the end.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
            {
                if (element == null)
                {
                    AppsCommonLogger.Error("element is invalid.");
                    return;
                }

                AppsCommonLogger.Error("OnSelected, element.Parent : " + element.Parent + ",  element.Parent.InstanceID : " + element.Parent.InstanceID);
                AppsCommonLogger.Error("element : " + element.UIJson);

                // Stored in the instanceID field, which is separate from the InstanceID property
                // this tile registers with.
                this.instanceID = element.Parent?.InstanceID;

                //create JsonObject to parse jsonstring
                JsonObject jsonObj = JsonNode.Parse(element.UIJson).AsObject();

                AppsCommonLogger.Error("type:" + jsonObj["type"]?.ToFullString());
                // Computed before any gate so the KPI logs in every branch can use it.
                int indexOfCategory = getListIndex(element.Parent?.ID);

                //The user does not agree to the terms.
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport
                    && !AppsCommonFunction.Instance.IsSystemRetailMode())
                {
                    AppsCommonLogger.Error("User has not agreed the terms.");
                    if (jsonObj["type"]?.ToFullString() == "VPATPreviewGuide")
                    {
                        DisplaySmartHubSetup();
                    }
                    return;
                }

                // Nudge-popup rules: B2B, hotel and emulator devices never show it. Retail mode
                // shows it except for a downloaded app that supports EnforceRun. Every other
                // device shows it first.
                if (FSSystemProperty.IsB2BSupport || AppsDeviceInfo.Instance.IsHotelMode || AppsCommonFunction.Instance.IsSDKEmulator())
                {
                    AppsCommonLogger.Error("B2B/Hotel/Emulator mode , no need display Nudge popup.");
                }
                else if (AppsCommonFunction.Instance.IsSystemRetailMode())
                {
                    AppsCommonLogger.Error("Retail mode , need display Nudge popup except EnforceRun app.");

                    if (jsonObj["type"]?.ToFullString() == "VPATDownloadaedAppTile" && AppsCommonFunction.Instance.IsSupportEnforceRuninRetailMode(jsonObj["extra_app_id"]?.ToFullString()))
                    {
                        AppsCommonLogger.Error("This is EnforceRun app,  launch it directly.");
                    }
                    else
                    {
                        // A true result means the popup was shown, and the popup replaces the
                        // tile's action for this selection. A false result falls through to the
                        // normal handling below.
                        if (Message.Show(Message.Type.AppsStoreNudgePopup, BpiConstants.BPI_COMPONENT_TAG))
                        {
                            AppsCommonLogger.Error("Nudge popup is shown");
                            return;
                        }
                    }

                }
                else
                {
                    AppsCommonLogger.Error("Normal mode ,check Nudge popup first.");
                    if (Message.Show(Message.Type.AppsStoreNudgePopup, BpiConstants.BPI_COMPONENT_TAG))
                    {
                        AppsCommonLogger.Error("Nudge popup is shown");
                        return;
                    }
                }
                string strType = jsonObj["type"]?.ToFullString();
                // Each case logs its own KPI event before acting, so a click is logged even when a
                // later PIN or update popup stops the launch.
                switch (strType)
                {
                    // A store content tile: logs APPLISTCLICK with app ID, position in row, row
                    // title and category position, then opens the store detail page, first asking
                    // for the PIN if the age lock applies.
                    case "VPATAppContentTile":
                        {
                            JsonObject jsonLog = new JsonObject();
                            jsonLog["appid"] = $"{jsonObj["extra_app_id"]?.ToFullString()}";
                            jsonLog["appposition"] = $"{jsonObj["content_detail"]?["content_position"]?.ToFullString()}";
                            jsonLog["categoryname"] = $"{jsonObj["content_detail"]?["row_title"]?.ToFullString()}";
                            // A category index of 0 means getListIndex found no table value, so
                            // the row position carried in the tile JSON is logged instead.
                            if (indexOfCategory == 0)
                            {
                                AppsCommonLogger.Error("fix reboot listIndex value assign not finished issue");
                                jsonLog["categoryposition"] = $"{jsonObj["content_detail"]?["row_position"]}";
                            }
                            else
                            {
                                jsonLog["categoryposition"] = $"{indexOfCategory}";
                            }
                            AppsTabKPILogger.Instance.AddEventLog("APPLISTCLICK", jsonLog);

                            string limitedAge = jsonObj["limitedAge"]?.ToFullString();
                            AppsCommonLogger.Error("appAge: " + jsonObj["limitedAge"]?.ToFullString());
                            // A PIN popup is shown only when the tile has a limitedAge value and
                            // the lock manager says it needs the lock image.
                            // AppClickPinPopupCallback then opens the detail page for the element
                            // field.
                            if (limitedAge != null && BrazilLockManager.Instance.IsNeedShowLockImage(limitedAge))
                            {
                                AppsCommonLogger.Error("");
                                string serviceName = "AppsTabPinPopupInfo";
                                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                                dictionary["command"] = "AppsTabPinPopupInfo";
                                dictionary["title"] = jsonObj["title"]?.ToFullString();
                                // Uses ToString here and ToFullString elsewhere, so this node's
                                // text may be formatted differently from the title's.
                                dictionary["appId"] = jsonObj["extra_app_id"]?.ToString();
                                AppsServiceManager.GetInstance().InvokeService(serviceName, dictionary, AppClickPinPopupCallback);
                            }
                            else
                            {
                                DeeplinkAppsDetail(element);
                            }
                            break;
                        }
                    // A downloaded-app tile with no app ID does nothing, and no KPI event is
                    // logged. Installed apps go through the installing and update checks;
                    // uninstalled ones go to the detail page behind the same age-lock rule as
                    // above.
                    case "VPATDownloadaedAppTile":
                        {
                            string appId = jsonObj["extra_app_id"]?.ToFullString();
                            if (String.IsNullOrEmpty(appId)) return;

                            JsonObject jsonLog = new JsonObject();
                            jsonLog["appid"] = $"{appId}";
                            jsonLog["appposition"] = $"{jsonObj["content_detail"]?["content_position"]?.ToFullString()}";
                            jsonLog["categoryname"] = $"{jsonObj["content_detail"]?["row_title"]?.ToFullString()}";
                            if (indexOfCategory == 0)
                            {
                                AppsCommonLogger.Error("fix reboot listIndex value assign not finished issue");
                                jsonLog["categoryposition"] = $"{jsonObj["content_detail"]?["row_position"]}";
                            }
                            else
                            {
                                jsonLog["categoryposition"] = $"{indexOfCategory}";
                            }
                            AppsTabKPILogger.Instance.AddEventLog("APPLISTCLICK", jsonLog);

                            if (WasWrapper.IsInstalledApp(appId))
                            {
                                // if installing, show toast message , otherwise launch directly
                                if (!(bool)jsonObj["is_reinstall"] && InstallingAppManager.Instance.IsAppInstalling(appId))
                                {
                                    BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(AppsLanguageResources.GetText(AppsLanguageResources.TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME), ToastPopup.Type.TIMEOUT_3SEC));
                                    return;
                                }
                                else
                                {
                                    CheckNeedUpdate(element);
                                }
                            }
                            else
                            {
                                string limitedAge = jsonObj["limitedAge"]?.ToFullString();
                                AppsCommonLogger.Error("appAge: " + jsonObj["limitedAge"]?.ToFullString());
                                if (limitedAge != null && BrazilLockManager.Instance.IsNeedShowLockImage(limitedAge))
                                {
                                    AppsCommonLogger.Error("");
                                    string serviceName = "AppsTabPinPopupInfo";
                                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                                    dictionary["command"] = "AppsTabPinPopupInfo";
                                    dictionary["title"] = jsonObj["title"]?.ToFullString();
                                    dictionary["appId"] = appId;
                                    AppsServiceManager.GetInstance().InvokeService(serviceName, dictionary, AppClickPinPopupCallback);
                                }
                                else
                                {
                                    DeeplinkAppsDetail(element);
                                }
                            }
                            break;
                        }
                    // A group tile logs GROUPCONTENTSCLICK and opens the store group page with
                    // category type "CATEGORY". The group ID is taken from extra_app_id.
                    case "VPATGroupContentTile":
                        {
                            JsonObject jsonLog = new JsonObject();
                            jsonLog["title"] = jsonObj["title"]?.ToFullString();
                            jsonLog["grouptitleposition"] = $"{jsonObj["content_detail"]?["content_position"]?.ToFullString()}";
                            if (indexOfCategory == 0)
                            {
                                AppsCommonLogger.Error("fix reboot listIndex value assign not finished issue");
                                jsonLog["categoryposition"] = $"{jsonObj["content_detail"]?["row_position"]}";
                            }
                            else
                            {
                                jsonLog["categoryposition"] = $"{indexOfCategory}";
                            }
                            AppsTabKPILogger.Instance.AddEventLog("GROUPCONTENTSCLICK", jsonLog);
                            DeeplinkAppsGroupPage(element, "CATEGORY");
                            break;
                        }
                    // A genre tile logs GENRECLICK with the genre title and opens the same group
                    // page with type "GENRE".
                    case "VPATGenreContentTile":
                        {
                            JsonObject jsonLog = new JsonObject();
                            jsonLog["genrename"] = $"{jsonObj["title"]?.ToFullString()}";
                            if (indexOfCategory == 0)
                            {
                                AppsCommonLogger.Error("fix reboot listIndex value assign not finished issue");
                                jsonLog["categoryposition"] = $"{jsonObj["content_detail"]?["row_position"]}";
                            }
                            else
                            {
                                jsonLog["categoryposition"] = $"{indexOfCategory}";
                            }
                            AppsTabKPILogger.Instance.AddEventLog("GENRECLICK", jsonLog);
                            DeeplinkAppsGroupPage(element, "GENRE");
                            break;
                        }
                    // Both dates must parse with AppsCommonDefine.DATE_FORMAT. A missing or
                    // mismatched value makes ParseExact throw, and the outer catch then skips both
                    // the KPI log and the launch.
                    case "VPATPromotionTile":
                        {
                            string startDate = jsonObj["startDate"]?.ToFullString();
                            DateTime start_date = DateTime.ParseExact(startDate, AppsCommonDefine.DATE_FORMAT, global::System.Globalization.CultureInfo.InvariantCulture);
                            string start_date_text = start_date.Date.ToString("yyyy-MM-dd");

                            string endDate = jsonObj["endDate"]?.ToFullString();
                            DateTime end_date = DateTime.ParseExact(endDate, AppsCommonDefine.DATE_FORMAT, global::System.Globalization.CultureInfo.InvariantCulture);
                            string end_date_text = end_date.Date.ToString("yyyy-MM-dd");
                            // Only the date parts are kept, so the logged range reads "yyyy-MM-dd
                            // ~ yyyy-MM-dd" whatever times the source strings carry.
                            string availableDate = start_date_text + " ~ " + end_date_text;

                            JsonObject clickData = new JsonObject();
                            clickData["promotionid"] = $"{jsonObj["promId"]?.ToFullString()}";
                            clickData["appid"] = $"{jsonObj["extra_app_id"]?.ToFullString()}";
                            clickData["title"] = $"{jsonObj["title"]?.ToFullString()}";
                            clickData["age"] = $"{jsonObj["limitedAge"]?.ToFullString()}";
                            clickData["availabledate"] = availableDate;
                            AppsTabKPILogger.Instance.AddEventLog("PROMOTION_COUPON", clickData);

                            // If the promotion app is installed, it is deep-linked with the
                            // promotion ID. Otherwise the store detail page for that app's ID is
                            // opened so it can be installed.
                            if (WasWrapper.IsInstalledApp(AppsCommonDefine.PORMOTION_APP_ID))
                            {
                                AppsCommonLogger.Error("Promotion app is installed, deeplink to Promotion app.");
                                string promId = jsonObj["promId"]?.ToFullString();
                                DeeplinkToPromionApp(promId);
                            }
                            else
                            {
                                AppsCommonLogger.Error("Promotion app is not installed, deeplink to detail page of Promotion app");
                                DeeplinkAppsDetail(AppsCommonDefine.PORMOTION_APP_ID);
                            }
                            break;
                        }
                    // Setting tiles carry their option ID in extra_app_id.
                    // DoActionOnSettingOptions reparses the element JSON and handles the option.
                    case "VPATSettingOptionTile":
                        {
                            DoActionOnSettingOptions(element);
                            break;
                        }
                    // Unknown types are only logged, but base.OnSelected still runs for them.
                    default:
                        {
                            AppsCommonLogger.Error("Error type, type = " + jsonObj["type"]?.ToFullString() + ",  appid = " + jsonObj["extra_app_id"]?.ToFullString());
                            break;
                        }
                }
                base.OnSelected(element);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Dispatches a setting tile by option ID. A null element, a null parsed object or a null
        /// option string ends the call quietly, and option IDs not listed below are ignored.
        /// </summary>
        private void DoActionOnSettingOptions(Element element)
        {
            AppsCommonLogger.Error("");
            if (element == null)
            {
                return;
            }
            JsonObject jsonObj = JsonNode.Parse(element.UIJson).AsObject();
            if (jsonObj == null)
            {
                return;
            }

            // This indexer has no null-conditional, unlike the other reads, so the extension call
            // receives a null node when the key is missing.
            String optionId = jsonObj["extra_app_id"].ToFullString();

            if (optionId == null)
            {
                return;
            }

            AppsCommonLogger.Error("OnSelected, optonId :" + optionId);
            switch (optionId)
            {
                case "SETTING_AppsSetting":
                    {
                        JsonObject jsonLog = new JsonObject();
                        // Only a login state of exactly 1 counts as "y" here.
                        // OnAutoUpdateOptionClicked instead treats every state except 0 as "y", so
                        // a state of 2 logs "n" here and "y" there.
                        if (SSOWrapper.GetSSOLoginState() == 1)
                        {
                            jsonLog["ssostatus"] = "y";
                        }
                        else
                        {
                            jsonLog["ssostatus"] = "n";
                        }
                        AppsTabKPILogger.Instance.AddEventLog("SETTINGSCLICK", jsonLog);
                        DeeplinkAppsSettingPage();
                        break;
                    }
                case "SETTING_AppsUpdateAll":
                    {
                        // Update-all does nothing on devices without auto-upgrade support. Where
                        // supported, the click is always logged, and the update only starts when
                        // the settings data does not report the tile as disabled; otherwise a
                        // 3-second toast explains that it is unavailable.
                        if (AppsCommonFunction.IsAutoUpgradeSupport())
                        {
                            JsonObject jsonLog = new JsonObject();
                            jsonLog["count_updaleall"] = $"{AppsTabKPILogger.GetUpdateAllClickCnt()}";
                            jsonLog["appver"] = AppsCommonDefine.AppsVersion;
                            AppsTabKPILogger.Instance.AddEventLog("SETTINGUPDATEALL", jsonLog);

                            bool bUpdateAllTileDisabled = SettingsDataManager.Instance.GetUpdateAllStatus();
                            AppsCommonLogger.Error("updateAll Tile Disabled = " + bUpdateAllTileDisabled);
                            if (bUpdateAllTileDisabled)
                            {
                                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(AppsLanguageResources.GetText("TV_SID_APPS_CAOCT_FUNCTION_UNAVAIL_APPS_DATE_UPDATING"), ToastPopup.Type.TIMEOUT_3SEC));
                            }
                            else
                            {
                                InstallManager.Instance.UpdateAllApp();
                            }
                        }
                        break;
                    }
                case "SETTING_AppsAutoUpdate":
                    {
                        if (AppsCommonFunction.IsAutoUpgradeSupport())
                        {
                            // Toggles the auto-update setting. See OnAutoUpdateOptionClicked for
                            // the write and the log.
                            OnAutoUpdateOptionClicked();
                        }
                        break;
                    }
                case "SETTING_AppsAppLock":
                    {
                        // The app-lock chain runs as a sequence of popups: the PIN popup, then
                        // AppsLockClickPinPopupCallback, then the set-lock-age popup, then
                        // UpdateAppLockRatingOnScreen applies the chosen rating.
                        if (BrazilLockManager.Instance.IsAgeLockSupport())
                        {
                            String title = jsonObj["title"]?.ToFullString();
                            DisplayPinPopup(AppsLockClickPinPopupCallback, title);
                        }
                        break;
                    }
                case "SETTING_AppsCopyright":
                    {
                        if (AppsDeviceInfo.Instance.Countrycode == "US")
                        {
                            JsonObject jsonLog = new JsonObject();
                            jsonLog["count_copyright"] = $"{AppsTabKPILogger.GetCopyrightClickCnt()}";
                            jsonLog["appver"] = AppsCommonDefine.AppsVersion;
                            AppsTabKPILogger.Instance.AddEventLog("SETTINGCOPYRIGHT", jsonLog);
                            DisplayCopyrightPopup((obj) => { AppsCommonLogger.Error("CopyrightPopupCallback"); });
                        }
                        break;
                    }
                // Recognised but does nothing, so selecting it has no effect.
                case "SETTING_AppsEUDSA":
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Asks the PIN-popup service with fixed entry and appId values that mark it as the
        /// age-lock settings flow. The title is sent only when not null or empty, and replyCB
        /// receives the service reply.
        /// </summary>
        private void DisplayPinPopup(ServiceManager.ReplyCallback replyCB, string title)
        {
            AppsCommonLogger.Error("");
            string serviceName = "AppsTabPinPopupInfo";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["command"] = "AppsTabPinPopupInfo";
            if (!String.IsNullOrEmpty(title))
            {
                dictionary["title"] = title;
            }
            dictionary["entry"] = "SettingAgeLock";
            dictionary["appId"] = "Setting AgeLock";
            AppsServiceManager.GetInstance().InvokeService(serviceName, dictionary, replyCB);
        }

        private void DisplayCopyrightPopup(ServiceManager.ReplyCallback replyCB)
        {
            AppsCommonLogger.Error("");
            string serviceName = "AppsTabCopyrightPopupInfo";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["command"] = "AppsTabCopyrightPopupInfo";
            AppsServiceManager.GetInstance().InvokeService(serviceName, dictionary, replyCB);
        }

        /// <summary>
        /// Sends this tile's current PreviewManager data with the request, read fresh rather than
        /// taken from the element, so the popup sees what is stored under InstanceID now.
        /// </summary>
        private void DisplaySetLockAgePopup()
        {
            AppsCommonLogger.Error("");
            string serviceName = "AppsTabBRSetLockAgePopupInfo";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["command"] = "AppsTabBRSetLockAgePopupInfo";
            dictionary["data"] = PreviewManager.GetInstance().Data(this.InstanceID);
            AppsServiceManager.GetInstance().InvokeService(serviceName, dictionary, UpdateAppLockRatingOnScreen);
        }

        /// <summary>
        /// Ignores the PIN popup's reply object and always proceeds to the set-lock-age popup.
        /// </summary>
        private void AppsLockClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Error("");
            DisplaySetLockAgePopup();
        }

        /// <summary>
        /// Applies the set-lock-age reply. "button_clicked" holds a JSON string whose buttonIdx
        /// picks the action: "0" locks at the chosen rating, "1" cancels, "2" opens the menu app at
        /// the PIN-change item. A non-dictionary reply or an empty value is ignored, and parse or
        /// cast errors are logged.
        /// </summary>
        private void UpdateAppLockRatingOnScreen(object obj)
        {
            try
            {
                AppsCommonLogger.Error("UpdateAppLockRatingOnScreen");
                Dictionary<string, string> dictionary = obj as Dictionary<string, string>;
                if (dictionary != null)
                {
                    string retParam;
                    if (dictionary.TryGetValue("button_clicked", out retParam) && !string.IsNullOrEmpty(retParam))
                    {
                        AppsCommonLogger.Error($"retParam: {retParam}");

                        JsonObject retJson = JsonObject.Parse(retParam).AsObject();
                        if (retJson != null)
                        {
                            string btnIndex = retJson["buttonIdx"]?.ToFullString();

                            switch (btnIndex)
                            {
                                case "0":
                                    {
                                        AppsCommonLogger.Error("lock");
                                        string vconfAgeText = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                                        // defaultSelectedIndex indexes AgeLockTextArray directly.
                                        // A missing value or an out-of-range index throws and is
                                        // caught below. Example: 2 selects the third text in that
                                        // array.
                                        int defaultIndex = (int)retJson["defaultSelectedIndex"];
                                        string ageLockText = AppsDeviceInfo.Instance.AgeLockTextArray[defaultIndex];
                                        AppsCommonLogger.Error("vconfAgeText: " + vconfAgeText + ", ageLockText :" + ageLockText);
                                        // Writes the setting and signals an app change only when
                                        // the chosen text differs from the stored one, so choosing
                                        // the current rating again causes no refresh.
                                        if (vconfAgeText != ageLockText)
                                        {
                                            VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK, ageLockText);
                                            WasWrapper.SetAppChange();
                                        }
                                        break;
                                    }
                                case "1":
                                    {
                                        AppsCommonLogger.Error("cancel, nothing to do.");
                                        break;
                                    }
                                case "2":
                                    {
                                        AppControl launchRequest = new AppControl();
                                        launchRequest.ApplicationId = "org.tizen.menu";
                                        // The "change-pin" extra is added only when the control
                                        // exposes ExtraData, but the launch request is sent either
                                        // way.
                                        if (launchRequest.ExtraData != null)
                                        {
                                            launchRequest.ExtraData.Add("menuitem", "change-pin");
                                        }
                                        AppControl.SendLaunchRequest(launchRequest);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("UpdateAppLockRatingOnScreen: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the stored auto-update flag, writes its inverse and logs the new value. Example:
        /// stored true becomes false, and "isautoupdate" is logged as "false". Login state 0 logs
        /// "n" and any other value logs "y".
        /// </summary>
        private void OnAutoUpdateOptionClicked()
        {
            bool isAutoUpdateOn = VconfWrapper.GetBool(AppsCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
            AppsCommonLogger.Error("pre isAutoUpdateOn:" + isAutoUpdateOn);
            isAutoUpdateOn = !isAutoUpdateOn;
            VconfWrapper.SetBool(AppsCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, isAutoUpdateOn);
            // log
            JsonObject jsonLog = new JsonObject();
            jsonLog["isautoupdate"] = isAutoUpdateOn ? "true" : "false";
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                jsonLog["ssostatus"] = "n";
            }
            else
            {
                jsonLog["ssostatus"] = "y";
            }
            AppsTabKPILogger.Instance.AddEventLog("SETTINGSAUTOUPDATE", jsonLog);
        }

        /// <summary>
        /// Opens the store settings page whatever the reply; not referenced by any call in this
        /// class.
        /// </summary>
        private void SettingClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Error("SettingClickPinPopupCallback");
            DeeplinkAppsSettingPage();
        }

        /// <summary>
        /// Opens the detail page for the element field, not for the element that was selected, and
        /// ignores the PIN reply object.
        /// </summary>
        private void AppClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Error("AppClickPinPopupCallback");
            DeeplinkAppsDetail(element);
        }

        /// <summary>
        /// Launches the disclaimer flow with the RETAIL launch type; failures are logged and the
        /// selection simply ends.
        /// </summary>
        private void DisplaySmartHubSetup()
        {
            try
            {
                AppsCommonLogger.Error("");
                Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.RETAIL);
            }
            catch (Exception exception)
            {
                AppsCommonLogger.Error("Exception: " + exception.Message);
            }
        }

        /// <summary>
        /// The popup type is sent as the decimal integer value of the AppsNeedUpadtePopup enum
        /// member, and UpdatePopupCallback handles the reply.
        /// </summary>
        private void ShowAppsTabNeedUpdatePopup()
        {
            AppsCommonLogger.Error("");
            string serviceName = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["type"] = ((int)AppsCommonDefine.PopupTypes.AppsNeedUpadtePopup).ToString();
            dictionary["command"] = "AppsTabMessageBoxPopupInfo";
            Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceName, dictionary, UpdatePopupCallback);
        }

        /// <summary>
        /// Handles the need-update popup reply. "0" starts the update and records the app for the
        /// store, "1" launches the current version, and other values do nothing. The app ID is read
        /// again from the element field.
        /// </summary>
        private void UpdatePopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Error("UpdatePopupCallback");
                Dictionary<string, string> dictionary = obj as Dictionary<string, string>;
                if (dictionary != null)
                {
                    string retParam;
                    if (dictionary.TryGetValue("button_clicked", out retParam) && !string.IsNullOrEmpty(retParam))
                    {

                        String SelectedEleAppID = JsonNode.Parse(element.UIJson)["extra_app_id"]?.ToFullString();
                        if (retParam == "0")
                        {
                            AppsCommonLogger.Error("Update now");
                            AppsTabKPILogger.Instance.AddEventLog("UPDATE");
                            // UpdateApp is called only when app info exists, but the store record
                            // below is written either way.
                            if (WasWrapper.GetAppInfo(SelectedEleAppID) != null)
                            {
                                InstallManager.Instance.UpdateApp(SelectedEleAppID);
                            }

                            // Builds {"From":"AppsTab","UpdateApp":[{"appIcon":"","appId":id}]}
                            // with LitJson. SetJsonType makes UpdateApp an array before the single
                            // entry is appended, and the serialized text is stored in the vconf
                            // key for the store.
                            JsonData callerData = new JsonData();
                            callerData.Add("appIcon", "");
                            callerData.Add("appId", SelectedEleAppID);
                            JsonData appList = new JsonData();
                            appList.Add("From", "AppsTab");
                            appList["UpdateApp"] = new JsonData();
                            appList["UpdateApp"]
                                  .SetJsonType(JsonType.Array);
                            appList["UpdateApp"].Add(callerData);
                            VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, appList.ToJson());
                        }
                        else if (retParam == "1")
                        {
                            AppsCommonLogger.Error("Update latter, just launch the app");
                            AppsTabKPILogger.Instance.AddEventLog("UPDATELATER");
                            LaunchWebApp(element);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("UpdatePopupCallback: " + e.Message);
            }
        }

        /// <summary>
        /// Decides how to open an installed app from its install info. Missing info does nothing.
        /// An app flagged for uninstall gets the expired popup. A pending update shows the update
        /// popup unless update notifications are supported; in every other case the app is
        /// launched.
        /// </summary>
        private void CheckNeedUpdate(Element SelectedElement)
        {
            AppsCommonLogger.Error("");
            String SelectedEleAppID = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();

            LitJson.JsonData data = WasWrapper.GetAppInfo(SelectedEleAppID);
            if (data != null)
            {
                if ((bool)data["is_need_uninstall"])
                {
                    AppsCommonLogger.Error("This app has been terminated and is no longer available.");
                    ShowAppsExpiredPopup();
                    return;
                }

                AppsCommonLogger.Error("IsVirtual = " + IsVirtual + ", IsDeviceInit = " + AppsDeviceInfo.Instance.IsDeviceInit);
                // Device configuration is refreshed first on virtual components or uninitialised
                // devices. The result is not read in this method.
                if (IsVirtual || !AppsDeviceInfo.Instance.IsDeviceInit)
                {
                    AppsCommonLogger.Error("GetCommonConfigurationInfoFromComSSAPI");
                    AppsDeviceInfo.Instance.GetCommonConfigurationInfoFromComSSAPI();
                }
                // LitJson's text form of the flag is compared with "True", so a missing flag or
                // any other text counts as up to date and leads to a launch.
                String isNeedUpdate = data["is_need_update"]?.ToString();
                AppsCommonLogger.Error("IsNeedUpdate = " + isNeedUpdate);
                if (isNeedUpdate == "True" && !AppsCommonFunction.IsSupportUpdateNotification())
                {
                    AppsCommonLogger.Error("This app needs to be updated");
                    ShowAppsTabNeedUpdatePopup();
                }
                else
                {
                    AppsCommonLogger.Error("It has updated to the latest version");
                    // When an update is pending but notifications handle it, the app is watched
                    // for events and then launched at its current version.
                    if (isNeedUpdate == "True")
                    {
                        WASEventMonitor.Instance.MonitorAppEvent(SelectedEleAppID);
                    }
                    // Refreshes the element field before launching the selected element's app.
                    element.Update();
                    LaunchWebApp(SelectedElement);
                }
            }
        }

        /// <summary>
        /// Launches the app named by the element's extra-app-id field, adding the store caller ID
        /// when ExtraData is available. Built-in apps go through AppControl.SendLaunchRequest and
        /// return early; all others go through AppLaunch.
        /// </summary>
        private void LaunchWebApp(Element SelectedElement)
        {
            String SelectedEleAppID = JsonNode.Parse(SelectedElement.UIJson).AsObject()[AppsCommonDefine.JSON_MENU_ITEM_EXTRA_APP_ID]?.ToFullString();

            AppsCommonLogger.Error("LaunchWebApp appid = " + SelectedEleAppID);

            AppControl launchRequest = new AppControl();
            launchRequest.ApplicationId = SelectedEleAppID;
            if (BetaTestDataManager.Instance.IsBuiltInApp(SelectedEleAppID))
            {
                AppsCommonLogger.Error("launch built in app.");
                if (launchRequest.ExtraData != null)
                {
                    launchRequest.ExtraData.Add(AppsCommonDefine.APPSTORE_INSTALL_APP_CALLER_ID, AppsCommonDefine.APPSTORE_APP_ID);
                }
                AppControl.SendLaunchRequest(launchRequest);
                return;
            }
            AppsCommonLogger.Error("launchRequest.ExtraData :" + launchRequest?.ExtraData);
            AppLaunch appLaunch = new AppLaunch();
            if (launchRequest?.ExtraData != null)
            {
                launchRequest?.ExtraData.Add(AppsCommonDefine.APPSTORE_INSTALL_APP_CALLER_ID, AppsCommonDefine.APPSTORE_APP_ID);
            }
            appLaunch.SendLaunchRequest(launchRequest);
        }

        /// <summary>
        /// Opens the promotion app with a DeepLink operation, a fixed caller ID and a payload of
        /// {"promotionId":"&lt;promId&gt;"}. promId is concatenated between the quotes as is, and
        /// any exception is logged.
        /// </summary>
        private void DeeplinkToPromionApp(string promId)
        {
            try
            {
                // pass promId and AppsTab to Promotion app
                AppsCommonLogger.Error("launched by WAS");
                var request = new AppControl();

                request.ApplicationId = "yL49PNFmjW.PromotionApp";
                AppLaunch appLaunch = new AppLaunch();
                // The extras are added only when ExtraData is available, but the request is sent
                // even without them.
                if (request?.ExtraData != null)
                {
                    request.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                    string payLoad = "{\"promotionId\":\"" + promId + "\"}";
                    request.ExtraData.Add("PayLoad", payLoad);
                    request.ExtraData.Add("Operation", "DeepLink");
                }
                appLaunch.SendLaunchRequest(request);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Extracts extra_app_id from the element JSON and delegates to the string overload.
        /// </summary>
        private void DeeplinkAppsDetail(Element SelectedElement)
        {
            AppsCommonLogger.Error("[Perf][Appstore Detail Entering] Start");
            String SelectedEleAppID = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();

            AppsCommonLogger.Error("DeeplinkAppsDetail detail appid = " + SelectedEleAppID);
            DeeplinkAppsDetail(SelectedEleAppID);
        }

        /// <summary>
        /// Opens the store's detail page for appId with the boost and splash-screen extras.
        /// SpeedUpPerformance is invoked only on the path that sets those extras.
        /// </summary>
        private void DeeplinkAppsDetail(string appId)
        {
            AppsCommonLogger.Error("");

            var request = new AppControl();
            request.ApplicationId = "com.quavilor.tv.store";
            if (request.ExtraData != null)
            {
                request.ExtraData.Add("Sub_Menu", "detail");
                request.ExtraData.Add("widget_id", appId);
                request.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                request.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                AppsCommonFunction.Instance.SpeedUpPerformance(request.ApplicationId);
            }
            AppControl.SendLaunchRequest(request);
        }

        /// <summary>
        /// Opens the store group page. extra_app_id is used as category_id, and categoryType is
        /// "CATEGORY" or "GENRE" as chosen by OnSelected.
        /// </summary>
        private void DeeplinkAppsGroupPage(Element SelectedElement, string categoryType)
        {
            String SelectedEleAppID = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();

            AppsCommonLogger.Error("DeeplinkAppsGroupPage category_id = " + SelectedEleAppID);

            var request = new AppControl();
            request.ApplicationId = "com.quavilor.tv.store";
            if (request.ExtraData != null)
            {
                request.ExtraData.Add("Sub_Menu", "group");
                request.ExtraData.Add("category_Type", categoryType);
                request.ExtraData.Add("category_id", SelectedEleAppID);
                request.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                request.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                AppsCommonFunction.Instance.SpeedUpPerformance(request.ApplicationId);
            }
            AppControl.SendLaunchRequest(request);
        }

        /// <summary>
        /// Opens the store settings page with the same boost and splash extras as the other deep
        /// links.
        /// </summary>
        private void DeeplinkAppsSettingPage()
        {
            AppsCommonLogger.Error("[Perf][Appstore Setting Entering] Start");
            AppsCommonLogger.Error("DeeplinkAppsSettingPage");

            var request = new AppControl();
            request.ApplicationId = "com.quavilor.tv.store";
            if (request.ExtraData != null)
            {
                request.ExtraData.Add("Sub_Menu", "setting");
                request.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                request.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                AppsCommonFunction.Instance.SpeedUpPerformance(request.ApplicationId);
            }
            AppControl.SendLaunchRequest(request);
        }

        /// <summary>
        /// Requests a message box of the AppsExpiredPopup type, and AppsExpiredPopupCallback
        /// handles the reply.
        /// </summary>
        private void ShowAppsExpiredPopup()
        {
            AppsCommonLogger.Error("");
            string serviceName = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["type"] = ((int)AppsCommonDefine.PopupTypes.AppsExpiredPopup).ToString();
            dictionary["command"] = "AppsTabMessageBoxPopupInfo";
            Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceName, dictionary, AppsExpiredPopupCallback);
        }

        /// <summary>
        /// "0" uninstalls the app named in the element field's JSON, "1" is logged as a cancel, and
        /// other values or a non-dictionary reply do nothing. Exceptions are logged.
        /// </summary>
        private void AppsExpiredPopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Error("");

                Dictionary<string, string> dictionary = obj as Dictionary<string, string>;
                if (dictionary != null)
                {
                    string retParam;
                    if (dictionary.TryGetValue("button_clicked", out retParam) && !string.IsNullOrEmpty(retParam))
                    {
                        string appId = JsonNode.Parse(element.UIJson)["extra_app_id"]?.ToFullString();
                        AppsCommonLogger.Error("buttonIndex :" + retParam);

                        if (retParam == "0")
                        {
                            InstallManager.Instance.UninstallApp(appId);
                        }
                        else if (retParam == "1")
                        {
                            AppsCommonLogger.Error("Cancel");
                        }
                    }
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("AppsExpiredPopupCallback: " + e.Message);
            }
        }

    }
}
