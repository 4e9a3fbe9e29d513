/*
 * Runs the Home Sidebar program, which hosts 005, with the settings in Home, and sends IPC calls
 * to its DGB_STUB port through the input script. It then checks the calls recorded for the home
 * shell's port, the entities and children read back from the database, and the run's error log.
 * The tests cover an unknown row, a damaged and a locked database file, a tile move on Home
 * Media's apps tab, and calls carrying bad numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 005 as its host loads it (011 Home Sidebar's start): calls that arrive at its port reach the entities, or are
    /// answered to the home shell's port when no entity has that row.
    /// </summary>
    [Collection("Home")]
    public class ViewDBTests
    {
        /// <summary>
        /// Every run sets memory/eden/smarthub_reset_media to 1; tests copy this dictionary when
        /// they need more keys.
        /// </summary>
        private static readonly Dictionary<string, string> Home = new Dictionary<string, string> { ["memory/eden/smarthub_reset_media"] = "1" };

        /// <summary>
        /// Starts the sidebar program from its folder with its assembly and package names, the
        /// given input script and the Home settings.
        /// </summary>
        private static HomeRun Start(string input) =>
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", input, Home);

        [Fact]
        public void ASelectionOfAnUnknownRowIsAnsweredDoneAndAKnownRowIsNot()
        {
            // UID 999 names no row and UID 4 names one that exists.
            var home = Start("wait 1\nipc DGB_STUB OnSelected KEY_FIRST_PARAM=999 RemoteType=1 KEY_SECOND_PARAM=d/art.category\n"
                + "ipc DGB_STUB OnSelected KEY_FIRST_PARAM=4 RemoteType=2 KEY_SECOND_PARAM=d/art.category\nwait 1\n");
            // Only the unknown row is answered, with exactly one OnSelectedDone whose bundle
            // carries UID 999.
            var done = Assert.Single(home.CallsOf("OnSelectedDone"));
            Assert.Equal("999", done.GetProperty("bundle").GetProperty("UID").GetString());
            // One of the two selections must also log that it was made by input.
            Assert.Contains("I/VDB: set SelectedBy=input", home.Run.Err);
        }

        [Fact]
        public void ADatabaseFileThatIsNoDatabaseIsDeletedAndTheProgramEndsAfterTellingTheHome()
        {
            // A first run with no input only creates the database file under the package's
            // shared/trusted folder.
            var first = Start("");
            string db = HomeRun.Folder(first.Package) + "shared/trusted/sqlite.db";
            // Writes 4096 zero bytes from offset 16, just past SQLite's 16-byte header string.
            // This wipes the page size and the rest of the header, so the file is kept but no
            // longer opens as a database.
            using (var file = new FileStream(db, FileMode.Open)) { file.Position = 16; file.Write(new byte[4096]); }
            var broken = first.Restart("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "wait 1\n", Home, "Start FlushNotifyEvent");
            Assert.Contains("[BusinessDB Exception] Delete DB Files", broken.Run.Err);
            // The home must be told exactly once through ResetAndTerminate, the program must log
            // its exit, and both the database and its db_ready file must be gone.
            Assert.Single(broken.CallsOf("ResetAndTerminate"));
            Assert.Contains("I/APPLICATION: Exit", broken.Run.Err);
            Assert.False(File.Exists(db));
            Assert.False(File.Exists(HomeRun.Folder(first.Package) + "shared/trusted/db_ready"));
        }

        [Fact]
        public void ABatchThatFindsTheDatabaseLockedIsRolledBackAndWrittenAgainOnTheNextTry()
        {
            var first = Start("wait 1\n");
            string db = HomeRun.Folder(first.Package) + "shared/trusted/sqlite.db";
            // Another program holds the write lock: the tiles of the next start (other ones) wait for it.
            var other = new SQLite.SQLiteConnection(db);
            // BEGIN IMMEDIATE takes SQLite's write lock at once, so the program's writes get
            // SQLITE_BUSY, code 5, until this connection lets go.
            other.Execute("BEGIN IMMEDIATE");
            // android_tv=true makes this start add tiles other than the first run's, so it has new
            // rows to write.
            var android = new Dictionary<string, string>(Home) { ["systeminfo/android_tv"] = "true" };
            bool released = false;
            // At the first busy retry in the log, the callback rolls back and closes the other
            // connection to free the lock. The released flag keeps this to one time and proves
            // that the lock was actually hit.
            var home = first.Restart("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "wait 1\nwait 1\n", android, onLog: line =>
            {
                if (released || !line.Contains("[BusinessDB Exception][Retry(1 / 5)] Busy(5)")) return;
                released = true;
                other.Execute("ROLLBACK");
                other.Dispose();
            });
            Assert.True(released, home.Run.Err);
            // The write must then succeed on a later try, the second to the fifth, without
            // deleting the database. The new tiles, s/cniot under s/firstscreen and the entity
            // d/cnqart.category, must be stored.
            Assert.Matches(@"ExecuteDBWithRetry success at [2-5] time", home.Run.Err);
            Assert.DoesNotContain("Delete DB Files", home.Run.Err);
            Assert.Contains("s/cniot", home.Children("s/firstscreen"));
            Assert.Contains(home.Entities(), e => e.entityID == "d/cnqart.category");
        }

        [Fact]
        public void AMoveFromTheHomeReachesTheAppsTabRowWhoseTilesAreStoredInTheNewOrder()
        {
            // Home Media's apps tab (009): the Downloaded row (row 7) of the store's home holds the two installed apps.
            if (File.Exists("/home/owner/share/AppsTab/dataCache/DataCache.dat")) File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
            // The cached data file is deleted above so that the Downloaded row is read from this
            // store server, whose row id is DOWNLOADED.
            using var store = SearchServer.SearchServerHost.Start("{\"store_row\":{\"id\":\"DOWNLOADED\",\"title\":\"My Apps\"}}");
            // Home Media is given a launch id, agreed terms, an empty category list, a network,
            // the store URL and two installed packages, the game and the chess app.
            var settings = new Dictionary<string, string>
            {
                ["Feature_CSFSLaunchID"] = "com.example.csfs", ["disclaimer/agreed"] = "true", ["db/eden/category/list"] = "{\"categories\":[]}",
                ["network/connected"] = "true", ["network/default_gateway"] = "true", ["rtc/db/comss/gpmurl/apps"] = store.Url,
                ["package/org.example.game/version"] = "1.0", ["package/org.example.chess/version"] = "1.0",
            };
            // The OnMove call asks for the item at index 0 of the row with UID 7 to move to index
            // 1.
            var home = HomeRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", "com.quavilor.tv.home.media",
                "wait 1\nsleep 2\nwait 1\nipc DGB_STUB OnMove KEY_FIRST_PARAM=0 KEY_SECOND_PARAM=1 UID=7\nwait 1\nsleep 1\nwait 1\nsleep 1\nwait 1\n", settings);
            Assert.Equal("DOWNLOADED-0", home.Entities().First(e => e.UID == 7).entityID);
            Assert.Contains("OnMove from:0 , to:1", home.Run.Err);
            Assert.Matches(@"\[MoveItem END\] Entity\(UID\[\d+\], ID\[DOWNLOADED-0-org.example.chess\]\)", home.Run.Err);
            // After the move, the row's first two children are the chess app and then the game,
            // and the item logged as moved is the chess entity.
            Assert.Equal(new[] { "DOWNLOADED-0-org.example.chess", "DOWNLOADED-0-org.example.game" }, home.Children("DOWNLOADED-0").Take(2));
        }

        [Fact]
        public void AMoveOrMenuWithABadIndexIsDroppedAndTheRunGoesOn()
        {
            // menuIndex=x and KEY_FIRST_PARAM=a cannot be parsed as numbers, so each call must log
            // .NET's FormatException message. The OnBPIEvent sent after them must still be
            // handled.
            var home = Start("wait 1\nipc DGB_STUB OnMenuSelected KEY_FIRST_PARAM=4 menuIndex=x\nipc DGB_STUB OnMove KEY_FIRST_PARAM=a KEY_SECOND_PARAM=1 UID=4\n"
                + "ipc DGB_STUB OnBPIEvent KEY_FIRST_PARAM=Show\nwait 1\n");
            Assert.Contains("The input string 'x' was not in a correct format.", home.Run.Err);
            Assert.Contains("The input string 'a' was not in a correct format.", home.Run.Err);
            Assert.Contains("[Show] Send Finished", home.Run.Err);
            // Exit code 0 shows that neither bad call ended the program.
            Assert.Equal(0, home.Run.ExitCode);
        }
    }
}
