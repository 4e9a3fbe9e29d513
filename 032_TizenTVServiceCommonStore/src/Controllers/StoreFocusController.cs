using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Where focus is in the store. ClearFocus keeps the widget it takes focus from in a cache, so
    /// that it can be given back (GetCacheFocus) when the store becomes active again.
    /// </summary>
    public static class StoreFocusController
    {
        private static FluxView cacheFocus = null;

        /// <summary>While false (the store is deactivated) focus requests are not carried out.</summary>
        public static bool IsActive = true;

        /// <summary>Name of the widget that had focus when the store was deactivated.</summary>
        public static string strDeactiveFocusName = "";

        public static void Init()
        {
            cacheFocus = null;
            IsActive = true;
            strDeactiveFocusName = "";
        }

        public static FluxView GetFocus()
        {
            return FocusManager.Instance.GetCurrentFocusView() as FluxView;
        }

        /// <summary>
        /// The focused widget wrapped with its position, for handing to a popup or a page that
        /// gives focus back later.
        /// </summary>
        public static FluxViewEx GetCurrentFocus()
        {
            FluxView focus = GetFocus() ?? cacheFocus;
            var current = new FluxViewEx();
            current.FocusWidget = focus;
            current.Name = focus?.Name ?? "";
            if (focus?.GetParent() is ListBase list)
            {
                current.FocusWidgetItemIndex = list.GetFocusedItemIndex(out int groupIndex, out _);
                current.FocusWidgetGroupIndex = groupIndex;
            }
            return current;
        }

        public static FluxView GetCacheFocus()
        {
            return cacheFocus;
        }

        public static void ClearCacheFocus()
        {
            cacheFocus = null;
        }

        public static void ClearFocus()
        {
            FluxView focus = GetFocus();
            if (focus != null)
            {
                cacheFocus = focus;
            }
            FocusManager.Instance.ClearFocus();
        }

        public static void SetFocus(FluxView view)
        {
            if (view == null || !IsActive)
            {
                AppsLogger.Log("no focus set, view = " + view?.Name + ", IsActive = " + IsActive);
                return;
            }
            FluxView target = view is FluxViewEx ex ? ex.FocusWidget : view;
            if (target == null)
            {
                return;
            }
            AppsLogger.Log("focus = " + target.Name);
            FocusManager.Instance.SetCurrentFocusView(target);
        }

        /// <summary>
        /// Focuses an item of a list; a negative index focuses the list's current item.
        /// </summary>
        public static void SetListFocus(ListBase list, int groupIndex, int itemIndex)
        {
            if (list == null || !IsActive)
            {
                return;
            }
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                list.SetFocusTo(groupIndex, itemIndex);
            }
            else
            {
                int current = list.GetFocusedItemIndex(out int currentGroup, out _);
                list.SetFocusTo(currentGroup < 0 ? 0 : currentGroup, current < 0 ? 0 : current);
            }
        }

        public static void SetOptionListFocus(ListOption list, int itemIndex)
        {
            if (list == null || !IsActive)
            {
                return;
            }
            list.SetFocusTo(itemIndex);
        }
    }
}
