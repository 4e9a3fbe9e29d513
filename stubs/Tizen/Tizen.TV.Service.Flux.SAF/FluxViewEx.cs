// Stand-in for the SAF view holder that carries a focus widget.
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public class FluxViewEx : FluxView
    {
        public FluxView FocusWidget { get; set; }
        public int FocusWidgetGroupIndex { get; set; }
        public int FocusWidgetItemIndex { get; set; }
    }
}
