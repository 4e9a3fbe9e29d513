using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SearchServer;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.Tv.App.CoBA.Components;
using Xunit;
using Component = Tizen.TV.Service.CoBA.Core.Component;

namespace Program.Tests
{
    /// <summary>
    /// 004: the apps tab's tile view plug-ins. The view-plug-in host's loader loads the plug-in DLL from the
    /// program's folder and calls its factory; each tile is the plug-in the host makes for an apps tab (009) tile
    /// entity, whose data is the tile data the apps tab's data side (003) builds.
    /// </summary>
    [Collection("Host")]
    public class AppsTabViewPluginTests
    {
        private static string loadLog;

        private static string Capture(Dictionary<string, string> settings, Action act)
        {
            var log = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(TextWriter.Synchronized(log));
            try
            {
                DeviceStore.Load();
                DeviceStore.Set("disclaimer/agreed", "true");
                foreach (var pair in settings) DeviceStore.Set(pair.Key, pair.Value);
                if (loadLog == null)
                {
                    // The store is installed (its texts are in its shared/res) and the menu language is English.
                    DeviceStore.Set("package/com.quavilor.tv.store/version", "1.0");
                    DeviceStore.Set("systemsettings/LocaleLanguage", "en_US.UTF-8");
                    var loading = new StringWriter();
                    Console.SetError(TextWriter.Synchronized(loading));
                    Tizen.TV.Service.ViewPlugin.Common.ViewPlugin.Initialize("com.quavilor.tv.csfs", null, true);
                    loadLog = loading.ToString();
                    Console.SetError(TextWriter.Synchronized(log));
                }
                act();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        /// <summary>The apps tab's tile for the data, and the plug-in the host draws it with.</summary>
        private static (Component tile, ViewPluginBase plugin, FluxView view) Show(TileData data)
        {
            PreviewManager.GetInstance().Set(data.InstanceID, data.getUIJson(), false);
            Component tile = CompATCategoryTile.Alloc(null, data.InstanceID);
            tile.Run();
            var view = new FluxView();
            Window.Instance.GetDefaultLayer().Add(view);
            ViewPluginBase plugin = ViewPluginManager.GetInstance().Create(null, tile, view, 38, false);
            return (tile, plugin, view);
        }

        private static void Refresh((Component tile, ViewPluginBase plugin, FluxView view) shown, TileData data)
        {
            PreviewManager.GetInstance().Set(data.InstanceID, data.getUIJson(), false);
            shown.tile.Run();
            ViewPluginManager.GetInstance().Update(null, shown.plugin, shown.tile, false);
        }

        private static T Find<T>(FluxView view, string name) where T : class => view.FindChildByName(name) as T;

        [Fact]
        public void ASettingOptionTilePlaysItsIconWhileFocused()
        {
            FrameImageBox icon = null;
            ImageTileBottom tileView = null;
            (int, int) focusedRange = default;
            Capture(new Dictionary<string, string>(), () =>
            {
                var data = new TileData { type = "VPATSettingOptionTile", title = "Auto update", subtitle = "On", extra_app_id = "SETTING_AppsAutoUpdate", focused_icon = "/opt/usr/apps/icons/apps_icon_update.json" };
                data.InstanceID = "SETTING-0-SETTING_AppsAutoUpdate";
                var shown = Show(data);
                tileView = Find<ImageTileBottom>(shown.view, "AppsTab_SettingOption_imageTile");
                icon = Find<FrameImageBox>(shown.view, "AppsSetting-Icon");
                ViewPluginManager.GetInstance().SetFocus(shown.plugin, "default", true);
                focusedRange = (icon.MinFrame, icon.MaxFrame);
                ViewPluginManager.GetInstance().SetFocus(shown.plugin, "none", true);
            });
            Assert.Equal(("Auto update", "On"), (tileView.MainText, tileView.SubText1));
            Assert.Equal("/opt/usr/apps/icons/apps_icon_update.json", icon.JsonFilePath);
            Assert.Equal((1, 60), focusedRange);
            Assert.Equal((0, 0), (icon.MinFrame, icon.MaxFrame));
        }

        [Fact]
        public void ADownloadingAppTileShowsTheProgressOfTheInstallEventsThenItsBadges()
        {
            (Component tile, ViewPluginBase plugin, FluxView view) shown = default;
            ProgressCircle circle = null;
            int shownValue = -2;
            Capture(new Dictionary<string, string>(), () =>
            {
                var data = new TileData { type = "VPATDownloadaedAppTile", title = "Music", extra_app_id = "org.example.music", focused_icon = "/tmp/music.png" };
                data.InstanceID = "RECOMMENDED-0-org.example.music";
                shown = Show(data);
                InstallingAppManager.Instance.AddInstallingApp("org.example.music");
                AppTileDataManager.Instance.UpdateTileProperty("org.example.music", AppTileDataManager.PropertyType.install_progress, "", false, 45);
                Refresh(shown, data);
                circle = Find<ProgressCircle>(shown.view, "AdditionalInfo2")?.Children.OfType<ProgressCircle>().FirstOrDefault()
                         ?? shown.view.FindChildByName("AdditionalInfo2")?.Children.OfType<ProgressCircle>().FirstOrDefault();
                shownValue = (int)circle.CurrentValue;
                InstallingAppManager.Instance.RemoveInstallingApp("org.example.music");
                AppTileDataManager.Instance.UpdateTileProperty("org.example.music", AppTileDataManager.PropertyType.is_installed, "", true);
                AppTileDataManager.Instance.UpdateTileProperty("org.example.music", AppTileDataManager.PropertyType.is_need_update, "", true);
                Refresh(shown, data);
            });
            Assert.Equal(45, shownValue);
            Assert.Equal("0", circle.CurrentValueText);
            Assert.Contains("i_icon_thumbnailinfo_update", Assert.Single(Find<InfoTray>(shown.view, "IconInfoTray").ResourceUrlList));
        }
    }
}

namespace Program.Tests
{
    /// <summary>
    /// 004's tiles from the home shell's start (014, with 004 in its folder) on the apps tab's entities that Home Media
    /// (025, with 009) writes; what is chosen on the home goes to Home Media, which acts on it.
    /// </summary>
    [Collection("Home")]
    public class AppsTabTilesFromHomeTests
    {
        private static readonly Dictionary<string, string> Game = new Dictionary<string, string> { ["package/org.example.game/version"] = "1.0", ["package/org.example.game/title"] = "Space Game" };

        private static HomeTiles Start(string tile, string shellInput)
        {
            using var store = HomeTiles.Store();
            return HomeTiles.Start(store, Game, tile, shellInput);
        }

        [Fact]
        public void TheHomeLoadsTheEightTilesWithAppsCommonAndTheStoresTextsAndTheirServiceCommands()
        {
            HomeTiles home = Start("DOWNLOADED-0-org.example.game", "wait 1\nservice VPATPromotionTile key=value\nwait 1\n");
            foreach (string id in new[] { "VPATTileView", "VPATAppContentTile", "VPATDownloadaedAppTile", "VPATGroupContentTile", "VPATGenreContentTile", "VPATSettingOptionTile", "VPATPreviewGuide", "VPATPromotionTile" })
            {
                Assert.Contains("E/VPAT#: [AppsTab] Add :" + id + ", version :3 Pass", home.Shell.Err);
            }
            Assert.Contains("storeResourceType is not null.", home.Shell.Err);
            Assert.DoesNotContain("E/VPAT#: exception", home.Shell.Err);
            Assert.Contains("Command :VPATPromotionTile", home.Shell.Err);
        }

        [Fact]
        public void TheHomeDrawsTheInstalledAppsTileAndChoosingItLaunchesTheApp()
        {
            HomeTiles home = Start("DOWNLOADED-0-org.example.game", "wait 1\nReturn\nwait 1\nwait 1\n");
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_DOWNLOADED-0-org.example.game\" shown\n                        Card name=\"AppsTab_Downloaded_Card\" shown", home.Shell.Out);
            Assert.Contains("I/APPCONTROL: launch app=org.example.game", home.Media.Err);
        }

        [Fact]
        public void TheHomeDrawsTheStoresGenreRowWithTheGenreImageCachedAndAGenreChosenOpensItInTheStore()
        {
            File.Delete(AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png");
            using var store = HomeTiles.Store("{\"store_row\":{\"id\":\"GENRE\",\"title\":\"Genres\"}}", "{\"file_path\":\"/genre/games.png\",\"file_content\":\"PNGDATA\"}");
            HomeTiles home = HomeTiles.Start(store, Game, "GENRE-0-Games", "wait 1\nReturn\nwait 1\nwait 1\nwait 1\n");
            Assert.Contains("ImageBox name=\"1-2-1\" url=\"" + store.Url + "/genre/video.png\" shown\n                              Layout name=\"1-2-2\" shown\n                                TextBox name=\"1-2-2-1\" text=\"Video\"", home.Shell.Out);
            Assert.Contains("ImageBox name=\"1-2-1\" url=\"" + AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png\" shown", home.Shell.Out);
            Assert.Equal("PNGDATA", File.ReadAllText(AppsTabLocalStorage.IMAGE_PATH + "1-3-games.png"));
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=group, category_Type=GENRE, category_id=Video", home.Media.Err);
        }

        [Fact]
        public void TheHomeDrawsTheStoresGroupContentRowAndAGroupChosenOpensItInTheStore()
        {
            using var store = HomeTiles.Store("{\"store_row\":{\"id\":\"GROUPCONTENT\",\"title\":\"Collections\"}}");
            HomeTiles home = HomeTiles.Start(store, Game, "GROUPCONTENT-0-trend", "wait 1\nwait 1\nReturn\nwait 1\n");
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_GROUPCONTENT-0-trend\" shown\n"
                + "                        ImageTileBottom name=\"AppsTab_GroupContent_ImageTile\" text=\"Trending\" url=\"http://127.0.0.1:1/sky.png\" shown", home.Shell.Out);
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.store operation= extra={Sub_Menu=group, category_Type=CATEGORY, category_id=trend", home.Media.Err);
        }

        [Fact]
        public void OfflineWithTheTermsNotAgreedTheHomeShowsThePreviewGuideWhoseButtonOpensTheTerms()
        {
            HomeTiles home = HomeTiles.Start(null, new Dictionary<string, string>(Game) { ["disclaimer/agreed"] = "false" }, "ATLIVETVBANNER-0Tile-0", "wait 1\nReturn\nwait 1\n");
            Assert.Contains("ViewPluginWrapper name=\"ViewPluginWrapper_ATLIVETVBANNER-0Tile-0\" shown\n                        Layout name=\"AppsTab_PreviewGuide\" shown\n"
                + "                          TextBox name=\"AppsTab_PreviewGuide_Title\" text=\"COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN\" shown\n"
                + "                          ButtonBasicText name=\"AppsTab_PreviewGuide_Button\" text=\"COM_TV_SID_LOGIN_SIGN_IN\" shown", home.Shell.Out);
            Assert.DoesNotContain("ViewPluginWrapper_DOWNLOADED", home.Shell.Out);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.smarthub-disclaimer", home.Media.Err);
        }
    }
}
