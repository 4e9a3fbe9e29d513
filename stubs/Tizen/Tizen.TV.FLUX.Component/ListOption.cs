// Stand-in for the TV UI framework's option list: a vertical list with one text tile per item of
// its data.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ListOption : ListV
    {
        public class ItemData
        {
            public string MainText { get; set; } = "";
        }

        private class OptionBridge : Bridge
        {
            private readonly List<ItemData> data;

            public OptionBridge(List<ItemData> data)
            {
                this.data = data;
            }

            public override int GetGroupCount() => 1;

            public override int GetItemCount(int groupIndex) => data.Count;

            public override Component OnCreateItemView(string viewType) => new TextTileSingleLine();

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                ((TextTileSingleLine)itemView).MainText = data[itemIndex].MainText;
            }

            public override void OnDestroyItemView(Component itemView) => itemView.Dispose();
        }

        public ListOption(string preset = "C_ListOption_01") : base(preset)
        {
        }

        public int SelectItemIndex { get; set; }
        public bool TextMarkupEnabled { get; set; }
        public List<ItemData> Data { get; private set; } = new List<ItemData>();

        public void ResetData(List<ItemData> data)
        {
            Data = data ?? new List<ItemData>();
            SetBridge(new OptionBridge(Data));
        }
    }
}
