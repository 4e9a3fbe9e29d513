// Stand-in for NUI's text alignments.
namespace Tizen.NUI
{
    public enum HorizontalAlignment
    {
        Begin,
        Center,
        End,
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
    }
}
