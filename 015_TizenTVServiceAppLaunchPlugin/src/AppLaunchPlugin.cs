/*
 * Carries an installed app from lookup to start through a chain of checks. LaunchApp reads the app
 * record and, if the app is locked, waits for the PIN popup; CheckSignIn may open the account
 * view; CheckUpdate may offer an update. Only Launch, at the end of the chain, sends the start
 * request. Each check calls the next one either directly or from its popup or account callback, so
 * LaunchApp returns before the app starts.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using LitJson;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The plug-in's entry class, created by its host through the SAF utility plug-in factory and
    /// called by method name: Init, LaunchApp (a locked app asks for the PIN first, an app that needs
    /// an account for sign-in, an app that needs an update offers it), Stop (hides its popups).
    /// </summary>
    public class AppLaunchPlugin : UtilityPlugIn
    {
        /// <summary>
        /// The update callback ignores popup responses that carry any other eventType.
        /// </summary>
        private const string UPDATE_BUTTON_CLICKED = "event_msgbox_button_clicked";

        public void Init()
        {
            LaunchPluginLogger.Log("");
            LaunchPluginPopupController.Instance.Init();
        }

        /// <summary>False when the app is not installed.</summary>
        public bool LaunchApp(string appId, Dictionary<string, string> extraData = null)
        {
            LaunchPluginLogger.Log("appId = " + appId);
            DownloadableApp app;
            try
            {
                // A lookup failure is the only path that returns false; a wrong PIN, a cancelled
                // sign-in or a declined update still returns true.
                app = new AppDB().GetDownloadableApp(appId);
            }
            catch (DownLoadableAppException e)
            {
                LaunchPluginLogger.E(e.Message);
                return false;
            }
            // Recorded before any popup or account view can move the focus.
            LaunchPluginCommonUtils.SetLastFocusWgt(FocusManager.Instance.GetCurrentFocusView());
            if (app.IsLocked)
            {
                JsonData param = new JsonData();
                param["appId"] = appId;
                LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.PinPopup, param, response =>
                {
                    // Any result other than an unlock ends the chain here, with no launch and no
                    // message.
                    if ((int)JsonNode.Parse(response)["result"] == (int)ToastMessageCode.CHILD_LOCK_UNLOCK_APP)
                    {
                        CheckSignIn(app, extraData);
                    }
                });
                // true here only means the PIN popup was shown.
                return true;
            }
            CheckSignIn(app, extraData);
            return true;
        }

        public void Stop()
        {
            LaunchPluginLogger.Log("");
            LaunchPluginPopupController.Instance.HideBasicPopup();
        }

        /// <summary>An app that needs an account goes on only once signed in.</summary>
        private void CheckSignIn(DownloadableApp app, Dictionary<string, string> extraData)
        {
            // Sign-in is asked for only when all three conditions hold; skipped SSO or an existing
            // token goes straight to the update check.
            if (app.IsNeedLogin && !LaunchPluginCommonUtils.IsNeedSkipSSO() && !LaunchPluginCommonUtils.GetAtoken())
            {
                LaunchPluginLogger.Log("sign in first: " + app.AppId);
                Sso.Sso.ShowAccountView(app.AppId, (userData, result, state) =>
                {
                    LaunchPluginLogger.Log("sign in result = " + result + ", state = " + state);
                    // The token is checked again rather than the reported result, so a cancelled
                    // or failed sign-in stops the chain.
                    if (LaunchPluginCommonUtils.GetAtoken())
                    {
                        CheckUpdate(app, extraData);
                    }
                });
                return;
            }
            CheckUpdate(app, extraData);
        }

        /// <summary>Where update notices are on, an app that needs an update offers it instead of starting.</summary>
        private void CheckUpdate(DownloadableApp app, Dictionary<string, string> extraData)
        {
            if (app.IsNeedUpdate && LaunchPluginCommonUtils.IsSupportUpdateNotification())
            {
                JsonData param = new JsonData();
                param["appId"] = app.AppId;
                param["title"] = app.Title;
                param["message"] = ResourcesMgr.GetText("TV_SID_APPS_UPDATE_APP_TO_USE");
                param["buttonNum"] = 2;
                param["button0Text"] = ResourcesMgr.GetText("COM_SID_UPDATE");
                param["button1Text"] = ResourcesMgr.GetText("COM_SID_CANCEL");
                LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.CSFUpdatePopup, param, response =>
                {
                    JsonNode answer = JsonNode.Parse(response);
                    // A response that parses to null or has no eventType also returns here.
                    if (answer?["eventType"]?.ToString() != UPDATE_BUTTON_CLICKED) return;
                    CSFUpdatePopupView.Instance.HideView();
                    LaunchPluginPopupController.Instance.HidePopup();
                    // Index 0 is the Update button (button0Text), and Cancel only closes the
                    // popup. In both cases the app is not launched.
                    if ((int)answer["FocusButtonIndex"] == 0)
                    {
                        new AppManager().Update(new InstallControl(app.AppId), null);
                    }
                });
                return;
            }
            Launch(app.AppId, extraData);
        }

        private void Launch(string appId, Dictionary<string, string> extraData)
        {
            var request = new AppControl
            {
                ApplicationId = appId,
                Operation = AppControlOperations.Default,
            };
            // A null extraData sends the request with no extras.
            foreach (var pair in extraData ?? new Dictionary<string, string>())
            {
                request.ExtraData.Add(pair.Key, pair.Value);
            }
            AppControl.SendLaunchRequest(request);
        }
    }
}
