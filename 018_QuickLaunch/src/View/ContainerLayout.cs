
/*
 * Layout that fills its parent in both directions and extends to the UI area width. Its children
 * are placed with the given alignment and no gap between them, and an optional bottom padding
 * defaults to 0.
 */
namespace QuickLaunch.View
{
    class ContainerLayout : Tizen.TV.FLUX.Component.Layout
    {
        public ContainerLayout(Tizen.TV.FLUX.Component.Aligns align, int paddingBottom = 0) : base(Tizen.TV.FLUX.Component.LayoutTypes.Normal)
        {
            Log.E("ContainerLayout Create");
            this.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
            this.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
            this.LayoutParam.ExpandWidthToUIArea = true;
            this.LayoutParam.Align = align;
            this.LayoutParam.ItemGap = 0;
            this.LayoutParam.Padding.Bottom = paddingBottom;
        }   
    }
}
