/*
 * Draws one row of a billing history list. The row is either a centred "no history" message or a
 * purchase or subscription entry. An entry has a three-line text tile (title, date, price, payment
 * method and card icon) and a button row with a change-card dropdown and a cancel/refund button.
 * OnBindItemView clears the reused row with ResetTile and then fills it from a
 * BillingHistoryItemViewModel. The focus handlers show the button row when the tile gains focus
 * and hide it when focus leaves, unless a button action first set the one-shot
 * isKeepTileWhenFocusLost flag. The lastFocusObj field records which child holds focus, and the
 * key handler moves it between the text tile and the two buttons. Button actions are reported
 * outward through named EventMediator triggers. Outside code answers through UpdateCardInfo,
 * FocusedItembyCardId, OnCancelSuccsss and HideTileListOption.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// The widget tree is built once in the constructor and then rebound to different view models,
    /// so every bind starts by clearing what the previous item left behind.
    /// </summary>
    internal class HistoryListTile : BillingListTile<BillingHistoryItemViewModel>
    {
        /// <summary>
        /// Attached to contentButtonLayout when that layout is built; detached and disposed only on
        /// explicit Dispose.
        /// </summary>
        private Tizen.NUI.TapGestureDetector tapGestureDetector;
        /// <summary>
        /// Assigned only by OnBindItemView with a non-null model. The focus handlers,
        /// UpdateCardImage and the button handlers read it without a null check, so they expect a
        /// bind to have happened first.
        /// </summary>
        private BillingHistoryItemViewModel viewModel;
        /// <summary>
        /// Placeholder row used for the two no-item types; BindNoItemText sets its message.
        /// </summary>
        private BillingLayout noItemLayout;
        private BillingTextBox noItemText;

        /// <summary>
        /// Tree built in RenderContentLayout: contentLayout (vertical) holds contentMainLayout and
        /// contentButtonLayout. contentMainLayout (horizontal) holds contentMainUpLayout, textTile
        /// and separateLine. contentButtonLayout holds the dropdown, then the cancel button.
        /// </summary>
        private BillingLayout contentLayout;
        private BillingLayout contentMainLayout;
        private BillingLayout contentMainUpLayout;
        private BillingLayout contentButtonLayout;

        private BillingTextTileTripleLine textTile;
        private BillingImageBox cardImage;
        private BillingDivider separateLine;
        private BillingDropdown changePaymentCardButton;
        private BillingButtonText cancelButton;

        /// <summary>
        /// Read fresh from PaymentManager on every access. The dropdown's item indexes and
        /// SelectedListItemIndex are looked up in this list, so its order must match the list
        /// handed to PrepareChangeCardData.
        /// </summary>
        private List<BillingPayMethodInfo> CardList => PaymentManager.Instance.ExtendedGCCList;

        /// <summary>
        /// Remembered from the last bind so that Tile_FocusLost can restore the divider that
        /// Tile_FocusGained hid. It is false for no-item rows and for the last item in the list.
        /// </summary>
        private bool isNeedShowSeparateLine = true;
        /// <summary>
        /// Child that should receive focus when the tile regains it. Set to textTile in
        /// RenderMainLayout and reassigned only to textTile, the dropdown or the cancel button, so
        /// it is never null after construction.
        /// </summary>
        private Tizen.TV.FLUX.Component.Component lastFocusObj;

        /// <summary>
        /// Id of the card the row currently shows. Set from the view model when a credit-card item
        /// binds and replaced by UpdateCardInfo after a change; stays empty for other payment
        /// types.
        /// </summary>
        public string CardId { get; private set; } = "";

        /// <summary>
        /// All three must hold: the purchase is still active, it was paid by credit card, and
        /// PaymentManager reports credit-card support. Failing any one keeps the dropdown hidden in
        /// ShowButtonLayout.
        /// </summary>
        private bool IsNeedShowChangePaymentCardButton()
        {
            return BILLING_PURCHASES_STATUS.BILLING_ON_PURCHASE == viewModel.PurchasesStatus
                && PaymethodType.CREDIT_CARD == viewModel.PaymethodType
                && PaymentManager.Instance.IsSupport(PaymethodType.CREDIT_CARD);
        }

        /// <summary>
        /// Null after the dropdown is opened; set to the chosen CardList entry when an option is
        /// clicked, just before EVENT_CHANGE_PAYMENT_CARD is triggered for outside listeners.
        /// </summary>
        public BillingPayMethodInfo ChangeCardInfo { get; private set; }
        public string SubscriptionId => viewModel.SubscriptionId;
        /// <summary>
        /// True when focus was last on either button, for example while a dropdown list or an
        /// unsubscribe flow that was started from this row is still open.
        /// </summary>
        public bool IsLastFocusOnButtonLayout => lastFocusObj == cancelButton || lastFocusObj == changePaymentCardButton;

        /// <summary>
        /// One-shot flag. It is set just before an action that takes focus away from the tile
        /// (opening the dropdown, pressing cancel, FocusedItembyCardId), so the next FocusLost
        /// keeps the buttons and lastFocusObj. Tile_FocusLost always clears it afterwards.
        /// </summary>
        bool isKeepTileWhenFocusLost = false;
        /// <summary>
        /// Chooses the focused or unfocused card icon in UpdateCardImage. ResetTile sets it false,
        /// so a fresh bind shows the unfocused icon until the tile gains focus.
        /// </summary>
        bool useFocusedPaymentIcon = false;
        /// <summary>
        /// The text tile's "ComponentArea" element that hosts cardImage; CardImageAreaShow and
        /// CardImageAreaHide toggle the two together.
        /// </summary>
        Tizen.TV.FLUX.Component.Component imageAddtion = null;

        /// <summary>
        /// Builds the full widget tree before focus and key events are wired. When focused, the
        /// tile itself keeps scale 1 while the inner text tile grows to 1.05.
        /// </summary>
        public HistoryListTile() : base()
        {
            BillingLogger.Start();
            RenderMainLayout();
            Focusable = true;

            // These three subscriptions are removed in Dispose for every dispose type.
            KeyEvent += Tile_OnKeyEvent;
            FocusGained += Tile_FocusGained;
            FocusLost += Tile_FocusLost;
            DefaultFocusMotionEnabled = true;
            UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1, 1, 1));
            textTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.05f, 1.05f, 1));
        }

        /// <summary>
        /// Refreshes the row after the user picks another card. The card comes from PaymentManager
        /// by id, line three shows its name and last digits, and the focused icon is applied
        /// because the tile holds focus during the change. The dropdown selection is synced to the
        /// card's index in CardList (-1 when absent), any open option list is closed, and focus
        /// tracking returns to the text tile.
        /// </summary>
        public void UpdateCardInfo(string cardId)
        {
            BillingLogger.Info("update card info after change cardId: " + cardId);
            CardId = cardId;
            var card = PaymentManager.Instance.GetCreditCardBy(cardId);
            textTile.SubText1_3 = PaymentMethodUtil.FormatCCNameAndLast4CCDigitDisplay(card.CCName, card.CC4Num);
            useFocusedPaymentIcon = true;
            UpdateCardImage(card.CCType, useFocusedPaymentIcon);
            // The icon is sized to its natural pixel width converted to units and a 24-pixel
            // height, the same sizing UpdateCardImage applies.
            int cardImageSize = Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit((int)cardImage.NaturalSize.Width);
            cardImage.UnitSize = new UnitSize(cardImageSize, Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(24));
            changePaymentCardButton.SelectedListItemIndex = CardList.FindIndex(x => x.PaymethodID.Equals(CardId));
            textTile.UpdateLayout();
            // HideTileListOption may set lastFocusObj to the dropdown when the list was open;
            // assigning textTile afterwards makes the text tile the final target.
            HideTileListOption();
            lastFocusObj = textTile;
        }

        /// <summary>
        /// Clears only the texts and hides both buttons. The card image, divider, Focusable flag
        /// and input enablers are left for the bind branches to set.
        /// </summary>
        private void ResetTile()
        {
            useFocusedPaymentIcon = false;
            noItemText.Text = string.Empty;
            textTile.MainText = string.Empty;
            textTile.SubText1_1 = string.Empty;
            textTile.SubText1_2 = string.Empty;
            textTile.SubText1_3 = string.Empty;
            textTile.SubText2_1 = string.Empty;
            if(null != cancelButton && cancelButton.Visibility)
            {
                cancelButton.Hide();
            }
            if(null != changePaymentCardButton && changePaymentCardButton.Visibility)
            {
                changePaymentCardButton.HideListOption();
                changePaymentCardButton.Hide();
            }
        }

        public override void OnBindItemView(BillingHistoryItemViewModel viewModel, bool isNotLastItem)
        {
            BillingLogger.Start();
            // The reset runs before the null check, so a null model leaves a blank row while the
            // viewModel field keeps the previous item.
            ResetTile();
            if (viewModel == null)
            {
                return;
            }
            this.viewModel = viewModel;
            // No-item rows become non-focusable and ignore hover, touch and tap. Purchase and
            // subscription rows re-enable all three, because the same tile may earlier have shown
            // a placeholder.
            if (viewModel.ItemType == ITEM_TYPE.ITEM_NO_SUBSCRIPTION_ITEM
                || viewModel.ItemType == ITEM_TYPE.ITEM_NO_PURCHASE_ITEM)
            {
                BindNoItemText();
                isNeedShowSeparateLine = false;
                Focusable = false;
                textTile.InputEnabler["Hover"] = false;
                textTile.InputEnabler["Touch"] = false;
                textTile.InputEnabler["Tap"] = false;
            }
            else if (viewModel.ItemType == ITEM_TYPE.ITEM_PURCHASE
                || viewModel.ItemType == ITEM_TYPE.ITEM_SUBSCRIPTION)
            {
                BindItemData();
                // Only the last entry in the list hides its divider.
                isNeedShowSeparateLine = isNotLastItem;
                Focusable = true;
                textTile.InputEnabler["Hover"] = true;
                textTile.InputEnabler["Touch"] = true;
                textTile.InputEnabler["Tap"] = true;
            }
            // For an item type outside both branches, the divider follows whatever
            // isNeedShowSeparateLine held from the previous bind.
            UpdateSeparateLine(isNeedShowSeparateLine);
        }

        /// <summary>
        /// Picks the message by no-item type; any other type leaves the text that ResetTile
        /// cleared.
        /// </summary>
        private void BindNoItemText()
        {
            BillingLogger.Start();
            if (viewModel.ItemType == ITEM_TYPE.ITEM_NO_PURCHASE_ITEM)
            {
                noItemText.Text = CommonReosurce.GetTextResource("COM_SID_NO_PURCHASE_HISTORY_AVAILABLE");
            }
            else if (viewModel.ItemType == ITEM_TYPE.ITEM_NO_SUBSCRIPTION_ITEM)
            {
                noItemText.Text = CommonReosurce.GetTextResource("COM_SID_NO_SUBSCRIPTION_HISTORY_AVAILABLE");
            }
            noItemLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
        }

        /// <summary>
        /// Fills title, date and price, then the payment-method line. A cancelled subscription gets
        /// its cancel date on line two. A cancellable item gets the next-payment line
        /// (subscriptions only) and a cancel label. UpdateTileRender then decides which sub-texts
        /// are visible and how tall the row is.
        /// </summary>
        private void BindItemData()
        {
            BillingLogger.Start();

            // The title passes through ReverseOSD bracket conversion; the price is composed with
            // the currency symbol and its position.
            textTile.MainText = ReverseOSD.ConvertBracketIfReverseOSD(viewModel.AppTitle);
            textTile.SubText1_1 = UIUtil.GetYMDFormatString(viewModel.Date);
            textTile.SubText1_2 = ReverseOSD.MakePriceWithSymbol(viewModel.Price, viewModel.CurrSmbl, viewModel.CurrSmblPst, "");

            textTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane220";
            BindPayMethod();

            // A cancelled purchase that is not a subscription gets no second line; only
            // subscriptions show the cancel date here.
            if (viewModel.IsCancelled)
            {
                if (viewModel.ItemType == ITEM_TYPE.ITEM_SUBSCRIPTION)
                {
                    BindRefundedTime();
                }
            }
            else if (viewModel.IsCancellable)
            {
                if (viewModel.ItemType == ITEM_TYPE.ITEM_SUBSCRIPTION)
                {
                    BindNextPayment();
                    if (PaymethodType.CREDIT_CARD == viewModel.PaymethodType)
                    {
                        changePaymentCardButton.IsChangeCardList = true;
                    }
                }
                // An item whose status is BILLING_ON_PURCHASE gets the unsubscribe label; every
                // other status gets the refund label.
                cancelButton.Text = BILLING_PURCHASES_STATUS.BILLING_ON_PURCHASE == viewModel.PurchasesStatus
                    ? CommonReosurce.GetTextResource("TV_SID_PAYMENT_UNSUBSCRIBE_KR_WEBPORTAL")
                    : CommonReosurce.GetTextResource("TV_SID_BILLING_REFUND");
            }
            UpdateTileRender();
            contentLayout.UpdateLayout();
        }

        /// <summary>
        /// Sets payment line three and the card image for each supported payment type. An unlisted
        /// type keeps the empty text from ResetTile and leaves the card image area as it was.
        /// </summary>
        private void BindPayMethod()
        {
            if(viewModel == null)
            {
                BillingLogger.Err("item == null");
                return;
            }
            BillingLogger.Info($"PayMethod Type: {viewModel.PaymethodType}, PayMethod: {viewModel.PayMethod}");
            if (viewModel.PaymethodType == PaymethodType.PAYPAL_VIA_INICIS)
            {
                // This logo uses a fixed 104×40 pixel box for both the image and the tile's
                // component area, unlike card icons, which are sized from their natural width.
                cardImage.UnitSize = new UnitSize(Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(104), Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(40));
                textTile.ComponentAreaUnitSize = new UnitSize(Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(104), Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(40));
                cardImage.ImageUrl("card/billing_logo_paypal_card.png");
                CardImageAreaShow();
                textTile.SubText1_3 = "";
            }
            else if (viewModel.PaymethodType == PaymethodType.CREDIT_CARD)
            {
                //change cardId when focus change to update cardinfo, so use CardId instead of viewModel.CardId
                CardId = viewModel.CardId;
                // With fewer than four digits there are no last digits to show, so the icon and
                // text are dropped. The early return also skips the textTile.UpdateLayout call at
                // the end.
                if (viewModel.CreditCardNumber.Length < 4)
                {
                    BillingLogger.Info("Do not show card info as Credit card info is inappropriate");
                    CardImageAreaHide();
                    textTile.SubText1_3 = "";
                    return;
                }
                else
                {
                    textTile.SubText1_3 = PaymentMethodUtil.FormatCCNameAndLast4CCDigitDisplay(viewModel.CreditCardName, viewModel.CreditCardNumber);
                    // Uses the current useFocusedPaymentIcon, which ResetTile set to false, so a
                    // newly bound row shows the unfocused icon.
                    UpdateCardImage(viewModel.CreditCardType, useFocusedPaymentIcon);
                    CardImageAreaShow();
                }
            }
            else if (viewModel.PaymethodType == PaymethodType.PAYPAL)
            {
                // Reuses the credit-card formatter with the view model's card name and number
                // fields and shows no image.
                textTile.SubText1_3 = PaymentMethodUtil.FormatCCNameAndLast4CCDigitDisplay(viewModel.CreditCardName, viewModel.CreditCardNumber);
                CardImageAreaHide();
            }
            else if (viewModel.PaymethodType == PaymethodType.QUAVILORPAY || viewModel.PaymethodType == PaymethodType.QUAVILORPAY_V2)
            {
                textTile.SubText1_3 = CommonReosurce.GetTextResource("TV_SID_BILLING_QUAVILOR_PAY");
                CardImageAreaHide();
            }
            else if (viewModel.PaymethodType == PaymethodType.DIRECT_CARRIER)
            {
                // A fixed literal label, not a text resource.
                textTile.SubText1_3 = "INICIS";
                CardImageAreaHide();
            }
            else if (viewModel.PaymethodType == PaymethodType.WEIXIN_PAY)
            {
                // Shows the view model's PayMethod string as it arrives.
                textTile.SubText1_3 = viewModel.PayMethod;
                CardImageAreaHide();
            }
            textTile.UpdateLayout();
        }

        private void CardImageAreaShow()
        {
            BillingLogger.Start();
            cardImage.Show();
            imageAddtion.Show();
        }
        private void CardImageAreaHide()
        {
            BillingLogger.Start();
            cardImage.Hide();
            imageAddtion.Hide();
        }

        /// <summary>
        /// Writes the cancel line into SubText2_1. For an active purchase it formats CanceledDate
        /// through UIUtil.GetYMDFormatString. Otherwise it slices CanceledDate: characters 4–5, 6–7
        /// and 0–3 fill the three placeholders in that order, so the string must be at least eight
        /// characters. OnCancelSuccsss also calls this to relabel a row after a successful cancel.
        /// </summary>
        private void BindRefundedTime()
        {
            if (viewModel == null || null == textTile)
            {
                BillingLogger.Err("item == null");
                return;
            }
            BillingLogger.Info("viewModel.CanceledDate = " + viewModel.CanceledDate);

            string refundedDate = BILLING_PURCHASES_STATUS.BILLING_ON_PURCHASE == viewModel.PurchasesStatus
                ? string.Format(CommonReosurce.GetTextResource("TV_SID_PAYMENT_MIX_UNSUBSCRIBED"), UIUtil.GetYMDFormatString(viewModel.CanceledDate))
                : string.Format(CommonReosurce.GetTextResource("COM_SID_MIX_REFUNDED_M_D_Y"),
                        viewModel.CanceledDate.Substring(4, 2),
                        viewModel.CanceledDate.Substring(6, 2),
                        viewModel.CanceledDate.Substring(0, 4));

            textTile.SubText2_1 = refundedDate;
        }

        /// <summary>
        /// Skips the line when either next-payment field is empty. NextPaymentTime is sliced
        /// exactly like CanceledDate in BindRefundedTime, and the formatted price fills the first
        /// placeholder.
        /// </summary>
        private void BindNextPayment()
        {
            BillingLogger.Start();
            if (viewModel == null || viewModel.NextPaymentTime == "" || viewModel.NextPaymentPrice == "" || textTile == null)
            {
                BillingLogger.Err("item == null");
                return;
            }
            string price = ReverseOSD.MakePriceWithSymbol(viewModel.NextPaymentPrice, viewModel.CurrSmbl, viewModel.CurrSmblPst, "");
            string nextPaymentDate = string.Format(CommonReosurce.GetTextResource("COM_SID_MIX_NEXT_PAYMENT_PIRCE_M_D_Y"),
                        price,
                        viewModel.NextPaymentTime.Substring(4, 2),
                        viewModel.NextPaymentTime.Substring(6, 2),
                        viewModel.NextPaymentTime.Substring(0, 4));
            textTile.SubText2_1 = nextPaymentDate;
        }

        /// <summary>
        /// Gives both top-level layouts the tile's full unit size, then relays the text tile. The
        /// ComponentArea size is only logged. The dropdown's open direction is recomputed when it
        /// is visible, because its screen position can change after layout.
        /// </summary>
        public override void UpdateLayout()
        {
            BillingLogger.Info($"UpdateLayout, Width: {UnitSizeWidth}, Height: {UnitSizeHeight}");
            noItemLayout.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);
            noItemLayout.UpdateLayout();

            contentLayout.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);
            contentLayout.UpdateLayout();

            textTile.UpdateLayout();
            var element = textTile.GetElement("ComponentArea") as Tizen.TV.FLUX.Component.Component;
            if (element != null)
            {
                BillingLogger.Info($"addtion Height: {element.UnitSizeHeight}, Width: {element.UnitSizeWidth}");
            }
            if (changePaymentCardButton.Visibility)
            {
                ChangeListOptionDirection();
                contentButtonLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// The spacer above the text tile and the divider below it are shown or hidden together,
        /// and the row's main layout is relaid so the change takes effect.
        /// </summary>
        private void UpdateSeparateLine(bool visiable)
        {
            BillingLogger.Start();
            if (visiable)
            {
                contentMainUpLayout.Show();
                separateLine.Show();
            }
            else
            {
                contentMainUpLayout.Hide();
                separateLine.Hide(); ;
            }
            contentMainLayout.UpdateLayout();
        }

        /// <summary>
        /// Does nothing unless the option list is open. When it is open, the list is closed, focus
        /// goes back to the dropdown and tracking follows.
        /// </summary>
        public void HideTileListOption()
        {
            if (changePaymentCardButton.IsListOptionShow())
            {
                changePaymentCardButton.HideListOption();
                changePaymentCardButton.SetFocus();
                lastFocusObj = changePaymentCardButton;
            }
        }

        /// <summary>
        /// Rewrites line two with the cancel or refund text, removes the buttons and points focus
        /// tracking back at the text tile.
        /// </summary>
        public void OnCancelSuccsss()
        {
            BillingLogger.Start();
            BindRefundedTime();
            HideButtonLayout();
            lastFocusObj = textTile;
        }
        /// <summary>
        /// Keeps the buttons through the next focus loss and has the dropdown prepare its list
        /// around both the row's current CardId and the card id passed in.
        /// </summary>
        public void FocusedItembyCardId(string cardId)
        {
            BillingLogger.Info("cardId:" + CardId + ", FocusedCardId: " + cardId);
            isKeepTileWhenFocusLost = true;
            changePaymentCardButton.PrepareChangeCardData(CardList, CardId, cardId);
        }

        #region event handler
        /// <summary>
        /// Order matters here. The focused icon and the buttons appear and the divider hides before
        /// the tile is raised. The child in lastFocusObj is focused last, which after a kept focus
        /// loss may be the dropdown or the cancel button rather than the text tile.
        /// </summary>
        public override void Tile_FocusGained(object sender, EventArgs e)
        {
            BillingLogger.Info($"lastFocusObj={lastFocusObj}");
            useFocusedPaymentIcon = true;
            UpdateCardImage(viewModel.CreditCardType, useFocusedPaymentIcon);
            ShowButtonLayout();
            UpdateSeparateLine(false);
            RaiseToTop();
            lastFocusObj.SetFocus();
        }

        /// <summary>
        /// Always drops the focused icon and child focus. Unless the one-shot flag was set, the
        /// buttons are hidden, the divider from the last bind is restored and the next focus starts
        /// on the text tile. The flag is cleared in every case.
        /// </summary>
        public override void Tile_FocusLost(object sender, EventArgs e)
        {
            BillingLogger.Info($"lastFocusObj={lastFocusObj}, isKeepTileWhenFocusLost={isKeepTileWhenFocusLost}");
            useFocusedPaymentIcon = false;
            UpdateCardImage(viewModel.CreditCardType, useFocusedPaymentIcon);
            textTile.KillFocus();
            cancelButton.KillFocus();
            changePaymentCardButton.KillFocus();
            if (!isKeepTileWhenFocusLost)
            {
                lastFocusObj = textTile;
                HideButtonLayout();
                UpdateSeparateLine(isNeedShowSeparateLine);
            }
            isKeepTileWhenFocusLost = false;
        }

        /// <summary>
        /// Purchases hide line two, show the price, take HISTORY_ITEM_H height and hide the button
        /// row. Subscriptions hide the price, show line two with markup, take SURSCRIPTION_ITEM_H
        /// height and show the button row. For both types the payment text is end-aligned and the
        /// title accepts markup.
        /// </summary>
        private void UpdateTileRender()
        {
            BillingLogger.Start();
            if (viewModel.ItemType == ITEM_TYPE.ITEM_PURCHASE)
            {
                Tizen.TV.FLUX.Component.TextBox subText = textTile.GetElement("SubText2-1") as Tizen.TV.FLUX.Component.TextBox;
                if (subText != null)
                {
                    subText.Hide();
                }
                Tizen.TV.FLUX.Component.TextBox priceText = textTile.GetElement("SubText1-2") as Tizen.TV.FLUX.Component.TextBox;
                if (priceText != null)
                {
                    priceText.Show();
                }
                UnitSizeHeight = OSDDefines.HISTORY_ITEM_H;
                contentButtonLayout.Hide();
            }
            else if (viewModel.ItemType == ITEM_TYPE.ITEM_SUBSCRIPTION)
            {
                Tizen.TV.FLUX.Component.TextBox subText = textTile.GetElement("SubText1-2") as Tizen.TV.FLUX.Component.TextBox;
                if (subText != null)
                {
                    subText.Hide();
                }
                Tizen.TV.FLUX.Component.TextBox tb = textTile.GetElement("SubText2-1") as Tizen.TV.FLUX.Component.TextBox;
                if (tb != null)
                {
                    tb.EnableMarkup = true;
                    tb.Show();
                }
                UnitSizeHeight = OSDDefines.SURSCRIPTION_ITEM_H;
                contentButtonLayout.Show();
            }
            Tizen.TV.FLUX.Component.TextBox subText1_3 = textTile.GetElement("SubText1-3") as Tizen.TV.FLUX.Component.TextBox;
            if (subText1_3 != null)
            {
                subText1_3.HorizontalAlign = Tizen.NUI.HorizontalAlignment.End;
            }
            Tizen.TV.FLUX.Component.TextBox mainText = textTile.GetElement("MainText") as Tizen.TV.FLUX.Component.TextBox;
            if (mainText != null) mainText.EnableMarkup = true;
            textTile.UpdateLayout();
        }

        /// <summary>
        /// Indexes into CardList. -1 or an index past its end is logged and ignored, so
        /// ChangeCardInfo keeps its previous value.
        /// </summary>
        void OnChangePaymentCardButton_ItemClickEvent(object source, global::Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs e)
        {
            BillingLogger.Info("e.ItemIndex = " + e.ItemIndex.ToString());
            if (e.ItemIndex == -1 || e.ItemIndex >= CardList.Count)
            {
                BillingLogger.Err("e.ItemIndex is out of CardList.");
                return;
            }
            ChangeCardInfo = CardList[e.ItemIndex];
            EventMediator.Trigger("EVENT_CHANGE_PAYMENT_CARD", null);
        }

        /// <summary>
        /// Also reached from the Return key with null arguments. The flag is set before focus is
        /// killed, so the following FocusLost keeps the button row. ChangeCardInfo is cleared and
        /// the dropdown is prepared with the current card as both the shown and the focused card.
        /// Listeners receive the item's UniqueId.
        /// </summary>
        void OnChangePaymentCardButton_ClickedEvent(object source, EventArgs e)
        {
            BillingLogger.Info("Change Payment Card Button Click");
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ENDS_PUBLISH_CRI);
            isKeepTileWhenFocusLost = true;
            changePaymentCardButton.KillFocus();
            lastFocusObj = changePaymentCardButton;
            ChangeCardInfo = null;
            changePaymentCardButton.PrepareChangeCardData(CardList, CardId, CardId);
            EventMediator.Trigger("HISTORY_TILE_DROPDOWN_BUTTON_CLICK_EVENT", viewModel.UniqueId);
        }

        /// <summary>
        /// Runs whenever the dropdown reports its option list hidden.
        /// </summary>
        void OnListOption_HideEvent(object source, EventArgs e)
        {
            BillingLogger.Start();
            HideListOption();
        }

        /// <summary>
        /// Acts only when the list turns invisible. It clears the keep flag, so a later focus loss
        /// may collapse the row again, then hands focus back to the dropdown.
        /// </summary>
        private void OnMouseClick_ListOptionHideEvent(object sender, Tizen.NUI.BaseComponents.View.VisibilityChangedEventArgs e)
        {
            BillingLogger.Info($"Visibility={e.Visibility}");
            if (!e.Visibility)
            {
                isKeepTileWhenFocusLost = false;
                HideListOption();
            }
        }

        /// <summary>
        /// Puts focus and tracking back on the dropdown before notifying listeners that the list
        /// closed.
        /// </summary>
        private void HideListOption()
        {
            BillingLogger.Start();
            changePaymentCardButton.SetFocus();
            lastFocusObj = changePaymentCardButton;
            EventMediator.Trigger("HISTORY_TILE_HIDE_OPTION_LIST_EVENT", null);
        }

        /// <summary>
        /// As with the dropdown, the flag is set before focus is killed. Listeners receive the
        /// whole view model, not just its id.
        /// </summary>
        void OnCancelButton_ClickedEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            isKeepTileWhenFocusLost = true;
            cancelButton.KillFocus();
            lastFocusObj = cancelButton;
            EventMediator.Trigger("HISTORY_TILE_UNSCRIBE_BUTTON_CLICK_EVENT", viewModel);
        }

        /// <summary>
        /// Placeholder rows are non-focusable, so a click on them does nothing. On entries, focus
        /// moves back to the text tile, its text is spoken and the click is reported with the
        /// item's UniqueId.
        /// </summary>
        void OnTextTileExecute(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            BillingLogger.Info($"Focusable: {Focusable}");
            if (Focusable)
            {
                FocusFromButtonLayoutToTextTile();
                EventMediator.Trigger("HISTORY_TILE_MOUSE_CLICK_EVENT", viewModel.UniqueId);
            }
        }

        /// <summary>
        /// Does nothing when neither button is visible. Otherwise focus goes to the dropdown when
        /// it is shown, else to the cancel button.
        /// </summary>
        private void FocusFromTextTileToButtonLayout()
        {
            BillingLogger.Start();
            if (changePaymentCardButton.Visibility || cancelButton.Visibility)
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ENDS_CREATE_SYSTEM_PROC);
                textTile.KillFocus();
                if (changePaymentCardButton.Visibility)
                {
                    changePaymentCardButton.SetFocus();
                    lastFocusObj = changePaymentCardButton;
                }
                else
                {
                    cancelButton.SetFocus();
                    lastFocusObj = cancelButton;
                }
            }
        }

        /// <summary>
        /// Works from any button because it kills focus on whatever lastFocusObj holds, then
        /// focuses the text tile and speaks the Tile_Tts text.
        /// </summary>
        private void FocusFromButtonLayoutToTextTile()
        {
            BillingLogger.Start();
            lastFocusObj.KillFocus();
            lastFocusObj = textTile;
            textTile.SetFocus();
            TtsWrapper.Instance.Play(Tile_Tts());
        }

        /// <summary>
        /// Callers check the dropdown's visibility first; this method does not.
        /// </summary>
        private void FocusFromCancelButtonToChangePaymentCardButton()
        {
            BillingLogger.Start();
            cancelButton.KillFocus();
            changePaymentCardButton.SetFocus();
            lastFocusObj = changePaymentCardButton;
        }

        /// <summary>
        /// Stays on the dropdown when there is no cancel button to move to.
        /// </summary>
        private void FocusFromChangePaymentCardButtonToCancelButton()
        {
            BillingLogger.Start();
            if (!cancelButton.Visibility)
            {
                return;
            }
            changePaymentCardButton.KillFocus();
            cancelButton.SetFocus();
            lastFocusObj = cancelButton;
        }

        /// <summary>
        /// Handles key-down only and returns true when the key is consumed. Key-up events and keys
        /// not listed below return false and go to default handling.
        /// </summary>
        private bool Tile_OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}, deveice name: {e.Key.DeviceName}");
            if (e.Key.State == Key.StateType.Down)
            {
                if (ReverseOSD.IsRightKey(e.Key.KeyPressedName))
                {
                    // Right from this device device moves one step at a time: dropdown to cancel,
                    // or text tile to the button row when it is visible. In any other state the
                    // key falls through to the final return false.
                    if (e.Key.DeviceName == "detent_key_device")
                    {
                        if (lastFocusObj == changePaymentCardButton)
                        {
                            FocusFromChangePaymentCardButtonToCancelButton();
                            return true;
                        }
                        else if (lastFocusObj == textTile && contentButtonLayout.Visibility)
                        {
                            FocusFromTextTileToButtonLayout();
                            return true;
                        }
                    }
                    else
                    {
                        // Right from any other device is always consumed. Focus on a button stays
                        // put, and the text tile moves to the buttons only when the button row is
                        // visible.
                        if (lastFocusObj == changePaymentCardButton || lastFocusObj == cancelButton)
                        {
                            return true;//do nothing
                        }
                        else if (contentButtonLayout.Visibility)
                        {
                            FocusFromTextTileToButtonLayout();
                        }
                        return true;
                    }
                }
                else if (ReverseOSD.IsLeftKey(e.Key.KeyPressedName) || e.Key.KeyPressedName == "XF86Back")
                {
                    // Left or Back from this device device also steps: cancel goes to the dropdown
                    // when it is shown, else to the text tile, and the dropdown goes to the text
                    // tile. A press on the text tile is not consumed.
                    if (e.Key.DeviceName == "detent_key_device")
                    {
                        if (lastFocusObj == cancelButton)
                        {
                            if (changePaymentCardButton.Visibility)
                            {
                                FocusFromCancelButtonToChangePaymentCardButton();
                                return true;
                            }
                            else
                            {
                                FocusFromButtonLayoutToTextTile();
                                return true;
                            }
                        }
                        else if (lastFocusObj == changePaymentCardButton)
                        {
                            FocusFromButtonLayoutToTextTile();
                            return true;
                        }
                    }
                    else
                    {
                        BillingLogger.Info("Button Left || XF86Back");
                        // Left or Back from other devices jumps from either button straight to the
                        // text tile; on the text tile the key is not consumed.
                        if (lastFocusObj == cancelButton || lastFocusObj == changePaymentCardButton)
                        {
                            FocusFromButtonLayoutToTextTile();
                            return true;
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    // Up and Down move only between the two buttons and are consumed only when a
                    // move happens.
                    if (lastFocusObj == cancelButton && changePaymentCardButton.Visibility)
                    {
                        FocusFromCancelButtonToChangePaymentCardButton();
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    if (lastFocusObj == changePaymentCardButton)
                    {
                        FocusFromChangePaymentCardButtonToCancelButton();
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    // Return activates whichever button is tracked and is consumed even when focus
                    // is on the text tile.
                    if (lastFocusObj == changePaymentCardButton)
                    {
                        OnChangePaymentCardButton_ClickedEvent(null, null);
                    }
                    else if (lastFocusObj == cancelButton)
                    {
                        OnCancelButton_ClickedEvent(null, null);
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A visible cancel button means the row is already shown, so a second FocusGained does
        /// nothing here. Cancelled items show no buttons at all, and the cancel button needs a
        /// cancellable item. The change-card button also needs
        /// an active purchase, credit-card payment and platform support for credit cards.
        /// </summary>
        private void ShowButtonLayout()
        {
            // Logs the model and button state before the guard below decides whether anything
            // needs showing.
            BillingLogger.Info($"IsCancelled= {viewModel.IsCancelled}, cancelButton.Visibility = {cancelButton.Visibility}");
            if (cancelButton.Visibility) // has been rendered
            {
                return;
            }
            if (!viewModel.IsCancelled)
            {
                if (viewModel.IsCancellable)
                {
                    cancelButton.Show();
                }
                if (IsNeedShowChangePaymentCardButton())
                {
                    ChangeListOptionDirection();
                    changePaymentCardButton.Show();
                }
            }
            // Relaid whether or not a button was shown, then moved to the bottom of its siblings'
            // drawing order.
            contentButtonLayout.UpdateLayout();
            contentButtonLayout.LowerToBottom();
        }

        /// <summary>
        /// Both buttons lose focusability along with visibility. The dropdown's list is closed
        /// before the dropdown itself is hidden.
        /// </summary>
        private void HideButtonLayout()
        {
            BillingLogger.Start();
            cancelButton.Hide();
            cancelButton.Focusable = false;
            changePaymentCardButton.HideListOption();
            changePaymentCardButton.Hide();
            changePaymentCardButton.Focusable = false;
            contentButtonLayout.UpdateLayout();
        }
        #endregion

        #region Rendering Logic
        /// <summary>
        /// The order is required. Each Render* method returns early when its widget already exists,
        /// and the containers must be built after the children they add: noItemText before
        /// noItemLayout, and the text tile, divider and buttons before the layouts that hold them.
        /// The height starts at HISTORY_ITEM_H until UpdateTileRender picks one per item type.
        /// </summary>
        private void RenderMainLayout()
        {
            BillingLogger.Start();
            RenderNoItemText();
            RenderNoItemLayout();
            Add(noItemLayout);

            RenderTextTile();
            RenderSeparateLine();
            RenderChangePaymentCardButton();
            RenderCancelButton();
            RenderContentButtonLayout();

            RenderContentLayout();
            Add(contentLayout);
            Focusable = true;
            LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Auto;
            UnitSizeHeight = OSDDefines.HISTORY_ITEM_H;
            MinimumUnitSize = new UnitSize(1, 1);

            lastFocusObj = textTile;
        }

        private void RenderNoItemText()
        {
            BillingLogger.Start();
            if (noItemText != null)
            {
                return;
            }
            noItemText = new BillingTextBox("C_TextBoxSingleLine_01");
            noItemText.Name = "NoItemText";
            noItemText.EnableMarkup = true;
            noItemText.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            noItemText.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            noItemText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            noItemText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            noItemText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            noItemText.PointSize = Constant.T28;
            noItemText.ThemeTextColorPreset = "CP_Info150";
        }

        private void RenderNoItemLayout()
        {
            BillingLogger.Start();
            if (noItemLayout != null)
            {
                return;
            }
            noItemLayout = new BillingLayout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            noItemLayout.Name = "NoItemLayout";
            noItemLayout.UnitPosition = new UnitPosition(0, 0);
            noItemLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterHorizontal;
            noItemLayout.Add(noItemText);
        }

        /// <summary>
        /// The text tile itself is not focusable and never moves focus on its own; the outer tile
        /// decides when SetFocus is called on it. Its check-box padding is set only when that
        /// element exists.
        /// </summary>
        private void RenderTextTile()
        {
            BillingLogger.Start();
            if (textTile != null)
            {
                return;
            }
            textTile = new BillingTextTileTripleLine("C_TextTileTripleLine_01");
            textTile.Name = "TextTile";
            textTile.Focusable = false;
            textTile.ImageBoxVisibility = false;
            textTile.DefaultFocusMotionEnabled = false;
            textTile.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Squeeze;
            textTile.LayoutParam.Weight = 13;
            textTile.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            textTile.Execute += OnTextTileExecute;
            Tizen.TV.FLUX.Component.Layout checkBoxLayout = textTile.GetElement("CheckBoxLayout") as Tizen.TV.FLUX.Component.Layout;
            if (checkBoxLayout != null)
            {
                checkBoxLayout.LayoutParam.Padding.Left = OSDDefines.TEXT_TILE_LEFT_OR_RIGHT_PADDING;
                checkBoxLayout.LayoutParam.Padding.Right = OSDDefines.TEXT_TILE_LEFT_OR_RIGHT_PADDING;
            }

            cardImage = new BillingImageBox();
            cardImage.Name = "CardImage";
            cardImage.ParentOrigin = ParentOrigin.Center;
            cardImage.PivotPoint = PivotPoint.Center;
            cardImage.PositionUsesPivotPoint = true;

            // The component area starts at 7×4 units and fits its width to the card image, which
            // is centred inside it. BindPayMethod and UpdateCardImage resize it later.
            textTile.ComponentAreaUnitSize = new UnitSize(7, 4);
            imageAddtion = textTile.GetElement("ComponentArea") as Tizen.TV.FLUX.Component.Component;
            if(null != imageAddtion)
            {
                imageAddtion.Name = "ImageAddtion";
                imageAddtion.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildren;
                imageAddtion.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
                imageAddtion.Add(cardImage);
            }
            textTile.UpdateLayout();
        }

        private void RenderSeparateLine()
        {
            BillingLogger.Start();
            if (separateLine != null)
            {
                return;
            }
            separateLine = new BillingDivider("DividerH") { Name = "SeparateDivider" };
            separateLine.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            separateLine.UnitSizeHeight = 1;
            separateLine.MinimumUnitSize = new UnitSize(1, 1);
        }

        /// <summary>
        /// Starts hidden and unfocusable. The option list wraps at three items of height 10, and
        /// all four dropdown events are unsubscribed again on explicit Dispose.
        /// </summary>
        private void RenderChangePaymentCardButton()
        {
            BillingLogger.Start();
            if (changePaymentCardButton != null)
            {
                return;
            }
            changePaymentCardButton = new BillingDropdown("C_ButtonDropdown_01");
            changePaymentCardButton.Focusable = false;
            changePaymentCardButton.Name = "ChangePaymentCardButton";
            changePaymentCardButton.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CAMAR_CHANGE_PAY_CARD");
            changePaymentCardButton.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            changePaymentCardButton.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Auto;
            changePaymentCardButton.UnitSizeHeight = OSDDefines.COMMON_TILE_BUTTON_H;
            changePaymentCardButton.ListOptionMaxWrapItemNum = 3;
            changePaymentCardButton.ListOptionItemHeight = 10;
            changePaymentCardButton.Hide();
            changePaymentCardButton.ClickedEvent += OnChangePaymentCardButton_ClickedEvent;
            changePaymentCardButton.ListOptionHideEvent += OnListOption_HideEvent;
            changePaymentCardButton.MouseClickListOptionHideEvent += OnMouseClick_ListOptionHideEvent;
            changePaymentCardButton.ItemClickEvent += OnChangePaymentCardButton_ItemClickEvent;
        }

        /// <summary>
        /// The label stays empty until BindItemData chooses unsubscribe or refund; the button is
        /// capped at 55×9 units.
        /// </summary>
        private void RenderCancelButton()
        {
            BillingLogger.Start();
            if (cancelButton != null)
            {
                return;
            }
            cancelButton = new BillingButtonText("C_ButtonBasicText_01");
            cancelButton.Focusable = false;
            cancelButton.Name = "CancelButton";
            cancelButton.Text = "";
            cancelButton.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            cancelButton.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Auto;
            cancelButton.UnitSizeHeight = OSDDefines.COMMON_TILE_BUTTON_H;
            cancelButton.MaximumUnitSize = new UnitSize(55, 9);
            cancelButton.Hide();
            cancelButton.ClickedEvent += OnCancelButton_ClickedEvent;
        }

        /// <summary>
        /// The dropdown is added before the cancel button, which matches the left-to-right order
        /// the key handler steps through. The row's touch handler and the gesture detector both
        /// attach here.
        /// </summary>
        private void RenderContentButtonLayout()
        {
            BillingLogger.Start();
            if (contentButtonLayout != null)
            {
                return;
            }
            contentButtonLayout = new BillingLayout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            contentButtonLayout.Name = "ContentButtonLayout";
            contentButtonLayout.UnitPosition = new UnitPosition(0, 0);
            contentButtonLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterHorizontal;
            contentButtonLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Squeeze;
            contentButtonLayout.LayoutParam.Weight = 55;
            contentButtonLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            contentButtonLayout.LayoutParam.ItemGap = 1;
            contentButtonLayout.ClippingMode = Tizen.NUI.ClippingModeType.Disabled;

            contentButtonLayout.TouchEvent += ButtonLayout_OnTouchEvent;
            contentButtonLayout.Add(changePaymentCardButton);
            contentButtonLayout.Add(cancelButton);

            tapGestureDetector = new Tizen.NUI.TapGestureDetector();
		    tapGestureDetector.Attach(contentButtonLayout);
        }

        /// <summary>
        /// Builds the outer vertical layout with 2-unit side padding and a gap of 3 between the
        /// main row and the button row. The main row takes weight 114 against the button row's 55.
        /// </summary>
        private void RenderContentLayout()
        {
            BillingLogger.Start();
            if (contentLayout != null)
			{
				return;
			}
            
			contentLayout = new BillingLayout(Tizen.TV.FLUX.Component.LayoutTypes.Vertical);
            contentLayout.Name = "ContentLayout";
            contentLayout.UnitPosition = new UnitPosition(0, 0);
			contentLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterVertical;
            contentLayout.LayoutParam.Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.Expanding;
            contentLayout.LayoutParam.Padding.Top = 0;
            contentLayout.LayoutParam.Padding.Left = 2;
            contentLayout.LayoutParam.Padding.Right = 2;
			contentLayout.LayoutParam.ItemGap = 3;

            contentMainLayout = new BillingLayout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            contentMainLayout.Name = "ContentMainLayout";
            contentMainLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Squeeze;
            contentMainLayout.LayoutParam.Weight = 114;
            contentMainLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            contentMainLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterVertical;
            contentMainLayout.LayoutParam.Padding.Top = 0;
            contentMainLayout.LayoutParam.ItemGap = 0;

            contentMainUpLayout = new BillingLayout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            contentMainUpLayout.Name = "ContentMainUpLayout";
            contentMainUpLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            contentMainUpLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Auto;
            contentMainUpLayout.UnitSizeHeight = 1;
            contentMainUpLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.Top;

            contentLayout.Add(contentMainLayout);
            contentLayout.Add(contentButtonLayout);

            contentMainLayout.Add(contentMainUpLayout);
            contentMainLayout.Add(textTile);

            contentMainLayout.Add(separateLine);
        }
        #endregion

        #region System override
        /// <summary>
        /// Returns at once when already disposed. The tile's own key and focus handlers are removed
        /// for every dispose type. Child handlers, the image, the component area, both layout trees
        /// and the gesture detector are released only on explicit disposal. Both layouts are
        /// removed from the tile before DisposeAll.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info("Dispose");
            if (Disposed)
            {
                return;
            }
            this.KeyEvent -= Tile_OnKeyEvent;
            this.FocusGained -= Tile_FocusGained;
            this.FocusLost -= Tile_FocusLost;

            if (type == DisposeTypes.Explicit)
            {
                if (changePaymentCardButton != null)
                {
                    changePaymentCardButton.ItemClickEvent -= OnChangePaymentCardButton_ItemClickEvent;
                    changePaymentCardButton.ListOptionHideEvent -= OnListOption_HideEvent;
                    changePaymentCardButton.ClickedEvent -= OnChangePaymentCardButton_ClickedEvent;
                    changePaymentCardButton.MouseClickListOptionHideEvent -= OnMouseClick_ListOptionHideEvent;
                }
                if (cancelButton != null)
                {
                    cancelButton.ClickedEvent -= OnCancelButton_ClickedEvent;
                }
                if (contentButtonLayout != null)
                {
                    contentButtonLayout.TouchEvent -= ButtonLayout_OnTouchEvent;
                }
                if (cardImage != null)
                {
                    cardImage.Dispose();
                    cardImage = null;
                }
                if(null != imageAddtion)
                {
                    imageAddtion.Dispose();
                    imageAddtion = null;
                }
                if (textTile != null)
                {
                    textTile.Execute -= OnTextTileExecute;
                }
                if (contentLayout != null)
                {
                    Remove(contentLayout);
                    contentLayout.DisposeAll();
                    contentLayout = null;
                }
                if (noItemLayout != null)
                {
                    Remove(noItemLayout);
                    noItemLayout.DisposeAll();
                    noItemLayout = null;
                }
                if (tapGestureDetector != null)
                {
                    tapGestureDetector.DetachAll();
                    tapGestureDetector.Dispose();
                    tapGestureDetector = null;
                }
            }
            base.Dispose(type);
        }
        #endregion

        /// <summary>
        /// Joins title, date, price, payment text and line two, in that order, into the text spoken
        /// when focus returns to the text tile.
        /// </summary>
        public override string Tile_Tts()
        {
            BillingLogger.Start();
            return
                TtsUtil.ConcatTtsText(TtsUtil.ConcatTtsText(TtsUtil.ConcatTtsText(TtsUtil.ConcatTtsText(TtsUtil.ConcatTtsText("",textTile.MainText), textTile.SubText1_1), 
                textTile.SubText1_2), textTile.SubText1_3), textTile.SubText2_1);
        }

        /// <summary>
        /// Both values are divided by 8 before comparing. For a 1080-pixel window the limit is 135.
        /// A dropdown at Y 800 gives 100, and 100 + 47 = 147 &gt; 135, so the list opens upward. At
        /// Y 600 the value is 75, and 75 + 47 = 122, so it opens downward. A window without a size
        /// is treated as 1080 high.
        /// </summary>
        private void ChangeListOptionDirection()
        {
            BillingLogger.Start();
            int screen_height = (Tizen.NUI.Window.Instance.Size?.Height ?? 1080) / 8;
            int dropdownPostionY = (int)changePaymentCardButton.ScreenPosition.Y / 8;
            BillingLogger.Info($"screen_height= {screen_height}, dropdownPostionY={dropdownPostionY}");
            if (dropdownPostionY + 47 > screen_height)
            {
                changePaymentCardButton.IndicatorDirection = Tizen.TV.FLUX.Component.ButtonDropDown.IndicatorDirectionType.Up;
            }
            else
            {
                changePaymentCardButton.IndicatorDirection = Tizen.TV.FLUX.Component.ButtonDropDown.IndicatorDirectionType.Down;
            }
        }

        /// <summary>
        /// Consumes a touch-up on the button row only while the cancel button is hidden; every
        /// other touch returns false and continues to other handlers.
        /// </summary>
        private bool ButtonLayout_OnTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            PointStateType state = e.Touch.GetState(0);
            BillingLogger.Info($"state : {state}, cancelButton.Visibility: {cancelButton.Visibility}");
            if (state == PointStateType.Up && !cancelButton.Visibility)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless the item is paid by credit card, so the focus handlers can call it
        /// for every row. The generic default icon is tinted by focus state. The image and the
        /// tile's component area are both resized to the icon's natural width at a 24-pixel height,
        /// then the tile is relaid.
        /// </summary>
        private void UpdateCardImage(string cardType, bool isFocused = false)
        {
            BillingLogger.Start();
            if (viewModel.PaymethodType == PaymethodType.CREDIT_CARD)
            {
                string cardIcon = PaymethodReosurce.GetCardIconByType(cardType, isFocused);
                BillingLogger.Info("cardIcon: " + cardIcon);
                cardImage.ImageUrl(cardIcon);
                if (cardIcon == "card/default_24.svg")
                {
                    cardImage.ThemeColor["OverlayColor"].ColorChip = isFocused ? "CC_Basic290" : "CC_Basic190";
                }
                int cardImageSize = Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit((int)cardImage.NaturalSize.Width);
                textTile.ComponentAreaUnitSize = new UnitSize(cardImageSize, Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(24));
                cardImage.UnitSize = new UnitSize(cardImageSize, Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(24));
                textTile.UpdateLayout();
            }
        } 
    }
}
