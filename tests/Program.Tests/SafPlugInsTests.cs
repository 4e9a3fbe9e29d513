/*
 * Creates SAF plug-ins through UtilityPlugInFactory and UIPlugInFactory inside the test process
 * and calls them directly. It covers the parental-lock rules for US, DVB and Canadian ratings, the
 * MBR, IP box, AOV and TV Plus tunes, the message box's timer and short button list, and the image
 * cache's files and saved index. Run hosts UI work in a NUIApplication with keys read from
 * MainLoop.Input and both console streams captured. Log captures only the error stream around work
 * that needs no host, after loading DeviceStore and setting the given values. The Host collection
 * keeps these tests from running in parallel with any other class in the same collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MvpdBoxServer;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The SAF plug-ins 002, 007, 019 and 030, each created through the factory call its caller makes and driven in
    /// this process on the stand-in host: the branches their callers' tests from a start do not reach.
    /// </summary>
    [Collection("Host")]
    public class SafPlugInsTests
    {
        /// <summary>
        /// Its only addition to NUIApplication is calling created after the base OnCreate, so the
        /// test's work runs after the base start-up.
        /// </summary>
        private sealed class Host : NUIApplication
        {
            private readonly Action created;

            public Host(Action created)
            {
                this.created = created;
            }

            protected override void OnCreate()
            {
                base.OnCreate();
                created();
            }
        }

        /// <summary>Runs the stand-in host: created runs in OnCreate, then the keys; returns the tree and the log.</summary>
        private static (string Out, string Err) Run(string input, Action created)
        {
            // Both writers are wrapped as synchronized because plug-ins may write from other
            // threads while the loop runs; each write then holds the writer's lock.
            var output = new StringWriter();
            var error = new StringWriter();
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            Console.SetOut(TextWriter.Synchronized(output));
            Console.SetError(TextWriter.Synchronized(error));
            // The input is the key script; wait lines move MainLoop.Now forward, as the message
            // box timer test shows with wait 59 and wait 2 reaching 60 s.
            MainLoop.Input = new StringReader(input);
            try
            {
                new Host(created).Run(new string[0]);
            }
            finally
            {
                // Restored in finally so that a failing created action does not leave later tests
                // writing into this run's writers; MainLoop.Input is cleared for the next host.
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
                MainLoop.Input = null;
            }
            return (output.ToString(), error.ToString());
        }

        /// <summary>The log of work done outside a host run, with the device values given.</summary>
        private static StringWriter currentLog;

        /// <summary>What the current Log call has logged so far.</summary>
        private static string LogSoFar()
        {
            // Locking the synchronized writer that Log installed means the snapshot is not taken
            // halfway through a write from another thread.
            lock (Console.Error) { return currentLog.ToString(); }
        }

        private static string Log(Dictionary<string, string> settings, Action work)
        {
            // Load runs first and the settings are set after it, so the given values take effect
            // over whatever Load reads.
            var error = currentLog = new StringWriter();
            TextWriter oldErr = Console.Error;
            Console.SetError(TextWriter.Synchronized(error));
            try
            {
                DeviceStore.Load();
                foreach (var pair in settings) DeviceStore.Set(pair.Key, pair.Value);
                work();
            }
            finally
            {
                // Only the error stream is swapped; standard output stays as it was.
                Console.SetError(oldErr);
            }
            return error.ToString();
        }

        private static Layout AddRoot(string name)
        {
            // A named fixed layout on the default layer gives a UI plug-in a parent to draw into;
            // callers remove it after Run so it does not stay on the layer for later tests.
            var root = new Layout(LayoutTypes.FixedLayout) { Name = name };
            Window.Instance.GetDefaultLayer().Add(root);
            return root;
        }

        /// <summary>
        /// Reads eventType from a JsonObject payload; any other payload, or one without the field,
        /// gives null.
        /// </summary>
        private static string EventType(object data) => (data as System.Text.Json.Nodes.JsonObject)?["eventType"]?.ToString();

        /// <summary>
        /// US settings that turn on the parental lock and the program-rating lock, with the TV-MA
        /// lock value set to 1.
        /// </summary>
        private static readonly Dictionary<string, string> UsTvMaLocked = new Dictionary<string, string>
        {
            ["db/comss/countrycode"] = "US",
            ["systeminfo/model_year"] = "2023",
            ["db/menu/security/parental_lock"] = "true",
            ["db/menu/broadcasting/program-rating-lock"] = "true",
            ["db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma"] = "1",
        };

        [Fact]
        public void ParentLockReloadsTheUsRatingLocksOnChange()
        {
            // Only test of the locks read again on a change: SearchAll's locked and unrated channels (017) keep them.
            IUtilityPlugInBase plugin = null;
            object before = null;
            // Settings, plug-in creation and the Vconf change all happen inside created, while the
            // host runs. wait 1 keeps the loop going for a second, giving the plug-in the chance
            // to handle the change before Run returns.
            Run("wait 1\n", () =>
            {
                foreach (var pair in UsTvMaLocked) DeviceStore.Set(pair.Key, pair.Value);
                plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFParentLockPlugin");
                before = plugin.CallAPI("CheckAdultLock", "TV-MA");
                Tizen.TV.System.Vconf.SetInt("db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma", 0);
            });
            Assert.Equal(true, before);
            // Checked after the host has stopped: TV-MA now reads as unlocked, so the plug-in took
            // the new value 0 rather than keeping the one read at creation.
            Assert.Equal(false, plugin.CallAPI("CheckAdultLock", "TV-MA"));
        }

        [Fact]
        public void ParentLockDvbCountriesCompareTheAgeWithTheMenuRating()
        {
            // Only test of the DVB countries' branch: SearchAll's tests lock US ratings only.
            Log(new Dictionary<string, string> { ["db/comss/countrycode"] = "DE", ["db/menu/broadcasting/program-rating-lock-dvb"] = "9" }, () =>
            {
                // Germany takes the DVB branch: FSK: 16 gives the age 16, which is above the menu
                // value 9 and so locked, while FSK: 6 is below it and not locked.
                var plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFParentLockPlugin");
                Assert.Equal(16, plugin.CallAPI("TransferRatingValue", "FSK: 16"));
                Assert.Equal(true, plugin.CallAPI("CheckAdultLock", "FSK: 16"));
                Assert.Equal(false, plugin.CallAPI("CheckAdultLock", "FSK: 6"));
                // In a DVB country a US TV rating is not locked, even TV-MA.
                Assert.Equal(false, plugin.CallAPI("CheckAdultLockUsingMultiJsonString", "{\"TVRating\":\"TV-MA\"}"));
            });
        }

        [Fact]
        public void ParentLockCanadaChecksEachRatingSystemOfTheSet()
        {
            // Only test of Canada's rating set and its unreadable JSON: SearchAll's tests lock US ratings only.
            Log(new Dictionary<string, string>
            {
                ["db/comss/countrycode"] = "CA",
                ["db/menu/broadcasting/program-rating-lock"] = "true",
                ["db/menu/broadcasting/program_rating_lock/movie_rating"] = "4",
                ["db/menu/broadcasting/program_rating_lock/canadian_french_rating"] = "3",
            }, () =>
            {
                var plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFParentLockPlugin");
                // With these lock values R is locked and PG-13 is not. A set is locked when any
                // one of its systems is, so the CQC entry locks the third set even though the TV
                // rating G does not.
                Assert.Equal(true, plugin.CallAPI("CheckAdultLockUsingMultiJsonString", "{\"MPAA\":\"R\"}"));
                Assert.Equal(false, plugin.CallAPI("CheckAdultLockUsingMultiJsonString", "{\"MPAA\":\"PG-13\"}"));
                Assert.Equal(true, plugin.CallAPI("CheckAdultLockUsingMultiJsonString", "{\"TVRating\":\"G\",\"CQC\":\"13 ans+\"}"));
                // Empty text and JSON that is not an object both count as locked.
                Assert.Equal(true, plugin.CallAPI("CheckAdultLockUsingMultiJsonString", ""));
                Assert.Equal(true, plugin.CallAPI("CheckAdultLockUsingMultiJsonString", "[1]"));
            });
        }

        /// <summary>
        /// Uses the long factory overload with package, path, file and type names, matching the
        /// call its caller makes.
        /// </summary>
        private static IUtilityPlugInBase CreateTunePlugin()
        {
            // As CommonSearch's TuneWrapper creates it.
            return UtilityPlugInFactory.Instance.CreateUtilityPlugIn(
                "SAFTuneUtilPlugin",
                "com.quavilor.tv.SAFCommonPlugin",
                "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFTuneUtilPlugin.dll",
                "SAFTuneUtilPlugin.dll",
                "Tizen.TV.Service.TuneUtilPlugin.TuneUtilPlugin");
        }

        /// <summary>
        /// Two US services as comma-separated records split by semicolons, with the matching
        /// hybridcast channel list; the tunes below look 7-1 and 9-2 up here.
        /// </summary>
        private static readonly Dictionary<string, string> Channels = new Dictionary<string, string>
        {
            ["db/comss/countrycode"] = "US",
            ["tvservice/services"] = "7,1,101,SRC7;9,2,102,SRC9",
            ["hybridcast/channels"] = "7-1;9-2",
        };

        [Fact]
        public void TuneUtilTunesMbrIpAovAndTvPlus()
        {
            // Only test of the MBR, IP box, AOV and TV Plus tunes: SearchAll's channel tests (017) tune RF.
            var plugin = CreateTunePlugin();
            // With MSO config mbr the tune sets the MBR source and channel keys rather than doing
            // a service tune.
            string mbr = Log(new Dictionary<string, string>(Channels) { ["db/comss/mso_config"] = "mbr", ["db/menu/source/tv_source"] = "14" },
                () => plugin.CallAPI("SetTuneWithAOVChecking", new object[] { "7-1", "" }));
            Assert.Contains("set mbr/source=14", mbr);
            Assert.Contains("set mbr/channel=7-1", mbr);

            // With AOV mode on, tuning 7-1 on SRC7 logs the mode and never sets
            // tvservice/service_id.
            string aov = Log(new Dictionary<string, string>(Channels) { ["db/multi-assistant/aov_mode"] = "true" },
                () => plugin.CallAPI("SetTuneWithAOVChecking", new object[] { "7-1", "SRC7" }));
            Assert.Contains("aov_mode=true", aov);
            Assert.DoesNotContain("tvservice/service_id", aov);

            // The box records the HTTP requests it receives; WaitFor waits up to the given
            // milliseconds for one starting with the text, and disposing the box ends it after the
            // block.
            using (var box = MvpdBox.Start())
            {
                string ip = Log(new Dictionary<string, string> { ["db/comss/mso_config"] = "ip", ["db/menu/source/mvpd_type"] = "livetv_dish", ["db/menu/source/tv_source"] = "13" }, () =>
                {
                    // The IP tune finishes off the calling thread, so the test waits for the dish
                    // tune request and then for the viewer launch in the log. Without these waits,
                    // Log could restore the error stream before the lines were written.
                    plugin.CallAPI("SetTuneWithAOVChecking", new object[] { "7", "" });
                    Assert.True(box.WaitFor("GET /api/v1/dish/tune/7 ", 10000));
                    WaitUntil(() => LogSoFar().Contains("tv-viewer"));
                });
                Assert.Contains("set tvservice/source=13", ip);
                Assert.Contains("launch app=org.tizen.tv-viewer", ip);
            }

            string tvPlus = Log(new Dictionary<string, string>(), () =>
            {
                // A first id that is not a number makes SetTVPlusChannel return false before any
                // deep link is logged; with 3 and 5 it succeeds.
                Assert.Equal(false, plugin.CallAPI("SetTVPlusChannel", new object[] { null, "x", "5", "live", "p1", "News" }));
                Assert.DoesNotContain("deep link", LogSoFar());
                Assert.Equal(true, plugin.CallAPI("SetTVPlusChannel", new object[] { null, "3", "5", "live", "p1", "News" }));
                // The service id packs the two numbers as 3 × 2^32 + 5 = 12884901888 + 5 =
                // 12884901893, the same value the deep link carries.
                Assert.Equal("12884901893", plugin.CallAPI("GetTVPLUSServiceID", new object[] { "5", "3" }).ToString());
            });
            Assert.Contains("deep link {", tvPlus);
            Assert.Contains("\"TCServiceId\": \"12884901893\"", tvPlus);
        }

        /// <summary>
        /// A two-button box with focus on the first button; one test shows it as is, the other
        /// drops the second button's text.
        /// </summary>
        private const string MsgBoxJson = "{\"popupType\":3,\"title\":\"Delete\",\"message\":\"Delete the app?\",\"buttonNum\":2,\"button0Text\":\"Delete\",\"button1Text\":\"Cancel\",\"defaultFocus\":0}";

        [Fact]
        public void AMessageBoxWithoutKeysHidesItselfAfterItsTimer()
        {
            // Only test of the box's own 60 s timer: the apps tab's boxes (013, 009) are answered by keys.
            var events = new List<string>();
            Layout root = null;
            // wait 59 then wait 2 takes the clock past 60 s. Each event records its second as
            // MainLoop.Now in milliseconds divided by 1000, so the box reports shown at 0 and
            // hides itself at 60 with no key pressed.
            Run("wait 59\nwait 2\n", () =>
            {
                root = AddRoot("MsgBoxRoot");
                UIPlugIn plugin = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                plugin.Init(root, null, (s, d) => events.Add(EventType(d) + " " + MainLoop.Now / 1000));
                plugin.Show(MsgBoxJson);
            });
            // Removed from the shared default layer so the box's root does not stay for later
            // tests.
            Window.Instance.GetDefaultLayer().Remove(root);
            Assert.Equal(new List<string> { "event_msgbox_shown 0", "event_msgbox_hidden 60" }, events);
        }

        [Fact]
        public void AMessageBoxWithFewerButtonTextsThanButtonsIsShown()
        {
            var events = new List<string>();
            Layout root = null;
            Run("wait 1\n", () =>
            {
                root = AddRoot("MsgBoxRoot");
                UIPlugIn plugin = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                plugin.Init(root, null, (s, d) => events.Add(EventType(d)));
                // Without button1Text, buttonNum stays 2 with only one text; the box is still
                // shown and nothing else happens in the second waited.
                plugin.Show(MsgBoxJson.Replace(",\"button1Text\":\"Cancel\"", ""));
            });
            Window.Instance.GetDefaultLayer().Remove(root);
            Assert.Equal(new List<string> { "event_msgbox_shown" }, events);
        }

        private static void WaitUntil(Func<bool> done)
        {
            // Polls up to 200 times, 50 ms apart, about 10 s in all, and stops early once done;
            // the final Assert fails the test if it never came true.
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(50);
            Assert.True(done());
        }

        [Fact]
        public void ImageCacheAddsImagesAndKeepsTheirIndexAcrossInstances()
        {
            // Only test of images cached and their index read back: no SearchAll test serves the images it shows.
            string dir = Path.Combine(Path.GetTempPath(), "saf-cache-" + Guid.NewGuid().ToString("N"));
            // The source images sit beside the cache folder, not inside it; the GUID in the name
            // keeps runs from sharing files.
            string images = dir + "-src";
            Directory.CreateDirectory(images);
            try
            {
                var urls = new List<string>();
                for (int i = 0; i < 3; i++)
                {
                    string file = Path.Combine(images, "image" + i + ".jpg");
                    File.WriteAllBytes(file, new byte[2048 * (i + 1)]);
                    urls.Add("file://" + file);
                }
                Log(new Dictionary<string, string>(), () =>
                {
                    var cache = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFImageCachePlugin");
                    Assert.Equal(true, cache.CallAPI("InitEnv", dir));
                    // Before anything is added, the cache hands back the URL itself.
                    Assert.Equal(urls[0], cache.CallAPI("GetCachedImagePath", urls[0]));
                    cache.CallAPI("AddImage", urls[0], false);
                    cache.CallAPI("AddImageList", urls.Skip(1).ToList(), false);
                    // The two adds run on their own tasks, so either may take the first slots.
                    Func<List<string>> paths = () => urls.ConvertAll(u => (string)cache.CallAPI("GetCachedImagePath", u));
                    // Done once every URL maps into the cache folder; names are then compared
                    // sorted because which task fills which slot is not fixed.
                    WaitUntil(() => paths().TrueForAll(p => p.StartsWith(dir + "/")));
                    List<string> cached = paths();
                    // Cached files are named by slot number, so three adds fill 0.jpg to 2.jpg.
                    Assert.Equal(new[] { "0.jpg", "1.jpg", "2.jpg" }, cached.ConvertAll(Path.GetFileName).OrderBy(n => n));
                    cache.CallAPI("SaveCacheInfo");
                    // The save runs in the background, and the index is only complete once its
                    // text ends with SAFEEND.
                    WaitUntil(() => File.ReadAllText(dir + "/CacheInfo.data").EndsWith("SAFEEND"));

                    // A new instance with the same limits reads the saved index back.
                    var again = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFImageCachePlugin");
                    // A second instance on the same folder finds urls[1] at the same cached path
                    // by reading the saved index.
                    Assert.Equal(true, again.CallAPI("InitEnv", dir));
                    Assert.Equal(cached[1], again.CallAPI("GetCachedImagePath", urls[1]));
                });
            }
            finally
            {
                // Runs even when an assertion fails; the cache folder is checked first because
                // InitEnv may never have made it.
                Directory.Delete(images, true);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ImageCacheKeepsAnImageAddedAfterClearAll()
        {
            string dir = Path.Combine(Path.GetTempPath(), "saf-cache-" + Guid.NewGuid().ToString("N"));
            string images = dir + "-src", index = dir + "/CacheInfo.data";
            Directory.CreateDirectory(images);
            try
            {
                var urls = new List<string>();
                for (int i = 0; i < 3; i++)
                {
                    string file = Path.Combine(images, "image" + i + ".jpg");
                    File.WriteAllBytes(file, new byte[2048]);
                    urls.Add("file://" + file);
                }
                Log(new Dictionary<string, string>(), () =>
                {
                    var cache = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFImageCachePlugin");
                    // 2 KB images, 3 KB in all: the second add trims the first.
                    Assert.Equal(true, cache.CallAPI("InitEnv", dir, 1024, 3, 50));
                    // Each step saves the index last, so the steps run one after another.
                    Action<Action> step = work =>
                    {
                        // Deleting the index first makes the wait below see only the save made by
                        // this step, not one left over from the step before.
                        File.Delete(index);
                        work();
                        WaitUntil(() => File.Exists(index) && File.ReadAllText(index).EndsWith("SAFEEND"));
                    };
                    step(() => cache.CallAPI("AddImage", urls[0], true));
                    step(() => cache.CallAPI("AddImage", urls[1], true));
                    step(() => cache.CallAPI("ClearAll"));
                    step(() => cache.CallAPI("AddImage", urls[2], true));
                    // After ClearAll the slots start again, so the image added next takes 0.jpg
                    // and stays cached even though the earlier adds had trimmed the store.
                    Assert.Equal(dir + "/0.jpg", cache.CallAPI("GetCachedImagePath", urls[2]));
                });
            }
            finally
            {
                // Same cleanup as the test above: the sources always exist, and the cache folder
                // only if it was made.
                Directory.Delete(images, true);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
