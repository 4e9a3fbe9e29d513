/*
 * Places a grid in the base frame's content area, 15 units from the top and centered. The grid
 * starts hidden. The base constructor has already built contentBackgroundLayout.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace com.quavilor.tv.CSBilling.FluxView
{
    class ManagementRender : FluxBaseRender
    {
        public BillingGridV gridView = null;

        public ManagementRender(LayoutTypes type) : base(type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info();

            contentBackgroundLayout.LayoutParam.Padding.Top = 15;
            contentBackgroundLayout.LayoutParam.Align = Aligns.CENTER;

            RenderGridV();

            contentBackgroundLayout.Add(gridView);
        }

        private void RenderGridV()
        {
            BillingLogger.Info();

            gridView = new BillingGridV("P_GridV_01");
            // Other code must show the grid before it appears.
            gridView.Hide();
        }
    }
}
