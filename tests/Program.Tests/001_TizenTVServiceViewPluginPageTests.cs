/*
 * Checks which view draws a page layer. LayerTypeManager must turn a layer's style into a view
 * type, fall back to the list view for an unknown layer type, and make no view for that unknown
 * type. A LayerViewWrapper must take the type of the last tile bound to it. Each tile has only an
 * id and a TileElement whose UiExtensionObject JSON carries either layer_style or layer_type.
 */
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 001: the view-plug-in pages (made by class id from the home shell's start, 014's tests); a layer of a page
    /// is drawn by the view its style names.
    /// </summary>
    [Collection("Host")]
    public class ViewPluginPageTests
    {
        [Fact]
        public void ALayerIsDrawnByTheViewOfItsStyleAndAnUnknownTypeByTheList()
        {
            var types = new LayerTypeManager();
            Tile banner = new Tile { ID = "layer-1" };
            banner.CurrentElement = new TileElement(banner, null) { UiExtensionObject = "{\"layer_style\":\"topbanner01\"}" };
            Tile unknown = new Tile { ID = "layer-2" };
            unknown.CurrentElement = new TileElement(unknown, null) { UiExtensionObject = "{\"layer_type\":\"nosuchlist\"}" };

            // The style topbanner01 must give the view type topbanner, not the style name as
            // written.
            Assert.Equal("topbanner", types.GetLayerType(banner));
            // A layer_type that no view is known for gives list rather than the raw type.
            Assert.Equal("list", types.GetLayerType(unknown));
            // Create gives null for that raw type, so a caller that used it unchanged would get no
            // view at all.
            Assert.Null(types.Create("nosuchlist", null));
        }

        [Fact]
        public void ALayerBoundAgainToARootOfAnotherTypeIsDrawnByTheViewOfThatType()
        {
            // BindData needs a MultiLayerViewModel, and here it wraps NewPageModel's single
            // instance.
            var vm = new MultiLayerViewModel(NewPageModel.GetInstance());
            Tile list = new Tile { ID = "layer-1" };
            list.CurrentElement = new TileElement(list, null) { UiExtensionObject = "{\"layer_type\":\"list\"}" };
            Tile banner = new Tile { ID = "layer-2" };
            banner.CurrentElement = new TileElement(banner, null) { UiExtensionObject = "{\"layer_style\":\"topbanner01\"}" };
            var wrapper = new LayerViewWrapper();

            // The same wrapper is bound first to a list layer and then to a banner layer, so the
            // second binding must replace the type the first one set.
            wrapper.BindData(new TileViewModel(list), vm, false, LastItemBindRequestedMode.None);
            wrapper.BindData(new TileViewModel(banner), vm, false, LastItemBindRequestedMode.None);

            Assert.Equal("topbanner", wrapper.GetLayerType());
        }
    }
}
