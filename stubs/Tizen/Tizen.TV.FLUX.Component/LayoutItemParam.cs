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
        /// <summary>How the items line up across the layout's direction.</summary>
        public Aligns ItemAlign { get; set; }
        public LayoutTypes type { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
        public RearrangeRules Rearrange { get; set; }
        public OmissionRules Omission { get; set; }
        public Margin Margin { get; set; } = new Margin();
        /// <summary>A table layout's rows and columns, and a table item's cell.</summary>
        public TableLayoutInfoType TableLayoutInfo { get; } = new TableLayoutInfoType();
        public TableLayoutItemInfoType TableLayoutItemInfo { get; } = new TableLayoutItemInfoType();

        public class TableLayoutInfoType
        {
            public int RowCount { get; set; }
            public int ColumnCount { get; set; }
        }

        public class TableLayoutItemInfoType
        {
            public int RowIndex { get; set; }
            public int ColumnIndex { get; set; }
            public int RowSpan { get; set; } = 1;
            public int ColumnSpan { get; set; } = 1;
        }
    }
}
