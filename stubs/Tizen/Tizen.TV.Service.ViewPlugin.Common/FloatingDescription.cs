// Stand-in for the view-plug-in framework's floating description shown beside a focused tile.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FloatingDescription : Layout
    {
        public FloatingDescription()
        {
        }
    }
}
