// Stand-in for the view-plug-in framework's partial page background, drawn into its parent view.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PartialBackground : Layout
    {
        public PartialBackground(View parent)
        {
        }
    }
}
