using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SearchServer;

namespace Program.Tests
{
    /// <summary>
    /// The home shell (014) started on what the home programs write: Home Sidebar (011) runs first, then Home Media
    /// (025, with the apps tab 009 on the store replacement) keeps running beside the shell on one IPC folder, so that
    /// what is chosen on the home reaches it. Media is the media program's run, Shell the shell's.
    /// </summary>
    public sealed class HomeTiles
    {
        public ProgramRun Media { get; private set; }
        public ProgramRun Shell { get; private set; }

        /// <summary>The store's home: the Downloaded row first; the tab's other lists from the server's catalogue.</summary>
        public static SearchServerHost Store(params string[] items) => SearchServerHost.Start(items.Concat(new[]
            {
                "{\"store_row\":{\"id\":\"DOWNLOADED\",\"title\":\"My Apps\"}}",
            }).ToArray());

        /// <param name="store">The store the apps tab reads (online); null: offline.</param>
        /// <param name="settings">Device values of both runs (added to the terms agreed and the store's texts in English).</param>
        /// <param name="tile">The media program's tile entity the shell starts after.</param>
        /// <param name="shellInputAfter">The shell's input is written once its log shows this (default: its media page shown).</param>
        public static HomeTiles Start(SearchServerHost store, Dictionary<string, string> settings, string tile, string shellInput, string shellInputAfter = null, string mediaInput = "")
        {
            var all = new Dictionary<string, string>
            {
                ["disclaimer/agreed"] = "true",
                ["db/eden/category/list"] = "{\"categories\":[]}",
                ["package/com.quavilor.tv.store/version"] = "1.0",
                ["systemsettings/LocaleLanguage"] = "en_US.UTF-8",
                ["db/home/firstscreen_mode"] = "1",
            };
            foreach (string line in HomeRun.ShellSettings.Split('\n')) all[line.Split('=')[0]] = line.Split('=')[1];
            foreach (var pair in settings) all[pair.Key] = pair.Value;
            if (store != null)
            {
                all["network/connected"] = "true";
                all["network/default_gateway"] = "true";
                all["rtc/db/comss/gpmurl/apps"] = store.Url;
            }
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", "wait 1\n", null);
            string media = HomeRun.Folder("com.quavilor.tv.home.media");
            if (Directory.Exists(media)) Directory.Delete(media, true);
            if (File.Exists("/home/owner/share/AppsTab/dataCache/DataCache.dat")) File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(ipc);
            var environment = new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc };
            var home = new HomeTiles();
            // The media program's main loop sleeps (the tests' startup hook) while the shell runs; what the shell sends it
            // is handled after.
            Task<ProgramRun> running = Task.Run(() => ProgramRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", new string[0],
                "wait 1\nsleep 2\nwait 1\nsleep 10\nwait 1\nsleep 5\nwait 1\n" + mediaInput, all, environment: new Dictionary<string, string>(environment) { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location }));
            // The shell starts once the media program has written the tile.
            SpinWait.SpinUntil(() => Written(media + "shared/trusted/sqlite.db", tile), 15000);
            File.WriteAllText("/run/.wm_ready", "");
            home.Shell = ProgramRun.Start("014_TV", "com.quavilor.tv.csfs", new string[0], shellInput, all, shellInputAfter ?? "SwitchPage d/media.category", environment);
            home.Media = running.Result;
            Directory.Delete(ipc, true);
            return home;
        }

        private static bool Written(string db, string entity)
        {
            try
            {
                using var connection = new SQLite.SQLiteConnection(db, SQLite.SQLiteOpenFlags.ReadOnly);
                return connection.Table<Tizen.TV.Service.CoBA.BPI.TableEntity>().Any(e => e.entityID == entity);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
