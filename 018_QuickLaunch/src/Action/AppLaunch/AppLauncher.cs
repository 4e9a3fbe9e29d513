/*
 * Sends default-operation AppControl launch requests for an application id, copying any extra
 * key/value pairs into the request. Launch can first request a CPU boost through a Boost instance
 * that is created once and then reused. It adds a splash-screen entry only when GetAppState
 * reports the target as neither Background nor Foreground. LaunchAlertSysPopup launches the alert
 * popup asynchronously, with no splash and no boost, and then records the popup type on the shared
 * QuickLaunchContext. Launch and boost failures are only logged, so callers are never told that a
 * request failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.Applications;
using QuickLaunch.System;
using QuickLaunch.System.AppLaunch;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Boost;

namespace QuickLaunch.Action.AppLaunch
{
    static class AppLauncher
    {
        /// <summary>
        /// Created by the first BoostRequestByAppId call and reused by later ones; if construction
        /// throws, it stays null and the next request tries again.
        /// </summary>
        private static Boost boost = null;

        /// <summary>
        /// Returns Undefined whenever the context cannot be created or its state cannot be read,
        /// because both catch blocks only log. The finally block disposes the context only if it
        /// was created.
        /// </summary>
        public static ApplicationRunningContext.AppState GetAppState(string appId)
        {
            Tizen.Log.E($"GetAppState {appId}");
            ApplicationRunningContext appRunningContext = null;
            var appState = ApplicationRunningContext.AppState.Undefined;
            try
            {
                appRunningContext = new ApplicationRunningContext(appId);
                appState = appRunningContext.State;
                Tizen.Log.E($"GetAppState() - App {appId} is {appState}.");
            }
            catch (InvalidOperationException ise)
            {
                Tizen.Log.E($"{ise.ToString()}");
            }
            catch (Exception ex)
            {
                Tizen.Log.E($"{ex.ToString()}");
            }
            finally
            {
                appRunningContext?.Dispose();
            }

            return appState;
        }

        /// <summary>
        /// Launches with no boost and no splash check. A null reply callback selects the overload
        /// that takes no reply.
        /// </summary>
        internal static void LaunchSimple(string appId, Dictionary<string, string> extraData, AppControlReplyCallback replyAfterLaunching = null)
        {
            Tizen.Log.E($"Launch AppId : {appId}");
            var appControl = new AppControl();
            appControl.Operation = "http://tizen.org/appcontrol/operation/default";
            appControl.ApplicationId = appId;

            // Extra data is copied outside the try block, so an exception from ExtraData.Add
            // reaches the caller rather than being logged.
            if (extraData != null)
            {
                foreach (var item in extraData)
                {
                    Tizen.Log.E($"Launch ExtraData key : {item.Key}, value : {item.Value}");
                    appControl.ExtraData.Add(item.Key, item.Value);
                }
            }

            try
            {
                // Only the send step is guarded; a failed send is logged and the method returns
                // normally.
                if (replyAfterLaunching == null)
                {
                    AppControl.SendLaunchRequest(appControl);
                }
                else
                {
                    AppControl.SendLaunchRequest(appControl, replyAfterLaunching);
                }
            }
            catch (Exception e)
            {
                Tizen.Log.E($"launch failed {e.Message}");
            }
        }

        /// <summary>
        /// By default this is a synchronous launch with splash and boost enabled and no extra data.
        /// </summary>
        internal static void Launch(string appId, bool needSplash = true, bool needBoost = true, bool async = false, Dictionary<string, string> extraData = null)
        {
            Tizen.Log.E($"Launch AppId : {appId}, async : {async}");
            var appControl = new AppControl();
            appControl.Operation = "http://tizen.org/appcontrol/operation/default";
            appControl.ApplicationId = appId;

            if (extraData != null)
            {
                foreach (var item in extraData)
                {
                    Tizen.Log.E($"Launch ExtraData key : {item.Key}, value : {item.Value}");
                    appControl.ExtraData.Add(item.Key, item.Value);
                }
            }

            try
            {
                // The boost is requested before the state query and before the launch request is
                // sent.
                if (needBoost)
                {
                    BoostRequestByAppId(appId);
                }

                var appState = GetAppState(appId);

                // A stopped app with needSplash true gets the splash entry; a Background or
                // Foreground app does not. Undefined, which GetAppState returns when the lookup
                // fails, counts as not running, so the splash is added.
                if (needSplash == true &&
                    (appState != ApplicationRunningContext.AppState.Background && appState != ApplicationRunningContext.AppState.Foreground))
                {
                    appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_VR_TRANSPARENT");
                }

                if (async)
                {
                    // The async send passes no reply callback, so the caller gets no result.
                    AppControl.SendLaunchRequestAsync(appControl, null);
                }
                else
                {
                    AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (Exception e)
            {
                Tizen.Log.E($"launch failed {e.Message}");
            }
        }

        internal static void LaunchAlertSysPopup(Dictionary<string, string> payLoad, ToastPopup.ToastPopupConstants.ToastPopupType type)
        {
            Launch(AppLaunchConstants.AlertSysPopupAppID, needSplash: false, needBoost: false, async: true, extraData: payLoad);
            // NudgeType is set even when the launch failed, because Launch catches and logs every
            // exception.
            Singleton<QuickLaunchContext>.GetInstance().NudgeType = type;
        }

        internal static void QuickSettingBoostRequest()
        {
            Tizen.Log.I($"QuickSettingBoostRequest");
            BoostRequestByAppId(AppLaunchConstants.QuickSettingAppID);
        }

        /// <summary>
        /// Every exception, including one from constructing Boost, is caught and logged, so a
        /// failed boost never stops the launch.
        /// </summary>
        private static void BoostRequestByAppId(string appId)
        {
            try
            {
                Tizen.Log.I($"BoostRequestByAppId: {appId}");

                if (boost == null)
                {
                    boost = new Boost();
                }

                // The Process object is disposed once its Id has been read.
                using (var currentProcess = Process.GetCurrentProcess())
                {
                    int currentPid = currentProcess.Id;
                    BoostKeyInfo info = new BoostKeyInfo();
                    // The key info names the OSP framework type and a movement key event, and is
                    // passed by ref together with this process's id as the requester.
                    info.parent.frameworkType = BoostTypeFramework.BoostTypeOsp;
                    info.keyEvent = BoostKeyEvent.BoostKeyEventMovement;
                    boost.BoostRequestByAppId(appId, currentPid, ref info);
                }
            }
            catch (Exception e)
            {
                Tizen.Log.E($"Boost Fail : {e.Message}");
            }
        }
    }
}
