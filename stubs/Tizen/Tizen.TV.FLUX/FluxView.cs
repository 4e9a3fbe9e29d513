// Stand-in for the TV UI framework's view base: the view every FLUX component and root layout is.
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public class FluxView : View
    {
    }
}
