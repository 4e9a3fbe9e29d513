using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// What the apps tab's data side and its component share: the sidebar mode and the refresh of
    /// the running tab.
    /// </summary>
    public static class ATCommonFunction
    {
        /// <summary>
        /// True while the tab is shown in the sidebar; the tab component then ignores show and hide
        /// events.
        /// </summary>
        public static bool IsSidebarMode { get; set; }

        /// <summary>
        /// Tells the running apps tab to load its rows again from the preview data. The refresh is
        /// posted to the main thread, so it runs after the caller has handed the rows over.
        /// </summary>
        public static void UpdateCompAppsTab()
        {
            AppsCommonLogger.Error("");
            FSEventManager.Send<FSEventManager.Object>(delegate
            {
                List<Component> tabs = new List<Component>();
                AppListManager.GetInstance().GetComponents(CompAppsTab.CLASS_ID, ref tabs);
                foreach (Component tab in tabs)
                {
                    tab.ReloadChild();
                    tab.UpdateAll();
                }
            });
        }
    }
}
