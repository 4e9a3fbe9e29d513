/*
 * A grid tile that shows one payment method. The constructor builds an inner bottom-text image
 * tile sized to the grid unit. OnBindItemView fills that tile from a
 * BillingPaymentInfoItemViewModel each time the list binds an item, and it keeps that view model
 * so Tile_Tts can later read the selection state. Subclasses may create checkIcon, and binding
 * attaches it or detaches it according to IsSelected. Dispose removes the focus handlers and
 * releases the child views before the base dispose runs.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class PayMethodBaseTile : BillingListTile<BillingPaymentInfoItemViewModel>
    {
        /// <summary>
        /// Set on each bind and cleared by Dispose. Tile_Tts reads IsSelected from it, so it
        /// expects at least one bind to have happened first.
        /// </summary>
        protected BillingPaymentInfoItemViewModel viewModel;
        protected BillingImageTileBottom imageTile;
        /// <summary>
        /// Stays null unless a subclass creates it. While it is null, binding skips all
        /// selection-mark handling.
        /// </summary>
        protected BillingImageBox checkIcon;

        /// <summary>
        /// The Disposed check makes repeated calls return early. Handlers are removed before the
        /// children are released, so a late focus event cannot reach a half-torn-down tile.
        /// </summary>
        new public void Dispose()
        {
            BillingLogger.Start();
            if (Disposed)
            {
                return;
            }

            FocusGained -= Tile_FocusGained;
            FocusLost -= Tile_FocusLost;

            if (checkIcon != null)
            {
                checkIcon.Dispose();
                checkIcon = null;
            }

            if (imageTile != null)
            {
                // Detaches the inner tile from this tile before disposing it, so this tile no
                // longer holds a reference to a disposed child.
                Remove(imageTile);
                imageTile.Dispose();
                imageTile = null;
            }

            viewModel = null;

            base.Dispose();
        }

        /// <summary>
        /// The inner image tile is built before the focus handlers are attached. Tap and touch are
        /// turned on for this outer tile, while RenderImageTile turns them off on the inner one.
        /// </summary>
        public PayMethodBaseTile()
        {
            BillingLogger.Info("PayMethod Base Tile");
            Focusable = true;
            UnitSizeWidth = OSDDefines.PAYMENT_INFO_GRIDV_ITEM_W;
            UnitSizeHeight = OSDDefines.PAYMENT_INFO_GRIDV_ITEM_H;
            RenderImageTile();

            FocusGained += Tile_FocusGained;
            FocusLost += Tile_FocusLost;
            DefaultFocusMotionEnabled = true;
            InputEnabler["Tap"] = true;
            InputEnabler["Touch"] = true;
        }

        void RenderImageTile()
        {
            imageTile = new BillingImageTileBottom("C_ImageTileBottom_06");
            imageTile.UnitSize = new UnitSize(OSDDefines.PAYMENT_INFO_GRIDV_ITEM_W, OSDDefines.PAYMENT_INFO_GRIDV_ITEM_H);
            // Input is disabled on the child, so only the outer tile is configured to take tap and
            // touch.
            imageTile.InputEnabler["Tap"] = false;
            imageTile.InputEnabler["Touch"] = false;
            Add(imageTile);
        }

        /// <summary>
        /// Raising the focused tile lets it draw above its neighbouring tiles in the grid.
        /// </summary>
        public override void Tile_FocusGained(object sender, EventArgs e)
        {
            BillingLogger.Start();
            RaiseToTop();
        }

        public override void Tile_FocusLost(object sender, EventArgs e)
        {
            BillingLogger.Start();
        }

        public override void OnBindItemView(BillingPaymentInfoItemViewModel viewModel, bool lineVisible)
        {
            BillingLogger.Info($"ViewModel's Sub1Text: {viewModel.Sub1Text}, NormalIcon: {viewModel.NormalIcon}, Sub2Text: {viewModel.Sub2Text}, CompanyName: {viewModel.CompanyName}");

            this.viewModel = viewModel;
            // This local shadows the field. It holds the AdditionalInfo2 element inside the
            // field's tile, which is why the later lines use this.imageTile to reach the outer
            // tile.
            var imageTile = this.imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
            // If the element is missing, the icon and check-mark handling is skipped, but the
            // texts below are still set.
            if (imageTile != null)
            {
                imageTile.UnitSize = new UnitSize(OSDDefines.PAYMENT_INFO_GRIDV_ITEM_IAMGE_BG_W, OSDDefines.PAYMENT_INFO_GRIDV_ITEM_IAMGE_BG_H);
                imageTile.MainImageResourceURL = CommonReosurce.GetLocalImageResourceURL(viewModel.NormalIcon);
                imageTile.ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
                imageTile.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                imageTile.PositionUsesPivotPoint = true;

                var mainImage = imageTile.GetElement("MainImage") as ImageBox;

                // The overlay tint is applied to every icon except the one named here, which keeps
                // its own colours.
                if (null != mainImage && viewModel.NormalIcon != "billing_logo_paypal")
                {
                    mainImage.UseOverlayColor = true;
                    mainImage.ThemeColor["OverlayColor"].ColorPreset = "CP_Info190";
                }

                BillingLogger.Info($"checkIcon: {checkIcon}, IsSelected: {viewModel.IsSelected}");
                // The else branch covers a later bind of an unselected item and takes off a mark
                // added by an earlier bind.
                if (checkIcon != null)
                {
                    if (viewModel.IsSelected)
                    {
                        imageTile.Add(checkIcon);
                    }
                    else
                    {
                        imageTile.Remove(checkIcon);
                    }
                }
            }

            // For example, an empty CompanyName with Sub1Text "Card" gives the main text "Card". A
            // non-empty CompanyName always wins.
            if (string.IsNullOrEmpty(viewModel.CompanyName))
            {
                this.imageTile.MainText = viewModel.Sub1Text;
            }
            else
            {
                this.imageTile.MainText = viewModel.CompanyName;
            }
            this.imageTile.SubText1 = viewModel.Sub2Text;
            this.imageTile.UpdateLayout();
        }

        /// <summary>
        /// The speech is built as main text, then sub text, then the localized checked phrase, and
        /// the phrase is added only when the bound item is selected.
        /// </summary>
        public override string Tile_Tts()
        {
            BillingLogger.Info($"IsSelected: {viewModel.IsSelected}");
            string text = "";
            text = TtsUtil.ConcatTtsText(text, imageTile.MainText);
            text = TtsUtil.ConcatTtsText(text, imageTile.SubText1);
            if (viewModel.IsSelected)
            {
                text = TtsUtil.ConcatTtsText(text, CommonReosurce.GetTextResource("COM_TV_SID_CHECKED", null));
            }

            return text;
        }
    }
}
