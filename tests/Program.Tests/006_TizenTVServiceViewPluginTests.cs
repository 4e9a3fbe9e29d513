using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using SQLite;
using Tizen.TV.Service.CoBA.BPI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 006: the home's tiles from the home shell's start (014, beside the sidebar 011). Home Media's view database is
    /// written as data before the shell starts, as 005 writes it: the media category's tab, a category row and its
    /// content row, whose entities are of 006's class ids (component id "Class@instance"), then db_ready. Such a
    /// database stands for the media category's own package. The first tile of the row takes the focus; Right moves it on.
    /// </summary>
    [Collection("Home")]
    public class HomeTileViewPluginTests
    {
        /// <summary>The home in full screen (its own app id), on a device of a known year.</summary>
        private static readonly Dictionary<string, string> FullScreen = new Dictionary<string, string>
        {
            ["systeminfo/tizen_year"] = "9",
            ["memory/appfw/current_fullscreen_appid"] = "com.quavilor.tv.csfs",
            ["HOME_ID"] = "com.quavilor.tv.csfs",
        };

        private const string Channel = "{\"title\":\"Sport\",\"extension\":{\"source_type\":0,\"action_type\":\"TunnerRequest\",\"action_play_url\":\"1001\"}}";
        private const string Radio = "{\"title\":\"Radio\",\"stored_id\":\"org.my.radio\",\"focused_icon\":\"/tmp/f.png\",\"unfocused_icon\":\"/tmp/u.png\"}";
        private const string Setup = "{\"title\":\"Set up your TV\",\"subtitle\":\"Connect\",\"extension\":{\"btn_text\":\"Scan now\"}}";

        /// <summary>What the shell sent to Home Media's stub (DGB_STUB) in the last run.</summary>
        private static string ToMedia;

        /// <summary>Writes Home Media's view database with these tiles in one row, then runs the sidebar and the shell.</summary>
        private static ProgramRun Home(string input, Dictionary<string, string> settings, params (string ComponentId, string UiJson)[] tiles)
        {
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", "wait 1\n", null);
            string folder = HomeRun.Folder("com.quavilor.tv.home.media");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder + "shared/trusted");
            using (var db = new SQLiteConnection(folder + "shared/trusted/sqlite.db"))
            {
                db.CreateTable<TableEntity>();
                db.CreateTable<TableElement>();
                db.CreateTable<TableMenuItem>();
                int Add(int parent, string id, string uiJson)
                {
                    var row = new TableEntity { parentUID = parent, entityID = id, componentID = id, visible = true, elementCount = uiJson == null ? 0 : 1, UIJson = uiJson };
                    db.Insert(row);
                    if (uiJson != null)
                    {
                        var element = new TableElement { entityUID = row.UID, UIJson = uiJson };
                        db.Insert(element);
                        row.childElementList = element.UID.ToString();
                        db.Update(row);
                    }
                    if (parent != 0)
                    {
                        var up = db.Find<TableEntity>(parent);
                        up.childEntityList = string.IsNullOrEmpty(up.childEntityList) ? row.UID.ToString() : up.childEntityList + "_" + row.UID;
                        db.Update(up);
                    }
                    return row.UID;
                }
                int root = Add(0, "s/firstscreen", "{\"title\":\"Home Media Business\",\"type\":\"Config\",\"hide_priority\":\"window\"}");
                int tab = Add(Add(root, "d/media.category", null), "d/apps.tab", "{\"title\":\"Apps\",\"type\":\"MultiTab\"}");
                int row = Add(Add(tab, "row", "{\"type\":\"CategoryLayer\",\"title\":\"Row\"}"), "row-0", "{\"type\":\"ContentLayer\",\"title\":\"\"}");
                foreach (var (componentId, uiJson) in tiles) Add(row, componentId, uiJson);
            }
            File.WriteAllText(folder + "shared/trusted/db_ready", "");
            File.WriteAllText("/run/.wm_ready", "");
            var all = new Dictionary<string, string> { ["db/home/firstscreen_mode"] = "1" };
            foreach (string line in HomeRun.ShellSettings.Split('\n')) all[line.Split('=')[0]] = line.Split('=')[1];
            foreach (var pair in settings ?? new Dictionary<string, string>()) all[pair.Key] = pair.Value;
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // Home Media's stub: what the shell sends the media category's package.
            var sent = new List<string>();
            using var listener = HomeRun.Stub(Path.Combine(ipc, "com.quavilor.tv.home.media", "DGB_STUB"), sent);
            var run = ProgramRun.Start("014_TV", "com.quavilor.tv.csfs", new string[0], input, all, environment: new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc });
            Thread.Sleep(300);
            lock (sent) ToMedia = string.Join("\n", sent);
            Directory.Delete(ipc, true);
            return run;
        }

        [Fact]
        public void EachClassIdInTheDatabaseIsDrawnByItsTileAndAnUnknownOneAsTheEmptyTile()
        {
            var run = Home("wait 1\nwait 1\n", null, ("WebAppLauncher@org.my.radio", Radio), ("HomeVideoPreview@sport", Channel), ("SetupPreview@setup", Setup), ("NoSuchTileClass@x", "{\"title\":\"X\"}"));
            Assert.Matches("ViewPluginWrapper_WebAppLauncher@org.my.radio\" shown\n *ImageBox name=\"imagebox\" url=\"/tmp/[fu].png\" shown\n"
                + " *ViewPluginWrapper name=\"ViewPluginWrapper_HomeVideoPreview@sport\" shown\n *ImageTileBasic url=\"\" shown\n *MediaComponent name=\"Media_Unlock\" shown\n"
                + " *ViewPluginWrapper name=\"ViewPluginWrapper_SetupPreview@setup\" shown\n", run.Out);
            Assert.Matches("TextBox text=\"Set up your TV\" shown\n.*TextBox text=\"Connect\" shown\n.*Layout name=\"buttonLayout\" shown\n.*ButtonBasicText text=\"Scan now\" shown\n *EmptyTileView shown\n", run.Out);
        }

        [Fact]
        public void TheFocusedLiveTilePlaysItsChannelInTheTvPreviewWherePigAutoPlayIsSupportedOnly()
        {
            var supported = new Dictionary<string, string>(FullScreen) { ["systeminfo/com.quavilor/featureconf/eden.pig_autoplay_support"] = "true" };
            // Back on the home by the smart hub key, the tile plays again and takes the keys: Right (the row's end), then Left.
            // Then back by a plain resume (another app over the home, then gone): Right and Return tune the channel tile.
            var run = Home("wait 1\nwait 1\nRight\nwait 3\npause\nlaunch entry_point=smarthub_key\nresume\nwait 1\nRight\nLeft\nwait 1\npause\nresume\nwait 1\nRight\nReturn\nwait 1\n", supported, ("WebAppLauncher@org.my.radio", Radio), ("HomeVideoPreview@sport", Channel));
            Assert.Contains("I/DEVICE: set tvservice/preview_source=0\nI/DEVICE: set tvservice/preview_service_id=1001", run.Err);
            string resumed = run.Err.Substring(run.Err.IndexOf("I/FSLOG: NUIApp.OnResume - START", run.Err.IndexOf("I/FSLOG: NUIApp.OnPause - START")));
            Assert.Matches("(?s)preview_service_id=1001\n.*Key: Right ,.*Key: Left ,.*Current Focus Tile change : HomeVideoPreview@sport -> WebAppLauncher@org.my.radio\n", resumed);
            resumed = resumed.Substring(resumed.IndexOf("I/FSLOG: NUIApp.OnResume - START", resumed.IndexOf("I/FSLOG: NUIApp.OnPause - START")));
            Assert.Matches("(?s)PausedWithShow\\[T\\].*Key: Right ,.*Key: Return ,.*APPCONTROL: launch app=org.tizen.tv-viewer .*change_source_with_svcid=1001", resumed);

            run = Home("wait 1\nwait 1\nRight\nwait 3\n", FullScreen, ("WebAppLauncher@org.my.radio", Radio), ("HomeVideoPreview@sport", Channel));
            Assert.Contains("Skip AutoPlay", run.Err);
            Assert.DoesNotContain("tvservice/preview_service_id", run.Err);
        }

        [Fact]
        public void ReturnOnAChannelTileTunesTheTvViewerToIt()
        {
            var run = Home("wait 1\nwait 1\nRight\nReturn\nwait 1\n", FullScreen, ("WebAppLauncher@org.my.radio", Radio), ("HomeVideoPreview@sport", Channel));
            Assert.Matches("APPCONTROL: launch app=org.tizen.tv-viewer .*change_source=0, .*change_source_with_svcid=1001", run.Err);
        }

        [Fact]
        public void TheVirtualScreenTileIsDrawnAndTheBannerTileFocusedPlaysItsVideo()
        {
            // No recent app runs: the screen tile keeps its thumbnail over its (hidden) virtual screen. Right focuses the
            // banner, whose video plays in its media component, under its button.
            var run = Home("wait 1\nwait 1\nRight\nwait 1\n", FullScreen, ("VirtualScreenView@recent", "{\"title\":\"Recent app\"}"),
                ("TopBannerImmersiveView@movie", "{\"title\":\"Movie\",\"unfocused_icon\":\"/tmp/b.png\",\"extension\":{\"videoUrl\":\"file:///tmp/movie.mp4\",\"button_text\":\"Watch\"}}"));
            Assert.Contains("I/FSLOG: Alloc virtual screen id ", run.Err);
            Assert.Contains("TextBox name=\"EdenVSTextBox\" text=\"Recent app\" shown\n                          VirtualScreenComponent name=\"EdenVSComponent\" hidden\n"
                + "                      ViewPluginWrapper name=\"ViewPluginWrapper_TopBannerImmersiveView@movie\" shown\n", run.Out);
            Assert.Contains("I/FSLOG: video state: Ready", run.Err.Substring(run.Err.IndexOf("Key: Right")));
            Assert.DoesNotContain("StartMediaContent", run.Err.Substring(0, run.Err.IndexOf("Key: Right")));
            Assert.Matches("MediaComponent name=\"mediaComponent\" shown\n *VideoCanvasView shown\n", run.Out);
            Assert.Contains("ButtonBasicText name=\"button\" text=\"Watch\" shown", run.Out);

            // The smart hub key over a recent app that the model's policy supports (the app before the home, installed,
            // running): the screen tile plays it.
            var recent = new Dictionary<string, string>(FullScreen)
            {
                ["memory/appfw/previous_fullscreen_appid"] = "org.example.app", ["systeminfo/com.quavilor/featureconf/home.recent_app_policy"] = "1",
                ["package/org.example.app/version"] = "1.0", ["app/org.example.app/running"] = "true", ["app/org.example.app/pid"] = "4321",
                ["app/com.quavilor.tv.home.media/running"] = "true",
            };
            run = Home("wait 1\npause\nwait 1\nlaunch entry_point=smarthub_key caller=org.example.app\nresume\nwait 1\n", recent,
                ("VirtualScreenView@recent", "{\"title\":\"Recent app\",\"extension\":{\"app_id\":\"org.example.app\"}}"));
            Assert.Contains("I/VIRTUALSCREEN: assign pid=4321 screen=", run.Err.Substring(run.Err.IndexOf("isSmartHubKey. focus to page")));
            Assert.Contains("VirtualScreenComponent name=\"EdenVSComponent\" shown", run.Out);
        }

        [Fact]
        public void ReturnOnALauncherTileLaunchesItsApp()
        {
            var run = Home("wait 1\nwait 1\nRight\nReturn\nwait 1\n", null, ("HomeVideoPreview@sport", Channel), ("WebAppLauncher@org.my.radio", Radio));
            Assert.Contains("I/APPCONTROL: launch app=org.my.radio operation=http://tizen.org/appcontrol/operation/default", run.Err);
        }

        [Fact]
        public void ASetupTileChosenHandsItsSelectionToHomeMedia()
        {
            // The setup tile has no selection of its own: its entity's, sent to the media category's package.
            var run = Home("wait 1\nwait 1\nRight\nReturn\nwait 1\n", null, ("WebAppLauncher@org.my.radio", Radio), ("SetupPreview@setup", Setup));
            Assert.Contains("ButtonBasicText text=\"Scan now\" shown", run.Out);
            Assert.Contains("\"call\":\"OnSelected\"", ToMedia);
            Assert.Contains("SetupPreview", ToMedia);
        }
    }
}
