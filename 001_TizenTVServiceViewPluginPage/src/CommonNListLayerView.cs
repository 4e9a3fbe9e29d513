using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;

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

        /// <summary>
        /// The row's background (layerBg) in the parent layout, holding the row's list.
        /// </summary>
        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            if (parentLayout == null)
            {
                return;
            }
            layerBg = new Layout(LayoutTypes.VBox) { Name = "layerBg", UnitSizeHeight = StyleData.LayerHeight };
            layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseUnitSize;
            parentLayout.Add(layerBg);

            baseList = new FSNList(bridge, LoopMode.Normal)
            {
                Name = LogTag + ".list",
                UnitSizeHeight = StyleData.LayerHeight,
                GroupUnitGap = StyleData.GroupGap,
                ColumnUnitGap = StyleData.ItemGap,
            };
            baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            baseList.ItemEditModeSelectedScale = StyleData.SelectedScale;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.ListEvent += OnListEvent;
            baseList.KeyEvent += OnKeyEvent;
            layerBg.Add(baseList);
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
