/*
 * Single-line, centered description text that starts invisible, sits just below its parent and is
 * re-anchored according to the item it describes.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.View.Apps.View
{
    class AppsDescriptionView : TextBox
    {
        public AppsDescriptionView() : base("C_TextBoxSingleLine_01")
        {
            UnitSize = new UnitSize(0, 5);
            OverflowOption = TextBox.OverflowOptionTypes.ELLIPSIS;
            HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            VerticalAlign = Tizen.NUI.VerticalAlignment.Center;

            ThemeColor["TextColor"].ColorChip = "CC_Basic190";
            ThemeColor["OutStrokeColorInternal"].ColorChip = "CC_Basic250";
            PointSize = 24;
            OutStrokeWidth = 1;

            ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
            PivotPoint = Tizen.NUI.PivotPoint.TopCenter;

            PositionUsesPivotPoint = true;

            Opacity = 0.0f;
        }

        /// <summary>
        /// The anchor depends on the item index: the threshold is 0 for index 0 and 30 + 20 *
        /// (index - 1) otherwise, which gives 70 for index 3. A width above the threshold anchors
        /// the text at the parent's bottom-left; otherwise it stays centered, so a width of 50 at
        /// index 3 stays centered.
        /// </summary>
        public void SetText(string text, int index)
        {
            Text = (text);

            int adjustWidth = 0;
            if (index != 0)
                adjustWidth = 30 + (20 * (index - 1));

            if (UnitSizeWidth > adjustWidth)
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.BottomLeft;
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            }
            else
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
                PivotPoint = Tizen.NUI.PivotPoint.TopCenter;
            }
            UpdateLayout();
        }
    }
}
