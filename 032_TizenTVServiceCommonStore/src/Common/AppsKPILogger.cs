using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's usage log: page enter and leave, page options and click events, sent to the TV's
    /// event logger under the store's service name.
    /// </summary>
    public static class AppsKPILogger
    {
        public const string SERVICE_NAME = "com.quavilor.tv.store";

        /// <summary>Whether the recommended row has been shown once since the main page opened.</summary>
        public static bool bFirstShowRecommended = false;

        /// <summary>Whether an impression event of the recommended row is still due.</summary>
        public static bool bNeedRecommendedImpressionKPI = true;

        /// <summary>Number of rows shown on the main page.</summary>
        public static int displayListCount = 0;

        private static string currentPage = "";

        public static void Init()
        {
            currentPage = "";
            bFirstShowRecommended = false;
            bNeedRecommendedImpressionKPI = true;
            displayListCount = 0;
        }

        public static void AddEventLog(string eventName, JsonData description)
        {
            string text = description == null ? "" : description.ToJson();
            AppsLogger.Log("KPI event " + eventName + " " + text);
            Tizen.TV.Logger.Logger.AddEventLogAsync(SERVICE_NAME, eventName, currentPage, text);
        }

        public static void EnterPage(string page, JsonData option = null)
        {
            currentPage = page;
            AddEventLog("ENTER_PAGE", Describe(page, option));
        }

        public static void LeavePage(string page)
        {
            AddEventLog("LEAVE_PAGE", Describe(page, null));
            if (currentPage == page)
            {
                currentPage = "";
            }
        }

        /// <summary>
        /// Enters the page again when the store comes back to the front; with no page, the page
        /// left last.
        /// </summary>
        public static void EnterPageTemp(string page = null)
        {
            EnterPage(string.IsNullOrEmpty(page) ? currentPage : page);
        }

        /// <summary>
        /// Leaves the page while the store is behind something else; the page is remembered.
        /// </summary>
        public static void LeavePageTemp(string page = null)
        {
            string left = string.IsNullOrEmpty(page) ? currentPage : page;
            AddEventLog("LEAVE_PAGE", Describe(left, null));
            currentPage = left;
        }

        public static void EnterThePage(string eventName, JsonData option)
        {
            AddEventLog(eventName, option);
        }

        public static void SetPageOptionD(string page, JsonData option)
        {
            AddEventLog("PAGE_OPTION", Describe(page, option));
        }

        private static JsonData Describe(string page, JsonData option)
        {
            JsonData data = new JsonData();
            data["page"] = page ?? "";
            if (option != null)
            {
                data["option"] = option;
            }
            return data;
        }
    }
}
