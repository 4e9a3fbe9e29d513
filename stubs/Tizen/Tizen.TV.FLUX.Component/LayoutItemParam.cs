// Stand-in for the TV UI framework's layout parameters: kept, not laid out.
namespace Tizen.TV.FLUX.Component
{
    public class Padding
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    public class LayoutItemParam
    {
        public ResizePolicyTypes WidthResizePolicy { get; set; }
        public ResizePolicyTypes HeightResizePolicy { get; set; }
        public Aligns Align { get; set; }
        public int Weight { get; set; }
        public Padding Padding { get; set; } = new Padding();
        public int Priority { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
    }

    public class FluxLayoutParam : LayoutItemParam
    {
        public int ItemGap { get; set; }
        public LayoutTypes type { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
        public RearrangeRules Rearrange { get; set; }
    }
}
