// Stand-in for the view-plug-in framework's tile view: the view of one tile in a list, bound to its view model.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileView : Component
    {
        public virtual void BindData(TileViewModel tile) { }
        public virtual void OnFocused(TileViewModel tile, string tts = null) { }
        public virtual void OnUnfocused(TileViewModel tile, bool selected = false) { }
        public virtual bool OnSelected(TileViewModel tile) => false;
        public virtual void OnRelayout(TileViewModel tile) { }
        public virtual bool OnHovered(object source, HoverEventArgs e) => false;
        public virtual void EntirelyVisibilityChanged(bool visiblity) { }
        public virtual void DisposeItem() { }
        protected virtual void ShowIndicator(bool withAni) { }
        protected virtual void HideIndicator(bool withAni) { }
    }
}
