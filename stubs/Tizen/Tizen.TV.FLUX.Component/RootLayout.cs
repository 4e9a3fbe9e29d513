// Stand-in for the TV UI framework's root layout: the layout that fills a layer.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class RootLayout : Layout
    {
        public RootLayout(Layer layer) : base(LayoutTypes.FixedLayout)
        {
            layer?.Add(this);
        }

        public RootLayout(Layer layer, LayoutTypes type) : base(type)
        {
            layer?.Add(this);
        }
    }
}
