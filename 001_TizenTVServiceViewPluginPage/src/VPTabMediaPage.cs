/*
 * Tab media page. Like the media page, it builds a MultiViewModel over NewPageModel, here with
 * true as the second argument, and shows it in a TabMediaView.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class VPTabMediaPage: VPBasePage
    {
        public static readonly string CLASS_ID = "TabMediaLayer";

        public VPTabMediaPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTabMediaPage(CLASS_ID, instanceId);
        }

        public override void CreateViewModel(Tile tile)
        {
            // Must run before base.CreateViewModel, which registers whatever ViewModel holds at
            // that moment.
            ViewModel = new MultiViewModel(NewPageModel.GetInstance(), true);
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            TabMediaView media = new TabMediaView(ViewModel as MultiViewModel);
            media.CreateViews(myView);

            MainView = media;
        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");

            base.Update(tile);

            // The background refresh runs only when MainView is a MediaView; otherwise this step
            // does nothing.
            if (MainView is MediaView mediaView)
            {
                mediaView.UpdateBackGround();
            }
        }
    }
}
