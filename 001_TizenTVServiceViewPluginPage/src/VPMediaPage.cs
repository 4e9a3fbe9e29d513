/*
 * Media page that builds a MultiViewModel over the NewPageModel singleton, passing false as the
 * second argument, and shows it through a MediaView.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class VPMediaPage: VPBasePage
    {
        public static readonly string CLASS_ID = "MultiMediaLayer";

        public VPMediaPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// The new modifier hides VPBasePage.Alloc, so the page class created depends on which
        /// type's Alloc is called.
        /// </summary>
        public static new ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPMediaPage(CLASS_ID, instanceId);
        }

        public override void CreateViewModel(Tile tile)
        {
            // Assigned before base.CreateViewModel so that the base can register it as an
            // observer.
            ViewModel = new MultiViewModel(NewPageModel.GetInstance(), false);
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            MediaView media = new MediaView(ViewModel as MultiViewModel);
            media.CreateViews(myView);

            MainView = media;
        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");

            base.Update(tile);

            // Runs after the base update, and only when MainView holds a MediaView.
            if (MainView is MediaView mediaView)
            {
                mediaView.UpdateBackGround();
            }
        }
    }
}
