// Stand-in for the TV service's desktop window footer.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Common
{
    public class FooterLayout : Layout
    {
        public FooterLayout(DesktopWindow desktopWindow) : base(LayoutTypes.LinearHorizontal)
        {
            Name = "WindowFooter";
        }
    }
}
