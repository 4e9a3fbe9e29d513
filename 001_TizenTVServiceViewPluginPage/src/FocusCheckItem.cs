/*
 * Declares two plain data holders with public get/set properties: one pairs an item index with an
 * X/Y position, the other carries a row index, a column index, a row span and a column span.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.NUI.BaseComponents.View;
using Key = Tizen.NUI.Key;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Application.Window;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class FocusCheckItem
    {
        public int ItemIndex { get; set; }
        public int ItemPostionX { get; set; }
        public int ItemPostionY { get; set; }

        /// <summary>
        /// Stores the index and the two coordinates as given, with no range checks, so negative or
        /// out-of-bounds values are kept unchanged.
        /// </summary>
        public FocusCheckItem(int itemIndex, int posX, int posY)
        {
            ItemIndex = itemIndex;
            ItemPostionX = posX;
            ItemPostionY = posY;
        }
    }

    /// <summary>
    /// Each of the four values starts at zero until set.
    /// </summary>
    internal class UIJsonDynamicThumbnailExtension
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
    }
}
