// Stand-in for the view-plug-in framework's page background, drawn into its parent view with the tile's background extension.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class BackgroundView : Layout
    {
        /// <summary>The background data of the root tile.</summary>
        public class BackgroundExtension
        {
        }

        public BackgroundView(View parent, BackgroundExtension extension)
        {
        }
    }
}
