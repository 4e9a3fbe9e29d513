// Stand-in for NUI's resize and size-scale policies of a view (kept; no layout is done).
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

    public enum SizeScalePolicyType
    {
        UseSizeSet,
        FitWithAspectRatio,
        FillWithAspectRatio,
    }
}
