// Stand-in for the TV UI framework's view base: the view every FLUX component and root layout is,
// with its size in grid units (width and height are the unit size's).
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX
{
    public class FluxView : View
    {
        public UnitSize UnitSize { get; set; }

        public int UnitSizeWidth
        {
            get => UnitSize?.Width ?? 0;
            set => UnitSize = new UnitSize(value, UnitSize?.Height ?? 0);
        }

        public int UnitSizeHeight
        {
            get => UnitSize?.Height ?? 0;
            set => UnitSize = new UnitSize(UnitSize?.Width ?? 0, value);
        }
    }
}
