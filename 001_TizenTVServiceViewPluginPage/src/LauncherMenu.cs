using System.Collections.Generic;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The option menu of an app tile in the launcher row, attached to the list's focus view.
    /// Choosing an entry hands the focus back to the list at once.
    /// </summary>
    internal class LauncherMenu : BaseMenu
    {
        public LauncherMenu(List<MenuItemData> datas, FSNList parent, int contentHeight, bool movableMenu)
            : base(datas, parent, movableMenu)
        {
            if (parent != null && datas != null)
            {
                CreateButtons();
            }
        }
    }

    /// <summary>
    /// What ViewEvent.MenuShown tells: the kind of menu that is shown and the tile it is for.
    /// </summary>
    public class MenuState
    {
        public FocusType Type { get; }
        public Tile Tile { get; }

        public MenuState(FocusType type, Tile tile)
        {
            Type = type;
            Tile = tile;
        }

        public override string ToString()
        {
            return $"{Type} {Tile?.ID}";
        }
    }

    /// <summary>
    /// The background layout of a content layer: it holds one child layout, the layer itself.
    /// </summary>
    public class ContentLayerBackgroundLayout : Tizen.TV.FLUX.Component.Layout
    {
        public Tizen.TV.FLUX.Component.Layout ChildLayout { get; set; }
    }
}
