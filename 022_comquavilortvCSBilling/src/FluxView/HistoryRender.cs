/*
 * Turns the base frame into a history screen: a list sits in a vertical content layout, and an OK
 * button sits in a fixed-height bottom bar. The list and the bottom bar both start hidden. The
 * base constructor has already created contentBackgroundLayout. RenderLayouts must run after
 * RenderListV and RenderOKButton because it adds the list and the button. contentTPLayout, the
 * content and the bottom bar are stacked in that order.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace com.quavilor.tv.CSBilling.FluxView
{
    class HistoryRender : FluxBaseRender
    {
        public BillingLayout contentTPLayout = null;

        private BillingLayout contentLayout = null;
        public BillingListV listView = null;

        public BillingLayout bottomLayout = null;
        public BillingButtonText okButton = null;

        public HistoryRender(LayoutTypes type = LayoutTypes.LinearLayout) : base(type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info();

            RenderListV();
            RenderOKButton();
            RenderLayouts();
        }

        private void RenderListV()
        {
            // Returns early if a list already exists, so a repeated call does not replace the list
            // the layout holds.
            if(null != this.listView)
            {
                return;
            }

            BillingLogger.Info();

            listView = new BillingListV
            {
              Name = "ListV",
            };
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            listView.Padding = new Extents(OSDDefines.CARD_MANAGEMENT_LIST_MARGIN_LEFT, 0, 0, 0);
            listView.RowGap = 0;
            listView.Focusable = true;
            // Hidden at creation; other code must show it once it has rows.
            listView.Hide();
            // The clipping area is widened by 2 units at top and bottom, so rows are not cut off
            // at those edges.
            listView.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 2, 2),
            };
        }

        private void RenderOKButton()
        {
            BillingLogger.Info();

            okButton = new BillingButtonText("C_ButtonBasicText_01");
            // Sets the button up as a bottom button labelled by the OK string id.
            okButton.RenderBottomButton(OSDDefines.STRING_ID_COM_SK_OK);
        }

        private void RenderLayouts()
        {
            contentTPLayout = new BillingLayout(LayoutTypes.FLEX_LAYOUT)
            {
                Name = "contentTPLayout"
            };
            contentTPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            contentTPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;

            contentLayout = new BillingLayout(LayoutTypes.FLEX_LAYOUT)
            {
                Name = "Content"
            };
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentLayout.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Padding.Left = OSDDefines.CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT;
            contentLayout.LayoutParam.Padding.Right = OSDDefines.CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT;
            contentLayout.LayoutParam.Padding.Top = 0;
            contentLayout.LayoutParam.Padding.Bottom = OSDDefines.CONTTENTLATOUT_PADDING_BOTTOM;
            contentLayout.LayoutParam.Align = Aligns.TOP_CENTER;

            bottomLayout = new BillingLayout(LayoutTypes.FLEX_LAYOUT)
            {
                Name = "Bottom"
            };
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            // Fixed 17-unit bar with a 1-unit gap between buttons.
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            bottomLayout.LayoutParam.Align = Aligns.TOP_CENTER;
            bottomLayout.LayoutParam.ItemGap = 1;
            // Hidden like the list, so the OK button is not shown until other code shows the bar.
            bottomLayout.Hide();

            // contentTPLayout sizes to its children, contentLayout fills the remaining height, and
            // the bottom bar keeps its fixed height below.
            contentBackgroundLayout.Add(contentTPLayout);
            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(bottomLayout);

            contentLayout.Add(listView);
            bottomLayout.Add(okButton);
        }
    }
}
