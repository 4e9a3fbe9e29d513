// Stand-in for the view-plug-in framework's fixed area of a list: the pinned group's tile shown in its own
// layout, with its title, focus and return key.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FSFixedArea : Layout
    {
        private Tile groupTile;
        private TileViewAttribute attribute;
        private readonly TileView itemView;
        private TileViewModel item;

        public FSFixedArea(View parent, Tile tile, TileViewAttribute attribute)
        {
            groupTile = tile;
            this.attribute = attribute;
            itemView = new TileView(attribute) { Focusable = true };
            itemView.FocusGained += (s, e) => FocusGained?.Invoke(itemView, item);
            itemView.FocusLost += (s, e) => FocusLost?.Invoke(itemView, item);
            itemView.KeyEvent += OnItemKey;
            Add(itemView);
            parent?.Add(this);
        }

        /// <summary>The pinned tile's view got or lost the focus.</summary>
        public new event Action<TileView, TileViewModel> FocusGained;
        public new event Action<TileView, TileViewModel> FocusLost;
        /// <summary>Return was pressed on the pinned tile.</summary>
        public event Action ReturnKey;

        /// <summary>Binds the pinned item and its group.</summary>
        public void Update(TileViewModel itemTile, TileViewModel group)
        {
            item = itemTile;
            groupTile = group?.Tile ?? groupTile;
            itemView.BindData(itemTile);
        }

        public new void Relayout(Tile tile, TileViewAttribute attribute)
        {
            groupTile = tile ?? groupTile;
            this.attribute = attribute;
            itemView.Attribute = attribute;
        }

        public bool TrySetFocus() => itemView.Focusable && FocusManager.Instance.SetCurrentFocusView(itemView);

        /// <summary>The title of the pinned group.</summary>
        public string getTitle() => groupTile?.CurrentElement?.Title;

        private bool OnItemKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && ReturnKey != null)
            {
                ReturnKey();
                return true;
            }
            return false;
        }
    }
}
