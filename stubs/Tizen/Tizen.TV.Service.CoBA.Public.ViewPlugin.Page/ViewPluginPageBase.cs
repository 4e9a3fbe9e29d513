// Stand-in for the CoBA view-plug-in page base: a page the host creates for a tile, with its view model and view.
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.CoBA.Public.ViewPlugin.Page
{
    public class ViewPluginPageBase
    {
        public virtual void Create(FluxView myView, Tile root) { }
        public virtual void CreateViewModel(Tile tile) { }
        public virtual void CreateView(FluxView myView) { }
        public virtual void Update(Tile tile) { }
        public virtual void Start() { }
        public virtual void Stop(bool keepVM) { }
        public virtual void Show(bool animation) { }
        public virtual void Hide() { }
        public virtual void Destroy() { }
        public virtual void OnFocused(bool notifyEvent = true) { }
        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true) { }
        public virtual void OnSelected() { }
        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate) { }
    }
}
