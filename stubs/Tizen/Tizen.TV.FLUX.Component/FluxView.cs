// Stand-in for the TV UI framework's view base (FLUX): a view sized and placed in grid units, with
// layout parameters and a background image. Nothing is laid out or drawn.
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class FluxView : View
    {
        private UnitSize unitSize = new UnitSize(0, 0);

        public UnitSize UnitSize
        {
            get => unitSize;
            set => unitSize = value ?? new UnitSize(0, 0);
        }

        public int UnitSizeWidth { get => unitSize.Width; set => unitSize = new UnitSize(value, unitSize.Height); }
        public int UnitSizeHeight { get => unitSize.Height; set => unitSize = new UnitSize(unitSize.Width, value); }
        public UnitSize MinimumUnitSize { get; set; }
        public UnitSize MaximumUnitSize { get; set; }
        public float UnitPositionX { get; set; }
        public float UnitPositionY { get; set; }
        public float UnitCornerRadius { get; set; }
        public Extents UnitPadding { get; set; }
        public FluxLayoutParam LayoutParam { get; set; } = new FluxLayoutParam();
        public string ThemeBackgroundColorPreset { get; set; }
        public string ThemeOverlayColorChip { get; set; }
        public string ThemeBackgroundColorChip { get; set; }

        public void UpdateLayout()
        {
        }

        /// <summary>A named part of the view, where it has one.</summary>
        public FluxView GetElement(string name) => FindChildByName(name) as FluxView;
    }
}
