using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.Home.Sidebar
{
    /// <summary>
    /// Class for deal with common action
    /// </summary>
    public static class SidebarCommon
    {
        /// <summary>
        /// While this file is missing, Run loads with sync count 1 inside a transaction.
        /// </summary>
        internal static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/db_ready";

        internal static readonly string QUICKSETTING_LOAD = "memory/home/quick_setting_load_done";
    }
}
