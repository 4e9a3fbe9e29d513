/*
 * Keeps one shared, ordered list of recent search keywords and shows it as a horizontal list row.
 * The list is loaded from the search storage the first time the type is used, and it is written
 * back in full after every change. AddKeyword moves a repeated keyword to the front instead of
 * adding it twice, and it trims the list to the cap. The list row builds its bridge from
 * GetHistoryItems once, in its constructor. Clicking a keyword sends its text to the entry, and
 * clicking the trailing button only opens the clear-all popup.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The keywords searched last, newest first, at most ten, kept in the search storage under
    /// "recent_keywords" (a JSON list of strings) while the privacy setting allows history.
    /// </summary>
    internal class RecentKeywordCollection
    {
        private const string STORAGE_KEY = "recent_keywords";
        private const int MAX_COUNT = 10;

        /// <summary>
        /// Created by the static initializer, so the storage read in the constructor runs once per
        /// process, and every caller shares this one list.
        /// </summary>
        public static RecentKeywordCollection Instance { get; } = new RecentKeywordCollection();

        private readonly List<string> keywords = new List<string>();

        private RecentKeywordCollection()
        {
            // Empty or invalid stored text gives the missing element, whose Count is 0, so the
            // loop adds nothing. A stored object has a count, but int indexing on it gives the
            // missing element, so its entries are skipped.
            SafeJsonElement saved = SafeJsonElement.Parse(SearchStorage.Instance.GetItem(STORAGE_KEY));
            for (int i = 0; i < (saved?.Count ?? 0); i++)
            {
                string keyword = (string)saved[i];
                // A null entry casts to null and is dropped. A non-string entry such as 5 comes
                // back as its JSON text "5" and is kept.
                if (!string.IsNullOrEmpty(keyword)) keywords.Add(keyword);
            }
        }

        private void Save()
        {
            // Replaces the stored value with the whole current list, for example ["b","a"].
            SearchStorage.Instance.SetItem(STORAGE_KEY, keywords.ToSafeJsonElement().ToJsonString());
        }

        public void AddKeyword(string keyword)
        {
            // When the keyword is empty or the viewing-history privacy check returns false,
            // nothing changes in memory or in storage.
            if (string.IsNullOrEmpty(keyword) || !SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
            {
                return;
            }
            // Removing first keeps each keyword once, matching case-sensitively. For example,
            // adding a to [b, a, c] gives [a, b, c].
            keywords.Remove(keyword);
            keywords.Insert(0, keyword);
            // A list loaded from storage is not capped, so this also trims a longer one. With 10
            // keywords plus a new one, RemoveRange(10, 1) drops the oldest entry.
            if (keywords.Count > MAX_COUNT)
            {
                keywords.RemoveRange(MAX_COUNT, keywords.Count - MAX_COUNT);
            }
            Save();
        }

        /// <summary>
        /// Runs whatever the privacy setting is, and it stores [] rather than removing the key.
        /// </summary>
        public void ClearAllKeyword()
        {
            keywords.Clear();
            Save();
        }

        public int GetKeywordsCount() => keywords.Count;

        /// <summary>The keywords for the keyboard's suggestion line, newest first.</summary>
        public List<string> GetIMEKeywords() => new List<string>(keywords);

        /// <summary>The rows of the recent search list: the keywords, then the clear-all button.</summary>
        public List<object> GetHistoryItems()
        {
            // Each index is the keyword's position, so row item i matches keywords[i]. With no
            // keywords the button is left out and the list is empty.
            var items = new List<object>();
            for (int i = 0; i < keywords.Count; i++)
            {
                items.Add(new KeywordItemModel { viewType = "KEYWORD", Text = keywords[i], index = i });
            }
            if (keywords.Count > 0)
            {
                // The 720p icon is chosen when the license-model check returns true.
                items.Add(new TipIconButtonItemModel
                {
                    viewType = "DELETE_BUTTON",
                    name = "clear_all_keywords",
                    iconResourceURL = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_DELETE_RECENT_KEYWORD_720P : ResourceManager.ICON_DELETE_RECENT_KEYWORD,
                    tipText = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL,
                });
            }
            return items;
        }
    }

    /// <summary>
    /// The landing page row of recent search keywords: a keyword starts its search again; the
    /// clear button asks to clear them all.
    /// </summary>
    internal class RecentSearchKeywordList : Component
    {
        private readonly NList list;
        private readonly HistoryBridge bridge;
        public string firstInLandingPageTtsPrefix = "";

        public RecentSearchKeywordList()
        {
            Name = "recentSearchKeywordList";
            list = new NList("P_NListH_01") { Name = "recent_keywords" };
            // GetHistoryItems returns a new list, so the bridge holds the rows as they were at
            // construction.
            bridge = new HistoryBridge(RecentKeywordCollection.Instance.GetHistoryItems());
            list.SetBridge(bridge);
            list.ItemClickEvent += OnItemClick;
            Add(list);
        }

        public HistoryBridge GetBridge() => bridge;

        public NList GetList() => list;

        private void OnItemClick(object sender, NList.ItemClickEventArgs e)
        {
            // Looks the row up through the bridge by click position; in the layout from
            // GetHistoryItems, the clear button is the last item.
            object data = bridge.GetData(e.ItemIndex);
            if (data is KeywordItemModel keyword)
            {
                SearchLogger.Log("recent keyword: " + keyword.Text);
                // The history flag is set before the keyword event is triggered.
                StateMachine.EnterPointState.searchFromHistoryList = true;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, keyword.Text);
            }
            else if (data is TipIconButtonItemModel)
            {
                // Nothing is cleared here; this only opens the popup by its name.
                PopupManager.Instance.CreatePopup("ask_clear_all_recent_searches_popup", "");
            }
        }

        public void SetFocusToFirstItem() => list.SetFocusTo(0, 0);

        /// <summary>
        /// Focuses the last item of section 0. With 3 keywords plus the button that is index 3, and
        /// Math.Max keeps the index at 0 when the bridge reports no items.
        /// </summary>
        public void SetFocusToLastItem() => list.SetFocusTo(0, Math.Max(0, bridge.GetItemCount(0) - 1));

        public void SetFocusToList() => list.SetFocusToFirstItem();
    }
}
