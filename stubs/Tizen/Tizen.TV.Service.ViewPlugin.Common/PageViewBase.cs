// Stand-in for the view-plug-in framework's page view: a layout that the page starts, shows, focuses and stops.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageViewBase : Layout
    {
        public virtual void CreateViews(object parent) { }
        public virtual void Start() { }
        public virtual void Stop(bool keepVM) { }
        public virtual void OnShow(bool withAni = false) { }
        public virtual void OnHide() { }
        public virtual void OnDestroy() { }
        public virtual void OnNotify(PageViewModelEventArgs args) { }
        public virtual void OnStateChanged(string state, object param1, object param2 = null) { }
        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate) { }
        public virtual bool SetFocus(bool defaultFocus, Tile curr, bool withAni) => false;
        public virtual Tile GetFocusedTile() => null;
        public virtual bool RequestMenu(Tile tile) => false;
        public virtual bool RequestMove(Tile tile, bool timeout = false) => false;
        public virtual bool CancelMoveMode() => false;
    }
}
