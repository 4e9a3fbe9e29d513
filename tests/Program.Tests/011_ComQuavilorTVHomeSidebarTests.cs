using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>Home Sidebar's jobs, each from the program's start (Main, then CoBA.Start with a launch request).</summary>
    public class HomeSidebarTests
    {
        private static readonly Dictionary<string, string> Home = new Dictionary<string, string> { ["AMBIENT_HOME_ID"] = "com.example.home" };

        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", args, input, settings ?? Home);
        }

        [Fact]
        public void StartShowsTheFirstScreenTilesFocusedOnMedia()
        {
            var run = Run("");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("TextLabel name=\"s/firstscreen\" text=\"{\"title\":\"Smart Hub\",\"type\":\"Config\",\"hide_priority\":\"window\",\"extension\":{\"default_focus\":\"d/media.category\"}}\" shown", run.Out);
            Assert.Contains("      TextLabel name=\"d/art.category\"", run.Out);
            Assert.Contains("      TextLabel name=\"s/privacy_app\"", run.Out);
            Assert.Contains("      TextLabel name=\"d/logo\"", run.Out);
            Assert.DoesNotContain("d/cnqart.category", run.Out);
            Assert.Contains("I/DEVICE: set memory/eden/home_sidebar_ready=1", run.Err);
            Assert.Contains("D/WATCHDOG: notify", run.Err);
        }

        [Fact]
        public void AndroidTvShowsItsOwnTilesAndNoSearch()
        {
            var run = Run("", new Dictionary<string, string> { ["systeminfo/android_tv"] = "true" });
            Assert.Contains("TextLabel name=\"d/cnqart.category\"", run.Out);
            Assert.Contains("TextLabel name=\"s/cniot\"", run.Out);
            Assert.DoesNotContain("s/searchtab", run.Out);
            Assert.DoesNotContain("d/logo", run.Out);
        }

        [Fact]
        public void TvKeyRequestLaunchesMedia()
        {
            var run = Run("", null, "tvkey=1");
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.home.media operation=http://tizen.org/appcontrol/operation/default extra={tvkey=1}", run.Err);
        }

        [Fact]
        public void AddToHomeOfAnAppSwitchesToMediaAndAddsIt()
        {
            var run = Run("", null, "appId=org.example.app");
            Assert.Contains("I/APPCONTROL: launch app=com.example.home operation=http://tizen.org/appcontrol/operation/default extra={switch_page=d/media.category}", run.Err);
            Assert.Contains("I/CATEGORY: add app org.example.app to media", run.Err);
        }

        [Fact]
        public void AddToHomeWithoutInfoLaunchesHome()
        {
            var run = Run("", null, "addToHome=1");
            Assert.Contains("addToHome is requested but there is no add info yet", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=com.example.home operation=http://tizen.org/appcontrol/operation/default extra={}", run.Err);
        }

        [Fact]
        public void SmartHubResetExitsAndResetsOnTerminate()
        {
            var run = Run("", null, "smarthub_reset=1");
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.Contains("OnTerminate: T", run.Err);
            Assert.Contains("I/DEVICE: set memory/eden/smarthub_reset_sidebar=1", run.Err);
        }

        [Fact]
        public void VoiceQuickSettingsOpensHomeSettings()
        {
            var run = Run("bixby tvLauncher.Open item=QuickSettings action=open\n");
            Assert.Contains("I/APPCONTROL: launch app=com.example.home operation=http://tizen.org/appcontrol/operation/default extra={entry_point=settings, __NO_RAISE_WINDOW=enable}", run.Err);
            Assert.Contains("I/BIXBY: complete 1 {\"result_code\":\"SUCCESS\"}", run.Err);
        }

        [Fact]
        public void VoiceContentBrowserWaitsForPowerOn()
        {
            var settings = new Dictionary<string, string>(Home) { ["power/state"] = "STANDBY" };
            var run = Run("bixby tvLauncher.Open item=ContentsBrowser action=open\nset power/state=ON\n", settings);
            int completed = run.Err.IndexOf("I/BIXBY: complete 1 {\"result_code\":\"SUCCESS\"}");
            int opened = run.Err.IndexOf("extra={contentbrowser=1}");
            Assert.True(completed >= 0 && opened > completed, run.Err);
        }
    }
}
