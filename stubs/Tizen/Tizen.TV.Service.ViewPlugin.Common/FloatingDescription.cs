// Stand-in for the view-plug-in framework's floating description shown beside a focused tile: the tile's tooltip.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FloatingDescription : Layout
    {
        private readonly TextBox text = new TextBox { Name = "Description" };

        public FloatingDescription()
        {
            Add(text);
            Hide();
        }

        /// <summary>The tile view it is shown beside.</summary>
        public TileView Target { get; private set; }

        public void ShowFloatingDescription(TileView view)
        {
            Target = view;
            Unparent();
            view?.Add(this);
            Show();
        }

        public void HideFloatingDescription()
        {
            Hide();
            Unparent();
            Target = null;
        }
    }
}
