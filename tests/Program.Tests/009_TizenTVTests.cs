using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Tizen;
using Tizen.Applications;
using SearchServer;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 009: the apps tab's components, made as the component host makes them (by their Alloc), in
    /// this process on the stand-in host. Rows and tiles read the preview data that the tab's data
    /// side writes.
    /// </summary>
    [Collection("Host")]
    public class AppsTabTests
    {
        private static string Capture(Dictionary<string, string> settings, Action act)
        {
            var log = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(TextWriter.Synchronized(log));
            try
            {
                DeviceStore.Load();
                foreach (var pair in settings) DeviceStore.Set(pair.Key, pair.Value);
                act();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        private static readonly Dictionary<string, string> Agreed = new Dictionary<string, string> { ["disclaimer/agreed"] = "true" };

        private static Component Tile(string instanceId, string json)
        {
            PreviewManager.GetInstance().Set(instanceId, json, false);
            Component tile = CompATCategoryTile.Alloc(null, instanceId);
            tile.Run();
            return tile;
        }

        [Fact]
        public void RowMakesATileForEachEntryThePreviewListsUnderIt()
        {
            Component row = null;
            Capture(Agreed, () =>
            {
                Singleton<ComponentManager>.GetInstance().AddComponent(CompATCategoryTile.CLASS_ID, CompATCategoryTile.Alloc);
                PreviewManager pm = PreviewManager.GetInstance();
                pm.Set("GENRE-0", "{\"title\":\"Genres\"}", false);
                pm.SetChilds("GENRE-0", new List<string> { "GENRE-0-games", "GENRE-0-music" }, false);
                pm.Set("GENRE-0-games", "{\"type\":\"VPATGenreContentTile\",\"title\":\"Games\"}", false);
                pm.Set("GENRE-0-music", "{\"type\":\"VPATGenreContentTile\",\"title\":\"Music\"}", false);
                row = CompATCategoryLayer.Alloc(null, "GENRE-0");
                row.Run();
            });
            List<Component> tiles = row.ChildAll();
            Assert.Equal(new[] { "GENRE-0-games", "GENRE-0-music" }, tiles.Select(t => t.InstanceID));
            Assert.Contains("\"title\":\"Music\"", tiles[1].CurrentElement.UIJson);
            Assert.Contains("\"title\":\"Genres\"", row.CurrentElement.UIJson);
        }

        [Fact]
        public void SelectingAnAppTileOpensItsStoreDetailPage()
        {
            string log = Capture(Agreed, () =>
            {
                Component tile = Tile("EDITORSCHOICE-0-app1", "{\"type\":\"VPATAppContentTile\",\"extra_app_id\":\"app1\",\"title\":\"App One\"}");
                tile.OnSelected(tile.CurrentElement);
            });
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store", log);
            Assert.Contains("Sub_Menu=detail, widget_id=app1", log);
        }

        [Fact]
        public void SelectingAGenreTileOpensTheStoresGenrePage()
        {
            string log = Capture(Agreed, () =>
            {
                Component tile = Tile("GENRE-0-games", "{\"type\":\"VPATGenreContentTile\",\"extra_app_id\":\"games\",\"title\":\"Games\"}");
                tile.OnSelected(tile.CurrentElement);
            });
            Assert.Contains("Sub_Menu=group, category_Type=GENRE, category_id=games", log);
        }

        [Fact]
        public void AShownNudgePopupStopsTheSelection()
        {
            var settings = new Dictionary<string, string>(Agreed) { ["message/AppsStoreNudgePopup"] = "true" };
            string log = Capture(settings, () =>
            {
                Component tile = Tile("EDITORSCHOICE-0-app1", "{\"type\":\"VPATAppContentTile\",\"extra_app_id\":\"app1\"}");
                tile.OnSelected(tile.CurrentElement);
            });
            Assert.Contains("I/MESSAGE: show AppsStoreNudgePopup", log);
            Assert.DoesNotContain("I/APPCONTROL: launch", log);
        }
    
    }
}

namespace Program.Tests
{
    /// <summary>
    /// 009 from a program's start: Home Media (025) lists the apps tab package in its loading order and
    /// the CoBA host loads it from the program's folder; the view's reports come as "coba …" input lines.
    /// </summary>
    [Collection("Home")]
    public class AppsTabStartTests
    {
        private static readonly Dictionary<string, string> Agreed = new Dictionary<string, string> { ["disclaimer/agreed"] = "true" };

        /// <summary>The store replacement on its catalogue, with the Downloaded row first on its home.</summary>
        private static SearchServerHost Store(params string[] items) => SearchServerHost.Start(items.Append("{\"store_row\":{\"id\":\"DOWNLOADED\",\"title\":\"My Apps\"}}").ToArray());

        /// <summary>Terms agreed, online, the store at the server, one app installed.</summary>
        private static Dictionary<string, string> Online(SearchServerHost store) => new Dictionary<string, string>(Agreed)
        {
            ["db/eden/category/list"] = "{\"categories\":[]}",
            ["network/connected"] = "true",
            ["network/default_gateway"] = "true",
            ["rtc/db/comss/gpmurl/apps"] = store.Url,
            ["package/org.example.game/version"] = "1.0",
            ["package/org.example.game/title"] = "Space Game",
            // The store package, whose shared/res holds the store's texts.
            ["package/com.quavilor.tv.store/version"] = "1.0",
        };

        private static ProgramRun Run(string input, Dictionary<string, string> settings, bool hook = false)
        {
            // The tab's data cache from an earlier run would stand in for the store's answer.
            System.IO.File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
            var environment = hook ? new Dictionary<string, string> { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location } : null;
            return ProgramRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", new string[0], input, settings, environment: environment);
        }

        [Fact]
        public void HomeMediaLoadsTheAppsTabWithTheStoresRowsAndTheInstalledApps()
        {
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("wait 1\nsleep 2\nwait 1\n", Online(store), hook: true);
            }
            Assert.Contains("I/COBA: package com.quavilor.tv.coba.apps loaded: d/apps.tab, d/apps.tab.content, d/apps.tab.content.layer, d/apps.tab.content.layer.tile", run.Err);
            Assert.Contains("I/COBA: package com.quavilor.tv.coba.newhome not installed", run.Err);
            // The view database's entities: tab, row, section, tile.
            Assert.Matches(@"DB Entity\(\d+:CategoryID_Content_DOWNLOADED\) is created: Parent\(\d+:d/apps.tab-", run.Err);
            Assert.Matches(@"DB Entity\(\d+:DOWNLOADED-0\) is created: Parent\(\d+:CategoryID_Content_DOWNLOADED-", run.Err);
            Assert.Matches(@"DB Entity\(\d+:DOWNLOADED-0-org.example.game\) is created: Parent\(\d+:DOWNLOADED-0-", run.Err);
            Assert.Matches(@"DB Entity\(\d+:SETTING-0-0\) is created: Parent\(\d+:SETTING-0-", run.Err);
            // A row of the store's home: the catalogue's apps of a category.
            Assert.Matches(@"DB Entity\(\d+:Video-0-org.example.app2\) is created: Parent\(\d+:Video-0-", run.Err);
            Assert.Contains("appid = org.example.game, InstanceID = DOWNLOADED-0-org.example.game, title = Space Game", run.Err);
        }

        [Fact]
        public void InTheUsTheCopyrightTileShowsTheNoticeTheStoreSent()
        {
            ProgramRun run;
            using (var store = Store("{\"copyright\":{\"contentText\":\"Apps are the work of their makers.\"}}"))
            {
                var settings = Online(store);
                settings["db/comss/countrycode"] = "US";
                run = Run("widgets load\nwait 1\nsleep 2\nwait 1\ncoba select SETTING-0-4\nsleep 1\nwait 1\n", settings, hook: true);
            }
            Assert.Matches(@"DB Entity\(\d+:SETTING-0-4\) is created", run.Err);
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 6 ,title = TV_SID_COPYRIGHT ,message = Apps are the work of their makers.,buttonNum = 1", run.Err);
        }

        [Fact]
        public void SelectingTheAppSettingsTileOpensTheStoresSettings()
        {
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("wait 1\nsleep 2\ncoba select SETTING-0-0\nwait 1\n", Online(store), hook: true);
            }
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=setting", run.Err);
        }

        /// <summary>
        /// The tab's rows from the store, then these input lines. The widget (013) is loaded in this program by the hook:
        /// the stand-in service manager serves a command in the process that registered it, while the home shell (014),
        /// which loads the widget, is another process. The popups' keys reach only an NUI program's window, so they are
        /// shown here, not answered.
        /// </summary>
        private static ProgramRun Tab(string input, Dictionary<string, string> extra = null)
        {
            using var store = Store();
            var settings = Online(store);
            foreach (var pair in extra ?? new Dictionary<string, string>()) settings[pair.Key] = pair.Value;
            return Run("widgets load\nwait 1\nsleep 2\nwait 1\nsleep 1\nwait 1\n" + input + "\nwait 1\nsleep 1\nwait 1\nwait 1\nsleep 1\nwait 1\n", settings, hook: true);
        }

        [Fact]
        public void SelectingADownloadedAppLaunchesIt()
        {
            var run = Tab("coba select DOWNLOADED-0-org.example.game");
            Assert.Contains("I/APPCONTROL: launch app=org.example.game", run.Err);
        }

        [Fact]
        public void TheDeleteMenuAsksForConfirmation()
        {
            var run = Tab("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuDelete");
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 4 ,title = COM_SID_DELETE ,message = COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM,buttonNum = 2", run.Err);
        }

        [Fact]
        public void TheLockMenuAsksForThePin()
        {
            var run = Tab("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuLock", new Dictionary<string, string> { ["db/setting/parental/lock"] = "1" });
            Assert.Contains("E/APPS#: AppsTabWidget Command : AppsTabPinPopupInfo", run.Err);
        }

        [Fact]
        public void AfterTheRefreshIntervalTheNextVisitToTheTabFetchesTheHomeDataAgain()
        {
            // The 2-hour refresh, shortened to 0.2 s by the startup hook.
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("wait 1\nsleep 1\napps-refresh 200\nsleep 1\nset memory/eden/current_tab=d/apps.tab\nwait 1\nsleep 1\n", Online(store), hook: true);
            }
            string after = run.Err.Substring(run.Err.IndexOf("I/DEVICE: set memory/eden/current_tab=d/apps.tab"));
            Assert.Contains("/apps/marketplace/v3/categories/home?", run.Err.Substring(0, run.Err.Length - after.Length));
            Assert.Contains("/apps/marketplace/v3/categories/home?", after);
        }
    }
}

/// <summary>
/// Loaded into a program that hosts the apps tab (DOTNET_STARTUP_HOOKS, through StartupHook): "widgets load"
/// is the home shell's widget loader loading the apps tab widget (013), "apps-refresh MS" sets the tab's
/// 2-hour data refresh to MS milliseconds.
/// </summary>
internal static class AppsTabHook
{
    public static void Initialize()
    {
        MainLoop.AddCommand("widgets", _ => Singleton<Tizen.TV.Service.AppsTab.Widget.AppsTabWidget>.GetInstance().Load());
        MainLoop.AddCommand("apps-refresh", ms =>
        {
            var timer = (System.Timers.Timer)typeof(AppsTabDataManager).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(Singleton<AppsTabDataManager>.GetInstance());
            timer.Interval = double.Parse(ms);
        });
    }
}
