// Stand-in for the view-plug-in framework's full-width banner.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FullBanner : Layout
    {
        public FullBanner(bool autoScroll, string style = null)
        {
        }
    }
}
