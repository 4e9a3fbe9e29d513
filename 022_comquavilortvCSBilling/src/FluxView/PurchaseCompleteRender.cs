/*
 * Builds the purchase-complete screen once, in the constructor. The screen has a vertical content
 * block with a PayPal icon and a completion image separated by weighted gaps, a multi-line guide
 * text, a spacer, and a bottom row with done and change-email buttons. Each Render method creates
 * one widget into a public field. RenderLayouts runs last to nest those widgets and attach four
 * rows to the inherited contentBackgroundLayout. Unlike the promotion code screen, nothing is
 * hidden here except the PayPal icon.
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
    /// Screen render whose widgets are public fields, so other code can reach them to set images,
    /// text and handlers after construction.
    /// </summary>
    internal class PurchaseCompleteRender :FluxBaseRender
    {
        private BillingLayout contentLayout;  //layout for complete icon
        private BillingLayout payPalLayout;  //layout for paypal icon      
        private BillingLayout guideLayout;  //layout for return guide text     
        private BillingLayout bottomLayout;  //layout for done button, change email button

        /// <summary>
        /// Spacer rows that hold nothing and have only weights; G0 to G2 sit inside contentLayout
        /// around the icons, and G3 sits between the guide text and the buttons.
        /// </summary>
        private BillingLayout contentG0;
        private BillingLayout contentG1;
        private BillingLayout contentG2;
        private BillingLayout contentG3;

        public BillingImageBox paypalIcon;
        public BillingImageBox completeIconImage;
        public BillingTextBox guideText;
        public BillingButtonText doneButton;
        public BillingButtonText chgEmailButton;


        /// <summary>
        /// Widgets are created before RenderLayouts, which adds them to layouts and would add nulls
        /// if it ran first.
        /// </summary>
        public PurchaseCompleteRender(LayoutTypes type) : base( type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info("");
            RenderPaypalIcon();
            RenderCompleteIcon();
            RenderGuideText();
            RenderDoneButton();
            RenderChgEmailButton();
            RenderLayouts();
        }

        private void RenderPaypalIcon()
        {
            paypalIcon = new BillingImageBox();
            paypalIcon.WidthResizePolicy = ResizePolicyType.FillToParent;
            paypalIcon.HeightResizePolicy = ResizePolicyType.FillToParent;
            paypalIcon.UnitSize = new UnitSize(OSDDefines.PAYPAL_ICON_POPUP_W, OSDDefines.PAYPAL_ICON_POPUP_H);
            // The icon starts hidden, and nothing in this class shows it; its parent payPalLayout
            // is not hidden, so the slot keeps its weighted height either way.
            paypalIcon.Hide();
        }

        private void RenderCompleteIcon()
        {
            completeIconImage = new BillingImageBox();
            // Only the size is set; no image source is assigned here.
            completeIconImage.UnitSize = new UnitSize(OSDDefines.PURCHASECMPT_CMPT_IAMGE_W, OSDDefines.PURCHASECMPT_CMPT_IAMGE_H);
        }


        private void RenderGuideText()
        {
            guideText = new BillingTextBox("C_TextBoxMultiLine_01");
            guideText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            guideText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            guideText.Name = "guideText";
            guideText.PointSize = Constant.T20;
            guideText.ThemeTextColorPreset = "CP_Info150";
            guideText.HorizontalAlign = HorizontalAlignment.Center;
            guideText.VerticalAlign = VerticalAlignment.Top;
            guideText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            guideText.OverflowOption = 2;
        }

        private void RenderDoneButton()
        {
            doneButton = new BillingButtonText("C_ButtonBasicText_01");
            // Both bottom buttons are styled as bottom buttons with empty text and then given
            // names; their labels must be set elsewhere.
            doneButton.RenderBottomButton("");
            doneButton.Name = "doneButton";
        }

        private void RenderChgEmailButton()
        {
            chgEmailButton = new BillingButtonText("C_ButtonBasicText_01");
            chgEmailButton.RenderBottomButton("");
            chgEmailButton.Name = "chgEmailButton";
        }

        private void RenderLayouts()
        {
            contentLayout = new BillingLayout( LayoutTypes.VLayout);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            // The weighted rows of the background share height as 51:10:10 between this block,
            // guideLayout and contentG3. That gives this block about 72% of the weighted height,
            // after the fixed 17-unit bottom row is set aside.
            contentLayout.LayoutParam.Weight = 51;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Align = Aligns.CenterHorizontal;

            payPalLayout = new BillingLayout(LayoutTypes.HLayout);
            // Width is fixed to the PayPal icon's width while the height is weighted, so the slot
            // is exactly as wide as the icon it holds.
            payPalLayout.UnitSizeWidth = OSDDefines.PAYPAL_ICON_POPUP_W;
            payPalLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            payPalLayout.LayoutParam.Weight = 9;

            contentG0 = new BillingLayout(LayoutTypes.HLayout);
            contentG0.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentG0.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            contentG0.LayoutParam.Weight = 11;

            contentG1 = new BillingLayout(LayoutTypes.HLayout);
            contentG1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentG1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            contentG1.LayoutParam.Weight = 2;

            contentG2 = new BillingLayout(LayoutTypes.HLayout);
            contentG2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentG2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            contentG2.LayoutParam.Weight = 8;

            contentG3 = new BillingLayout(LayoutTypes.HLayout);
            contentG3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentG3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            contentG3.LayoutParam.Weight = 10;

            guideLayout = new BillingLayout( LayoutTypes.HLayout);
            guideLayout.Name = "guideLayout";
            guideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            guideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weighted;
            guideLayout.LayoutParam.Weight = 10;
            guideLayout.LayoutParam.Padding.Left = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Padding.Right = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Align = Aligns.CenterVertical;

            bottomLayout = new BillingLayout( LayoutTypes.HLayout);
            bottomLayout.Name = "Bottom";
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.Align = Aligns.CenterVertical;
            bottomLayout.LayoutParam.ItemGap = 1;

            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(guideLayout);
            contentBackgroundLayout.Add(contentG3);
            contentBackgroundLayout.Add(bottomLayout);

            // Inside contentLayout, the weighted children share height as 11:9:2:8: top gap,
            // PayPal slot, gap, then a final gap after the fixed-size completion image. Changing
            // any weight shifts where both icons sit.
            contentLayout.Add(contentG0);
            contentLayout.Add(payPalLayout);
            contentLayout.Add(contentG1);
            contentLayout.Add(completeIconImage);
            contentLayout.Add(contentG2);

            payPalLayout.Add(paypalIcon);
            guideLayout.Add(guideText);
            // Added in this order, so the done button comes before the change-email button, with a
            // 1-unit gap between them.
            bottomLayout.Add(doneButton);
            bottomLayout.Add(chgEmailButton);

        }
    }
}
