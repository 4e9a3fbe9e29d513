/*
 * Builds a card management screen: an add-credit-card button above a vertical list, with an OK
 * button in a bottom row that starts hidden. The constructor creates the button, the list and the
 * OK button, then calls RenderLayouts last, which nests them in container layouts under the
 * inherited contentBackgroundLayout. The list, the buttons, bottomLayout, contentLayout and
 * gapLayout are public so other code can fill the list, show the bottom row or change the layouts
 * after construction.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using static com.quavilor.tv.CSBilling.FluxView.FluxBaseRender;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class CardManagementRender : FluxBaseRender
    {
        public BillingLayout contentLayout;
        private BillingLayout contentMainLayout;
        private BillingLayout addCreditCardButtonLayout;
        public BillingLayout gapLayout;
        private BillingLayout listLayout;

        public BillingButtonText addCreditCardButton;
        public BillingListV listView;
        public BillingLayout bottomLayout;
        public BillingButtonText okButton;

        /// <summary>
        /// No default layout type here; the title is one line and the subtitle a single line.
        /// </summary>
        public CardManagementRender(LayoutTypes type) : base(type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info("");
            RenderAddCreditCardButton();
            RenderListV();
            RenderOKButton();
            // Must run after the three Render calls above because it adds the objects they create.
            RenderLayouts();
        }

        private void RenderAddCreditCardButton()
        {
            BillingLogger.Info("");
            addCreditCardButton = new BillingButtonText("C_ButtonBasicText_01");
            addCreditCardButton.UnitSize = new UnitSize(OSDDefines.CARD_MANAGEMENT_ADD_CARD_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H);
        }

        private void RenderListV()
        {
            // Guards against building a second list; when the constructor calls this, the field is
            // still null, so the list is always created on that first call.
            if (null != listView)
            {
                return;
            }

            BillingLogger.Info("");
            listView = new BillingListV();
            listView.Name = "ListV";
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // Only the left side is padded; the other three sides of the Extents are zero.
            listView.Padding = new Tizen.NUI.Extents(OSDDefines.CARD_MANAGEMENT_LIST_MARGIN_LEFT, 0, 0, 0);
            listView.RowGap = 0;
            listView.Focusable = true;
            // The clipping area is expanded by a fixed 2 units at the top and bottom, and by
            // nothing at the start and end.
            listView.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Tizen.NUI.Extents(0, 0, 2, 2),
            };
        }

        private void RenderOKButton()
        {
            BillingLogger.Info("");
            okButton = new BillingButtonText("C_ButtonBasicText_01");

            okButton.RenderBottomButton("");
        }

        private void RenderLayouts()
        {
            contentLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentLayout.LayoutParam.Rearrange = RearrangeRules.FORWARD;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Padding.Left = OSDDefines.CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT;
            contentLayout.LayoutParam.Padding.Right = OSDDefines.CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT;
            contentLayout.LayoutParam.Padding.Top = 4;
            contentLayout.LayoutParam.Padding.Bottom = OSDDefines.CONTTENTLATOUT_PADDING_BOTTOM;
            contentLayout.LayoutParam.Align = Aligns.TOP;

            bottomLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            bottomLayout.Name = "Bottom";
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            bottomLayout.LayoutParam.Align = Aligns.TOP;
            bottomLayout.LayoutParam.ItemGap = 1;
            // The OK button row is hidden when the screen is built and stays hidden until other
            // code shows it through the public bottomLayout.
            bottomLayout.Hide();

            contentMainLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR);
            contentMainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // The main column fills the width with a weight of 204 and takes the full height of
            // contentLayout.
            contentMainLayout.LayoutParam.Weight = 204;
            contentMainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentMainLayout.LayoutParam.ItemGap = 0;
            contentMainLayout.LayoutParam.Align = Aligns.CENTER;

            addCreditCardButtonLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            addCreditCardButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // The holder is sized to the tile button height while the button inside uses the
            // normal button height, and bottom alignment puts the button at the holder's lower
            // edge.
            addCreditCardButtonLayout.UnitSizeHeight = OSDDefines.COMMON_TILE_BUTTON_H;
            addCreditCardButtonLayout.LayoutParam.Align = Aligns.BOTTOM;

            // gapLayout holds nothing here and takes its natural height, so it only separates the
            // button from the list.
            gapLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR);
            gapLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            gapLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;

            listLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            listLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // The list holder fills the height that remains after the button holder and the gap.
            listLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            listLayout.LayoutParam.Rearrange = RearrangeRules.FORWARD;
            listLayout.LayoutParam.Align = Aligns.CENTER;

            // The content region is added before the hidden bottom row.
            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(bottomLayout);

            contentLayout.Add(contentMainLayout);

            bottomLayout.Add(okButton);

            // Inside the main column the order is the add-card button holder, then the gap, then
            // the list.
            contentMainLayout.Add(addCreditCardButtonLayout);
            contentMainLayout.Add(gapLayout);
            contentMainLayout.Add(listLayout);

            addCreditCardButtonLayout.Add(addCreditCardButton);
            listLayout.Add(listView);
        }
    }
}
