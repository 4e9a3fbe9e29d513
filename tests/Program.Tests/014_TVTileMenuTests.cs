using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The menus on the home's tiles, from the home shell's start (014) beside Home Media (025, with the apps tab 009 and
    /// 004's tiles): the menu item chosen on the home reaches Home Media's view database (005) over IPC.
    /// </summary>
    [Collection("Home")]
    public class HomeTileMenuTests
    {
        private static readonly Dictionary<string, string> Game = new Dictionary<string, string> { ["package/org.example.game/version"] = "1.0", ["package/org.example.game/title"] = "Space Game" };

        [Fact]
        public void ReinstallChosenOnADownloadedAppsTileShowsTheInstallsProgressOnTheTileThenEndsIt()
        {
            using var store = HomeTiles.Store();
            // The menu's fourth item (Reinstall); the shell then stays up (60 waits, half a second or more each) while Home
            // Media runs the install on its loop's clock and writes the tile's progress.
            HomeTiles home = HomeTiles.Start(store, Game, "DOWNLOADED-0-DownloadedOption",
                "wait 1\nwait 1\nwait 1\nhold Return 2\nwait 1\nDown\nDown\nDown\nDown\nReturn\n" + string.Concat(Enumerable.Repeat("wait 1\n", 60)),
                "E/FSLOG: DBReset: com.quavilor.tv.home.media", "wait 1\nwait 8\nwait 8\nwait 1\n");
            Assert.Contains("menuIndex=3, KEY_SECOND_PARAM=DOWNLOADED-0-org.example.game}", home.Media.Err);
            Assert.Contains("WAS: install app= operation= extra={id=org.example.game, reinstall=true}", home.Media.Err);
            // 003's monitor takes the service's events; the tile's progress, then its end once installed.
            int progress = home.Media.Err.IndexOf("UpdateTileProperty InstanceID = DOWNLOADED-0-org.example.game, install_progress = 50");
            Assert.True(progress > 0, home.Media.Err);
            Assert.Contains("UpdateTileProperty InstanceID = DOWNLOADED-0-org.example.game, install_progress = -1", home.Media.Err.Substring(progress));
            // 004's tile on the home draws the progress circle at a value between start and end.
            Assert.Matches(@"I/VPAT#: progressV :[1-9]\d?\nE/VPAT#: CreateProgress", home.Shell.Err);
        }

        [Fact]
        public void HomeMediasRowMoveAfterTheHomeIsShownIsRedrawnWithTheFocusKeptOnItsTile()
        {
            using var store = HomeTiles.Store();
            // From a plain start (Home Media's changes queued before the shell listened come in first), Home Media moves
            // the row's second tile (the store) behind its option tile once the shell is up: the row is drawn again in
            // that order, and Return then goes to the tile the focus was on, the first row's first tile.
            HomeTiles home = HomeTiles.Start(store, Game, "DOWNLOADED-0-org.example.game", "wait 1\nReturn\nwait 1\n",
                "ResetViews data=[[DOWNLOADED-0-org.example.game, DOWNLOADED-0-DownloadedOption, DOWNLOADED-0-com.quavilor.tv.store]]", "coba move DOWNLOADED-0 1 2\nwait 1\nwait 1\nwait 1\nwait 1\n");
            Assert.Matches("ViewPluginWrapper_DOWNLOADED-0-org.example.game\" shown\n(.*\n){7}.*EmptyTileView shown\n.*ViewPluginWrapper_DOWNLOADED-0-com.quavilor.tv.store\" shown", home.Shell.Out);
            int redrawn = home.Shell.Err.IndexOf("ResetViews data=[[DOWNLOADED-0-org.example.game, DOWNLOADED-0-DownloadedOption");
            Assert.True(redrawn > 0, home.Shell.Err);
            Assert.Contains("E/VPAT#: OnSelected VPATDownloadaedAppTile - DOWNLOADED-0-org.example.game", home.Shell.Err.Substring(redrawn));
        }

        [Fact]
        public void ReturnHeldOnAnInstalledAppOpensItsLauncherMenuAndTheChosenItemReachesHomeMedia()
        {
            using var store = HomeTiles.Store();
            // The shell's input starts once Home Media's calls sent before it listened come in (its database read again,
            // then each row's change, taken in the waits); the focus stays on the first row's first tile, the installed
            // app, across the rows drawn again.
            HomeTiles home = HomeTiles.Start(store, Game, "DOWNLOADED-0-DownloadedOption",
                "wait 1\nwait 1\nwait 1\nhold Return 2\nwait 1\nDown\nReturn\nwait 1\nwait 1\n",
                "E/FSLOG: DBReset: com.quavilor.tv.home.media");
            Assert.Contains("Card name=\"AppsTab_Downloaded_Card\" shown", home.Shell.Out);
            int press = home.Shell.Err.IndexOf("I/FSLOG: Tick in longPressTimer (Return key)");
            Assert.True(press > 0, home.Shell.Err);
            Assert.Contains("I/FSLOG: LauncherMenu.ShowMenu\nI/FSLOG: listCount : 5", home.Shell.Err.Substring(press));
            int menu = home.Media.Err.IndexOf("I/IPC: call DGB_STUB OnMenuSelected from com.quavilor.tv.csfs {KEY_FIRST_PARAM=");
            Assert.True(menu > 0, home.Media.Err);
            Assert.Contains("menuIndex=0, KEY_SECOND_PARAM=DOWNLOADED-0-org.example.game}", home.Media.Err.Substring(menu));
            Assert.Contains("E/APPS#: AddToHome, appId: org.example.game", home.Media.Err.Substring(menu));
        }
    }
}
