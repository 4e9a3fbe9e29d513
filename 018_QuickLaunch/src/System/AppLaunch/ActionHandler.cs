/*
 * Static entry points that start or preload companion apps through AppLauncher and move focus
 * between the gadget and the AI hint. Each launcher builds a string dictionary of launch extras
 * and passes it with an app ID from AppLaunchConstants. The preload methods first query the app
 * state and launch only when the target is neither foreground nor background. LaunchSetupPages
 * reads the nudge type stored in the QuickLaunchContext singleton to choose between the disclaimer
 * flow and the account page. PreLaunchQS reports through its ref flag whether it started a launch.
 */
using System.Collections.Generic;
using QuickLaunch.Action.AppLaunch;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Apps.Model;
using QuickLaunch.Common.System.USB;
using QuickLaunch.Gadget;
using QuickLaunch.View;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Sso;
using AppLauncher = QuickLaunch.Action.AppLaunch.AppLauncher;

namespace QuickLaunch.System.AppLaunch
{
    internal static class ActionHandler
    {
        internal static void LaunchColor()
        {
            Log.E("LaunchControlUI");

            Dictionary<string, string> launchParams = new Dictionary<string, string>
            {
                {"type", "color"}
            };
            // The USB switch is reset manually before the function OSD app is started with the
            // color type parameter.
            Singleton<USBManager>.GetInstance().SetUsbSwitchManually(USBMode.ResetMode);
            // The single 'type=color' extra is passed with all three boolean flags true, unlike
            // the preload paths, which pass false for the first two.
            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, true, true, true, launchParams);
        }

        /// <summary>
        /// Returns true when focus was moved: to the gadget if it is loaded and resumed, or to the
        /// AI hint when no gadget is loaded for this item. A loaded gadget that is not yet resumed
        /// returns false and leaves focus unchanged, so callers can retry later.
        /// </summary>
        internal static bool SetFocusToGadget(AppsItemName appsItem)
        {
            Log.E($"{appsItem}");

            if (Singleton<GadgetManager>.GetInstance().IsLoadedGadget(appsItem))
            {
                if (Singleton<GadgetManager>.GetInstance().IsGadgetResumed(appsItem))
                {
                    QuickLaunch.Main.MainFactory.MainManager.SetCurrentFocus(CurrentFocus.Gadget);
                    return true;
                }
                Log.E($"{appsItem} is not resumed yet.");
                return false;
            }

            // No loaded gadget exists for this item, so focus falls back to the AI hint and the
            // call still counts as handled.
            QuickLaunch.Main.MainFactory.MainManager.SetCurrentFocusToAIHint();
            return true;
        }

        internal static void LaunchSetupPages()
        {
            // NudgeType must be set on the context before this call; None or any other value only
            // logs and launches nothing.
            switch (Singleton<QuickLaunchContext>.GetInstance().NudgeType)
            {
                case ToastPopupConstants.ToastPopupType.TnC:
                    LaunchSmartHubSetup();
                    break;

                case ToastPopupConstants.ToastPopupType.SSO:
                    LaunchSSOPage();
                    break;

                case ToastPopupConstants.ToastPopupType.None:
                default:
                    Log.E("Not defined nudge popup");
                    break;
            }
        }

        private static void LaunchSmartHubSetup()
        {
            Log.E("LaunchSmartHubSetup");

            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.Full);
        }

        private static void LaunchSSOPage()
        {
            Log.E("LaunchSSOPage");

            Dictionary<string, string> launchParams = new Dictionary<string, string>();
            // The account UI learns which app called it from this app's own ID, passed as
            // CallerId.
            launchParams.Add("CallerId", Application.Current.ApplicationInfo.ApplicationId);

            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(Sso.GetAccountUIApplicationPackageID(), false, false, false, launchParams);
        }

        internal static void QuickSettingBoostRequest()
        {
            AppLauncher.QuickSettingBoostRequest();
        }

        /// <summary>
        /// Launches the quick setting app in the background with init mode and forced boost, and
        /// only when it is not already foreground or background. IsCalledPrelauch is set to true
        /// only when a launch is issued and is never set back to false here, so the caller must
        /// clear it.
        /// </summary>
        internal static void PreLaunchQS(bool bASyncLaunch, ref bool IsCalledPrelauch)
        {
            Log.I("Preload QuickSetting");

            ApplicationRunningContext.AppState appState = AppLauncher.GetAppState(AppLaunchConstants.QuickSettingAppID);
            if (appState != ApplicationRunningContext.AppState.Foreground && appState != ApplicationRunningContext.AppState.Background)
            {
                var launchParams = new Dictionary<string, string>();
                launchParams.Add("launch_mode", "init");
                launchParams.Add("__K_BG_LAUNCH", "enable");
                launchParams.Add("__K_EX_FORCE_BOOST", "enable");

                IsCalledPrelauch = true;
                QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.QuickSettingAppID, false, false, bASyncLaunch, launchParams);
            }
        }

        /// <summary>
        /// Returns true only when a background launch of the function OSD app was issued, and the
        /// force-boost extra is added only for remote-control triggers. Example: if the app is
        /// already in the Background state, the method returns false and launches nothing.
        /// </summary>
        internal static bool PreLaunchOneApp(bool bASyncLaunch, bool bByRemocon)
        {
            Dictionary<string, string> launchParams = new Dictionary<string, string>();
            launchParams.Add("__K_BG_LAUNCH", "enable");
            if (bByRemocon)
            {
                launchParams.Add("__K_EX_FORCE_BOOST", "enable");
            }

            ApplicationRunningContext.AppState appState = AppLauncher.GetAppState(AppLaunchConstants.FunctionOSDAppID);
            if (appState != ApplicationRunningContext.AppState.Foreground && appState != ApplicationRunningContext.AppState.Background)
            {
                QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, false, false, bASyncLaunch, launchParams);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Optionally preloads the function OSD app, then the quick panel app, each only when it is
        /// not already foreground or background.
        /// </summary>
        internal static void PreLaunch(bool bASyncLaunch, bool bControlUILaunch)
        {
            Log.I("Preload Apps");

            var appState = ApplicationRunningContext.AppState.Undefined;
            var launchParams = new Dictionary<string, string>();
            launchParams.Add("__K_BG_LAUNCH", "enable");
            launchParams.Add("__K_EX_FORCE_BOOST", "enable");

            if (bControlUILaunch)
            {
                appState = AppLauncher.GetAppState(AppLaunchConstants.FunctionOSDAppID);
                if (appState != ApplicationRunningContext.AppState.Foreground && appState != ApplicationRunningContext.AppState.Background)
                {
                    QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, false, false, bASyncLaunch, launchParams);
                }
            }

            // One dictionary is shared by both launches, so the launch_type key added below is
            // present only for the quick panel launch, which comes after the function OSD launch.
            appState = AppLauncher.GetAppState(AppLaunchConstants.SmartThingsQuickPanelAppID);
            if (appState != ApplicationRunningContext.AppState.Foreground && appState != ApplicationRunningContext.AppState.Background)
            {
                // ST QuickPanel App is not started yet, so it would be started in "preload" mode.
                launchParams.Add("launch_type", "preload");
                QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, false, false, bASyncLaunch, launchParams);
            }
        }

        internal static void LaunchVoiceApp(string hint)
        {
            var launchParams = new Dictionary<string, string>();
            // The hint is passed through unchanged as the only launch extra.
            launchParams.Add("cmd_from_mybixby", hint);
            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.VoiceAppID, false, false, false, launchParams);
        }
    }
}
