/*
 * Full-width layout anchored to its parent's bottom-left corner that aligns its children to the
 * bottom left. It starts with opacity 0, so nothing shows until its opacity is raised.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.View
{
    class MainLayout : Layout
    {
        public MainLayout() : base(LayoutTypes.Normal)
        {
            Log.E("MainLayout Create");
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Original;
            this.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.BottomLeft;
            this.ParentOrigin = Tizen.NUI.ParentOrigin.BottomLeft;
            this.PivotPoint = Tizen.NUI.PivotPoint.BottomLeft;
            this.PositionUsesPivotPoint = true;
            this.Opacity = 0.0f;
        }
    }
}
