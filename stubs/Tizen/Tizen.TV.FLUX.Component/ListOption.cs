// Stand-in for the TV UI framework's option list: a vertical list of text items, each of which can be disabled.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ListOption : ListBase
    {
        /// <summary>One item's texts.</summary>
        public class ItemData
        {
            public string MainText { get; set; }
            public string SubText { get; set; }
        }

        private readonly List<ItemData> items = new List<ItemData>();
        private readonly HashSet<int> disabled = new HashSet<int>();

        public ListOption(string preset)
        {
            Preset = preset;
        }

        public int ItemHeight { get; set; }
        public int RowGap { get; set; }
        public int NumOfItem => items.Count;

        public void AddData(List<ItemData> data) => items.AddRange(data);
        public void AddData(ItemData data) => items.Add(data);
        public void UpdateData(int index, ItemData data)
        {
            if (index >= 0 && index < items.Count) items[index] = data;
        }
        public void RemoveData(int index, int count)
        {
            if (index >= 0 && index + count <= items.Count) items.RemoveRange(index, count);
        }
        public void DisableItem(int index, bool disable)
        {
            if (disable) disabled.Add(index);
            else disabled.Remove(index);
        }
        public bool IsItemDisabled(int index) => disabled.Contains(index);
    }
}
