using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 001: the view-plug-in pages. The host registers them through the library's factory and
    /// makes a page by its class id; a layer of a page is drawn by the view its style names.
    /// </summary>
    [Collection("Host")]
    public class ViewPluginPageTests
    {
        [Fact]
        public void TheFactoryRegistersThePagesTheHostMakesByClassId()
        {
            var pages = new ViewPluginPageVersionManager();

            Assert.True(new Factory().GetViewPlugin(ref pages));

            foreach (string classId in new[] { "MultiMediaLayer", "SysSingleLayer", "SysMultiLayer", "TabMediaLayer", "FloatingPage" })
            {
                var page = pages.Create(classId, "page-1");
                Assert.Equal(classId, page.ClassID);
                Assert.Equal("page-1", page.InstanceID);
            }
            Assert.Null(pages.Create("NoSuchPage", "page-2"));
        }

        [Fact]
        public void AMediaPageMadeForAPageTileIsBuiltInTheViewTheHostGivesAndShown()
        {
            var pages = new ViewPluginPageVersionManager();
            new Factory().GetViewPlugin(ref pages);
            Tile root = NewPageModel.GetInstance().AddItem(null, new Entity { ID = "d/media.test" }, false);
            var frame = new Layout();

            var page = pages.Create("MultiMediaLayer", "media-1");
            page.Create(frame, root);
            page.Start();
            page.Show(false);

            var background = frame.FindChildByName("backgroundView");
            Assert.NotNull(background);
            Assert.NotNull(background.FindChildByName("bgFrame"));
            page.Hide();
            page.Stop(false);
            page.Destroy();
        }

        [Fact]
        public void ALayerIsDrawnByTheViewOfItsStyleAndAnUnknownTypeByTheList()
        {
            var types = new LayerTypeManager();
            Tile banner = new Tile { ID = "layer-1" };
            banner.CurrentElement = new TileElement(banner, null) { UiExtensionObject = "{\"layer_style\":\"topbanner01\"}" };
            Tile unknown = new Tile { ID = "layer-2" };
            unknown.CurrentElement = new TileElement(unknown, null) { UiExtensionObject = "{\"layer_type\":\"nosuchlist\"}" };

            Assert.Equal("topbanner", types.GetLayerType(banner));
            Assert.Equal("list", types.GetLayerType(unknown));
            Assert.Null(types.Create("nosuchlist", null));
        }
    }
}
