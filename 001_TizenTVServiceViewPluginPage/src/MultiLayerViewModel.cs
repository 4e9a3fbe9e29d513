/*
 * Reshapes the base list model's rows before they are shown and tracks a drag-to-reorder of tiles.
 * GenerateGroupsAndItems pulls the first fixed-position group out into a separate fixed area. It
 * merges every row into the first when the root's layer style contains "webappline". It then
 * either builds a preview row for a drag in progress or trims rows to a growing item limit. A drag
 * starts with AddMoveTile, is tracked by ItemMoved, and is committed to the page model by
 * FinishMoving, which returns where focus should go. These calls share movingTiles,
 * movingGroupIndex, movingItemInitialIndex and moveShift, while LayerShown and SetShowInterval
 * drive maxItems against totalVisibleItemCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class MultiLayerViewModel : ListViewModel
    {
        private static int lastSerial = 0;
        /// <summary>
        /// Each instance takes the next value of a static counter starting at 0; the value only
        /// appears in LogTag.
        /// </summary>
        internal readonly int Serial = lastSerial++;
        /// <summary>
        /// Values passed to ChangedFixedAreaData; in this class CheckFixedArea raises Add, Update
        /// and Destroy.
        /// </summary>
        public enum FixedAreaEvent
        {
            Destroy,
            Add,
            Update,
            Relayout
        }

        /// <summary>
        /// Tiles in the current drag, in the order they were added; the first one is the origin
        /// whose slot represents the whole selection, and FinishMoving places them into the model
        /// in this order.
        /// </summary>
        private List<Tile> movingTiles = new List<Tile>();
        private Action ReturnFocus = null;
        public Position LastPosition = null;

        public Action<FixedAreaEvent> ChangedFixedAreaData = null;

        /// <summary>
        /// Offset of the dragged slot from movingItemInitialIndex; GenerateGroupsAndItems clamps it
        /// to the row's bounds.
        /// </summary>
        private int moveShift = 0;
        /// <summary>
        /// -1 means no move is in progress; otherwise it is the row index, counted after the fixed
        /// area and web-app merging.
        /// </summary>
        private int movingGroupIndex = -1;
        private int movingItemInitialIndex = -1;    // index of moving item before any moves
        /// <summary>
        /// Total item count across all rows before show-interval trimming, counted during the last
        /// trimming pass.
        /// </summary>
        private int totalVisibleItemCount = 0;
        /// <summary>
        /// Number of leading items kept while the show interval is on; LayerShown raises it step by
        /// step.
        /// </summary>
        private int maxItems = 4;
        private bool usingShowInterval = false;
        public TileViewModel FixedAreaGroupTVM = null;
        public TileViewModel FixedAreaItemTVM = null;

        public MultiLayerViewModel(NewPageModel model)
            : base(model)
        {
            LogTag = $"[Media_Layer {Serial}]";
            FSLogger.DebugC($"{LogTag}.ctor");
        }

        public void PrepareLoading(Position position)
        {
        }

        /// <summary>
        /// Sums GetVisibleChildCount over every group, so groups whose children come back null
        /// count as zero.
        /// </summary>
        public virtual int GetTotalChildCount()
        {
            var count = 0;
            for (var i = 0; i < groups.Count; i++)
            {
                count += GetVisibleChildCount(i);
            }
            return count;
        }

        /// <summary>
        /// Each call reveals one more item, and it returns true once all are visible. For example,
        /// with 20 items and maxItems at 12, the next call makes it 13, which hits the cap of 13
        /// and jumps straight to 20. With 8 items, it climbs 5, 6, 7, 8. It always returns true
        /// when the show interval is off.
        /// </summary>
        public bool LayerShown()
        {
            if (!usingShowInterval)
                return true;

            maxItems++;

            if (maxItems >= totalVisibleItemCount)
            {
                maxItems = totalVisibleItemCount;
            }
            else if (maxItems >= 13)
            {
                maxItems = totalVisibleItemCount;
            }
            FSLogger.DebugC($"{LogTag}.{maxItems}th...");
            UpdateAndNotifyViewChange();
            return maxItems == totalVisibleItemCount ? true : false;
        }

        /// <summary>
        /// A maxItems of zero or less, such as the default -1, keeps the current limit and only
        /// switches the interval flag.
        /// </summary>
        public void SetShowInterval(bool usingShowInterval, int maxItems = -1)
        {
            FSLogger.InfoC($"usingShowInterval = {(usingShowInterval? "T": "F")}, maxItems = {this.maxItems}");
            this.usingShowInterval = usingShowInterval;
            if (maxItems > 0)
                this.maxItems = maxItems;
        }
        public void Reset()
        {
            OnDataChanged();
        }

        /// <summary>
        /// True only while the show interval is on and some items are still hidden.
        /// </summary>
        public bool GetUsingShowTimer
        {
            get
            {
                return usingShowInterval && maxItems != totalVisibleItemCount;
            }
        }

        public bool UsingFixedArea
        {
            get
            {
                return FixedAreaItemTVM != null;
            }
        }

        /// <summary>
        /// Gives 0 for an index outside the group list or when the group's tile has no
        /// visible-children list.
        /// </summary>
        public virtual int GetVisibleChildCount(int groupIndex)
        {
            if (groupIndex >= 0 && groups.Count > groupIndex)
            {
                var children = GetVisibleChildren(groups[groupIndex].Tile);
                if (children != null)
                    return children.Count;
            }

            return 0;
        }

        /// <summary>
        /// Takes the first group whose element is marked FixedPosition and removes it from both
        /// lists, even when it has no items. Its first item becomes FixedAreaItemTVM. Add is fired
        /// when no fixed area existed before and Update when one did. If no such group exists, or
        /// the group is empty, both fields become null, and Destroy is fired only if a fixed area
        /// existed before.
        /// </summary>
        private void CheckFixedArea(ref List<TileViewModel> groups, ref List<List<TileViewModel>> items)
        {
            var bFound = false;

            var prevFixedArea = FixedAreaItemTVM;

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].CurrentElement?.FixedPosition == true)
                {
                    FixedAreaGroupTVM = groups[i];

                    if (items[i].Count > 0)
                    {
                        FixedAreaItemTVM = items[i][0];
                        bFound = true;

                        if (prevFixedArea != null)
                            ChangedFixedAreaData?.Invoke(FixedAreaEvent.Update);
                        else
                            ChangedFixedAreaData?.Invoke(FixedAreaEvent.Add);
                    }

                    // Removing at the same index in both lists keeps groups and items parallel;
                    // the break is needed because later indices have shifted.
                    groups.RemoveAt(i);
                    items.RemoveAt(i);
                    break;
                }
            }

            if (!bFound)
            {
                FixedAreaGroupTVM = null;
                FixedAreaItemTVM = null;
                if (prevFixedArea != null)
                    ChangedFixedAreaData?.Invoke(FixedAreaEvent.Destroy);
            }
        }

        /// <summary>
        /// When the root's UI extension has a layer_style containing "webappline", every row is
        /// folded into the first one. For example, rows of 2, 3 and 1 items become one row of 6
        /// under the first group. With zero or one group nothing changes.
        /// </summary>
        private void CheckWebAppRow(ref List<TileViewModel> groups, ref List<List<TileViewModel>> items)
        {
            string layerStyle = null;
            var childrenGroupCount = groups.Count;

            if (root?.CurrentElement?.UiExtensionObject != null)
                layerStyle = JsonMap.ParseGetValueStr(root.CurrentElement.UiExtensionObject, "layer_style");
            
            if (layerStyle != null && layerStyle.Contains("webappline"))
            {
                if (childrenGroupCount > 1)
                {
                    for (var i = 1; i < childrenGroupCount; i++)
                    {
                        items[0].AddRange(items[i]);
                        items[i].Clear();
                    }
                    groups.RemoveRange(1, childrenGroupCount - 1);
                    items.RemoveRange(1, childrenGroupCount - 1);
                }
            }
        }

        /// <summary>
        /// The fixed area is removed before the rows are merged, so every group index used by move
        /// mode or focus refers to the list left after both steps.
        /// </summary>
        protected override (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            (List<TileViewModel> groups, List<List<TileViewModel>> items) data = base.GenerateGroupsAndItems();

            List<TileViewModel> groups = data.groups;
            List<List<TileViewModel>> items = data.items;

            FSLogger.DebugC($"original:{TileUtils.Describe(items)}");

            CheckFixedArea(ref groups, ref items);
            CheckWebAppRow(ref groups, ref items);

            if (movingGroupIndex != -1)
            {
                try
                {
                    // Lifts the show-interval limit to the full count so that trimming does not
                    // hide items once the drag ends.
                    maxItems = totalVisibleItemCount;
                    if (items.Count <= movingGroupIndex)
                    {
                        FSLogger.ErrorC("items.Count <= movingGroupIndex, will cancel move mode");
                        return (groups, items);
                    }
                    List<TileViewModel> movingGroupItems = items[movingGroupIndex];

                    FSLogger.DebugC($"movingGroupItems = {TileUtils.Describe(movingGroupItems)}");
                    FSLogger.DebugC($"movingTiles = {TileUtils.Describe(movingTiles)}");

                    // only one origin tile can be present
                    // might happen when model is suddenly reloaded during drag operation
                    movingTiles.RemoveAll(tile => movingGroupItems.Find(tvm => tvm.Tile == tile) == null);
                    Tile movingOrigin = movingTiles.FirstOrDefault();
                    FSLogger.DebugC($"Moving origin = {movingOrigin?.ID}");

                    if (movingOrigin == null)
                    {
                        FSLogger.DebugC("No movable tiles, will cancel move mode");
                        return (groups, items);
                    }

                    // Drops every moving tile except the origin, so the selection occupies exactly
                    // one slot in the row.
                    movingGroupItems.RemoveAll(tvm => movingTiles.Contains(tvm.Tile) && tvm.Tile != movingOrigin);

                    int unmovedPosition = movingGroupItems.FindIndex(tvm => tvm.Tile == movingOrigin);

                    FSLogger.DebugC($"unmovedPosition = {unmovedPosition}");

                    // The origin's index after the other moving tiles are removed; FinishMoving
                    // and GetMovingPosition add moveShift to it.
                    movingItemInitialIndex = unmovedPosition;

                    // Move array element
                    int movedPosition = unmovedPosition + moveShift;

                    // Clamp
                    if (movedPosition < 0)
                        movedPosition = 0;
                    // For example, a 5-item row with the origin at 3 and moveShift 4 gives 7,
                    // which is clamped to 4; moveShift is then recomputed as 1.
                    if (movedPosition >= movingGroupItems.Count)
                        movedPosition = movingGroupItems.Count - 1;

                    // Recompute move shift
                    moveShift = movedPosition - unmovedPosition;

                    FSLogger.DebugC($"movedPosition = {movedPosition}");

                    // Make tile view models for moving
                    TileViewModel initTileViewModelBeforeMove = (movingTiles.Count > 1) ?
                        new MultiTileViewModel(movingTiles) : new TileViewModel(movingOrigin);

                    movingGroupItems.RemoveAt(unmovedPosition);
                    movingGroupItems.Insert(movedPosition, initTileViewModelBeforeMove);

                    FSLogger.DebugC($"movingGroupItems = {TileUtils.Describe(movingGroupItems)}");
                }
                catch (Exception e)
                {
                    // Any failure returns the lists in whatever state they reached, and the
                    // preview is skipped.
                    FSLogger.ErrorC($"{e.Message}, will cancel move mode");
                    return (groups, items);
                }
            }
            else
            {
                // Keeps the first maxItems items in row order and empties rows beyond that.
                if (!usingShowInterval)
                    return (groups, items);

                FSLogger.DebugC($"{LogTag} Before = {TileUtils.Describe(items)}");
                int current = 0;
                var remainCount = maxItems;

                // remove remained...
                foreach (var row in items)
                {
                    // Trace with maxItems 5 and rows of 3, 4 and 2. Row one keeps 3, leaving 2.
                    // Row two drops its last 2 items. Row three drops both of its items. current
                    // ends at 9.
                    var removeIdx = Math.Max(0, row.Count - remainCount);
                    remainCount -= row.Count - removeIdx;
                    current += row.Count;
                    if (removeIdx > 0)
                    {
                        row.RemoveRange(row.Count - removeIdx, removeIdx);
                    }
                }
                totalVisibleItemCount = current;

                FSLogger.DebugC($"{LogTag} total : {totalVisibleItemCount}, {maxItems} : After = {TileUtils.Describe(items)}");
                return (groups, items);
            }

            FSLogger.DebugC($"returning:{TileUtils.Describe(items)}");

            return (groups, items);
        }

        /// <summary>
        /// Wraps one cached row in a single-row list; it shares that row rather than copying it,
        /// and an out-of-range index throws.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList(int groupIndex)
        {
            return new List<List<TileViewModel>>() { items[groupIndex] };
        }

        /// <summary>
        /// The first tile added starts move mode by resetting the shift and recording its row;
        /// later tiles are not checked against that row. A duplicate tile is ignored, and a tile
        /// not found in any row is only logged.
        /// </summary>
        internal void AddMoveTile(Tile tile)
        {
            var position = FindChildPosition(tile);
            if (position != null)
            {
                if (movingTiles.Count == 0)
                {
                    moveShift = 0;
                    movingGroupIndex = position.Group;
                }
                if (!movingTiles.Contains(tile))
                {
                    movingTiles.Add(tile);
                }
                UpdateAndNotifyViewChange();

                Position nextMovingPosition = GetMovingPosition();
                FSLogger.ErrorC($"movingGroupIndex={nextMovingPosition?.Group ?? -1} movingItemIndex={nextMovingPosition?.Item ?? -1}");
            }
            else
            {
                FSLogger.ErrorC($"Couldn't find movable tile {tile?.ID} in launcher: {TileUtils.Describe(items)}");
            }
        }

        internal bool IsExistMovingTile()
        {
            return movingTiles.Count > 0;
        }

        /// <summary>
        /// Linear search in row order, comparing tiles with ==; it returns the first match, or null
        /// when the tile is in no row.
        /// </summary>
        public override Position FindChildPosition(Tile tile)
        {
            for (var i = 0; i < items.Count; i++)
            {
                for (var j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].Tile == tile)
                    {
                        return new Position(i, j);
                    }
                }
            }
            return null;
        }

        protected override void OnDataChanged()
        {
            base.OnDataChanged();
            // Reactive fix: if movingTiles.Count == 0 but moving state is still on,
            // we need to cancel it from the UI
            if (movingTiles.Count == 0 && movingGroupIndex != -1)
            {
                FSLogger.DebugC("Moving tiles count became 0, cancelling move mode");
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.MoveCancelled));
            }
        }

        /// <summary>
        /// Delegates to the page model; FinishMoving passes a null prev when the tile goes to index
        /// 0.
        /// </summary>
        private void MoveTile(Tile parent, Tile prev, Tile curr)
        {
            refModel.MoveItem(parent, prev, curr);
        }

        /// <summary>
        /// Commits a drag. The preview slot at movingItemInitialIndex + moveShift is removed from a
        /// copy of the row, so itemIndex - 1 names the tile that ends up before the selection. For
        /// example, if A B [M] C drops at 2, the copy is A B C and the previous tile is B. Moving
        /// tiles X then Y place X after B and Y after X. It returns the last moved tile's new
        /// position, or else GetMaxBoundPosition.
        /// </summary>
        internal Position FinishMoving(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.InfoC($"Finishing RequestMove groupIndex={groupIndex} itemIndex={itemIndex} moveMode={FSLogger.GetEnumName(moveMode)}");
            if (movingTiles.Count > 0 && groupIndex != movingGroupIndex)
            {
                FSLogger.Exception(new Exception($"Inconsistency detected: movingGroup={movingGroupIndex}, but moved item appeared at group={groupIndex}"));
                return null;
            }

            if (movingGroupIndex == -1)
            {
                FSLogger.ErrorC("movingGroupIndex is already -1");
                return null;
            }

            List <TileViewModel> items = new List<TileViewModel>(this.items[movingGroupIndex]);
            FSLogger.DebugC($"Items = {TileUtils.Describe(items)}");

            if (movingTiles.Count > 0)
            {
                items.RemoveAt(movingItemInitialIndex + moveShift);
            }

            Queue<Tile> orderedMovingTiles = new Queue<Tile>(movingTiles);
            // Empty moving tiles first, so that no events will be fired during model update
            movingTiles.Clear();
            movingGroupIndex = -1;
            movingItemInitialIndex = -1;
            moveShift = 0;

            Tile n = orderedMovingTiles.LastOrDefault();
            // itemIndex must be at most the copied row's length, or the lookup throws.
            Tile previousData = itemIndex == 0 ? null : items[itemIndex - 1].Tile;
            FSLogger.DebugC($"previousData = {previousData?.ID}");
            while (orderedMovingTiles.Count > 0)
            {
                Tile tile = orderedMovingTiles.Dequeue();
                FSLogger.DebugC($"FinishMoving item={tile?.ID} previous={previousData?.ID}");
                List<TileViewModel> groupList = new List<TileViewModel>(GetGroupList());
                // groupIndex selects the parent tile from the current group list each time a tile
                // is moved.
                MoveTile(groupList[groupIndex].Tile, previousData, tile);
                previousData = tile;
            }

            // This should trigger events, and thus has to be done as late as possible after model update
            UpdateAndNotifyViewChange();

            if (n != null)
            {
                Position nextMovingPosition = FindChildPosition(n);
                if (nextMovingPosition != null)
                {
                    return nextMovingPosition;
                }
                else
                {
                    FSLogger.ErrorC($"Movable item {n.ID} disappeared from launcher when move state is finished, items = {TileUtils.Describe(this.items)}");
                }
            }

            Position maxBoundPosition = GetMaxBoundPosition(groupIndex, itemIndex);
            if (maxBoundPosition == null)
            {
                FSLogger.Exception(new Exception("Can't have empty position in launcher"));
            }
            else
            {
                FSLogger.ErrorC($"No Moving Tile, Return default focus position: group={maxBoundPosition.Group} item={maxBoundPosition.Item}");
            }
            return maxBoundPosition;
        }

        /// <summary>
        /// With origin true it gives the slot before any shift; otherwise it gives the current
        /// slot. It returns null when no drag is active.
        /// </summary>
        internal Position GetMovingPosition(bool origin = false)
        {
            if (movingTiles.Any())
            {
                return new Position(movingGroupIndex, movingItemInitialIndex + (origin ? 0 : moveShift));
            }
            return null;
        }

        /// <summary>
        /// Mirrors one UI drag step in the cached row and adds to the shift; moving from 2 to 4
        /// adds 2. A step in any other row throws.
        /// </summary>
        internal void ItemMoved(int groupIndex, int from, int to)
        {
            FSLogger.DebugC($"ItemMoved in group {groupIndex} from {from} to {to}");
            if (movingGroupIndex != groupIndex)
                throw new Exception($"ItemMoved in group={groupIndex}, but not same as current moving group={movingGroupIndex}");
            moveShift += (to - from);
            TileViewModel tileViewModel = items[groupIndex][from];
            items[groupIndex].RemoveAt(from);
            items[groupIndex].Insert(to, tileViewModel);
            FSLogger.DebugC($"moveShift = {moveShift}, movingItemOriginalIndex = {movingItemInitialIndex} current group = {TileUtils.Describe(items[groupIndex])}");
        }

        /// <summary>
        /// Steps one item in the given direction. Past the start of a row it goes to the last item
        /// of the previous row, and past the end it goes to the first item of the next row. When
        /// that adjacent row is missing or empty, both out values are -1 and it returns null.
        /// currentGroupIndex must be a valid row.
        /// </summary>
        internal Tile GetNextTile(int currentGroupIndex, int currentItemIndex, out int nextGroupIndex, out int nextItemIndex, string direction)
        {
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = GetNextItemIndex(currentItemIndex, direction);
            if (0 <= nextItemIndex && nextItemIndex < items[currentGroupIndex].Count)
            {
                // Exists, same group index
            }
            else
            {
                if (nextItemIndex < 0)
                {
                    if (currentGroupIndex > 0 && items[currentGroupIndex - 1].Count > 0)
                    {
                        // Previous
                        nextGroupIndex = currentGroupIndex - 1;
                        nextItemIndex = items[currentGroupIndex - 1].Count - 1;
                        return items[nextGroupIndex][nextItemIndex].Tile;
                    }
                }
                else if (nextItemIndex == items[currentGroupIndex].Count)
                {
                    if (groups.Count > currentGroupIndex + 1 && items[currentGroupIndex + 1].Count > 0)
                    {
                        // Next
                        nextGroupIndex = currentGroupIndex + 1;
                        nextItemIndex = 0;
                        return items[nextGroupIndex][nextItemIndex].Tile;
                    }
                }
                nextGroupIndex = -1;
                nextItemIndex = -1;
                return null;
            }
            return items[nextGroupIndex][nextItemIndex].Tile;
        }

        /// <summary>
        /// Empties the drag selection and calls the base Clear before clearing both cached lists.
        /// </summary>
        public void Destroy()
        {
            movingTiles.Clear();
            Clear();
            groups.Clear();
            items.Clear();
        }

        /// <summary>
        /// In right-to-left layouts "Left" raises the index. Otherwise it lowers it. Any other
        /// string moves the opposite way.
        /// </summary>
        internal int GetNextItemIndex(int itemIndex, string direction)
        {
            int result = itemIndex;
            if (SystemProperty.Instance.UIDirection != UIDirection.UIDirectionRtl)
            {
                result += ((direction == "Left") ? (-1) : 1);
            }
            else
            {
                result += ((direction == "Left") ? 1 : (-1));
            }
            return result;
        }

        /// <summary>
        /// A list is movable unless the root's UI extension JSON sets no_move_mode to true; missing
        /// or unparsable JSON leaves it movable.
        /// </summary>
        internal bool MoveableList()
        {
            bool noMoveMode = false;

            if (root?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap jsonMap = new JsonMap();
                if (jsonMap.Parse(root.CurrentElement.UiExtensionObject))
                {
                    noMoveMode = jsonMap.GetValueBool(jsonMap.GetNode("no_move_mode")) == true;
                }
                jsonMap.Dispose();
            }

            return !noMoveMode;
        }

        internal void SetReturnFocus(Action returnFocus)
        {
        }

        internal void InvokeReturnFocus()
        {
            ReturnFocus?.Invoke();
        }

        /// <summary>
        /// InitFocus looks for a DefaultFocus item and FirstItem for the first focusable one; any
        /// other type falls back to (0, 0).
        /// </summary>
        public Position GetFocusPosition(SetFocusType focusType)
        {
            FSLogger.DebugC($"Finding checked {FSLogger.GetEnumName(focusType)} focus item");
            switch (focusType)
            {
                case SetFocusType.InitFocus:
                    return GetFirstFocusPosition(true);
                case SetFocusType.FirstItem:
                    return GetFirstFocusPosition(false);
                case SetFocusType.LastItem:
                    return GetLastFocusPosition();
                default:
                    FSLogger.DebugC("Not found!");
                    return new Position(0, 0);
            }
        }

        /// <summary>
        /// Points at the last item of the last row; if that row is empty the item index is -1, and
        /// with no rows it gives (0, 0).
        /// </summary>
        public Position GetLastFocusPosition()
        {
            FSLogger.DebugC($"Finding checked last focus item");

            if (items.Count > 0)
            {
                return new Position(items.Count - 1, items[items.Count - 1].Count -1);
            }
            else
                return new Position(0,0);
        }

        /// <summary>
        /// Scans rows in order and returns the first matching item; it falls back to (0, 0) even
        /// when there are no rows.
        /// </summary>
        public Position GetFirstFocusPosition(bool defaultFocus)
        {
            FSLogger.DebugC($"Finding checked First(default : {(defaultFocus ? "T" : "F")}) focus item");
            for (int g = 0; g < items.Count; g++)
            {
                for (int i = 0; i < items[g].Count; i++)
                {
                    if (defaultFocus && items[g][i]?.CurrentElement?.DefaultFocus == true)
                    {
                        FSLogger.InfoC($"Found default focus item at group={g} item={i}");
                        return new Position(g, i);
                    }
                    if (!defaultFocus && items[g][i]?.CurrentElement?.TileFocusable == true)
                    {
                        FSLogger.InfoC($"Found First focus item at group={g} item={i}");
                        return new Position(g, i);
                    }
                }
            }

            FSLogger.DebugC("Not found!");
            return new Position(0, 0);
        }
    }
}
