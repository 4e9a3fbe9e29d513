// Stand-in for the CoBA business-plug-in interface's show/hide kinds and dim kinds.
namespace Tizen.TV.Service.CoBA.BPI
{
    public enum VisibleType
    {
        Normal,
    }

    public enum DimType
    {
        Full,
        DIM_SHORT,
    }
}
