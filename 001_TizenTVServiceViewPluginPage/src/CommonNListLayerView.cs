using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The list row shared by the setting and edit-mode rows. The scroll view asks it to show or
    /// hide the information of its items while it scrolls; it keeps that state for its items.
    /// </summary>
    public class CommonNListLayerView : NListBaseLayerView
    {
        /// <summary>True while the items' information is shown.</summary>
        public bool InformationShown { get; private set; } = true;

        public CommonNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
        }

        /// <summary>The row: its background layout holding the list of its items, as the layer's style sizes them.</summary>
        protected override void CreateLayerView()
        {
            base.CreateLayerView();
            layerBg = new Layout() { Name = "layerBg" };
            layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            baseList = new FSNList(bridge, StyleData.FixedFocus ? LoopMode.Clamp : LoopMode.Normal)
            {
                Name = LogTag + ".list",
                UnitSizeHeight = StyleData.LayerHeight,
                GroupUnitGap = StyleData.GroupGap,
                ColumnUnitGap = StyleData.ItemGap,
                IsItemForFastScroll = true,
            };
            baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.ListEvent += OnListEvent;
            baseList.KeyEvent += OnKeyEvent;
            layerBg.Add(baseList);
            parentLayout.Add(layerBg);
            baseList.CreateListVisibilityTracker();
        }

        public void ShowInformation(bool withAni)
        {
            FSLogger.DebugC("ShowInformation");
            InformationShown = true;
        }

        public void HideInformation(bool withAni)
        {
            FSLogger.DebugC("HideInformation");
            InformationShown = false;
        }
    }
}
