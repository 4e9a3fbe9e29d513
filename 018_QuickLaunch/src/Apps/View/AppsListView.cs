/*
 * Horizontal FLUX list of app buttons that passes list events on to subscribers. On a click it
 * runs the action for the clicked item and then records a KPI entry. Initialize must be called to
 * hook the list and click events, and Terminate removes them again. SetFocus moves focus to an
 * index and saves that index in the shared QuickLaunchContext.
 */
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View.Item;
using QuickLaunch.Apps.View;
using QuickLaunch.Data.KPI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Kpi;
using QuickLaunch.System;
using QuickLaunch.System.AppLaunch;

namespace QuickLaunch.Apps.View
{
    class AppsListView : ListH
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event DelegateOnAppsListEvent OnAppsListFocusChanged = delegate {};
        public delegate void DelegateOnAppsListEvent(ListEventArgs e);

        public AppsListView() : base("P_ListH_01")
        {
            this.UnitSize = new UnitSize(60, ViewConstants.ListHeight);
            this.Focusable = false;
            this.BounceBackEnabled = false;
            this.LongPressMotionEnabled = false;

            // Lets content draw 300 units above and below the list bounds instead of being
            // clipped.
            this.ClippingOffset = new Extents(0, 0, 300, 300);

            this.Padding = new Extents((ushort)ViewConstants.PaddingLeft, (ushort)0, (ushort)0, (ushort)0);
            this.ColumnGap = 2;
        }

        public void Initialize()
        {
            this.ListEvent += OnAppsListEvent;
            ItemClickEvent += OnAppsItemClickEvent;
        }

        public void Terminate()
        {
            this.ListEvent -= OnAppsListEvent;
            ItemClickEvent -= OnAppsItemClickEvent;
        }

        private void OnAppsListEvent(object sender, ListEventArgs e)
        {
            OnAppsListFocusChanged(e);
        }

        private void OnAppsItemClickEvent(object sender, ItemClickEventArgs e)
        {
            var appsItemView = e.ItemView as AppsItemView;

            if (appsItemView != null)
            {
                switch (appsItemView.GetAppsItemName())
                {
                    case AppsItemName.Color:
                        ActionHandler.LaunchColor();
                        break;
                        
                    case AppsItemName.App1:
                    case AppsItemName.App2:
                    case AppsItemName.App3:
                    case AppsItemName.App4:
                        // If focusing the gadget fails, the handler returns here, so no KPI entry
                        // is sent for that click.
                        if (!ActionHandler.SetFocusToGadget(appsItemView.GetAppsItemName()))
                        {
                            return;
                        }
                        break;
                    // Items not listed above are only logged, but they still reach the KPI logging
                    // below.
                    default:
                        Log.E("It's not pre-defined app.");
                        break;
                }

                Singleton<KPIDataLogger>.GetInstance()
                        .SetData(KPIDataConstants.KPIDataCategory.MAIN, "2depth_app", appsItemView.GetAppsItemName().ToString());
                Singleton<KPIDataLogger>.GetInstance().SendKPIAsync(KPIDataConstants.KPIDataCategory.EV002);
            }
        }

        public void SetFocus(int index)
        {
            SetFocusTo(0, index);
            // The index is recorded in the process-wide context after focus is requested.
            Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = index;
        }
    }
}
