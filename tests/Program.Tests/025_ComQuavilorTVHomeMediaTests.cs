using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>Home Media's jobs, each from the program's start (Main, then CoBA.Start with a launch request).</summary>
    public class HomeMediaTests
    {
        private const string Launch = "I/APPCONTROL: launch app=com.example.csfs operation=http://tizen.org/appcontrol/operation/default";
        private static readonly Dictionary<string, string> Csfs = new Dictionary<string, string> { ["Feature_CSFSLaunchID"] = "com.example.csfs" };

        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", args, input, settings ?? Csfs);
        }

        [Fact]
        public void StartShowsTheMediaFirstScreenAndSystemLayer()
        {
            var run = Run("");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("    TextLabel name=\"s/firstscreen\" text=\"{\"title\":\"Home Media Business\",\"type\":\"Config\",\"hide_priority\":\"window\"}\" shown", run.Out);
            Assert.Contains("      TextLabel name=\"d/media.category\" text=\"\" shown", run.Out);
            Assert.Contains("      TextLabel name=\"d/mobilebff\" text=\"\" shown", run.Out);
            Assert.Contains("    TextLabel name=\"s/system.layer\"", run.Out);
            Assert.Contains("I/DEVICE: set memory/eden/home_media_done=1", run.Err);
            // The watchdog registers through the native library (its stand-in in the program's folder).
            Assert.Contains("D/WATCHDOG: register 180", run.Err);
        }

        [Fact]
        public void StoreAppIsAddedToMediaOnceThePageIsLoaded()
        {
            var run = Run("", null, "appId=org.example.app");
            int load = run.Err.IndexOf("I/BPI: RequestLoadPage d/media.category");
            int add = run.Err.IndexOf("I/CATEGORY: add app org.example.app to media");
            Assert.True(load >= 0 && add > load, run.Err);
        }

        [Fact]
        public void AddToHomeOfAnAppAddsItToTheLauncher()
        {
            var run = Run("", null, "addToHomeType=app", "addToHomeId=org.example.app");
            Assert.Contains("I/KPI: extra reference apps", run.Err);
            Assert.Contains("I/CATEGORY: add app org.example.app to media launcher", run.Err);
        }

        [Fact]
        public void AddToHomeOfASourceFromTheLauncherApiIsRemembered()
        {
            var run = Run("", null, "addToHomeType=sourceBG", "addToHomeId=HDMI1", "addToHomeFrom=LauncherApi");
            Assert.Contains("I/VDB: set AddedToHomeSourceID=HDMI1", run.Err);
            Assert.Contains("I/CATEGORY: add source HDMI1 to media launcher from LauncherApi (background)", run.Err);
        }

        [Fact]
        public void TvKeyAddAddsTheLiveTvTileAndLaunchesHome()
        {
            var run = Run("", null, "tvkey=add", "tvkey_uuid=U1");
            Assert.Contains("I/CATEGORY: add source s/livetv#TVKEY/U1 to media launcher from LauncherUI", run.Err);
            Assert.Contains(Launch + " extra={tvkey=add, tvkey_uuid=U1}", run.Err);
        }

        [Fact]
        public void TvKeyFromTheVoiceAssistantWithoutRaisingLaunchesNothing()
        {
            var settings = new Dictionary<string, string>(Csfs) { ["tvkey/U2/launcher_position"] = "-1" };
            var run = Run("", settings, "tvkey=add", "tvkey_uuid=U2", "__NO_RAISE_WINDOW=enable");
            Assert.Contains("I/CATEGORY: add source s/livetv#TVKEY/U2 to media launcher from GoogleVoiceAssistant", run.Err);
            Assert.DoesNotContain(Launch, run.Err);
        }

        [Fact]
        public void SmartHubResetExitsAndResetsOnTerminate()
        {
            var run = Run("", null, "smarthub_reset=1");
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.Contains("OnTerminate: T", run.Err);
        }
    }
}
