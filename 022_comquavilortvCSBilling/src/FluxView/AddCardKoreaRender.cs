/*
 * Builds a screen with a card image, an 11-character input field, a markup-enabled notice text, a
 * send button and a bottom row holding a vertical divider and three icon buttons. The constructor
 * first creates each widget in its own Render method and calls RenderLayouts last. RenderLayouts
 * builds the container layouts and attaches the widgets to the inherited contentBackgroundLayout,
 * so it relies on every widget field already being set. The input field, notice text, send button,
 * icon buttons and bottomLineLayout are public so other code can reach them after construction.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.FluxView.FluxBaseRender;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// The screen has three stacked regions under contentBackgroundLayout: contentLayout for the
    /// image and input, guideLayout for the notice text, and bottomLayout for the buttons.
    /// </summary>
    class AddCardKoreaRender : FluxBaseRender
    {
        private BillingLayout contentLayout;
        private BillingLayout contentH1Layout;
        private BillingLayout contentH2Layout;
        /// <summary>
        /// contentH2G1 and contentH2G2 hold no widgets; they only take up fixed height above and
        /// below the input field inside contentH2Layout.
        /// </summary>
        private BillingLayout contentH2G1;
        private BillingLayout contentH2G2;        
        private BillingLayout guideLayout;
        private BillingLayout bottomLayout;
        /// <summary>
        /// Public, unlike the other containers, and holds only the divider so it can sit as one
        /// item in the bottom row.
        /// </summary>
        public BillingLayout bottomLineLayout;

        private BillingImageBox icon;

        public BillingInputFieldStack phoneNumberInputfield;
        public BillingTextBox noticeText;
        public BillingButtonText sendButton;

        private BillingDivider line;
        public BillingButtonIcon changePaymentMethodButton;
        public BillingButtonIcon paymentInfoButton;
        public BillingButtonIcon termButton;

        /// <summary>
        /// The layout type defaults to LinearLayout and goes to the base class, while the title and
        /// subtitle types are fixed to a two-line title and a multi-line subtitle.
        /// </summary>
        public AddCardKoreaRender(LayoutTypes type = LayoutTypes.LinearLayout) : base(type, TitleType.TITLE_TYPE_TWO_LINE, SubTitleType.SUB_TITLE_TYPE_MULTI_LINE)
        {
            BillingLogger.Info("");
            RenderImage();
            RenderInputFiled();
            RenderNoticeText();
            RenderSendButton();

            RenderDivider();
            RenderchangePaymentMethod();
            RenderPaymentInfoButton();
            RenderTermButton();

            // Must stay last: it adds the widgets created above into the layout tree.
            RenderLayouts();
        }

        private void RenderImage()
        {
            BillingLogger.Info("");
            icon = new BillingImageBox();
            icon.ImageUrl("billing_img_card", "");
            // The image fills its parent, contentH1Layout, which is pinned to 70 by 51 units.
            icon.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
            icon.HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
            icon.UnitSize = new UnitSize(OSDDefines.ADD_CARD_KOREA_IMAGE_W, OSDDefines.ADD_CARD_KOREA_IMAGE_H);
        }

        private void RenderInputFiled()
        {
            phoneNumberInputfield = new BillingInputFieldStack("C_InputFieldS_01");
            phoneNumberInputfield.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // A height of 17 units; together with the spacers of 16 and 18 this gives 16 + 17 + 18
            // = 51, the fixed height of contentH2Layout.
            phoneNumberInputfield.UnitSizeHeight = 17;
            phoneNumberInputfield.Name = "phoneNumberInputfield";
            phoneNumberInputfield.StateLabelEnabled = true;
            // Only the label element inside the field gets the width from OSDDefines; the field
            // itself matches its parent's width.
            phoneNumberInputfield.GetElement("Label").UnitSizeWidth = OSDDefines.ADD_CARD_KOREA_INPUTFILED_W;
            // Text longer than 11 characters is not accepted by the field.
            phoneNumberInputfield.MaximumLengthOfText = 11;
            phoneNumberInputfield.StateEnableAutoInputPanel = false;
        }

        private void RenderNoticeText()
        {
            BillingLogger.Info("");
            noticeText = new BillingTextBox("C_TextBoxMultiLine_01");
            noticeText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            noticeText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            noticeText.Name = "noticeText";
            // Markup is enabled, so the text assigned to this box may carry markup tags.
            noticeText.EnableMarkup = true;
            noticeText.PointSize = Constant.T20;
            noticeText.ThemeTextColorPreset = "CP_Info150";
            noticeText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            noticeText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            noticeText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            noticeText.OverflowOption = 2;
        }

        private void RenderSendButton()
        {
            BillingLogger.Info("");
            sendButton = new BillingButtonText("C_ButtonBasicText_01");
            // The label is looked up from the text resources rather than set as a literal string.
            sendButton.RenderBottomButton(CommonReosurce.GetTextResource("TV_SID_AGREE_AND_SEND"));
            sendButton.Name = "sendButton";
        }

        private void RenderDivider()
        {
            line = new BillingDivider("DividerV");
            // The divider is 1 by 9 units and sits inside bottomLineLayout, which is 7 by 9 units,
            // so the holder leaves room on both sides of the line.
            line.UnitSize = new UnitSize(1, 9);
        }

        private void RenderchangePaymentMethod()
        {
            BillingLogger.Info(" ");
            changePaymentMethodButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            // All three icon buttons use the same style and RenderBottomIcon, each with its own
            // text resource and local image.
            changePaymentMethodButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_BILLING_CHANGE_PAYMENT_METHOD"),
                CommonReosurce.GetLocalImageResourceURL("billing_icon_change_method"));
            changePaymentMethodButton.Name = "changePaymentMethodButton";
        }

        private void RenderPaymentInfoButton()
        {
            BillingLogger.Info(" ");
            paymentInfoButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            paymentInfoButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_PAYMENT_INFO"),
                CommonReosurce.GetLocalImageResourceURL("billing_icon_payment_info"));
            paymentInfoButton.Name = "paymentInfoButton";
        }

        private void RenderTermButton()
        {
            BillingLogger.Info(" ");
            termButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            termButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_BILLING_TERMS_AND_CONDITIONS_UPPER"),
                CommonReosurce.GetLocalImageResourceURL("billing_icon_terms_condition"));
            termButton.Name = "termButton";
        }

        private void RenderLayouts()
        {
            contentLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // contentLayout and guideLayout both fill their parent with weights, 51 here and 16 on
            // guideLayout; bottomLayout has no weight and a unit height of 17.
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentLayout.LayoutParam.Weight = 51;
            // Rearrange NONE keeps the two content rows as laid out and does not let them be
            // reordered.
            contentLayout.LayoutParam.Rearrange = RearrangeRules.NONE;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Align = Aligns.CENTER;

            contentH1Layout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR);
            contentH1Layout.Name = "contentH1Layout";
            // Setting UnitSize, MinimumUnitSize and MaximumUnitSize to the same 70 by 51 pins this
            // layout to one size.
            contentH1Layout.UnitSize = new UnitSize(70, 51);
            contentH1Layout.MinimumUnitSize = new UnitSize(70, 51);
            contentH1Layout.MaximumUnitSize = new UnitSize(70, 51);
            contentH1Layout.LayoutParam.Padding.Top = 9;
            contentH1Layout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;

            contentH2Layout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR);
            contentH2Layout.Name = "contentH2Layout";
            // Pinned to 95 by 51 units in the same way; its height of 51 matches the three
            // children it receives.
            contentH2Layout.UnitSize = new UnitSize(95, 51);
            contentH2Layout.MinimumUnitSize = new UnitSize(95, 51);
            contentH2Layout.MaximumUnitSize = new UnitSize(95, 51);
            contentH2Layout.LayoutParam.ItemGap = 0;

            contentH2G1 = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            contentH2G1.Name = "contentH2G1";
            contentH2G1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentH2G1.UnitSizeHeight = 16;

            contentH2G2 = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            contentH2G2.Name = "contentH2G3";
            contentH2G2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentH2G2.UnitSizeHeight = 18;

            guideLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            guideLayout.Name = "guideLayout";
            guideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            guideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            guideLayout.LayoutParam.Weight = 16;
            guideLayout.LayoutParam.Padding.Top = OSDDefines.GUIDE_LAYOUT_PADDING_TOP;
            guideLayout.LayoutParam.Padding.Left = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Padding.Right = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Align = Aligns.TOP;

            bottomLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            bottomLayout.Name = "Bottom";
            // Both FIT_TO_CHILDREN and a unit height of 17 are set on the bottom row.
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            bottomLayout.LayoutParam.Align = Aligns.TOP;
            // A one-unit gap separates each pair of neighbouring buttons in the bottom row.
            bottomLayout.LayoutParam.ItemGap = 1;

            bottomLineLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            bottomLineLayout.Name = "bottomLineLayout";
            bottomLineLayout.UnitSize = new UnitSize(7, 9);
            bottomLineLayout.LayoutParam.Align = Aligns.TOP;;

            // The three regions are added in this order: content, guide, then bottom.
            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(guideLayout);
            contentBackgroundLayout.Add(bottomLayout);

            // The image row goes before the input row inside contentLayout.
            contentLayout.Add(contentH1Layout);
            contentLayout.Add(contentH2Layout);

            contentH1Layout.Add(icon);

            // The input field is placed between the two spacer layouts.
            contentH2Layout.Add(contentH2G1);
            contentH2Layout.Add(phoneNumberInputfield);
            contentH2Layout.Add(contentH2G2);

            guideLayout.Add(noticeText);

            bottomLineLayout.Add(line);

            // The bottom row gets the send button, then the divider holder, then the three icon
            // buttons, in that order.
            bottomLayout.Add(sendButton);
            bottomLayout.Add(bottomLineLayout);

            bottomLayout.Add(changePaymentMethodButton);
            bottomLayout.Add(paymentInfoButton);
            bottomLayout.Add(termButton);
        }
    }
}
