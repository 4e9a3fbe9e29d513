extern alias ViewPlugin006;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using ViewPluginPageBase = Tizen.TV.Service.CoBA.Public.ViewPlugin.Page.ViewPluginPageBase;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 006: the home's tile view plug-ins. The host registers them through the library's factory and
    /// draws a tile of an entity in its view-plug-in tile view (the plug-in of the entity's class).
    /// </summary>
    [Collection("Host")]
    public class TileViewPluginTests
    {
        private static readonly string[] ClassIds =
        {
            "WebAppLauncher", "Content", "SystemEditView", "SetupPreview", "TopBannerImageView", "ImageTextPreview",
            "ImageTitlePreview", "ImagePreview", "InternetPreview", "LiveTVRecommendedChPreview", "IconTitleLauncher",
            "SettingPreview", "MediaOptionPreview", "RoundRectIconView", "SourcePreview", "SourceLauncherIcon",
            "LiveTVDefaultChPreview", "SourceLauncherPreview", "ButtonPreview", "HomeEditView", "AdsLauncher",
            "PreferenceSetupView", "OnNowSetupView", "BookmarkContent", "SourceLauncherMovable", "HomeVideoPreview",
            "HomeVideoRecentPreview", "TopBannerSetupView", "MenuTopPreview", "Tabview", "VirtualScreenView",
            "TopBannerAccountView", "LauncherAccountMessageView", "TopBannerImmersiveView",
        };

        private static int lastId;
        private static Entity lastEntity;
        private static readonly List<(ViewPluginPageBase Page, Layout Frame)> shown = new List<(ViewPluginPageBase, Layout)>();

        /// <summary>The host closes the pages it showed: their tiles' plug-ins are destroyed.</summary>
        private static void CloseAll()
        {
            foreach (var (page, frame) in shown)
            {
                page.Hide();
                page.Stop(false);
                page.Destroy();
                frame.Unparent();
            }
            shown.Clear();
            MainLoop.Wait(0);
        }

        private static void Register()
        {
            ViewPluginVersionManager vvm = ViewPluginManager.GetInstance().VersionManager;
            new ViewPlugin006::Tizen.TV.Service.ViewPlugin.Factory().GetViewPlugin(ref vvm);
        }

        /// <summary>
        /// Tiles of entities of the classes in a row of a media page, made, started and shown by the
        /// host's page (its list draws each tile in a view-plug-in tile view); the page's frame.
        /// </summary>
        private static Layout ShowRow(params (string ClassId, string UiJson)[] tiles)
        {
            var pages = new ViewPluginPageVersionManager();
            new Factory().GetViewPlugin(ref pages);
            var root = new CompCSFS(null, "MultiMediaLayer", "r" + ++lastId);
            NewPageModel.GetInstance().AddItem(null, root, false);
            var group = new CompCSFS(root, "Group", "g" + lastId);
            NewPageModel.GetInstance().AddItem(root, group, false);
            var row = new CompCSFS(group, "Layer", "l" + lastId);
            row.Elements = new[] { new Element(row, "{\"title\":\"Row\",\"extension\":{\"layer_style\":\"topbanner01\"}}") };
            NewPageModel.GetInstance().AddItem(group, row, false);
            var line = new CompCSFS(row, "Line", "n" + lastId);
            NewPageModel.GetInstance().AddItem(row, line, false);
            foreach (var (classId, uiJson) in tiles)
            {
                var entity = new CompCSFS(line, classId, "t" + ++lastId) { BPID = "bp" };
                entity.Elements = new[] { new Element(entity, uiJson) };
                NewPageModel.GetInstance().AddItem(line, entity, false);
                lastEntity = entity;
            }
            var frame = new Layout();
            var page = pages.Create("MultiMediaLayer", root.ID);
            page.Create(frame, NewPageModel.GetInstance().GetTile(root));
            page.Start();
            page.Show(false);
            MainLoop.Wait(0);
            shown.Add((page, frame));
            return frame;
        }

        private static Tizen.NUI.BaseComponents.View Find(Tizen.NUI.BaseComponents.View view, string prefix)
        {
            if (view.Name != null && view.Name.StartsWith(prefix)) return view;
            foreach (var child in view.Children)
            {
                var found = Find(child, prefix);
                if (found != null) return found;
            }
            return null;
        }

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
                CloseAll();
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        /// <summary>The home's shell as the host: shown, on its main thread, focus on the tile of the last entity,
        /// then the remote's Return chooses it.</summary>
        private static void FocusLastTile(Layout frame)
        {
            CurrentState.MainThreadId = Environment.CurrentManagedThreadId;
            CurrentState.PIGAutoplaySupport = true;
            CurrentState.Shown = true;
            // The home is the full-screen app again (after an earlier tune went to the TV viewer).
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.HOME_ID, DB.PACKAGE_NAME);
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.FullscreenAppId, DB.PACKAGE_NAME);
            Tizen.NUI.Window.Instance.Add(frame);
            var list = (Tizen.TV.FLUX.Component.Extension.NList)Find(frame, "ViewPluginWrapper_").Parent;
            Tizen.NUI.FocusManager.Instance.ClearFocus();
            Assert.True(list.SetFocusTo(0, 0));
            CurrentState.FocusedTile = NewPageModel.GetInstance().GetTile(lastEntity);
            MainLoop.Wait(100);
        }

        private static void PressReturn()
        {
            Tizen.NUI.Window.Instance.FeedKey(new Tizen.NUI.Key("Return", Tizen.NUI.Key.StateType.Down));
            Tizen.NUI.Window.Instance.FeedKey(new Tizen.NUI.Key("Return", Tizen.NUI.Key.StateType.Up));
        }

        private const string Channel = "{\"title\":\"News\",\"extension\":{\"source_type\":0,\"action_type\":\"TunnerRequest\",\"action_play_url\":\"1001\"}}";

        [Fact]
        public void EveryRegisteredClassIdIsDrawnByItsPlugInInTheHostsTileView()
        {
            var drawn = new List<string>();
            Capture(new Dictionary<string, string> { ["systeminfo/tizen_year"] = "9" }, () =>
            {
                Register();
                foreach (string classId in ClassIds)
                {
                    Assert.True(ViewPluginManager.GetInstance().Verification(classId), classId);
                    var view = Find(ShowRow((classId, "{\"title\":\"T\",\"subtitle\":\"S\",\"focused_icon\":\"/tmp/f.png\",\"unfocused_icon\":\"/tmp/u.png\"}")), "ViewPluginWrapper_");
                    if (view != null && view.Children.Count > 0) drawn.Add(classId);
                }
            });
            Assert.Equal(ClassIds, drawn.ToArray());
        }

        [Fact]
        public void AFocusedLiveTileAutoPlaysItsChannelInTheTvPreview()
        {
            Capture(new Dictionary<string, string> { ["systeminfo/tizen_year"] = "9" }, () =>
            {
                Register();
                Layout frame = ShowRow(("HomeVideoPreview", Channel));
                FocusLastTile(frame);
                MainLoop.Wait(3000);
            });
            Assert.Equal("0", DeviceStore.GetString("tvservice/preview_source"));
            Assert.Equal("1001", DeviceStore.GetString("tvservice/preview_service_id"));
        }

        [Fact]
        public void ChoosingAChannelTileLaunchesTheTvViewerTunedToIt()
        {
            string log = Capture(new Dictionary<string, string> { ["systeminfo/tizen_year"] = "9" }, () =>
            {
                Register();
                Layout frame = ShowRow(("HomeVideoPreview", Channel));
                FocusLastTile(frame);
                PressReturn();
                MainLoop.Wait(0);
            });
            Assert.Matches("APPCONTROL: launch app=org.tizen.tv-viewer .*change_source=0, .*change_source_with_svcid=1001", log);
        }

        [Fact]
        public void VirtualScreenAndBannerVideoTilesShowTheirScreenAndMedia()
        {
            MediaComponent media = null;
            VirtualScreenComponent screen = null;
            bool screenShown = false;
            string log = Capture(new Dictionary<string, string> { ["systeminfo/tizen_year"] = "9" }, () =>
            {
                Register();
                CurrentState.ShownWithRecentApp = RecentAppSupportType.Support;
                Layout screenRow = ShowRow(("VirtualScreenView", "{\"title\":\"Recent app\"}"));
                FocusLastTile(screenRow);
                MainLoop.Wait(3000);
                screen = Assert.IsType<VirtualScreenComponent>(Find(screenRow, "EdenVSComponent"));
                screenShown = screen.Visibility;
                Layout banner = ShowRow(("TopBannerImmersiveView", "{\"title\":\"Movie\",\"unfocused_icon\":\"/tmp/b.png\",\"extension\":{\"videoUrl\":\"file:///tmp/movie.mp4\"}}"));
                FocusLastTile(banner);
                MainLoop.Wait(3000);
                media = Assert.IsType<MediaComponent>(Find(banner, "mediaComponent"));
                CurrentState.ShownWithRecentApp = RecentAppSupportType.None;
            });
            // With no recent app running, the focused screen tile keeps its thumbnail over the (hidden) virtual screen;
            // the banner's media shows its still.
            Assert.False(screenShown);
            Assert.Contains("Alloc virtual screen id ", log);
            Assert.Equal("/tmp/b.png", media.AlternativeResourceURL);
        }

        [Fact]
        public void ChoosingAnAppTileBeforeHomeSetIsDoneLaunchesTheStoredApp()
        {
            string log = Capture(new Dictionary<string, string> { ["systeminfo/tizen_year"] = "9" }, () =>
            {
                Register();
                Layout frame = ShowRow(("WebAppLauncher", "{\"title\":\"Game\",\"stored_id\":\"org.example.game\",\"focused_icon\":\"/tmp/g.png\"}"));
                FocusLastTile(frame);
                PressReturn();
                MainLoop.Wait(0);
            });
            Assert.Contains("APPCONTROL: launch app=org.example.game", log);
        }

        [Fact]
        public void ASetupTileShowsItsTitleAndButton()
        {
            Capture(new Dictionary<string, string> { ["systeminfo/tizen_year"] = "9" }, () =>
            {
                Register();
                Layout frame = ShowRow(("SetupPreview", "{\"title\":\"Set up your TV\",\"subtitle\":\"Connect\",\"extension\":{\"btn_text\":\"Start\"}}"));
                Assert.NotNull(Find(frame, "buttonLayout"));
                Assert.Contains("Set up your TV", TextsUnder(frame));
            });
        }

        private static string TextsUnder(Tizen.NUI.BaseComponents.View view)
        {
            string text = (view as TextBox)?.Text ?? (view as ButtonBasicText)?.Text ?? "";
            foreach (var child in view.Children) text += "|" + TextsUnder(child);
            return text;
        }
    }
}
