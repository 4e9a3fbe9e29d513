// Stand-in for the TV UI framework's view base: unit-grid size and position, layout parameters and
// the text overflow options. Nothing is laid out.
using Tizen.NUI;
// Stand-in for the TV UI framework's view base: unit-grid size and position (width and height are
// the unit size's) and the text overflow options.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX
{
    public class FluxView : View
    {
        public static class OverflowOptionType
        {
            public const int Clip = 0;
            public const int Ellipsis = 1;
            public const int WrapWord = 2;
            public const int Marquee = 3;
        }

        private UnitSize unitSize = new UnitSize(0, 0);

        /// <summary>Width and height in grid units; UnitSizeWidth and UnitSizeHeight are its parts.</summary>
        public UnitSize UnitSize
        {
            get => unitSize;
            set => unitSize = value ?? new UnitSize(0, 0);
        }

        public int UnitSizeWidth { get => unitSize.Width; set => unitSize = new UnitSize(value, unitSize.Height); }
        public int UnitSizeHeight { get => unitSize.Height; set => unitSize = new UnitSize(unitSize.Width, value); }
        public UnitSize MinimumUnitSize { get; set; }
        public UnitSize MaximumUnitSize { get; set; }
        public FluxLayoutParam LayoutParam { get; set; } = new FluxLayoutParam();
        public float UnitCornerRadius { get; set; }
        public Extents UnitPadding { get; set; }
        public string ThemeBackgroundColorPreset { get; set; }
        public string ThemeBackgroundColorChip { get; set; }
        public string ThemeOverlayColorChip { get; set; }

        public void UpdateLayout()
        {
        }

        /// <summary>A named part of the view, where it has one.</summary>
        public FluxView GetElement(string name) => FindChildByName(name) as FluxView;

        public UnitSize UnitSize { get; set; }

        public int UnitSizeWidth
        {
            get => UnitSize?.Width ?? 0;
            set => UnitSize = new UnitSize(value, UnitSize?.Height ?? 0);
        }

        public int UnitSizeHeight
        {
            get => UnitSize?.Height ?? 0;
            set => UnitSize = new UnitSize(UnitSize?.Width ?? 0, value);
        }

        public UnitPosition UnitPosition { get; set; } = new UnitPosition(0, 0);
        public int UnitPositionX { get; set; }
        public int UnitPositionY { get; set; }
    }
}
