/*
 * Base class for the view-plugin pages. It registers each page's view model as an observer of the
 * NewPageModel singleton and sets the order in which a page is built. Create runs the base setup,
 * then CreateViewModel with the root tile, then CreateView. Subclasses therefore assign ViewModel
 * inside CreateViewModel before calling down here, and build MainView afterwards. The addVM flag
 * records whether the view model is registered, so that Stop and Destroy unregister it once and
 * Start re-registers it only after a Stop.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class VPBasePage: ViewPluginPageBase
    {
        /// <summary>
        /// True while ViewModel is registered with NewPageModel. CreateViewModel and Start set it,
        /// and Stop and Destroy clear it, so a page that is stopped and then destroyed removes the
        /// observer only once.
        /// </summary>
        private bool addVM = false;

        public static readonly string CLASS_ID = "VPBasePage";

        public VPBasePage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPBasePage(CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Tile root)
        {
            FSLogger.DebugC($"Create {ClassID} - {InstanceID}");

            // Order matters: the base setup comes first, and the view model must exist before
            // CreateView because subclass views are built from ViewModel.
            base.Create(myView, root);
            CreateViewModel(root);
            CreateView(myView);
        }

        public override void Destroy()
        {
            FSLogger.DebugC($"Destroy {ClassID} - {InstanceID}");

            base.Destroy();

            // Skipped when Stop has already unregistered the view model.
            if(addVM)
            {
                NewPageModel.GetInstance().RemoveObserver(ViewModel);
                addVM = false;
            }
        }

        public override void Hide()
        {
            FSLogger.DebugC($"Hide {ClassID} - {InstanceID}");

            base.Hide();
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC($"OnFocusTransition {ClassID} - {InstanceID}");

            base.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Show(bool animation)
        {
            FSLogger.DebugC($"Show {ClassID} - {InstanceID}");

            base.Show(animation);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnUnfocused {ClassID} - {InstanceID}");

            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.DebugC($"OnSelected {ClassID} - {InstanceID}");
        }

        public override void Start()
        {
            FSLogger.DebugC($"Start {ClassID} - {InstanceID}");

            // After Create the flag is already true, so the first Start does not register the view
            // model a second time; only a Start that follows a Stop adds it again.
            if(addVM == false)
            {
                NewPageModel.GetInstance().AddObserver(ViewModel);
                addVM = true;
            }

            base.Start();
        }

        public override void Stop(bool keepVM)
        {
            FSLogger.DebugC($"Stop {ClassID} - {InstanceID}");

            if(addVM == true)
            {
                NewPageModel.GetInstance().RemoveObserver(ViewModel);
                addVM = false;
            }

            base.Stop(keepVM);
        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");

            base.Update(tile);
        }

        public override void CreateViewModel(Tile tile)
        {
            // If no subclass assigned ViewModel, nothing is registered and addVM stays false. A
            // ListViewModel gets RootTile as its root, not the tile argument.
            if(ViewModel != null)
            {
                NewPageModel.GetInstance().AddObserver(ViewModel);
                addVM = true;

                if (ViewModel is ListViewModel viewModel)
                {
                    viewModel.SetRoot(RootTile);
                }
            }
        }

        public override void CreateView(FluxView myView)
        {
        }
    }
}
