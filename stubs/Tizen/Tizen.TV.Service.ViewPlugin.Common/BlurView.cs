// Stand-in for the view-plug-in framework's blurred backdrop view.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class BlurView : Layout
    {
        public enum BlurViewType { Frosted }
        public enum BlurViewStyle { CarDark }

        public BlurView(BlurViewType type, BlurViewStyle style)
        {
            Type = type;
            Style = style;
        }

        public new BlurViewType Type { get; }
        public BlurViewStyle Style { get; }
        public float DimmingLevel { get; set; }
        public float BorderlineWidth { get; set; }
        public Tizen.NUI.Color BorderlineColor { get; set; }
        public float BorderlineOffset { get; set; }
    }
}
