/*
 * Lists the kinds of toast or popup that callers tag requests with.
 */
namespace QuickLaunch.Action.ToastPopup
{
    internal class ToastPopupConstants
    {
        public ToastPopupConstants()
        {
        }

        public enum ToastPopupType
        {
            None,
            TnC,
            SSO
        }

    }
}
