/*
 * Builds a one-row horizontal list under a search options title, holding a single Settings entry
 * and backed by a SearchOptionsBridge over this class's data list. Focusing an entry speaks the
 * options title, the entry text and a button word. Clicking sends an EV003 KPI and, for index 0,
 * opens the settings popup, then hides the thumbnail info toast. SetFocus and IsFocused let the
 * owner move focus into the list and check whether it holds focus.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchOptionsList : Tizen.TV.FLUX.Component.Component
    {
        private Layout rootLayout;
        protected ListH list;

        private int groupindex;
        SearchOptionsBridge bridge;
        /// <summary>
        /// Shared with the bridge by reference, so the focus handler can index it with the same
        /// item indexes the list uses.
        /// </summary>
        private List<object> data = new List<object>();

        private static readonly int LIST_H = CommonDefine.SEARCH_OPTIONS_LIST_H;
        private static readonly int LIST_TITLE_GAP = 2;
        private static readonly ushort LIST_LEFT_PADDING = 11;

        public SearchOptionsList()
        {
            SearchLogger.Log("---start---");

            rootLayout = new Layout(LayoutTypes.HLayout);
            rootLayout.LayoutParam.Align = Aligns.Top;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Padding.Top = 0;
            Add(rootLayout);
            {
                list = new ListH("P_ListH_01")
                {
                    Name = "optionList",
                    UnitSizeHeight = LIST_H,
                    TitleGap = LIST_TITLE_GAP,
                    Padding = new Extents(LIST_LEFT_PADDING, 0, 5, 0),
                };
                list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.PreferValue;
                list.ClippingEnabled = false;
                list.PressFeedbackEnabled = true;
                list.SubtitleMotionType = "PushKeep";
                list.BounceBackEnabled = false;
                rootLayout.Add(list);

                SearchOptionModel setData = new SearchOptionModel
                {
                    viewType = 30000,
                    name = "Settings",
                    imageUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_SETTING_720P : ResourceManager.ICON_SEARCH_SETTING,
                    text = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS
                };

                data.Add(setData);
                // The bridge keeps this same list, so the Settings item is added before the bridge
                // is created and set.
                bridge = new SearchOptionsBridge(data);
                list.SetBridge(bridge);

                // The title is set after SetBridge, so the bridge's title change is announced to
                // the list now using it.
                bridge.SetTitleText(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION);

                list.ItemClickEvent += List_ItemClickEvent;
                list.ListEvent += List_ListEvent;
            }
        }

        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
        }

        private void List_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            if (e.EventType == ListBase.ListEventType.Focused)
            {
                // param[3] indexes data directly; with only the Settings entry it is 0.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    string tts = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION + ", "
                              + (data[e.param[3]] as SearchOptionModel)?.text
                              + "," + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;

                    SearchLogger.Log("tts:" + tts);
                    FunctionProvider.Instance.VoiceGuide(tts, false);
                }
            }
        }

        private void List_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            // The row count is refreshed first, and this row is reported as the last, e.g. 5 rows
            // give group_pos "5/5".
            StateMachine.LandPageState.CountLandingPageRow();

            string rowCount = StateMachine.LandPageState.LandingPageRowCount.ToString();
            string group_pos = rowCount + "/" + rowCount;

            KpiLogger.Instance.SendKpiEV003("", "Search Option", e.ItemIndex + 1,
                                            "", "na", "na", "na", "n",
                                            "Search Option", "Search Option", group_pos, "na",
                                            "1/1", "Popup", false);
            // The KPI is sent for any index, but only index 0, the Settings entry, opens a popup.
            if (e.ItemIndex == 0)
            {
                PopupManager.Instance.CreatePopup("setting_popup", "");
            }

            // The toast is hidden on every click, whatever the index.
            ThumbInfoToastView.Instance.HideInfo();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed == true)
            {
                return;
            }

            // Explicit disposal unhooks the click handler, frees the list and root layout, and
            // empties data, which the bridge shares.
            if (type == DisposeTypes.Explicit)
            {
                list.ItemClickEvent -= List_ItemClickEvent;
                list.Unparent();
                list.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
                data.Clear();
            }

            base.Dispose(type);
        }

        public void SetFocus()
        {
            SearchLogger.Log("-----start");
            SearchLogger.Log(" Set Focus to option list view ");
            // Focus goes to group 0, item 0, the Settings entry.
            list.SetFocusTo(0, 0);
            SearchLogger.Log("-----end");
        }

        public bool IsFocused()
        {
            int currentFocusGroup;
            int currentFocusIndex;
            list.GetFocusedItemIndex(out currentFocusGroup, out currentFocusIndex);
            // Focus counts only when both reported indexes are 0 or more.
            if (currentFocusGroup >= 0 && currentFocusIndex >= 0)
            {
                SearchLogger.Log("focused groupIndex = " + currentFocusGroup
                    + ", itemIndex = " + currentFocusIndex);
                return true;
            }

            return false;
        }
    }
}
