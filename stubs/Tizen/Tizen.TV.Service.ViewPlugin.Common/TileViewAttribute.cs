// Stand-in for the view-plug-in framework's tile view attribute: the scales and height a tile view is drawn with.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileViewAttribute
    {
        public TileViewAttribute(float focusedScale, float selectedScale, int viewHeight)
        {
            FocusedScale = focusedScale;
            SelectedScale = selectedScale;
            ViewHeight = viewHeight;
        }

        public float FocusedScale { get; set; }
        public float SelectedScale { get; set; }
        public int ViewHeight { get; set; }
    }
}
