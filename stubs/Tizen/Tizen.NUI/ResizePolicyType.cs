// Stand-in for NUI's resize policies of a view (kept; no layout is done).
namespace Tizen.NUI
{
    public enum ResizePolicyType
    {
        Fixed,
        UseNaturalSize,
        FillToParent,
        SizeRelativeToParent,
        SizeFixedOffsetFromParent,
        FitToChildren,
        DimensionDependency,
        UseAssignedSize,
    }
}
