/*
 * Places a grid in the content area, padded 15 units from the top and centered. Unlike the
 * management screen, it uses the two-line title size and leaves the grid visible.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace com.quavilor.tv.CSBilling.FluxView
{
    class PaymentMethodRender : FluxBaseRender
    {
        public BillingGridV gridView = null;

        /// <summary>
        /// TITLE_TYPE_TWO_LINE gives the title the smaller T52 font.
        /// </summary>
        public PaymentMethodRender(LayoutTypes type) : base(type, TitleType.TITLE_TYPE_TWO_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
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
        }
    }
}
