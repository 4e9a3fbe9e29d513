/*
 * Holds the search's mutable state as static fields grouped into nested classes, so any code can
 * read or change it directly. ChangeState fills the entry-point fields from the launch
 * AppControl's extra data. The ClearState methods put their own groups back to the field
 * initializer values. Only three groups have a ClearState, and EnterPointState's leaves several
 * fields as they are, so those values carry across clears.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The search's shared state: how it was entered, what the entry view, the result views, the
    /// query and the voice framework are doing. Each part is reset by its ClearState.
    /// </summary>
    public static class StateMachine
    {
        public enum Shown_View_Type
        {
            INIT_LANDING_PAGE_VIEW_TYPE,
            PARTIAL_SEARCH_RESULT_VIEW_TYPE,
            FULL_SEARCH_RESULT_VIEW_TYPE,
        }

        public static class BixbyActionType
        {
            public static bool isNeedShowSearchResultView = false;
        }

        public static class DetailViewState
        {
            public static bool isShown = false;
            public static bool launchFromAOV = false;
        }

        public static class LandPageState
        {
            public static int LandingPageRowCount = 0;

            /// <summary>Counts the landing page rows that hold content: recent selections and recommendation rows.</summary>
            public static void CountLandingPageRow()
            {
                // Recent selections add at most one row however many there are. For example, 3
                // selections and 2 recommendation rows give a count of 3.
                int count = RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0 ? 1 : 0;
                count += RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
                LandingPageRowCount = count;
            }
        }

        /// <summary>
        /// This group has no reset method; its fields change only when something assigns them
        /// directly.
        /// </summary>
        public static class EntryViewState
        {
            public static int currentIMEAreaWidth = 0;
            public static string inputKeyword = "";
            public static bool isFromVoiceQueryFullscreen = false;
            public static bool isIMEInputFinish = false;
            public static bool isIMEShown = false;
            public static bool isUSBKeyboard = false;
        }

        /// <summary>
        /// This group has no ClearState either, so isFirstInLandingPage and the shown view type
        /// keep their values until they are set again.
        /// </summary>
        public static class SearchResultViewState
        {
            public static string currentBestMatchParsingRestID = "";
            public static string currentParsingRestID = "";
            public static bool isBestMatchShown = false;
            public static bool isEachCategoryShown = false;
            public static bool isFirstInLandingPage = true;
            public static bool isFirstInThisResult = true;
            public static bool isLoadingViewShow = false;
            public static bool isNoResultShown = false;
            public static bool isYoutubeResultShow = false;
            public static Shown_View_Type shownViewType = Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
        }

        public static class SearchQueryState
        {
            public static string conversationID = "";
            public static string currentBody = "";
            public static string currentFullUtterance = "";
            public static string currentQuery = "";
            public static string currentTitle = "";
            public static bool isContextualSearchResult = false;
            public static bool isDeepMediaSearchResult = false;
            public static bool isFilteredSearch = false;
            public static bool isVoiceQuery = false;
            public static int numOfVoiceKeywords = 0;
            public static string searchType = "";
            public static string uuid = "";
            public static string voiceCallerAppID = "";
            public static List<string> voiceKeywords = new List<string>();
            public static List<string> voiceParameters = new List<string>();

            public static void ClearState()
            {
                conversationID = "";
                currentBody = "";
                currentFullUtterance = "";
                currentQuery = "";
                currentTitle = "";
                isContextualSearchResult = false;
                isDeepMediaSearchResult = false;
                isFilteredSearch = false;
                isVoiceQuery = false;
                numOfVoiceKeywords = 0;
                searchType = "";
                uuid = "";
                voiceCallerAppID = "";
                // The lists are replaced with new instances instead of being cleared, so a list a
                // caller still holds keeps its old items.
                voiceKeywords = new List<string>();
                voiceParameters = new List<string>();
            }
        }

        public static class VIFState
        {
            public static string fallbackMessage = "";
            public static bool isFullscreenNeeded = false;
            public static bool isPlayUtterance = false;
            public static bool isRecommendation = false;
            public static string rawData = "";

            public static void ClearState()
            {
                fallbackMessage = "";
                isFullscreenNeeded = false;
                isPlayUtterance = false;
                isRecommendation = false;
                rawData = "";
            }
        }

        /// <summary>
        /// How the search was entered, read from the launch request's extra data: "enterpoint"
        /// (all, ug, voice, firstscreen_recent…), "caller" (the launching app), "keyword", "json"
        /// (a voice query), "preloading" and "sidebar_preloading".
        /// </summary>
        public static class EnterPointState
        {
            /// <summary>
            /// "all" is the starting value, and it is also what an empty or absent enterpoint maps
            /// to.
            /// </summary>
            public static string enterPoint = "all";
            public static bool isDataInvalid = false;
            public static bool isDoingForceExit = false;
            public static bool isLaunchMatchedContent = false;
            public static bool isReLaunchFromHidePartial = false;
            public static bool isSeroTV = false;
            public static bool isSidebarPreloading = false;
            public static bool isTTSInit = false;
            public static bool launchFromBixby = false;
            public static bool launchFromEden = false;
            public static bool launchFromHome = false;
            public static bool launchFromOtherApps = false;
            public static bool launchFromThirdPartVoiceAssistant = false;
            public static bool launchFromVIF = false;
            public static bool preloading = false;
            /// <summary>
            /// ClearState does not reset this counter.
            /// </summary>
            public static int searchCount = 0;
            public static bool searchFromHistoryList = false;
            public static string strJson = "";
            public static string strKeyWords = "";

            /// <summary>
            /// Returns "" when data is not an AppControl event, has no extra data, or lacks the
            /// key, so callers compare with "" and never get null.
            /// </summary>
            private static string Extra(object data, string key)
            {
                if (data is AppControlReceivedEventArgs e && e.ReceivedAppControl?.ExtraData != null
                    && e.ReceivedAppControl.ExtraData.TryGet(key, out string value))
                {
                    return value;
                }
                return "";
            }

            public static bool CheckPreloading(object data)
            {
                // Only the exact text "true" counts; "True" or an absent key gives false.
                return Extra(data, "preloading") == "true";
            }

            public static void ChangeState(object data)
            {
                // Each field here is overwritten from the current request alone, so nothing from
                // an earlier launch is merged in.
                preloading = CheckPreloading(data);
                isSidebarPreloading = Extra(data, "sidebar_preloading") == "true";
                string point = Extra(data, "enterpoint");
                enterPoint = point == "" ? "all" : point;
                strKeyWords = Extra(data, "keyword");
                strJson = Extra(data, "json");
                string caller = Extra(data, "caller");
                // The match is ordinal and case-sensitive: a caller id ending in ".home" sets
                // launchFromHome.
                launchFromHome = caller.EndsWith(".home", global::System.StringComparison.Ordinal);
                launchFromEden = caller == CommonFunction.GetEdenAppName();
                launchFromBixby = enterPoint == "bixby";
                // A voice entry counts as a voice-framework launch only when json data came with
                // it; "voice" without json leaves this false.
                launchFromVIF = enterPoint == "voice" && strJson != "";
                // Any non-empty caller that is neither the home app nor the app named by
                // GetEdenAppName counts as another app. An empty caller sets none of the three
                // flags.
                launchFromOtherApps = caller != "" && !launchFromHome && !launchFromEden;
                SearchLogger.Log("enterPoint = " + enterPoint + ", caller = " + caller + ", keyword = " + strKeyWords + ", preloading = " + preloading);
            }

            public static void ClearState()
            {
                // Resets to the same values ChangeState derives from empty launch data, but leaves
                // isDoingForceExit, isSeroTV, isTTSInit and searchCount unchanged.
                enterPoint = "all";
                isDataInvalid = false;
                isLaunchMatchedContent = false;
                isReLaunchFromHidePartial = false;
                isSidebarPreloading = false;
                launchFromBixby = false;
                launchFromEden = false;
                launchFromHome = false;
                launchFromOtherApps = false;
                launchFromThirdPartVoiceAssistant = false;
                launchFromVIF = false;
                preloading = false;
                searchFromHistoryList = false;
                strJson = "";
                strKeyWords = "";
            }
        }
    }
}
