/*
 * Narrow layout, 120 units wide, with natural-size width and original height, whose left padding
 * starts at ViewConstants.PaddingLeft.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.System;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View;
using QuickLaunch.System.AppLaunch;
using static QuickLaunch.System.AppLaunch.ActionHandler;

namespace QuickLaunch.View
{
    class GadgetLayout : Layout
    {
        public GadgetLayout()
        {
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Original;
            this.LayoutParam.Padding.Left = ViewConstants.PaddingLeft;
            this.UnitSizeWidth = 120;
            this.UpdateLayout();
        }

        public void Initialize()
        {
            SetLeftPadding(ViewConstants.PaddingLeft);
        }

        /// <summary>
        /// Each call re-runs layout so the new padding applies at once; Initialize uses it to
        /// restore the default padding.
        /// </summary>
        public void SetLeftPadding(int padding)
        {
            this.LayoutParam.Padding.Left = padding;
            this.UpdateLayout();
        }
    }
}
