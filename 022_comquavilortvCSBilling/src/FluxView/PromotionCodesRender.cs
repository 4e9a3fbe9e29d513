/*
 * Builds the widget tree for the promotion code screen once, in the constructor: an input field
 * and a redeem button on one row, a single-line guide text under them, a vertical list below that,
 * and an OK button in a separate bottom row. Each Render method creates and styles one widget and
 * stores it in a field. RenderLayouts runs last because it nests those fields inside layout
 * containers and attaches the two top-level containers to the inherited contentBackgroundLayout.
 * The content and bottom containers are both left hidden, and several widgets and layouts are
 * public fields, so other code can fill, wire and reveal them.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;


namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Draws and positions the UI components of the promotion code screen.
    /// </summary>
    internal class PromotionCodesRender :  FluxBaseRender
    {
        /// <summary>
        /// Top-level horizontal row of left padding, main column and right padding; it is public
        /// and hidden at construction, so nothing on it appears until other code shows it.
        /// </summary>
        public BillingLayout contentLayout;
        private BillingLayout contentLPLayout;  // left padding area
        private BillingLayout contentMainLayout;
        private BillingLayout contentRPLayout; // right padding area
        private BillingLayout contentMainV1Layout;
        private BillingLayout contentMainG1Layout;
        private BillingLayout contentMainV2Layout;
        /// <summary>
        /// One-unit-high gap between the guide text row and the list row; it holds no widget here.
        /// </summary>
        public BillingLayout contentMainG2Layout;
        private BillingLayout contentMainV3Layout;
        /// <summary>
        /// Fixed-height row holding only okButton; it is also hidden at construction.
        /// </summary>
        public BillingLayout bottomLayout;
        public BillingInputFieldWide inputField;
        public BillingButtonText redeemButton;
        public BillingTextBox guideTitle;
        public BillingListV listView;
        public BillingButtonText okButton;

        /// <summary>
        /// The order matters: every widget must exist before RenderLayouts runs, because that
        /// method adds these fields to layouts and would otherwise add nulls.
        /// </summary>
        public PromotionCodesRender(LayoutTypes type) : base( type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info("");
            RenderInputField();
            RenderRedeemButton();
            RenderGuideTitle();
            RenderListView();
            RenderOKButton();
            RenderLayouts();
        }

        private void RenderInputField()
        {
            inputField = new BillingInputFieldWide("C_InputFieldW_01");
            inputField.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            inputField.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weighted;
            // Shares the row with redeemButton by weight, so the two split the width in the
            // proportion 114:35, about three quarters to the input field.
            inputField.LayoutParam.Weight = 114;
            inputField.Name = "emailInputfield";
            inputField.MaximumLengthOfText = 50;
            inputField.StateEnableAutoInputPanel = false;
        }

        private void RenderRedeemButton()
        {
            BillingLogger.Info("");
            redeemButton = new BillingButtonText("C_ButtonBasicText_01");
            redeemButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            redeemButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weighted;
            redeemButton.LayoutParam.Weight = 35;
            redeemButton.Name = "addButton";
            redeemButton.Focusable = true;
        }

        private void RenderGuideTitle()
        {
            guideTitle = new BillingTextBox("C_TextBoxSingleLine_01");
            guideTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            guideTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            guideTitle.PointSize = Constant.T28;
            guideTitle.ThemeTextColorPreset = "CP_Info190";
            guideTitle.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            guideTitle.HorizontalAlign = HorizontalAlignment.Begin;
            guideTitle.VerticalAlign = VerticalAlignment.Center;
        }


        private void RenderListView()
        {
            BillingLogger.Info("");
            listView = new BillingListV();
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            // Only the left side is padded, by the shared card-management margin, so list rows are
            // indented while the other three edges stay flush.
            listView.Padding = new Extents(OSDDefines.CARD_MANAGEMENT_LIST_MARGIN_LEFT, (ushort)0, (ushort)0, (ushort)0);
            listView.RowGap = 0;
            listView.Name = "ListV";
            listView.Focusable = true;
            // Extents are start, end, top, bottom, so the fixed clipping area grows by 2 units
            // above and below the list and not sideways.
            listView.ExpandingClippingArea = new ListBase.ClippingArea { ExpandingType = "Fixed", ClippingUnitArea = new Extents(0, 0, 2, 2) };
        }

        private void RenderOKButton()
        {
            BillingLogger.Info("");
            okButton = new BillingButtonText("C_ButtonBasicText_01");
            // The button is styled as a bottom button with empty text, so its label has to be set
            // elsewhere before it reads anything.
            okButton.RenderBottomButton("");
        }


        private void RenderLayouts()
        {
            contentLayout = new BillingLayout(LayoutTypes.HLayout);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            contentLayout.LayoutParam.Rearrange = RearrangeRules.CENTER;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Padding.Left = OSDDefines.CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT;
            contentLayout.LayoutParam.Padding.Right = OSDDefines.CONTTENTLATOUT_PADDING_LEFT_OR_RIGHT;
            contentLayout.LayoutParam.Padding.Top = 8;
            contentLayout.LayoutParam.Padding.Bottom = OSDDefines.CONTTENTLATOUT_PADDING_BOTTOM;
            contentLayout.LayoutParam.Align = Aligns.CenterVertical;

            // The two padding columns are set up the same way: 18 units wide, able to shrink to
            // 15, and marked for omission by order with the shared priority. They flank the main
            // column, which is 157 units wide with a minimum of 120.
            contentLPLayout = new BillingLayout(LayoutTypes.HLayout); // fills the left padding
            contentLPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            contentLPLayout.UnitSizeWidth = 18;
            contentLPLayout.MinimumUnitSize = new UnitSize(15,48);
            contentLPLayout.MaximumUnitSize = new UnitSize(18,240);
            contentLPLayout.LayoutParam.Omission = OmissionRules.ORDER;
            contentLPLayout.LayoutParam.Priority = OSDDefines.OMISSON_ORDER;

            contentMainLayout = new BillingLayout(LayoutTypes.VLayout);
            contentMainLayout.UnitSizeWidth = 157;
            contentMainLayout.MinimumUnitSize = new UnitSize(120,50);
            contentMainLayout.MaximumUnitSize = new UnitSize(157,240);
            contentMainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            contentMainLayout.LayoutParam.ItemGap = 0;
            contentMainLayout.LayoutParam.Align = Aligns.CenterVertical;

            contentRPLayout = new BillingLayout(LayoutTypes.HLayout); // fills the right padding
            contentRPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            contentRPLayout.UnitSizeWidth = 18;
            contentRPLayout.MinimumUnitSize = new UnitSize(15,48);
            contentRPLayout.MaximumUnitSize = new UnitSize(18,240);
            contentRPLayout.LayoutParam.Omission = OmissionRules.ORDER;
            contentRPLayout.LayoutParam.Priority = OSDDefines.OMISSON_ORDER;


            bottomLayout = new BillingLayout(LayoutTypes.HLayout);
            bottomLayout.Name = "Bottom";
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;  
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;   
            bottomLayout.LayoutParam.Align = Aligns.CenterVertical;
            bottomLayout.LayoutParam.ItemGap = 1;   
            bottomLayout.Hide();


            // The main column stacks, top to bottom, this 10-unit row with the input field and
            // button, a 6-unit gap, a 6-unit guide text row, a 1-unit gap, and a weighted row for
            // the list.
            contentMainV1Layout = new BillingLayout(LayoutTypes.HLayout);
            contentMainV1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentMainV1Layout.UnitSizeHeight = 10;
            contentMainV1Layout.LayoutParam.Rearrange = RearrangeRules.LEFT;
            contentMainV1Layout.LayoutParam.Padding.Left = 4;
            contentMainV1Layout.LayoutParam.Padding.Right = 4;
            contentMainV1Layout.LayoutParam.ItemGap = 2;
            // Bottom alignment keeps the input field and button against the gap below them rather
            // than centred in the 10-unit row.
            contentMainV1Layout.LayoutParam.Align = Aligns.Bottom;

            contentMainG1Layout = new BillingLayout(LayoutTypes.HLayout);
            contentMainG1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentMainG1Layout.UnitSizeHeight = 6;

            contentMainV2Layout = new BillingLayout(LayoutTypes.HLayout);
            contentMainV2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentMainV2Layout.UnitSizeHeight = 6;
            contentMainV2Layout.LayoutParam.Rearrange = RearrangeRules.LEFT;
            contentMainV2Layout.LayoutParam.Padding.Left = 4;
            contentMainV2Layout.LayoutParam.Padding.Right = 4;

            contentMainG2Layout = new BillingLayout(LayoutTypes.HLayout);
            contentMainG2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentMainG2Layout.UnitSizeHeight = 1;

            contentMainV3Layout = new BillingLayout(LayoutTypes.HLayout);
            contentMainV3Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            // This is the only row of the main column sized by weight, so it takes whatever height
            // the fixed rows leave, and the list fills it.
            contentMainV3Layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            contentMainV3Layout.LayoutParam.Rearrange = RearrangeRules.LEFT;
            contentMainV3Layout.LayoutParam.Align = Aligns.CenterVertical;

            // The order of these Add calls sets the stacking order: content sits above bottom, and
            // inside contentMainLayout the rows appear in the order added.
            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(bottomLayout);

            contentLayout.Add(contentLPLayout);
            contentLayout.Add(contentMainLayout);
            contentLayout.Add(contentRPLayout);
            bottomLayout.Add(okButton);

            contentMainLayout.Add(contentMainV1Layout);
            contentMainLayout.Add(contentMainG1Layout);
            contentMainLayout.Add(contentMainV2Layout);
            contentMainLayout.Add(contentMainG2Layout);
            contentMainLayout.Add(contentMainV3Layout);

            contentMainV1Layout.Add(inputField);
            contentMainV1Layout.Add(redeemButton);
            contentMainV2Layout.Add(guideTitle);
            contentMainV3Layout.Add(listView);

            // Hidden after the tree is complete; bottomLayout was hidden when it was created, so
            // both parts of the screen start invisible.
            contentLayout.Hide();

        }
    }
}
