/*
 * Shows a top banner row as a single list inside a background layout that fills the layer width.
 * CreateLayerView builds the background, configures the list, wires its click, list and key events
 * and attaches both to the parent layout. SetLayerProperty keeps the list and background heights
 * equal to the style's layer height. Most other overrides pass straight through to the base list
 * layer view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    // topbanner
    internal class TopNBannerLayerView : NListBaseLayerView
    {
        /// <summary>
        /// Returned by GetLayerType as this layer's type key.
        /// </summary>
        public static readonly string TYPE = "topbanner";

        protected override bool UpdateItemsByRotation { get => true; }

        public TopNBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "TopNBannerLayerView_" + Serial;
        }

        /// <summary>
        /// Factory that ignores description and builds a view around vm.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new TopNBannerLayerView(vm);
        }

        protected override void CreateLayerView()
        {
            // The CheckTime scope covers the whole construction, ending when the using block
            // disposes it.
            using (CheckTime checkTime = new CheckTime("Create TopBannerLayerView", "CreateLayerView"))
            {
                base.CreateLayerView();

                layerBg = new Layout()
                {
                    Name = "layerBg"
                };
                layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                // Full-content layers start at the left edge, and others are indented by the
                // folded sidebar width.
                layerBg.LayoutParam.Padding.Left = StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
                layerBg.LayoutParam.Padding.Right = 0;
                layerBg.LayoutParam.Padding.Top = 0;
                layerBg.LayoutParam.Padding.Bottom = 0;
                layerBg.LayoutParam.ItemGap = 0;

                baseList = new FSNList(bridge)
                {
                    Name = LogTag + ".bannerlist",
                    UnitSizeHeight = StyleData.LayerHeight,
                };
                baseList.ExpandingClippingArea.ExpandingType = "Fixed";
                // A fixed clipping area extended by 100 at the bottom extent, with zero on the
                // other sides.
                baseList.ExpandingClippingArea.ClippingUnitArea = new Extents(0, 0, 0, 100);
                baseList.ItemClickEvent += OnItemClickEvent;
                baseList.ListEvent += OnListEvent;
                baseList.KeyEvent += OnKeyEvent;
                baseList.GroupUnitGap = 0;
                baseList.ColumnUnitGap = 0;
                baseList.TitleUnitGap = 0;
                baseList.IsItemForFastScroll = true;
                // A scale of 1.0 means focused items are not enlarged.
                baseList.ItemFocusScaleValue = 1.0f;
                baseList.EnableMouseArrow = false;
                baseList.Padding = new Extents(0, 0, 0, 0);
                baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                baseList.UpdateLayout();

                layerBg.Add(baseList);
                // The list is attached to layerBg and layerBg to parentLayout before the
                // visibility tracker is created and the parent is laid out.
                parentLayout.Add(layerBg);
                layerBg.UpdateLayout();
                baseList.CreateListVisibilityTracker();
                parentLayout.UpdateLayout();
            }
        }

        public override void SetLayerProperty(Tile parentTile)
        {
            base.SetLayerProperty(parentTile);

            // Resizing happens only when the style height changed, so repeated calls with the same
            // height cause no relayout.
            if (baseList.UnitSizeHeight != StyleData.LayerHeight)
            {
                baseList.UnitSizeHeight = StyleData.LayerHeight;
                layerBg.UnitSizeHeight = StyleData.LayerHeight;
                baseList.UpdateLayout();
                layerBg.UpdateLayout();
            }
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            // The precreation flag is always passed as false, whatever the caller supplied.
            base.OnInsertTile(groupIndex, itemIndex, tile, false);
        }
        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            base.ListFocusChange(groupIndex, itemIndex);
        }
    }
}
