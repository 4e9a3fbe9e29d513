/*
 * Keeps at most one semi-transparent black view on the popup parent. RenderDim adds it only when
 * none exists, and DestroyDim removes and frees it so that the next RenderDim builds a new one.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The dim layer behind a popup, on the popup root layout.
    /// </summary>
    class LaunchPluginDimView
    {
        public static LaunchPluginDimView Instance { get; } = new LaunchPluginDimView();

        private View dimView = null;

        public void RenderDim()
        {
            if (dimView != null)
            {
                return;
            }
            dimView = new View();
            dimView.Name = "LaunchPluginDim";
            dimView.BackgroundColor = new Color(0, 0, 0, 0.6f);
            LaunchPluginCommonUtils.GetPopupParent().Add(dimView);
        }

        public void DestroyDim()
        {
            if (dimView == null)
            {
                return;
            }
            // Unparented first so the popup parent no longer holds the view that is about to be
            // disposed.
            dimView.Unparent();
            dimView.Dispose();
            dimView = null;
        }
    }
}
