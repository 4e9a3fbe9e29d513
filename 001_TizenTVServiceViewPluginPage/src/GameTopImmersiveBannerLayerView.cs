/*
 * Shows one banner tile view inside a layer while keeping a flat list of data records, one for
 * each tile view model in the view model's groups. An item's place in that list is its flattened
 * index: the item counts of all earlier groups plus its own item index. The base layer's insert,
 * update, remove and reset callbacks keep the records in step with the view model. Only the
 * focused item, or the first item after a reset, gets a live TileView, held in
 * tileViews[currentViewIndex] and added to baseTileViewLayout. CreateLayerView must run before any
 * banner view is built, because it creates the layout that views are added to.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class GameTopImmersiveBannerLayerView : LayerView
    {
        /// <summary>
        /// One record per tile view model, in flattened order, so the position of an entry must
        /// always equal GetBannerDataListIndex of its group and item.
        /// </summary>
        List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();

        /// <summary>
        /// Shared by every banner view this layer creates; its ViewHeight is overwritten with
        /// StyleData.ContentHeight in CreateLayerView and again in OnRelayout.
        /// </summary>
        TileViewAttribute tileViewAttribute = new TileViewAttribute(1, 1, 62);

        /// <summary>
        /// Parent of the live banner view and the layer's focus target, returned by BaseComponent
        /// and used by TrySetFocus.
        /// </summary>
        Layout baseTileViewLayout = null;
        Layout baseLayout = null;

        public static readonly string TYPE = "gametopimmersivebanner";

        /// <summary>
        /// Slot in tileViews that holds the live banner view; every create and dispose in this
        /// class goes through this slot.
        /// </summary>
        int currentViewIndex = 0;

        TileView[] tileViews = new TileView[2];

        bool isBannerAdReady = false;
        bool isLastFocused = false;

        readonly int Landscape_BottomTouchOffSet = -DisplayMetrics.Instance.UnitToPixel(70);
        readonly int Portrait_BottomTouchOffSet = -DisplayMetrics.Instance.UnitToPixel(39);


        public GameTopImmersiveBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "GameTopImmersiveBannerLayerView";
        }

        /// <summary>
        /// The entry function for the initialization of GameTopImmersiveBannerLayerView class.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");

            return new GameTopImmersiveBannerLayerView(vm);
        }

        /// <summary>
        /// Create the Layout of Banner, using another Layout (For disable original focus ring animation)
        /// </summary>
        protected override void CreateLayerView()
        {
            using (new CheckTime("Create ContentLayerBannerView"))
            {
                base.CreateLayerView();
                layerBg = new Layout()
                {
                    Name = "layerBg"
                };
                layerBg.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)4;
                layerBg.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)5;
                layerBg.LayoutParam.Padding.Right = 0;
                layerBg.LayoutParam.Padding.Top = 0;
                layerBg.LayoutParam.Padding.Bottom = 0;
                // The left padding leaves room for the folded sidebar unless the style asks for
                // full-width content.
                layerBg.LayoutParam.Padding.Left = StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
                layerBg.Focusable = false;
                layerBg.LayoutParam.ItemGap = 0;

                parentLayout.Add(layerBg);

                // Starts non-focusable; CreateBannerView later sets Focusable from the plugin view
                // it adds.
                baseTileViewLayout = new Layout()
                {
                    Name = "baseTileViewLayout",
                    UnitSizeHeight = StyleData.ContentHeight,
                    Focusable = false
                };
                baseTileViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                baseTileViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

                layerBg.Add(baseTileViewLayout);

                tileViewAttribute.ViewHeight = StyleData.ContentHeight;
                FSLogger.DebugC("StyleData.ContentHeight : %d1", StyleData.ContentHeight);

                UpdateLayerStyleData();

                // Layouts are updated after their children are added, so the new sizes and padding
                // take effect.
                layerBg.UpdateLayout();
                this.parentLayout.UpdateLayout();
            }
        }

        void ResetBannerView()
        {
            // If the focused item index is already 0, nothing changes; otherwise the live view is
            // rebuilt for item (0, 0) and focus moves there. The offset is kept. Only the item
            // index is tested, so focus at (2, 0) is left as it is.
            FSLogger.InfoC("Focused : %s1", this.Focused.ToString());

            if (LastFocusItemIndex > 0)
            {
                UpdateBannerView(0, 0);
                SetLastFocusIndex(0, 0, LastFocusOffset);
            }
        }

        public override ComponentBase BaseComponent()
        {
            return baseTileViewLayout;
        }

        /// <summary>
        /// Called when destroy the layer(in LayerView.Destroy()).
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("");

            // Records are cleared first, then both view slots are disposed, the observer is
            // removed, and the layouts are disposed before base cleanup runs.
            tileViewList.Clear();

            for (var i = 0; i < tileViews.Length; i++)
            {
                DestroyBannerView(i);
            }

            ((PageViewModelBase)vm).RemoveObserver(this);

            if (this.baseTileViewLayout != null)
            {
                EraseUtil.DisposeAndEraseLayout(ref baseTileViewLayout);
            }
            EraseUtil.DisposeAndEraseLayout(ref baseLayout);

            base.OnDestroy();
        }

        public void UpdateAttribute(string attribute)
        {
            FSLogger.InfoC("attribute : %s1", attribute);

            // Only a plugin wrapper receives the attribute; an EmptyTileView or an empty slot
            // ignores it.
            if (tileViews[currentViewIndex] is ViewPluginWrapper viewPlugin)
            {
                viewPlugin.UpdateAttribute(attribute);
            }
        }

        /// <summary>
        /// Update tile view on Banner
        /// </summary>
        void UpdateBannerView(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC($"groupIndex : %d1, itemIndex : %d2", groupIndex, itemIndex);

            // The lookup uses the flattened index. A missing record is treated as a removed item,
            // which also runs the base removal. Otherwise the old view is disposed before its
            // replacement is created, so only one view stays attached.
            var bannerTileViewData = GetBannerTileViewData(groupIndex, itemIndex);

            if (bannerTileViewData == null)
            {
                FSLogger.ErrorC("data is null");
                OnRemoveItem(groupIndex, itemIndex);
            }
            else
            {
                DestroyBannerView(currentViewIndex);

                tileViews[currentViewIndex] = CreateBannerView(bannerTileViewData.TileViewModel);
            }
        }

        /// <summary>
        /// Called when the scroll is started.
        /// </summary>
        public override void ScrollStarted()
        {
            base.ScrollStarted();
        }

        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            // Show or hide is sent only when the base consumed the change and LastFocusItemIndex
            // is a valid position in tileViewList. That position is used directly as the flat
            // record index, and the tile's visibility follows DisplayedOnScreen rather than the
            // visible argument.
            var consumed = base.NotifyVisibilityChange(tile, visible);
            if(consumed && IsValidItemIndex())
            {
                TileViewModel tileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                TileVisibilityChanged(tileViewModel?.Tile, DisplayedOnScreen);
            }
            return consumed;
        }

        void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            // A null tile only produces the log line; no Show or Hide is invoked.
            if (tileVisible)
            {
                FSLogger.InfoC("Content Tile.Show: %s1 (%s2)", tile?.ID, tile?.CurrentElement?.Title);
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.InfoC("Content Tile.Hide: %s1 (%s2)", tile?.ID, tile?.CurrentElement?.Title);
                tile?.InvokeHide();
            }
        }

        /// <summary>
        /// Initializes the layer's LayoutItems.
        /// It updates index and offset using lastFocusItemIndex.
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            FSLogger.InfoC("%s1.ResetViews data=%s2", tag, TileUtils.Describe(vm.GetDataList()));
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);

            var dataList = vm.GetDataList();
            var groupList = vm.GetGroupList();

            // The item index is reset to 0 before records are rebuilt, so CreateBannerTile makes
            // the live view for item 0 of the focused group, keeping the group and offset.
            SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);

            // Each non-null model either replaces its existing record or gets a new one at its
            // flattened index. Null models get no record.
            for (var i = 0; i < groupList.Count; i++)
            {
                for (var j = 0; j < dataList[i].Count; j++)
                {
                    var tileViewModel = dataList[i][j];
                    if (tileViewModel != null)
                    {
                        UpdateBannerList(i, j, tileViewModel);
                    }
                }

                // Passing the group count with item 0 gives the total item count. For groups of 3
                // and 2 items this is 3 + 2 = 5, so any records past the fifth, left over from a
                // larger earlier list, are dropped.
                var dataCount = GetBannerDataListIndex(groupList.Count, 0);
                if (tileViewList.Count > dataCount)
                {
                    tileViewList.RemoveRange(dataCount, (tileViewList.Count - dataCount));

                    FSLogger.DebugC("newData : %d1, tileViewList : %d2", dataCount, tileViewList.Count);
                }
            }

            SetLayerProperty(vm.GetRoot());

            FSLogger.DebugC("%s1.ResetViews done lastFocusGroupIndex %d1 lastFocusItemIndex %d2", tag, LastFocusGroupIndex, LastFocusItemIndex);
        }

        /// <summary>
        /// Updates BannerViewData list (in ResetViews())
        /// </summary>
        void UpdateBannerList(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC("groupIndex : %d1, itemIndex : %d2", groupIndex, itemIndex);

            // Existence is decided only by whether the flattened index is inside tileViewList, not
            // by comparing the stored group and item.
            var data = GetBannerTileViewData(groupIndex, itemIndex);
            if (data != null)
            {
                FSLogger.DebugC("Update BannerView");
                UpdateBannerTile(groupIndex, itemIndex, tile);
            }
            else
            {
                FSLogger.DebugC("Create BannerView");
                CreateBannerTile(groupIndex, itemIndex, tile);
            }
        }

        BannerTileViewData GetBannerTileViewData(int groupIndex, int itemIndex)
        {
            // Example: with groups of 3 and 2 items, (1, 1) maps to 3 + 1 = 4, which returns
            // tileViewList[4] when there are at least five records, or null otherwise.
            var bannerDataListIndex = GetBannerDataListIndex(groupIndex, itemIndex);

            FSLogger.InfoC("BannerIndex = %d1, tileViewList.Count = %d2", bannerDataListIndex, tileViewList.Count);

            if (bannerDataListIndex < tileViewList.Count)
            {
                return tileViewList[bannerDataListIndex];
            }

            return null;
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.InfoC("%s1.OnInsertTile %d1, %d2",tag, groupIndex, itemIndex);

            // Precreation is always passed as false to the base, whatever the caller requested.
            base.OnInsertTile(groupIndex, itemIndex, tile, isPrecreation: false);

            // The record is inserted at the item's flattened index, so later records shift by one
            // and stay aligned with the view model.
            CreateBannerTile(groupIndex, itemIndex, tile);

            baseTileViewLayout.UpdateLayout();
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC("%s1.OnUpdateItem %d1, %d2", tag, groupIndex, itemIndex);

            // The base update runs first; the record is then replaced, which also rebuilds the
            // live view if this is the focused item.
            base.OnUpdateItem(groupIndex, itemIndex, tile);

            UpdateBannerTile(groupIndex, itemIndex, tile);
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("%s1.OnRemoveItem %d1, %d2", tag, groupIndex, itemIndex);

            base.OnRemoveItem(groupIndex, itemIndex);

            // Removing the focused item first moves the banner back to the first item.
            if (groupIndex == LastFocusGroupIndex && itemIndex == LastFocusItemIndex)
                ResetBannerView();

            var bannerDataListIndex = GetBannerDataListIndex(groupIndex, itemIndex);
            // The count check makes removal a no-op when no record exists at that flattened index.
            if (tileViewList.Count > bannerDataListIndex)
                tileViewList.RemoveAt(bannerDataListIndex);
        }

        /// <summary>
        /// Called by ResetViews and OnInsertTile
        /// </summary>
        void CreateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC("");

            TileView bannerView = null;

            // Only the item at LastFocusGroupIndex and LastFocusItemIndex gets a live view, and the
            // previous view in the slot is disposed first, so baseTileViewLayout holds at most one
            // banner view from this path. Every other item is kept as data only.
            if (LastFocusGroupIndex == groupIndex && LastFocusItemIndex == itemIndex)
            {
                DestroyBannerView(currentViewIndex);
                bannerView = CreateBannerView(tile);
                tileViews[currentViewIndex] = bannerView;
            }

            var tileViewDataListIndex = GetBannerDataListIndex(groupIndex, itemIndex);

            // The record keeps the model, so the live view can be rebuilt later from data alone.
            var bannerTileViewData = new BannerTileViewData(groupIndex, itemIndex, null, tile);

            // List.Insert throws if the index is greater than Count, so records must be created in
            // flattened order, with every earlier item already present.
            tileViewList.Insert(tileViewDataListIndex, bannerTileViewData);

            FSLogger.DebugC("CreateBannerTile groupIndex = %d1, itemIndex = %d2, tile = %s1, InsertIndex = %d3",
                            groupIndex, itemIndex, tile.Tile?.ID, tileViewDataListIndex);

            if (Focused && LastFocusItemIndex == itemIndex)
            {
                FSLogger.InfoC("current banner tile is re-create.");
            }
        }

        /// <summary>
        /// Called by UpdateBannerView
        /// </summary>
        TileView CreateBannerView(TileViewModel tile)
        {
            FSLogger.InfoC("Begin - tile : %s1", tile.Tile?.ID);

            TileView tileView = null;

            // Types that the plugin manager verifies get a plugin wrapper; any other type falls
            // back to an EmptyTileView sized by the same attribute.
            if (Singleton<Tizen.TV.Service.ViewPlugin.ViewPluginManager>.GetInstance().Verification(tile.Type))
            {
                tileView = new ViewPluginWrapper(tileViewAttribute);
            }
            else
            {
                tileView = new EmptyTileView(tileViewAttribute);
            }

            tileView.Attribute = tileViewAttribute;
            tileView.TileType = tile.Type;
            tileView.BindData(tile);

            if ((tileView as ViewPluginWrapper) is ViewPluginWrapper viewPlugin)
            {
                viewPlugin.UpdateDummyResource(false);
            }

            // The layer is focusable only when the new view is a plugin wrapper that reports
            // itself focusable. An EmptyTileView makes it non-focusable, and TrySetFocus then
            // treats focus requests as handled.
            baseTileViewLayout.Focusable = (tileView as ViewPluginWrapper)?.GetFocusable() ?? false;
            FSLogger.InfoC("Focusable : %s1", this.baseTileViewLayout.Focusable.ToString());

            // Adding the view does not remove an older one, so callers dispose the slot's previous
            // view first with DestroyBannerView.
            baseTileViewLayout.Add(tileView);

            FSLogger.InfoC("End");

            return tileView;
        }

        /// <summary>
        /// Called by OnUpdateItem()
        /// </summary>
        void UpdateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC("groupIndex : %d1, itemIndex : %d2", groupIndex, itemIndex);

            var data = GetBannerTileViewData(groupIndex, itemIndex);
            // Without a record there is nothing to refresh. Otherwise the record is removed and
            // recreated at the same flattened index.
            if (data == null)
                return;

            FSLogger.DebugC("Re-create BannerView");

            DestroyBannerTile(groupIndex, itemIndex);
            CreateBannerTile(groupIndex, itemIndex, tile);
        }

        void DestroyBannerView(int index)
        {
            // Clearing the slot after Dispose makes a second call for the same index do nothing.
            if (tileViews[index] != null)
            {
                FSLogger.InfoC("");
                tileViews[index].Dispose();
                tileViews[index] = null;
            }
        }

        void DestroyBannerTile(int groupindex, int itemIndex)
        {
            var bannerDataListIndex = GetBannerDataListIndex(groupindex, itemIndex);

            // RemoveAt has no bounds check here; the only caller first confirms that a record
            // exists at this index.
            tileViewList.RemoveAt(bannerDataListIndex);
        }

        internal override void OnRelayout()
        {
            FSLogger.DebugC("");

            base.OnRelayout();

            // Re-applying the height and rebinding makes the current view pick up the new
            // ContentHeight. The focused item's data is looked up by its flattened index.
            tileViewAttribute.ViewHeight = StyleData.ContentHeight;
            // The container takes the layer height, while the view attribute above takes the
            // content height.
            baseTileViewLayout.UnitSizeHeight = StyleData.LayerHeight;

            var currentView = tileViews[currentViewIndex];
            var currentData = GetBannerTileViewData(LastFocusGroupIndex, LastFocusItemIndex);
            if (currentView != null && currentData != null)
            {
                currentView.Attribute = tileViewAttribute;
                currentView.BindData(currentData.TileViewModel);
            }

            baseTileViewLayout.UpdateLayout();
        }

        int GetBannerDataListIndex(int groupindex, int itemIndex)
        {
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = vm.GetDataList();

            int idx = 0;
            // Sums the item counts of all earlier groups, then adds the item index. For counts [3,
            // 2, 4], item (2, 1) gives 3 + 2 + 1 = 6. Passing the group count as groupindex gives
            // the total item count.
            for (int i = 0; i < groupindex; i++)
            {
                idx += dataList[i].Count;
            }
            idx += itemIndex;

            return idx;
        }

        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.InfoC("focusType : %s1, preFocusPositionX : %d1", FSLogger.GetEnumName(focusType), preFocusPositionX);
            // Returns true without moving focus when the layout cannot take focus or already has
            // it. It moves focus and sends a banner FocusMove event only when records exist. With
            // no records it returns false, so focus can go elsewhere.
            if (this.baseTileViewLayout == null)
            {
                return false;
            }
            else if (!this.baseTileViewLayout.Focusable)
            {
                FSLogger.InfoC("Banner is not focusable!!");
                return true;
            }
            else if (this.baseTileViewLayout.HasFocus())
            {
                return true;
            }
            else if (tileViewList.Count > 0)
            {
                FSLogger.InfoC("FocusGained");
                FocusManager.Instance.SetCurrentFocusView(this.baseTileViewLayout);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusMove, new FocusState(FocusType.BANNER));
                return true;
            }
            return false;
        }

        bool IsValidItemIndex()
        {
            // Valid means 0 <= LastFocusItemIndex < tileViewList.Count. For example, with 3
            // records, index 3 is rejected and logged.
            if (tileViewList.Count <= LastFocusItemIndex || LastFocusItemIndex < 0)
            {
                FSLogger.ErrorC("Index Error. tileViewList.Count : %d1, index : %d2 ", tileViewList.Count, LastFocusItemIndex);
                return false;
            }
            return true;
        }

        bool IsMultiBanner()
        {
            // True only when more than one record is held, regardless of how many live views
            // exist.
            if (tileViewList.Count > 1)
            {
                return true;
            }
            return false;
        }

        public override bool IsNeedDelayMorphingWithLongPress()
        {
            return false;
        }

        public override int GetMorphingHeight(out bool morphing)
        {
            FSLogger.Error("GetMorphingHeight");
            // Always reports morphing, with a height of 76 in portrait mode and 90 otherwise.
            morphing = true;
            return CurrentState.PortraitMode ? 76 : 90;
        }

        internal override string GetLayerType()
        {
            // Returns the same string as the static TYPE field.
            return TYPE;
        }
    }
}
