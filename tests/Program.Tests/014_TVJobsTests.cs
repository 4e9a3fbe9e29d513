using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>014 home shell: more of its jobs from its start (see 014_TVTests.cs for the runs).</summary>
    public partial class HomeShellTests
    {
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
    /// <summary>014 home shell beside Home Media (025 with the apps tab): 021's texts in what the pages speak.</summary>
    [Collection("Home")]
    public class HomeTextTests
    {
        [Fact]
        public void WithTheScreenReaderOnAFocusedTileWithAMenuSpeaksTheMenuKeyTextOf021()
        {
            using var store = HomeTiles.Store();
            var settings = new Dictionary<string, string> { ["package/org.example.game/version"] = "1.0", ["package/org.example.game/title"] = "Space Game", ["db/setting/accessibility/tts"] = "true" };
            // Up and Left bring the focus to the first row's first tile, the installed app, which has a menu.
            HomeTiles home = HomeTiles.Start(store, settings, "DOWNLOADED-0-DownloadedOption", "wait 1\nwait 1\nwait 1\nUp\nUp\nUp\nUp\nUp\nUp\nLeft\nLeft\nLeft\nwait 1\n",
                "E/FSLOG: DBReset: com.quavilor.tv.home.media");
            Assert.Matches(@"D/FSLOG: make tts : [^\n]*Space Game[^\n]*, TV_SID_HOME_TTS_CONTENT_MENU_KEY", home.Shell.Err);
        }
    }
}
