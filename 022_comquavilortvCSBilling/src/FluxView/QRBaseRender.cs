/*
 * Builds the view tree for a screen that shows a QR code beside a website address and an
 * authentication code, with a notice area and a row of bottom buttons. The constructor first
 * creates each widget into a field. RenderLayouts then nests those widgets in frame and linear
 * layouts under the inherited content background layout, so the widgets must exist before that
 * last call. The divider and the two icon buttons are created but not attached here, so each
 * subclass decides whether to add them to the bottom row.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Subclass constructors run only after this constructor has finished the shared layout, so
    /// they can safely append to bottomLayout and the other public fields.
    /// </summary>
    public class QRBaseRender : FluxBaseRender
    {
        /// <summary>
        /// These containers only nest the QR code and the two text rows inside RenderLayouts; no
        /// other class reaches them.
        /// </summary>
        private BillingLayout contentLayout;
        private BillingLayout contentH1Layout;
        private BillingLayout contentH2Layout;
        private BillingLayout contentH2V1Layout;
        private BillingLayout contentH2V2Layout;
        /// <summary>
        /// These are public because QRForPaymentRender reaches bottomLayout, bottomLineLayout, line
        /// and the icon buttons after the base constructor has set them.
        /// </summary>
        public BillingLayout guideLayout;
        public BillingLayout bottomLayout;
        public BillingLayout bottomLineLayout;
        public BillingImageBox QRCode;
        public BillingTextBox websiteText;
        public BillingTextBox website;
        public BillingTextBox authenticationText;
        public BillingTextBox authenticationCode;
        public BillingTextBox noticeText;
        public BillingButtonText continueButton;
        public BillingButtonText getNewCodeButton;
        public BillingDivider line;
        public BillingButtonIcon changePaymentMethodButton;
        public BillingButtonIcon paymentInfoButton;

        /// <summary>
        /// Every QR screen gets a one-line title and a single-line subtitle. Each Render call only
        /// fills a field, and RenderLayouts must stay last because it adds those fields to
        /// containers and would find them still null if moved earlier.
        /// </summary>
        public QRBaseRender(LayoutTypes type) : base(type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info();

            RenderQRCode();

            RenderWebsiteText();

            RenderWebsite();

            RenderAuthenticationText();

            RenderAuthCode();

            RenderNoticeText();

            RenderContinueButton();

            RenderGetNewCodeButton();

            RenderDivider();

            RenderChangePaymentMethodButton();

            RenderPaymentInfoButton();

            RenderLayouts();
        }

        private void RenderQRCode()
        {
            BillingLogger.Info();

            QRCode = new BillingImageBox();

            // Keeps the image's own aspect ratio while filling the box, so the code is not
            // stretched when its shape differs from the box.
            QRCode.SizeScalePolicy = SizeScalePolicyType.FillWithAspectRatio;

            QRCode.UnitSize = new UnitSize(OSDDefines.ADD_CARD_ON_WEB_QR_CODE_W, OSDDefines.ADD_CARD_ON_WEB_QR_CODE_H);
        }

        private void RenderWebsiteText()
        {
            BillingLogger.Info();

            // This is the caption for the address. authenticationText repeats these settings, and
            // both differ from their value boxes only in weight, point size, color chip and font
            // weight.
            websiteText = new BillingTextBox("C_TextBoxSingleLine_01");

            websiteText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            websiteText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            // Weight 5 here and 9 on website add up to 14, the unit height of contentH2V1Layout
            // that holds both boxes, so the caption takes the smaller share.
            websiteText.LayoutParam.Weight = 5;

            websiteText.Name = "websiteText";

            websiteText.PointSize = Constant.T24;

            websiteText.ThemeTextColorChip = "CC_Basic170";

            websiteText.HorizontalAlign = HorizontalAlignment.Begin;
            websiteText.VerticalAlign = VerticalAlignment.Center;
            websiteText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            websiteText.OverflowOption = 2;
        }

        private void RenderWebsite()
        {
            BillingLogger.Info();

            website = new BillingTextBox("C_TextBoxSingleLine_01");

            website.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            website.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            website.LayoutParam.Weight = 9;

            website.Name = "website";

            // The larger T48 size and the point color chip set the address apart from its T24
            // caption.
            website.PointSize = Constant.T48;

            website.ThemeTextColorChip = "CC_Point1100";

            website.HorizontalAlign = HorizontalAlignment.Begin;
            website.VerticalAlign = VerticalAlignment.Center;
            website.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600;
            website.OverflowOption = 2;
        }

        private void RenderAuthenticationText()
        {
            BillingLogger.Info();

            authenticationText = new BillingTextBox("C_TextBoxSingleLine_01");

            authenticationText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            authenticationText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            authenticationText.LayoutParam.Weight = 5;

            authenticationText.Name = "authenticationText";

            authenticationText.PointSize = Constant.T24;

            authenticationText.ThemeTextColorChip = "CC_Basic170";

            authenticationText.HorizontalAlign = HorizontalAlignment.Begin;
            authenticationText.VerticalAlign = VerticalAlignment.Center;
            authenticationText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            authenticationText.OverflowOption = 2;
        }

        private void RenderAuthCode()
        {
            BillingLogger.Info();

            authenticationCode = new BillingTextBox("C_TextBoxSingleLine_01");

            authenticationCode.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            authenticationCode.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            // This uses the same 5 + 9 split as the website row and matches contentH2V2Layout's
            // height of 14.
            authenticationCode.LayoutParam.Weight = 9;

            // The view name is "authCode", which differs from the field name.
            authenticationCode.Name = "authCode";

            authenticationCode.PointSize = Constant.T48;

            authenticationCode.ThemeTextColorChip = "CC_Point1100";

            authenticationCode.HorizontalAlign = HorizontalAlignment.Begin;
            authenticationCode.VerticalAlign = VerticalAlignment.Center;
            authenticationCode.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600;
            authenticationCode.OverflowOption = 2;
        }

        private void RenderNoticeText()
        {
            BillingLogger.Info();

            // A multi-line style is used so the notice can wrap, unlike the single-line caption
            // and value boxes.
            noticeText = new BillingTextBox("C_TextBoxMultiLine_01");

            noticeText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            // The same define later serves as the minimum height, so the notice box keeps this
            // height while its width fills the parent down to its own minimum.
            noticeText.UnitSizeHeight = OSDDefines.ADD_CARD_ON_WEB_NOTICE_BG_H;

            noticeText.MinimumUnitSize = new UnitSize(OSDDefines.ADD_CARD_ON_WEB_NOTICE_BG_MIN_W, OSDDefines.ADD_CARD_ON_WEB_NOTICE_BG_H);

            noticeText.Name = "noticeText";

            noticeText.PointSize = Constant.T24;

            noticeText.ThemeTextColorChip = "CC_Basic170";

            noticeText.HorizontalAlign = HorizontalAlignment.Center;
            noticeText.VerticalAlign = VerticalAlignment.Center;
            noticeText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;

            // With markup on, inline formatting tags in the notice string are interpreted rather
            // than shown as text.
            noticeText.EnableMarkup = true;

            noticeText.OverflowOption = 2;
        }

        private void RenderContinueButton()
        {
            BillingLogger.Info();

            continueButton = new BillingButtonText("C_ButtonBasicText_01");

            continueButton.RenderBottomButton("");

            continueButton.Name = "continueButton";
        }

        private void RenderGetNewCodeButton()
        {
            BillingLogger.Info();

            getNewCodeButton = new BillingButtonText("C_ButtonBasicText_01");

            // The label comes from the text resources, so it follows the current language.
            getNewCodeButton.RenderBottomButton(CommonReosurce.GetTextResource("COM_SID_GET_A_NEW_CODE"));

            getNewCodeButton.Name = "getNewCodeButton";
        }

        private void RenderDivider()
        {
            line = new BillingDivider("DividerV");
            // The divider is 1 unit wide and 9 tall, matching the 7 x 9 bottomLineLayout that
            // QRForPaymentRender puts it in.
            line.UnitSize = new UnitSize(1, 9);
        }

        private void RenderChangePaymentMethodButton()
        {
            changePaymentMethodButton = new BillingButtonIcon("C_ButtonBasicIcon_01");

            // Both the label and the icon come from resources, and paymentInfoButton is built the
            // same way.
            changePaymentMethodButton.RenderBottomIcon(
                    CommonReosurce.GetTextResource("TV_SID_BILLING_CHANGE_PAYMENT_METHOD"),
                    CommonReosurce.GetLocalImageResourceURL("billing_icon_change_method"));

            changePaymentMethodButton.Name = "changePaymentMethodButton";
        }

        private void RenderPaymentInfoButton()
        {
            paymentInfoButton = new BillingButtonIcon("C_ButtonBasicIcon_01");

            paymentInfoButton.RenderBottomIcon(
                   CommonReosurce.GetTextResource("TV_SID_PAYMENT_INFO"),
                   CommonReosurce.GetLocalImageResourceURL("billing_icon_payment_info"));

            paymentInfoButton.Name = "paymentInfoButton";
        }

        private void RenderLayouts()
        {
            BillingLogger.Info();

            contentLayout = new BillingLayout(LayoutTypes.LayoutLinear);
            contentLayout.Name = "Content";

            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            // Weight 53 against guideLayout's 16 gives the content region about 3.3 times the
            // guide area's weighted share. bottomLayout carries no weight and has a fixed height
            // of 17.
            contentLayout.LayoutParam.Weight = 53;

            contentLayout.LayoutParam.Rearrange = RearrangeRules.None;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Align = Aligns.Center;

            /*line 1*/
            contentH1Layout = new BillingLayout(LayoutTypes.LayoutFrame);
            contentH1Layout.Name = "contentH1Layout";
            // Unit, minimum and maximum size are all set to 65 x 50. This pins the QR frame so it
            // neither grows nor shrinks with its parent.
            contentH1Layout.UnitSize = new UnitSize(65, 50);
            contentH1Layout.MinimumUnitSize = new UnitSize(65, 50);
            contentH1Layout.MaximumUnitSize = new UnitSize(65, 50);

            contentH1Layout.LayoutParam.Align = Aligns.Left;

            /*line 2*/
            contentH2Layout = new BillingLayout(LayoutTypes.LayoutFrame);
            contentH2Layout.Name = "contentH2Layout";
            contentH2Layout.UnitSize = new UnitSize(125, 50);
            contentH2Layout.MinimumUnitSize = new UnitSize(125, 50);
            contentH2Layout.MaximumUnitSize = new UnitSize(125, 50);

            // Top padding of 7, two 14-unit rows and an 8-unit gap add up to 43 of this frame's 50
            // units of height.
            contentH2Layout.LayoutParam.Padding.Top = 7;
            contentH2Layout.LayoutParam.ItemGap = 8;

            contentH2V1Layout = new BillingLayout(LayoutTypes.LayoutFrame);
            contentH2V1Layout.Name = "contentH2V1Layout";
            contentH2V1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // The fixed height of 14 matches the 5 + 9 weights of the two text boxes inside it.
            contentH2V1Layout.UnitSizeHeight = 14;
            contentH2V1Layout.LayoutParam.ItemGap = 0;

            contentH2V2Layout = new BillingLayout(LayoutTypes.LayoutFrame);
            contentH2V2Layout.Name = "contentH2V2Layout";
            contentH2V2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentH2V2Layout.UnitSizeHeight = 14;
            contentH2V2Layout.LayoutParam.ItemGap = 0;

            /*line 4*/
            guideLayout = new BillingLayout(LayoutTypes.LayoutLinear);
            guideLayout.Name = "guideLayout";

            guideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            guideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            guideLayout.LayoutParam.Weight = 16;

            // Both sides use the same padding define, so the notice stays centered within the
            // width.
            guideLayout.LayoutParam.Padding.Left = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Padding.Right = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Align = Aligns.Left;

            /*line 5*/
            bottomLayout = new BillingLayout(LayoutTypes.LayoutLinear);
            bottomLayout.Name = "Bottom";

            // A fixed height keeps the button row at 17 units whatever its buttons or the weighted
            // regions above need.
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            bottomLayout.UnitSizeHeight = 17;

            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bottomLayout.LayoutParam.Align = Aligns.CenterHorizontal;
            bottomLayout.LayoutParam.ItemGap = 1;

            bottomLineLayout = new BillingLayout(LayoutTypes.LayoutLinear);
            bottomLineLayout.Name = "bottomLineLayout";
            // A 7 x 9 holder leaves room around the 1-unit-wide divider so it sits apart from the
            // buttons beside it.
            bottomLineLayout.UnitSize = new UnitSize(7, 9);
            bottomLineLayout.LayoutParam.Align = Aligns.CenterHorizontal;

            /* Layout Add */
            this.contentBackgroundLayout.Add(contentLayout);
            this.contentBackgroundLayout.Add(guideLayout);
            this.contentBackgroundLayout.Add(bottomLayout);

            // The QR frame is added before the text column, so the code sits ahead of the website
            // and authentication rows.
            contentLayout.Add(contentH1Layout);
            contentLayout.Add(contentH2Layout);

            contentH1Layout.Add(QRCode);

            contentH2Layout.Add(contentH2V1Layout);
            contentH2Layout.Add(contentH2V2Layout);

            contentH2V1Layout.Add(websiteText);
            contentH2V1Layout.Add(website);

            contentH2V2Layout.Add(authenticationText);
            contentH2V2Layout.Add(authenticationCode);

            guideLayout.Add(noticeText);

            // Only the two text buttons are added here, and subclasses append anything further to
            // the end of this row.
            bottomLayout.Add(continueButton);
            bottomLayout.Add(getNewCodeButton);
        }
    }
}
