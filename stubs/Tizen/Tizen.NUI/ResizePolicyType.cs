// Stand-in for NUI's resize and size-scale policies (no layout is done here).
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
