using System.Collections.Generic;
using System.IO;
using SearchServer;
using Tizen.TV.Service.AppsCommon;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 004's tiles from the home shell's start (014, with 004 in its folder) on the apps tab's entities that Home Media
    /// (025, with 009) writes; what is chosen on the home goes to Home Media, which acts on it.
    /// </summary>
    [Collection("Home")]
    public class AppsTabTilesFromHomeTests
    {
        /// <summary>
        /// Device settings that make org.example.game an installed package, version 1.0, titled
        /// Space Game; tests copy this dictionary when they need more keys.
        /// </summary>
        private static readonly Dictionary<string, string> Game = new Dictionary<string, string> { ["package/org.example.game/version"] = "1.0", ["package/org.example.game/title"] = "Space Game" };

        /// <summary>From a plain start, the shell's input comes once Home Media's changes queued before it listened (the
        /// settings row's the last) are drawn.</summary>
        private const string Settled = "I/FSLOG: Update [SETTING-0][ChildCount-";

        /// <summary>
        /// Runs one home with the default store and Game. The store is disposed when this method
        /// returns, so it serves only during HomeTiles.Start, and anything the run asks of the
        /// store has to happen inside that call.
        /// </summary>
        private static HomeTiles Start(string tile, string shellInput)
        {
            using var store = HomeTiles.Store();
            return HomeTiles.Start(store, Game, tile, shellInput);
        }

        [Fact]
        public void TheHomeLoadsTheEightTilesWithAppsCommonAndTheStoresTextsAndTheirServiceCommands()
        {
            // The script waits, sends the service command key=value to VPATPromotionTile, and
            // waits again.
            HomeTiles home = Start("DOWNLOADED-0-org.example.game", "wait 1\nservice VPATPromotionTile key=value\nwait 1\n");
            foreach (string id in new[] { "VPATTileView", "VPATAppContentTile", "VPATDownloadaedAppTile", "VPATGroupContentTile", "VPATGenreContentTile", "VPATSettingOptionTile", "VPATPreviewGuide", "VPATPromotionTile" })
            {
                // Each of the eight tile plug-ins must log its add with version 3 and Pass; the
                // ids are compared exactly as they are logged.
                Assert.Contains("E/VPAT#: [AppsTab] Add :" + id + ", version :3 Pass", home.Shell.Err);
            }
            Assert.Contains("storeResourceType is not null.", home.Shell.Err);
            // No plug-in may log an exception while loading, and the service command must then
            // reach the promotion tile.
            Assert.DoesNotContain("E/VPAT#: exception", home.Shell.Err);
            Assert.Contains("Command :VPATPromotionTile", home.Shell.Err);
        }

        [Fact]
        public void TheHomeDrawsTheInstalledAppsTileAndChoosingItLaunchesTheApp()
        {
            // After Return, the tile must appear as a ViewPluginWrapper named after its tile id,
            // with the downloaded-app card directly inside it, because the indentation is part of
            // the match. Home Media, not the shell, must log the launch.
            HomeTiles home = Start("DOWNLOADED-0-org.example.game", "wait 1\nReturn\nwait 1\nwait 1\n");
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_DOWNLOADED-0-org.example.game\" shown\n                        Card name=\"AppsTab_Downloaded_Card\" shown", home.Shell.Out);
            Assert.Contains("I/APPCONTROL: launch app=org.example.game", home.Media.Err);
        }

        [Fact]
        public void TheHomeDrawsTheStoresGenreRowWithTheGenreImageCachedAndAGenreChosenOpensItInTheStore()
        {
            // The cached genre image is deleted first, so the file checked below can only have
            // been written by this run.
            if (File.Exists(AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png")) File.Delete(AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png");
            // The second JSON is served as a cached file, and its content PNGDATA is what must
            // land at the local image path.
            using var store = HomeTiles.Store("{\"store_row\":{\"id\":\"GENRE\",\"title\":\"Genres\"}}", "{\"file_path\":\"/genre/games.png\",\"file_content\":\"PNGDATA\"}");
            HomeTiles home = HomeTiles.Start(store, Game, "GENRE-0-Games", "wait 1\nReturn\nwait 1\nwait 1\nwait 1\n");
            // The Video genre tile still takes its image straight from the store's URL, while the
            // games tile shows the local copy.
            Assert.Contains("ImageBox name=\"1-2-1\" url=\"" + store.Url + "/genre/video.png\" shown\n                              Layout name=\"1-2-2\" shown\n                                TextBox name=\"1-2-2-1\" text=\"Video\"", home.Shell.Out);
            Assert.Contains("ImageBox name=\"1-2-1\" url=\"" + AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png\" shown", home.Shell.Out);
            Assert.Equal("PNGDATA", File.ReadAllText(AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png"));
            // Choosing a genre opens the store with category_Type=GENRE and the Video genre as
            // category_id.
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=group, category_Type=GENRE, category_id=Video", home.Media.Err);
        }

        [Fact]
        public void TheHomeDrawsTheStoresGroupContentRowAndAGroupChosenOpensItInTheStore()
        {
            using var store = HomeTiles.Store("{\"store_row\":{\"id\":\"GROUPCONTENT\",\"title\":\"Collections\"}}");
            HomeTiles home = HomeTiles.Start(store, Game, "GROUPCONTENT-0-trend", "wait 1\nwait 1\nReturn\nwait 1\n");
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_GROUPCONTENT-0-trend\" shown\n"
                + "                        ImageTileBottom name=\"AppsTab_GroupContent_ImageTile\" text=\"Trending\" url=\"http://127.0.0.1:1/sky.png\" shown", home.Shell.Out);
            // Choosing it opens the store with category_Type=CATEGORY and trend, the last part of
            // the tile id, as category_id.
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=group, category_Type=CATEGORY, category_id=trend", home.Media.Err);
        }

        [Fact]
        public void DownThroughTheRowsReachesTheSettingsRowWhoseOptionTilePlaysItsIconWhileFocused()
        {
            // Passing Settled holds the script until the settings row has been drawn, so the four
            // Downs start from the first layer.
            using var store = HomeTiles.Store();
            // Below the installed apps, the store's three category rows, then the settings row.
            HomeTiles home = HomeTiles.Start(store, Game, "SETTING-0-0", "wait 1\nDown\nDown\nDown\nDown\nwait 1\n", Settled);
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_SETTING-0-0\" shown\n"
                + "                        ImageTileBottom name=\"AppsTab_SettingOption_imageTile\" text=\"TV_SID_APPS_CDSEP_APP_SETTINGS\"", home.Shell.Out);
            // The settings icon is a frame image loaded from a JSON file in the store app's shared
            // images.
            Assert.Contains("FrameImageBox name=\"AppsSetting-Icon\" url=\"/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/apps_icon_appsettings.json\" shown", home.Shell.Out);
            // The focus log is searched only after the point where focus reaches layerIndex 4 of
            // 6, which is four Downs from index 0, so a focus event from earlier cannot satisfy
            // it. The whole error log is the failure message.
            int settings = home.Shell.Err.IndexOf("I/FSLOG: layer count = 6, layerIndex=4");
            Assert.True(settings > 0, home.Shell.Err);
            Assert.Contains("E/VPAT#: OnFocused VPATSettingOptionTile - SETTING-0-0\nE/VPAT#: OnFocused - TotalFrameCount", home.Shell.Err.Substring(settings));
        }

        [Fact]
        public void AnInstalledAppWithAnUpdateOutShowsTheUpdateBadgeAndALockedAppTheLockBadgeWithTheParentalLockOn()
        {
            using var store = HomeTiles.Store();
            // Three settings are added on top of Game: the game needs an update, the store app is
            // locked, and the parental lock is on, which the lock badge needs.
            var settings = new Dictionary<string, string>(Game)
            {
                ["package/org.example.game/is_need_update"] = "true", ["package/com.quavilor.tv.store/is_lock"] = "true", ["db/setting/parental/lock"] = "true",
            };
            HomeTiles home = HomeTiles.Start(store, settings, "SETTING-0-0", "wait 1\n", Settled);
            // (.*\n){5} puts the badge on the sixth line below the wrapper line, inside that
            // tile's own subtree; the update badge goes with the game and the lock badge with the
            // store app.
            Assert.Matches("ViewPluginWrapper_DOWNLOADED-0-org.example.game\" shown\n(.*\n){5}.*InfoTray name=\"IconInfoTray\" url=\"[^\"]*/i_icon_thumbnailinfo_update.png\" shown", home.Shell.Out);
            Assert.Matches("ViewPluginWrapper_DOWNLOADED-0-com.quavilor.tv.store\" shown\n(.*\n){5}.*InfoTray name=\"IconInfoTray\" url=\"[^\"]*/i_icon_thumbnailinfo_lock.png\" shown", home.Shell.Out);
        }

        [Fact]
        public void TheStoresBenefitRowShowsItsPromotionTileAndChosenItOpensThePromotionAppInTheStore()
        {
            // One promotion item for the benefit row: its promId P1 becomes the last part of the
            // tile id, and its bigImage rather than its thumbnail is the card's image.
            using var store = HomeTiles.Store("{\"store_row\":{\"id\":\"BENEFIT_FOR_YOU\",\"title\":\"Benefits\",\"items\":[{\"appId\":\"org.example.game\",\"promId\":\"P1\",\"title\":\"Half price\","
                + "\"thumbnail\":\"http://127.0.0.1:1/p1.png\",\"bigImage\":\"http://127.0.0.1:1/p1big.png\",\"description\":\"Half price on the game\",\"limitAge\":\"0\",\"startDate\":\"2026-01-01 00:00:00\",\"endDate\":\"2099-12-31 23:59:59\"}]}}");
            HomeTiles home = HomeTiles.Start(store, Game, "SETTING-0-0", "wait 1\nReturn\nwait 1\n", Settled);
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_BENEFIT_FOR_YOU-0-P1\" shown\n                        RoundedCard name=\"AppsTab_Promotion_Card\" shown\n"
                + "                          HorizontalCardPreset shown\n                            Layout name=\"1-2\" shown\n                              ImageBox name=\"1-2-1\" url=\"http://127.0.0.1:1/p1big.png\" shown", home.Shell.Out);
            // The promotion app is not installed: its page in the store.
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=detail, widget_id=com.quavilor.tv.promotion", home.Media.Err);
        }

        [Fact]
        public void OfflineWithTheTermsNotAgreedTheHomeShowsThePreviewGuideWhoseButtonOpensTheTerms()
        {
            // A null store runs without the store server. With the terms not agreed, the home
            // shows only the preview guide and no installed-app tiles, and Return on its button
            // makes Home Media launch the disclaimer app.
            HomeTiles home = HomeTiles.Start(null, new Dictionary<string, string>(Game) { ["disclaimer/agreed"] = "false" }, "ATLIVETVBANNER-0Tile-0", "wait 1\nReturn\nwait 1\n");
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_ATLIVETVBANNER-0Tile-0\" shown\n                        Layout name=\"AppsTab_PreviewGuide\" shown\n"
                + "                          TextBox name=\"AppsTab_PreviewGuide_Title\" text=\"COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN\" shown\n"
                + "                          ButtonBasicText name=\"AppsTab_PreviewGuide_Button\" text=\"COM_TV_SID_LOGIN_SIGN_IN\" shown", home.Shell.Out);
            Assert.DoesNotContain("ViewPluginWrapper_DOWNLOADED", home.Shell.Out);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.smarthub-disclaimer", home.Media.Err);
        }
    }
}
