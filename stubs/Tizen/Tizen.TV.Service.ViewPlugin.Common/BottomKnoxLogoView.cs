// Stand-in for the view-plug-in framework's logo shown at the bottom of the page.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class BottomKnoxLogoView : Layout
    {
        public BottomKnoxLogoView(View parent)
        {
            parent?.Add(this);
        }

        /// <summary>Sizes the logo's background to its parent again; no layout here.</summary>
        public void ResetbgLayoutSize()
        {
        }

        public void Destroy()
        {
            Unparent();
        }
    }
}
