/*
 * Builds a bottom-left panel holding a vertical list of the presenter's items, sized from the item
 * count, and connects item clicks and key presses to the capsule's flow. The constructor
 * initializes the presenter and nests listView inside contentView inside bgView on the parent. It
 * leaves dataList[0] empty; a subclass fills it and calls SetListData to create the list bridge.
 * Clicking an item sends that item's "index" value through MessagePortManager and raises the exit
 * event. ShowView shows and speaks the presenter's response and focuses the first row. Dispose
 * unhooks the events and removes and disposes the layouts from the innermost outward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Service.CNCapsule
{
    internal class HorizontalListView : BaseView
    {
        private Tizen.TV.FLUX.Component.Layout parentView;
        private Tizen.TV.FLUX.Component.Layout bgView;
        private Tizen.TV.FLUX.Component.Layout contentView;
        protected ListVEx listView;
        /// <summary>
        /// Holds a single group; subclasses fill dataList[0] before SetListData passes it to the
        /// list.
        /// </summary>
        protected List<List<object>> dataList = null;
        /// <summary>
        /// Same ArrayList as the presenter's ListItems; its elements are read as
        /// Dictionary&lt;string, string&gt;.
        /// </summary>
        protected ArrayList items;
        /// <summary>
        /// Panel height set in the constructor and clamped again by UpdateLayout for the current
        /// orientation.
        /// </summary>
        private int bgHeight;
        private CommonDefine.ListType _listType;

        public HorizontalListView(Tizen.TV.FLUX.Component.Layout parentView, CommonDefine.ListType listType) : base()
        {
            Logger.Log("");
            _listType = listType;
            // Init runs first because ItemsCount and ListItems are read below.
            HorizontalListViewPresenter.Instance.Init();
            // Set back to true in Dispose.
            ViewManager.Instance.exitOnVoiceKey = false;
            this.parentView = parentView;
            responseView = new ResponseView();
            // Eight plus 12 per item minus 2: 5 items give 8 + 60 - 2 = 66. The IOT type uses 18
            // per item, so 5 items give 96.
            int height = 8 + (HorizontalListViewPresenter.Instance.ItemsCount * 12) - 2;
            if (listType == CommonDefine.ListType.IOT)
            {
                height = 8 + (HorizontalListViewPresenter.Instance.ItemsCount * 18) - 2;
            }

            int maxH = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Horizontal) ? 109 : 167;
            // Capped by orientation. For example, 8 IOT items give 150, which becomes 109 when
            // horizontal and stays 150 when vertical, under the 167 cap.
            height = Math.Min(height, maxH);
            bgHeight = height;
            Logger.Log("height : " + height);

            bgView = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.RelativeLayout);
            bgView.Name = "bgView";
            bgView.LayoutParam.Padding.Left = 4;
            bgView.LayoutParam.Padding.Bottom = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Horizontal) ? 19 : 49;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgView.LayoutParam.Align = Aligns.BOTTOM_LEFT;
            parentView.Add(bgView);

            contentView = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.LinearLayout);
            contentView.Name = "contentView";
            contentView.UnitSize = new UnitSize(70, height);
            contentView.BackgroundImage = ResourceManager.PANNEL_BG;
            contentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            contentView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bgView.Add(contentView);

            listView = new ListVEx(listType, "P_ListV_01");
            listView.RowGap = 2;
            listView.UnitSize = new UnitSize(70, height);
            listView.Padding = new Extents(4, 4, 5, 5);
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            // The scroll bar is hidden only when the element is found.
            listView.GetElement("ScrollBar")?.Hide();
            listView.BackgroundColor = Color.Transparent;
            listView.BounceBackEnabled = false;
            listView.KeyEvent += ListView_KeyEvent;
            listView.ItemClickEvent += ListView_ItemClickEvent;
            contentView.Add(listView);

            items = HorizontalListViewPresenter.Instance.ListItems;
            dataList = new List<List<object>>();
            dataList.Add(new List<object>());

            this.bgView.UpdateLayout();
            this.parentView.UpdateLayout();
        }

        public override void UpdateLayout()
        {
            Logger.Log("");
            bgView.LayoutParam.Padding.Bottom = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Horizontal) ? 19 : 49;
            int maxH = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Horizontal) ? 109 : 167;
            // The clamped value overwrites bgHeight, so the height can only shrink. For example,
            // 150 becomes 109 in horizontal, and a later switch to vertical keeps min(109, 167) =
            // 109.
            bgHeight = Math.Min(bgHeight, maxH);
            Logger.Log("bgHeight " + bgHeight);
            contentView.UnitSizeHeight = bgHeight;
            listView.UnitSize = new UnitSize(70, bgHeight);
            contentView.UpdateLayout();
            bgView.UpdateLayout();
            base.UpdateLayout();
        }

        private void ListView_ItemClickEvent(object sender, ItemClickEventArgs e)
        {
            Logger.Log("ItemIndex " + e.ItemIndex);
            // The presenter item is picked by the focused local index rather than e.ItemIndex. The
            // rows were built from ListItems in the same order.
            listView.GetFocusedItemIndex(out var level, out var localIndex);
            var targetItem =
                HorizontalListViewPresenter.Instance.ListItems[localIndex] as Dictionary<string, string>;
            MessagePortManager.Instance.SendItemSelectedCmd(HorizontalListViewPresenter.Instance.actionId, HorizontalListViewPresenter.Instance.domain, targetItem["index"]);
            // The flag is set before the exit event is raised, the same order VoiceSelection uses
            // in IotView.
            skipEndTTSEvent = true;
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
        }

        private bool ListView_KeyEvent(object source, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Log("key " + e.Key.KeyPressedName);
            // Every key press restarts the timer. Returning false leaves the key unconsumed, so
            // the list still handles navigation.
            ResetTime();
            return false;
        }

        protected virtual void SetListData()
        {
            // Only group 0 is handed to the list's bridge.
            listView.CreateBridge(dataList[0]);
            Logger.Log("");
        }

        public void MoveNextPage()
        {
            listView.MoveNextPage();
        }

        public void MovePreviousPage()
        {
            listView.MovePreviousPage();
        }

        public override void ShowView()
        {
            Logger.Log("");
            responseView?.ShowView(HorizontalListViewPresenter.Instance.response);
            // The same response text is shown on screen and sent to be spoken.
            MessagePortManager.Instance.SendStarTTSCmd(HorizontalListViewPresenter.Instance.response);
            bgView.UpdateLayout();
            // The list becomes the current focus view before its first row (group 0, item 0) takes
            // focus.
            FocusManager.Instance.SetCurrentFocusView(listView);
            listView.SetFocusTo(0, 0);
            base.ShowView();
        }

        public override void HideView()
        {
            Logger.Log("");
            responseView?.HideView();
            base.HideView();
        }

        public override void Dispose()
        {
            Logger.Log("");
            // Restores the flag that the constructor cleared.
            ViewManager.Instance.exitOnVoiceKey = true;
            if (contentView != null)
            {
                // Each child is detached from its parent before it is disposed. The list's
                // handlers are removed first, so no further callbacks reach this view.
                bgView.Remove(contentView);
                if (listView != null)
                {
                    contentView.Remove(listView);
                    listView.KeyEvent -= ListView_KeyEvent;
                    listView.ItemClickEvent -= ListView_ItemClickEvent;
                    listView.Dispose();
                    listView = null;
                }
                contentView.Dispose();
                contentView = null;
            }
            if (bgView != null)
            {
                parentView?.Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }
            responseView?.Dispose();
            base.Dispose();
        }

        public override void Exit()
        {
            // The exit event is raised before the base class exits.
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            base.Exit();
        }
    }
}
