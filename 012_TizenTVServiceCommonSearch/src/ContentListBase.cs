/*
 * Builds one row of search results: a horizontal NList with an info area below it, stacked in a
 * vertical root layout whose height the component takes on. Item data comes from a DataBridge that
 * is held both here and by the list, so the list can be unbound and later rebound to the same
 * bridge. List events change the row's background chip and, when the last input came from the
 * remote control, show details of the focused item in the info area through the shared
 * ThumbInfoView. A long-press click opens the item's info toast. MoveInTtsText builds spoken text
 * from the first group's title and item count.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

using US = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ContentListBase : Component
    {
        private static readonly int LIST_H = CommonDefine.LANDING_PAGE_CONTENT_LIST_H;
        private static readonly int LIST_INFO_LAYOUT_H = CommonDefine.CONTENT_LIST_INFO_H;
        protected Layout rootLayout;
        public NList list;
        protected DataBridge listBridge;
        protected Layout infoLayout = null;
        protected bool isFirstFocusAfterMoveIn = true;
        public string firstInLandingPageTtsPrefix = "";

        public ContentListBase(string listName)
        {
            SearchLogger.Log("---start---");

            // The root's height follows its children, so UpdateLayout can copy that height back to
            // the component.
            rootLayout = new Layout(LayoutTypes.List);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWithMargin;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            rootLayout.LayoutParam.Align = Aligns.Top;
            rootLayout.LayoutParam.ItemGap = 0;
            this.Add(rootLayout);

            list = new NList("P_NListH_01");
            list.Name = listName;
            list.UnitSizeHeight = LIST_H;
            list.TitleUnitGap = 2;
            list.ColumnUnitGap = 3;
            list.UnitPadding = new Extents(CommonDefine.RESULT_INFO_UNIT_L_R_PADDING, CommonDefine.RESULT_INFO_UNIT_L_R_PADDING, 15, 2);
            list.ItemFocusScaleValue = 1.1f;
            list.CellVerticalAlignment = VerticalAlignmentType.Top;
            list.CellHorizontalAlignment = HorizontalAlignmentType.Left;
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWithMargin;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitToItem;
            // Extents are start, end, top, bottom, so this lets drawing reach 8 units above the
            // list's top edge.
            list.ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 8, 0),
            };
            rootLayout.Add(list);

            // Starts hidden and not focusable, so focus stays on the list and the row's height at
            // first covers only the list.
            infoLayout = new Layout(LayoutTypes.List)
            {
                Name = listName + "_infoarea",
                UnitSizeHeight = LIST_INFO_LAYOUT_H,
                Focusable = false,
            };
            infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWithMargin;
            infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitToItem;
            infoLayout.LayoutParam.ItemGap = 0;
            infoLayout.LayoutParam.Align = Aligns.TopCenter;
            infoLayout.LayoutParam.Padding.Left = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
            infoLayout.LayoutParam.Padding.Right = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
            infoLayout.Hide();
            rootLayout.Add(infoLayout);

            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Width flows down from the component to the root and then to the info area. Height flows
        /// back up from the root. The root is laid out first because the info area copies its
        /// width. ShowInfo, HideInfo and the overlap focus case call this after showing or hiding
        /// the info area so that the row's height follows.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            rootLayout.UnitSizeWidth = this.UnitSizeWidth;
            rootLayout.UpdateLayout();

            infoLayout.UnitSizeWidth = rootLayout.UnitSizeWidth;
            infoLayout.UpdateLayout();

            this.UnitSizeHeight = rootLayout.UnitSizeHeight;
        }

        public void ShowInfo()
        {
            SearchLogger.Log("");
            // With any other input device the info area stays as it was.
            if (CommonFunction.IsLastInputDeviceRemoteControl())
            {
                ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout);
                infoLayout.Show();
                int groupIndex = 0;
                int itemIndex = 0;
                // The group index is discarded, and only the item index is used to look up the
                // bridge. The `as` cast gives null when the item is not a BaseModel.
                list.GetFocusedItemIndex(out groupIndex, out itemIndex);
                var data = listBridge.GetData(itemIndex) as BaseModel;
                ThumbInfoView.Instance.UpdateInfo(data);
                UpdateLayout();
            }
        }

        public void HideInfo()
        {
            SearchLogger.Log("");
            infoLayout.Hide();
            ThumbInfoView.Instance.HideInfoView();
            UpdateLayout();
            ThumbInfoToastView.Instance.HideInfo();
        }

        /// <summary>
        /// Switches on the list's event type. Events not handled below are ignored.
        /// </summary>
        private void List_ListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType.ToString());
            switch (e.EventType)
            {
                case NList.ListEventType.FocusEvent:
                    // Sets chip CC_BG200, resets isFirstFocusAfterMoveIn, and hides the info area
                    // and any toast.
                    rootLayout.ThemeBackgroundColorChip = "CC_BG200";
                    isFirstFocusAfterMoveIn = true;
                    infoLayout.Hide();
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
                case NList.ListEventType.OverlapFocusEvent:
                    rootLayout.ThemeBackgroundColorChip = "CC_BG220";
                    // The background chip has already changed to CC_BG220 before this check. Input
                    // from a device other than the remote changes the color but shows no info.
                    if (!CommonFunction.IsLastInputDeviceRemoteControl())
                    {
                        SearchLogger.Log("Ignore the focus event when input device is not RemoteKey");
                        return;
                    }
                    int groupIndex = 0;
                    int itemIndex = 0;
                    list.GetFocusedItemIndex(out groupIndex, out itemIndex);
                    var data = listBridge.GetData(itemIndex) as BaseModel;
                    // Unlike ShowInfo, the item's data is passed straight to ShowInfoView instead
                    // of through a separate UpdateInfo call.
                    ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout, data);
                    infoLayout.Show();
                    UpdateLayout();
                    break;
                case NList.ListEventType.Destroy:
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// for LongPressExecute
        /// </summary>
        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----e.Type = " + e.Type);
            // GetLoadedItemView gives null when the item's view is not loaded or is not a
            // ThumbBaseView, and in that case no toast is shown. Any click type other than a long
            // press hides the toast.
            if (e.Type == "LongPressExecute")
            {
                var selectedItem = list.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ThumbBaseView;
                if (selectedItem != null && selectedItem != null)
                {
                    selectedItem.ShowInfoToast();
                }
            }
            else
            {
                ThumbInfoToastView.Instance.HideInfo();
            }
        }

        /// <summary>
        /// Keeps its own reference so that ReBinBridge can restore the same bridge after
        /// UnBinBridge.
        /// </summary>
        public void SetBridge(DataBridge bridge)
        {
            listBridge = bridge;
            list.SetBridge(bridge);
        }

        public void ReBinBridge()
        {
            // Binds only when the list has no bridge and SetBridge has supplied one, so repeated
            // calls do not bind twice.
            if (list.GetBridge() == null && listBridge != null)
            {
                SearchLogger.Log("");
                list.BindBridge(listBridge);
            }
        }

        public void UnBinBridge()
        {
            SearchLogger.Log("");
            // Focus is taken off the list before its data source is removed.
            list.KillFocus();
            list.UnbindBridge();
        }

        public NList GetList()
        {
            return list;
        }

        public DataBridge GetBridge()
        {
            return listBridge;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Repeated Dispose calls return at once.
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");

            // The event handlers are detached before the list is released, and each child is
            // unparented before it is disposed. Disposal that is not Explicit skips this cleanup
            // and only calls the base class.
            if (type == DisposeTypes.Explicit)
            {
                list.ListEvent -= List_ListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
                list.Unparent();
                list.UnbindBridge();
                list.Dispose();
                infoLayout.Unparent();
                infoLayout.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1, bool isPrecreation = false, bool motionEnabled = false)
        {
            // Forwards to the bridge currently bound to the list, not to the stored listBridge.
            // While the list is unbound, the null-conditional operator makes this do nothing.
            list.GetBridge()?.NotifyDataInserted(groupIndex, itemIndex, count, isPrecreation, motionEnabled);
        }

        public void SetFocusToList()
        {
            SearchLogger.Log("-----start");
            FocusManager.Instance.SetCurrentFocusView(list);
        }

        public void SetExpectedFocusTo(int itemIndex = 0)
        {
            SearchLogger.Log("-----start");
            // Always targets group 0.
            list.SetFocusTo(0, itemIndex);
        }

        /// <summary>
        /// Requires SetBridge to have been called, and reads only group 0. For a title "Movies" and
        /// 3 items the result is "Movies, " + category + ", 3 " + plural word + ", ". An empty
        /// title drops the first part, a count of 0 drops the second, and with both the result is
        /// "". The trailing ", " is left in place for text added after it.
        /// </summary>
        protected string MoveInTtsText()
        {
            string ttsText = "";

            if (!string.IsNullOrEmpty(listBridge.GetTitleText(0)))
            {
                ttsText = listBridge.GetTitleText(0) + ", " + US.Resources.COM_SID_CATEGORY + ", ";
            }

            if (listBridge.GetItemCount(0) > 0)
            {
                ttsText += listBridge.GetItemCount(0) + " ";
                // Exactly one item uses the singular word. Every larger count uses the plural
                // resource.
                if (listBridge.GetItemCount(0) == 1)
                {
                    ttsText += US.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                }
                else
                {
                    ttsText += US.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                }
            }
            return ttsText;
        }
    }
}
