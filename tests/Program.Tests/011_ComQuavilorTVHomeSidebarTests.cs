/*
 * Tests that start the sidebar program through HomeRun with scripted input lines and settings,
 * then check what it leaves behind: its stderr log, the tiles read back from the view database,
 * and the calls the home shell's port received. Start is the one entry point; Run keeps only the
 * process result for tests that need just the log. Settings default to the shared Home dictionary,
 * and tests that change it copy it first so the static instance stays as declared. Passing keep as
 * true reopens what the previous start left in the package folder, which the restart and cache
 * tests depend on.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Home Sidebar's jobs, each from the program's start (Main, then CoBA.Start with a launch request), with 005
    /// loaded by the CoBA host: the tiles are read back from the view database file and the calls that reach the
    /// home shell's port.
    /// </summary>
    [Collection("Home")]
    public class HomeSidebarTests
    {
        private const string Package = "com.quavilor.tv.home.sidebar";
        /// <summary>
        /// The service-reset test omits the second key and then expects DBReset as the first call,
        /// so this default is the start without a reset.
        /// </summary>
        private static readonly Dictionary<string, string> Home = new Dictionary<string, string> { ["AMBIENT_HOME_ID"] = "com.example.home", ["memory/eden/smarthub_reset_media"] = "1" };

        /// <summary>
        /// A null settings argument falls back to Home; args reach the program as launch arguments,
        /// and keep is passed straight to HomeRun.Start.
        /// </summary>
        private static HomeRun Start(string input, Dictionary<string, string> settings = null, bool keep = false, params string[] args)
        {
            return HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", Package, input, settings ?? Home, keep, args);
        }

        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args) => Start(input, settings, false, args).Run;

        /// <summary>
        /// The tile order and count asserted here are relied on elsewhere: the watchdog total of 13
        /// counts these 11 tiles, and other tests read index 3 as d/media.category.
        /// </summary>
        [Fact]
        public void StartWritesTheFirstScreenTilesToTheViewDatabaseAndTellsTheHome()
        {
            var home = Start("wait 1\nwait 1\n");
            Assert.Equal(0, home.Run.ExitCode);
            // Later tests find the first screen's tiles as entities whose parentUID is 1, so they
            // depend on this UID.
            Assert.Equal(1, home.Entities().First(e => e.entityID == "s/firstscreen").UID);
            Assert.Equal(new[] { "s/home.layer.account", "s/searchtab", "d/art.category", "d/media.category", "d/menu.category", "s/privacy_app",
                "d/partialuilauncher", "d/mobilebff", "s/home.account.nudge", "s/smartthings.updater", "d/logo" }, home.Children("s/firstscreen"));
            Assert.Equal("{\"title\":\"Smart Hub\",\"type\":\"Config\",\"hide_priority\":\"window\",\"extension\":{\"default_focus\":\"d/media.category\"}}", Assert.Single(home.Elements("s/firstscreen")));
            Assert.True(File.Exists(HomeRun.Folder(Package) + "shared/trusted/db_ready"));
            var changed = home.CallsOf("DBChanged");
            // The UID is compared as the string "1", not a number, and the same DBChanged must
            // also carry the CHILDLIST property.
            Assert.Contains(changed, c => c.GetProperty("bundle").GetProperty("UID").GetString() == "1" && c.GetProperty("bundle").TryGetProperty("CHILDLIST", out _));
            Assert.Empty(home.CallsOf("DBReset"));
            Assert.Contains("I/DEVICE: set memory/eden/home_sidebar_ready=1", home.Run.Err);
        }

        [Fact]
        public void TheWatchdogIsNotifiedAtCreateOnEachTilesFirstViewAndAtTheEnd()
        {
            // 011 starts no watchdog timer of its own (its WatchDog's timer is never made): 1 + 11 tiles + 1.
            var run = Run("wait 1\n");
            // Splitting on newlines and comparing whole lines counts only bare notify lines; a
            // line with any extra text is not counted.
            Assert.Equal(13, run.Err.Split('\n').Count(l => l == "D/WATCHDOG: notify"));
            Assert.EndsWith("D/WATCHDOG: notify", run.Err.TrimEnd());
        }

        [Fact]
        public void AndroidTvWritesItsOwnTilesAndNoSearch()
        {
            // The copy of Home adds android_tv without changing the shared dictionary.
            var home = Start("", new Dictionary<string, string>(Home) { ["systeminfo/android_tv"] = "true" });
            var tiles = home.Children("s/firstscreen");
            Assert.Contains("d/cnqart.category", tiles);
            Assert.Contains("s/cniot", tiles);
            Assert.DoesNotContain("s/searchtab", tiles);
            Assert.DoesNotContain("d/logo", tiles);
        }

        [Fact]
        public void TheDatabaseOutlivesARestartUnlessItsHeaderIsBroken()
        {
            Start("");
            // With keep set, the second start reuses the first start's database, so the first
            // screen is neither created again nor duplicated.
            var kept = Start("", null, true);
            Assert.DoesNotContain("DB Entity(1:s/firstscreen) is created", kept.Run.Err);
            Assert.Equal(1, kept.Entities().Count(e => e.entityID == "s/firstscreen"));
            // File.OpenWrite does not truncate, so only the first 16 bytes, the SQLite header
            // string, become zeros and the rest of the file stays.
            using (var file = File.OpenWrite(HomeRun.Folder(Package) + "shared/trusted/sqlite.db")) file.Write(new byte[16]);
            var rebuilt = Start("", null, true);
            Assert.Contains("DB Entity(1:s/firstscreen) is created", rebuilt.Run.Err);
            // After the rebuild the default list comes back, with d/media.category again fourth as
            // in the first test.
            Assert.Equal("d/media.category", rebuilt.Children("s/firstscreen")[3]);
        }

        [Fact]
        public void ARestartDropsTheStoredTilesThatAreNoLongerChildren()
        {
            // The Android TV run stores its own tiles; the kept restart without that setting must
            // remove the ones no longer listed.
            Start("wait 1\n", new Dictionary<string, string>(Home) { ["systeminfo/android_tv"] = "true" });
            var home = Start("wait 1\n", null, true);
            Assert.Equal("d/media.category", home.Children("s/firstscreen")[3]);
            Assert.DoesNotContain(home.Entities(), e => e.entityID == "s/cniot" || e.entityID == "d/cnqart.category");
            // 11 is the length of the default first-screen list, so no leftover child of UID 1
            // remains.
            Assert.Equal(11, home.Entities().Count(e => e.parentUID == 1));
        }

        [Fact]
        public void AServiceResetClearsTheDatabaseAndTellsTheHomeFirst()
        {
            // Unlike Home, this dictionary has no smarthub_reset_media key.
            var home = Start("wait 1\n", new Dictionary<string, string> { ["AMBIENT_HOME_ID"] = "com.example.home" });
            Assert.Contains("I/DEVICE: set db/eden/category/list=none", home.Run.Err);
            Assert.Equal("DBReset", home.Calls[0].GetProperty("call").GetString());
            Assert.Contains(home.Calls, c => c.GetProperty("call").GetString() == "DBChanged");
        }

        [Fact]
        public void TheServersCategoriesAreCachedAndBecomeTilesOnTheirTimer()
        {
            // Binding to port 0 makes the OS pick a free port; the listener is stopped so the stub
            // server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string data = Path.GetTempFileName();
            // Of four categories, d/cn.category is limited to CN while the settings give US, so
            // only media, game and art are expected in the cache and the tiles.
            File.WriteAllText(data, "{\"categories\":[{\"id\":\"d/media.category\"},{\"id\":\"d/game.category\",\"countries\":[\"US\"]},{\"id\":\"d/cn.category\",\"countries\":[\"CN\"]},{\"id\":\"d/art.category\"}]}");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(ProgramRun.Output("stubs/CategoryServer", "CategoryServer"));
            info.ArgumentList.Add(port.ToString());
            info.ArgumentList.Add(data);
            using var server = Process.Start(info);
            try
            {
                // Reading the stub's first line waits until it listens before the sidebar starts
                // sending requests.
                Assert.StartsWith("listening", server.StandardOutput.ReadLine());
                var settings = new Dictionary<string, string>(Home)
                {
                    ["coba/server"] = "http://127.0.0.1:" + port, ["disclaimer/agreed"] = "true",
                    ["MODEL_SETTINGS_CHINA_EDITION"] = "US", ["SYS_INDIVIDUAL_REQUEST_MODEL_CODE"] = "M1",
                };
                // The token is set before eight waits, which give the category timer time to fetch
                // and reload the tiles.
                var home = Start("set RM_XCV_ATOKEN=token1\n" + string.Concat(Enumerable.Repeat("wait 1\n", 8)), settings);
                // The server's order (media, game, art) replaces the default one, where art came
                // before media; menu follows.
                Assert.Equal(new[] { "s/home.layer.account", "s/searchtab", "d/media.category", "d/game.category", "d/art.category", "d/menu.category" }, home.Children("s/firstscreen").Take(6));
                // The cache's first line, 3, equals the number of ids kept below it.
                Assert.Equal(new[] { "3", "d/media.category", "d/game.category", "d/art.category" }, File.ReadAllLines(HomeRun.Folder(Package) + "data/.categoryCache"));
                // The reload keeps the tiles that stay: media moves after the search tab, game is inserted after it.
                Assert.Matches(@"\[MoveItem END\] Entity\(UID\[\d+\], ID\[d/media.category\]\) is moved after Previous\(UID\[\d+\], ID\[s/searchtab\]\)", home.Run.Err);
                Assert.Matches(@"\[InsertItem END\] New Entity\(UID\[-1\], ID\[d/game.category\]\) is inserted of Parent\(UID\[1\], ID\[s/firstscreen\]\), Previous\(UID\[\d+\], ID\[d/media.category\]\)", home.Run.Err);
                Assert.True(home.CallsOf("DBChanged").Count(c => c.GetProperty("bundle").GetProperty("UID").GetString() == "1") >= 2);
                // With no coba/server setting, this kept start can only take the tiles from the
                // cache written above, so game is still fourth.
                var cached = Start("wait 1\n", new Dictionary<string, string>(Home) { ["disclaimer/agreed"] = "true" }, true);
                Assert.Equal("d/game.category", cached.Children("s/firstscreen")[3]);
            }
            finally
            {
                // Runs even when an assert fails, so the stub process and the temp data file do
                // not outlive the test.
                server.Kill();
                File.Delete(data);
            }
        }

        [Fact]
        public void TvKeyRequestLaunchesMedia()
        {
            // One request comes from the launch argument and a second from the input line; each is
            // forwarded to Home Media with its own extra.
            var run = Run("launch livetv_enable=false\n", null, "tvkey=1");
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.home.media operation=http://tizen.org/appcontrol/operation/default extra={tvkey=1}", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.home.media operation=http://tizen.org/appcontrol/operation/default extra={livetv_enable=false}", run.Err);
        }

        [Fact]
        public void AddToHomeOfAnAppSwitchesToMediaAndAddsIt()
        {
            var run = Run("", null, "appId=org.example.app");
            // The app launched is the AMBIENT_HOME_ID from the Home settings, asked to switch to
            // the media page before the app is added.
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
        public void AddToHomeTakesTheAddInfoTheHomeSent()
        {
            // The IPC event must come first: it gives the add info that the later addToHome launch
            // uses, unlike the next-to-last case without it.
            var run = Run("ipc DGB_STUB CommonEvent type=AddToHome addType=CUSTOM_CONTENT\nwait 1\nlaunch addToHome=1\n");
            Assert.Contains("I/ADDTOHOME: add info CUSTOM_CONTENT", run.Err);
            Assert.Contains("I/ADDTOHOME: switch page and add CUSTOM_CONTENT", run.Err);
            Assert.DoesNotContain("no add info yet", run.Err);
        }

        [Fact]
        public void SmartHubResetExitsAndResetsOnTerminate()
        {
            // The reset request makes the program exit; the sidebar's reset key is written during
            // OnTerminate.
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
        public void VoiceAppsTabFromAnotherPageFocusesTheTabWhenTheHomeReportsTheFocusChange()
        {
            // The current page is art, not media, so the request must first switch pages; the tab
            // config names t/apps as the Apps tab.
            var settings = new Dictionary<string, string>(Home) { ["ConfigStrHomeTab"] = "{\"t/apps\":\"Apps\"}", ["ConfigStrCurrentPage"] = "d/art.category" };
            var run = Run("bixby tvLauncher.OpenHomeTab item=Apps\nipc DGB_STUB OnBPIEvent KEY_FIRST_PARAM=BPIEventFocusChanged\n", settings);
            // IndexOf returns -1 when a line is missing, so the assert checks both presence and
            // order; the log is the failure message.
            int switched = run.Err.IndexOf("extra={switch_page=d/media.category");
            int focused = run.Err.IndexOf("extra={setfocusto=t/apps}");
            Assert.True(switched >= 0 && focused > switched, run.Err);
        }

        [Fact]
        public void VoiceContentBrowserWaitsForPowerOn()
        {
            // Starting in STANDBY keeps the open request pending until the power state becomes ON.
            var settings = new Dictionary<string, string>(Home) { ["power/state"] = "STANDBY" };
            // A change to another state that is not ON yet keeps the request.
            var run = Run("bixby tvLauncher.Open item=ContentsBrowser action=open\nset power/state=SUSPEND\nset power/state=ON\n", settings);
            int completed = run.Err.IndexOf("I/BIXBY: complete 1 {\"result_code\":\"SUCCESS\"}");
            int opened = run.Err.IndexOf("extra={contentbrowser=1}");
            // Completion is logged before the content browser opens, and the SUSPEND change in
            // between does not end the wait.
            Assert.True(completed >= 0 && opened > completed, run.Err);
        }
    }
}
