/*
 * Launches the MultiControl app through AppControl requests. Each launch is gated by a sticky
 * enable check and, depending on the entry point, also by the vconf enable flag or by whether the
 * app is already running. Each public launch method stores its launch in doLaunch and runs it
 * once. The reply path also starts a 30-second timer that reruns doLaunch until the app is seen
 * running or a reply arrives; doLaunch then goes back to a no-op. Launch outcomes are appended as
 * single characters to HeartBeat.Instance.Message.
 */
using System;
using System.Timers;
using Tizen.Applications;
using Log = MultiControlService.Common.Logger;

namespace MultiControlService.Common
{
    public enum LaunchType
    {
        None,
        HostSupport,
        SESUpdated,
        SourceChanged
    }

    internal class MultiControlLauncher
    {
        private const string McAppPkgID = "com.quavilor.tv.MultiControlApp";
        private const string LAUNCH_TYPE_HOST_SUPPORT = "HOST_SUPPORT";
        private const string LAUNCH_TYPE_SES_UPDATED = "SES_UPDATED";
        private const string LAUNCH_TYPE_SOURCE_CHANGED_PC = "SOURCE_CHANGED_PC";

        /// <summary>
        /// Starts true, so nothing launches until KnockKnock has once read a non-zero enable flag;
        /// KnockKnock never sets it back to true, only the public setter can.
        /// </summary>
        public bool LeaveMeAlone { get; set; } = true;
        readonly Timer appLaunchTimer;
        /// <summary>
        /// In seconds; the constructor multiplies it by 1000 because System.Timers.Timer takes
        /// milliseconds, giving a 30000 ms interval.
        /// </summary>
        readonly int appLaunchTimeout = 30;

        /// <summary>
        /// Holds the latest launch so the retry timer can repeat it; reset to dummyLaunch once the
        /// app is seen running or has replied.
        /// </summary>
        System.Action doLaunch = null;

        public MultiControlLauncher()
        {
            doLaunch = new System.Action(dummyLaunch);
            appLaunchTimer = new Timer(appLaunchTimeout * 1000);
        }

        void dummyLaunch()
        {
            Log.Info("do nothing");
        }

        private bool IsMCAppRunning()
        {
            if (Tizen.Applications.ApplicationManager.IsRunning(McAppPkgID))
            {
                Log.Error("MC App is running");
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Like Launch, but also returns without launching while the vconf enable flag reads 0; it
        /// does not check whether the app is already running.
        /// </summary>
        public void LaunchOnlyMCEnabed(LaunchType type = LaunchType.None)
        {
            if (KnockKnock() == false)
            {
                Log.Error("Do Not Disturb MultiControl App");
                return;
            }
            if (MCEnableStatusManager.GetMCEnableStatus() == 0)
            {
                Log.Error("not enabled");
                return;
            }
            doLaunch = new Action(() => {
                LaunchMultiControlApp(type);
            });
            doLaunch();
        }

        /// <summary>
        /// Skips launching when the app is already running; otherwise it uses the reply-and-retry
        /// path.
        /// </summary>
        public void LaunchWakeUp(LaunchType type = LaunchType.None)
        {
            if (KnockKnock() == false)
            {
                Log.Error("Do Not Disturb MultiControl App");
                return;
            }
            if (IsMCAppRunning())
                return;

            doLaunch = new Action(() => {
                LaunchMultiControlAppWithReply(type);
            });
            doLaunch();
        }
        public void Launch(LaunchType type = LaunchType.None)
        {
            if (KnockKnock() == false)
            {
                Log.Error("Do Not Disturb MultiControl App");
                return;
            }
            doLaunch = new Action(() => {
                LaunchMultiControlApp(type);
            });
            doLaunch();
        }

        /// <summary>
        /// Only delivers a mode to an app that is already running and never starts it; Launch still
        /// applies the KnockKnock gate.
        /// </summary>
        public void LaunchToShowPopup(LaunchType type = LaunchType.None)
        {
            if(IsMCAppRunning() == false)
            {
                Log.Error("App in not running - No need to show popup - Do Not Disturb MultiControl App");
                return;
            }
            Launch(type);
        }

        private void LaunchMultiControlApp(LaunchType type)
        {
            Log.Start("START");
            try
            {
                var app = new AppControl();
                app.ApplicationId = McAppPkgID;
                // LaunchType.None adds no mode extra; other types map through GetMode, e.g.
                // SourceChanged sends mode SOURCE_CHANGED_PC.
                if (type != LaunchType.None)
                {
                    app.ExtraData.Add("mode", GetMode(type));
                }
                AppControl.SendLaunchRequest(app);
                Log.Info("Launching MultiControl App. mode[" + type +"]");
                // Appends one character per launch: S, H, or N for both None and SourceChanged.
                HeartBeat.Instance.Message += GetDebugCharacter(type);
            }
            catch (Exception ex)
            {
               Log.Error("Exception in LaunchMultiControlApp ex = " + ex.Message);
            }
        }

        private void LaunchMultiControlAppWithReply(LaunchType type)
        {
            Log.Start("START");
            try
            {
                // Stopping first means a retry fired from the timer restarts the full 30-second
                // wait when Start runs below.
                appLaunchTimer.Stop();
                var app = new AppControl();
                app.ApplicationId = McAppPkgID;
                if (type != LaunchType.None)
                {
                    app.ExtraData.Add("mode", GetMode(type));
                }
                AppControl.SendLaunchRequest(app, new AppControlReplyCallback(AppControlReplyCallback));
                Log.Info("Launching MultiControl App. mode[" + type + "]");
                HeartBeat.Instance.Message += GetDebugCharacter(type);
                // Removing before adding keeps a single Elapsed handler however often this method
                // runs, so each tick triggers one retry.
                appLaunchTimer.Elapsed -= AppLaunchTimer_Elapsed;
                appLaunchTimer.Elapsed += AppLaunchTimer_Elapsed;
                appLaunchTimer.Start();
            }
            catch (Exception ex)
            {
                Log.Error("Exception in LaunchMultiControlAppWithReply ex = " + ex.Message);
            }
        }

        /// <summary>
        /// With AutoReset at its default of true, this fires every interval until stopped. If the
        /// app is still not running, it reruns doLaunch, which on the reply path restarts the
        /// timer, so the loop ends only when the app is seen running or a reply stops it.
        /// </summary>
        private void AppLaunchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Log.Start("START");
                // 1. Checking whether App is running.
                if (IsMCAppRunning() == true)
                {
                    // 2. stop the timer.
                    appLaunchTimer.Stop();
                    doLaunch = new Action(dummyLaunch);
                }
                else
                {
                    // 3. If it is not running, relaunch the App again.
                    doLaunch();
                }
            }
            catch (Exception ex)
            {
                Log.Error("ex = " + ex.Message);
            }
        }

        private void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            // Results at or above Succeeded are read as a reply with data, and ReplyKey picks the
            // heartbeat code: 0 for MCAppLaunchSuccess, 1 for any other message, and 2 for results
            // below Succeeded.
            if (result >= AppControlReplyResult.Succeeded)
            {
                string receivedMessage = replyRequest.ExtraData.Get<string>("ReplyKey");

                Log.Info("Caller Application receivedMessage : " + receivedMessage);
                if (receivedMessage.Equals("MCAppLaunchSuccess"))
                {
                    HeartBeat.Instance.Message += "0";
                    Log.Error("Recevied success Msg from MC App");
                }
                else
                {
                    HeartBeat.Instance.Message += "1";
                }
            }
            else
            {
                HeartBeat.Instance.Message += "2";
            }
            // Any reply, successful or not, ends the retry loop.
            appLaunchTimer.Stop();
            doLaunch = new Action(dummyLaunch);
        }

        private string GetMode(LaunchType type)
        {
            switch (type)
            {
                case LaunchType.SESUpdated: return LAUNCH_TYPE_SES_UPDATED;
                case LaunchType.HostSupport: return LAUNCH_TYPE_HOST_SUPPORT;
                case LaunchType.SourceChanged: return LAUNCH_TYPE_SOURCE_CHANGED_PC;
            }
            // None yields an empty string, but both launch methods call this only for other types.
            return string.Empty;
        }

        private string GetDebugCharacter(LaunchType type)
        {
            switch (type)
            {
                case LaunchType.SESUpdated: return "S";
                case LaunchType.HostSupport: return "H";
            }
            return "N";
        }

        /// <summary>
        /// Returns true when launching is allowed. Once the flag has read non-zero, LeaveMeAlone
        /// stays false and vconf is no longer read. For example, flag 1 on the first call sets
        /// LeaveMeAlone to false and returns true; if the flag later turns 0, that change is not
        /// seen here.
        /// </summary>
        private bool KnockKnock()
        {
            Log.Info("May I wake up?");
            if (LeaveMeAlone == true)
                LeaveMeAlone = MCEnableStatusManager.GetMCEnableStatus() == 0 ? true : false;

            return !LeaveMeAlone;
        }
    }
}
