/*
 * Three launcher menu items for an app tile: reinstall, move and cancel. The reinstall and cancel
 * items read the tile's app id from the "extra_app_id" field of the current element's UI JSON in
 * the constructor, so they act on the element that was current when the item was built. On
 * selection, reinstall logs usage and may stop at a nudge popup. Otherwise it either deep-links
 * the store to the app's detail page when an update is flagged, or writes a reinstall request to a
 * vconf key and starts installation. Disabled items ask the apps service manager for a popup, and
 * the selection handlers end with base.OnSelected except where reinstall returns early.
 */
using System;
using Tizen.Applications;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Common;
using LitJson;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.TV.Service.AppsTab
{
    class LauncherMenuReinstall : MenuItem
    {
        private Component component;
        private string appId;
        /// <summary>
        /// Parsed once in the constructor. appId is only assigned from this object, so a non-null
        /// appId also means uiJson is present, which lets OnSelected index it without a null check.
        /// </summary>
        private JsonObject uiJson;
        private CoBA.BPI.Element elementForReinstall;

        public LauncherMenuReinstall(Component comp) {
            ID = "ATLauncherMenuReinstall";

            component = comp;
            elementForReinstall =  component.CurrentElement;
            // With no current element, appId and uiJson stay null, and OnSelected then returns at
            // its first guard.
            if (elementForReinstall == null) return;
            // AsObject throws when the UI JSON parses to something other than an object, so such
            // an element makes the constructor fail.
            uiJson = JsonNode.Parse(elementForReinstall?.UIJson).AsObject();
            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = AppsJsonNode.ToFullString(uiJson["extra_app_id"]);
            }
            AppsCommonLogger.Error(@"[LauncherMenuReinstall] appId :" + appId);
        }

        public override void Update()
        {
            Title = AppsLanguageResources.GetText("TV_SID_REINSTALL");
            AppsCommonLogger.Error("[LauncherMenuReinstall]");
        }

        public override void OnSelected()
        {
            if (appId == null)
            {
                AppsCommonLogger.Error("[LauncherMenuReinstall] appId is null, just return");
                return;
            }
            AppsCommonLogger.DALogger("LPREINSTALL", "ST28", new KeyValuePair<string, string>("NULL","NULL"));
            // appposition is null when either content_detail or content_position is missing from
            // the UI JSON.
            JsonObject kpiLogData = new JsonObject { ["appid"] = appId, ["appposition"] = uiJson["content_detail"]?["content_position"] is JsonNode position ? AppsJsonNode.ToFullString(position) : null };
            // Only the IDP login error state reports "n"; any other login state reports "y".
            if (SSOWrapper.GetSSOLoginState() == (int)SSOWrapper.IDPLoginState.IDP_LOGIN_ERROR)
            {
                (kpiLogData)["ssostatus"] = "n";
            }
            else {
                (kpiLogData)["ssostatus"] = "y";
            }
            AppsTabKPILogger.Instance.AddEventLog("LPREINSTALL", kpiLogData);

            // When the store's nudge popup is shown, selection ends here: nothing is installed and
            // base.OnSelected is not called.
            if(Message.Show(Message.Type.Nudge, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Error("Nudge popup is shown");
                return;
            }

            AppsCommonLogger.Error("[LauncherMenuReinstall] OnSelected, Reinstall");
            if (Enable) {
                JsonData appInfo = null;
                bool isNeedUpdate = false;
                // Failures in the lookup or the parse are logged and swallowed. If GetAppInfo
                // itself throws, appInfo stays null and the reinstall branch later skips
                // installation. If only the parse throws, appInfo is set, isNeedUpdate stays false
                // and installation still starts.
                try
                {
                    appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        // Boolean.Parse accepts only "True" or "False" in any case, ignoring
                        // surrounding spaces; other text throws and is caught below.
                        isNeedUpdate = Boolean.Parse(appInfo["is_need_update"].ToString());
                    }
                    AppsCommonLogger.Error("is_need_update : " + isNeedUpdate.ToString());
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Error("exception:" + ex.ToString());
                }

                // The store deep link is used only when the device supports update notifications
                // and the app reports that it needs an update; every other case takes the
                // reinstall path.
                if (AppsCommonFunction.IsSupportUpdateNotification() && isNeedUpdate != false)
                {
                    AppsCommonLogger.Error("deeplink to detail : " + AppsDeviceInfo.Instance.Countrycode);
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "com.quavilor.tv.store";
                    // Without ExtraData the store is still launched, but with no detail page or
                    // widget target.
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("Sub_Menu", "detail");
                        appControl.ExtraData.Add("widget_id", appId);
                    }
                    AppControl.SendLaunchRequest(appControl);

                } else {
                    // For app id "abc" this builds
                    // {"From":"AppsTab","ReinstallApp":[{"appId":"abc"}]}, which is stored as a
                    // string under the app icon vconf key.
                    JsonData tmpValueApps = new JsonData();
                    tmpValueApps.Add("appId", appId);
                    JsonData retApps = new JsonData();
                    retApps.Add("From", "AppsTab");
                    retApps["ReinstallApp"] = new JsonData();
                    retApps["ReinstallApp"].SetJsonType(JsonType.Array);
                    retApps["ReinstallApp"].Add(tmpValueApps);

                    VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, retApps.ToJson());
                    // The vconf request is written even without app info. Clearing the tile status
                    // and starting the install both need the title and icon path from appInfo.
                    if (appInfo != null)
                    {
                        AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.Status, "", true);
                        InstallManager.Instance.InstallApp(appId, "", false, false, appInfo["app_title"]?.ToString(), appInfo["app_icon_path"]?.ToString(), true);
                    }
                }
            } else
            {
                // The popup text travels as serialized JSON in extraParams, and the type selects
                // the generic not-supported popup.
                string helpCmd = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> helpParams = new Dictionary<string, string>();
                helpParams["type"] = ((int)AppsCommonDefine.PopupType.POPUP_TYPE_SEARCH_RESULT_NOT_SUPPORT).ToString();
                helpParams["command"] = "AppsTabMessageBoxPopupInfo";

                JsonObject extraParams = new JsonObject();
                extraParams["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                helpParams["extraParams"] = AppsJsonNode.ToFullString(extraParams);
                Singleton<AppsServiceManager>.GetInstance().InvokeService(helpCmd, helpParams, null);
            }
            base.OnSelected();
        }
    }

    /// <summary>
    /// Sets no ID. When enabled, selecting it only calls the base handler. When disabled, it
    /// requests the same popup as reinstall but passes contentText directly instead of inside
    /// extraParams.
    /// </summary>
    class LauncherMenuMove : MenuItem
    {
        private Component component;

        public LauncherMenuMove(Component comp)
        {
            component = comp;
        }

        public override void Update()
        {
            Title = AppsLanguageResources.GetText("COM_SID_MOVE");
        }
        public override void OnSelected()
        {
            AppsCommonLogger.Error("OnSelected, Move");
            if (!Enable)
            {
                string helpCmd = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> helpParams = new Dictionary<string, string>();
                helpParams["type"] = ((int)AppsCommonDefine.PopupType.POPUP_TYPE_SEARCH_RESULT_NOT_SUPPORT).ToString();
                helpParams["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                helpParams["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(helpCmd, helpParams, null);
            }
            base.OnSelected();
        }
    }

    class LauncherMenuCancel : MenuItem
    {
        private Component component;
        private string appId;
        private JsonObject uiJson;

        public LauncherMenuCancel(Component comp)
        {
            ID = "ATLauncherMenuCancel";

            component = comp;
            // A missing element leaves appId and uiJson null. Selection still logs, but skips the
            // cancel request.
            if (component.CurrentElement == null) return;
            GetUIData();
        }
        private void GetUIData()
        {
            // The element is read again here, so a null check repeats the constructor's guard.
            CoBA.BPI.Element elementForCancel = component.CurrentElement;
            if (elementForCancel == null) return;
            uiJson = JsonNode.Parse(elementForCancel?.UIJson).AsObject();
            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = AppsJsonNode.ToFullString(uiJson["extra_app_id"]);
            }
            AppsCommonLogger.Info(@"[LauncherMenuCancel] " + appId);
        }

        public override void Update()
        {
            AppsCommonLogger.Error("[LauncherMenuCancel]");
            Title = AppsLanguageResources.GetText("COM_SID_CANCEL");
        }

        public override void OnSelected()
        {
            AppsCommonLogger.Error("[LauncherMenuCancel], OnSelected");
            AppsCommonLogger.DALogger("LPCANCEL", "ST29", new KeyValuePair<string, string>("NULL", "NULL"));

            // The cancel request is made only when enabled and the tile has an app id, but the usage
            // events are logged either way.
            if (Enable && appId != null) {
                InstallManager.Instance.CancelInstallApp(appId);
            }

            // The null-conditional on uiJson is needed because cancel logs even when no element
            // was current at construction.
            JsonObject kpiLogData = new JsonObject { ["appid"] = appId, ["appposition"] = uiJson?["content_detail"]?["content_position"] is JsonNode position ? AppsJsonNode.ToFullString(position) : null };
            if (SSOWrapper.GetSSOLoginState() == (int)SSOWrapper.IDPLoginState.IDP_LOGIN_ERROR)
            {
                (kpiLogData)["ssostatus"] = "n";
            }
            else
            {
                (kpiLogData)["ssostatus"] = "y";
            }
            AppsTabKPILogger.Instance.AddEventLog("LPCANCEL", kpiLogData);

            base.OnSelected();
        }
    }
}
