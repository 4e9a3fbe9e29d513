/*
 * Shows a banner layer of tiles split into two halves, each laid out on a 52-row by 51-column
 * table grid. The first data group fills the left half and every later group goes to the right
 * half, with tile positions and spans picked by the group's type string. Only the focusable root
 * layout ever holds key focus; which tile looks focused is tracked as a flat index into
 * tileViewList, and arrow keys move it by hit-testing tile positions. Model changes arrive through
 * ResetViews, OnInsertTile, OnUpdateItem and OnRemoveItem, which create, rebind, replace or
 * dispose tile views while keeping tileViewList in group order so that GetBannerListCount can map
 * a group and item to a flat index.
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
using VerticalAlignment = Tizen.NUI.VerticalAlignment;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class ThumbnailBannerLayerView : LayerView
    {
        /// <summary>
        /// Returned by GetLayerType to identify this layer kind.
        /// </summary>
        public static readonly string TYPE = "thumbnailbanner";
        private Layout bannerRootLayout = null;
        private Layout layout1_1 = null;
        private Layout layout1_1_1 = null;
        private TextBox bannerNameText = null;
        private Layout leftLayout;
        private Layout rightLayout = null;
        private TapGestureDetector tapGestureDetector;
        /// <summary>
        /// Rebuilt from the group list on each ResetViews; in this class it is only read by the log
        /// line in OnUpdateItem.
        /// </summary>
        private List<string> groupLayoutTypes = new List<string>();
        /// <summary>
        /// Flat list of every created tile, kept in group order. LastFocusItemIndex is a position
        /// in this list, not an item index within a group, so it must be read through an entry's
        /// GroupIndex and ItemIndex whenever the view model is queried.
        /// </summary>
        private List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();
        /// <summary>
        /// True until the first tile focus after the root gains focus, is swapped in, or is reset;
        /// Tile_FocusGained uses it to choose the opening TTS reading, which includes the banner
        /// title.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// One attribute object shared by every tile view this layer creates.
        /// </summary>
        private TileViewAttribute tileViewAttribute = new TileViewAttribute(1.08f, 1.08f, 120);

        public ThumbnailBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "ThumbnailBannerLayerView";
        }

        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new ThumbnailBannerLayerView(vm);
        }

        protected override void CreateLayerView()
        {
            // The disposable timer measures how long layer creation takes until the method
            // returns.
            using var check = new CheckTime("Create ContentLayerBannerView");
            base.CreateLayerView();

            // The base class may already have built layerBg; a new one is made only when it did
            // not. Left padding is zero in full-content mode and otherwise leaves room for the
            // folded sidebar.
            if (layerBg == null)
            {
                layerBg = new Layout() { Name = "layerBg" };
                layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                layerBg.LayoutParam.Padding.Left = StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
                layerBg.LayoutParam.Padding.Right = 0;
                layerBg.LayoutParam.Padding.Top = 0;
                layerBg.LayoutParam.Padding.Bottom = 0;
                layerBg.LayoutParam.ItemGap = 0;
            }
            parentLayout.Add(layerBg);

            // The root is the only focusable element here; key and focus events on it drive all
            // tile focus changes.
            bannerRootLayout = new Layout() { Name = "BannerComponent", Focusable = true };
            bannerRootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bannerRootLayout.LayoutParam.ItemGap = 0;
            bannerRootLayout.LayoutParam.Padding.Top = 5;
            bannerRootLayout.LayoutParam.Padding.Left = 11;
            bannerRootLayout.LayoutParam.Padding.Right = 7;

            bannerNameText = new TextBox("C_TextBoxSingleLine_01") { Name = "bannerNameText" };
            bannerNameText.UnitSize = new UnitSize(102, 6);
            bannerNameText.HorizontalAlign = HorizontalAlignment.Begin;
            bannerNameText.VerticalAlign = VerticalAlignment.Center;
            bannerNameText.TextWeight = "QuavilorOneUI_500";
            bannerNameText.PointSize = Constant.T28;
            bannerNameText.OverflowOption = 3;
            bannerRootLayout.Add(bannerNameText);

            // The table holds the left and right halves side by side, with a gap of 4 between
            // them.
            layout1_1_1 = new Layout(LayoutTypes.Table) { Name = "layout1_1_1" };
            layout1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchContent;
            layout1_1_1.LayoutParam.ItemGap = 4;
            layout1_1_1.LayoutParam.Padding.Top = 3;
            bannerRootLayout.Add(layout1_1_1);

            leftLayout = new Layout(LayoutTypes.Grid) { Name = "leftLayout" };
            // Each half is 102 by 104 units. That is exactly 2 units per cell of the 51-column by
            // 52-row grid set below, and CreateBannerTile sizes tiles at 2 units per spanned cell
            // to match.
            leftLayout.UnitSize = new UnitSize(102, 104);
            leftLayout.LayoutParam.ItemGap = 0;
            layout1_1_1.Add(leftLayout);
            leftLayout.LayoutParam.TableLayoutInfo.RowCount = 52;
            leftLayout.LayoutParam.TableLayoutInfo.ColumnCount = 51;

            rightLayout = new Layout(LayoutTypes.Grid) { Name = "rightLayout" };
            rightLayout.UnitSize = new UnitSize(102, 104);
            rightLayout.LayoutParam.ItemGap = 0;
            layout1_1_1.Add(rightLayout);
            rightLayout.LayoutParam.TableLayoutInfo.RowCount = 52;
            rightLayout.LayoutParam.TableLayoutInfo.ColumnCount = 51;

            // Focus and key handlers are attached after the tree is built, and OnDestroy detaches
            // these same three handlers.
            layerBg.Add(bannerRootLayout);
            bannerRootLayout.FocusGained += OnBannerFocusGained;
            bannerRootLayout.FocusLost += OnBannerFocusLost;
            bannerRootLayout.KeyEvent += OnBannerKeyEvent;

            // Style data must be refreshed before the title and layer height below are read from
            // it.
            UpdateLayerStyleData();
            UpdateTitle();
            FSLogger.DebugC(" StyleData.LayerHeight  : %d1 bannerNameText.Text : $s1", StyleData.LayerHeight, bannerNameText.Text);
            // Both the background and the root take the style's layer height. Layouts are then
            // updated from the innermost container outward so each parent measures children that
            // already have their new size.
            var bannerHeight = StyleData.LayerHeight;
            layerBg.UnitSizeHeight = bannerHeight;
            bannerRootLayout.UnitSizeHeight = bannerHeight;
            bannerRootLayout.UpdateLayout();
            layerBg.UpdateLayout();
            parentLayout.UpdateLayout();
        }

        /// <summary>
        /// Only touch-sourced taps on plugin tiles click; empty tiles never have the detector
        /// attached, so they never reach here.
        /// </summary>
        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (e.View is ViewPluginWrapper view && e.TapGesture?.SourceType == GestureSourceType.Touch)
            {
                var target = tileViewList.Find(x => x.TileView == view);
                if (target != null)
                {
                    ItemClick(target);
                }
            }
        }

        /// <summary>
        /// Returns the flat index of the tile to focus when moving in direction, or -1 if there is
        /// none. It first probes a point 5 units past the current tile's edge. For example, with a
        /// tile at X 10 and width 68, the centre X is 44 and Right probes 44 + 34 + 5 = 83; any
        /// other tile whose rectangle strictly contains that point wins at once. If none does, it
        /// falls back to tiles aligned with the current one.
        /// </summary>
        private int GetNextFocusIndex(string direction)
        {
            // Positions are taken relative to parentLayout so that tiles in both halves share one
            // coordinate space.
            UnitPosition curPos = tileViewList[LastFocusItemIndex].TileView.GetRelativePosition(parentLayout);
            UnitSize curSize = tileViewList[LastFocusItemIndex].TileView.UnitSize;
            int posX = curPos.X + (int)(curSize.Width/2);
            int posY = curPos.Y + (int)(curSize.Height/2);
            switch(direction)
            {
                case "Right":
                    posX += (int)(curSize.Width/2) + 5;
                    break;
                case "Left":
                    posX -= (int)(curSize.Width/2) + 5;
                    break;
                case "Up":
                    posY -= (int)(curSize.Height/2) + 5;
                    break;
                case "Down":
                    posY += (int)(curSize.Height/2) + 5;
                    break;
            }
            FSLogger.DebugC("Direction :[%s1] >> CheckPoint X :%d1, Y :%d2", posX, posY, direction);
            List<FocusCheckItem> nextFocusItems = new List<FocusCheckItem>();
            // The current tile joins the candidate list so that, after sorting, its own place
            // shows which neighbour is next.
            nextFocusItems.Add(new FocusCheckItem(LastFocusItemIndex, curPos.X, curPos.Y));
            for(int i=0;i<tileViewList.Count;i++)
            {
                if(i == LastFocusItemIndex)
                    continue;
                UnitPosition tempPos = tileViewList[i].TileView.GetRelativePosition(parentLayout);
                UnitSize tempSize = tileViewList[i].TileView.UnitSize;
                FSLogger.DebugC("Item[%d1], UnitPosition X: %d2  Y: %d3  W: %d4 H: %d5",
                                    i, tempPos.X, tempPos.Y, tempSize.Width, tempSize.Height);
                // The bounds are strict, so a probe that lands exactly on a tile edge does not
                // count as a hit.
                if (posX > tempPos.X && posX < tempPos.X+tempSize.Width &&
                    posY > tempPos.Y && posY < tempPos.Y+tempSize.Height)
                {
                    // Target found!! Return index.
                    nextFocusItems.Clear();
                    return i;
                }
                // For vertical moves, a candidate must share the current tile's left edge or its
                // right edge. Horizontal moves below use the top or bottom edge instead.
                if ((direction == "Down" || direction == "Up") && 
                    ((curPos.X == tempPos.X || curPos.X + curSize.Width == tempPos.X + tempSize.Width)))
                {
                    FSLogger.DebugC("Item[%d1]  Up/Down condition!", i);
                    nextFocusItems.Add(new FocusCheckItem(i, tempPos.X, tempPos.Y));
                }
                if ((direction == "Left" || direction == "Right") && 
                    ((curPos.Y == tempPos.Y || curPos.Y + curSize.Height == tempPos.Y + tempSize.Height)))
                {
                    FSLogger.DebugC("Item[%d1]  Left/Right condition!", i);
                    nextFocusItems.Add(new FocusCheckItem(i, tempPos.X, tempPos.Y));
                }
            }
            // If no probe hit was found, candidates are sorted along the axis of movement and the
            // entry one step before or after the current tile is chosen. Stepping past either end
            // leaves ret at -1. List.Sort is not stable, so the order of tiles with equal
            // coordinates is not fixed.
            int ret = -1;
            if (direction == "Down" || direction == "Up")
            {
                nextFocusItems.Sort((data1, data2) => data1.ItemPostionY.CompareTo(data2.ItemPostionY));
                int curPosIndex = nextFocusItems.FindIndex(o => o.ItemIndex == LastFocusItemIndex);
                curPosIndex += direction == "Down" ? 1 : -1;
                if (curPosIndex >=0 && curPosIndex < nextFocusItems.Count)
                    ret = nextFocusItems[curPosIndex].ItemIndex;
            }
            if (direction == "Left" || direction == "Right")
            {
                nextFocusItems.Sort((data1, data2) => data1.ItemPostionX.CompareTo(data2.ItemPostionX));
                int curPosIndex = nextFocusItems.FindIndex(o => o.ItemIndex == LastFocusItemIndex);
                curPosIndex += direction == "Right" ? 1 : -1;
                if (curPosIndex >=0 && curPosIndex < nextFocusItems.Count)
                    ret = nextFocusItems[curPosIndex].ItemIndex;
            }
            nextFocusItems.Clear();
            return ret;
        }

        /// <summary>
        /// Handles key-down only. An arrow key returns true when focus moved and false at an edge,
        /// so the key can pass on to other handlers. Enter clicks the focused tile but still
        /// returns false.
        /// </summary>
        bool OnBannerKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("keyname = %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                    case "Left":
                    case "Up":
                    case "Down":
                        int nextIndex = GetNextFocusIndex(e.Key.KeyPressedName);
                        if (nextIndex == -1)
                        {
                            return false;
                        }
                        // Order matters here: the old tile loses focus while LastFocusItemIndex
                        // still points at it, then the index moves, then the new tile gains focus.
                        Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                        SetLastFocusIndex(LastFocusGroupIndex, nextIndex, LastFocusOffset);
                        Tile_FocusGained(tileViewList[LastFocusItemIndex]);
                        return true;
                            
                    case "Return":
                    case "KP_Enter":
                        ItemClick(tileViewList[LastFocusItemIndex]);
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// The bound check keeps an empty or shrunk list from being indexed when focus reaches the
        /// root.
        /// </summary>
        private void OnBannerFocusGained(object sender, EventArgs eventArgs)
        {
            FSLogger.ErrorC("ThumbnailBannerLayerView  OnFocusGained");
            if (LastFocusItemIndex < tileViewList.Count)
            {
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
        }

        private void OnBannerFocusLost(object sender, EventArgs eventArgs)
        {
            FSLogger.ErrorC("ThumbnailBannerLayerView  OnFocusLost");
            if (LastFocusItemIndex < tileViewList.Count)
            {
                Tile_FocusLost(tileViewList[LastFocusItemIndex]);
            }
            // Resetting isFirst makes the next focus gain read the banner title again.
            isFirst = true;
        }

        /// <summary>
        /// Keeps the background and root heights in step with the style's layer height whenever the
        /// layer is laid out again.
        /// </summary>
        internal override void OnRelayout()
        {
            base.OnRelayout();
            FSLogger.DebugC("++ StyleData.LayerHeight  : %d1", StyleData.LayerHeight);
            layerBg.UnitSizeHeight = StyleData.LayerHeight;
            bannerRootLayout.UnitSizeHeight = StyleData.LayerHeight;
            parentLayout.UpdateLayout();
            FSLogger.DebugC("++ parentLayout Height  : %d1", parentLayout.UnitSizeHeight);
        }

        /// <summary>
        /// Handlers are detached before any disposal, and tiles are disposed before their
        /// containing layouts. The layouts are released innermost first, with the root last.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");
            vm.RemoveObserver(this);
            bannerRootLayout.FocusGained -= OnBannerFocusGained;
            bannerRootLayout.FocusLost -= OnBannerFocusLost;
            bannerRootLayout.KeyEvent -= OnBannerKeyEvent;

            DisposeItems();

            EraseUtil.DisposeAndEraseComponent(ref bannerNameText);

            EraseUtil.DisposeAndEraseLayout(ref rightLayout);
            EraseUtil.DisposeAndEraseLayout(ref leftLayout);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1);
            EraseUtil.DisposeAndEraseLayout(ref bannerRootLayout);
            base.OnDestroy();
        }

        /// <summary>
        /// Unhooks and disposes each tile view, empties the list, and releases the shared tap
        /// detector. Entries with no view are skipped. Calling it twice is harmless because the
        /// list and the detector end up empty or null.
        /// </summary>
        private void DisposeItems()
        {
            if (tileViewList != null && tileViewList.Count > 0)
            {
                foreach (var item in tileViewList)
                {
                    if ((item == null) || item?.TileView == null) continue;

                    item.TileView.TouchEvent -= ItemTouchEvent;
                    item.TileView.DisposeItem();
                }
                tileViewList.Clear();
            }

            if (tapGestureDetector != null)
            {
                tapGestureDetector.Detected -= TapGestureDetectorDetected;
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }
        }

        /// <summary>
        /// If tileViewList already has an entry at this group and item's flat index, that entry is
        /// updated or replaced; otherwise a new tile is created and appended. Layouts are then
        /// refreshed from the root outward.
        /// </summary>
        private void UpdateBannerList(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("UpdateBannerList groupIndex = %d1, itemIndex = %d2 tile Type : %s1", groupIndex,itemIndex,tile.Type);
            // here we find UiView.
            var curView = GetBannerTileViewData(groupIndex, itemIndex);
            if(curView != null)
            {
                FSLogger.DebugC("Update BannerView");
                UpdateBannerTile(groupIndex,itemIndex,tile);
            }
            else
            {
                FSLogger.DebugC("Create BannerView");
                CreateBannerTile(groupIndex, itemIndex, tile);
            }
            bannerRootLayout.UpdateLayout();
            layerBg.UpdateLayout();
            parentLayout.UpdateLayout();
        }//UpdateBannerList

        /// <summary>
        /// Moves focus back to the first tile. The list must hold LastFocusItemIndex, because it is
        /// indexed before the reset.
        /// </summary>
        internal override void ResetLayerList()
        {
            base.ResetLayerList();
            Tile_FocusLost(tileViewList[LastFocusItemIndex]);
            SetLastFocusIndex(0, 0, 0);
            if(bannerRootLayout.HasFocus())
            {
                // pass to OnBannerFocusGained function.
                // when its btn has focus, not call by FocusGained event.
                // so we need to call two function. isFirst to call Tile_FocusGained.
                isFirst = true;
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
            FSLogger.DebugC("%s1.ResetLayerList >>>> ScrollTo", tag);
        }

        /// <summary>
        /// Rebuilds the layer from the view model. Existing entries are matched by flat index and
        /// rebound or replaced, and missing ones are appended. Focus goes back to the first flat
        /// item, keeping the group index and offset.
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            FSLogger.DebugC("%s1.ResetViews data = %s2", tag, TileUtils.Describe(vm.GetDataList()));
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);

            var curDataList = vm.GetDataList();
            var tileGroupList = vm.GetGroupList();
            groupLayoutTypes.Clear();

            // check disposing condition. mainly requested by TRAILER case.
            if(tileGroupList.Count == 0 || curDataList.Count == 0)
            {
                FSLogger.ErrorC("%s1.ResetViews Reset PRE ITEMS", tag);
                DisposeItems();
            }

            SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);

            int groupindex = 0;
            for(; groupindex < tileGroupList.Count; groupindex++)
            {
                groupLayoutTypes.Add(tileGroupList[groupindex].Type);
                int itemIndex = 0;
                // This expects curDataList to hold one item list per group, in the same order as
                // tileGroupList.
                for (; itemIndex < curDataList[groupindex].Count; itemIndex++)
                {
                    var tile = curDataList[groupindex][itemIndex];
                    if (tile != null)
                        UpdateBannerList(groupindex, itemIndex, tile);
                }
            }

            // SetLayerProperty also refreshes the title text, through its override below.
            SetLayerProperty(vm.GetRoot());
            bannerRootLayout.UpdateLayout();
            FSLogger.DebugC("%s1.ResetViews done lastFocusGroupIndex %d1 lastFocusItemIndex %d2", tag, LastFocusGroupIndex, LastFocusItemIndex);
        }

        /// <summary>
        /// Disposes the tile at this group and item's flat slot and removes the entry, which shifts
        /// later entries down by one. It returns the freed index so a replacement can go back into
        /// the same slot, or -1 if the slot is beyond the list.
        /// </summary>
        private int DestroyBannerTile(int groupindex, int itemIndex)
        {
            var preView = GetBannerTileViewData(groupindex, itemIndex);
            if (preView != null)
            {
                preView.TileView.Dispose();
                preView.TileView = null;
                int removeIndex = GetBannerListCount(groupindex, itemIndex);

                FSLogger.DebugC("%s1.DestroyBannerTile  Remove AT : %d1", tag, removeIndex);
                tileViewList.RemoveAt(removeIndex);
                return removeIndex;
            }
            return -1;
        }

        /// <summary>
        /// Maps a group and item to a flat index in tileViewList: the tile counts of the earlier
        /// groups plus itemIndex. With groups of 4 and 3 tiles, group 1 item 2 maps to 4 + 2 = 6.
        /// The last group's count is never added. The result is right only while tileViewList holds
        /// its tiles in group order.
        /// </summary>
        private int GetBannerListCount(int groupindex, int itemIndex)
        {
            var tileGroupList = vm.GetGroupList();
            var curDataList = vm.GetDataList();
            int itemCount = 0;
            for (int i = 0; i < groupindex && i < tileGroupList.Count - 1; i++)
            {
                // Only tiles actually created are counted. A group whose items were skipped or had
                // no layout entry therefore moves later groups' offsets down by the same number.
                itemCount += tileViewList.FindAll(x => x != null && x.GroupIndex == i).Count;
            }
            itemCount += itemIndex;
            return itemCount;
        }

        /// <summary>
        /// Each GetLayout method gives a slot in the 52 by 51 grid, with a 2-cell gap between
        /// neighbours (34 + 2 = 36, 16 + 2 = 18). Any item index with no slot returns false. In
        /// this one, a 34 by 34 tile sits top-left, a 34-row by 15-column tile top-right, and the
        /// bottom row holds a 16 by 16 tile and a 16-row by 33-column tile.
        /// </summary>
        private bool GetLayoutA_A_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool isValid = true;
            switch(itemIndex)
            {
                case 0 :
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 34;
                    break;
                case 1 :
                    rowIndex = 0;
                    columnIndex = 36;
                    rowSpan = 34;
                    columnSpan = 15;
                    break;
                case 2 :
                    rowIndex = 36;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                case 3 :
                    rowIndex = 36;
                    columnIndex = 18;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// A full-height tile of 52 rows by 33 columns fills the left side, and the right column
        /// stacks a 16 by 16 tile over a 34-row by 16-column tile.
        /// </summary>
        private bool GetLayoutA_B_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool isValid = true;
            switch(itemIndex)
            {
                case 0 :
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 52;
                    columnSpan = 33;
                    break;
                case 1 :
                    rowIndex = 0;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                case 2 :
                    rowIndex = 18;
                    columnIndex = 35;
                    rowSpan = 34;
                    columnSpan = 16;
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// A full-height tile of 52 rows by 33 columns on the left, with three 16 by 16 tiles
        /// stacked on the right at rows 0, 18 and 36.
        /// </summary>
        private bool GetLayoutB_A_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool isValid = true;
            switch(itemIndex)
            {
                case 0 :
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 52;
                    columnSpan = 33;
                    break;
                case 1 :
                    rowIndex = 0;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                case 2 :
                    rowIndex = 18;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                case 3 :
                    rowIndex = 36;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// A wide top tile of 34 rows by 51 columns, with a 16-row by 33-column tile and a 16 by 16
        /// tile below it.
        /// </summary>
        private bool GetLayoutB_B_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool isValid = true;
            switch(itemIndex)
            {
                case 0 :
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 51;
                    break;
                case 1 :
                    rowIndex = 36;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;
                case 2 :
                    rowIndex = 36;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// Gives the same slots as GetLayoutB_B_Params.
        /// </summary>
        private bool GetLayoutC_A_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool isValid = true;
            switch(itemIndex)
            {
                case 0 :
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 51;
                    break;
                case 1 :
                    rowIndex = 36;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;
                case 2 :
                    rowIndex = 36;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// The top row holds a 16 by 16 tile and a 16-row by 33-column tile, and a wide tile of 34
        /// rows by 51 columns sits below them.
        /// </summary>
        private bool GetLayoutC_B_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool isValid = true;
            switch(itemIndex)
            {
                case 0 :
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;
                case 1 :
                    rowIndex = 0;
                    columnIndex = 18;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;
                case 2 :
                    rowIndex = 18;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 51;
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// Picks the slot table by the group's type string; any other type yields false and no tile
        /// is created. groupIndex must be within the group list. The defaults assigned here only
        /// stay in place when the result is false, which callers ignore.
        /// </summary>
        private bool GetTableLayoutParams(int groupIndex, int itemIndex, out int rowIndex, out int columnIndex, out int rowSpan, out int columnSpan)
        {
            rowIndex = 0;
            columnIndex = itemIndex;
            rowSpan = 1;
            columnSpan = 1;
            bool isValid = true;
            var tileGroupList = vm.GetGroupList();
            string groupType = tileGroupList[groupIndex].Type;
            switch(groupType)
            {
                case "TypeA_A":
                    isValid = GetLayoutA_A_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;
                case "TypeA_B":
                    isValid = GetLayoutA_B_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;
                case "TypeB_A":
                    isValid = GetLayoutB_A_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;
                case "TypeB_B":
                    isValid = GetLayoutB_B_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;
                case "TypeC_A":
                    isValid = GetLayoutC_A_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;
                case "TypeC_B":
                    isValid = GetLayoutC_B_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;
                default:
                    isValid = false;
                    break;
            }
            return isValid;
        }

        private void CreateBannerTile(int groupIndex, int itemIndex, TileViewModel tile, int insertIndex=-1)
        {
            FSLogger.DebugC("CreateBannerTile groupIndex = %d1, itemIndex = %d2 tile %s1", groupIndex,itemIndex, tile.Tile?.ID);
            // Groups after the first take at most items 0 to 2. Any later item returns with no log
            // and no list entry.
            if ((groupIndex > 0) && (itemIndex > 2))
                return;
            
            // get table layout params for layout group index/itemIndex.
            int rowIndex, columnIndex, rowSpan, columnSpan;
            bool isValid = GetTableLayoutParams(groupIndex, itemIndex, out rowIndex, out columnIndex, out rowSpan, out columnSpan);
            if(!isValid)
            {
                FSLogger.ErrorC("CreateBannerTile groupIndex = %d1, itemIndex = %d2 DATA NOT MATCHED!", groupIndex, itemIndex);
                return;
            }
            
            TileView view = null;

            // Only types the plugin manager verifies get a real plugin view with touch and tap
            // handling; all others get an inert empty tile.
            if (ViewPluginManager.GetInstance().Verification(tile.Type))
            {
                FSLogger.DebugC("Create ViewType  %s1", tile.Type);
                view = new ViewPluginWrapper(tileViewAttribute);
                // A single tap detector is created on first use and attached to every plugin tile.
                // DisposeItems releases it.
                if (tapGestureDetector == null)
                {
                    tapGestureDetector = new TapGestureDetector();
                    tapGestureDetector.Detected += TapGestureDetectorDetected;
                }
                tapGestureDetector?.Attach(view);
                view.TouchEvent += ItemTouchEvent;
            }
            else
            {
                FSLogger.DebugC("Create ViewType  EMPTY");
                view = new EmptyTileView(tileViewAttribute);
            }
            view.Attribute = tileViewAttribute;
            view.TileType = tile.Type;
            view.BindData(tile);
            (view as ViewPluginWrapper)?.UpdateDummyResource(false);

            view.LayoutParam.TableLayoutItemInfo.RowIndex = rowIndex;
            view.LayoutParam.TableLayoutItemInfo.ColumnIndex = columnIndex;
            view.LayoutParam.TableLayoutItemInfo.RowSpan = rowSpan;
            view.LayoutParam.TableLayoutItemInfo.ColumnSpan = columnSpan;
            // Group 0 goes to the left half and every other group to the right half.
            if(groupIndex == 0)
            {
                leftLayout.Add(view);
            }
            else
            {
                rightLayout.Add(view);
            }

            // Resize child View then parent.
            UnitSize childSize = new UnitSize(2 * columnSpan, 2 * rowSpan);
            foreach (View child in view.Children)
            {
                if (child is ImageTileBase img)
                {
                    img.UnitSize = childSize;
                    img.UpdateLayout();
                    break;
                }
                if (child is Layout layout)
                {
                    layout.UnitSize = childSize;
                    layout.UpdateLayout();
                    break;
                }
            }
            view.UnitSize = childSize;

            BannerTileViewData target = new BannerTileViewData(groupIndex, itemIndex, view, tile);
            // -1 means append, which ResetViews uses for new tiles. An insert passes its flat
            // index, and a replacement the index freed by DestroyBannerTile.
            if(insertIndex != -1)
            {
                FSLogger.DebugC("%s1.CreateBannerTile G: %d1 I: %d2 Add AT : %d3", tag, groupIndex, itemIndex, insertIndex);
                tileViewList.Insert(insertIndex, target);
            }
            else
            {
                FSLogger.DebugC("%s1.CreateBannerTile G: %d1 I: %d2 Add AT : %d3", tag, groupIndex, itemIndex, tileViewList.Count);
                // Inserting at Count is an append.
                tileViewList.Insert(tileViewList.Count, target);
            }
        }//CreateBannerTile

        /// <summary>
        /// A primary-button press on a plugin tile moves focus to it, calling the same lose, set
        /// and gain sequence as arrow keys. It returns false, so the touch is not consumed.
        /// </summary>
        private bool ItemTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.InfoC("ItemTouchEvent");
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    if (source is ViewPluginWrapper view)
                    {
                        var target = tileViewList.Find(x => x.TileView == view);
                        if (target != null)
                        {
                            int newFocusIndex = tileViewList.IndexOf(target);
                            Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                            SetLastFocusIndex(LastFocusGroupIndex, newFocusIndex, LastFocusOffset);
                            Tile_FocusGained(target);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Detaches the background from its parent. Resetting isFirst means the next focus reads
        /// the banner title again.
        /// </summary>
        internal override void SwapOut()
        {
            using var check = new CheckTime("ContentLayerView SwapOut");
            base.SwapOut();
            isFirst = true;
            layerBg.Unparent();
        }

        internal override void SwapIn()
        {
            using var check = new CheckTime("ContentLayerView SwapIn");
            base.SwapIn();

            // Clamps a focus index that no longer fits the list back to the first tile.
            if (tileViewList.Count <= LastFocusItemIndex)
            {
                SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);
            }
        }
        
        // returns the focused item's group index, item Index and item's 0~1 position
        public override ListViewModel.Position GetListPosition()
        {
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }

        /// <summary>
        /// The flat insert position is capped at Count, because List.Insert throws on any index
        /// past the end of the list.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.DebugC("%s1.OnInsertTile %d1, %d2", tag, groupIndex, itemIndex);
            base.OnInsertTile(groupIndex, itemIndex, tile);
            CreateBannerTile(groupIndex, itemIndex, tile, Math.Min(GetBannerListCount(groupIndex, itemIndex), tileViewList.Count));
            bannerRootLayout.UpdateLayout();
        }

        public override void SetLayerProperty(Tile parentTile)
        {
            base.SetLayerProperty(parentTile);

            UpdateTitle();
        }

        /// <summary>
        /// A null or whitespace title falls back to "Recommended Content". Text is only assigned
        /// when it would change.
        /// </summary>
        private void UpdateTitle()
        {
            if (bannerNameText != null && bannerNameText.Text != (string.IsNullOrWhiteSpace(StyleData.TitleData.Title) ? "Recommended Content" : StyleData.TitleData.Title))
                bannerNameText.Text = string.IsNullOrWhiteSpace(StyleData.TitleData.Title) ? "Recommended Content" : StyleData.TitleData.Title;
        }

        /// <summary>
        /// Returns whatever entry sits at the flat slot, without checking that its group and item
        /// match; UpdateBannerTile makes that check.
        /// </summary>
        private BannerTileViewData GetBannerTileViewData(int groupIndex, int itemIndex)
        {
            int groupCount = GetBannerListCount(groupIndex, itemIndex);
            FSLogger.DebugC("BannerCount = %d1, tileViewList.Count = %d2", groupCount, tileViewList.Count);
            if (groupCount < tileViewList.Count)
            {
                return tileViewList[groupCount];
            }
            return null;
        }

        /// <summary>
        /// If the entry in the slot belongs to another group or item, or has a different tile type,
        /// it is destroyed and recreated in the same slot. Otherwise the existing view is rebound
        /// to the new data. Its size before binding is then set again on the first image child and
        /// on the tile itself.
        /// </summary>
        private void UpdateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            var preView = GetBannerTileViewData(groupIndex, itemIndex);
            if (preView == null)
                return;
            if (!(preView.GroupIndex == groupIndex && preView.ItemIndex == itemIndex && preView.TileViewModel?.Type == tile.Type))
            {
                FSLogger.DebugC("Re-create BannerView  PreType : %s1  CurType : %s2", preView.TileViewModel?.Type, tile.Type);
                // replace with new one.
                int insertInex = DestroyBannerTile(groupIndex, itemIndex);
                CreateBannerTile(groupIndex, itemIndex, tile, insertInex);
                bannerRootLayout.UpdateLayout();
            }
            else
            {
                FSLogger.DebugC("Update BannerView");
                var tileView = preView.TileView;
                if (tileView != null)
                {
                    var prevSize = tileView.UnitSize;
                    tileView.BindData(tile);
                    foreach (View child in tileView.Children)
                    {
                        if (child is ImageTileBase img)
                        {
                            img.UnitSize = prevSize;
                            img.UpdateLayout();
                            break;
                        }
                    }
                    tileView.UnitSize = prevSize;
                    tileView.UpdateLayout();
                }
            }
        } //UpdateBannerTile

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("%s1.OnUpdateItem %d1, %d2", tag, groupIndex, itemIndex);
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            var tileGroupList = vm.GetGroupList();
            FSLogger.DebugC("%s1.OnUpdateItem GroupType %s2 / %s3", tag, tileGroupList[groupIndex].Type, groupLayoutTypes[groupIndex]);

            UpdateBannerTile(groupIndex, itemIndex, tile);
            // A replaced view starts unfocused, so focus is applied again to the current tile
            // while the layer holds focus.
            if (bannerRootLayout.HasFocus())
            {
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("%s1.OnRemoveItem %d1, %d2", tag, groupIndex, itemIndex);
            base.OnRemoveItem(groupIndex, itemIndex);
            // Removal shifts later flat indexes down by one; LastFocusItemIndex is not adjusted
            // here.
            DestroyBannerTile(groupIndex, itemIndex);
            bannerRootLayout.UpdateLayout();
        }

        /// <summary>
        /// Focus can only land on the root while at least one tile exists. Success also sends a
        /// layer-focus view event, while preFocusPositionX is ignored. A root that is already
        /// focused returns true with no event.
        /// </summary>
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.DebugC(" TrySetFocus");
            if (bannerRootLayout == null)
                return false;
            if (bannerRootLayout.HasFocus())
                return true;

            if (tileViewList.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(bannerRootLayout);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LayerFocusAc, new FocusState(FocusType.ByDefault));
                return true;
            }
            return false;
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        /// <summary>
        /// This layer reports no focused X position.
        /// </summary>
        internal override int GetFocusedItemPositionX()
        {
            return -1;
        }

        public override ComponentBase BaseComponent()
        {
            return bannerRootLayout;
        }

        internal override bool HasFocus()
        {
            return bannerRootLayout?.HasFocus() ?? false;
        }

        /// <summary>
        /// A valid flat index is mapped through the entry's own group and item indexes. Otherwise
        /// LastFocusItemIndex is used directly as an item index within LastFocusGroupIndex.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            if (LastFocusItemIndex >= 0 && LastFocusItemIndex < tileViewList.Count && tileViewList[LastFocusItemIndex] != null)
            {
                var focusedData = tileViewList[LastFocusItemIndex];
                return vm.GetTileViewModel(focusedData.GroupIndex, focusedData.ItemIndex)?.Tile;
            }
            return vm.GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex)?.Tile;
        }

        /// <summary>
        /// Nothing happens if the model no longer has this tile. Otherwise the layer's Focused flag
        /// is cleared, the view is told it lost focus, and then the tile's own unfocused callback
        /// runs.
        /// </summary>
        private void Tile_FocusLost(BannerTileViewData data)
        {
            var tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (tileViewModel == null)
                return;

            FSLogger.InfoC("tile=%s1", tileViewModel.Tile?.ID);
            Focused = false;
            data.TileView.OnUnfocused(tileViewModel);
            tileViewModel.Tile?.InvokeUnfocused();
        }

        private void Tile_FocusGained(BannerTileViewData data)
        {
            var tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (tileViewModel == null)
                return;

            FSLogger.InfoC("tile=%s1", tileViewModel.Tile?.ID);

            // The first focus reads with no delay and passes the total count and the banner title
            // to the TTS data. Later moves use the delayed mode with no extra data.
            if (isFirst)
            {
                int totalCount = vm.GetTotalCount();
                TTSItemData itemData = new TTSItemData(false, totalCount, 0);
                ttsData.SetTTSData(TtsPlayer.Mode.NoDelayBeforeRead, itemData, bannerNameText?.Text, null, null, null);
                data.TileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, LayerView.ttsData));
                isFirst = false;
            }
            else
            {
                ttsData.SetTTSData(TtsPlayer.Mode.DelayBeforeRead, null, null, null, null, null);
                data.TileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, LayerView.ttsData));
            }

            // The half holding the focused tile is raised above its sibling half.
            if (data.GroupIndex == 0)
            {
                leftLayout?.RaiseToTop();
            }
            else
            {
                rightLayout?.RaiseToTop();
            }

            Focused = true;
            tileViewModel.Tile?.InvokeFocused();
        }

        /// <summary>
        /// When the tile view's OnSelected returns true, the click is forwarded to the view model;
        /// otherwise the tile has handled it. In either case a positive loading time on the current
        /// element shows the loading page.
        /// </summary>
        private void ItemClick(BannerTileViewData data)
        {
            var tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (tileViewModel == null || data.TileView == null)
            {
                FSLogger.DebugC("Tile view is null, maybe out of screen!");
                return;
            }
            if (data.TileView.OnSelected(tileViewModel))
            {
                FSLogger.DebugC("Invoke OnSelected event here");
                vm.OnItemClick(data.GroupIndex, data.ItemIndex);
            }
            else
            {
                FSLogger.DebugC("Invoke OnSelected event in tileview");
            }

            var loadingTime = tileViewModel?.CurrentElement?.OnSelectLoadingTime ?? 0;
            if (loadingTime > 0)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LoadingPageShow, new ViewEventArgs(tileViewModel.Tile, loadingTime));
            }
        }
    }
}
