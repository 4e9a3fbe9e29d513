// Stand-in for the view-plug-in framework's focus line kinds: how the focus line is drawn around a view plug-in.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public enum FocusLineEffect
    {
        Default,
        None,
        NONE = None,
        ModeIndependent,
    }
}
