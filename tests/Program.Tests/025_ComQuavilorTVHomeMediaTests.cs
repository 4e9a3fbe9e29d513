/*
 * Runs the Home Media program once per test through Start, which passes the package, the scripted
 * standard input, the launch-request arguments and a settings map that defaults to Csfs. Each test
 * then checks what the run left behind: the exit code, the lines logged to standard error, the
 * files under the package folder, and the rows and calls that HomeRun reads back from the view
 * database and the home shell's port. The input lines (wait, ipc, launch, set, lowmemory) drive
 * the program after it starts. Membership in the Home collection keeps these tests from running in
 * parallel with the other Home tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Home Media's jobs, each from the program's start (Main, then CoBA.Start with a launch request), with 005
    /// loaded by the CoBA host: the view database file and the home shell's port show what it wrote and told.
    /// </summary>
    [Collection("Home")]
    public class HomeMediaTests
    {
        /// <summary>
        /// Used both to start the program and to locate its data folder through HomeRun.Folder.
        /// </summary>
        private const string Package = "com.quavilor.tv.home.media";
        /// <summary>
        /// Log prefix for a launch of com.example.csfs, the app named in Csfs. Tests append "
        /// extra={...}" to match one particular launch, or check that the bare prefix is absent to
        /// prove nothing was launched.
        /// </summary>
        private const string Launch = "I/APPCONTROL: launch app=com.example.csfs operation=http://tizen.org/appcontrol/operation/default";
        /// <summary>
        /// Default settings for every run. Tests that need more keys copy this map first, so the
        /// launch target that Launch expects stays set.
        /// </summary>
        private static readonly Dictionary<string, string> Csfs = new Dictionary<string, string> { ["Feature_CSFSLaunchID"] = "com.example.csfs" };

        /// <summary>
        /// A null settings map falls back to Csfs. Each string in args is a key=value pair of the
        /// first launch request. The false argument is passed to HomeRun.Start unchanged.
        /// </summary>
        private static HomeRun Start(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            return HomeRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", Package, input, settings ?? Csfs, false, args);
        }

        /// <summary>
        /// Shortcut for tests that only read the process output and never the view database.
        /// </summary>
        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args) => Start(input, settings, args).Run;

        [Fact]
        public void StartWritesTheMediaFirstScreenAndSystemLayer()
        {
            var home = Start("wait 1\n");
            Assert.Equal(0, home.Run.ExitCode);
            // Assert.Equal on sequences also checks order, so media.category must come before
            // mobilebff.
            Assert.Equal(new[] { "d/media.category", "d/mobilebff" }, home.Children("s/firstscreen"));
            Assert.Equal("{\"title\":\"Home Media Business\",\"type\":\"Config\",\"hide_priority\":\"window\"}", Assert.Single(home.Elements("s/firstscreen")));
            Assert.Contains(home.Entities(), e => e.entityID == "s/system.layer");
            // Besides the rows, the run must leave the db_ready marker file, report at least one
            // DBChanged call and set the done flag.
            Assert.True(File.Exists(HomeRun.Folder(Package) + "shared/trusted/db_ready"));
            Assert.NotEmpty(home.CallsOf("DBChanged"));
            Assert.Contains("I/DEVICE: set memory/eden/home_media_done=1", home.Run.Err);
        }

        [Fact]
        public void StoreAppAndSourceAreAddedToMediaWhenTheHomeReportsThePageReady()
        {
            // The arguments describe one app and one HDMI1 source to add. The ipc line delivers
            // READY as the page-ready event.
            var home = Start("wait 1\nipc DGB_STUB OnBPIEvent KEY_FIRST_PARAM=READY\nwait 1\n", null, "appId=org.example.app",
                "addToHomeType=source", "addToHomeId=HDMI1", "addToHomeSourceType=1");
            // Start-up requests two page loads.
            Assert.Equal(2, home.CallsOf("RequestLoadPage").Count);
            int ready = home.Run.Err.IndexOf("I/IPC: call DGB_STUB OnBPIEvent from input {KEY_FIRST_PARAM=READY}");
            int add = home.Run.Err.IndexOf("I/CATEGORY: add app org.example.app to media");
            int source = home.Run.Err.IndexOf("I/CATEGORY: add source s/source.hdmi#HDMI1 to media launcher from LauncherApi");
            // IndexOf returns -1 for a missing line. The ready >= 0 check and the two >
            // comparisons therefore also fail when a line is absent, not only when it is out of
            // order. The full log is the failure message.
            Assert.True(ready >= 0 && add > ready && source > ready, home.Run.Err);
        }

        [Fact]
        public void TvKeyRemoveInALaterLaunchRequest()
        {
            // The first request, taken from the arguments, adds the U1 tile. The later launch line
            // in the input removes the same uuid.
            var run = Run("launch tvkey=remove tvkey_uuid=U1\n", null, "tvkey=add", "tvkey_uuid=U1");
            Assert.Contains("I/CATEGORY: add source s/livetv#TVKEY/U1 to media launcher from LauncherUI", run.Err);
            Assert.Contains("I/APPLIST: remove s/livetv#TVKEY/U1", run.Err);
            // The later request is also forwarded to the home with its extras in the order they
            // were given.
            Assert.Contains(Launch + " extra={tvkey=remove, tvkey_uuid=U1}", run.Err);
        }

        [Fact]
        public void LowMemoryEndsTheProgramWhileTheHomeIsNotActive()
        {
            // Copies Csfs and adds the kill policy, so the launch setting is kept.
            var settings = new Dictionary<string, string>(Csfs) { ["Feature_HomeLowMemKillPolicy"] = "4" };
            // In this run lowmemory arrives before activate_status=1 and the program exits. The
            // second run sets the status first, so the same event is ignored.
            var run = Run("lowmemory\nset memory/eden/activate_status=1\n", settings);
            Assert.Contains("Exit on Low Memory : Hard Warning", run.Err);
            var active = Run("set memory/eden/activate_status=1\nlowmemory\n", settings);
            Assert.DoesNotContain("Exit on Low Memory", active.Err);
        }

        [Fact]
        public void TheWatchdogIsNotifiedEveryTenSecondsOnTheLibrarysTimer()
        {
            // Calls ProgramRun.Start directly, with no launch arguments, and gives the run its own
            // COBA_IPC_DIR so its IPC files stay apart from other runs.
            var run = ProgramRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", new string[0], "wait 1\n", Csfs, inputAfter: "D/WATCHDOG: notify",
                environment: new Dictionary<string, string> { ["COBA_IPC_DIR"] = Path.Combine(Path.GetTempPath(), "coba-ipc-watchdog") });
            Assert.Contains("D/WATCHDOG: register 180", run.Err);
            // 10000 ms is the ten seconds in the test name; the library timer logs both the call
            // and its true result.
            Assert.Contains("Invoke OnTimer(): Interval (10000)", run.Err);
            Assert.Contains("timerListener.OnTimer() returns true. Timer Working!!!: Interval (10000)", run.Err);
        }

        [Fact]
        public void DBErrorKeepsTheDatabaseOnceItIsReady()
        {
            // Empty input and a DBError extra: the error is logged, yet the program does not exit
            // and sqlite.db stays in place.
            var home = Start("", null, "DBError=1");
            Assert.Contains("DBError", home.Run.Err);
            Assert.DoesNotContain("I/APPLICATION: Exit", home.Run.Err);
            Assert.True(File.Exists(HomeRun.Folder(Package) + "shared/trusted/sqlite.db"));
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
            // The sourceBG type from LauncherApi both stores the id in the view database and adds
            // it with the "(background)" mark.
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
            // The -1 launcher position for U2, together with __NO_RAISE_WINDOW, still adds the
            // tile, attributed to GoogleVoiceAssistant, but no launch of the home is logged.
            var settings = new Dictionary<string, string>(Csfs) { ["tvkey/U2/launcher_position"] = "-1" };
            var run = Run("", settings, "tvkey=add", "tvkey_uuid=U2", "__NO_RAISE_WINDOW=enable");
            Assert.Contains("I/CATEGORY: add source s/livetv#TVKEY/U2 to media launcher from GoogleVoiceAssistant", run.Err);
            Assert.DoesNotContain(Launch, run.Err);
        }

        [Fact]
        public void AFocusGroupTagAsksTheHomeToFocusTheComponentThePreviewNamesForIt()
        {
            // Only G1 has a preview component. The first request therefore launches
            // com.quavilor.tv.csfs with s/livetv#HDMI1 in place of the tag. The later G2 request
            // has no entry, and Assert.Single over the lines proves it launched nothing more.
            var settings = new Dictionary<string, string>(Csfs) { ["preview/G1/ComponentID"] = "s/livetv#HDMI1" };
            var run = Run("launch __COBA_REQUEST_FOCUS_GROUPTAG__=G2\nwait 1\n", settings, "__COBA_REQUEST_FOCUS_GROUPTAG__=G1");
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.csfs operation=http://tizen.org/appcontrol/operation/default extra={__COBA_REQUEST_FOCUS_GROUPTAG__=s/livetv#HDMI1}", run.Err);
            Assert.Single(run.Err.Split('\n'), l => l.Contains("extra={__COBA_REQUEST_FOCUS_GROUPTAG__="));
        }

        [Fact]
        public void LiveTvEnableLaunchesTheHomeWithItUnlessNotRaised()
        {
            // The first request's livetv_enable=true is forwarded. The later false request carries
            // __NO_RAISE_WINDOW, and no launch beginning with its extras appears.
            var run = Run("launch livetv_enable=false __NO_RAISE_WINDOW=enable\n", null, "livetv_enable=true");
            Assert.Contains(Launch + " extra={livetv_enable=true}", run.Err);
            Assert.DoesNotContain(Launch + " extra={livetv_enable=false", run.Err);
        }

        [Fact]
        public void SmartHubResetExitsAndResetsOnTerminate()
        {
            // smarthub_reset=1 makes the program exit and then pass T to OnTerminate.
            var run = Run("", null, "smarthub_reset=1");
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.Contains("OnTerminate: T", run.Err);
        }
    }
}
