/*
 * Drives a vertical page of sections: the bridge keeps one flat list of NScrollViewData entries in
 * a single group, and each entry's Type picks the view OnCreateItem builds, the height OnBindItem
 * sets and the size ExpectedItemUnitSize predicts. On binding, each list section gets its own
 * DataBridge or HistoryBridge: a DataBridge is created on the first bind, and on later binds its
 * title and data are reset; the public event handlers are also copied into the views. InsertData
 * and RemoveData edit the entry list and notify the base class, while ResetData replaces the list
 * outright.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI.BaseComponents;
using NUIView = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.CommonSearch
{
    using Japanese = SearchTextResources.TextResources;

    internal class NScrollViewBridge : ScrollViewBridge
    {
        /// <summary>
        /// These handlers are copied into the matching views during OnBindItem, so a handler
        /// assigned after an item is bound reaches that view only on its next bind.
        /// </summary>
        public GotoTop.MoveToTopDelegator GotoTopHandler;
        public ResultList.ListEventDelegator ListEventHandler;
        public PartialResultList.ListEventDelegator PListEventHandler;
        public UgList.UGListEventDelegator UGListEventHandler;
        public RecentSearchSelectionList.RecentSearchSelectionListEventDelegator RecentSearchSelectionListEventHandler;
        /// <summary>
        /// This initial empty list is replaced by whatever the constructor receives; a null
        /// argument makes GetGroupCount report no groups.
        /// </summary>
        private List<NScrollViewData> mDatas = new List<NScrollViewData>();
        private List<string> hintList;

        public NScrollViewBridge(List<NScrollViewData> datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// Keeps the caller's list by reference, so the caller's later edits to that list are seen
        /// here without any notification.
        /// </summary>
        public void ResetData(List<NScrollViewData> datas)
        {
            mDatas = datas;
            NotifyDataReset();
        }
        /// <summary>
        /// Shared by all bridges. PrePartialResultList has to run before a PartialResult item is
        /// created, because OnCreateItem returns this instance instead of building a new one.
        /// </summary>
        public static ComponentBase prepareView;
        public static void PrePartialResultList()
        {
            prepareView = new PartialResultList();
        }
        /// <summary>
        /// Maps the entry's type string to a new section view. Result and USBResult share
        /// ResultList, and an unknown type falls back to a GotoTop view. Every view is set to fill
        /// its parent in both directions before it is returned.
        /// </summary>
        public override ComponentBase OnCreateItem(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            ComponentBase componentItem = null;
            switch (viewType)
            {
                case NScrollViewData.Types.Banner:
                    componentItem = new VoiceHintBanner();
                    break;
                case NScrollViewData.Types.VoiceHint:
                    componentItem = new VoiceHintList();
                    break;
                case NScrollViewData.Types.RecentViewed:
                    componentItem = new RecentSearchSelectionList();
                    break;
                case NScrollViewData.Types.UG:
                    componentItem = new UgList();
                    break;
                case NScrollViewData.Types.RecentSearched:
                    componentItem = new RecentSearchKeywordList();
                    break;
                case NScrollViewData.Types.SearchOption:
                    componentItem = new SearchOptionsList();
                    break;
                case NScrollViewData.Types.GotoTop:
                    componentItem = new GotoTop();
                    break;
                case NScrollViewData.Types.Result:
                case NScrollViewData.Types.USBResult:
                    componentItem = new ResultList();
                    break;

                case NScrollViewData.Types.PartialResult:
                    componentItem = prepareView;
                    break;

                case NScrollViewData.Types.Loading:
                    componentItem = new SearchLoading();
                    break;

                case NScrollViewData.Types.NoResult:
                    componentItem = new SearchNoResult();
                    break;

                case NScrollViewData.Types.NoResultPartial:
                    componentItem = new SearchNoResultPartial();
                    break;

                default:
                    componentItem = new GotoTop(); //exception
                    break;
            }
            componentItem.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
            componentItem.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
            return componentItem;
        }

        public override void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            SearchLogger.Log("groupIndex = " + groupIndex);
            SearchLogger.Log("itemIndex = " + itemIndex);

            // Because GetGroupCount reports a single group, any groupIndex other than 0 makes
            // every itemIndex invalid here, and the bind is skipped without touching the view.
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                return;
            }

            // itemIndex addresses mDatas directly; the group index only served the validity check
            // above.
            NScrollViewData data = mDatas[itemIndex];

            switch (data.Type)
            {
                case NScrollViewData.Types.Banner:
                    VoiceHintBanner banner = itemView as VoiceHintBanner;
                    if (banner == null)
                    {
                        break;
                    }
                    banner.UnitSizeHeight = CommonDefine.LANDING_PAGE_BANNER_H;
                    // The banner is always bound with an empty list.
                    banner.BindData(new List<string>());
                    break;
                case NScrollViewData.Types.VoiceHint:
                    VoiceHintList list = itemView as VoiceHintList;
                    if (list == null)
                    {
                        break;
                    }
                    list.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_VOICE_H;
                    // On the first bind, a DataBridge is created with FixedFocus off; later binds
                    // keep that bridge and only swap in the entry's title and Datas.
                    list.firstInLandingPageTtsPrefix = GetFirstInLaningPageTTS();
                    if (list.GetBridge() == null)
                    {
                        DataBridge bridge = new DataBridge(data.Datas);
                        bridge.ListInfo.FixedFocus = false;
                        list.SetBridge(bridge);
                        bridge.SetTitleText(data.Title);
                    }
                    else
                    {
                        DataBridge bridge = list.GetBridge();
                        if (bridge == null)
                        {
                            break;
                        }
                        SearchLogger.Log("Title : " + data.Title);
                        bridge.SetTitleText(data.Title);
                        bridge.ResetData(data.Datas);
                    }
                    break;
                case NScrollViewData.Types.RecentSearched:
                    RecentSearchKeywordList viewList = itemView as RecentSearchKeywordList;
                    if (viewList == null)
                    {
                        break;
                    }
                    viewList.UnitSizeHeight = CommonDefine.RECENT_KEYWORD_LIST_H;
                    viewList.firstInLandingPageTtsPrefix = GetFirstInLaningPageTTS();

                    // RecentSearchKeywordList supplies its own HistoryBridge, so this case never
                    // creates one; when none exists, the title and data are not set.
                    HistoryBridge bridge2 = viewList.GetBridge();
                    if (bridge2 == null)
                    {
                        break;
                    }
                    bridge2.SetTitleText(data.Title);
                    bridge2.ResetData(data.Datas);
                    break;
                case NScrollViewData.Types.SearchOption:
                    // Only the height is set for the options list; the entry's Datas are not
                    // passed to the view here.
                    itemView.UnitSizeHeight = CommonDefine.SEARCH_OPTIONS_LIST_H;
                    break;
                case NScrollViewData.Types.USBResult:
                case NScrollViewData.Types.RecentViewed:
                case NScrollViewData.Types.UG:
                case NScrollViewData.Types.Result:
                    // All four content types share this path: any ContentListBase gets the
                    // landing-page list height, and the type-specific handlers are attached by the
                    // casts below.
                    ContentListBase contentList = itemView as ContentListBase;
                    if (contentList == null)
                    {
                        break;
                    }
                    SearchLogger.Log("Title : " + data.Title);
                    contentList.UnitSizeHeight = CommonDefine.LANDING_PAGE_CONTENT_LIST_H;

                    // A ResultList gets its list name and ListEventHandler; every other content
                    // list instead gets the landing-page TTS prefix and takes the entry title as
                    // its Name.
                    ResultList resultList = itemView as ResultList;
                    if (resultList != null)
                    {
                        resultList.SetListName(data.listName);
                        resultList.ListEventHandler = ListEventHandler;
                    }
                    else
                    {
                        contentList.firstInLandingPageTtsPrefix = GetFirstInLaningPageTTS();
                        contentList.Name = data.Title;
                    }

                    // These casts are independent of the one above, so a UgList or
                    // RecentSearchSelectionList that is also a ContentListBase gets both the
                    // shared settings and its own event handler.
                    UgList ugList = itemView as UgList;
                    if (ugList != null)
                    {
                        ugList.UGListEventHandler = UGListEventHandler;
                    }

                    RecentSearchSelectionList recentSearchSelectionList = itemView as RecentSearchSelectionList;
                    if (recentSearchSelectionList != null)
                    {
                        recentSearchSelectionList.RecentSearchSelectionListEventHandler = RecentSearchSelectionListEventHandler;
                    }

                    // Content lists create their bridge with FixedFocus on, unlike the VoiceHint
                    // list above.
                    if (contentList.GetBridge() == null)
                    {
                        DataBridge bridge = new DataBridge(data.Datas);
                        bridge.ListInfo.FixedFocus = true;
                        contentList.SetBridge(bridge);
                        bridge.SetTitleText(data.Title);
                    }
                    else
                    {
                        DataBridge bridge = contentList.GetBridge();
                        if (bridge == null)
                        {
                            break;
                        }
                        SearchLogger.Log("Title : " + data.Title);
                        bridge.SetTitleText(data.Title);
                        bridge.ResetData(data.Datas);
                    }
                    break;
                case NScrollViewData.Types.GotoTop:
                    GotoTop gotop = itemView as GotoTop;
                    if (gotop == null)
                    {
                        break;
                    }
                    gotop.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_GOTO_TOP_H;
                    gotop.GotoTopHandler = GotoTopHandler;
                    break;
                case NScrollViewData.Types.NoResult:
                    SearchNoResult noResultItemView = itemView as SearchNoResult;
                    if (noResultItemView == null)
                    {
                        break;
                    }
                    noResultItemView.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_H;
                    // Both no-result views get text rebuilt by GetNoResultText on every bind, so a
                    // change in the cached domain hint string appears the next time the item
                    // binds.
                    noResultItemView.ResetText(GetNoResultText());
                    break;

                case NScrollViewData.Types.PartialResult:
                    PartialResultList partialResultList = itemView as PartialResultList;
                    if (partialResultList == null)
                    {
                        break;
                    }
                    SearchLogger.Log("Title : " + data.Title);
                    partialResultList.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_RESULT_PARTIAL_H;
                    // The partial list takes PListEventHandler, a separate field from the
                    // ListEventHandler given to full result lists.
                    partialResultList.ListEventHandler = this.PListEventHandler;
                    if (partialResultList.GetBridge() == null)
                    {
                        DataBridge bridge = new DataBridge(data.Datas);
                        bridge.ListInfo.FixedFocus = true;
                        partialResultList.SetBridge(bridge);
                        bridge.SetTitleText(data.Title);
                    }
                    else
                    {
                        DataBridge bridge = partialResultList.GetBridge();
                        if (bridge == null)
                        {
                            break;
                        }
                        SearchLogger.Log("Title : " + data.Title);
                        bridge.SetTitleText(data.Title);
                        bridge.ResetData(data.Datas);
                    }
                    break;
                case NScrollViewData.Types.NoResultPartial:
                    SearchNoResultPartial noResultPartialItemView = itemView as SearchNoResultPartial;
                    if (noResultPartialItemView == null)
                    {
                        break;
                    }
                    noResultPartialItemView.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_PARTIAL_H;
                    noResultPartialItemView.ResetText(GetNoResultText());
                    break;
                case NScrollViewData.Types.Loading:
                    itemView.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_LOADING_H;
                    break;
                default:
                    break;
            }

            // Every view that passes the index check, including one whose cast failed in the
            // switch, is stretched to the screen width, laid out again and passed to SizeChanged.
            itemView.UnitSizeWidth = CommonDefine.SCREEN_W;
            itemView.UpdateLayout();
            SizeChanged?.Invoke(itemView);
        }

        public override void OnDestroyItem(ComponentBase itemView)
        {
            SearchLogger.Log("start");
            if (itemView != null)
            {
                // Destroyed views are disposed here; OnUnBindItemView below only logs.
                itemView.Dispose();
            }
        }

        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
            SearchLogger.Log("start");
        }

        /// <summary>
        /// All entries live in one group; only a null list yields zero groups.
        /// </summary>
        public override int GetGroupCount()
        {
            if (mDatas == null)
            {
                return 0;
            }
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (IsValidGroupIndex(groupIndex) == false)
            {
                return 0;
            }
            return mDatas.Count;
        }

        /// <summary>
        /// GetScrollType, GetUnitOffset and IsItemFocusable read mDatas[itemIndex] directly, so
        /// they need an itemIndex below the entry count.
        /// </summary>
        public override ScrollTypes GetScrollType(int groupIndex, int itemIndex)
        {
            return mDatas[itemIndex].ScrollType;
        }

        /// <summary>
        /// The offset comes from the entry, where it defaults to 4 units.
        /// </summary>
        public override int GetUnitOffset(int groupIndex, int itemIndex)
        {
            return mDatas[itemIndex].UnitOffset;
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                // An invalid index reports the view type Error, which matches no case in
                // OnCreateItem and so would build a GotoTop view.
                return "Error";
            }

            return mDatas[itemIndex].Type;
        }

        /// <summary>
        /// Only items at index 4 and above are reported as unbindable; indexes 0 to 3 always return
        /// false here.
        /// </summary>
        public override bool IsItemUnbindable(int groupIndex, int itemIndex)
        {
            return (itemIndex > 3);
        }

        public override bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            return mDatas[itemIndex].Focusable;
        }

        /// <summary>
        /// Every predicted size uses the screen width with a per-type height; an unknown type gets
        /// the generic content height, and an invalid index gets 0 by 0.
        /// </summary>
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                return new UnitSize(0, 0);
            }

            switch (mDatas[itemIndex].Type)
            {
                case NScrollViewData.Types.Banner:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_BANNER_H);
                case NScrollViewData.Types.VoiceHint:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_VOICE_H);
                case NScrollViewData.Types.RecentViewed:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RECENT_VIEWED_H);
                case NScrollViewData.Types.UG:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_UG_H);
                case NScrollViewData.Types.RecentSearched:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RECENT_SEARCHED_H);
                case NScrollViewData.Types.SearchOption:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_SEARCH_OPTION_H);
                case NScrollViewData.Types.GotoTop:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_GOTO_TOP_H);
                case NScrollViewData.Types.Result:
                case NScrollViewData.Types.USBResult:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RESULT_H);

                case NScrollViewData.Types.PartialResult:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RESULT_PARTIAL_H);

                case NScrollViewData.Types.Loading:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_LOADING_H);

                case NScrollViewData.Types.NoResult:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_H);

                case NScrollViewData.Types.NoResultPartial:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_PARTIAL_H);

                default:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_CONTENT_H);
            }
        }

        internal void InsertData(int itemIndex, NScrollViewData data)
        {
            // itemIndex must name an existing entry, and the new entry goes in before it. With 3
            // entries, an index of 3 (appending) or more is ignored and no notification is sent.
            if (IsValidItemIndex(0, itemIndex) == false)
            {
                return;
            }

            mDatas.Insert(itemIndex, data);
            NotifyDataInserted(0, itemIndex, 1, false);
        }

        internal void RemoveData(int fromIndex, int removeNum)
        {
            // The whole range has to fit. With 5 entries, fromIndex 3 and removeNum 2 removes
            // indexes 3 and 4, while removeNum 3 gives 6 > 5 and nothing is removed.
            if (IsValidItemIndex(0, fromIndex) == false || (fromIndex + removeNum) > GetItemCount(0))
            {
                return;
            }

            mDatas.RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(0, fromIndex, removeNum);
        }

        /// <summary>
        /// Returns null instead of throwing when the index fails the same check the bind uses.
        /// </summary>
        internal NScrollViewData GetData(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                return null;
            }

            return mDatas[itemIndex];
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex < 0 || groupIndex >= GetGroupCount())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Goes through GetItemCount, so a bad group index counts as zero items and fails every
        /// item index.
        /// </summary>
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (itemIndex < 0 || itemIndex >= GetItemCount(groupIndex))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// get tts first
        /// </summary>
        /// <returns></returns>
        private string GetFirstInLaningPageTTS()
        {
            // Starts with COM_TV_SID_SEARCH. When CheckVoiceHintShowingCondition returns false,
            // TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT and the promotion message are
            // appended, each preceded by a comma.
            string tts = Japanese.Resources.COM_TV_SID_SEARCH;
            var result = "";

            if (!FunctionProvider.CheckVoiceHintShowingCondition(out result))
            {
                tts = tts + "," + Japanese.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT + "," + TVStatusGetter.Instance.GetPromtionMessage();
            }

            return tts;
        }

        /// <summary>
        /// get noresult text
        /// </summary>
        /// <returns></returns>
        private string GetNoResultText()
        {
            // Builds two lines separated by CRLF: COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND, then,
            // only when the cached domain hint string is non-empty,
            // TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING filled in with that string. With no hints, the
            // text ends in the line break.
            string noResultText = Japanese.Resources.COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND;
            noResultText += "\r\n";

            string domainCollection = DomainCollection.GetCachedDomainHintString();
            if (!string.IsNullOrEmpty(domainCollection))
            {
                noResultText += CommonFunction.TransferMultiLanguage(Japanese.Resources.TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING, domainCollection);
            }

            return noResultText;
        }

    }

    /// <summary>
    /// Describes one section of the scroll view: Type picks the view and height in
    /// NScrollViewBridge, while Title and Datas are handed to the section's list bridge on bind.
    /// </summary>
    public class NScrollViewData
    {
        public static class Types
        {
            public const string Banner = "Banner";
            public const string VoiceHint = "VoiceHint";
            public const string RecentViewed = "RecentViewed";
            public const string UG = "UG";
            public const string RecentSearched = "RecentSearched";
            public const string SearchOption = "SearchOption";
            public const string GotoTop = "GotoTop";
            public const string Result = "Result";
            public const string PartialResult = "PartialResult";
            public const string USBResult = "USBResult";
            public const string Loading = "Loading";
            public const string NoResult = "NoResult";
            public const string NoResultPartial = "NoResultPartial";
        }

        public string Type { get; private set; }

        /// <summary>
        /// Read by GetUnitOffset; defaults to 4.
        /// </summary>
        public int UnitOffset { get; set; } = 4;

        public ScrollTypes ScrollType { get; set; }

        public string Title { get; private set; }

        /// <summary>
        /// Created empty and never replaced; the constructor copies the given items into it rather
        /// than keeping the caller's list.
        /// </summary>
        public List<object> Datas { get; } = new List<object>();

        /// <summary>
        /// Read by IsItemFocusable; every entry is focusable unless a caller sets this to false.
        /// </summary>
        public bool Focusable { get; set; } = true;

        private static int titleCnt;

        /// <summary>
        /// Passed to ResultList.SetListName when a ResultList section binds.
        /// </summary>
        public string listName { get; set; }

        public NScrollViewData(string type, string title = "", List<object> datas = null)
        {
            // Only SearchOption adds anything here: a single settings option, whose image depends
            // on the IsLicenseModel check, wrapped in its own list that becomes the first element
            // of Datas.
            switch (type)
            {
                case Types.Banner:
                    {

                    }
                    break;
                case Types.RecentViewed:
                    {

                    }
                    break;
                case Types.UG:
                    {

                    }
                    break;
                case Types.RecentSearched:
                    {

                    }
                    break;
                case Types.SearchOption:
                    {
                        Title = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION;
                        List<SearchOptionModel> optionList = new List<SearchOptionModel>();
                        SearchOptionModel option = new SearchOptionModel
                        {
                            viewType = 30000,
                            name = "Settings",
                            imageUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_SETTING_720P : ResourceManager.ICON_SEARCH_SETTING,
                            text = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS
                        };
                        optionList.Add(option);
                        Datas.Add(optionList);
                    }
                    break;
                case Types.GotoTop:
                    {

                    }
                    break;
                case Types.Result:
                    {

                    }
                    break;
                default:
                    break;
            }
            // Given items are appended after anything added above, so for SearchOption the option
            // list stays at index 0.
            if (datas != null)
            {
                Datas.AddRange(datas);
            }
            Title = title;
            Type = type;
        }
    }
}
