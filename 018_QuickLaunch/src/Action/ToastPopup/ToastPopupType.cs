/*
 * Kinds of toast or popup message the launcher can show.
 */
namespace QuickLaunch.Action.ToastPopup
{
    public enum ToastPopupType
    {
        CommonToast,
        CommonPopup,
        QuickLaunchToast
    }
}
