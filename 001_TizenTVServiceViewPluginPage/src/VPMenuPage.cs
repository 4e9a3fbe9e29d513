/*
 * Menu page that pairs a SystemMultiLayerViewModel with a MenuView, both built through the base
 * Create sequence.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class VPMenuPage: VPBasePage
    {
        public static readonly string CLASS_ID = "SysMultiLayer";

        public VPMenuPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPMenuPage(CLASS_ID, instanceId);
        }

        /// <summary>
        /// After the base update the root is set again from RootTile. The null-conditional cast
        /// makes this do nothing when ViewModel is not a SystemMultiLayerViewModel.
        /// </summary>
        public override void Update(Tile tile)
        {
            base.Update(tile);

            (ViewModel as SystemMultiLayerViewModel)?.SetRoot(RootTile);
        }

        public override void CreateViewModel(Tile tile)
        {
            ViewModel = new SystemMultiLayerViewModel(NewPageModel.GetInstance());
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            MenuView view = new MenuView(ViewModel as SystemMultiLayerViewModel);
            view.CreateViews(myView);
            // The view is reset with false right after its views are created and before it becomes
            // MainView.
            view.ResetView(false);

            MainView = view;
        }
    }
}
