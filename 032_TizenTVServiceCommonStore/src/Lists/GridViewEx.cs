/*
 * Shows one group of app models as a grid of tiles, with focus moving by rows and columns. Its
 * data comes from DataList or, through BindProperty, from a member of a view model. CreateBridge
 * wraps that data in a GridBridge, which makes a GridAppItemView for each tile and loads the model
 * at each position into it. A bound list of groups is shared, not copied, so pages appended by
 * AddData also land in the view model's list.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The app grid of a group page: one group of app models shown as grid tiles, taken from
    /// DataList or from a property of the view model (BindProperty).
    /// </summary>
    public class GridViewEx : ListV
    {
        public enum BindPropertyType
        {
            DATA_LIST,
        }

        private readonly CommonDefines.GridType gridType;
        private object boundSource = null;
        private string boundProperty = null;

        public GridViewEx(CommonDefines.GridType gridType, string preset = "P_GridV_01") : base(preset)
        {
            this.gridType = gridType;
        }

        public List<List<object>> DataList { get; set; }

        /// <summary>Items per row.</summary>
        public int SpanCount { get; set; } = 6;

        public bool PressFeedbackEnabled { get; set; }
        public bool ScrollBarEnable { get; set; }

        public event EventHandler Relayout;

        /// <summary>
        /// Null until CreateBridge has run, or when the bridge that was set is not a GridBridge.
        /// </summary>
        public GridBridge Bridge => GetBridge() as GridBridge;

        /// <summary>A game-pack grid shows its tiles without install states.</summary>
        public void CreateBridge(bool isGameRentalPack, string listName)
        {
            // Uses DataList as it is at this moment, so fill it or bind first; a null DataList
            // gives an empty bridge.
            SetBridge(new GridBridge(DataList, isGameRentalPack, listName));
            Relayout?.Invoke(this, EventArgs.Empty);
        }

        public void BindProperty(BindPropertyType type, object source, string propertyName)
        {
            boundSource = source;
            boundProperty = propertyName;
            // A property wins over a field of the same name; a missing member or a null source
            // yields no groups.
            object value = source?.GetType().GetProperty(propertyName)?.GetValue(source)
                ?? source?.GetType().GetField(propertyName)?.GetValue(source);
            DataList = ListHEx.ToGroups(value);
            // Before CreateBridge there is no bridge, and the data waits in DataList.
            Bridge?.SetAllData(DataList);
        }

        public void UnBindProperty(BindPropertyType type)
        {
            boundSource = null;
            boundProperty = null;
        }

        public void ScrollTo(int groupIndex, int itemIndex)
        {
            SetFocusTo(groupIndex, itemIndex);
        }

        /// <summary>Up and Down move a row (SpanCount items), Left and Right an item inside the row;
        /// past the grid's edge the key is not used.</summary>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            int index = GetFocusedItemIndex(out _, out _);
            string name = key.KeyPressedName;
            if (index < 0 || SpanCount <= 0 || (name != "Up" && name != "Down" && name != "Left" && name != "Right"))
            {
                return base.OnKey(key);
            }
            // With SpanCount 6 and focus on index 7, Up gives 1, Down gives 13, Left gives 6 and
            // Right gives 8.
            int target = index + (name == "Up" ? -SpanCount : name == "Down" ? SpanCount : name == "Left" ? -1 : 1);
            // The && binds before the ||. Left and Right must stay in the row: from 6, Left gives
            // 5, and 5/6 is 0, not 1. Integer division truncates toward zero, so Left from 0 gives
            // -1, which still counts as row 0; only target < 0 stops it. A missing item view at
            // the target stops moves past the last item.
            if ((name == "Left" || name == "Right") && target / SpanCount != index / SpanCount || target < 0 || GetItemView(0, target) == null)
            {
                return false;
            }
            // Focus moves on the key press only; the release is still reported as used.
            if (key.State == Tizen.NUI.Key.StateType.Down)
            {
                SetFocusTo(0, target);
            }
            return true;
        }
    }

    /// <summary>
    /// Bridge of the app grid: binding a tile loads its app model.
    /// </summary>
    public class GridBridge : Bridge
    {
        private List<List<object>> dataList;

        public bool IsGameRentalPack { get; }
        public string ListName { get; }

        public GridBridge(List<List<object>> dataList, bool isGameRentalPack, string listName)
        {
            this.dataList = dataList ?? new List<List<object>>();
            IsGameRentalPack = isGameRentalPack;
            ListName = listName;
        }

        public override int GetGroupCount() => dataList.Count;

        public override int GetItemCount(int groupIndex)
        {
            // A group index out of range, or a null group, counts as empty.
            return groupIndex >= 0 && groupIndex < dataList.Count && dataList[groupIndex] != null ? dataList[groupIndex].Count : 0;
        }

        public object GetData(int groupIndex, int itemIndex)
        {
            // Positions out of range give null; LoadItem then returns early and the tile keeps its
            // old content.
            return itemIndex >= 0 && itemIndex < GetItemCount(groupIndex) ? dataList[groupIndex][itemIndex] : null;
        }

        public void SetAllData(List<List<object>> data)
        {
            dataList = data ?? new List<List<object>>();
            NotifyDataReset();
        }

        /// <summary>Appends models to a group (the first group is made when there is none).</summary>
        public void AddData(int groupIndex, List<object> data)
        {
            if (data == null)
            {
                return;
            }
            // Pads the list with empty groups up to groupIndex: on an empty list, index 1 adds
            // groups 0 and 1.
            while (dataList.Count <= groupIndex)
            {
                dataList.Add(new List<object>());
            }
            dataList[groupIndex].AddRange(data);
            NotifyDataAdded(groupIndex, data.Count);
        }

        public override Component OnCreateItemView(string viewType)
        {
            // The viewType is ignored: every tile is a grid app tile that carries the bridge's
            // game-pack flag.
            return new GridAppItemView(IsGameRentalPack);
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            (itemView as GridAppItemView)?.LoadItem(GetData(groupIndex, itemIndex));
        }

        public override void OnDestroyItemView(Component itemView)
        {
            (itemView as GridAppItemView)?.UnloadItem();
        }
    }
}
