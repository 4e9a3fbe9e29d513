/*
 * Reports which tiles in an NList's visible range become visible or hidden, and which items just
 * past that range should get resources. List events, data changes and visibility changes schedule
 * one check on a 300 ms timer. Each check visits every item between the first and last visible
 * indices and marks its tiles as seen in a dictionary keyed by tile. It then sweeps the
 * dictionary, raising a hidden event for each tile that was visible but not seen, and resets the
 * marks for the next pass.
 */
using Tizen.NUI;
using FslLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class NListVisibilityTracker : IDisposable
    {
        /// <summary>
        /// Visible is the state last reported through ItemVisibilityChanged; HiddenTile is the
        /// sweep mark and stays true until the current pass sees the tile.
        /// </summary>
        public class EntirelyVisibleTiles
        {
            public Tile VisibleTiles { get; set; } = null;
            public int Groupindex { get; set; } = -1;
            public int Itemindex { get; set; } = -1;
            public bool Visible { get; set; } = false;
            public bool HiddenTile { get; set; } = true;
        }

        private readonly Timer updateTimer;
        private readonly NList list;

        public event Action<Tile, int, int, bool> ItemVisibilityChanged;
        public event Action<int, int, bool> ItemResourceChanged;

        /// <summary>
        /// Records persist while the list is visible, so a tile re-entering view reports only a
        /// false-to-true change; the dictionary is emptied when the list is hidden or disposed.
        /// </summary>
        private Dictionary<Tile, EntirelyVisibleTiles> visibleTilesDic = new Dictionary<Tile, EntirelyVisibleTiles>();
        private bool listVisible = false;

        /// <summary>
        /// Number of items after the last visible one that UpdateDummyResource reports.
        /// </summary>
        static readonly int RESOURCE_BUFFER_INDEX = 2;

        public NListVisibilityTracker(NList trackingList)
        {
            list = trackingList;

            list.ListEvent += OnListEvent;

            // The tick handler returns false unless a retry is pending, so each Start yields one check.
            updateTimer = new Timer(300);
            updateTimer.Tick += UpdateTimerOnTick;
        }

        public void Dispose()
        {
            // Disposal raises no hidden events for tiles still marked visible.
            updateTimer.Stop();
            updateTimer.Tick -= UpdateTimerOnTick;
            updateTimer.Dispose();

            visibleTilesDic.Clear();
            list.ListEvent -= OnListEvent;
        }

        public void NotifyDataChanged()
        {
            CheckVisibilityChangeDelayed();
        }

        private bool UpdateTimerOnTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            CheckVisibilityChange();
            // Returning false stops the timer; it keeps running only when the pass requested a
            // retry, otherwise CheckVisibilityChangeDelayed must start it again for the next pass.
            return updateTimer.IsRunning();
        }

        private void OnListEvent(object sender, NList.ListEventArgs e)
        {
            switch (e.EventType)
            {
                case NList.ListEventType.ItemContainerMoved:
                    int groupIndex, itemIndex;
                    // Elements 2 and 3 are read as the data group and item index; -1 in either
                    // skips the resource update, but the visibility check still runs.
                    int dataGroupIndex = e.param[2];
                    int dataItemIndex = e.param[3];

                    groupIndex = dataGroupIndex;
                    itemIndex = dataItemIndex;

                    if ((groupIndex != -1) && (itemIndex != -1))
                    {
                        UpdateDummyResource(false);
                    }
                    CheckVisibilityChangeDelayed();
                    break;

                case NList.ListEventType.ExposedAreaChanged:
                    CheckVisibilityChangeDelayed();
                    break;

                case NList.ListEventType.ListUpdated:
                    // A full list update reports look-ahead items with the flag true, while
                    // container moves report them with false.
                    UpdateDummyResource(true);
                    CheckVisibilityChangeDelayed();
                    break;
            }
        }




        void UpdateDummyResource(bool dummyResource)
        {
            // Nothing is reported while the list is hidden or any visible index is -1.
            if (listVisible == false)
            {
                return;
            }

            var bridge = list.GetBridge();
            if (bridge == null)
            {
                return;
            }

            int firstGroup;
            int firstItem;
            int lastGroup;
            int lastItem;

            list.GetFirstVisibleItemIndex(out firstGroup, out firstItem);
            list.GetLastVisibleItemIndex(out lastGroup, out lastItem);

            FslLogger.InfoC("firstGroup:%d1, firstItem:%d2, lastGroup:%d3, lastItem:%d4", firstGroup, firstItem, lastGroup, lastItem);

            if ((firstGroup == -1) || (firstItem == -1) || (lastGroup == -1) || (lastItem == -1))
            {
                FslLogger.ErrorC("[%s1]fG:%d1,fI:%d2,lG:%d3,lI:%d4", firstGroup, firstItem, lastGroup, lastItem, list.Name);
                return;
            }

            // Example: group 0 has 5 items and the last visible item is (0,3); this reports (0,4),
            // then (1,0) if group 1 has items. The walk stops at the end of the data or when it
            // wraps onto the first visible item.
            for (int i = 0; i < RESOURCE_BUFFER_INDEX; i++)
            {
                GetNextIndex(bridge as NListBridge, lastGroup, lastItem, out int nextGroupIndex, out int nextItemIndex);
                FslLogger.InfoC("nextGroupIndex:%d1, nextItemIndex:%d2", nextGroupIndex, nextItemIndex);

                if (nextGroupIndex == -1 || nextItemIndex == -1)
                {
                    break;
                }

                if (nextGroupIndex == firstGroup && nextItemIndex == firstItem)
                {
                    FslLogger.InfoC("This is looping case");
                    break;
                }
                ItemResourceChanged?.Invoke(nextGroupIndex, nextItemIndex, dummyResource);
                lastGroup = nextGroupIndex;
                lastItem = nextItemIndex;
            }
        }

        static void GetNextIndex(NListBridge bridge, int currentGroupIndex, int curretnItemIndex, out int nextGroupIndex, out int nextItemIndex)
        {
            nextGroupIndex = -1;
            nextItemIndex = -1;
            // Example: a group of 5 items gives (g,4) from item 3, and (g+1,0) from item 4 when
            // group g+1 exists and is non-empty. Otherwise both outputs stay -1, as they also do
            // for an index past the group's end.
            if (bridge.GetItemCount(currentGroupIndex) - 1 > curretnItemIndex)
            {
                nextGroupIndex = currentGroupIndex;
                nextItemIndex = curretnItemIndex + 1;
            }
            else if (bridge.GetItemCount(currentGroupIndex) - 1 == curretnItemIndex)
            {
                if (bridge.GetGroupCount() > currentGroupIndex + 1 && bridge.GetItemCount(currentGroupIndex + 1) > 0)
                {
                    nextGroupIndex = currentGroupIndex + 1;
                    nextItemIndex = 0;
                }
                else
                {
                    //this is loop case
                }
            }
        }

        /// <summary>
        /// An unchanged value is ignored; a change schedules a check rather than running it now.
        /// </summary>
        public void SetListVisibility(bool newVisible)
        {
            if (listVisible != newVisible)
            {
                listVisible = newVisible;
                CheckVisibilityChangeDelayed();
            }
        }

        public void SetListVisibilityWithoutTimer(bool newVisible)
        {
            if (listVisible != newVisible)
            {
                listVisible = newVisible;
                // The pending tick is cancelled because the check runs synchronously here.
                if (updateTimer.IsRunning())
                {
                    updateTimer.Stop();
                }
                CheckVisibilityChange();
            }
        }

        private void CheckVisibilityChangeDelayed()
        {
            // Starting only when idle means events arriving before the tick do not push the check
            // back; they share one pass.
            if (!updateTimer.IsRunning())
                updateTimer.Start();
        }

        private void CheckVisibilityChange()
        {
            // Stopping here makes the tick handler return false unless GenerateVisibleTiles
            // restarts the timer for a retry.
            if (updateTimer.IsRunning())
                updateTimer.Stop();

            GenerateVisibleTiles();
        }

        private void AddTiles(int groupIndex, int itemIndex)
        {
            // A null item, or a bridge that is not an FSNListBridge, contributes no tiles.
            TileViewModel item = (list.GetBridge() as FSNListBridge)?.GetDataItem(groupIndex, itemIndex);
            List<Tile> visibleTiles = null;
            if (item is TileViewModel tiles)
            {
                visibleTiles = tiles.GetTiles();
            }

            if (visibleTiles != null)
            {
                foreach (Tile visibleTile in visibleTiles)
                {
                    if (visibleTilesDic.ContainsKey(visibleTile))
                    {
                        visibleTilesDic[visibleTile].Groupindex = groupIndex;
                        visibleTilesDic[visibleTile].Itemindex = itemIndex;
                        // An already visible tile only gets its indices refreshed and its mark
                        // cleared; the event fires only on a hidden-to-visible change.
                        if (visibleTilesDic[visibleTile].Visible == false)
                        {
                            visibleTilesDic[visibleTile].Visible = true;
                            ItemVisibilityChanged?.Invoke(visibleTile, groupIndex, itemIndex, true);
                        }
                        visibleTilesDic[visibleTile].HiddenTile = false;
                    }
                    else
                    {
                        EntirelyVisibleTiles newVisibleTile = new EntirelyVisibleTiles()
                        {
                            VisibleTiles = visibleTile,
                            Groupindex = groupIndex,
                            Itemindex = itemIndex,
                            Visible = true,
                            HiddenTile = false
                        };
                        visibleTilesDic.Add(visibleTile, newVisibleTile);
                        ItemVisibilityChanged?.Invoke(visibleTile, groupIndex, itemIndex, true);
                    }
                }
            }
        }

        private void GenerateVisibleTiles()
        {
            if (listVisible)
            {
                var bridge = list.GetBridge();
                if (bridge == null)
                {
                    return;
                }

                int firstGroup;
                int firstItem;
                int lastGroup;
                int lastItem;

                list.GetFirstVisibleItemIndex(out firstGroup, out firstItem);
                list.GetLastVisibleItemIndex(out lastGroup, out lastItem);



                // On any -1 index the timer is restarted to retry, and the sweep is skipped so
                // current states are kept.
                if ((firstGroup == -1) || (firstItem == -1) || (lastGroup == -1) || (lastItem == -1))
                {

                    FslLogger.ErrorC("[%s1]fG:%d1,fI:%d2,lG:%d3,lI:%d4", firstGroup, firstItem, lastGroup, lastItem, list.Name);
                    updateTimer.Start();
                    return;
                }

                for (int groupIndex = firstGroup; groupIndex <= lastGroup; groupIndex++)
                {
                    // Example: first (0,3) and last (2,1) visit group 0 from item 3 to its end,
                    // all of group 1, then items 0 and 1 of group 2.
                    var firstItemToBeVisible = groupIndex == firstGroup ? firstItem : 0;
                    var lastItemToBeVisible = groupIndex == lastGroup ? lastItem : bridge.GetItemCount(groupIndex) - 1;
                    for (int itemIndex = firstItemToBeVisible; itemIndex <= lastItemToBeVisible; itemIndex++)
                    {
                        AddTiles(groupIndex, itemIndex);
                    }
                }
                ReuqesetHide();
            }
            else
            {
                // Every earlier pass ended with all marks reset to true, so this sweep reports
                // each still-visible tile as hidden before the records are dropped.
                ReuqesetHide();
                visibleTilesDic.Clear();
            }
        }

        private void ReuqesetHide()
        {
            foreach (KeyValuePair<Tile, EntirelyVisibleTiles> visible in visibleTilesDic)
            {
                if (visible.Value != null)
                {
                    // A tile is reported hidden only if it was visible and unseen this pass; every
                    // mark is then reset so the next pass starts with all tiles unseen.
                    if ((visible.Value.HiddenTile == true) && (visible.Value.Visible == true))
                    {
                        visible.Value.Visible = false;
                        ItemVisibilityChanged?.Invoke(visible.Value.VisibleTiles, visible.Value.Groupindex, visible.Value.Itemindex, false);
                    }
                    visible.Value.HiddenTile = true;
                }
            }
        }
    }
}
