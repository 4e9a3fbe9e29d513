// Stand-in for NUI's visibility change kinds: here a view only changes its own visibility.
namespace Tizen.NUI
{
    public enum VisibilityChangeType
    {
        Self,
        Parent,
    }
}
