/*
 * Defines the row data for a single-line list and the ListVTile tile that shows it.
 * SingleLineTextItemData holds the text and a selected flag. ProviderListTile, on each bind, keeps
 * the item, applies a fixed size, centred layout and fill-width policy, and copies the text into
 * MainText and the flag into Selected.
 */
using Tizen.TV.FLUX.Component;
using CSServiceProvider.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace CSServiceProvider.SrcView
{

    public class SingleLineTextItemData
    {
        public SingleLineTextItemData(string showingText, bool isSelected = false)
        {
            this.singleLineText = showingText;
            this.isSelected = isSelected;
        }
        public string singleLineText { get; set; }
        public bool isSelected { get; set; }
    }

    internal class ProviderListTile : ListVTile<SingleLineTextItemData>
    {
        private SingleLineTextItemData itemData = null;
        public ProviderListTile()
        {
            SPLog.Info("");
            this.Focusable = true;
        }

        /// <summary>
        /// Binds the view.
        /// </summary>
        /// <param name="itemData">Item data.</param>
        public override void OnBindItemView(SingleLineTextItemData itemData)
        {
            // A null item returns early, so the tile keeps its previous content and stored item.
            if (null == itemData)
            {
                return;
            }

            SPLog.Err("singleLineText: " + itemData.singleLineText);
            this.itemData = itemData;
            this.Focusable = true;
            this.Name = "";
            // Width comes from OSDDefines.INPUTFIELD_W (115 units), which matches the input
            // field's text width; height is fixed at 10.
            this.UnitSizeWidth = OSDDefines.INPUTFIELD_W;
            this.UnitSizeHeight = 10;
            this.CellHorizontalAlignment = HorizontalAlignmentType.Center;
            this.CellVerticalAlignment = VerticalAlignmentType.Center;
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Minimum;
            this.MainText = itemData.singleLineText;
            this.Selected = itemData.isSelected;

        }



        /// <summary>
        /// Releases all resource used by the ProviderListTile object.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SPLog.Info("Dispose");
            // A second Dispose returns before reaching base.Dispose.
            if (disposed)
            {
                return;
            }
            base.Dispose(type);
        }

    }
}
