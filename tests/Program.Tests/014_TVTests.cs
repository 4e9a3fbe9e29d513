/*
 * Tests of the 014 home shell, each run through Shell. Shell first runs the sidebar and media
 * programs so their view databases exist, creates the window manager's ready file, and then starts
 * the shell. The shell gets db/home/firstscreen_mode=1 under the caller's settings and a fresh IPC
 * folder named by COBA_IPC_DIR. A listener at input/DGB_STUB in that folder records what the shell
 * sends to that sender, and after the run Shell copies the records into the static Sent, so Sent
 * only ever describes the latest Shell call. Assertions compare positions of log lines in Err with
 * IndexOf, and check the view tree printed to Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 014 home shell's jobs, each from its start (Main, the window manager's ready file, then Run), after 011 and
    /// 025 have written their view databases (the same apps_rw folders, so collection "Home"); the home loads the
    /// pages (001) and tiles (004, 006) from its folder.
    /// </summary>
    [Collection("Home")]
    public partial class HomeShellTests
    {
        /// <summary>The calls the last run sent to its sender's stub.</summary>
        private static string Sent;

        /// <summary>011 and 025 run first (each from an emptied folder), then the home shell on its own IPC folder.</summary>
        private static ProgramRun Shell(string input, Dictionary<string, string> settings = null, params string[] args) => Shell(null, input, settings, args);

        /// <param name="before">Run just before the home shell starts (device files it reads at start).</param>
        private static ProgramRun Shell(Action before, string input, Dictionary<string, string> settings, params string[] args)
        {
            // Null settings, so both programs write their default tiles.
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", "wait 1\n", null);
            HomeRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", "com.quavilor.tv.home.media", "wait 1\n", null);
            // The shell's start waits on this ready file, so it is created beforehand.
            File.WriteAllText("/run/.wm_ready", "");
            var all = new Dictionary<string, string> { ["db/home/firstscreen_mode"] = "1" };
            // Caller settings are applied last, so they override firstscreen_mode.
            foreach (var pair in settings ?? new Dictionary<string, string>()) all[pair.Key] = pair.Value;
            // Eight hex characters of a new GUID give each run its own IPC folder.
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // The stub of the calls' sender ("input"): what the home sends back to it.
            var sent = new List<string>();
            // Disposed when Shell returns, after Sent has been copied.
            using var listener = HomeRun.Stub(Path.Combine(ipc, "input", "DGB_STUB"), sent);
            // Runs after the listener exists but before the shell starts, so files read at start
            // can be prepared.
            before?.Invoke();
            var run = ProgramRun.Start("014_TV", "com.quavilor.tv.csfs", args, input, all, environment: new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc });
            // Gives late messages 300 ms to reach the listener before the list is copied.
            Thread.Sleep(300);
            // Locked because the listener adds to the list from its own thread.
            lock (sent) Sent = string.Join("\n", sent);
            // Removed recursively so no socket files carry over to the next run.
            if (Directory.Exists(ipc)) Directory.Delete(ipc, true);
            return run;
        }

        [Fact]
        public void StartShowsTheDefaultCategorysPageFromTheSidebarsDatabase()
        {
            var run = Shell("wait 2\n");
            Assert.Contains("E/FSLOG: LoadDB = {d/media.category}", run.Err);
            Assert.Contains("I/FSLOG: SwitchPage d/media.category MultiMediaLayer", run.Err);
            // Out holds the indented view tree: the media layout is shown under Home.
            Assert.Contains("    View name=\"Home\" shown\n      Layout name=\"d/media.category\" shown\n        BackgroundView name=\"backgroundView\" shown", run.Out);
        }
    

        [Fact]
        public void EachCategoryTheSidebarLoadsShowsItsPageAndHidesThePageBefore()
        {
            // Appends the sending package to each IPC call, then waits a second for it to be
            // handled.
            const string sidebar = " @com.quavilor.tv.home.sidebar\nwait 1\n";
            // UIDs 6, 8 and 2 load the menu, settings launcher and account pages in that order,
            // which the log positions then check.
            var run = Shell("wait 1\nipc DGP_STUB RequestLoadPage UID=6" + sidebar + "ipc DGP_STUB RequestLoadPage UID=8" + sidebar + "ipc DGP_STUB RequestLoadPage UID=2" + sidebar);
            int menu = run.Err.IndexOf("I/FSLOG: SwitchPage d/menu.category SysMultiLayer");
            int setting = run.Err.IndexOf("I/FSLOG: SwitchPage d/partialuilauncher SysSingleLayer");
            int account = run.Err.IndexOf("I/FSLOG: SwitchPage s/home.layer.account FloatingPage");
            Assert.True(menu > 0 && setting > menu && account > setting, run.Err);
            // The pages shown earlier end hidden, and only the account page stays shown.
            Assert.Contains("      Layout name=\"d/media.category\" hidden\n", run.Out);
            Assert.Contains("      Layout name=\"d/menu.category\" hidden\n        PartialBackground name=\"partialBackground\" hidden\n          Layout name=\"partialBackground.bgLayout\" shown\n"
                + "            Layout name=\"topmenuLayout\" shown\n              Layout name=\"layerBg\" shown\n                FSNList name=\"[LayerView_", run.Out);
            Assert.Contains("      Layout name=\"d/partialuilauncher\" hidden\n", run.Out);
            Assert.Contains("      Layout name=\"s/home.layer.account\" shown\n        AccountBackground name=\"accountBackground\" shown", run.Out);
        }

        /// <summary>An app in full screen, so that the recent-app check runs for the entry point.</summary>
        private static readonly Dictionary<string, string> FullScreen = new Dictionary<string, string> { ["memory/appfw/current_fullscreen_appid"] = "org.example.app" };

        [Fact]
        public void PowerKeyLeavesTheRecentAppCheckToTheResume()
        {
            // power_key with a full-screen caller: the reply goes out first and the recent-app
            // check follows.
            var run = Shell("wait 1\n", FullScreen, "entry_point=power_key", "caller=org.example.app");
            int reply = run.Err.IndexOf("I/APPCONTROL: reply Succeeded");
            int check = run.Err.IndexOf("I/FSLOG: Entry - Home: F, ReturnArtApp: F, ReturnOrExit: F");
            Assert.True(reply > 0 && check > reply, run.Err);
        }

        [Fact]
        public void ReturnKeyFromTheArtAppAndExitKeyAreCheckedBeforeTheReply()
        {
            // return_key_artapp runs the check before replying, which sets ReturnArtApp to T.
            var art = Shell("wait 1\n", FullScreen, "entry_point=return_key_artapp", "caller=org.example.app");
            int check = art.Err.IndexOf("I/FSLOG: Entry - Home: F, ReturnArtApp: T, ReturnOrExit: F");
            Assert.True(check > 0 && art.Err.IndexOf("I/APPCONTROL: reply Succeeded") > check, art.Err);

            var exit = Shell("wait 1\n", FullScreen, "entry_point=exit_key", "caller=org.example.app");
            check = exit.Err.IndexOf("I/FSLOG: Entry - Home: F, ReturnArtApp: F, ReturnOrExit: T");
            Assert.True(check > 0 && exit.Err.IndexOf("I/APPCONTROL: reply Succeeded") > check, exit.Err);
        }

        [Fact]
        public void SourceKeyAtColdBootPutsTheFocusByTheCategorysPriority()
        {
            // A cold boot: no first screen shown since the device started, auto start on.
            var run = Shell(() => File.Delete("/tmp/firstscreen_done"), "wait 1\n", new Dictionary<string, string> { ["db/menu/smart_hub/ontvsetting/auto_start"] = "1" }, "entry_point=source_key");
            // The focus decision has to come after the entry point is logged, and the initial
            // position has to follow it.
            int focus = run.Err.IndexOf("I/FSLOG: onResumeFromCreate=T, needResume=F");
            Assert.True(focus > run.Err.IndexOf("D/FSLOG: entry_point=source_key"), run.Err);
            Assert.Contains("I/FSLOG: SendViewEvent SetInitialPosition True", run.Err.Substring(focus));
        }

        [Fact]
        public void TheBootSoundPlaysOnceTheHomeIsInFullScreenAndTheAudioIsReady()
        {
            // Audio-ready file, deleted in finally so later runs do not see it.
            File.WriteAllText("/run/.volume_init_ready", "");
            try
            {
                // The full-screen id becomes the shell's own view, then three waits give the sound
                // time to be triggered.
                var run = Shell("wait 1\nset memory/appfw/current_fullscreen_appid=com.quavilor.tv.coba.edenview\nwait 1\nwait 1\nwait 1\n");
                int full = run.Err.IndexOf("I/FSLOG: Success ===> Fullscreen");
                Assert.True(full > 0 && run.Err.IndexOf("I/FEEDBACK: play Sound LIBERTY_VIEW_BOOTING_EFFECT") > full, run.Err);
            }
            finally
            {
                File.Delete("/run/.volume_init_ready");
            }
        }

        [Fact]
        public void ADbProcesssDbResetReadsItsDatabaseAgainUnderTheShownPage()
        {
            var run = Shell("wait 1\nipc DGP_STUB DBReset UID=1 @com.quavilor.tv.home.media\nwait 1\n");
            int reset = run.Err.IndexOf("E/FSLOG: DBReset: com.quavilor.tv.home.media");
            // DBChanged is searched only after the reset line, so the database is read again after
            // the reset.
            Assert.True(reset > 0 && run.Err.IndexOf("E/FSLOG: Start DBChanged - [com.quavilor.tv.home.media]", reset) > 0, run.Err);
            Assert.Contains("      Layout name=\"d/media.category\" shown\n        BackgroundView name=\"backgroundView\" shown", run.Out);
        }

        [Fact]
        public void AFactoryResetClearsTheHomesDataAndLaunchesTheDbProgramsOnTheSidebarsUpdateAll()
        {
            // The shell's data and shared/trusted folders sit beside its built program.
            string folder = Path.GetDirectoryName(ProgramRun.Output("014_TV", "com.quavilor.tv.csfs")) + "/";
            Directory.CreateDirectory(folder + "data");
            File.WriteAllText(folder + "data/kept", "");
            // The counters an earlier start saved: none was reset then.
            Directory.CreateDirectory(folder + "shared/trusted");
            // Two reset counters, both 0.
            File.WriteAllLines(folder + "shared/trusted/.resetflag", new[] { "0", "0" });
            try
            {
                // BASE_FACTORY_RESET at 1 against saved counters of 0 makes the start report
                // isReset: true and clear data.
                var run = Shell("wait 1\nipc DGP_STUB UpdateAll UID=1 @com.quavilor.tv.home.sidebar\nwait 2\n", new Dictionary<string, string> { ["BASE_FACTORY_RESET"] = "1" });
                Assert.Contains("E/FSLOG: Initialize. hasEntityMap: false, isReset: true", run.Err);
                Assert.False(File.Exists(folder + "data/kept"));
                int update = run.Err.IndexOf("I/IPC: call DGP_STUB UpdateAll from com.quavilor.tv.home.sidebar");
                // The media launch has to follow the sidebar's UpdateAll call.
                Assert.True(update > 0 && run.Err.IndexOf("I/APPCONTROL: launch app=com.quavilor.tv.home.media operation= extra={ICULoadDisable=ICULoadDisable}", update) > 0, run.Err);
            }
            finally
            {
                // The reset counters saved by the run: the next start is a first start again.
                File.Delete(folder + "shared/trusted/.resetflag");
                File.Delete(folder + "data/kept");
            }
        }

        [Fact]
        public void BackHidesTheHomeAndAShownHomeHidesOnTheDbProcesssPause()
        {
            // Back hides the home, the smarthub_key launch shows it again, and the Pause call from
            // input hides it once more.
            var run = Shell("wait 1\nXF86Back\nwait 1\nlaunch entry_point=smarthub_key\nwait 1\nipc DGP_STUB Pause\nwait 1\n");
            // These three lines have to be consecutive.
            int back = run.Err.IndexOf("I/FSLOG: XF86Back: hide\nI/FSLOG: Hide bySelf=T\nI/DEVICE: set LauncherShowingState=0");
            int shown = run.Err.IndexOf("I/FSLOG: visible=T", back);
            int pause = run.Err.IndexOf("I/IPC: call DGP_STUB Pause from input {}\n", shown);
            Assert.True(back > 0 && shown > back && pause > shown, run.Err);
            // The hide has to come after the pause.
            Assert.Contains("I/FSLOG: Hide bySelf=T", run.Err.Substring(pause));
            Assert.Contains("    View name=\"Home\" hidden\n", run.Out);
        }
    

        [Fact]
        public void ADbProcessThatResetsAndEndsIsLaunchedAgain()
        {
            // Without an @ suffix the call comes from input, so input is relaunched.
            var run = Shell("wait 1\nipc DGP_STUB ResetAndTerminate\nwait 1\n");
            int reset = run.Err.IndexOf("E/FSLOG: ResetAndTerminate: input");
            Assert.True(reset > 0, run.Err);
            Assert.Contains("I/APPCONTROL: launch app=input operation= extra={ICULoadDisable=ICULoadDisable}", run.Err.Substring(reset));
        }
    

        [Fact]
        public void ADbProcesssMessageBoxIsShownAndItsChosenButtonSentBack()
        {
            // Two buttons produce two button labels in the view tree.
            var shown = Shell("wait 1\nipc DGP_STUB ShowMessageBox MSGTITLE=Update MSGCONTENTS=Restart MsgBoxId=7 MSGBUTTONNUM=2 BUTTON0=OK BUTTON1=Cancel\nwait 1\n");
            Assert.Contains("    View name=\"MessageBox\" shown\n      TextLabel name=\"title\" text=\"Update\" shown\n      TextLabel name=\"contents\" text=\"Restart\" shown\n"
                + "      TextLabel name=\"button0\" text=\"OK\" shown\n      TextLabel name=\"button1\" text=\"Cancel\" shown", shown.Out);

            // With a single button, Return chooses it, which closes the box and sends its
            // callback.
            var chosen = Shell("wait 1\nipc DGP_STUB ShowMessageBox MSGTITLE=Update MSGCONTENTS=Restart MsgBoxId=7 MSGBUTTONNUM=1 BUTTON0=OK\nwait 1\nReturn\nwait 1\n");
            Assert.DoesNotContain("MessageBox", chosen.Out);
            // Sent holds the calls from this second run only.
            Assert.Contains("\"call\":\"InvokeMsgBoxButtonCB\"", Sent);
            Assert.Contains("KEY_FIRST_PARAM", Sent);
        }
    

        [Fact]
        public void AWakeFromStandbyByAKeyClearsTheRecentAppAndLaunchesTheTvViewer()
        {
            // Standby with wakeup reason KEY and the display turning on.
            var standby = new Dictionary<string, string> { ["power/state"] = "STANDBY", ["deviced/wakeup_reason"] = "KEY", ["DisplayWillBeOn"] = "1" };
            var run = Shell("wait 1\nset power/state=NORMAL\nwait 1\n", standby);
            // These three log lines have to be consecutive: the wake, the clear and the empty
            // recent-app value.
            int wake = run.Err.IndexOf("D/FSLOG: [STANDBY -> ON] wakeupReason: KEY, autoStart: 1\nE/FSLOG: Clear Recent App ID (Power On By Channel Key)\nI/DEVICE: set memory/eden/recent_app_id=\n");
            Assert.True(wake > 0, run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.tv-viewer", run.Err.Substring(wake));

            // Without the KEY wakeup reason, no TV viewer launch follows.
            var timer = Shell("wait 1\nset power/state=NORMAL\nwait 1\n", new Dictionary<string, string> { ["power/state"] = "STANDBY" });
            Assert.DoesNotContain("org.tizen.tv-viewer", timer.Err);
        }
    }
}
