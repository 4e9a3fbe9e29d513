// Stand-in for the CoBA view-plug-in page base: a page the host creates for a tile, with its view model and view.
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.CoBA.Public.ViewPlugin.Page
{
    public class ViewPluginPageBase
    {
        public ViewPluginPageBase()
        {
        }

        public ViewPluginPageBase(string classId, string instanceId)
        {
            ClassID = classId;
            InstanceID = instanceId;
        }

        public string ClassID { get; }
        public string InstanceID { get; }
        /// <summary>The tile the page is made for.</summary>
        public Tile RootTile { get; protected set; }
        public PageViewModelBase ViewModel { get; set; }
        public PageViewBase MainView { get; set; }

        public virtual void Create(FluxView myView, Tile root)
        {
            RootTile = root;
        }

        public virtual void CreateViewModel(Tile tile) { }
        public virtual void CreateView(FluxView myView) { }
        public virtual void Update(Tile tile) { }

        public virtual void Start()
        {
            MainView?.Start();
        }

        public virtual void Stop(bool keepVM)
        {
            MainView?.Stop(keepVM);
        }

        public virtual void Show(bool animation)
        {
            MainView?.OnShow(animation);
        }

        public virtual void Hide()
        {
            MainView?.OnHide();
        }

        public virtual void Destroy()
        {
            MainView?.OnDestroy();
        }

        public virtual void OnFocused(bool notifyEvent = true) { }
        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true) { }
        public virtual void OnSelected() { }

        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            MainView?.OnFocusTransition(oldFocus, newFocus, animate);
        }
    }
}
