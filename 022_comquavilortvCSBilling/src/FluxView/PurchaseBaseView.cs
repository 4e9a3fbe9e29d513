/*
 * Runs the purchase screen of the billing flow. It owns a BillingPurchaseViewModel keyed by this
 * view's ID, receives that model's results as EventMediator events, and handles the pay, redeem,
 * coupon, terms, payment-info and change-method controls. The first ShowView starts PaymentInit
 * behind a loading indicator; later coupon changes and network recovery go through
 * PrepareCalculate, and results return through the virtual On... hooks, which are empty here.
 * Pressing pay creates a PaymentGatewayView, and every outcome handler disposes it before acting.
 * PauseView and ResumeView close at most one transient layer per call before falling back to the
 * base behaviour.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.CSBilling.Core;
using Log = Tizen.Log;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using System.ComponentModel;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Abstract base for purchase screens. RenderMainLayout is empty here, and many control fields
    /// are read without null checks (UpdateView, PayButton_OnClickEvent, RestoreBenefitSelection),
    /// so they must be assigned before those members run.
    /// </summary>
    public abstract class PurchaseBaseView : FluxBaseView
    {
        /// <summary>
        /// Created in the constructor with this view's ID, which also scopes the mediator event
        /// names; disposed and set to null in _DestroyView.
        /// </summary>
        protected BillingPurchaseViewModel viewModel;
        protected String preSelectedCouponId = "";
        /// <summary>
        /// Holds the benefit code the user typed (upper-cased in SelectDone) or the coupon ID of
        /// the dropdown entry picked last; a dropdown selection clears it first.
        /// </summary>
        protected String userInputBenefitId = "";
        /// <summary>
        /// Picks the ShowView path: while true, a show hides the layout and restarts PaymentInit.
        /// Nothing in this class sets it to false.
        /// </summary>
        protected bool firstShow = true;
        /// <summary>
        /// Index of the chosen gift card, or -1 for none; choosing a coupon of type "3" or "4"
        /// resets it to -1.
        /// </summary>
        protected int GiftCradIndex = -1;

        /// <summary>
        /// Non-null once the layout has been built; OnNetworkTryConnectSuccess uses this to choose
        /// between a full PaymentInit and a recalculation.
        /// </summary>
        protected PurchaseRender render;
        protected BillingTextBox title;
        protected BillingTextBox subtitle1;
        protected BillingLayout productPriceLayout;
        protected BillingLayout freeTrialLayout;
        protected BillingLayout productPriceV1H2Layout;
        protected BillingLayout productPriceV1H3Layout;
        protected BillingLayout productPriceV2H1Layout;
        protected BillingImageBox paypalIcon;
        protected BillingDropdown couponDropdown;
        protected BillingButtonIcon redeemButton;        
        protected BillingTextBox itemTitle;
        protected BillingTextBox nextPaymentDate;
        protected BillingTextBox itemOriginalLabel;
        protected BillingTextBox itemOriginal;
        protected BillingTextBox itemCouponLabel;
        protected BillingTextBox itemCoupon;
        protected BillingTextBox itemTaxLabel;
        protected BillingTextBox itemTax;
        protected BillingTextBox itemFinalLabel;
        protected BillingTextBox itemFinal;
        protected BillingTextBox itemFreeTrial;
        protected Divider midlineImage;
        protected BillingTextBox disclaimerText;
        protected BillingTextBox wspDisclaimerLabel;
        protected BillingButtonText payButton;
        protected BillingButtonIcon chgMethodButton;
        protected BillingButtonIcon paymentInfoButton;
        protected BillingButtonIcon termButton;
        protected BillingEntryView imeView;
        /// <summary>
        /// Read by both popup-state properties below; both require it to be true.
        /// </summary>
        protected bool paymentInitFail = false;

        /// <summary>
        /// When set, the next ResumeView runs MinPriceLimited instead of its normal handling;
        /// MinPriceLimited clears it.
        /// </summary>
        protected bool showMinpriceLimitedPopup = false;

        /// <summary>
        /// True only while a popup is open after a failed PayNow whose status marks a subscription
        /// that Quavilor Pay cannot pay, with Quavilor Pay selected.
        /// </summary>
        protected bool IsNotSupportSubscriptionWithKSPPopupShow
        {
            get
            {
                return popup != null &&                       // Popup exist.
                       PaymentManager.Instance.IsCurrentPayMethodKSP &&    // Selected Quavilor pay.
                       UIUtil.IsPaySubscriptionWithQuavilorPay(viewModel.Status) == true &&        // ErrorCode
                       paymentInitFail == true;                            // PayNow API Error.
            }
        }

        /// <summary>
        /// True only while a popup is open after a failed PayNow whose status UIUtil reports as an
        /// invalid ZIP code; unlike the property above, it does not check the selected pay method.
        /// </summary>
        protected bool IsInvalidZipCodeWithPPPopupShow
        {
            get
            {
                return popup != null &&                   // Popup exist.
                       paymentInitFail == true &&                          // PayNow API Error.
                       UIUtil.IsInvalidZipCodeWithPP(viewModel.Status) == true;  // ErrorCode
            }
        }

        /// <summary>
        /// Supplies the pay method ID used to open the ZIP-code popup and to store the corrected
        /// ZIP code on the matching credit card.
        /// </summary>
        protected BillingPayMethodInfo currentPayMethodInfo = null;

        /// <summary>
        /// Non-null exactly while the ZIP-code popup is shown; OnZipCodeInvalid uses it to avoid
        /// opening a second one.
        /// </summary>
        protected EditZIPCodePopup editZIPCodePopup = null;

        protected _EventHandler CalculateDataReadyHandler = null;
        /// <summary>
        /// At most one gateway exists at a time: PayButton_OnClickEvent returns early while it is
        /// set, and DisposePaymentGatewayView detaches its five handlers and sets it back to null.
        /// </summary>
        private PaymentGatewayView paymentGatewayView = null;

        /// <summary>
        /// Mediator hooks: SetEventMediator binds these virtual methods to this view's events, so
        /// an override gets called without registering again.
        /// </summary>
        protected virtual void OnDrawFoundationUI(object o)
        {
        }

        protected virtual void OnRegisterBenefitDataReady(object obj)
        {
        }

        protected virtual void OnPurchaseInitDataReadyFail(object obj)
        {
        }

        protected virtual void OnPurchaseCalculateDataReady(object o)
        {
        }

        protected virtual void OnCalculateDataInitialReady(object obj)
        {
        }

        /// <summary>
        /// The view model must exist before SetEventMediator runs, because both use this.viewID to
        /// build matching event names.
        /// </summary>
        protected PurchaseBaseView()
        {
            BillingLogger.Info("ID: " + this.viewID);
            this.viewModel = new BillingPurchaseViewModel(this.viewID);

            SetEventMediator();
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // Parameter1 may be absent; the null-conditional chain then leaves PaymethodID null
            // and does not throw.
            viewModel.PaymethodID = navigateInfo?.Parameter1?.ToString();
            BillingLogger.Info("viewModel.PaymethodID: " + viewModel.PaymethodID);
        }

        /// <summary>
        /// Removes the mediator subscriptions before the view model is disposed and set to null, so
        /// the mediator stops calling into this view once viewModel is gone.
        /// </summary>
        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            UnSetEventMediator();
            viewModel.Dispose();
            viewModel = null;

            DisposeIME();
            DisposePaymentGatewayView();
            DestroyMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();

            // First show: the layout stays hidden and loading plays while PaymentInit fetches
            // data. Later shows redraw from existing data, announce the screen through TTS and
            // restore focus.
            if (firstShow == true)
            {
                HideMainLayout();
                PlayLoading();

                viewModel.PaymentInit();
            }
            else
            {
                UpdateView();
                ShowMainLayout();

                String ttsStr = TtsPrepareFirstEnterText();
                TtsSetFirstEnterText(ttsStr);

                FocusManager.Instance.SetCurrentFocusView(this.lastFocusObj);
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        /// <summary>
        /// Each call closes at most one layer, checked in this order: running loading (nothing is
        /// done), payment gateway, open coupon list, coupon-code IME, payment error popups,
        /// ZIP-code popup. Only when none apply does base.PauseView run.
        /// </summary>
        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();

            // While loading plays the pause is ignored, so a request in flight is not interrupted.
            if (null != loading)
            {
                BillingLogger.Info("popup exist and loading is running!");
                return;
            }

            if (paymentGatewayView != null)
            {
                // Focus returns to the pay button once the gateway is gone or resumes.
                lastFocusObj = this.payButton;

                bool IsQuavilorPay = viewModel.IsNeedToPayByQuavilorPay;
                BillingLogger.Info($"IsQuavilorPay= {IsQuavilorPay}");

                // With Quavilor Pay the gateway stays alive and gets the pause forwarded. With any
                // other method it is torn down, so a later press of pay builds a new one.
                if (IsQuavilorPay)
                {
                    paymentGatewayView.PauseView();
                    return;
                }
                else
                {
                    DisposePaymentGatewayView();
                    return;
                }
            }

            // An open coupon list is closed, and the focus record points back at the dropdown.
            if (null != couponDropdown)
            {
                if (couponDropdown.IsListOptionShow())
                {
                    lastFocusObj = (View)couponDropdown;
                    couponDropdown.HideListOption();
                    return;
                }
            }

            if (imeView != null)
            {
                DisposeIME();
                return;
            }

            // Either error popup means the current pay method cannot finish this purchase, so the
            // popup is closed and the user is sent to the payment method view. ClearLevel 1 is set
            // on that navigation.
            if (IsNotSupportSubscriptionWithKSPPopupShow || IsInvalidZipCodeWithPPPopupShow)
            {
                if (IsNotSupportSubscriptionWithKSPPopupShow)
                {
                    BillingLogger.Info("Not Support KSP Method !!!");
                }
                else
                {
                    BillingLogger.Info("IsInvalidZipCodeWithPPPopupShow, go to paymethod view");
                }

                popup.HidePopup();
                popup = null;
                navigateInfo = new NavigateInfo();
                navigateInfo.ClearLevel = 1;
                navigateInfo.FromViewID = ".BillingPurchaseView";
                navigateInfo.ToViewID = ".BillingPaymentMethodView";

                Router.Instance.Navigate(navigateInfo);

                return;
            }

            // Closing the ZIP popup this way only hides it; payment is not started again, unlike
            // the popup's own Cancel button.
            if (editZIPCodePopup != null)
            {
                lastFocusObj = payButton;
                HideEditZipCodePopup();
                return;
            }

            BillingLogger.Start();
            base.PauseView();
        }

        public override void ResumeView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();

            // A pending minimum-price popup takes priority over every other resume step.
            if (showMinpriceLimitedPopup)
            {
                MinPriceLimited();
                return;
            }

            // Only a gateway in the viewModel.IsNeedToPayByQuavilorPay case receives the resume.
            // Any other gateway falls through to base.ResumeView, and it has already been disposed
            // by PauseView.
            if (paymentGatewayView != null)
            {
                bool IsQuavilorPay = viewModel.IsNeedToPayByQuavilorPay;
                BillingLogger.Info($"IsQuavilorPay= {IsQuavilorPay}");
                if (IsQuavilorPay)
                {
                    paymentGatewayView.ResumeView();
                    return;
                }
            }

            base.ResumeView();
        }

        /// <summary>
        /// Rotation can move the buttons, so tooltip arrow positions are recomputed before the base
        /// handling.
        /// </summary>
        public override void OnRotationChanged()
        {
            BillingLogger.Start();

            UpdateView();

            base.OnRotationChanged();
        }

        /// <summary>
        /// Repositions tooltip arrows. The redeem and terms buttons are always updated; the
        /// change-method and payment-info buttons only when visible.
        /// </summary>
        public override void UpdateView()
        {
            BillingLogger.Start();
            redeemButton.UpdateToolTipArrowImagePosition();

            if (this.chgMethodButton.Visibility == true)
            {
                chgMethodButton.UpdateToolTipArrowImagePosition();
            }

            if (this.paymentInfoButton.Visibility == true)
            {
                paymentInfoButton.UpdateToolTipArrowImagePosition();
            }

            termButton.UpdateToolTipArrowImagePosition();
        }

        protected override void RenderMainLayout()
        {
        }

        /// <summary>
        /// Detaches every click handler that layout code attached, then removes and disposes
        /// render. Removing with a new delegate works because C# delegates compare equal when
        /// target and method match.
        /// </summary>
        protected override void DestroyMainLayout()
        {
            if (couponDropdown != null)
            {
                couponDropdown.ItemClickEvent -= new EventHandler<Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs>(CouponDropdown_OnItemSelectedEvent);
            }

            if (redeemButton != null)
            {
                redeemButton.ClickedEvent -= new EventHandler<OnButtonClickEventArgs>(RedeemButton_OnClickEvent);            
            }

            if (payButton != null)
            {
                payButton.ClickedEvent -= new EventHandler<OnButtonClickEventArgs>(PayButton_OnClickEvent);
            }

            if (chgMethodButton != null)
            {
                chgMethodButton.ClickedEvent -= new EventHandler<OnButtonClickEventArgs>(ChgMethodButton_OnClickEvent);
            }

            if (paymentInfoButton != null)
            {
                paymentInfoButton.ClickedEvent -= new EventHandler<OnButtonClickEventArgs>(PaymentInfoButton_OnClickEvent);
            }

            if (termButton != null)
            {
                termButton.ClickedEvent -= new EventHandler<OnButtonClickEventArgs>(TermButton_OnClickEvent);
            }

            if (render != null)
            {
                // render is taken out of mainLayout before Dispose, so the layout holds no
                // disposed child.
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        /// <summary>
        /// Before the network error popup shows, any running payment gateway is closed. A coupon
        /// choice whose calculation did not finish is rolled back to the last confirmed one.
        /// </summary>
        public override void PrepareBeforeShowNetworkErorrPopup()
        {
            BillingLogger.Start();
            DisposePaymentGatewayView();

            if (null != couponDropdown && couponDropdown.IsCouponIndexChanged)
            {
                RestoreBenefitSelection();
            }
        }

        public override void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start();

            // When the screen never finished rendering, loading restarts. With no render at all,
            // initialisation runs again from the start; otherwise only the price is recalculated.
            if (renderComplete == false)
            {
                PlayLoading();

                if (null == render)
                {
                    viewModel.PaymentInit();
                }
                else
                {
                    // get coupon and giftcard, these is selceted in paymentInit
                    this.PrepareCalculate(viewModel.MarkingCouponId, viewModel.MarkingGiftCardCode);
                }
            }
            else
            {
                // Once the screen has finished rendering, recovery is left to the base class.
                base.OnNetworkTryConnectSuccess();
            }
        }

        /// <summary>
        /// On key-down events from "detent_key_device", Left on the pay button moves focus to the
        /// redeem button and Right on the redeem button moves it back. The key is consumed in those
        /// two cases; every other key goes to the base handler.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info("key state: " + e.Key.State.ToString() + ", key name: " + e.Key.KeyPressedName.ToString());

            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                if (e.Key.KeyPressedName == "Left" && FocusManager.Instance.GetCurrentFocusView() == payButton)
                {
                    FocusManager.Instance.SetCurrentFocusView(redeemButton);
                    return true;
                }
                else if (e.Key.KeyPressedName == "Right" && FocusManager.Instance.GetCurrentFocusView() == redeemButton)
                {
                    FocusManager.Instance.SetCurrentFocusView(payButton);
                    return true;
                }
            }

            return base.OnKeyEvent(source, e);
        }

        /// <summary>
        /// Asks the view model to recalculate the price for a coupon given by ID. Without product
        /// details no calculation is possible, so the failure popup shows at once. Loading is
        /// skipped on first show because ShowView has already started it.
        /// </summary>
        protected void PrepareCalculate(String CouponId, String GiftCardId)
        {
            BillingLogger.Info("CouponId = " + CouponId + ", GiftCardId = " + GiftCardId);

            if (viewModel.ProductDetails == null)
            {
                ShowCalculateAPIFail();
                return;
            }

            if (firstShow == false)
            {
                PlayLoading();
            }

            // An empty gift card list is passed to DoCalculate.
            List<PaymentGiftCard> gcList = new List<PaymentGiftCard>();
            viewModel.DoCalculate(CouponId, gcList);
        }

        /// <summary>
        /// Index-based overload used by dropdown changes and MinPriceLimited. Unlike the ID
        /// overload, it always starts loading. GiftCardIndex is only logged.
        /// </summary>
        protected void PrepareCalculate(int CouponIndex, int GiftCardIndex)
        {
            BillingLogger.Info("CouponId = " + CouponIndex + ", GiftCardId = " + GiftCardIndex);

            if (viewModel.ProductDetails == null)
            {
                ShowCalculateAPIFail();
                return;
            }

            PlayLoading();
            List<PaymentGiftCard> gcList = new List<PaymentGiftCard>();
            // Index -1 means "no coupon" and maps to an empty ID; for example, index 2 maps to
            // CouponList[2].CouponId, and a null list or entry gives a null ID.
            String couponId = CouponIndex != -1 ? viewModel.CouponList?[CouponIndex]?.CouponId : "";
            viewModel.DoCalculate(couponId, gcList);
        }

        /// <summary>
        /// The KPI log is sent on every press, even when the guard below finds a gateway already
        /// running and returns.
        /// </summary>
        protected void PayButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            lastFocusObj = this.payButton;
            FocusManager.Instance.ClearFocus();

            SetKPILogs();

            if (paymentGatewayView != null)
            {
                return;
            }

            // All five gateway events are subscribed here and removed together in
            // DisposePaymentGatewayView; each handler disposes the gateway before it does anything
            // else.
            paymentGatewayView = new PaymentGatewayView();
            paymentGatewayView.CancelOrFailEvent += OnPaymentCancelOrFailEvent;
            paymentGatewayView.SuccessEvent += OnPaymentSuccessEvent;
            paymentGatewayView.NavigateToQRForSetupPINPageEvent += OnNavigateToQRForSetupPINPageEvent;
            paymentGatewayView.NavigateToPaymentVerificationPageEvent += OnNavigateToPaymentVerificationPageEvent;
            paymentGatewayView.ZipCodeInvalid += OnZipCodeInvalid;

            // Requires couponDropdown to be set; its RealListIndex (-1 for none) and the gift card
            // index tell the gateway which benefits apply.
            paymentGatewayView.Show(couponDropdown.RealListIndex, GiftCradIndex, viewModel);
        }

        /// <summary>
        /// Opens the coupon-code entry view. Its Done and Cancel events end in SelectDone or
        /// SelectCancel, and both call DisposeIME. While imeView is set, PauseView closes it before
        /// any other pause handling.
        /// </summary>
        protected void RedeemButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();

            lastFocusObj = this.redeemButton;
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_CHANGE_VOUCHERBUTTON_S);

            String message = CommonReosurce.GetTextResource("TV_SID_BILLING_ENTER_COUPON_CODE", null);
            imeView = new BillingEntryView(BillingImeType.eImeNormalCoupon);
            imeView.SelectCancelAndPressReturnKeyEvent += SelectCancel;
            imeView.SelectDoneBtnEvent += SelectDone;
            imeView.RenderView(message, 50, "", "");
        }

        protected void TermButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_TERMS_BUTTON_NOTIFICATION);

            lastFocusObj = this.termButton;
            FocusManager.Instance.ClearFocus();

            BillingTermsPopup termsPopup = new BillingTermsPopup();
            // If the terms popup cannot be shown, a generic error popup is shown instead; its back
            // event only hides it and restores focus.
            if (false == termsPopup.ShowPopup())
            {
                ShowPopup(CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR", null), CommonReosurce.GetTextResource("COM_TV_SID_TRY_AGAIN_LATER", null),
                          CommonReosurce.GetTextResource("COM_TV_SID_OK", null), FeedbackReturnMode.eBack, true, "Y");
                popup.PopupBackEvent += TermsErrorPopup_OnBackEvent;
            }
        }

        /// <summary>
        /// lastFocusObj is recorded before leaving so focus can be restored on this button when the
        /// view shows again.
        /// </summary>
        protected void PaymentInfoButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();

            this.lastFocusObj = this.paymentInfoButton;

            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.FromViewID = ".BillingPurchaseView";
            navigateInfo.ToViewID = ".BillingManagementView";

            Router.Instance.Navigate(navigateInfo);

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_PAYMENT_INFORMATION_BUTTON_CLICKED);
        }

        protected void ChgMethodButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();

            this.lastFocusObj = this.chgMethodButton;

            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.FromViewID = ".BillingPurchaseView";
            navigateInfo.ToViewID = ".BillingPaymentMethodView";

            Router.Instance.Navigate(navigateInfo);

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_CHANGE_PAYMENT_METHOD_BUTTON_S);
        }

        /// <summary>
        /// Handles a coupon picked in the dropdown. A RealListIndex below 0 means "no coupon",
        /// which leaves userInputBenefitId empty. Picking a coupon of type "3" or "4" also resets
        /// the gift card index to -1. The price is then recalculated with benefit type "C".
        /// </summary>
        protected void CouponDropdown_OnItemSelectedEvent(object source, Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs e)
        {
            BillingLogger.Info("RealListIndex = " + couponDropdown.RealListIndex.ToString());

            int index = couponDropdown.RealListIndex;
            userInputBenefitId = ""; // if coupon is selected, set user input coupon as empty.
            if (0 <= index)
            {
                if (viewModel.CouponList?[index]?.CouponType == "3" || viewModel.CouponList?[index]?.CouponType == "4")
                { // if gift card is selected, initialize index.
                    GiftCradIndex = -1;
                }
                userInputBenefitId = viewModel.GetCouponId(index);
            }

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_DISCOUNT_BENEFIT_SELECT_BOX_S);

            lastFocusObj = (View)couponDropdown;
            viewModel.BenefitType = "C";
            PrepareCalculate(couponDropdown.RealListIndex, GiftCradIndex);
        }

        /// <summary>
        /// Shown when the price cannot be calculated. It stops loading and rolls the dropdown back
        /// before opening a popup with the view model's result title, message, return mode and
        /// title flag.
        /// </summary>
        protected void ShowCalculateAPIFail()
        {
            BillingLogger.Start();
            StopLoading();

            RestoreBenefitSelection();
            ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                      viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
            popup.PopupBackEvent += RequestCalculateFailedPopup_OnBackEvent;
        }

        /// <summary>
        /// Sets the dropdown's real index back to its PreSelectedIndex, then syncs the displayed
        /// item.
        /// </summary>
        protected void RestoreBenefitSelection()
        {
            BillingLogger.Start();

            // restore coupon selection if price api is fail
            couponDropdown.RealListIndex = couponDropdown.PreSelectedIndex;
            UpdateBenefitDropdownUI();
        }

        /// <summary>
        /// Runs from ResumeView when showMinpriceLimitedPopup is set. It closes the popup without
        /// moving focus, clears the flag so this runs once, restores the last coupon and
        /// recalculates with it.
        /// </summary>
        protected void MinPriceLimited()
        {
            BillingLogger.Start();
            HidePopup(isSetFocus: false);

            showMinpriceLimitedPopup = false;

            RestoreBenefitSelection();
            PrepareCalculate(couponDropdown.RealListIndex, GiftCradIndex);
        }        

        /// <summary>
        /// The dropdown shows a "no coupon" entry at position 0, so each real index is shifted by
        /// one: real index -1 shows item 0, real index 0 shows item 1. With no coupons the
        /// selection is left as it is.
        /// </summary>
        protected void UpdateBenefitDropdownUI()
        {
            if (viewModel.CouponCount > 0)
            {
                couponDropdown.SelectedListItemIndex = couponDropdown.RealListIndex + 1; // Item 0 is No Coupon
            }
        }

        /// <summary>
        /// Builds the text read on entering the screen, in this order: title, subtitle, item title,
        /// next payment date, second disclaimer, original price label and value, free trial,
        /// coupon, tax, total label, total value, final disclaimer. Empty text and hidden lines are
        /// skipped.
        /// </summary>
        protected String TtsPrepareFirstEnterText()
        {
            BillingLogger.Start();

            String str = "";
            str = TtsUtil.ConcatTtsText(str, title.Text);
            str = TtsUtil.ConcatTtsText(str, subtitle1.Text);
            str = TtsUtil.ConcatTtsText(str, itemTitle.Text);
            if ("" != nextPaymentDate.Text)
            {
                str = TtsUtil.ConcatTtsText(str, nextPaymentDate.Text);
            }
            if ("" != wspDisclaimerLabel.Text)
            {
                str = TtsUtil.ConcatTtsText(str, wspDisclaimerLabel.Text);
            }

            str = TtsUtil.ConcatTtsText(str, itemOriginalLabel.Text);
            str = TtsUtil.ConcatTtsText(str, itemOriginal.Text);

            if (itemFreeTrial.Visibility) //Free Trial
            {
                str = TtsUtil.ConcatTtsText(str, itemFreeTrial.Text);
            }

            if (itemCoupon.Visibility) //Coupon
            {
                str = TtsUtil.ConcatTtsText(str, itemCouponLabel.Text);
                str = TtsUtil.ConcatTtsText(str, itemCoupon.Text);
            }

            if (itemTax.Visibility) //Tax
            {
                str = TtsUtil.ConcatTtsText(str, itemTaxLabel.Text);
                str = TtsUtil.ConcatTtsText(str, itemTax.Text);
            }

            if (itemFinalLabel.Visibility) //Total
            {
                str = TtsUtil.ConcatTtsText(str, itemFinalLabel.Text);
            }

            if (itemFinal.Visibility) //Total Price
            {
                str = TtsUtil.ConcatTtsText(str, itemFinal.Text);
            }

            if ("" != disclaimerText.Text)
            {
                str = TtsUtil.ConcatTtsText(str, disclaimerText.Text);
            }

            return str;
        }

        /// <summary>
        /// Records the purchase-button KPI. The coupon code is set only when a coupon is selected
        /// (index not -1). The change flag is set only when the view model reports that the benefit
        /// selection changed.
        /// </summary>
        void SetKPILogs()
        {
            BillingLogger.Start();

            string selectedCouponId = "";
            if (couponDropdown.RealListIndex != -1)
            {
                selectedCouponId = viewModel.getSelectedCouponId(couponDropdown.RealListIndex);
                BillingKPILog.Instance.SetSelectedCouponCode(selectedCouponId);
            }
            if (viewModel.getIsBenefitSelectionChanged("", selectedCouponId))
            {
                BillingKPILog.Instance.SetChangeFlag(true);
            }

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_PURCHASE_BUTTON_1_NOTIFICATION);
        }

        /// <summary>
        /// Handles every result of the ZIP-code popup. Processing only starts loading. Success
        /// saves the new ZIP on the current pay method's card and restarts payment.
        /// ZipcodeUnavailable keeps the popup open and asks again. APIUnavailable swaps in an error
        /// popup. Any other result closes the popup and restarts payment.
        /// </summary>
        void ZIPCode_OnButtonClickEvent(object o, EditZIPCodePopupPopupBackEventArgs e)
        {
            BillingLogger.Info(" BackType = " + e.BackType.ToString());

            if (e.BackType == EditZIPCodePopupPopupBackEventType.Processing)
            {
                PlayLoading();
                return;
            }

            if (e.BackType == EditZIPCodePopupPopupBackEventType.Success)
            {
                StopLoading();

                HideEditZipCodePopup();

                // Stored on the card before PaymentInit runs again, so the retry uses the
                // corrected ZIP code.
                PaymentManager.Instance.GetCreditCardBy(currentPayMethodInfo?.PaymethodID).CCZipCode = e.ZipCode.ToString();
                DoPaymentInitAgain();
            }
            else if (e.BackType == EditZIPCodePopupPopupBackEventType.ZipcodeUnavailable)
            {
                StopLoading();

                // The popup stays open in this case: only its label changes, and focus goes back
                // to its input field so the user can retype.
                editZIPCodePopup.ChangeInputFieldLabelText(CommonReosurce.GetTextResource("TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED", null));
                FocusManager.Instance.SetCurrentFocusView(editZIPCodePopup.ZipCodeInputField);
            }
            else if (e.BackType == EditZIPCodePopupPopupBackEventType.APIUnavailable)
            {
                StopLoading();

                HideEditZipCodePopup();

                // The back behaviour of the error popup comes from the API status; its back
                // handler then retries payment initialisation.
                int popupBackReturnMode = FeedbackReturnModeManager.GetFeedbackReturnCode(e.Status);
                ShowPopup(e.FailTitle, e.FailMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK", null), popupBackReturnMode, true, "Y");
                popup.PopupBackEvent += UpdateZipcodeError_OnBackEvent;
            }
            else // Cancel
            {
                HideEditZipCodePopup();
                DoPaymentInitAgain();
            }
        }

        /// <summary>
        /// The handler is detached before hiding, so this view gets no more events from the popup.
        /// The field is nulled so OnZipCodeInvalid and PauseView treat the popup as closed.
        /// </summary>
        private void HideEditZipCodePopup()
        {
            BillingLogger.Start();

            editZIPCodePopup.PopupBackEvent -= ZIPCode_OnButtonClickEvent;
            editZIPCodePopup.HidePopup();
            editZIPCodePopup = null;
        }

        /// <summary>
        /// Starts payment initialisation again with focus set to return to the pay button; the
        /// outcome comes back through the mediator hooks.
        /// </summary>
        private void DoPaymentInitAgain()
        {
            lastFocusObj = payButton;

            PlayLoading();
            viewModel.PaymentInit();
        }

        void UpdateZipcodeError_OnBackEvent(object sender, PopupBackEventArgs e)
        {
            BillingLogger.Start();

            HidePopup(isSetFocus: false);

            DoPaymentInitAgain();
        }

        /// <summary>
        /// On cancel or failure the gateway is dropped and focus goes straight back to the pay
        /// button, so pressing pay again builds a new gateway.
        /// </summary>
        private void OnPaymentCancelOrFailEvent(object sender, EventArgs e)
        {
            DisposePaymentGatewayView();

            FocusManager.Instance.SetCurrentFocusView(payButton);
        }

        private void OnPaymentSuccessEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");

            DisposePaymentGatewayView();
            // Pay state is reset to eUnknown before leaving for the completion page.
            PaymentManager.Instance.PayState = PaymentState.eUnknown;
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_PURCHASE_COMPLETE_S);
            MoveToPurchaseDonePage();
        }

        private void OnNavigateToQRForSetupPINPageEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");

            DisposePaymentGatewayView();
            lastFocusObj = payButton;

            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.FromViewID = ".BillingPurchaseView";
            navigateInfo.ToViewID = ".BillingQRForSetupPINView";

            Router.Instance.Navigate(navigateInfo);
        }

        /// <summary>
        /// The verification view receives a list whose positions are fixed: 0 the coupon index, 1
        /// its coupon ID, 2 the product details, 3 the invoice ID, 4 the analytics model.
        /// Reordering it changes what each position holds.
        /// </summary>
        private void OnNavigateToPaymentVerificationPageEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");
            DisposePaymentGatewayView();

            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.FromViewID = ".BillingPurchaseView";
            navigateInfo.ToViewID = ".BillingPaymentVerificationView";

            List<object> parameters = new List<object>();
            parameters.Add(couponDropdown.RealListIndex);
            parameters.Add(viewModel.GetCouponId(couponDropdown.RealListIndex));
            parameters.Add(viewModel.ProductDetails);
            parameters.Add(viewModel.InvoiceId);
            parameters.Add(GetGAEcommerce3RdStepModel());

            navigateInfo.Parameter1 = parameters;

            Router.Instance.Navigate(navigateInfo);
        }

        private void SelectDone(object obj, SelectDoneBtnEventArgs e)
        {
            BillingLogger.Info("Select done: " + e.InputString);

            // Typed codes are upper-cased with the invariant culture, so "ab12" is registered as
            // "AB12" in every locale.
            userInputBenefitId = e.InputString.ToUpperInvariant();
            DisposeIME();

            BillingKPILog.Instance.SetFieldPopulated(string.IsNullOrEmpty(userInputBenefitId) ? false : true);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_VOUCHER_CODE_PANEL_DONE_BUTTON_S);

            // An empty entry only restores focus; no registration request or loading starts.
            if (string.IsNullOrEmpty(userInputBenefitId))
            {
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                return;
            }

            PlayLoading();

            // The registration result arrives through the EVENT_REGISTER_BENEFIT_DATA_READY hook.
            viewModel.RegisterPaymentBenefit(userInputBenefitId);
        }

        private void SelectCancel(object obj, SelectCancelAndPressReturnKeyEventArgs e)
        {
            BillingLogger.Start();
            DisposeIME();

            // The field-populated flag reflects userInputBenefitId as it stood before the panel
            // opened, because cancelling does not change it.
            BillingKPILog.Instance.SetFieldPopulated(string.IsNullOrEmpty(userInputBenefitId) ? false : true);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EVENT_CATEGORY_VOUCHER_CODE_PANEL_CANCEL_BUTTON_S);

            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        private void TermsErrorPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info("Button back: " + e.BackType);

            HidePopup(isSetFocus: true);
        }

        /// <summary>
        /// Raised by the gateway when the card's ZIP code is rejected. The gateway is closed and
        /// loading stopped, then a ZIP-code popup opens filled with the view model's failure texts
        /// and the card's current ZIP code, unless one is already showing.
        /// </summary>
        private void OnZipCodeInvalid(object sender, EventArgs e)
        {
            BillingLogger.Start();

            lastFocusObj = payButton;

            DisposePaymentGatewayView();
            StopLoading();

            if (editZIPCodePopup != null)
            {
                return;
            }

            editZIPCodePopup = new EditZIPCodePopup(currentPayMethodInfo?.PaymethodID);
            editZIPCodePopup.PopupBackEvent += ZIPCode_OnButtonClickEvent;

            string FailTitle = viewModel.ResultTitle;
            string FailMsg = viewModel.Result;
            string Heading = CommonReosurce.GetTextResource("COM_MAPP_SID_BILLING_CAFEB_ENTER_ZIP_THIS_CARD", null);
            editZIPCodePopup.ShowPopup(FailTitle, FailMsg, Heading, PaymentManager.Instance.GetCreditCardBy(currentPayMethodInfo?.PaymethodID).CCZipCode, OSDDefines.PAY_NOW_INVALID_ZIP_CODE_POPUP_H);
        }

        private void RequestCalculateFailedPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");

            HidePopup(isSetFocus: true);
        }

        /// <summary>
        /// Collects invoice and amount data for analytics. SelectCouponId is filled only when a
        /// coupon is selected; otherwise it keeps the model's default.
        /// </summary>
        private BillingGAEcommerce3RdStepModel GetGAEcommerce3RdStepModel()
        {
            BillingGAEcommerce3RdStepModel data = new BillingGAEcommerce3RdStepModel();
            data.InvoiceId = viewModel.InvoiceId;
            data.FinalAmount = viewModel.FinalAmount;
            data.FinalTaxAmount = viewModel.FinalTaxAmount;
            data.PriceSaved = viewModel.FinalSavingAmount;
            if (couponDropdown.RealListIndex != -1)
            {
                data.SelectCouponId = viewModel.CouponList?[couponDropdown.RealListIndex]?.CouponId;
            }
            return data;
        }

        /// <summary>
        /// Uses ClearLevel 1 like the error navigation in PauseView, and passes the invoice ID and
        /// analytics model as Parameter1 and Parameter2.
        /// </summary>
        private void MoveToPurchaseDonePage()
        {
            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.ClearLevel = 1;
            navigateInfo.FromViewID = ".BillingPurchaseView";
            navigateInfo.ToViewID = ".BillingPurchaseCompleteView";

            navigateInfo.Parameter1 = viewModel.InvoiceId;
            navigateInfo.Parameter2 = GetGAEcommerce3RdStepModel();

            Router.Instance.Navigate(navigateInfo);
        }

        /// <summary>
        /// Safe to call when no entry view exists. Handlers are removed before Dispose, and the
        /// field is nulled so PauseView's IME check fails afterwards.
        /// </summary>
        private void DisposeIME()
        {
            if (null != imeView)
            {
                imeView.SelectCancelAndPressReturnKeyEvent -= SelectCancel;
                imeView.SelectDoneBtnEvent -= SelectDone;
                imeView.Dispose();
                imeView = null;
            }
        }

        /// <summary>
        /// Every path that ends a payment attempt goes through here. A second call does nothing
        /// because the field is already null.
        /// </summary>
        private void DisposePaymentGatewayView() 
        {
            BillingLogger.Start();
            if (paymentGatewayView != null)
            {
                paymentGatewayView.CancelOrFailEvent -= OnPaymentCancelOrFailEvent;
                paymentGatewayView.SuccessEvent -= OnPaymentSuccessEvent;
                paymentGatewayView.NavigateToQRForSetupPINPageEvent -= OnNavigateToQRForSetupPINPageEvent;
                paymentGatewayView.NavigateToPaymentVerificationPageEvent -= OnNavigateToPaymentVerificationPageEvent;
                paymentGatewayView.ZipCodeInvalid -= OnZipCodeInvalid;

                paymentGatewayView.Dispose();
                paymentGatewayView = null;
            }
        }

        /// <summary>
        /// Event names combine a base name with this.viewID, so each view instance receives only
        /// the events of the view model created with the same ID.
        /// </summary>
        void SetEventMediator()
        {
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_INIT_DATA_READY_FAIL", this.viewID), OnPurchaseInitDataReadyFail);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_DRAW_FOUNDATION_UI", this.viewID), OnDrawFoundationUI);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_CALCULATE_DATA_READY", this.viewID), OnPurchaseCalculateDataReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_DATA_READY", this.viewID), OnRegisterBenefitDataReady);
        }

        /// <summary>
        /// Must use the same names and the same method groups as SetEventMediator so each removal
        /// matches its registration.
        /// </summary>
        void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_INIT_DATA_READY_FAIL", this.viewID), OnPurchaseInitDataReadyFail);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_DRAW_FOUNDATION_UI", this.viewID), OnDrawFoundationUI);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_CALCULATE_DATA_READY", this.viewID), OnPurchaseCalculateDataReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_DATA_READY", this.viewID), OnRegisterBenefitDataReady);
        }
    }
}
