/*
 * Base tile for ListVBridge: a single-line text tile with a fixed style, which subclasses fill
 * from one data item.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider.SrcView
{
    internal abstract class ListVTile<IDATA> : TextTileSingleLine
    {
        public ListVTile() : base("C_TextTileSingleLine_01", true)
        {

        }

        public abstract void OnBindItemView(IDATA itemData);
    }
}
