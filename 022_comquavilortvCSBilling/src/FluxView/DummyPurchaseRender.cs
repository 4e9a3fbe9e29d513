/*
 * Builds two screens on a FluxBaseRender: a purchase page, then a completion page that replaces
 * it. The constructor first creates each widget (two divider pairs, item icon, title, price label
 * and value, pay button) and then calls RenderPayLayouts, which nests them in layouts under the
 * base's contentBackgroundLayout. That layout step must come last because it adds the fields the
 * earlier steps fill. How the icon is built depends on
 * PaymentManager.Instance.PayItem.OrderItemPath. MoveToPurchaseDonePageRender throws away the
 * purchase tree and builds a completion icon, text and done button in its place. No text or image
 * source is set on any public widget here.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.CSBilling.Core;



namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// A single-line title and subtitle type are fixed in the base constructor call, while the
    /// layout type comes from the caller.
    /// </summary>
    internal class DummyPurchaseRender : FluxBaseRender
    {
        /// <summary>
        /// Layout containers for the purchase page. contentLayout and bottomLayout are reused by
        /// the done page, which assigns new instances to them.
        /// </summary>
        BillingLayout contentLayout;
        BillingLayout bottomLayout;
        UIPlate itemIconBg;
        BillingLayout contentV1Layout;
        BillingLayout contentV2Layout;
        BillingLayout contentV2H2Layout;
        BillingLayout productLayout;
        BillingLayout productG1;
        BillingLayout productG2;
        BillingLayout productInfoLayout;
        BillingLayout productPriceLayout;
        BillingLayout productPriceG1;
        BillingLayout productPriceV1Layout;
        BillingLayout productPriceV1H1Layout;
        BillingLayout productPriceV1H1G1;
        BillingLayout topDividerLayout;
        BillingLayout downDividerLayout;
        
        
        /// <summary>
        /// Each divider pair shares its row by weight inside topDividerLayout or downDividerLayout.
        /// </summary>
        BillingDivider topDivider1;
        BillingDivider topDivider2;
        BillingDivider downDivider1;
        BillingDivider downDivider2;
        /// <summary>
        /// These are public, but this class sets no image source, title text or price text on them.
        /// </summary>
        public BillingImageBox itemIconImage;
        public BillingTextBox itemTitle;
        public BillingTextBox itemOriginalLabel;
        public BillingTextBox itemOriginal;
        public BillingButtonText payButton;

        /// <summary>
        /// Vertical spacers used only by the done page, above and below the completion icon.
        /// </summary>
        BillingLayout contentG1;
        BillingLayout contentG2;
        public BillingButtonText doneButton;
        public BillingTextBox completeText;
        public BillingImageBox completeIconImage;


        /// <summary>
        /// The Render* steps run in this order because RenderPayLayouts adds every field the
        /// earlier steps create. It also reads itemIconBg, which RenderItemIcon sets only in one
        /// case.
        /// </summary>
        public DummyPurchaseRender(LayoutTypes type)
            : base(type, TitleType.TITLE_TYPE_ONE_LINE, SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
        {
            BillingLogger.Info();

            
            RenderTopDivider();
            RenderItemIcon();
            RenderItemTitle();
            RenderdownDivider();
            RenderOriginal();
            RenderPayButton();
            RenderPayLayouts();
        }

          //Top divider line
        private void RenderTopDivider()
        {
            BillingLogger.Info(" ");
            
            //#top divider line1
            topDivider1 = new BillingDivider("DividerH");
            topDivider1.UnitSize = new UnitSize(OSDDefines.PURCHASE_DOWNLINE_ONE_W, OSDDefines.PURCHASE_DOWNLINE_IMAGE_H);
            // Sets a floor of 1 by 1 unit, so the thin line keeps a size even when the weighted
            // share of the row is small.
            topDivider1.MinimumUnitSize = new UnitSize(1, 1);
            // With FILL_TO_PARENT, the width comes from this weight relative to the sibling
            // divider in the same 153-unit row, with an item gap of 6 between them.
            topDivider1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            topDivider1.LayoutParam.Weight = OSDDefines.PURCHASE_DOWNLINE_ONE_W;

            //#top divider line2
            topDivider2 = new BillingDivider("DividerH");
            topDivider2.UnitSize = new UnitSize(OSDDefines.PURCHASE_DOWNLINE_TWO_W, OSDDefines.PURCHASE_DOWNLINE_IMAGE_H);
            topDivider2.MinimumUnitSize = new UnitSize(1, 1);
            topDivider2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            topDivider2.LayoutParam.Weight = OSDDefines.PURCHASE_DOWNLINE_ONE_W;
        }

        //Item Icon
        private void RenderItemIcon()
        {
            BillingLogger.Info(" ");

            //#Item Icon
            itemIconImage = new BillingImageBox();
            // An empty path means no product image, so the icon gets a plate behind it. A null
            // path would throw here instead of taking either branch.
            if (PaymentManager.Instance.PayItem.OrderItemPath.Length == 0)
            {
                // itemIconBg is created only in this branch. RenderPayLayouts tests it for null to
                // decide whether the image sits inside the plate or directly in the row.
                itemIconBg = new UIPlate();
                itemIconBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                itemIconBg.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_IMAGE_W;
                itemIconBg.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_IMAGE_H;
                itemIconBg.PlateType = "Rect";
                // The plate's internal fill color is taken from the theme color chip, not from an
                // explicit RGB value.
                itemIconBg.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";

                //내부 이미지 지정
                itemIconImage.UnitSize = new UnitSize(20, 20);
                itemIconImage.ParentOrigin = ParentOrigin.Center;
                itemIconImage.PivotPoint = PivotPoint.Center;
                // ParentOrigin, PivotPoint and PositionUsesPivotPoint are all set to centre, so
                // the image's centre is placed on the plate's centre.
                itemIconImage.PositionUsesPivotPoint = true;
            }
            else
            {
                BillingLogger.Info("Item icon image path: " + PaymentManager.Instance.PayItem.OrderItemPath);
                // With a path present, the image itself takes the plate's weight and height and
                // scales inside that box while keeping its aspect ratio. The path is only logged,
                // not assigned, in this method.
                itemIconImage.SizeScalePolicy = SizeScalePolicyType.FitWithAspectRatio;
                itemIconImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                itemIconImage.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_IMAGE_W;
                itemIconImage.UnitSizeHeight = OSDDefines.PURCHASE_ITEM_IMAGE_H;
                itemIconImage.ScaleType = ImageBox.ScaleTypes.ScaleInside;
            }
        }

        //Item Title
        private void RenderItemTitle()
        {
            // The fixed title size is the size the productInfoLayout cell (74 by 31) holds, since
            // the title is that cell's only child.
            itemTitle = new BillingTextBox("C_TextBoxSingleLine_01");
            itemTitle.UnitSize = new UnitSize(OSDDefines.PURCHASE_ITEM_TITLE_W, OSDDefines.PURCHASE_ITEM_TITLE_H);
            itemTitle.Name = "itemTitle";
            itemTitle.PointSize = Constant.T52;
            itemTitle.ThemeTextColorPreset = "CP_Info1100";
            itemTitle.HorizontalAlign = HorizontalAlignment.Begin;
            itemTitle.VerticalAlign = VerticalAlignment.Center;
            itemTitle.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600;
            itemTitle.OverflowOption = 5;
        }

        //down divider line
        private void RenderdownDivider()
        {
            BillingLogger.Info(" ");

            //#down divider line1
            downDivider1 = new BillingDivider("DividerH");
            downDivider1.UnitSize = new UnitSize(OSDDefines.PURCHASE_DOWNLINE_ONE_W, OSDDefines.PURCHASE_DOWNLINE_IMAGE_H);
            downDivider1.MinimumUnitSize = new UnitSize(1, 1);
            downDivider1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            downDivider1.LayoutParam.Weight = OSDDefines.PURCHASE_DOWNLINE_ONE_W;

            //#down divider line2
            downDivider2 = new BillingDivider("DividerH");
            // The second line's unit width comes from the TWO_W constant, but its layout weight is
            // set from ONE_W.
            downDivider2.UnitSize = new UnitSize(OSDDefines.PURCHASE_DOWNLINE_TWO_W, OSDDefines.PURCHASE_DOWNLINE_IMAGE_H);
            downDivider2.MinimumUnitSize = new UnitSize(1, 1);
            downDivider2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            downDivider2.LayoutParam.Weight = OSDDefines.PURCHASE_DOWNLINE_ONE_W;
        }


        //original price
        private void RenderOriginal()
        {
            BillingLogger.Info(" ");

            // The label and value share one row by weight, with a 6-unit gap element between them.
            // The label is aligned to Begin and the value to End, so they sit at opposite edges of
            // the 70-unit price column.
            itemOriginalLabel = new BillingTextBox("C_TextBoxSingleLine_01");
            itemOriginalLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            itemOriginalLabel.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W;
            itemOriginalLabel.UnitSize = new UnitSize(OSDDefines.PURCHASE_ITEM_PRICE_LABEL_W, OSDDefines.PURCHASE_ITEM_PRICE_LABEL_H);
            itemOriginalLabel.Name = "itemOriginalLabel";
            itemOriginalLabel.PointSize = Constant.T28;
            itemOriginalLabel.ThemeTextColorPreset = "CP_Info190";
            itemOriginalLabel.HorizontalAlign = HorizontalAlignment.Begin;
            itemOriginalLabel.VerticalAlign = VerticalAlignment.Center;
            itemOriginalLabel.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;

            itemOriginal = new BillingTextBox("C_TextBoxSingleLine_01");
            itemOriginal.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            itemOriginal.LayoutParam.Weight = OSDDefines.PURCHASE_ITEM_PRICE_VALUE_W;
            // The weight and the unit width use the same constant, which keeps this value's share
            // of the row matched to its nominal width.
            itemOriginal.UnitSize = new UnitSize(OSDDefines.PURCHASE_ITEM_PRICE_VALUE_W, OSDDefines.PURCHASE_ITEM_PRICE_VALUE_H);
            itemOriginal.Name = "itemOriginal";
            itemOriginal.PointSize = Constant.T28;
            itemOriginal.ThemeTextColorPreset = "CP_Info190";
            itemOriginal.HorizontalAlign = HorizontalAlignment.End;
            itemOriginal.VerticalAlign = VerticalAlignment.Center;
            itemOriginal.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
        }

        //pay button
        private void RenderPayButton()
        {
            BillingLogger.Info(" ");

            //#Pay buttton
            payButton = new BillingButtonText("C_ButtonBasicText_01");
            payButton.RenderBottomButton("");
            payButton.Name = "payButton";
        }


        //layouts
        private void RenderPayLayouts()
        {
            // Builds the purchase page tree. contentLayout holds contentV1Layout (19 high) above
            // contentV2Layout (187 by 32), and bottomLayout holds the pay button. Inside
            // contentV2Layout, the icon sits beside contentV2H2Layout, which stacks the top
            // divider row, the product row and the bottom divider row.
            BillingLogger.Info();

            //1line
            contentLayout = new BillingLayout(LayoutTypes.DONGLE);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // The height is set in units, while the width follows the parent through MATCH_PARENT.
            contentLayout.UnitSizeHeight = 67;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Align = Aligns.TOP;


            #region 1line
            contentV1Layout = new BillingLayout(LayoutTypes.FLOW);
            contentV1Layout.Name = "contentV1Layout";
            contentV1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentV1Layout.UnitSizeHeight = 19;
            contentV1Layout.LayoutParam.Align = Aligns.MIDDLE;
          


            // 187 wide: contentV2H2Layout takes 153 of it, which leaves 34 units for the icon or
            // its plate in the same row.
            contentV2Layout = new BillingLayout(LayoutTypes.FLOW);
            contentV2Layout.Name = "contentV2Layout";
            contentV2Layout.UnitSize = new UnitSize(187, 32);
            contentV2Layout.LayoutParam.Align = Aligns.MIDDLE;
            contentV2Layout.LayoutParam.ItemGap = 0;
            contentV2Layout.LayoutParam.Rearrange = RearrangeRules.UP_DOWN;

            //V2H2
            contentV2H2Layout = new BillingLayout(LayoutTypes.DONGLE);
            contentV2H2Layout.Name = "contentV2H2Layout";
            contentV2H2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // The weight equals the unit width (153). This pattern repeats throughout, so each
            // weighted child keeps its designed share.
            contentV2H2Layout.LayoutParam.Weight = 153;
            contentV2H2Layout.UnitSize = new UnitSize(153, 32);
            contentV2H2Layout.LayoutParam.Align = Aligns.MIDDLE;
            contentV2H2Layout.LayoutParam.ItemGap = 0;

            //V2
            topDividerLayout = new BillingLayout(LayoutTypes.FLOW);
            topDividerLayout.Name = "topDividerLayout";
            topDividerLayout.UnitSize = new UnitSize(153, 1);
            topDividerLayout.LayoutParam.Align = Aligns.MIDDLE;
            topDividerLayout.LayoutParam.ItemGap = 6;

            // The product row's weighted children add up to its width: 3 (productG1) + 74 (info) +
            // 6 (productG2) + 70 (price) = 153.
            productLayout = new BillingLayout(LayoutTypes.FLOW);
            productLayout.Name = "productLayout";
            productLayout.UnitSize = new UnitSize(153, 32);
            productLayout.LayoutParam.Align = Aligns.MIDDLE;
            productLayout.LayoutParam.Rearrange = RearrangeRules.UP_DOWN;
            
            downDividerLayout = new BillingLayout(LayoutTypes.FLOW);
            downDividerLayout.Name = "downDividerLayout";
            downDividerLayout.UnitSize = new UnitSize(153, 1);
            downDividerLayout.LayoutParam.Align = Aligns.MIDDLE;
            downDividerLayout.LayoutParam.ItemGap = 6;
            #endregion

            #region V2H2 content
            //#productG
            productG1 = new BillingLayout(LayoutTypes.FLOW);
            productG1.Name = "productG1";
            // A 3-unit blank column at the left edge of the product row, before the title.
            productG1.UnitSize = new UnitSize(3, 31);
            productG1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            productG1.LayoutParam.Weight = 3;

            productInfoLayout = new BillingLayout(LayoutTypes.DONGLE);
            productInfoLayout.Name = "productInfoLayout";
            productInfoLayout.UnitSize = new UnitSize(74, 31);
            productInfoLayout.LayoutParam.Align = Aligns.TOP;
            productInfoLayout.LayoutParam.ItemGap = 0;
            productInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            productInfoLayout.LayoutParam.Weight = 74;

            // A 6-unit blank column that separates the title cell from the price column.
            productG2 = new BillingLayout(LayoutTypes.FLOW);
            productG2.Name = "productG2";
            productG2.UnitSize = new UnitSize(6, 31);
            productG2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            productG2.LayoutParam.Weight = 6;

            productPriceLayout = new BillingLayout(LayoutTypes.DONGLE);
            productPriceLayout.Name = "productPriceLayout";
            productPriceLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            productPriceLayout.LayoutParam.Weight = 70;
            productPriceLayout.UnitSize = new UnitSize(70, 31);
            productPriceLayout.LayoutParam.ItemGap = 0;

            // A 2-unit spacer above the price row, so the price sits slightly lower in the
            // 31-unit-tall column.
            productPriceG1 = new BillingLayout(LayoutTypes.FLOW);
            productPriceG1.Name = "productPriceG1";
            productPriceG1.UnitSize = new UnitSize(70, 2);

            productPriceV1Layout = new BillingLayout(LayoutTypes.DONGLE);
            productPriceV1Layout.Name = "productPriceV1Layout";
            productPriceV1Layout.UnitSize = new UnitSize(70, 23);
            productPriceV1Layout.LayoutParam.Align = Aligns.TOP;
            productPriceV1Layout.LayoutParam.ItemGap = 0;

            // The label and value row is 70 wide, which is the full width of the price column.
            productPriceV1H1Layout = new BillingLayout(LayoutTypes.FLOW);
            productPriceV1H1Layout.Name = "productPriceV1H1Layout";
            productPriceV1H1Layout.UnitSize = new UnitSize(70, 6);
            productPriceV1H1Layout.LayoutParam.Align = Aligns.MIDDLE;
            productPriceV1H1Layout.LayoutParam.Rearrange = RearrangeRules.UP_DOWN; 
            
            // The 6-unit gap between the price label and the price value.
            productPriceV1H1G1 = new BillingLayout(LayoutTypes.FLOW);
            productPriceV1H1G1.Name = "productPriceV1H1G1";
            productPriceV1H1G1.UnitSize = new UnitSize(6, 6);
            productPriceV1H1G1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            productPriceV1H1G1.LayoutParam.Weight = 6;

            #endregion

            //2line
            bottomLayout = new BillingLayout(LayoutTypes.FLOW);
            bottomLayout.Name = "Bottom";
            // 229 by 17 units. The done page builds bottomLayout with the same size and alignment,
            // so the button row keeps its place when the pages switch.
            bottomLayout.UnitSize = new UnitSize(229, 17);
            bottomLayout.LayoutParam.Align = Aligns.TOP;

            //add layouts
            contentBackgroundLayout.Add(contentLayout);
            // Children are added in order, so contentLayout comes first and bottomLayout follows
            // it.
            contentBackgroundLayout.Add(bottomLayout);

            contentLayout.Add(contentV1Layout);
            contentLayout.Add(contentV2Layout);
            
            // This matches the choice in RenderItemIcon. With a plate, the plate takes the slot in
            // the row and the image becomes the plate's child. Otherwise the image takes the slot
            // itself.
            if (itemIconBg != null)
            {
                contentV2Layout.Add(itemIconBg);
                itemIconBg.Add(itemIconImage);
            }
            else
            {
                contentV2Layout.Add(itemIconImage);
            }
            // This is added after the icon, so the product area is placed to the icon's right.
            contentV2Layout.Add(contentV2H2Layout);

            contentV2H2Layout.Add(topDividerLayout);
            contentV2H2Layout.Add(productLayout);
            contentV2H2Layout.Add(downDividerLayout);
            
            // The divider lines are added only after their rows are already attached, so the order
            // of Add calls here does not depend on building the tree bottom-up.
            topDividerLayout.Add(topDivider1);
            topDividerLayout.Add(topDivider2);

            downDividerLayout.Add(downDivider1);
            downDividerLayout.Add(downDivider2);

            // The Add order sets the left-to-right order: spacer, title cell, spacer, price
            // column.
            productLayout.Add(productG1);
            productLayout.Add(productInfoLayout);
            productLayout.Add(productG2);
            productLayout.Add(productPriceLayout);

            productInfoLayout.Add(itemTitle);

            // The 2-unit spacer is added before the label and value row, so it sits above that
            // row.
            productPriceLayout.Add(productPriceG1);
            productPriceLayout.Add(productPriceV1Layout);
            
            productPriceV1Layout.Add(productPriceV1H1Layout);

            //productPriceV1H1Layout
            productPriceV1H1Layout.Add(itemOriginalLabel);
            productPriceV1H1Layout.Add(productPriceV1H1G1);
            productPriceV1H1Layout.Add(itemOriginal);

            bottomLayout.Add(payButton);
        }

        /* ======================================
           public Method
           ===================================== */
        public void MoveToPurchaseDonePageRender()
        {
            // Everything under contentBackgroundLayout is discarded first, so the done widgets
            // replace the purchase tree instead of being added below it. The purchase-page fields
            // keep their references; only contentLayout and bottomLayout are reassigned. A second
            // call discards the previous done tree in the same way.
            contentBackgroundLayout.DisposeAll();

            // As in the constructor, the widgets are created before RenderDoneLayouts, because
            // that step adds these fields.
            RenderCompleteIcon();
            RenderCompleteText();
            RenderDoneButton();
            RenderDoneLayouts();
            
        }

        
        //..Complete message image
        private void RenderCompleteIcon()
        {
            completeIconImage = new BillingImageBox();
            // Only a size is set here. No image source is assigned in this method.
            completeIconImage.UnitSize = new UnitSize(OSDDefines.PURCHASECMPT_CMPT_IAMGE_W, OSDDefines.PURCHASECMPT_CMPT_IAMGE_H);
        }


        //완료 메시지.
        private void RenderCompleteText()
        {
            // Centred both ways inside its fixed size. No text is assigned here.
            completeText = new BillingTextBox("C_TextBoxSingleLine_01");
            completeText.PointSize = Constant.T44;
            completeText.ThemeTextColorPreset = "CP_Info190";
            completeText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            completeText.UnitSize = new UnitSize(OSDDefines.PURCHASECMPT_CMPT_TEXT_W, OSDDefines.PURCHASECMPT_CMPT_TEXT_H);
            completeText.HorizontalAlign = HorizontalAlignment.Center;
            completeText.VerticalAlign = VerticalAlignment.Center;
        }

        
        //done button
        private void RenderDoneButton()
        {
            // Unlike payButton, this button gets an explicit common button size and no
            // RenderBottomButton call.
            doneButton = new BillingButtonText("C_ButtonBasicText_01");
            doneButton.UnitSize = new UnitSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H);

        }


        //### layouts ###/
        private void RenderDoneLayouts()
        {
            // Rebuilds the same two-row frame as the purchase page. contentLayout gets a 7-unit
            // top padding and stacks a 2-unit spacer, the icon, a 5-unit spacer and the text, in
            // that order.
            BillingLogger.Info();

            contentLayout = new BillingLayout(LayoutTypes.DONGLE);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentLayout.UnitSizeHeight = 67;
            // This top padding exists only on the done page's contentLayout. The purchase version
            // has no padding.
            contentLayout.LayoutParam.Padding.Top = 7;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.Align = Aligns.TOP;

            // contentG1 and contentG2 get no Name, unlike most of the purchase page layouts.
            contentG1 = new BillingLayout(LayoutTypes.FLOW);
            contentG1.UnitSize = new UnitSize(189, 2);


            contentG2 = new BillingLayout(LayoutTypes.FLOW);
            contentG2.UnitSize = new UnitSize(189, 5);
            
            //2line
            bottomLayout = new BillingLayout(LayoutTypes.FLOW);
            bottomLayout.Name = "Bottom";
            // The same size and alignment as the purchase page's bottomLayout, so the done button
            // takes the pay button's place.
            bottomLayout.UnitSize = new UnitSize(229, 17);
            bottomLayout.LayoutParam.Align = Aligns.TOP;

            //1line
            contentBackgroundLayout.Add(contentLayout);

            //2line
            contentBackgroundLayout.Add(bottomLayout);

            //1line
            contentLayout.Add(contentG1);

            // The icon follows contentG1, so it begins 7 + 2 = 9 units below the top of
            // contentLayout.
            contentLayout.Add(completeIconImage);

            contentLayout.Add(contentG2);

            // The text is added last, so it comes below the 5-unit spacer under the icon.
            contentLayout.Add(completeText); 

            //2line
            bottomLayout.Add(doneButton);
        }


    }
}
