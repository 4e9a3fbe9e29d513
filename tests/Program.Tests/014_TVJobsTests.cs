using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Program.Tests
{
    /// <summary>014 home shell: more of its jobs from its start (see 014_TVTests.cs for the runs).</summary>
    public partial class HomeShellTests
    {
        [Fact]
        public void AnAutoStartBoostsStartsTheServicesLoadsThePlugInsAndShowsTheDefaultCategorysPage()
        {
            var run = Shell("wait 1\n", new Dictionary<string, string> { ["db/menu/smart_hub/ontvsetting/auto_start"] = "1" });
            int boost = run.Err.IndexOf("I/BOOST: boost pid");
            int services = run.Err.IndexOf("D/SERVICE: Start");
            int plugIns = run.Err.IndexOf("E/FSLOG: Add :WebAppLauncher, version :101 Pass");
            int active = run.Err.IndexOf("E/FSLOG: auto_start = 1\nI/FSLOG: SendViewEvent WindowActive d/media.category");
            Assert.True(boost > 0 && services > boost && plugIns > 0 && active > plugIns && run.Err.IndexOf("I/FSLOG: SwitchPage d/media.category MultiMediaLayer") > active, run.Err);
            Assert.Contains("    View name=\"Home\" shown\n      Layout name=\"d/media.category\" shown", run.Out);
        }

        [Fact]
        public void SmartHubKeyShowsTheHomePartlyOverARecentAppTheModelsPolicySupports()
        {
            // The app in full screen, installed and running, and Home Media running; the home was paused by that app.
            var settings = new Dictionary<string, string>(FullScreen)
            {
                ["package/org.example.app/version"] = "1.0",
                ["app/org.example.app/running"] = "true",
                ["app/com.quavilor.tv.home.media/running"] = "true",
            };
            const string input = "wait 1\npause\nwait 1\nlaunch entry_point=smarthub_key caller=org.example.app\nresume\nwait 1\n";
            settings["systeminfo/com.quavilor/featureconf/home.recent_app_policy"] = "1";
            var supported = Shell(input, settings, "entry_point=smarthub_key");
            int reply = supported.Err.IndexOf("I/APPCONTROL: reply Succeeded");
            Assert.True(reply > 0, supported.Err);
            Assert.Contains("I/FSLOG: CurrentState.CurrentShowState partial", supported.Err.Substring(reply));

            // A model with no recent-app policy shows the home full.
            settings.Remove("systeminfo/com.quavilor/featureconf/home.recent_app_policy");
            var none = Shell(input, settings, "entry_point=smarthub_key");
            reply = none.Err.IndexOf("I/APPCONTROL: reply Succeeded");
            Assert.True(reply > 0, none.Err);
            Assert.Contains("I/FSLOG: CurrentState.CurrentShowState full", none.Err.Substring(reply));
        }

        [Fact]
        public void ExitHidesTheHomeAndSoDoesThePlatformsPause()
        {
            var run = Shell("wait 1\nXF86Exit\nwait 1\nlaunch entry_point=smarthub_key\nwait 1\npause\nwait 1\nresume\nwait 1\n", null, "entry_point=smarthub_key");
            int exit = run.Err.IndexOf("I/FSLOG: XF86Exit: hide\nI/FSLOG: Hide bySelf=T\nI/DEVICE: set LauncherShowingState=0");
            int pause = run.Err.IndexOf("I/FSLOG: NUIApp.OnPause - START", exit + 1);
            int resume = run.Err.IndexOf("I/FSLOG: NUIApp.OnResume - START", pause + 1);
            Assert.True(exit > 0 && pause > exit && resume > pause, run.Err);
            Assert.Contains("I/FSLOG: SendViewEvent HomeDestroy \nI/DEVICE: set LauncherShowingState=0", run.Err.Substring(pause, resume - pause));
        }
    }
}

namespace Program.Tests
{
    /// <summary>014 home shell beside a DB program (011, or 025 with the apps tab) on one IPC folder.</summary>
    [Collection("Home")]
    public class HomeBesideDbProgramTests
    {
        [Fact]
        public void ASidebarSettingsToastIsShownOverTheHome()
        {
            // Multi Control in the sidebar's settings, chosen while not signed in: its component asks for a toast.
            var settings = new Dictionary<string, string> { ["systeminfo/com.quavilor/featureconf/multi_control.support"] = "true", ["db/home/firstscreen_mode"] = "1" };
            foreach (string line in HomeRun.ShellSettings.Split('\n')) settings[line.Split('=')[0]] = line.Split('=')[1];
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", "wait 1\n", settings);
            HomeRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", "com.quavilor.tv.home.media", "wait 1\n", null);
            File.WriteAllText("/run/.wm_ready", "");
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8)), done = Path.Combine(ipc, "done");
            Directory.CreateDirectory(ipc);
            var environment = new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc, ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location };
            var shown = new ManualResetEventSlim();
            // The shell runs until the sidebar's run has ended; the sidebar starts once the shell shows its page.
            Task<ProgramRun> shell = Task.Run(() => ProgramRun.Start("014_TV", "com.quavilor.tv.csfs", new[] { "entry_point=smarthub_key" }, "wait 1\nuntil " + done + "\nwait 1\n", settings,
                environment: environment, onLog: line => { if (line.Contains("SwitchPage d/media.category")) shown.Set(); }));
            Assert.True(shown.Wait(60000));
            ProgramRun sidebar = ProgramRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", new string[0], "wait 1\ncoba select s/setting.layer.multicontrol\nwait 1\n", settings, environment: environment);
            File.WriteAllText(done, "");
            ProgramRun home = shell.Result;
            Directory.Delete(ipc, true);
            const string text = "COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_TO_BE_REGISTERED_WITH_YOUR_QUAVILOR_ACCOUNT";
            Assert.Contains("I/TOAST: " + text, sidebar.Err);
            int call = home.Err.IndexOf("I/IPC: call DGP_STUB ShowToastPopup from com.quavilor.tv.home.sidebar {TOASTMSG=" + text);
            Assert.True(call > 0, home.Err);
            Assert.Contains("I/TOAST: " + text, home.Err.Substring(call));
            Assert.Contains("TextLabel name=\"Toast\" text=\"" + text + "\" shown", home.Out);
        }

        [Fact]
        public void WithTheScreenReaderOnAFocusedTileWithAMenuSpeaksTheMenuKeyTextOf021()
        {
            using var store = HomeTiles.Store();
            var settings = new Dictionary<string, string> { ["package/org.example.game/version"] = "1.0", ["package/org.example.game/title"] = "Space Game", ["db/setting/accessibility/tts"] = "true" };
            // Up and Left bring the focus to the first row's first tile, the installed app, which has a menu.
            HomeTiles home = HomeTiles.Start(store, settings, "DOWNLOADED-0-DownloadedOption", "wait 1\nwait 1\nwait 1\nUp\nUp\nUp\nUp\nUp\nUp\nLeft\nLeft\nLeft\nwait 1\n",
                "E/FSLOG: DBReset: com.quavilor.tv.home.media");
            // Up on the first row keeps the focus there: no tile of another row is focused after the Ups.
            Assert.DoesNotMatch(@"Layer: d/apps.tab, Tile: (?!DOWNLOADED-0-org\.example\.game\[)", home.Shell.Err.Substring(home.Shell.Err.IndexOf("Key : Up")));
            Assert.Matches(@"D/FSLOG: make tts : [^\n]*Space Game[^\n]*, TV_SID_HOME_TTS_CONTENT_MENU_KEY", home.Shell.Err);
        }

        [Fact]
        public void TheMyAppsRowsEditTileWhoseTypeNoPlugInAddsIsDrawnAsTheEmptyTile()
        {
            // An installed app gives the My Apps row its edit tile (003's TileData, type "ContentPreview"), which no view
            // plug-in adds: 001's list draws it as the empty tile, after the apps' tiles.
            using var store = HomeTiles.Store();
            HomeTiles home = HomeTiles.Start(store, new Dictionary<string, string> { ["package/org.example.maps/version"] = "2.0" },
                "DOWNLOADED-0-DownloadedOption", "wait 1\nwait 1\n", "E/FSLOG: DBReset: com.quavilor.tv.home.media");
            Assert.Contains("D/FSLOG: BindData DOWNLOADED-0-DownloadedOption", home.Shell.Err);
            int app = home.Shell.Out.IndexOf("ViewPluginWrapper name=\"ViewPluginWrapper_DOWNLOADED-0-org.example.maps\" shown");
            Assert.True(app > 0, home.Shell.Out);
            Assert.Contains("EmptyTileView shown", home.Shell.Out.Substring(app));
        }
    }
}
