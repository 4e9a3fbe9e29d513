// Stand-in for the view-plug-in framework's fixed area of a list: the fixed group's tile shown in its layout.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FSFixedArea : Layout
    {
        public FSFixedArea(View parent, Tile tile, TileViewAttribute attribute)
        {
        }
    }
}
