using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The option menu of a setting or partial UI tile, attached to the tile's view. It is as wide
    /// as the tile's menu width; a tile at the bottom edge of the visible list opens it upwards.
    /// </summary>
    internal class SystemMenu : BaseMenu
    {
        private object menuParent = null;
        private int menuWidth = 0;
        private float tileHeight = 0;

        public SystemMenu(List<MenuItemData> datas, object parent, int width, float height, bool isAtTopEnd, bool isAtBottomEnd)
            : base(datas, parent, false)
        {
            menuParent = parent;
            menuWidth = width;
            tileHeight = height;
            isFirstTile = isAtTopEnd;
            isLastTile = isAtBottomEnd;
            bIsLocatedOnTop = isAtBottomEnd && !isAtTopEnd;
            if (parent != null && datas != null)
            {
                if (width > 0)
                {
                    normalSize.Width = width;
                }
                CreateButtons();
            }
        }

        /// <summary>
        /// A menu for another view, width or tile height must be built again; else the rows are
        /// compared as in the base.
        /// </summary>
        public bool NeedUpdateMenu(List<MenuItemData> datas, object parent, int width, float height)
        {
            if (parent != menuParent || width != menuWidth || height != tileHeight)
            {
                FSLogger.InfoC("menu geometry changed");
                return true;
            }
            return NeedUpdateMenu(datas);
        }
    }
}
