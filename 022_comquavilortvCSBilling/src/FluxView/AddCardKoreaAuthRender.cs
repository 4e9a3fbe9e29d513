/*
 * Builds the widget tree for a screen that shows an authentication message, a large authentication
 * code, an expiry line and two bottom buttons. The constructor passes the layout type and title
 * styles to FluxBaseRender, then calls each Render method once in a fixed order. Every text and
 * button method only creates and styles its widget and stores it in a field. RenderLayouts runs
 * last: it creates the containers and nests the stored widgets inside the inherited
 * contentBackgroundLayout, so it depends on every widget field already being set. Text and button
 * labels are left empty here.
 */
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Screen renderer built on FluxBaseRender. Its public fields expose the text boxes, buttons
    /// and bottom line layout so other code can reach them after construction.
    /// </summary>
    internal class AddCardKoreaAuthRender : FluxBaseRender
    {
        //Layout
        private BillingLayout contentLayout;
        /// <summary>
        /// Empty horizontal layouts that act as weighted spacers between the three text boxes
        /// inside contentLayout.
        /// </summary>
        private BillingLayout contentGap1;
        private BillingLayout contentGap2;
        private BillingLayout contentGap3;

        /// <summary>
        /// Horizontal padded row placed between the content and the buttons; this class adds no
        /// children to it.
        /// </summary>
        private BillingLayout guideLayout;
        private BillingLayout bottomLayout;
        /// <summary>
        /// Created and sized in RenderLayouts but not attached to any container in this class.
        /// </summary>
        public BillingLayout bottomLineLayout;

        //Content
        public BillingTextBox authenticationText;
        /// <summary>
        /// Holds the code itself; it is styled larger and with a colour chip so it stands out from
        /// the lines above and below it.
        /// </summary>
        public BillingTextBox authenticationCode;
        public BillingTextBox expireText;

        //Bottom
        public BillingButtonText continueButton;
        /// <summary>
        /// Both buttons sit side by side in bottomLayout; continueButton is added first, so it
        /// comes first in the row.
        /// </summary>
        public BillingButtonText retryButton;

        /// <summary>
        /// Widgets must be created before RenderLayouts, because RenderLayouts adds the widget
        /// fields to containers; moving that call earlier would add fields that are not yet
        /// assigned.
        /// </summary>
        public AddCardKoreaAuthRender(LayoutTypes type) : base(type, TitleType.TITLE_TYPE_TWO_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info("");
            RenderAuthenticationText();
            RenderAuthCode();
            RenderExpireTime();
            RenderContinueButton();
            RenderRetryButton();
            RenderLayouts();
        }

        void RenderAuthenticationText()
        {
            BillingLogger.Info("");
            this.authenticationText = new BillingTextBox("C_TextBoxSingleLine_01");
            this.authenticationText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.authenticationText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            // Weight is relative to the siblings in contentLayout, whose weights are 15, 6, 5, 13,
            // 5 and 5, adding up to 49.
            this.authenticationText.LayoutParam.Weight = 6;
            this.authenticationText.Name = "authenticationText";
            this.authenticationText.PointSize = Constant.T28;
            this.authenticationText.ThemeTextColorPreset = "CP_Info190";
            this.authenticationText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            this.authenticationText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            this.authenticationText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            // Dimmed slightly (0.9) so that the full-opacity code below it draws the eye; the
            // expiry line is dimmed further to 0.8.
            this.authenticationText.Opacity = 0.9f;
            this.authenticationText.OverflowOption = 2;
        }

        void RenderAuthCode()
        {
            BillingLogger.Info("");
            this.authenticationCode = new BillingTextBox("C_TextBoxSingleLine_01");
            this.authenticationCode.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.authenticationCode.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            // 13 is the largest weight of the three text boxes, matching the code's T72 point size
            // against T28 and T24 for the other lines.
            this.authenticationCode.LayoutParam.Weight = 13;
            this.authenticationCode.Name = "authCode";
            this.authenticationCode.PointSize = Constant.T72;
            this.authenticationCode.ThemeTextColorChip = "CC_Point1100";
            this.authenticationCode.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            this.authenticationCode.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            this.authenticationCode.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            this.authenticationCode.OverflowOption = 2;
        }

        void RenderExpireTime()
        {
            BillingLogger.Info("");
            this.expireText = new BillingTextBox("C_TextBoxSingleLine_01");
            this.expireText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.expireText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            this.expireText.LayoutParam.Weight = 5;
            this.expireText.Name = "expireTime";
            this.expireText.PointSize = Constant.T24;
            this.expireText.ThemeTextColorPreset = "CP_Info180";
            this.expireText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            this.expireText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            this.expireText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            this.expireText.Opacity = 0.8f;
            this.expireText.OverflowOption = 2;
        }

        void RenderContinueButton()
        {
            BillingLogger.Info("");
            this.continueButton = new BillingButtonText("C_ButtonBasicText_01");
            // Made with an empty label; the button text has to be set after construction.
            this.continueButton.RenderBottomButton("");
            this.continueButton.Name = "continueButton";
        }

        void RenderRetryButton()
        {
            BillingLogger.Info("");
            this.retryButton = new BillingButtonText("C_ButtonBasicText_01");
            this.retryButton.RenderBottomButton("");
            this.retryButton.Name = "retryButton";
        }

        void RenderLayouts()
        {
            //Content
            this.contentLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL);
            this.contentLayout.Name = "Content";
            this.contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            // Shares the background's height with guideLayout (weight 16) as 51 to 16, while
            // bottomLayout has a fixed height instead of a weight.
            this.contentLayout.LayoutParam.Weight = 51;
            this.contentLayout.LayoutParam.Align = Aligns.Center;
            this.contentLayout.LayoutParam.ItemGap = 0;

            // Weight 15 puts the largest gap above the message; the two later gaps use weight 5
            // each.
            this.contentGap1 = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL);
            this.contentGap1.Name = "contentGap1";
            this.contentGap1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.contentGap1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            this.contentGap1.LayoutParam.Weight = 15;

            this.contentGap2 = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL);
            this.contentGap2.Name = "contentGap2";
            this.contentGap2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.contentGap2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            this.contentGap2.LayoutParam.Weight = 5;

            this.contentGap3 = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL);
            this.contentGap3.Name = "contentGap3";
            this.contentGap3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.contentGap3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            this.contentGap3.LayoutParam.Weight = 5;

            //Guide
            this.guideLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL);
            this.guideLayout.Name = "guideLayout";
            this.guideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.guideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            this.guideLayout.LayoutParam.Weight = 16;
            // Uses the shared 5-unit guide padding on both sides, so guide content stays inset
            // from the screen edges.
            this.guideLayout.LayoutParam.Padding.Left = OSDDefines.GUIDE_LAYOUT_PADDING;
            this.guideLayout.LayoutParam.Padding.Right = OSDDefines.GUIDE_LAYOUT_PADDING;
            this.guideLayout.LayoutParam.Align = Aligns.Center;

            //bottom
            this.bottomLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL);
            this.bottomLayout.Name = "Bottom";
            // A fixed height keeps the button row at 17 units whatever the weighted sections above
            // it take up.
            this.bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedSize;
            this.bottomLayout.UnitSizeHeight = 17;
            this.bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.bottomLayout.LayoutParam.Align = Aligns.Bottom;
            this.bottomLayout.LayoutParam.ItemGap = 1;

            this.bottomLineLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL);
            this.bottomLineLayout.Name = "bottomLineLayout";
            this.bottomLineLayout.UnitSize = new UnitSize(7, 9);
            this.bottomLineLayout.LayoutParam.Align = Aligns.Bottom;

            // Children are stacked in the order they are added: content, then guide, then buttons.
            this.contentBackgroundLayout.Add(this.contentLayout);
            this.contentBackgroundLayout.Add(this.guideLayout);
            this.contentBackgroundLayout.Add(this.bottomLayout);

            // The add order sets the vertical order: gap, message, gap, code, gap, expiry.
            this.contentLayout.Add(this.contentGap1);
            this.contentLayout.Add(this.authenticationText);
            this.contentLayout.Add(this.contentGap2);
            this.contentLayout.Add(this.authenticationCode);
            this.contentLayout.Add(this.contentGap3);
            this.contentLayout.Add(this.expireText);

            this.bottomLayout.Add(this.continueButton);
            this.bottomLayout.Add(this.retryButton);
        }
    }
}
