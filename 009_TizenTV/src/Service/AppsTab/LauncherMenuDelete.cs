/*
 * Implements two context-menu items for an app tile in the apps tab: one deletes the focused app
 * and one toggles its lock. Each item reads the current element's UI JSON when it is built and
 * again on every Update, taking from it the app id, the lock state and either the title or the
 * limited age. On selection, each item logs a KPI event and asks the apps service manager for a
 * PIN popup or a message box, and may pass a callback. Each callback goes on only when the
 * returned dictionary signals acceptance. Delete ends by uninstalling the app id that the confirm
 * popup sends back, and lock ends by flipping the stored lock state and publishing it through
 * vconf.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.AppsCommon;
using System.Text.Json.Nodes;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Menu item that deletes the focused app. A locked app must pass a PIN popup before the delete
    /// confirmation is shown.
    /// </summary>
    internal class LauncherMenuDelete : MenuItem
    {
        private CoBA.Core.Component component;
        private string appId;
        /// <summary>
        /// Lock state cached from WasWrapper at the last GetUIData. It decides whether the PIN
        /// popup comes before the confirm popup.
        /// </summary>
        private bool bLocked;

        private string appTitle;
        JsonObject? uiJson;

        public LauncherMenuDelete(Component comp) : base()
        {
            this.ID = "ATLauncherMenuDelete";

            this.component = comp;
            GetUIData();
        }

        /// <summary>
        /// Refreshes appId, bLocked and appTitle from the component's current element. If no
        /// element is current, or its JSON has no "extra_app_id", the fields keep their earlier
        /// values.
        /// </summary>
        private void GetUIData()
        {
            Element current = component.CurrentElement;

            if (current == null)
            {
                return;
            }
            uiJson = JsonNode.Parse(current?.UIJson).AsObject();

            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = uiJson["extra_app_id"].ToFullString();
                bLocked = WasWrapper.GetLockStatus(appId);
                appTitle = uiJson["title"]?.ToFullString();
            }

            AppsCommonLogger.Info("[LauncherMenuDelete] " + appId + ", bLocked : " + bLocked);
        }

        public override void Update()
        {
            // Re-reads the element so that Enable, appId and the lock state match the element that
            // is current now, not the one from construction.
            GetUIData();
            // OnSelected uses this flag to choose between the delete flow and the DELETE_DISABLED
            // message box.
            this.Enable = AppsCommonFunction.CheckOptionAvailable(AppsCommonFunction.OptionType.DELETE, appId);
            Title = AppsLanguageResources.GetText("COM_SID_DELETE");
        }
        public override void OnSelected()
        {
            AppsCommonLogger.Error("[LauncherMenuDelete] OnSelected ");
            // Without an app id there is nothing to log or delete, so the KPI step and the popups
            // are skipped, and base.OnSelected is skipped too.
            if (this.appId == null)
            {
                AppsCommonLogger.Error("[LauncherMenuDelete] appId is null, just return");
                return;
            }
            JsonObject kpi = new JsonObject();
            kpi["appid"] = appId;
            // The null-conditional chain gives null instead of throwing when content_detail or
            // content_position is missing.
            kpi["appposition"] = this.uiJson["content_detail"]?["content_position"]?.ToFullString();
            // A login state of 0 is logged as "n", and any other value as "y".
            if (SSOWrapper.GetSSOLoginState() == 0)
                kpi["ssostatus"] = "n";
            else
                kpi["ssostatus"] = "y";
            // The event is logged before the retail-mode and Enable checks, so attempts that end
            // in a nudge or a disabled message are recorded too.
            AppsTabKPILogger.Instance.AddEventLog(AppsTabKPILogger.LogID.DELETE_APP, kpi);

            // In retail mode, an app flagged as enforce-run only logs and goes on to the delete
            // flow. Any other app goes through Message.Show, and a true result ends the method
            // before base.OnSelected.
            if (AppsCommonFunction.Instance.IsSystemRetailMode())
            {
                if (AppsCommonFunction.Instance.IsSupportEnforceRuninRetailMode(appId?.ToString()))
                {
                    AppsCommonLogger.Error("It is force running app in retail mode");
                }
                else
                {
                    if (Message.Show(Message.Type.HOSPITALITY_LOCK, "com.quavilor.tv.store", true))
                    {
                        AppsCommonLogger.Error("Nudge popup is shown");
                        return;
                    }
                }
            }


            if (Enable)
            {
                // A locked app gets the PIN popup first. isLocked is sent as bool.ToString(),
                // which is "True". UnLockCallback opens the confirm popup only after the PIN is
                // accepted.
                if (bLocked)
                {
                    string cmd = "AppsTabPinPopupInfo";
                    Dictionary<string, string> param = new Dictionary<string, string>()
                    {
                        {"command", "AppsTabPinPopupInfo"},
                        {"appId", appId},
                        {"isLocked", bLocked.ToString()},
                        {"listType", "Downloaded" }
                    };
                    Singleton<AppsServiceManager>.GetInstance().InvokeService(cmd, param, UnLockCallback);
                }
                else
                {
                    DisplayDeleteConfirmPopup();
                }
            }
            else
            {
                // Disabled delete shows an informational box with no callback, so nothing is
                // deleted on this path.
                string cmd = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> param = new Dictionary<string, string>()
                {
                    {"type", ((int)MessageBox.TYPE.DELETE_DISABLED).ToString() },
                    {"command", cmd }
                };
                Singleton<AppsServiceManager>.GetInstance().InvokeService(cmd, param);
            }
            // Reached on every path except the null-appId return and the retail nudge return.
            base.OnSelected();
        }

        /// <summary>
        /// Service parameters are string-to-string, so title and id travel as one serialized JSON
        /// string under "extraParams". The popup returns the id, and OnDeletePopupCallback
        /// uninstalls that id.
        /// </summary>
        private void DisplayDeleteConfirmPopup()
        {
            AppsCommonLogger.Error("[LauncherMenuDelete] DisplayDeleteConfirmPopup ");
            string cmd = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"type", ((int)MessageBox.TYPE.DELETE_CONFIRM_POPUP).ToString() },
                {"command", cmd },
            };

            JsonObject extraParams = new JsonObject()
            { 
                {"app_title", appTitle },
                {"app_id", appId },
            };
            param["extraParams"] = extraParams.ToFullString();
            Singleton<AppsServiceManager>.GetInstance().InvokeService(cmd, param, OnDeletePopupCallback);
        }
        /// <summary>
        /// Uninstalls only when "button_clicked" parses to JSON whose buttonIdx is "0". The nested
        /// "param" JSON is parsed again to read app_id, and that returned id is uninstalled, not
        /// the appId field. Any other index, a missing key or a non-dictionary result does nothing,
        /// and parse exceptions are caught and logged.
        /// </summary>
        private void OnDeletePopupCallback(object obj)
        {
            AppsCommonLogger.Error("[LauncherMenuDelete] OnDeletePopupCallback ");
            try
            {
                if (obj is Dictionary<string, string> dicParam)
                {
                    if (dicParam.TryGetValue("button_clicked", out string retParam)
                        && !string.IsNullOrEmpty(retParam))
                    {
                        AppsCommonLogger.Error("[LauncherMenuDelete] retParam: " + retParam);
                        JsonObject? jsonRetParam = JsonNode.Parse(retParam).AsObject();
                        if (jsonRetParam != null
                            && jsonRetParam["buttonIdx"]?.ToFullString() == "0")
                        {
                            string? retButtonParam = JsonNode.Parse(jsonRetParam["param"]?.ToFullString()).AsObject()["app_id"]?.ToFullString();
                            if (retButtonParam != null)
                            {
                                InstallManager.Instance.UninstallApp(retButtonParam);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.Message);
            }
        }

        /// <summary>
        /// Goes on to the confirm popup only when PIN_ACCEPTED is exactly "1". Any other value, or
        /// a missing key, ends the delete silently.
        /// </summary>
        private void UnLockCallback(object obj)
        {
            AppsCommonLogger.Error("[LauncherMenuDelete]  UnLockCallback");
            try
            {
                if (obj is Dictionary<string, string> dicParam)
                {
                    if (dicParam.TryGetValue("PIN_ACCEPTED", out string retParam)
                        && retParam == "1")
                    {
                        OnUnlocked();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("[LauncherMenuDelete]  exception : " + e.Message);
            }
        }

        private void OnUnlocked()
        {
            AppsCommonLogger.Error("[LauncherMenuDelete]  OnUnlocked");
            DisplayDeleteConfirmPopup();
        }
    }

    /// <summary>
    /// Menu item that locks or unlocks the focused app after PIN entry. Its title shows the current
    /// lock and age-lock state.
    /// </summary>
    internal class LauncherMenuLock : MenuItem
    {
        private CoBA.Core.Component component;
        /// <summary>
        /// Element read at the last GetUIData. It stays null when no element was current.
        /// </summary>
        private Element? elementForLock;
        private string appId;
        private bool bLocked;
        JsonObject uiJson;
        /// <summary>
        /// Limited age from WasWrapper. BrazilLockManager uses it to decide whether the app shows
        /// as age locked, which drives both the title and the disabled path.
        /// </summary>
        string appLimitAge;

        public LauncherMenuLock(Component comp) : base()
        {
            this.ID = "ATLauncherMenuLock";

            this.component = comp;
            GetUIData();
        }

        private void GetUIData()
        {
            this.elementForLock = component.CurrentElement;
            if (this.elementForLock == null)
            {
                return;
            }
            uiJson = JsonNode.Parse(elementForLock?.UIJson).AsObject();

            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = uiJson["extra_app_id"].ToFullString();
                bLocked = WasWrapper.GetLockStatus(appId);
                appLimitAge = WasWrapper.GetAppLimitedAge(appId);
            }

            AppsCommonLogger.Info("[LauncherMenuLock] " + appId + ", bLocked : " + bLocked);
        }

        public override void Update()
        {
            AppsCommonLogger.Error("[LauncherMenuLock]");

            GetUIData();

            this.Enable = AppsCommonFunction.CheckOptionAvailable(AppsCommonFunction.OptionType.LOCK, appId);
            // An age-locked app always gets the unlock title. Otherwise the title is unlock only
            // when the app is locked and the parental lock check passes. For example, bLocked true
            // with the parental check false gives the lock label.
            var agelockStatus = BrazilLockManager.Instance.IsNeedShowLockImage(appLimitAge);
            AppsCommonLogger.Error($"agelockStatus : {agelockStatus}");
            if (agelockStatus == true)
            {
                Title = AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
            }
            else
            {
                AppsCommonLogger.Error($"ParentalLock : {AppsDeviceInfo.CheckParentalLock()}");
                Title = bLocked && AppsDeviceInfo.CheckParentalLock() ?
                AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK") : AppsLanguageResources.GetText("SID_LOCK_KR_HOTEL");
            }
        }

        public override void OnSelected()
        {
            AppsCommonLogger.Error("[LauncherMenuLock] OnSelected, appId :" + appId);

            if (this.appId == null)
            {
                AppsCommonLogger.Error("[LauncherMenuLock] appId is null, just return");
                return;
            }

            // This nudge check runs whatever the retail mode is. A true result stops the method
            // before the KPI log, the PIN popup and base.OnSelected.
            if (Message.Show(Message.Type.HOSPITALITY_LOCK, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Error("Nudge popup is shown");
                return;
            }

            if (Enable)
            {
                JsonObject kpi = new JsonObject();
                kpi["appid"] = appId;
                kpi["appposition"] = this.uiJson["content_detail"]?["content_position"]?.ToFullString();
                // Records the state before the toggle, because OnPinAccepted flips bLocked later.
                kpi["islock"] = bLocked.ToString();
                AppsTabKPILogger.Instance.AddEventLog(AppsTabKPILogger.LogID.SETTINGS_LOCK, kpi);

                AppsCommonLogger.Error();
                string cmd = "AppsTabPinPopupInfo";
                Dictionary<string, string> param = new Dictionary<string, string>()
                {
                    {"command", "AppsTabPinPopupInfo"},
                    {"appId", appId},
                    {"listType", "Downloaded" },
                    {"isLocked", bLocked.ToString() }
                };
                // The lock state changes only in PinPopupCallback, after the PIN popup reports
                // acceptance.
                Singleton<AppsServiceManager>.GetInstance().InvokeService(cmd, param, PinPopupCallback);
            }
            else
            {
                // A disabled item on an age-locked app returns without any popup and skips
                // base.OnSelected.
                if (BrazilLockManager.Instance.IsNeedShowLockImage(appLimitAge))
                {
                    AppsCommonLogger.Error("Current app is age locked, no need display popup");
                    return;
                }
                else
                {
                    // Otherwise a disabled item shows the LOCK_DISABLED box with localized
                    // cannot-lock text, passed in extraParams as serialized JSON.
                    string cmd = "AppsTabMessageBoxPopupInfo";
                    Dictionary<string, string> param = new Dictionary<string, string>()
                    {
                        {"type", ((int)MessageBox.TYPE.LOCK_DISABLED).ToString() },
                        {"command", cmd },
                    };
                    JsonObject extraParams = new JsonObject()
                    {
                        {"contentText", AppsLanguageResources.GetText("TV_SID_THIS_APP_CANNOT_LOCKED")},
                    };
                    param["extraParams"] = extraParams.ToFullString();
                    Singleton<AppsServiceManager>.GetInstance().InvokeService(cmd, param);
                }
            }
            base.OnSelected();
        }

        /// <summary>
        /// Logs any PIN_ACCEPTED value, but only "1" toggles the lock. Exceptions are caught and
        /// logged so that a failed toggle does not escape the callback.
        /// </summary>
        private void PinPopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Error("[LauncherMenuLock] PinPopupCallback");
                if (obj is Dictionary<string, string> dicParam)
                {
                    if (dicParam.TryGetValue("PIN_ACCEPTED", out string retParam))
                    {
                        AppsCommonLogger.Error("[LauncherMenuLock] ret :" + retParam);
                        if (retParam == "1")
                        {
                            OnPinAccepted();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("[LauncherMenuLock]  exception : " + e.Message);
            }
        }

        private void OnPinAccepted()
        {
            AppsCommonLogger.Error("[LauncherMenuLock] OnPinAccepted");

            // Inverts the cached state. A locked app (true) writes 0, and Convert.ToBoolean(0)
            // makes bLocked false. An unlocked app writes 1 and becomes true.
            int lockState = bLocked ? 0 : 1;
            WasWrapper.SetAppLock(appId, lockState);
            bLocked = Convert.ToBoolean(lockState);

            // The lock manager is updated with the same new value so that its status matches what
            // was written through WasWrapper.
            LockAppManager.Instance.SetAppLockStatus(appId, bLocked);

            // Builds {"From":"AppsTab","LockApp":[{"appLock":<bool>,"appId":<id>}]}, which holds a
            // single entry for this app.
            LitJson.JsonData appLockData = new LitJson.JsonData();
            appLockData.Add("appLock", bLocked);
            appLockData.Add("appId", appId);
            LitJson.JsonData jsonValues = new LitJson.JsonData();
            jsonValues.Add("From", "AppsTab");
            jsonValues["LockApp"] = new LitJson.JsonData();
            jsonValues["LockApp"].SetJsonType(LitJson.JsonType.Array);
            jsonValues["LockApp"].Add(appLockData);

            // Publishes the payload as one JSON string under the app icon vconf key.
            VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, jsonValues.ToJson());
        }
    }
}
