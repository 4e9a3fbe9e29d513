/*
 * Area combinations shown; AppsList is an alias with Apps's value.
 */
namespace QuickLaunch.System
{
    public enum ShowMode
    {
        Apps,
        Gadget,
        Apps_AIHint,
        Apps_Gadget,
        Apps_Gadget_AIHint,
        AppsList = Apps,
    }
}
