// Stand-in for the TV UI framework's view: a NUI view placed and sized in units.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX
{
    public class FluxView : View
    {
        public UnitPosition UnitPosition { get; set; }
        public UnitSize UnitSize { get; set; }
    }
}
