// Stand-in for the TV UI framework's scroll bar of a list.
namespace Tizen.TV.FLUX.Component
{
    public class ScrollBar : Component
    {
        public bool ArrowVisibility { get; set; }
    }
}
