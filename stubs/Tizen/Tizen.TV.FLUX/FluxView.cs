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

        public UnitSize UnitSize { get; set; } = new UnitSize(0, 0);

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

        /// <summary>True while the view's native body exists (until it is disposed).</summary>
        public bool HasBody() => !disposed;

        public UnitPosition UnitPosition { get; set; } = new UnitPosition(0, 0);
        public int UnitPositionX { get; set; }
        public int UnitPositionY { get; set; }
    }
}
