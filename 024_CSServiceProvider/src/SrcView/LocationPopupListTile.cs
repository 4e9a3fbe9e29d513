/*
 * List tile for a location popup that shows one SingleLineTextItemData as centred single-line text
 * and marks itself selected from the item's isSelected flag.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    internal class LocationPopupListTile : ListVTile<SingleLineTextItemData>
    {
        private SingleLineTextItemData itemData = null;
        public LocationPopupListTile() : base()
        {
            SPLog.Info("");
            Focusable = true;
        }

        public override void OnBindItemView(SingleLineTextItemData itemData)
        {
            // A null item leaves the tile showing whatever it was last bound to.
            if (itemData == null)
            {
                return;
            }

            SPLog.Err("singleLineText: " + itemData.singleLineText + ",Selected: " + itemData.isSelected);
            this.itemData = itemData;


            // Size, alignment and resize policy are reapplied on every bind, before the text and
            // the selection are set.
            Focusable = true;
            Name = "";
            UnitSizeWidth = 43;
            UnitSizeHeight = 10;
            CellHorizontalAlignment = HorizontalAlignmentType.Center;
            CellVerticalAlignment = VerticalAlignmentType.Center;

            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Scale;

            this.MainText = itemData.singleLineText;
            this.Selected = itemData.isSelected;
        }

        protected override void Dispose(DisposeTypes type)
        {
            SPLog.Info("Dispose");
            // A repeat call after the first disposal returns before reaching the base class.
            if (disposed)
                return;

            base.Dispose(type);
        }
    }
}
