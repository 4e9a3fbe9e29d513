/*
 * Opens media and document files in separate Tizen applications, brings this app to the front in a
 * chosen mode, and later closes whichever viewer it opened last. LaunchOtherApplications and
 * LaunchOtherApp choose a viewer from substrings of the MIME type. Each Launch* helper builds an
 * AppControl and sends it as a launch request, then writes the target ID into the shared static
 * previousLaunchedAppID. TerminateLastPlayingapp reads that field and chooses one of three ways to
 * close the app. Exceptions are logged and swallowed at every level, so no public method here
 * reports failure to its caller.
 */
using System;
using MultiControlApp.Common;
using Tizen.Applications.Exceptions;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Sso;

namespace MultiControlApp.Util
{
    /// <summary>
    /// String constants for launch modes and operation codes; none is referenced in this file, and
    /// ShowThisAppView passes any string it is given.
    /// </summary>
    public class AppViewType
    {
        public const string LAUNCH_TYPE_HOST = "HOST";
        public const string LAUNCH_TYPE_GUEST = "GUEST";
        public const string LAUNCH_TYPE_CONFIGURATION = "CONFIGURATION";
        public const string LAUNCH_TYPE_GUIDE = "GUIDE";
        public const string LAUNCH_TYPE_EXIT = "EXIT";
        public const string LAUNCH_TYPE_SES_UPDATED = "SES_UPDATED";
        public const string LAUNCH_TYPE_DEV_ON = "DEV_MODE_ON";
        public const string LAUNCH_TYPE_DEV_OFF = "DEV_MODE_OFF";
        public const string LAUNCH_TYPE_DEV_SHOW_WINDOW = "DEV_SHOW_WINDOW";
        public const string LAUNCH_TYPE_DEV_FORCE_DISCONNECT = "DEV_FORCE_DISCONNECT";
        public const string LAUNCH_TYPE_DEV_EDGE_LIST = "DEV_EDGE_LIST";
        public const string LAUNCH_TYPE_DEV_CONNECTION_EFFECT = "DEV_MAKE_CONNECTION_EFFECT";
        public const string LAUNCH_TYPE_GUESTVIEW = "GUESTVIEW";
        public const string LAUNCH_TYPE_DEV_SERVICE_AVAILABLE = "DEV_FAKE_SERVICE_AVAILABLE";
        public const string LAUNCH_TYPE_DEV_SERVICE_UNAVAILABLE = "DEV_FAKE_SERVICE_UNAVAILABLE";
        public const string LAUNCH_TYPE_DEV_MCF_INTERNAL_ERROR = "DEV_FAKE_MCF_INTERNAL_ERROR";

        public const string SES_POPUP_LAUNCH = "POPUP";

        public const string LAUNCH_TYPE_SOURCE_CHANGED_PC = "SOURCE_CHANGED_PC";

        public const string OPCODE_OSD_TEST = "__OSD_TEST__";
    }

    /// <summary>
    /// Static helpers plus a few instance methods. The instance methods use no instance state, so
    /// Instance only gives callers an object to call them on.
    /// </summary>
    public class AppLauncher
    {
        private static string MultiControSvcAppID = "com.quavilor.tv.MultiControl-Service";
        private const string MultiControlAppID = "com.quavilor.tv.MultiControlApp";
        private const string PhotoPlayerAppID = "org.tizen.photo-player-tv";
        private const string VideoPlayerAppID = "org.tizen.video-player-tv";
        private const string OfficeViewerAppID = "com.quavilor.officeviewer";
        /// <summary>
        /// Image is 0, so Video, Office and Unknown take 1, 2 and 3.
        /// </summary>
        public enum ContentType
        {
            Image = 0,
            Video,
            Office,
            Unknown
        }
        /// <summary>
        /// Holds the app ID of the last viewer launched, or empty if none has been launched.
        /// TerminateLastPlayingapp reads it and never resets it.
        /// </summary>
        private static string previousLaunchedAppID = string.Empty;

        private static AppLauncher _instance = null;
        /// <summary>
        /// Creates the instance on first access and returns that same object afterwards.
        /// </summary>
        public static AppLauncher Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new AppLauncher();

                return _instance;
            }
        }

        /// <summary>
        /// Sends a launch request to this app itself, with showViewMode in the "mode" extra data,
        /// so this app receives the mode the caller chose.
        /// </summary>
        public static void ShowThisAppView(string showViewMode)
        {
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                if (appControl != null)
                {
                    appControl.ApplicationId = MultiControlAppID;
                    // Add a bundle    
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("mode", showViewMode);
                    }
                    Logger.Info("Show = " + appControl.ApplicationId + " Mode = " + showViewMode);
                    // Any exception from the request reaches the catch below and is only logged.
                    Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }


   
        // Launch Photo player
        public static void LaunchPhotoViewerApp(string filePath)
        {
            try
            {
                Logger.Start("START");
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = PhotoPlayerAppID;
                // Photo and video players get the file as the request URI, while the office viewer
                // gets it as a "filepath" extra.
                appControl.Uri = filePath;
                SendLaunchRequest(appControl);
                // Set after SendLaunchRequest returns, which it does even when the launch failed
                // because that helper logs and swallows exceptions. The field can therefore name a
                // player that never started.
                previousLaunchedAppID = PhotoPlayerAppID;
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        // Launch Video player
        public static void LaunchVideoPlayerApp(string filePath)
        {
            try
            {
                Logger.Start("START");
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = VideoPlayerAppID;
                appControl.Uri = filePath;
                SendLaunchRequest(appControl);
                previousLaunchedAppID = VideoPlayerAppID;
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        // Launch Officeviewer
        internal static void LaunchOfficeViewerApp(string filePath)
        {
            // Calls AppControl.SendLaunchRequest directly instead of the private helper, so a
            // rejected launch or a permission error gets its own log message.
            Logger.Start("START");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            try
            {
                appControl.ApplicationId = OfficeViewerAppID;
                appControl?.ExtraData?.Add("filepath", filePath);
                // Adds a splash-screen extra that the photo and video requests do not carry.
                appControl?.ExtraData?.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                // Reached only if the request did not throw, so a failed office launch leaves the
                // previous app ID in place.
                previousLaunchedAppID = OfficeViewerAppID;
            }
            catch (LaunchRejectedException ex)
            {
                Logger.Error("[Error] Launch rejected will be launched by AppControl!: " + ex.Message);
            }
            catch (PermissionDeniedException ex)
            {
                Logger.Error("[Error] AppControl permission denied: " + ex.Message);
            }
            catch (Exception e)
            {
                Logger.Error("exception occured = " + e.Message + " " + e.StackTrace);
            }
        }

        // Method to send launch request
        private static void SendLaunchRequest(Tizen.Applications.AppControl appControl)
        {
            // Shared by the photo and video launches and by KillVideoPlayerApp. Both catch blocks
            // only log, so callers continue as if the request succeeded.
            Logger.Start("START");
            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e) when (e is Tizen.Applications.Exceptions.LaunchRejectedException || e is Tizen.Applications.Exceptions.LaunchFailedException || e is TimeoutException)
            {
                Logger.Error("exception occured = " + e.Message + " " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                Logger.Error("exception occured = " + e.Message + " " + e.StackTrace);
            }
        }
        /// <summary>
        /// Passes the launch to MainthreadInvoker.Instance.Invoke as a delegate, so whether the
        /// file opens before this method returns depends on that invoker.
        /// </summary>
        public void LaunchOtherApplications(string filePath, string mimeType)
        {
            MainthreadInvoker.Instance.Invoke(() =>
            {
                LaunchOtherApp(filePath, mimeType);
            });
        }
        /// <summary>
        /// Checks the type by substring in a fixed order: "image/png" gives Image, and
        /// "application/video" gives Video because the video check comes first. A null mimeType
        /// throws, because nothing here catches it.
        /// </summary>
        public ContentType GetContentType(string mimeType)
        {
            if (mimeType.Contains("image"))
            {
                return ContentType.Image;
            }
            if (mimeType.Contains("video"))
            {
                return ContentType.Video;
            }
            // Any type containing "application" counts as Office, such as "application/pdf" or
            // "application/zip".
            if (mimeType.Contains("application") )
            {
                return ContentType.Office;
            }

            return ContentType.Unknown;
        }

        /// <summary>
        /// Uses the same substring order as GetContentType. A type that matches none of the three
        /// does nothing and logs nothing, and a null mimeType is caught and logged.
        /// </summary>
        public void LaunchOtherApp(string filePath, string mimeType)
        {
            try
            {
                if (mimeType.Contains("image"))
                {
                    Logger.Info("Launch photoviewer......");
                    LaunchPhotoViewerApp(filePath);
                    Logger.Info("end file");
                }
                else if (mimeType.Contains("video"))
                {
                    Logger.Info("Launch VideoPlayer......");
                    LaunchVideoPlayerApp(filePath);
                    Logger.Info("end file");
                }
                else if (mimeType.Contains("application") )
                {
                    Logger.Info("Launch officeviewer........");
                    LaunchOfficeViewerApp(filePath);
                    Logger.Info("end file");
                }
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Closes only the app recorded in previousLaunchedAppID. If it holds any other value,
        /// nothing happens.
        /// </summary>
        public static void TerminateLastPlayingapp()
        {
            Logger.Start("START");
            try
            {
                if (previousLaunchedAppID == string.Empty)
                    return;
                // Each branch calls a different kill method because each viewer is closed in its
                // own way: by an exit request, by the running context, or through AppLaunch.
                if (previousLaunchedAppID.Equals(VideoPlayerAppID))
                {
                    KillVideoPlayerApp(VideoPlayerAppID);
                }
                else if (previousLaunchedAppID.Equals(OfficeViewerAppID))
                {
                    KillOfficeviewerApp(OfficeViewerAppID);
                }
                else if (previousLaunchedAppID.Equals(PhotoPlayerAppID))
                {
                    KillPhotoPlayerApp(PhotoPlayerAppID);
                }
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Closes the video player by sending it a launch request with "application_control" set to
        /// "exit", and does not terminate the process.
        /// </summary>
        public static void KillVideoPlayerApp(string pkgName)
        {
            try
            {
                Logger.Start("START");
                Logger.Info("This app is terminated by MultiControl App " + pkgName);
                // pkgName is only checked for null or empty. The request always targets
                // VideoPlayerAppID, whatever non-empty value is passed.
                if (pkgName == null || pkgName == "")
                {
                    Logger.Error("Invalid pkgName");
                    return;
                }

                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = VideoPlayerAppID;
                appControl?.ExtraData?.Add("application_control", "exit");
                SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Terminates the app running under pkgName through its running context instead of through
        /// an AppControl request.
        /// </summary>
        public static void KillPhotoPlayerApp(string pkgName)
        {
            try
            {
                if (pkgName == null || pkgName == "")
                {
                    Logger.Error("Invalid pkgName");
                    return;
                }
                // for Photo-player app API AppContol is giving una available Application exception
                try
                {
                    // Throws if no app with this ID is running, and the inner catch logs it.
                    // Terminate and Dispose are then skipped.
                    Tizen.Applications.ApplicationRunningContext appCtx = new Tizen.Applications.ApplicationRunningContext(pkgName);
                    appCtx.Terminate();
                    appCtx.Dispose();
                    Logger.Info("This app is terminated by MultiControl App " + pkgName);
                }
                catch (Exception e)
                {
                    Logger.Info("ex = " + e.Message + " " + e.StackTrace);
                }
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// The message is logged before pkgName is validated, so it also appears for a null or
        /// empty name.
        /// </summary>
        public static void KillOfficeviewerApp(string pkgName)
        {
            Logger.Info("This app is terminated by MultiControl App " + pkgName);
            if (pkgName == null || pkgName == "")
            {
                Logger.Error("Invalid pkgName");
                return;
            }

            try
            {
                // Termination is passed to AppLaunch.TerminateApp with the given pkgName, and any
                // exception from it is logged here.
                AppLaunch appLaunch = new AppLaunch();
                appLaunch.TerminateApp(pkgName);
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }
    }
}
