// Stand-in for the TV UI framework's flags of a scroll-view item.
namespace Tizen.TV.FLUX.Component.Extension
{
    [global::System.Flags]
    public enum ItemFlags
    {
        None = 0,
        Visible = 1,
        Sticky = 2,
    }
}
