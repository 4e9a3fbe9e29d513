using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Sizes and timers of the Apps tab widget's popups, and disposal of their views.
    /// </summary>
    public static class AppsTabWidgetDefine
    {
        public const int ZERO = 0;

        public const uint COMMON_TIMER_INTERVAL_1_MIN = 60 * 1000;

        public const int SET_LOCK_AGE_POPUP_W = 960;
        public const int SET_LOCK_AGE_POPUP_H = 540;
        public const int SET_LOCK_AGE_DROPDOWN_BT_W = 400;
        public const int SET_LOCK_AGE_DROPDOWN_BT_H = 64;
        public const int SET_LOCK_AGE_DROPDOWN_BT_LIST_ITEM_H = 64;

        /// <summary>
        /// Takes the view out of its parent, disposes it and clears the caller's reference.
        /// </summary>
        public static void ComponentDispose<T>(ref T view) where T : View
        {
            if (view == null)
            {
                return;
            }
            view.GetParent()?.Remove(view);
            view.Dispose();
            view = null;
        }
    }
}
