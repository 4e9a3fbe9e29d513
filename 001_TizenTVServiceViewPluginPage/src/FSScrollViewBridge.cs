/*
 * Adapts a MultiViewModel's grouped tile data to a scroll view. It creates LayerViewWrapper views,
 * binds tiles to them, and answers the layout questions (item type, size, scroll type, offsets,
 * visibility flags) from style data refreshed for each tile. It also tracks when the first batch
 * of items has finished binding. The constructor caps a count of items that must bind in Request
 * mode, BindData registers their last-bind callbacks, and OnLastItemBindRequested counts
 * completions; once completions equal registrations, it waits for DPI06 resource tasks and then
 * sends DPI06Finished. A fallback timer sends the same event if completion never comes, and
 * Destroy detaches and disposes both timers.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using UnitSize = Tizen.TV.FLUX.UnitSize;
using Timer = Tizen.NUI.Timer;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class FSScrollViewBridge : ScrollViewBridge<TileViewModel, LayerViewWrapper>
    {
        /// <summary>
        /// Raised by a 100 ms timer that BindData starts whenever it is not already running. The
        /// tick returns false, so it fires once per start.
        /// </summary>
        internal event Action OnFinishedBindData;
        private readonly MultiViewModel vm;
        /// <summary>
        /// Scratch style data shared by every layout method: each one calls Update for the queried
        /// tile and reads it at once. If the data item is null, the values left from the previously
        /// queried tile are returned.
        /// </summary>
        private LayerViewStyleData dummyData = new LayerViewStyleData();
        private int currentTabGroup = 1; // Fixed Group : 0 , TabGroup Start = 1
        private readonly int FIXEDGROUP_USING_TAB = 0;
        private Timer onFinishedCallTimer = null;
        private Timer dPI06FinishedTimer = null;
        /// <summary>
        /// Items still to bind in Request mode. It starts at the smaller of the DPI range and the
        /// item count of groups 0 through currentTabGroup, and BindData decrements it.
        /// </summary>
        private int requestLastBindItemCallBackCount = 0;
        /// <summary>
        /// Bound views whose RegisterLastBindItemCallback returned true.
        /// </summary>
        private int registerLastBindItemCallBackCount = 0;
        /// <summary>
        /// Callbacks that came back with a non-null sender; the null call made when the request
        /// budget runs out is not counted.
        /// </summary>
        private int completedLastBindItemCallBackCount = 0;

        public FSScrollViewBridge(MultiViewModel vm) : base(vm.GetDataList())
        {
            this.vm = vm;
            this.ListInfo.LocalRecyclerCacheSize = 1;
            onFinishedCallTimer = new Timer(100);
            onFinishedCallTimer.Tick += OnFinishedTimerTick;

            // Fallback that sends DPI06Finished after 10 s. OnLastItemBindRequested re-arms it at
            // 5 s each time it runs.
            dPI06FinishedTimer = new Timer(10000);
            dPI06FinishedTimer.Tick += OnDPI06FinishedTimerTick;
            requestLastBindItemCallBackCount = vm.GetDPIRange();

            // filtering DPIRange and TotalCount
            int totalCount = 0;
            // Sums groups 0 through currentTabGroup inclusive. For example, a fixed group of 3 and
            // tab group 1 of 10 give 13; with a DPI range of 20, the request count drops to 13.
            for(int groupIndex = 0; groupIndex < GetGroupCount(); groupIndex++)
            {
                totalCount += GetItemCount(groupIndex);

                if (groupIndex == currentTabGroup)
                    break;
            }
            FSLogger.Info($"[DPI06]GetTotalCount[{totalCount}], requestLastBindItemCallBackCount[{requestLastBindItemCallBackCount}]");
            if (totalCount <= requestLastBindItemCallBackCount)
                requestLastBindItemCallBackCount = totalCount;

            registerLastBindItemCallBackCount = 0;
            completedLastBindItemCallBackCount = 0;

            dPI06FinishedTimer.Start();
        }

        /// <summary>
        /// Returning false stops the timer after this single tick.
        /// </summary>
        private bool OnFinishedTimerTick(object source, Timer.TickEventArgs e)
        {
            OnFinishedBindData?.Invoke();
            return false;
        }

        private bool OnDPI06FinishedTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Info($"[DPI06] FinishedTimerTick");
            ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.DPI06Finished, true);
            return false;
        }

        /// <summary>
        /// Handlers are detached before the timers are disposed and erased. dummyData is cleared,
        /// so the layout methods that read it must not run after this.
        /// </summary>
        public void Destroy()
        {
            if (onFinishedCallTimer != null)
            {
                onFinishedCallTimer.Tick -= OnFinishedTimerTick;
            }
            if (dPI06FinishedTimer != null)
            {
                dPI06FinishedTimer.Tick -= OnDPI06FinishedTimerTick;
            }
            EraseUtil.DisposeAndEraseTimer(ref onFinishedCallTimer);
            EraseUtil.DisposeAndEraseTimer(ref dPI06FinishedTimer);
            dummyData = null;
        }

        #region ScrollViewBridge

        protected override LayerViewWrapper CreateViewForType(string type)
        {
            using (new CheckTime("CreateView", "CreateViewForType"))
            {
                LayerViewWrapper view = new LayerViewWrapper();
                FSLogger.Debug($"CreateViewForType = {type}");
                view.Focusable = false;
                return view;
            }
        }
        /// <summary>
        /// A null item or tile falls back to the default layer type; otherwise LayerTypeManager
        /// picks the type from the tile.
        /// </summary>
        protected override string GetItemType(TileViewModel data)
        {
            if (data?.Tile == null)
            {
                return VPGUIConfig.DEFAULT_LAYER_TYPE;
            }
            var retType = Singleton<LayerTypeManager>.GetInstance().GetLayerType(data.Tile);
            return retType;
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            var retType = GetItemType(GetDataItem(groupIndex, itemIndex));
            FSLogger.Debug($"({groupIndex}, {itemIndex} => type: {retType})");
            return retType;
        }

        public override bool IsItemUnbindable(int groupIndex, int itemIndex)
        {
            // Only items after index 2 (lite memory) or after index 100 may be unbound; earlier
            // items stay bound.
            return VPGUIConfig.LITE_MEMORY_SUPPORT ? itemIndex > 2 : itemIndex > 100;
        }

        public override void OnUnbindItem(string itemViewType, ComponentBase itemView)
        {
            // count is static and shared by all instances. It is decremented here and incremented
            // in BindData, and is used only in log text.
            FSLogger.Info($"UnBindData[{--count}] {itemViewType}");
            base.OnUnbindItem(itemViewType, itemView);
            var v = itemView as LayerViewWrapper;
            if (v != null)
            {
                v.UnBindData();
                v.WrapperSizeChanged = null;
            }
        }

        private static int count;

        protected override void BindData(LayerViewWrapper view, TileViewModel data, int groupIndex, int itemIndex)
        {
            FSLogger.Info($"BindData[C{++count}][G{groupIndex}I{itemIndex}]{data?.Tile?.ID}");
            if (view != null && data != null)
            {
                // The parent tile is set before the layer view model is looked up for the same
                // tile.
                vm.SetParentTile(data.Tile, groupIndex, itemIndex);
                MultiLayerViewModel layerVM = vm.GetLayerViewModel(data.Tile);

                if (layerVM != null)
                {
                    if (SizeChanged != null)
                    {
                        view.WrapperSizeChanged = this.SizeChanged;
                    }
                    view.OnLastItemBindRequested = this.OnLastItemBindRequested;
                    // isRequest tells the view whether this position lies inside the synchronous
                    // range; see GetRequestSetBridge.
                    bool isRequest = GetRequestSetBridge(groupIndex, itemIndex);

                    // While budget remains, the view binds in Request mode and may register a
                    // last-bind callback. When the budget reaches zero, a null call runs the
                    // completion check, which also covers the case where no view registered (0
                    // equals 0).
                    if (requestLastBindItemCallBackCount > 0) // registered sync data len
                    {
                        view.BindData(data, layerVM, isRequest, LastItemBindRequestedMode.Request);
                        if (view.RegisterLastBindItemCallback())
                            registerLastBindItemCallBackCount++;
                        if (--requestLastBindItemCallBackCount == 0)
                            OnLastItemBindRequested(null);
                    }
                    else
                    {
                        view.BindData(data, layerVM, isRequest, LastItemBindRequestedMode.None);
                    }
                    // Destroying the view removes its tile's page view model through
                    // OnLayerViewDestroy.
                    view.OnDestroy = this.OnLayerViewDestroy;
                    if (!onFinishedCallTimer.IsRunning())
                        onFinishedCallTimer.Start();
                }
                else
                {
                    FSLogger.Error("ViewModel is null");
                }
            }
        }

        /// <summary>
        /// With tabs, the fixed group is always in range, the current tab group uses its own DPI
        /// range, and other groups use SYNC_RANGE_USING_TAB. Without tabs, the DPI range applies:
        /// with a range of 5, item 4 gives true and item 5 gives false.
        /// </summary>
        private bool GetRequestSetBridge(int groupIndex, int itemIndex)
        {
            if (vm.UsingTab)
            {
                if (groupIndex == FIXEDGROUP_USING_TAB)
                {
                    return true;
                }
                else if (currentTabGroup == groupIndex)
                {
                    return vm.GetCurrentGroupDPIRange() > itemIndex;
                }
                else
                {
                    return vm.SYNC_RANGE_USING_TAB > itemIndex;
                }
            }
            else
            {
                return vm.GetDPIRange() > itemIndex;
            }
        }

        private void OnLastItemBindRequested(NList sender)
        {
            if (sender != null)
                completedLastBindItemCallBackCount++;
            FSLogger.Debug($"[DPI06] register [{registerLastBindItemCallBackCount}] completed[{completedLastBindItemCallBackCount}]");

            if (dPI06FinishedTimer != null)
            {
                // Stop, change the interval, then start, so the 5 s fallback counts from the
                // latest bind activity.
                dPI06FinishedTimer.Stop();
                dPI06FinishedTimer.Interval = 5000;
                dPI06FinishedTimer.Start();
            }

            // All registered callbacks have reported. The event is deferred until DPI06 resource
            // tasks complete (5000 as the wait argument), and the fallback timer is stopped first
            // so the event is not sent by it as well.
            if (registerLastBindItemCallBackCount == completedLastBindItemCallBackCount)
            {
                FluxApplication.AddResourceTaskCompletedCallback((uint id) =>
                {
                    FSLogger.Debug($"[DPI06] AddResourceTaskCompletedCallback");
                    if (dPI06FinishedTimer?.IsRunning() ?? false)
                        dPI06FinishedTimer.Stop();
                    ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.DPI06Finished, true);
                }, 5000, FluxApplication.ResourceTaskType.DPI06);
            }
        }

        public override bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            TileViewModel data = GetDataItem(groupIndex, itemIndex);
            // Items without a current element are focusable by default.
            return data?.CurrentElement?.TileFocusable ?? true;
        }

        private void OnLayerViewDestroy(Tile tile)
        {
            vm.RemovePageViewModel(tile);
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            TileViewModel data = GetDataItem(groupIndex, itemIndex);
            if (data != null)
            {
                dummyData.Update(data.Tile);
            }
            // Width is the configured default; height is the tile's LayerHeight plus
            // BottomPadding.
            return new UnitSize(VPGUIConfig.DEFAULT_CONTENT_VIEW_UNITSIZE.Width, dummyData.LayerHeight + dummyData.BottomPadding);
        }

        public override ScrollTypes GetScrollType(int groupIndex, int itemIndex)
        {
            TileViewModel data = GetDataItem(groupIndex, itemIndex);
            if (data != null)
            {
                dummyData.Update(data.Tile);
            }
            // Only "top", "bottom" and "fit" map directly. Any other value gives Nearest unless
            // the remote-key device check returns true, in which case it gives Fit.
            switch (dummyData.ScrollType)
            {
                case "top":
                    return ScrollTypes.Top;
                case "bottom":
                    return ScrollTypes.Bottom;
                case "fit":
                    return ScrollTypes.Fit;
                default:
                    if (!Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
                    {
                        return ScrollTypes.Nearest;
                    }
                    break;
            }
            return ScrollTypes.Fit;
        }

        public override int GetUnitOffset(int groupIndex, int itemIndex)
        {
            TileViewModel data = GetDataItem(groupIndex, itemIndex);
            if (data != null)
            {
                dummyData.Update(data.Tile);
                FSLogger.Info($"[{groupIndex}x{itemIndex}][{data.Tile?.ID}]-[offset : {dummyData.ScrollOffset}]");
            }
            return dummyData.ScrollOffset;
        }

        public override void DisposeItem(LayerViewWrapper layerView)
        {
            if (layerView != null)
            {
                layerView.DisposeItem();
                layerView.Dispose();
                layerView = null;
            }
        }
        #endregion  ScrollViewBridge

        /// <summary>
        /// Groups other than the fixed group 0 and the current tab group count as invisible. Their
        /// first SYNC_RANGE_USING_TAB items get Visible alone, without Sticky. In visible groups,
        /// dynamiclist and gamebannerlist items are Sticky. With tabs, the fixed group is always
        /// Sticky and Visible, and tab items inside the current group's DPI range are Visible;
        /// without tabs, the DPI range decides.
        /// </summary>
        public override ItemFlags GetItemFlagsAt(int groupIndex, int itemIndex)
        {
            bool isInvisibleGroup = currentTabGroup != groupIndex && FIXEDGROUP_USING_TAB != groupIndex;

            FSLogger.Debug($"[{groupIndex}]: {(isInvisibleGroup ? "InVisible" : "Visible")}");

            var type = GetItemType(GetDataItem(groupIndex, itemIndex));
            ItemFlags retFlag = ItemFlags.None;
            if (type == "dynamiclist" || type == "gamebannerlist")
            {
                retFlag = ItemFlags.Sticky;
            }

            if (isInvisibleGroup)
            {
                if (itemIndex < vm.SYNC_RANGE_USING_TAB)
                {
                    return ItemFlags.Visible;
                }
            }
            else
            {
                if (vm.UsingTab)
                {
                    if (groupIndex == FIXEDGROUP_USING_TAB) // fixed Group
                    {
                        return retFlag | ItemFlags.Sticky | ItemFlags.Visible;
                    }
                    else if (itemIndex < vm.GetCurrentGroupDPIRange())
                    {
                        return retFlag | ItemFlags.Visible;
                    }
                }
                else
                {
                    if (itemIndex < vm.GetDPIRange())
                    {
                        return retFlag | ItemFlags.Visible;
                    }
                }

            }

            return retFlag | ItemFlags.None;
        }

        /// <summary>
        /// Converts scroll groups to tab indexes: the fixed group 0 gives -1, and group n gives tab
        /// n - 1.
        /// </summary>
        public override int GetTabGroupIndex(int groupIndex)
        {
            if (groupIndex == FIXEDGROUP_USING_TAB)
            {
                return -1;
            }
            return groupIndex - 1;
        }

        /// <summary>
        /// The start is the top padding; the end is negative, measuring from the content's end up
        /// from the layer bottom plus LayerGap. Example: TopPadding 10, ListTopPadding 5, title 20
        /// with gap 4 gives contentStart 39; with LayerHeight 200, ContentHeight 120 and LayerGap
        /// 8, the end is -(200 - 39 - 120 + 8) = -49. A zero title height also drops the title gap.
        /// </summary>
        public override void GetItemVisibleRectUnitOffset(int groupIndex, int itemIndex, out int itemStartUnitOffset, out int itemEndUnitOffset)
        {
            itemStartUnitOffset = 0;
            itemEndUnitOffset = 0;
            TileViewModel data = GetDataItem(groupIndex, itemIndex);
            if (data != null)
            {
                dummyData.Update(data.Tile);
                LayerViewStyleData viewStyle = dummyData;
                if (viewStyle != null)
                {
                    itemStartUnitOffset = viewStyle.TopPadding;
                    int contentStart = viewStyle.TopPadding + viewStyle.ListTopPadding + (viewStyle.TitleData.Height == 0 ? 0 : viewStyle.TitleData.Height + viewStyle.TitleGap);
                    itemEndUnitOffset = -(viewStyle.LayerHeight - contentStart - viewStyle.ContentHeight + viewStyle.LayerGap);
                }
            }
        }

        /// <summary>
        /// Both focus handlers are overridden with empty bodies, so tile focus changes do nothing
        /// in this bridge.
        /// </summary>
        protected override void Tile_FocusLost(object sender, global::System.EventArgs e) { }

        protected override void Tile_FocusGained(object sender, global::System.EventArgs e) { }
    }

}
