/*
 * Builds the widget tree of a purchase confirmation screen once, inside the constructor. Each
 * Render method creates and styles one widget or a small group and stores it in a field.
 * RenderLayouts then creates the nested containers, attaches every widget, and hangs three
 * sections onto the inherited contentBackgroundLayout. While building, the screen reads the pay
 * item's image path from PaymentManager.Instance, so a pay item must exist before construction.
 * Most amount, title and date boxes get no text here; the logo, the middle divider and the
 * change-method button start hidden. After construction, OnResourceReady is the only method that
 * runs, and it swaps the item image for a default icon when loading fails.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Inherits its frame from FluxBaseRender and asks it for a two-line title and a single-line
    /// subtitle; everything built here is added under the base's contentBackgroundLayout.
    /// </summary>
    public class PurchaseRender : FluxBaseRender
    {
        //components
        public BillingImageBox paypalIcon;
        /// <summary>
        /// Public widget fields stay reachable from outside after construction. The private ones
        /// (item image, the four dividers around the info and price blocks, the bottom separator)
        /// are touched only inside this class.
        /// </summary>
        public BillingDropdown couponDropdown;
        public BillingButtonIcon redeemButton;
        private BillingImageBox itemIconImage;
        public BillingTextBox itemTitle;
        public BillingTextBox nextPaymentDate;
        public BillingTextBox itemOriginalLabel;
        public BillingTextBox itemOriginal;
        public BillingTextBox itemCouponLabel;
        public BillingTextBox itemCoupon;
        public BillingTextBox itemTaxLabel;
        public BillingTextBox itemTax;
        public BillingTextBox itemFinalLabel;
        public BillingTextBox itemFinal;
        public BillingTextBox itemFreeTrial;
        private BillingDivider topDivider1;
        private BillingDivider topDivider2;
        public BillingDivider middleDivider;
        private BillingDivider downDivider1;
        private BillingDivider downDivider2;
        public BillingTextBox disclaimerText;
        public BillingTextBox wspDisclaimerLabel;
        public BillingButtonText payButton;
        private BillingDivider seplineImage;
        public BillingButtonIcon chgMethodButton;
        public BillingButtonIcon paymentInfoButton;
        public BillingButtonIcon termButton;


        //layouts
        private BillingLayout contentLayout;
        private BillingLayout contentHLayout;
        private BillingLayout contentV1Layout;
        private BillingLayout contentV2Layout;
        private BillingLayout contentV2H1Layout;
        private BillingLayout contentV2H2Layout;
        private BillingLayout productInfoLayout;
        public BillingLayout productPriceLayout;
        private BillingLayout productPriceV1Layout;
        public BillingLayout productPriceV1H1Layout;
        /// <summary>
        /// The G1 layouts are empty spacers, one between the label and the value of each price row;
        /// each gets a width Weight of 7 and no children.
        /// </summary>
        private BillingLayout productPriceV1H1G1;
        public BillingLayout freeTrialLayout;
        public BillingLayout productPriceV1H2Layout;
        private BillingLayout productPriceV1H2G1;
        public BillingLayout productPriceV1H3Layout;
        private BillingLayout productPriceV1H3G1;
        private BillingLayout productPriceV1H4G1;
        public BillingLayout productPriceV2H1Layout;
        private BillingLayout guideLayout;
        private BillingLayout bottomLayout;
        private BillingLayout bottomLineLayout;



        /// <summary>
        /// The default LayoutTypes.LinearLayout is passed straight to the base, together with the
        /// fixed title and subtitle types.
        /// </summary>
        public PurchaseRender(LayoutTypes type = LayoutTypes.LinearLayout)
            : base(type, TitleType.TITLE_TYPE_TWO_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            // Call order matters because RenderLayouts must run last: it reads every widget field
            // assigned by the calls before it, and calling it earlier would attach fields that are
            // not yet assigned.
            RenderPaypalIcon();
            RenderCouponDropdown();
            RenderRedeemButton();
            RenderTopDivider();
            // RenderItemIcon reads PaymentManager.Instance.PayItem at this point, so constructing
            // the screen requires a current pay item.
            RenderItemIcon();
            RenderItemTitle();
            RenderNextPaymentDate();
            RenderdownDivider();
            RenderDisclaimerText();
            RenderOriginal();
            RenderDynamicContent();
            RenderBottomButtons();
            RenderLayouts();
        }
        /// <summary>
        /// Creates the provider logo at a fixed popup unit size, filling its parent in both
        /// directions; it starts hidden and appears only if shown through the public field.
        /// </summary>
        private void RenderPaypalIcon()
        {
            BillingLogger.Info($" ");
            paypalIcon = new BillingImageBox();
            paypalIcon.ImageUrl("billing_logo_paypal_full", "");
            paypalIcon.WidthResizePolicy = ResizePolicyType.FillToParent;
            paypalIcon.HeightResizePolicy = ResizePolicyType.FillToParent;
            paypalIcon.UnitSize = new UnitSize(OSDDefines.PAYPAL_ICON_POPUP_W, OSDDefines.PAYPAL_ICON_POPUP_H);
            paypalIcon.Hide();
        }

        /// <summary>
        /// The dropdown is sized from two OSDDefines constants and no entries are added to it here,
        /// so any options come through the public couponDropdown field.
        /// </summary>
        private void RenderCouponDropdown()
        {
            BillingLogger.Info($" ");
            couponDropdown = new BillingDropdown("C_ButtonDropdown_01");
            couponDropdown.UnitSize = new UnitSize(OSDDefines.PURCHASE_COUPON_DROPDOWN_W, OSDDefines.PURCHASE_COUPON_DROPDOWN_H);
        }

        /// <summary>
        /// Redeem button with a localized label above a local icon image, both looked up by
        /// resource key through CommonReosurce.
        /// </summary>
        private void RenderRedeemButton()
        {
            BillingLogger.Info($" ");
            redeemButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            redeemButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_REDEEM_CUPON_KR_REG"), CommonReosurce.GetLocalImageResourceURL("billing_icon_payment_input"));
        }

        /// <summary>
        /// Sets up the product image to fit inside a fixed box. The minimum size equals the unit
        /// size, and FitWithAspectRatio with FitCenter scales the picture proportionally and
        /// centers it. An empty OrderItemPath loads the bundled default icon and returns early, so
        /// no ResourceReady handler is attached in that case. A non-empty path is set as the
        /// resource and checked once loading reports back. The path's Length is read directly, so
        /// OrderItemPath is expected to be non-null.
        /// </summary>
        private void RenderItemIcon()
        {
            BillingLogger.Info($" ");
            itemIconImage = new BillingImageBox();
            itemIconImage.SizeScalePolicy = SizeScalePolicyType.FitWithAspectRatio;
            itemIconImage.UnitSize = new UnitSize(OSDDefines.PURCHASE_ITEM_IMAGE_W, OSDDefines.PURCHASE_ITEM_IMAGE_H);
            itemIconImage.MinimumUnitSize = new UnitSize(OSDDefines.PURCHASE_ITEM_IMAGE_W, OSDDefines.PURCHASE_ITEM_IMAGE_H);
            itemIconImage.ScaleType = BillingImageBox.ScaleTypes.FitCenter;
            BillingLogger.Info($"Item icon image path: " + PaymentManager.Instance.PayItem.OrderItemPath);
            if (PaymentManager.Instance.PayItem.OrderItemPath.Length == 0)
            {
                itemIconImage.ImageUrl("billing_icon_default", "billing_icon_default");
                return;
            }
            // Subscribed only once, since RenderItemIcon runs only from the constructor.
            itemIconImage.ResourceUrl = PaymentManager.Instance.PayItem.OrderItemPath;
            itemIconImage.ResourceReady += OnResourceReady;
        }

        /// <summary>
        /// Handles the load result of the item image. Only the Error status replaces the image with
        /// the default icon; any other status keeps what was loaded. It reads the itemIconImage
        /// field instead of sender, which is the same object here because only that image
        /// subscribes.
        /// </summary>
        private void OnResourceReady(object sender, BillingImageBox.ResourceReadyEventArgs e)
        {

            BillingLogger.Info($"LoadingStatus: {itemIconImage.LoadingStatus}");
            if (itemIconImage.LoadingStatus == BillingImageBox.LoadingStatusTypes.Error)
            {
                itemIconImage.ImageUrl("billing_icon_default", "billing_icon_default");
            }

        }

        /// <summary>
        /// Product title, at the largest size used in this class (T52), left-aligned in a fixed
        /// box. It is the only text box set to END_ELLIPSIS, so a long name ends with an ellipsis
        /// rather than a plain cut.
        /// </summary>
        private void RenderItemTitle()
        {
            itemTitle = new BillingTextBox("C_TextBoxSingleLine_01");
            itemTitle.PointSize = Constant.T52;
            itemTitle.ThemeTextColorPreset = "CP_Info1100";
            itemTitle.HorizontalAlign = HorizontalAlignment.Begin;
            itemTitle.VerticalAlign = VerticalAlignment.Center;
            //Font
            itemTitle.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600;

            itemTitle.UnitSize = new UnitSize(OSDDefines.PURCHASE_ITEM_TITLE_W, OSDDefines.PURCHASE_ITEM_TITLE_H);
            itemTitle.OverflowOption = TextBox.Overflow.END_ELLIPSIS;
        }

        /// <summary>
        /// Next payment date sits under the title in productInfoLayout, top-aligned in its own
        /// fixed box; its text is not set here.
        /// </summary>
        private void RenderNextPaymentDate()
        {
            nextPaymentDate = new BillingTextBox("C_TextBoxSingleLine_01");
            nextPaymentDate.UnitSize = new UnitSize(OSDDefines.PURCHASE_NEXT_PAYDATE_W, OSDDefines.PURCHASE_NEXT_PAYDATE_H);
            nextPaymentDate.HorizontalAlign = HorizontalAlignment.Begin;
            nextPaymentDate.VerticalAlign = VerticalAlignment.Top;
            nextPaymentDate.PointSize = Constant.T24;
            nextPaymentDate.ThemeTextColorPreset = "CP_Info190";
            //Font
            nextPaymentDate.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            nextPaymentDate.OverflowOption = TextBox.Overflow.END;
        }

        /// <summary>
        /// Two identical dividers are built because each needs its own parent: topDivider1 goes
        /// above the product info block and topDivider2 above the price block. Each is
        /// PURCHASE_DOWNLINE_IMAGE_H tall and stretches to its parent's width.
        /// </summary>
        private void RenderTopDivider()
        {
            BillingLogger.Info($" ");
            topDivider1 = new BillingDivider("DividerH");
            topDivider1.UnitSizeHeight = OSDDefines.PURCHASE_DOWNLINE_IMAGE_H;
            topDivider1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topDivider2 = new BillingDivider("DividerH");

            topDivider2.UnitSizeHeight = OSDDefines.PURCHASE_DOWNLINE_IMAGE_H;
            topDivider2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
        }
        /// <summary>
        /// Matching pair placed below the info block and below the price block, with the same
        /// height and width rule as the top pair.
        /// </summary>
        private void RenderdownDivider()
        {
            BillingLogger.Info($" ");
            downDivider1 = new BillingDivider("DividerH");
            downDivider1.UnitSizeHeight = OSDDefines.PURCHASE_DOWNLINE_IMAGE_H;
            downDivider1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            downDivider2 = new BillingDivider("DividerH");
            downDivider2.UnitSizeHeight = OSDDefines.PURCHASE_DOWNLINE_IMAGE_H;
            downDivider2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
        }

        /// <summary>
        /// Multi-line disclaimer that fills guideLayout in both directions, centered horizontally
        /// and aligned to the top; text past the box is cut by the END overflow option.
        /// </summary>
        private void RenderDisclaimerText()
        {
            BillingLogger.Info($" ");
            disclaimerText = new BillingTextBox("C_TextBoxMultiLine_01");
            disclaimerText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            disclaimerText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            disclaimerText.PointSize = Constant.T20;
            disclaimerText.ThemeTextColorPreset = "CP_Info150";
            //Font
            disclaimerText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            disclaimerText.HorizontalAlign = HorizontalAlignment.Center;
            disclaimerText.VerticalAlign = VerticalAlignment.Top;
            disclaimerText.OverflowOption = TextBox.Overflow.END;
        }

        /// <summary>
        /// Builds the original-price row: a localized label aligned to the start and a value
        /// aligned to the end. Both use FillToParentWidthBy, so their widths come from their Weight
        /// values together with the weight-7 spacer placed between them in productPriceV1H1Layout.
        /// Label and value take separate height and weight constants.
        /// </summary>
        private void RenderOriginal()
        {
            BillingLogger.Info($" ");
            itemOriginalLabel = new BillingTextBox("C_TextBoxSingleLine_01");
            itemOriginalLabel.Text = CommonReosurce.GetTextResource("COM_SID_ORIGINAL_PRICE");
            itemOriginalLabel.PointSize = Constant.T28;
            itemOriginalLabel.ThemeTextColorPreset = "CP_Info190";
            //Font
            itemOriginalLabel.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemOriginalLabel.HorizontalAlign = HorizontalAlignment.Begin;
            itemOriginalLabel.VerticalAlign = VerticalAlignment.Center;
            itemOriginalLabel.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_H;
            itemOriginalLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemOriginalLabel.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W;
            itemOriginalLabel.OverflowOption = TextBox.Overflow.END;

            itemOriginal = new BillingTextBox("C_TextBoxSingleLine_01");
            itemOriginal.PointSize = Constant.T28;
            itemOriginal.ThemeTextColorPreset = "CP_Info190";
            //Font
            itemOriginal.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemOriginal.HorizontalAlign = HorizontalAlignment.End;
            itemOriginal.VerticalAlign = VerticalAlignment.Center;

            itemOriginal.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_H;
            itemOriginal.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemOriginal.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_W;
            itemOriginal.OverflowOption = TextBox.Overflow.END;
        }
        /// <summary>
        /// Creates the coupon, tax, middle divider, final-price, WSP disclaimer and free-trial
        /// widgets. This order only decides when each widget is created; where each one appears on
        /// screen is set in RenderLayouts.
        /// </summary>
        private void RenderDynamicContent()
        {
            RenderCoupon();
            RenderTax();
            RenderMiddleDivider();
            RenderFinal();
            RenderWSPDisclaimer();
            RenderFreeTrial();
        }

        /// <summary>
        /// Creates the bottom row widgets. RenderLayouts adds them to bottomLayout in this same
        /// order, with the separator wrapped in bottomLineLayout.
        /// </summary>
        private void RenderBottomButtons()
        {
            BillingLogger.Info($" ");
            RenderPayButton();
            RenderSepDivider();
            RenderChgMethodButton();
            RenderPaymentInfoButton();
            RenderTermButton();
        }

        /// <summary>
        /// The coupon row copies the original-price row's geometry, but its label uses the
        /// CP_Info180 color preset while the value keeps CP_Info190.
        /// </summary>
        private void RenderCoupon()
        {
            BillingLogger.Info($" ");
            itemCouponLabel = new BillingTextBox("C_TextBoxSingleLine_01");
            itemCouponLabel.Text = CommonReosurce.GetTextResource("TV_SID_COUPON_COLON");
            itemCouponLabel.PointSize = Constant.T28;
            itemCouponLabel.ThemeTextColorPreset = "CP_Info180";
            //Font
            itemCouponLabel.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemCouponLabel.HorizontalAlign = HorizontalAlignment.Begin;
            itemCouponLabel.VerticalAlign = VerticalAlignment.Center;
            itemCouponLabel.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_H;
            itemCouponLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemCouponLabel.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W;
            itemCouponLabel.OverflowOption = TextBox.Overflow.END;

            itemCoupon = new BillingTextBox("C_TextBoxSingleLine_01");
            itemCoupon.PointSize = Constant.T28;
            itemCoupon.ThemeTextColorPreset = "CP_Info190";
            //Font
            itemCoupon.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemCoupon.HorizontalAlign = HorizontalAlignment.End;
            itemCoupon.VerticalAlign = VerticalAlignment.Center;
            itemCoupon.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_H;
            itemCoupon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemCoupon.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_W;
            itemCoupon.OverflowOption = TextBox.Overflow.END;
        }

        /// <summary>
        /// The tax row has the same label/value geometry as the coupon row, but its label gets no
        /// text here, unlike the original-price and coupon labels.
        /// </summary>
        private void RenderTax()
        {
            BillingLogger.Info($" ");
            itemTaxLabel = new BillingTextBox("C_TextBoxSingleLine_01");
            itemTaxLabel.PointSize = Constant.T28;
            itemTaxLabel.ThemeTextColorPreset = "CP_Info180";
            //Font
            itemTaxLabel.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemTaxLabel.HorizontalAlign = HorizontalAlignment.Begin;
            itemTaxLabel.VerticalAlign = VerticalAlignment.Center;

            itemTaxLabel.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_H;
            itemTaxLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemTaxLabel.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W;
            itemTaxLabel.OverflowOption = TextBox.Overflow.END;

            itemTax = new BillingTextBox("C_TextBoxSingleLine_01");
            itemTax.PointSize = Constant.T28;
            itemTax.ThemeTextColorPreset = "CP_Info190";
            //Font
            itemTax.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemTax.HorizontalAlign = HorizontalAlignment.End;
            itemTax.VerticalAlign = VerticalAlignment.Center;

            itemTax.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_H;
            itemTax.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemTax.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_W;
            itemTax.OverflowOption = TextBox.Overflow.END;
        }
        /// <summary>
        /// Free-trial text is one end-aligned box in its own freeTrialLayout row, between the
        /// original-price and coupon rows. It takes the label height and label weight constants
        /// although it has no value partner.
        /// </summary>
        private void RenderFreeTrial()
        {
            BillingLogger.Start();
            itemFreeTrial = new BillingTextBox("C_TextBoxSingleLine_01");
            itemFreeTrial.PointSize = Constant.T28;
            itemFreeTrial.ThemeTextColorPreset = "CP_Info190";
            //Font
            itemFreeTrial.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemFreeTrial.HorizontalAlign = HorizontalAlignment.End;
            itemFreeTrial.VerticalAlign = VerticalAlignment.Center;

            itemFreeTrial.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_H;
            itemFreeTrial.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemFreeTrial.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W;
            itemFreeTrial.OverflowOption = TextBox.Overflow.END;
        }

        /// <summary>
        /// In the final-price row, the label uses the smaller T20 size and the CP_Point3100 preset
        /// instead of a CP_Info preset. EnableMarkup lets text assigned to it carry inline markup;
        /// the value stays at T28 like the other amounts.
        /// </summary>
        private void RenderFinal()
        {
            BillingLogger.Info($" ");
            itemFinalLabel = new BillingTextBox("C_TextBoxSingleLine_01");
            itemFinalLabel.PointSize = Constant.T20;
            itemFinalLabel.ThemeTextColorPreset = "CP_Point3100";
            //Font
            itemFinalLabel.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemFinalLabel.EnableMarkup = true;
            itemFinalLabel.HorizontalAlign = HorizontalAlignment.Begin;
            itemFinalLabel.VerticalAlign = VerticalAlignment.Center;

            itemFinalLabel.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_H;
            itemFinalLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemFinalLabel.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W;
            itemFinalLabel.OverflowOption = TextBox.Overflow.END;


            itemFinal = new BillingTextBox("C_TextBoxSingleLine_01");
            itemFinal.PointSize = Constant.T28;
            itemFinal.ThemeTextColorPreset = "CP_Info190";
            //Font
            itemFinal.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            itemFinal.HorizontalAlign = HorizontalAlignment.End;
            itemFinal.VerticalAlign = VerticalAlignment.Center;

            itemFinal.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_H;
            itemFinal.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            itemFinal.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_W;
            itemFinal.OverflowOption = TextBox.Overflow.END;
        }

        /// <summary>
        /// Multi-line WSP disclaimer placed under the title and payment date in productInfoLayout.
        /// Its height is a literal 11 units rather than an OSDDefines constant, and its width
        /// follows the parent.
        /// </summary>
        private void RenderWSPDisclaimer()
        {
            BillingLogger.Start();
            wspDisclaimerLabel = new BillingTextBox("C_TextBoxSingleLine_01");
            //Font
            wspDisclaimerLabel.PointSize = Constant.T20;
            wspDisclaimerLabel.ThemeTextColorPreset = "CP_Info180";
            wspDisclaimerLabel.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            wspDisclaimerLabel.HorizontalAlign = HorizontalAlignment.Begin;
            wspDisclaimerLabel.VerticalAlign = VerticalAlignment.Center;
            wspDisclaimerLabel.MultiLine = true;
            wspDisclaimerLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            wspDisclaimerLabel.UnitSizeHeight = 11;
            wspDisclaimerLabel.OverflowOption = TextBox.Overflow.END;
        }
        /// <summary>
        /// Divider between the tax row and the final row; it starts hidden.
        /// </summary>
        private void RenderMiddleDivider()
        {
            BillingLogger.Info($" ");
            middleDivider = new BillingDivider("DividerH");
            middleDivider.UnitSizeHeight = OSDDefines.PURCHASE_DOWNLINE_IMAGE_H;
            middleDivider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            middleDivider.Hide();

        }

        /// <summary>
        /// Pay button with the bottom-button style; it is the first child added to bottomLayout.
        /// </summary>
        private void RenderPayButton()
        {
            BillingLogger.Info($" ");
            payButton = new BillingButtonText("C_ButtonBasicText_01");
            payButton.RenderBottomButton("");
            
        }

        /// <summary>
        /// A 1 by 9 unit line. Centered inside the 7 by 9 bottomLineLayout, it leaves 3 units on
        /// each side (7 minus 1 is 6, split in two).
        /// </summary>
        private void RenderSepDivider()
        {
            seplineImage = new BillingDivider("DividerH");
            seplineImage.UnitSize = new UnitSize(1, 9);
        }

        /// <summary>
        /// The change-method button starts hidden, so by default the bottom row shows pay,
        /// separator, payment info and terms.
        /// </summary>
        private void RenderChgMethodButton()
        {
            BillingLogger.Info($" ");
            chgMethodButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            chgMethodButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_BILLING_CHANGE_PAYMENT_METHOD"), CommonReosurce.GetLocalImageResourceURL("billing_icon_change_method"));
            chgMethodButton.Hide();

        }

        /// <summary>
        /// The payment-info and terms buttons are visible from the start and share the icon-button
        /// style used by the redeem button.
        /// </summary>
        private void RenderPaymentInfoButton()
        {
            BillingLogger.Info($" ");
            paymentInfoButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            paymentInfoButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_PAYMENT_INFO"), CommonReosurce.GetLocalImageResourceURL("billing_icon_payment_info"));

        }

        private void RenderTermButton()
        {
            BillingLogger.Info($" ");
            termButton = new BillingButtonIcon("C_ButtonBasicIcon_01");
            termButton.RenderBottomIcon(CommonReosurce.GetTextResource("TV_SID_BILLING_TERMS_AND_CONDITIONS_UPPER"), CommonReosurce.GetLocalImageResourceURL("billing_icon_terms_condition"));

        }        

        /// <summary>
        /// Creates every container and then wires the tree. contentBackgroundLayout receives three
        /// sections: contentLayout, guideLayout and bottomLayout. contentLayout and guideLayout
        /// size their height by weight, with Weight 51 and 16, which gives ratios of 51/67 and
        /// 16/67. bottomLayout has no weight and sets a 17-unit height instead.
        /// </summary>
        private void RenderLayouts()
        {
            BillingLogger.Info($" ");
            contentLayout = new BillingLayout(LayoutTypes.VerticalLayout);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentHeightBy;
            contentLayout.LayoutParam.Weight = 51;
            contentLayout.LayoutParam.Rearrange = RearrangeRules.NoRearrangement;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Align = Aligns.HorizontalBottom;

            // Row holding the two content columns. Unit and maximum sizes are both 193 by 51, and
            // 2 units of padding on each side leave 189 units of width for the columns and the
            // 1-unit gap between them.
            contentHLayout = new BillingLayout(LayoutTypes.HorizontalLayout);
            contentHLayout.UnitSize = new UnitSize(193, 51);
            contentHLayout.MaximumUnitSize = new UnitSize(193, 51);
            contentHLayout.LayoutParam.ItemGap = 1;
            contentHLayout.LayoutParam.Align = Aligns.HorizontalBottom;
            contentHLayout.LayoutParam.Padding.Left = 2;
            contentHLayout.LayoutParam.Padding.Right = 2;

            // Left column, 15 units high: provider logo, coupon dropdown and redeem button, with
            // 2-unit gaps and 4 units of top padding.
            contentV1Layout = new BillingLayout(LayoutTypes.VerticalLayout);
            contentV1Layout.Name = "contentV1Layout";
            contentV1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            contentV1Layout.UnitSizeHeight = 15;
            contentV1Layout.LayoutParam.Padding.Top = 4;
            contentV1Layout.LayoutParam.ItemGap = 2;
            contentV1Layout.LayoutParam.Align = Aligns.HorizontalCenter;

            // Right column, 35 units high: the item image, then the product info container, then
            // the price container, with 1-unit gaps.
            contentV2Layout = new BillingLayout(LayoutTypes.VerticalLayout);
            contentV2Layout.Name = "contentV2Layout";
            contentV2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            contentV2Layout.UnitSizeHeight = 35;
            contentV2Layout.LayoutParam.Align = Aligns.HorizontalBottom;
            contentV2Layout.LayoutParam.ItemGap = 1;
            contentV2Layout.LayoutParam.Rearrange = RearrangeRules.NoRearrangement;

            // Product info container, fixed at 83 by 35 units because its unit, minimum and
            // maximum sizes are equal. Left padding 4 and right padding 5 leave 74 units of width
            // for the dividers and the info block.
            contentV2H1Layout = new BillingLayout(LayoutTypes.HorizontalLayout);
            contentV2H1Layout.Name = "contentV2H1Layout";
            contentV2H1Layout.UnitSize = new UnitSize(83, 35);
            contentV2H1Layout.MinimumUnitSize = new UnitSize(83, 35);
            contentV2H1Layout.MaximumUnitSize = new UnitSize(83, 35);
            contentV2H1Layout.LayoutParam.Align = Aligns.Left;
            contentV2H1Layout.LayoutParam.Padding.Left = 4;
            contentV2H1Layout.LayoutParam.Padding.Right = 5;
            contentV2H1Layout.LayoutParam.ItemGap = 1;

            // Price container with a fixed 35-unit height; its width can range from 70 up to 114
            // units, the only container here with a minimum and maximum width that differ.
            contentV2H2Layout = new BillingLayout(LayoutTypes.HorizontalLayout);
            contentV2H2Layout.Name = "contentV2H2Layout";
            contentV2H2Layout.UnitSize = new UnitSize(70, 35);
            contentV2H2Layout.MinimumUnitSize = new UnitSize(70, 35);
            contentV2H2Layout.MaximumUnitSize = new UnitSize(114, 35);
            contentV2H2Layout.LayoutParam.Align = Aligns.Left;
            contentV2H2Layout.LayoutParam.ItemGap = 0;
            // Holds title, next payment date and WSP disclaimer at a 30-unit height inside the
            // 35-unit info container, leaving room for the two dividers around it.
            productInfoLayout = new BillingLayout(LayoutTypes.HorizontalLayout);
            productInfoLayout.Name = "productInfoLayout";
            productInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            productInfoLayout.UnitSizeHeight = 30;
            productInfoLayout.LayoutParam.Align = Aligns.Left;
            productInfoLayout.LayoutParam.ItemGap = 0;

            productPriceLayout = new BillingLayout(LayoutTypes.HorizontalLayout);
            productPriceLayout.Name = "productPriceLayout";
            productPriceLayout.UnitSizeHeight = 32;
            productPriceLayout.LayoutParam.ItemGap = 0;
            productPriceLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            // Stacks the price rows with 1-unit gaps and 2 units of top padding; it fills the
            // 32-unit height of productPriceLayout.
            productPriceV1Layout = new BillingLayout(LayoutTypes.HorizontalLayout);
            productPriceV1Layout.Name = "productPriceV1Layout";
            productPriceV1Layout.UnitSizeHeight = 32;
            productPriceV1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1Layout.LayoutParam.Align = Aligns.Center;
            productPriceV1Layout.LayoutParam.ItemGap = 1;
            productPriceV1Layout.LayoutParam.Padding.Top = 2;

            // Each price row is 6 units high, fills the width, aligns to the bottom and uses
            // ReverseRearrangement. Its children are label, weight-7 spacer and value, added in
            // that order further below.
            productPriceV1H1Layout = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H1Layout.Name = "productPriceV1H1Layout";
            productPriceV1H1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H1Layout.UnitSizeHeight = 6;
            productPriceV1H1Layout.LayoutParam.Align = Aligns.HorizontalBottom;
            productPriceV1H1Layout.LayoutParam.Rearrange = RearrangeRules.ReverseRearrangement;

            productPriceV1H1G1 = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H1G1.Name = "productPriceV1H1G1";
            productPriceV1H1G1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H1G1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            productPriceV1H1G1.LayoutParam.Weight = 7;


            // The free-trial row shares the 6-unit height and rearrangement rule of the price rows
            // but holds a single text box and no spacer.
            freeTrialLayout = new BillingLayout(LayoutTypes.VerticalLayout);
            freeTrialLayout.Name = "freeTrialLayout";
            freeTrialLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            freeTrialLayout.UnitSizeHeight = 6;
            freeTrialLayout.LayoutParam.Align = Aligns.HorizontalBottom;
            freeTrialLayout.LayoutParam.Rearrange = RearrangeRules.ReverseRearrangement;

            productPriceV1H2Layout = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H2Layout.Name = "productPriceV1H2Layout";
            productPriceV1H2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H2Layout.UnitSizeHeight = 6;
            productPriceV1H2Layout.LayoutParam.Align = Aligns.HorizontalBottom;
            productPriceV1H2Layout.LayoutParam.Rearrange = RearrangeRules.ReverseRearrangement;

            productPriceV1H2G1 = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H2G1.Name = "productPriceV1H2G1";
            productPriceV1H2G1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H2G1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            productPriceV1H2G1.LayoutParam.Weight = 7;

            productPriceV1H3Layout = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H3Layout.Name = "productPriceV1H3Layout";
            productPriceV1H3Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H3Layout.UnitSizeHeight = 6;
            productPriceV1H3Layout.LayoutParam.Align = Aligns.HorizontalBottom;
            productPriceV1H3Layout.LayoutParam.Rearrange = RearrangeRules.ReverseRearrangement;

            productPriceV1H3G1 = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H3G1.Name = "productPriceV1H3G1";
            productPriceV1H3G1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H3G1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            productPriceV1H3G1.LayoutParam.Weight = 7;

            // The final row has no Align setting, unlike the other price rows, and sets ItemGap to
            // 0 explicitly.
            productPriceV2H1Layout = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV2H1Layout.Name = "productPriceV2H1Layout";
            productPriceV2H1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV2H1Layout.UnitSizeHeight = 6;
            productPriceV2H1Layout.LayoutParam.Rearrange = RearrangeRules.ReverseRearrangement;
            productPriceV2H1Layout.LayoutParam.ItemGap = 0;

            productPriceV1H4G1 = new BillingLayout(LayoutTypes.VerticalLayout);
            productPriceV1H4G1.Name = "productPriceV1H4G1";
            productPriceV1H4G1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            productPriceV1H4G1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidthBy;
            productPriceV1H4G1.LayoutParam.Weight = 7;

            // Guide section holding only the disclaimer text, padded on top, left and right by
            // OSDDefines constants and weighted 16 against contentLayout's 51.
            guideLayout = new BillingLayout(LayoutTypes.VerticalLayout);
            guideLayout.Name = "guideLayout";
            guideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            guideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentHeightBy;
            guideLayout.LayoutParam.Weight = 16;
            guideLayout.LayoutParam.Padding.Top = OSDDefines.GUIDE_LAYOUT_PADDING_TOP;
            guideLayout.LayoutParam.Padding.Left = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Padding.Right = OSDDefines.GUIDE_LAYOUT_PADDING;
            guideLayout.LayoutParam.Align = Aligns.Center;

            // Bottom section with Unspecified height policy and no Weight, unlike the two sections
            // above; its size comes from the 17-unit UnitSizeHeight, and its children are centered
            // with 1-unit gaps.
            bottomLayout = new BillingLayout(LayoutTypes.VerticalLayout);
            bottomLayout.Name = "Bottom";
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Unspecified;
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.Align = Aligns.Center;
            bottomLayout.LayoutParam.ItemGap = 1;

            // 7 by 9 box that frames the 1-unit separator line between the pay button and the icon
            // buttons.
            bottomLineLayout = new BillingLayout(LayoutTypes.VerticalLayout);
            bottomLineLayout.Name = "bottomLineLayout";
            bottomLineLayout.UnitSize = new UnitSize(7, 9);
            bottomLineLayout.LayoutParam.Align = Aligns.Center;

            // contentBackgroundLayout is inherited from the base; these three calls make it the
            // root of everything built in this class.
            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(guideLayout);
            contentBackgroundLayout.Add(bottomLayout);
            contentLayout.Add(contentHLayout);
            contentHLayout.Add(contentV1Layout);
            contentHLayout.Add(contentV2Layout);

            // Left column order: logo (hidden at first), coupon dropdown, redeem button.
            contentV1Layout.Add(paypalIcon);
            contentV1Layout.Add(couponDropdown);
            contentV1Layout.Add(redeemButton);

            contentV2Layout.Add(itemIconImage);
            contentV2Layout.Add(contentV2H1Layout);
            contentV2Layout.Add(contentV2H2Layout);

            // Each divider pair brackets its block in the order top divider, content, bottom
            // divider; the price container below follows the same pattern.
            contentV2H1Layout.Add(topDivider1);
            contentV2H1Layout.Add(productInfoLayout);
            contentV2H1Layout.Add(downDivider1);

            productInfoLayout.Add(itemTitle);
            productInfoLayout.Add(nextPaymentDate);
            productInfoLayout.Add(wspDisclaimerLabel);

            contentV2H2Layout.Add(topDivider2);
            contentV2H2Layout.Add(productPriceLayout);
            contentV2H2Layout.Add(downDivider2);

            // Row order inside productPriceV1Layout: original price, free trial, coupon, tax,
            // middle divider, final price.
            productPriceLayout.Add(productPriceV1Layout);
            productPriceV1Layout.Add(productPriceV1H1Layout);
            productPriceV1H1Layout.Add(itemOriginalLabel);
            productPriceV1H1Layout.Add(productPriceV1H1G1);
            productPriceV1H1Layout.Add(itemOriginal);
            productPriceV1Layout.Add(freeTrialLayout);
            freeTrialLayout.Add(itemFreeTrial);
            productPriceV1Layout.Add(productPriceV1H2Layout);
            productPriceV1H2Layout.Add(itemCouponLabel);
            productPriceV1H2Layout.Add(productPriceV1H2G1);
            productPriceV1H2Layout.Add(itemCoupon);
            productPriceV1Layout.Add(productPriceV1H3Layout);
            productPriceV1H3Layout.Add(itemTaxLabel);
            productPriceV1H3Layout.Add(productPriceV1H3G1);
            productPriceV1H3Layout.Add(itemTax);
            productPriceV1Layout.Add(middleDivider);
            productPriceV1Layout.Add(productPriceV2H1Layout);
            productPriceV2H1Layout.Add(itemFinalLabel);
            productPriceV2H1Layout.Add(productPriceV1H4G1);
            productPriceV2H1Layout.Add(itemFinal);

            guideLayout.Add(disclaimerText);

            // Bottom order: pay button, separator box, change method (hidden), payment info,
            // terms.
            bottomLayout.Add(payButton);
            bottomLayout.Add(bottomLineLayout);
            bottomLineLayout.Add(seplineImage);
            bottomLayout.Add(chgMethodButton);
            bottomLayout.Add(paymentInfoButton);
            bottomLayout.Add(termButton);

            // Runs after every child is attached. contentLayout is raised above guideLayout and
            // bottomLayout in sibling order, then contentV1Layout above contentV2Layout, so the
            // column holding the coupon dropdown is drawn over its neighbors.
            contentLayout.RaiseToTop();
            contentV1Layout.RaiseToTop();
        }

    }
}
