// Stand-in for the view-plug-in framework's tile view: the view of one tile in a list, bound to its view model.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileView : Component
    {
        public TileView()
        {
        }

        public TileView(TileViewAttribute attribute)
        {
            Attribute = attribute;
        }

        /// <summary>The scales and height the view is drawn with.</summary>
        public TileViewAttribute Attribute { get; set; }
        /// <summary>The view type of the tile it shows.</summary>
        public string TileType { get; set; }
        public bool DefaultSelectMotionEnabled { get; set; } = true;

        public virtual void BindData(TileViewModel tile) { }
        public virtual void OnFocused(TileViewModel tile, string tts = null) { }
        public virtual void OnUnfocused(TileViewModel tile = null, bool selected = false) { }
        public virtual bool OnSelected(TileViewModel tile) => false;
        public virtual void OnRelayout(TileViewModel tile) { }
        public virtual void EntirelyVisibilityChanged(bool visiblity) { }
        public virtual void DisposeItem() { }

        protected virtual void ShowIndicator(bool withAni) { }
        protected virtual void HideIndicator(bool withAni) { }
    }

    /// <summary>The view of a tile that has no view type of its own.</summary>
    public class EmptyTileView : TileView
    {
        public EmptyTileView(TileViewAttribute attribute) : base(attribute)
        {
        }
    }

    /// <summary>The view of several tiles shown as one entry (tiles moved together).</summary>
    public class MultiTileView : TileView
    {
        public MultiTileView(TileViewAttribute attribute) : base(attribute)
        {
        }
    }
}
