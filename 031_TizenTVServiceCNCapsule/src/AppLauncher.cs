/*
 * Builds AppControl launch requests that pass voice commands, view status and deep links to other
 * applications on the TV. Each method creates a new AppControl, fills ExtraData keys and calls
 * AppControl.SendLaunchRequest. Most wrap this in a try/catch that only logs, so a failed launch
 * does not reach the caller. LaunchAndroidAPP checks installation through IsAppInstalled and falls
 * back to LaunchStore with the item's store ID, then calls LaunchAoVServiceApp when the TV reports
 * that feature as available. SendVoiceCommand ends by raising the exit event, which Program
 * handles by lowering its window.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.NUI.Component;


namespace Tizen.TV.Service.CNCapsule
{
    class AppLauncher
    {
        /// <summary>
        /// Forwards the recognized text to the voice application as an extra on a single-mode
        /// launch. The exit event is raised after the try/catch, so the window is lowered whether
        /// or not the launch succeeded.
        /// </summary>
        public static void SendVoiceCommand(string commandText)
        {
            Logger.E("Send Voice Command : " + commandText);
            try
            {
                AppControl appControl = new AppControl()
                {
                    ApplicationId = "org.tizen.voice-app",
                };
                // ExtraData is reached through ?., so a null bundle skips the extras while the
                // launch request is still sent.
                appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.mybixby");
                appControl.ExtraData?.Add("cmd_from_mybixby", commandText);

                // Single launch mode asks the platform to reuse a running instance of the target
                // rather than start another one.
                appControl.LaunchMode = AppControlLaunchMode.Single;
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Logger.E("SendVoiceCommand error : " + e.ToString());
            }

            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
        }

        /// <summary>
        /// Sends only a "status" extra to the voice application. Unlike SendVoiceCommand, it raises
        /// no exit event, so the window is left as it is.
        /// </summary>
        public static void SyncViewstatusWithVoiceApp(string status)
        {
            Logger.E("status : " + status);
            try
            {
                AppControl appControl = new AppControl()
                {
                    ApplicationId = "org.tizen.voice-app",
                };
                appControl.ExtraData?.Add("status", status);
                appControl.LaunchMode = AppControlLaunchMode.Single;
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Logger.E("SendVoiceCommand error : " + e.ToString());
            }
        }

        /// <summary>
        /// Opens the assistant application on the page named by capsuleName, passed as
        /// "target_page". The value is passed through without any check.
        /// </summary>
        public static void LaunchCNVoice(string capsuleName)
        {
            Logger.E("LaunchMyBixby, capsuleName: " + capsuleName);
            try
            {
                AppControl appControl = new AppControl()
                {
                    ApplicationId = "com.quavilor.tv.cnvoice-assistant",
                };
                appControl.ExtraData?.Add("target_page", capsuleName);
                appControl.LaunchMode = AppControlLaunchMode.Single;
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Logger.E("LaunchMyBixby error : " + e.ToString());
            }

        }

        /// <summary>
        /// appTabData must not be null, because its fields are read for logging before the try
        /// block and a null argument would throw out of this method.
        /// </summary>
        public static void LaunchAndroidAPP(AppTabData appTabData)
        {
            Logger.E("Launch appID: " + appTabData.appID + " androidID: " + appTabData.androidID);
            Logger.E("actionUrl: " + appTabData.Uri);

            try
            {
                // An app that is not installed, including one with a null or empty appID, is sent
                // to the store with androidID. An installed app is launched directly, with Uri as
                // its deep link.
                if (IsAppInstalled(appTabData.appID) == false)
                {
                    LaunchStore(appTabData.androidID);
                }
                else
                {
                    AppControl appControl = new AppControl()
                    {
                        ApplicationId = appTabData.appID,
                        Uri = appTabData.Uri,
                    };
                    appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.cnvoice-assistant");
                    appControl.ExtraData?.Add("__K_EX_FORCE_BOOST", "enable");
                    AppControl.SendLaunchRequest(appControl);
                }
                // This check runs after both branches, so the service launch follows both a direct
                // app start and a store launch.
                if (TVStatusGetter.Instance.IsAOVAvailable())
                {
                    AppLauncher.LaunchAoVServiceApp();
                }
            }
            catch (Exception e)
            {
                Logger.E("exception : ", e.Message);
            }
        }

        /// <summary>
        /// Looks the ID up in the downloadable-app database. It returns true only when a record is
        /// found, and false for a null or empty ID, a missing record, or any exception thrown by
        /// the lookup.
        /// </summary>
        public static bool IsAppInstalled(string appId)
        {
            try
            {
                if (appId == null || appId == "") return false;
                DownloadableApp downloadableApp = new AppDB().GetDownloadableApp(appId);
                Logger.Log("app exist = ", downloadableApp != null ? "TRUE" : "FALSE");
                return downloadableApp != null ? true : false;

            }
            catch (global::System.Exception e)
            {
                Logger.Log("e.Message = ", e.Message);
                return false;
            }
        }

        /// <summary>
        /// An empty androidID opens the store at its default entry, while a non-empty one adds a
        /// detail-page URI, operation and category. Only the send is guarded, so exceptions raised
        /// while building the AppControl reach the caller.
        /// </summary>
        public static void LaunchStore(string androidID = "")
        {
            Logger.E("Launch androidID: " + androidID);
            AppControl dangbeiStoreAppControl = new AppControl();
            dangbeiStoreAppControl.ApplicationId = "com.quavilor.dangbeimarket";
            dangbeiStoreAppControl.ExtraData?.Add("CallerId", "com.quavilor.tv.cnvoice-asisstant");
            dangbeiStoreAppControl.ExtraData?.Add("__K_EX_FORCE_BOOST", "enable");

            if (!string.IsNullOrEmpty(androidID))
            {
                dangbeiStoreAppControl.Uri = "dangbeistore://appdetail?appID=" + androidID;
                dangbeiStoreAppControl.Operation = "com.quavilor.dangbeimarket.ACTION_ACTIVITY";
                dangbeiStoreAppControl.Category = "android.intent.category.DEFAULT";
            }

            try
            {
                AppControl.SendLaunchRequest(dangbeiStoreAppControl);
            }
            catch (Exception e)
            {
                Logger.E("launch apps ex ", e.Message);
            }
            Logger.E("launch apps end");
        }

        /// <summary>
        /// There is no try/catch here, so a failing SendLaunchRequest propagates to the caller. In
        /// LaunchAndroidAPP, that caller's outer handler catches it.
        /// </summary>
        public static void LaunchAoVServiceApp()
        {
            Logger.E("Deeplink com.quavilor.tv.aov-service setstate normal-open -->>> TURN ON TV!");
            AppControl appControl = new AppControl()
            {
                ApplicationId = "com.quavilor.tv.aov-service",
            };
            appControl.ExtraData?.Add("setstate", "normal-open");
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
