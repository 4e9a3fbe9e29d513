// Stand-in for the TV UI framework's option list: a vertical list with one text tile per item;
// a disabled item is shown disabled and raises no click.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ListOption : ListV
    {
        public class ItemData
        {
            public string MainText { get; set; }
            public bool Disabled { get; set; }
        }

        private class OptionBridge : Bridge
        {
            public readonly List<ItemData> Items = new List<ItemData>();

            public override int GetGroupCount() => 1;

            public override int GetItemCount(int groupIndex) => Items.Count;

            public override Component OnCreateItemView(string viewType) => new TextTileSingleLine("C_TextTileSingleLine_01");

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                var tile = (TextTileSingleLine)itemView;
                tile.MainText = Items[itemIndex].MainText ?? "";
                tile.Disabled = Items[itemIndex].Disabled;
                tile.Name = "Option" + itemIndex;
            }

            public override void OnDestroyItemView(Component itemView)
            {
            }
        }

        private readonly OptionBridge optionBridge = new OptionBridge();

        public ListOption(string preset = "") : base(preset)
        {
            SetBridge(optionBridge);
        }

        public int NumOfItem => optionBridge.Items.Count;
        public int ItemHeight { get; set; }
        public int SelectItemIndex { get; set; }
        public bool TextMarkupEnabled { get; set; }
        public bool ItemDividerEnabled { get; set; }
        public string ThemeBackgroundPlaneColorChip { get; set; }

        public void AddData(List<ItemData> data)
        {
            if (data != null) optionBridge.Items.AddRange(data);
            optionBridge.NotifyDataReset();
        }

        public void AddData(ItemData data)
        {
            if (data != null) optionBridge.Items.Add(data);
            optionBridge.NotifyDataReset();
        }

        /// <summary>Takes count items out from the index.</summary>
        public void RemoveData(int index, int count)
        {
            if (index < 0 || index >= optionBridge.Items.Count) return;
            optionBridge.Items.RemoveRange(index, global::System.Math.Min(count, optionBridge.Items.Count - index));
            optionBridge.NotifyDataReset();
        }

        public void ResetData(List<ItemData> data)
        {
            optionBridge.Items.Clear();
            AddData(data);
        }

        public void UpdateData(int index, ItemData data)
        {
            if (index < 0 || index >= optionBridge.Items.Count) return;
            optionBridge.Items[index] = data;
            optionBridge.NotifyDataChanged(0, index, 1);
        }

        public void DisableItem(int index, bool disabled)
        {
            if (index < 0 || index >= optionBridge.Items.Count) return;
            optionBridge.Items[index].Disabled = disabled;
            optionBridge.NotifyDataChanged(0, index, 1);
        }

        public void SetFocusTo(int index) => SetFocusTo(0, index);

        public override bool OnKey(Tizen.NUI.Key key)
        {
            int index = GetFocusedItemIndex(out _, out _);
            if (key.KeyPressedName == "Return" && index >= 0 && index < optionBridge.Items.Count && optionBridge.Items[index].Disabled) return true;
            return base.OnKey(key);
        }
    }
}
