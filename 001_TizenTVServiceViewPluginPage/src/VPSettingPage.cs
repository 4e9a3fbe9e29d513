/*
 * Setting page that uses the same SystemMultiLayerViewModel setup as the menu page but shows it
 * through a SettingView.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class VPSettingPage: VPBasePage
    {
        public static readonly string CLASS_ID = "SysSingleLayer";

        public VPSettingPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPSettingPage(CLASS_ID, instanceId);
        }

        /// <summary>
        /// Logs and runs the base update, then sets the root from RootTile again. The
        /// null-conditional call skips that step when ViewModel is not a SystemMultiLayerViewModel.
        /// </summary>
        public override void Update(Tile tile)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");

            base.Update(tile);

            (ViewModel as SystemMultiLayerViewModel)?.SetRoot(RootTile);
        }

        public override void CreateViewModel(Tile tile)
        {
            // Assigned before base.CreateViewModel so that the base registers this model with
            // NewPageModel and sets addVM.
            ViewModel = new SystemMultiLayerViewModel(NewPageModel.GetInstance());
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            SettingView view = new SettingView(ViewModel as SystemMultiLayerViewModel);
            view.CreateViews(myView);
            // The view is reset with false after its views are created and before it is stored as
            // MainView.
            view.ResetView(false);

            MainView = view;
        }
    }
}
