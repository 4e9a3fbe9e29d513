/*
 * Page plugin that pairs a MultiLayerViewModel with an AccountView, created through the static
 * Alloc factory under the fixed class id "FloatingPage".
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPAccountPage : VPBasePage
    {
        public static readonly string CLASS_ID = "FloatingPage";

        public VPAccountPage(string classId, string instanceId)
            : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPAccountPage(CLASS_ID, instanceId);
        }

        public override void Update(Tile tile)
        {
            // The root tile is passed to the view model after the base update; this is skipped
            // when ViewModel is not a MultiLayerViewModel.
            base.Update(tile);
            (ViewModel as MultiLayerViewModel)?.SetRoot(RootTile);
        }

        public override void CreateViewModel(Tile tile)
        {
            // The view model is assigned before the base call runs.
            ViewModel = new MultiLayerViewModel(NewPageModel.GetInstance());
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            // The view is built and reset before it is stored as MainView.
            var mv = new AccountView(ViewModel as MultiLayerViewModel);
            mv.CreateViews(myView);
            mv.ResetView(false);
            MainView = mv;
        }
    }
}
