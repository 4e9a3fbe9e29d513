// Stand-in for the SAF view base of focusable widgets.
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public class ViewBaseEx : FluxView
    {
    }
}
