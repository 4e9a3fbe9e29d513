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

        /// <summary>The tab's last entity written: its rows are built.</summary>
        private const string Built = "s/terra.bottom@d/apps.tab) is created";

        /// <summary>Home Media with these input lines; with the hook, "BUILT" in them waits until the tab's rows are built.</summary>
        private static ProgramRun Run(string input, Dictionary<string, string> settings, bool hook = false, bool keep = false)
        {
            // The tab's data cache and the view database from an earlier run would stand in for the store's answer.
            if (!keep && File.Exists("/home/owner/share/AppsTab/dataCache/DataCache.dat")) File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
            if (!keep && Directory.Exists(HomeRun.Folder("com.quavilor.tv.home.media"))) Directory.Delete(HomeRun.Folder("com.quavilor.tv.home.media"), true);
            var environment = hook ? new Dictionary<string, string> { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location } : null;
            string built = Path.Combine(Path.GetTempPath(), "apps-built-" + Guid.NewGuid().ToString("N"));
            var run = ProgramRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", new string[0], input.Replace("BUILT", "wait 1\nuntil " + built + "\nwait 1"),
                settings, environment: environment, onLog: line => { if (line.Contains(Built)) File.WriteAllText(built, ""); });
            File.Delete(built);
            return run;
        }

        [Fact]
        public void HomeMediaLoadsTheAppsTabWithTheStoresRowsAndTheInstalledApps()
        {
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("BUILT\n", Online(store), hook: true);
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
        public void OfflineTheNextStartBuildsTheRowsFromTheTileCache()
        {
            ProgramRun offline;
            Dictionary<string, string> settings;
            using (var store = Store())
            {
                settings = Online(store);
                // No Smart Hub reset at start, which would empty the program's data.
                settings["memory/eden/smarthub_reset_media"] = "1";
                Run("BUILT\n", settings, hook: true);
            }
            // The store gone, the TV offline: the next start shows the rows the earlier run left (its view database gone,
            // which would stand in for them).
            File.Delete(HomeRun.Folder("com.quavilor.tv.home.media") + "shared/trusted/sqlite.db");
            settings["network/connected"] = "false";
            settings["network/default_gateway"] = "false";
            offline = Run("BUILT\n", settings, hook: true, keep: true);
            Assert.Contains("E/SAFREST: request failed: network not connected", offline.Err);
            // The installed app's tile with its data, and a row of the store's home.
            Assert.Matches(@"DB Entity\(\d+:DOWNLOADED-0-org.example.game\) is created", offline.Err);
            Assert.Contains("element.UIJson: {\"type\":\"VPATDownloadaedAppTile\",\"title\":\"Space Game\"", offline.Err);
            Assert.Matches(@"DB Entity\(\d+:Video-0-org.example.app2\) is created", offline.Err);
        }

        [Fact]
        public void OfflineTheRefreshAsksTheStoreAgainFiveSecondsLater()
        {
            // The 2-hour refresh shortened by the hook; the visit to the tab finds the TV offline with the tab's rows cached.
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("BUILT\nset network/connected=false\napps-refresh 200\nsleep 1\nset memory/eden/current_tab=d/apps.tab\nwait 1\nsleep 7\nwait 1\n", Online(store), hook: true);
            }
            string visit = run.Err.Substring(run.Err.IndexOf("I/DEVICE: set memory/eden/current_tab=d/apps.tab"));
            int retry = visit.IndexOf("RetryGetMainData after 30 second.");
            Assert.True(retry > 0);
            Assert.Contains("No Network,  request data after 30 second.", visit.Substring(0, retry));
            Assert.DoesNotContain("/apps/marketplace/v3/categories/home?", visit.Substring(0, retry));
            Assert.Contains("/apps/marketplace/v3/categories/home?", visit.Substring(retry));
        }

        [Fact]
        public void InTheUsTheCopyrightTileShowsTheNoticeTheStoreSentOnTheHome()
        {
            var (_, shell) = WithShell("coba select SETTING-0-4", "SetParams: popupType", "Return", new Dictionary<string, string> { ["db/comss/countrycode"] = "US" },
                "{\"copyright\":{\"contentText\":\"Apps are the work of their makers.\"}}");
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 6 ,title = TV_SID_COPYRIGHT ,message = Apps are the work of their makers.,buttonNum = 1", shell.Err);
        }

        [Fact]
        public void SelectingAStoreAppOpensItsDetail()
        {
            // Only test of a store app's tile with no age lock (CompATCategoryTile's VPATAppContentTile, straight to the detail).
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("BUILT\ncoba select Video-0-org.example.app2\nwait 1\n", Online(store), hook: true);
            }
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=detail, widget_id=org.example.app2", run.Err);
        }

        [Fact]
        public void AnOfferOfTheStoresBenefitRowOpensThePromotionAppOnIt()
        {
            // Only test of the installed promotion app's branch (its deep link); 004's benefit row test has it not installed.
            ProgramRun run;
            using (var store = Store("{\"store_row\":{\"id\":\"BENEFIT_FOR_YOU\",\"title\":\"Offers\",\"items\":[{\"appId\":\"org.example.app2\",\"promId\":\"P7\",\"title\":\"Half price\",\"description\":\"\",\"thumbnail\":\"http://127.0.0.1:1/o.png\",\"bigImage\":\"http://127.0.0.1:1/o.png\","
                + "\"limitAge\":\"0\",\"startDate\":\"2026-01-01 00:00:00\",\"endDate\":\"2099-12-31 23:59:59\"}]}}"))
            {
                var settings = Online(store);
                settings["package/com.quavilor.tv.promotion/version"] = "1.0";
                run = Run("BUILT\ncoba select BENEFIT_FOR_YOU-0-P7\nwait 1\n", settings, hook: true);
            }
            Assert.Contains("I/APPCONTROL: launch app=yL49PNFmjW.PromotionApp operation= extra={CallerId=com.quavilor.tv.store, PayLoad={\"promotionId\":\"P7\"}", run.Err);
        }

        [Fact]
        public void AShownNudgePopupStopsTheSelection()
        {
            ProgramRun run;
            using (var store = Store())
            {
                var settings = Online(store);
                settings["message/AppsStoreNudgePopup"] = "true";
                run = Run("BUILT\ncoba select Video-0-org.example.app2\nwait 1\n", settings, hook: true);
            }
            Assert.Contains("I/MESSAGE: show AppsStoreNudgePopup", run.Err);
            Assert.DoesNotContain("I/APPCONTROL: launch app=com.quavilor.tv.store", run.Err);
        }

        [Fact]
        public void WithTheTermsWithdrawnAStoreAppSelectedOpensNothing()
        {
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("BUILT\nset disclaimer/agreed=false\nwait 1\ncoba select Video-0-org.example.app2\nwait 1\n", Online(store), hook: true);
            }
            Assert.Contains("User has not agreed the terms.", run.Err);
            Assert.DoesNotContain("I/APPCONTROL: launch", run.Err);
        }

        [Fact]
        public void SelectingTheAppSettingsTileOpensTheStoresSettings()
        {
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("BUILT\ncoba select SETTING-0-0\nwait 1\n", Online(store), hook: true);
            }
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=setting", run.Err);
        }

        /// <summary>
        /// Home Media with the apps tab beside the home shell (014) on one IPC folder: the media program's input
        /// (after its rows are built; "INSTALLING" in it waits until an install or uninstall is asked of the web-app service, which a
        /// worker thread does), then the shell's keys once its log shows <paramref name="shown"/> (the widget's
        /// popup asked for by the tab); the media program then handles what the shell sent back.
        /// </summary>
        private static (ProgramRun media, ProgramRun shell) WithShell(string mediaInput, string shown, string shellInput, Dictionary<string, string> extra = null, params string[] items)
        {
            using var store = Store(items);
            var settings = Online(store);
            settings["db/home/firstscreen_mode"] = "1";
            foreach (string line in HomeRun.ShellSettings.Split('\n')) settings[line.Split('=')[0]] = line.Split('=')[1];
            foreach (var pair in extra ?? new Dictionary<string, string>()) settings[pair.Key] = pair.Value;
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", "wait 1\n", null);
            string media = HomeRun.Folder("com.quavilor.tv.home.media");
            if (Directory.Exists(media)) Directory.Delete(media, true);
            if (File.Exists("/home/owner/share/AppsTab/dataCache/DataCache.dat")) File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string done = Path.Combine(ipc, "shell-done"), ready = Path.Combine(ipc, "shell-ready"), popup = Path.Combine(ipc, "popup"), installing = Path.Combine(ipc, "installing");
            Directory.CreateDirectory(ipc);
            var environment = new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc, ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location };
            var running = System.Threading.Tasks.Task.Run(() => ProgramRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", new string[0],
                "wait 1\nsleep 2\nwait 1\nsleep 1\nwait 1\nuntil " + ready + "\n" + mediaInput.Replace("INSTALLING", "until " + installing) + "\nuntil " + done + "\nwait 1\nwait 1\nsleep 1\nwait 2\nwait 1\n",
                settings, environment: environment, onLog: line => { if (line.StartsWith("WAS: install ") || line.StartsWith("WAS: uninstall ")) File.WriteAllText(installing, ""); }));
            System.Threading.SpinWait.SpinUntil(() => Written(media + "shared/trusted/sqlite.db", "s/terra.bottom@d/apps.tab"), 30000);
            File.WriteAllText("/run/.wm_ready", "");
            // The media program asks once the shell has drawn its page with what the media program wrote; the shell's keys
            // come once the popup is shown.
            ProgramRun shell = ProgramRun.Start("014_TV", "com.quavilor.tv.csfs", new string[0], "wait 2\nwait 2\nwait 1\nset test/shell_ready=1\nuntil " + popup + "\nwait 1\n"
                + shellInput + "\nwait 1\nwait 1\n", settings, environment: environment, onLog: line =>
            {
                if (line.Contains("I/DEVICE: set test/shell_ready=1")) File.WriteAllText(ready, "");
                if (line.Contains(shown)) File.WriteAllText(popup, "");
            });
            File.WriteAllText(done, "");
            ProgramRun run = running.Result;
            Directory.Delete(ipc, true);
            return (run, shell);
        }

        private static bool Written(string db, string entity)
        {
            try
            {
                using var connection = new SQLite.SQLiteConnection(db, SQLite.SQLiteOpenFlags.ReadOnly);
                return connection.Table<TableEntity>().Any(e => e.entityID == entity);
            }
            catch (Exception)
            {
                return false;
            }
        }

        [Fact]
        public void TheHomesKeysFocusingAnOfferLogTheOfferRowsImpressionOnce()
        {
            // Home Media changes to the apps tab (which asks for the row impressions); on the home the first offer has the focus, then Right moves it to the second,
            // the row's last: Right again keeps the focus there.
            string offer = "{\"appId\":\"org.example.game\",\"promId\":\"P#\",\"title\":\"Half price\",\"description\":\"\",\"thumbnail\":\"http://127.0.0.1:1/o.png\",\"bigImage\":\"http://127.0.0.1:1/o.png\","
                + "\"limitAge\":\"0\",\"startDate\":\"2026-01-01 00:00:00\",\"endDate\":\"2099-12-31 23:59:59\"}";
            var (media, shell) = WithShell("set memory/eden/current_tab=d/apps.tab\nwait 1", "OnFocused VPATPromotionTile - BENEFIT_FOR_YOU-0-P1", "wait 1\nRight\nwait 1\nRight\nwait 1",
                new Dictionary<string, string> { ["db/smarthub/tearms/agree"] = "1", ["memory/data_service/ready"] = "1" },
                "{\"store_row\":{\"id\":\"BENEFIT_FOR_YOU\",\"title\":\"Offers\",\"items\":[" + offer.Replace("#", "1") + "," + offer.Replace("#", "2") + "]}}");
            Assert.EndsWith("OnFocused VPATPromotionTile - BENEFIT_FOR_YOU-0-P2", shell.Err.Split('\n').Last(line => line.Contains("OnFocused ")));
            Assert.Single(media.Err.Split('\n'), line => line.StartsWith("I/KPI: ") && line.Contains(" COUPON_IMPRESSION EV059 "));
        }

        [Fact]
        public void TheDeleteConfirmedOnTheHomeUninstallsTheApp()
        {
            var (media, shell) = WithShell("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuDelete\nINSTALLING\nwait 1", "RegisterWidget AppsTabMessageBoxPopup", "wait 1\nLeft\nReturn");
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 4 ,title = COM_SID_DELETE ,message = COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM,buttonNum = 2", shell.Err);
            Assert.Contains("WAS: uninstall org.example.game", media.Err);
            // 003's toast when the uninstall completes, shown over the home.
            Assert.Contains("I/TOAST: COM_TV_SID_DELETED_SUCCESSFULLY", shell.Err);
        }

        [Fact]
        public void AnUninstallThatFailsAfterItStartedShowsOnlyTheFailure()
        {
            // The service takes the app out another way before it gets to it: it reports the uninstall failed.
            var (media, _) = WithShell("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuDelete\nINSTALLING\nunset package/org.example.game/version\nwait 1\nwait 1", "RegisterWidget AppsTabMessageBoxPopup", "wait 1\nLeft\nReturn");
            Assert.Contains("I/TOAST: COM_TV_SID_UNABLE_DELETE_TRY_LATER", media.Err);
            Assert.DoesNotContain("I/TOAST: COM_TV_SID_DELETED_SUCCESSFULLY", media.Err);
        }

        [Fact]
        public void AReinstallTheServiceCannotDoShowsTheInstallFailedBoxOnTheHome()
        {
            // The tab shown; the package larger than the TV's free space.
            var (media, shell) = WithShell("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuReinstall\nINSTALLING\nwait 1\nwait 2", "RegisterWidget AppsTabMessageBoxPopup", "Return",
                new Dictionary<string, string>
                {
                    ["memory/first_screen/state"] = "1", ["memory/eden/show_status"] = "full", ["memory/eden/current_page"] = "d/media.category",
                    ["memory/eden/current_tab"] = "d/apps.tab", ["was/catalog/org.example.game/size"] = "900000000", ["was/free_space"] = "500000000",
                });
            Assert.Contains("Failed to install app,  hide progress and remove from Downloaded list. appId = org.example.game", media.Err);
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 14 ,title = COM_SID_ERROR_KR_ERROR ,message = TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER InsufficientStorage,buttonNum = 1", shell.Err);
        }

        [Fact]
        public void InHotelModeAddToHomeShowsTheNotSupportedBoxOnTheHome()
        {
            // Hotel mode (the B2B option): the app is not added.
            var (media, shell) = WithShell("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuAddToHome", "RegisterWidget AppsTabMessageBoxPopup", "Return",
                new Dictionary<string, string> { ["systeminfo/com.quavilor/featureconf/product.b2b_option_support"] = "true", ["db/addtohome/type"] = "org.example.launcher" });
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 43 ,title = COM_TV_SID_ADD_TO_HOME ,message = COM_SID_MODE_NOTSUPPORT,buttonNum = 1", shell.Err);
            Assert.DoesNotContain("I/APPCONTROL: launch app=org.example.launcher", media.Err);
        }

        [Fact]
        public void HomeMediasDbResetDrawsTheHomesRowsAgainWithTheFocusOnTheTileThatHadIt()
        {
            // No popup open: Right to the row's second tile, the rows made again, Return launches that tile's app.
            var (media, _) = WithShell("", "SwitchPage d/media.category", "Right\nipc DGP_STUB DBReset UID=1 @com.quavilor.tv.home.media\nwait 1\nReturn",
                new Dictionary<string, string> { ["package/org.example.chess/version"] = "1.0" });
            Assert.Contains("I/APPCONTROL: launch app=org.example.chess ", media.Err);
        }

        [Fact]
        public void TheLockMenuLocksTheAppOnceTheHomeTakesTheRightPin()
        {
            // Home Media's database changes while the PIN popup is open (read again: the page's rows are made again); the PIN
            // typed still reaches the popup.
            var (media, shell) = WithShell("coba menu DOWNLOADED-0-org.example.game ATLauncherMenuLock", "RegisterWidget AppsTabPinPopup", "ipc DGP_STUB DBReset UID=1 @com.quavilor.tv.home.media\nwait 1\n2\n5\n8\n0",
                new Dictionary<string, string> { ["db/setting/parental/lock"] = "1", ["db/menu/system/change_pin"] = "2580" });
            Assert.Contains("I/BPI: UnregisterWidget AppsTabPinPopup", shell.Err);
            Assert.Contains("I/DEVICE: set package/org.example.game/is_lock=true", media.Err);
            Assert.Contains("I/DEVICE: set memory/appstore/app_icon={\"From\":\"AppsTab\",\"LockApp\":[{\"appLock\":true,\"appId\":\"org.example.game\"}]}", media.Err);
        }

        [Fact]
        public void AnInstalledAppThatNeedsAnUpdateIsUpdatedFromThePopupsFirstButton()
        {
            var (media, _) = WithShell("coba select DOWNLOADED-0-org.example.game", "RegisterWidget AppsTabMessageBoxPopup", "Return",
                new Dictionary<string, string> { ["package/org.example.game/is_need_update"] = "true" });
            Assert.Contains("WAS: update org.example.game", media.Err);
            Assert.DoesNotContain("I/APPCONTROL: launch app=org.example.game", media.Err);
        }

        private const string Horror = "{\"type\": \"app\", \"domain\": [\"app\"], \"app_info\": {\"id\": \"org.example.horror\", \"title\": \"Night Fright\", \"category\": \"Games\", "
            + "\"app_id\": \"org.example.horror\", \"icon\": \"http://127.0.0.1:1/h.png\", \"icon_r\": \"http://127.0.0.1:1/h.png\", \"screenshot\": \"http://127.0.0.1:1/h.png\", \"limitAge\": \"18\", \"adminApp\": \"false\"}}";

        [Fact]
        public void InBrazilAnAgeRatedAppOpensItsDetailOnlyAfterThePin()
        {
            var brazil = new Dictionary<string, string> { ["db/comss/countrycode"] = "BR", ["db/appstore/age_lock"] = "16+", ["db/smarthub/reset"] = "1", ["db/menu/system/change_pin"] = "1357" };
            var (media, shell) = WithShell("coba select Games-0-org.example.horror", "RegisterWidget AppsTabPinPopup", "1\n3\n5\n7", brazil,
                Horror);
            Assert.Contains("E/APPS#: AppsTabWidget Command : AppsTabPinPopupInfo", shell.Err);
            Assert.Contains("Sub_Menu=detail, widget_id=org.example.horror", media.Err);
            var (wrong, _) = WithShell("coba select Games-0-org.example.horror", "RegisterWidget AppsTabPinPopup", "1\n1\n1\n1\nXF86Back", brazil,
                Horror);
            Assert.DoesNotContain("widget_id=org.example.horror", wrong.Err);
        }

        [Fact]
        public void InBrazilTheAppLockTileSetsTheAgeLockPickedAfterThePin()
        {
            // The ages offered: OFF, 18+, 16+, 14+, 12+, 10+; after the PIN the third is picked, then Lock.
            var (media, shell) = WithShell("coba select SETTING_AppsAppLock", "RegisterWidget AppsTabPinPopup", "1\n3\n5\n7\nwait 1\nwait 1\nReturn\nDown\nDown\nReturn\nDown\nReturn",
                new Dictionary<string, string> { ["db/comss/countrycode"] = "BR", ["db/appstore/age_lock"] = "OFF", ["db/menu/system/change_pin"] = "1357" });
            Assert.Contains("I/BPI: UnregisterWidget AppsTabBRSetLockAgePopup", shell.Err);
            Assert.Contains("I/DEVICE: set db/appstore/age_lock=16+", media.Err);
            // The tile shows the age locked.
            Assert.Contains("UpdateTileProperty InstanceID = SETTING_AppsAppLock, subtitle = 16+", media.Err);
        }

        [Fact]
        public void TheTabResumesOnceAfterItWasHidden()
        {
            ProgramRun run;
            using (var store = Store())
            {
                var settings = Online(store);
                settings["memory/first_screen/state"] = "1";
                settings["memory/eden/show_status"] = "full";
                settings["memory/eden/current_page"] = "d/media.category";
                settings["db/smarthub/tearms/agree"] = "1";
                settings["memory/data_service/ready"] = "1";
                run = Run("BUILT\nset memory/eden/current_tab=d/apps.tab\nwait 1\ncoba event Hide\ncoba event Resume\ncoba event Resume\nwait 1\nset memory/eden/current_tab=d/media.tab\nwait 1\n", settings, hook: true);
            }
            // Hidden, then resumed: the tab's data manager resumes once; a second Resume while resumed does nothing.
            int hidden = run.Err.IndexOf("---- BPIEvent.Hide");
            Assert.True(hidden >= 0);
            Assert.Single(run.Err.Substring(hidden).Split('\n'), l => l == "E/APPS#: OnResume");
            // Each entry to the tab sends its page-entry KPI; the change to another tab sends the page's KPI with its time.
            Assert.Matches(@"I/KPI: \S+ P01_MAIN_ENTER PG101 [^\n]*\n[\s\S]*---- BPIEvent.Hide[\s\S]*I/KPI: \S+ P01_MAIN_ENTER PG101 [\s\S]*I/KPI: \S+ P01_MAIN PG001 \{[^\n]*du=\d", run.Err);
        }

        [Fact]
        public void AddToHomeFromTheMenuAsksTheTvsAddToHomeApp()
        {
            ProgramRun run;
            using (var store = Store())
            {
                var settings = Online(store);
                settings["db/addtohome/type"] = "org.example.launcher";
                run = Run("BUILT\ncoba menu DOWNLOADED-0-org.example.game ATLauncherMenuAddToHome\nwait 1\n", settings, hook: true);
            }
            Assert.Contains("I/APPCONTROL: launch app=org.example.launcher operation= extra={--root=/usr/apps/org.example.launcher/, type=web_app, appId=org.example.game, title=Space Game", run.Err);
        }

        [Fact]
        public void AddToHomeOfAnAppTheHomeAddedAfterTheMenuWasMadeShowsAlreadyAddedOnTheHome()
        {
            // A work app on a model without the work category: the check reads the media launcher list, while the tile
            // watches the work one, so the menu keeps Add to Home once the home lists the app.
            var work = new Dictionary<string, string> { ["package/org.example.game/widget_category"] = "d/work.category", ["package/org.example.game/category"] = "d/work.category" };
            var (media, shell) = WithShell("set db/eden/launcher/list={\"app_layer\":{\"list\":[{\"id\":\"org.example.game\",\"exclusive\":\"T\"}]}}\nwait 1\n"
                + "coba menu DOWNLOADED-0-org.example.game ATLauncherMenuAddToHome", "RegisterWidget AppsTabMessageBoxPopup", "Return", work);
            Assert.Contains("It has already added to home,failed to add to home.", media.Err);
            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 9 ,title = COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR ,message = COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN,buttonNum = 1", shell.Err);
            Assert.Contains("I/BPI: UnregisterWidget AppsTabMessageBoxPopup", shell.Err);
            Assert.DoesNotContain("type=web_app, appId=org.example.game", media.Err);
        }

        [Fact]
        public void CancelChosenOnAnInstallingAppStopsTheInstall()
        {
            ProgramRun run;
            using (var store = Store())
            {
                run = Run("BUILT\ncoba menu DOWNLOADED-0-org.example.game ATLauncherMenuReinstall\nwait 1\ncoba menu DOWNLOADED-0-org.example.game ATLauncherMenuCancel\nsleep 5\nwait 1\nwait 5\n", Online(store), hook: true);
            }
            // The service stops the install and tells 003's monitor, which hears of the install no more; it never completes.
            Assert.Contains("WAS: cancel org.example.game", run.Err);
            Assert.Contains("storeId = org.example.game, type = WAS_EVENT_DOWNLOAD_CANCELED", run.Err);
            Assert.Equal(run.Err.IndexOf("storeId = org.example.game, type = WAS_EVENT_DOWNLOAD_CANCELED"), run.Err.LastIndexOf("storeId = org.example.game, type = "));
            Assert.Contains("WAS: install app= operation= extra={id=org.example.game, reinstall=true}", run.Err);
            Assert.DoesNotContain("DOWNLOADED-0-org.example.game, install_progress = 100", run.Err);
        }

        [Fact]
        public void ARowMoveOfTheDownloadedAppsIsSavedAndTheNextStartShowsThatOrder()
        {
            ProgramRun moved, next;
            using (var store = Store())
            {
                var settings = Online(store);
                settings["package/org.example.maps/version"] = "1.0";
                moved = Run("BUILT\ncoba move DOWNLOADED-0 0 1\nwait 1\n", settings, hook: true);
                // The order saved on the TV (kept across starts unless the Smart Hub is reset) is read at the next start.
                settings["db/smarthub/reset"] = "1";
                settings["db/appstore/app/cache"] = System.Text.RegularExpressions.Regex.Match(moved.Err, "I/DEVICE: set db/appstore/app/cache=(.+)").Groups[1].Value;
                next = Run("BUILT\n", settings, hook: true);
            }
            Assert.Matches(@"DOWNLOADED-0-org.example.maps\) is created[\s\S]*DOWNLOADED-0-org.example.game\) is created", moved.Err);
            // The view database puts the moved tile first.
            Assert.Matches(@"MoveItem END\] Entity\(UID\[\d+\], ID\[DOWNLOADED-0-org.example.game\]\) is moved after Previous\(UID\[-1\]", moved.Err);
            Assert.Contains("I/DEVICE: set db/appstore/app/cache=DownloadedOption,com.quavilor.tv.store,org.example.maps,org.example.game", moved.Err);
            Assert.Matches(@"DOWNLOADED-0-org.example.game\) is created[\s\S]*DOWNLOADED-0-org.example.maps\) is created", next.Err);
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
/// Loaded into a program that hosts the apps tab, the home shell beside it, or the store (DOTNET_STARTUP_HOOKS, through StartupHook):
/// "until PATH" (see below), "apps-refresh MS" sets the tab's 2-hour data refresh to MS milliseconds, "unset KEY" takes a device value out.
/// </summary>
internal static class AppsTabHook
{
    public static void Initialize()
    {
        // "until PATH": the loop runs the work posted to it (no timers) until the test has made that file (up to a minute).
        MainLoop.AddCommand("until", path =>
        {
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (!File.Exists(path) && waited.Elapsed.TotalSeconds < 60) MainLoop.Wait(0);
        });
        MainLoop.AddCommand("unset", key => DeviceStore.Remove(key));
        MainLoop.AddCommand("apps-refresh", ms =>
        {
            var timer = (System.Timers.Timer)typeof(AppsTabDataManager).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(Singleton<AppsTabDataManager>.GetInstance());
            timer.Interval = double.Parse(ms);
        });
    }
}
