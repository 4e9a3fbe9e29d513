/*
 * Spacer that spans its parent's width and has a fixed height of ViewConstants.PaddingBottom.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Apps.View;
using QuickLaunch.System;

namespace QuickLaunch.View
{
    class BottomPaddingLayout : Layout
    {
        public BottomPaddingLayout()
        {
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            this.UnitSizeHeight = ViewConstants.PaddingBottom;
        }
    }
}
