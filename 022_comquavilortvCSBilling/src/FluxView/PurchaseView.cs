/*
 * Drives the purchase page of the billing flow. It builds the payment screen once, then redraws
 * prices, coupon selection, popups and focus as results come back from the view model. Every price
 * calculation result arrives through OnPurchaseCalculateDataReady and goes to whichever handler
 * SetCalculateDataReadyHandler last installed. That handler starts as OnCalculateDataInitialReady
 * and is swapped to OnCalculateDataReady only after a first successful calculation that keeps the
 * minimum price rule. Fields such as render, viewModel, couponDropdown, popup and lastFocusObj are
 * inherited from PurchaseBaseView and shared by all the handlers here.
 */
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using static com.quavilor.tv.CSBilling.Core.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Component = Tizen.TV.FLUX.Component.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class PurchaseView : PurchaseBaseView
    {
        /// <summary>
        /// Analytics helper built once in the constructor; it is only used by
        /// TrackPurchasePageLoadGAEvent, after the first successful calculation.
        /// </summary>
        private readonly BillingGASupportPage supportGA;

        public PurchaseView()
        {
            BillingLogger.Info("ID: " + viewID);
            supportGA = new BillingGASupportPage(
                "PAYMENT_Billing",
                "PAYMENT_Billing",
                "PAYMENT",
                "PAYSLCTCPN",
                BillingGAManager.GAEcommerceStep.PURCHASE);
            // Until a successful initial calculation swaps it, every calculation result is handled
            // as the initial one.
            SetCalculateDataReadyHandler(OnCalculateDataInitialReady);
        }

#region implement VIewBase interface method

        /// <summary>
        /// renderComplete is set only by a successful OnCalculateDataInitialReady, so calls before
        /// that build the screen and later calls only refresh the coupon list and selection.
        /// </summary>
        protected override void OnDrawFoundationUI(object o)
        {
            BillingLogger.Start();
            if (!renderComplete)
            {
                DrawFoundationScreen();
                return;
            }

            UpdateCouponDropdownList();
            UpdateIndexOfBenefitViaMarkingBenefitId();
        }

#endregion

#region implement BillingPurchaseBaseView interface method

        /// <summary>
        /// Status "100000" counts as a successful registration. Only a coupon (BenefitType "C")
        /// moves focus to the dropdown, logs success, shows a toast and asks for a recalculation
        /// with the marked coupon and gift card. Other benefit types only refresh the dropdown. On
        /// failure, focus goes back to the redeem button and the server's title and message are
        /// shown in a popup.
        /// </summary>
        protected override void OnRegisterBenefitDataReady(object obj)
        {
            BillingLogger.Info("viewModel.BenefitType = " + viewModel.BenefitType);
            StopLoading(false);
            if ("100000" == viewModel.Status)
            {
                UpdateCouponDropdownList();
                UpdateIndexOfBenefitViaMarkingBenefitId();

                if (viewModel.BenefitType == "C")
                {
                    lastFocusObj = couponDropdown;
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.REGISTER_COUPON_SUCCESS);
                    BillingToastPopup.Instance.ShowView(CommonReosurce.GetTextResource("TV_SID_BILLING_COUPON_REDEEMED_SUCCESS", null), true, "P_PopupToast_01");
                    PrepareCalculate(viewModel.MarkingCouponId, viewModel.MarkingGiftCardCode);
                }
            }
            else
            {
                lastFocusObj = redeemButton;
                string title = viewModel.ResultTitle;
                string message = viewModel.Result;
                BillingLogger.Info("status is not ok Register Benefit failed !!! title = " + title + ", message = " + message);
                BillingKPILog.Instance.SetPromoMsg(message);
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.REGISTER_COUPON_FAIL);
                ShowPopup(
                    title,
                    message,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                    viewModel.FeedbackReturnMode,
                    true,
                    viewModel.PopUpTitleYN);
                // The handler is attached to popup after ShowPopup. On close it records KPI data
                // and hides the popup, with no recalculation.
                popup.PopupBackEvent += RegisterBenefitFailedPopup_OnBackEvent;
            }
        }

        /// <summary>
        /// The status checks run in order, and the first match wins. The second-journey status
        /// skips any popup and returns straight to the payment method view. The subscription and
        /// zip code statuses show a popup whose close clears the pay method and navigates back. Any
        /// other status shows a popup whose close ends the billing process.
        /// </summary>
        protected override void OnPurchaseInitDataReadyFail(object obj)
        {
            BillingLogger.Info();
            paymentInitFail = true;
            StopLoading(false);
            if (UIUtil.IsPaySubscriptionWithQuavilorPaySecondJourney(viewModel.Status))
            {
                // ClearLevel 1 with these view IDs is the same navigation used by the popup
                // handlers that return to payment method selection.
                var naviInfo = new NavigateInfo()
                {
                    ClearLevel = 1,
                    FromViewID = ".BillingPreLaunchView",
                    ToViewID = ".BillingPaymentMethodView"
                };
                Router.Instance.Navigate(naviInfo);
            }
            else if (UIUtil.IsPaySubscriptionWithQuavilorPay(viewModel.Status))
            {
                ShowPopup(
                    viewModel.ResultTitle,
                    viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                    1,
                    true,
                    viewModel.PopUpTitleYN);
                popup.PopupBackEvent += PaySubscriptionWithQuavilorPay_PopupBackEvent;
            }
            else if (UIUtil.IsInvalidZipCodeWithPP(viewModel.Status))
            {
                ShowPopup(
                    viewModel.ResultTitle,
                    viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                    1,
                    true,
                    viewModel.PopUpTitleYN);
                popup.PopupBackEvent += InvalidZipCodeWithPP_PopupBackEvent;
            }
            else
            {
                ShowPopup(
                    viewModel.ResultTitle,
                    viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                    viewModel.FeedbackReturnMode,
                    true,
                    viewModel.PopUpTitleYN);
                popup.PopupBackEvent += PaymentInitFailed_PopupBackEvent;
            }
        }

        /// <summary>
        /// The handler that runs depends on the last SetCalculateDataReadyHandler call. It is the
        /// initial handler until the first clean result, and OnCalculateDataReady after that.
        /// </summary>
        protected override void OnPurchaseCalculateDataReady(object o)
        {
            BillingLogger.Start();
            CalculateDataReadyHandler.Invoke(null);
        }

        /// <summary>
        /// If the initial result breaks the minimum price rule, the previous benefit selection is
        /// restored and the calculation is requested again. The handler is left unchanged, so the
        /// next result comes back here. Otherwise the prices are drawn, the handler is swapped and
        /// the page load is tracked. Both success paths enable the four buttons and mark rendering
        /// complete. An API failure goes to CalculateDataInitialFail instead.
        /// </summary>
        protected override void OnCalculateDataInitialReady(object obj)
        {
            BillingLogger.Start();
            if (viewModel.IsAPIResponseSuccess)
            {
                if (viewModel.IsViolateMinimumPriceRule())
                {
                    RestoreBenefitSelection();
                    PrepareCalculate(viewModel.GetCouponId(couponDropdown.RealListIndex),
                        viewModel.GetGiftCardId(GiftCradIndex));
                }
                else
                {
                    UpdateUIBasedOnResultOfCalculation();
                    UpdateBenefitDropdownUI();
                    // Later results now go to OnCalculateDataReady. This branch is the only place
                    // that calls TrackPurchasePageLoadGAEvent, so the page load is tracked once
                    // per swap.
                    SetCalculateDataReadyHandler(OnCalculateDataReady);
                    TrackPurchasePageLoadGAEvent();
                }

                // The entered benefit id is cleared after each result. This way
                // ShowBestBenefitToastIfNeeded only compares against a code entered just before
                // that calculation.
                ClearUserInputBenefitType();
                payButton.Disabled = false;
                chgMethodButton.Disabled = false;
                paymentInfoButton.Disabled = false;
                termButton.Disabled = false;
                renderComplete = true;
            }
            else
            {
                CalculateDataInitialFail();
            }
        }

#endregion

        /// <summary>
        /// Setting the delegate to null before adding drops any earlier handler, so exactly one
        /// handler runs for each result instead of a growing chain.
        /// </summary>
        private void SetCalculateDataReadyHandler(_EventHandler eventHandler)
        {
            CalculateDataReadyHandler = null;
            CalculateDataReadyHandler += eventHandler;
        }

        /// <summary>
        /// Creates the render, copies its controls into the inherited fields and wires their
        /// events. The render is added to mainLayout and laid out before the coupon index is marked
        /// and the focus rules are set, because those steps use the placed controls.
        /// </summary>
        private void DrawFoundationScreen()
        {
            BillingLogger.Start();
            render = new PurchaseRender();
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            title = render.title;
            subtitle1 = render.subtitle1;
            paypalIcon = render.paypalIcon;
            couponDropdown = render.couponDropdown;
            redeemButton = render.redeemButton;

            itemTitle = render.itemTitle;
            nextPaymentDate = render.nextPaymentDate;
            disclaimerText = render.disclaimerText;
            itemOriginalLabel = render.itemOriginalLabel;
            itemOriginal = render.itemOriginal;
            itemCouponLabel = render.itemCouponLabel;
            itemCoupon = render.itemCoupon;
            itemTaxLabel = render.itemTaxLabel;
            itemTax = render.itemTax;
            itemFreeTrial = render.itemFreeTrial;
            itemFinalLabel = render.itemFinalLabel;
            itemFinal = render.itemFinal;
            wspDisclaimerLabel = render.wspDisclaimerLabel;
            midlineImage = render.middleDivider;

            payButton = render.payButton;
            chgMethodButton = render.chgMethodButton;
            paymentInfoButton = render.paymentInfoButton;
            termButton = render.termButton;
            freeTrialLayout = render.freeTrialLayout;
            productPriceLayout = render.productPriceLayout;
            productPriceV1H2Layout = render.productPriceV1H2Layout;
            productPriceV1H3Layout = render.productPriceV1H3Layout;
            productPriceV2H1Layout = render.productPriceV2H1Layout;
            KnoxLayout = render.KnoxLayout;

            title.EnableMarkup = true;
            // The page title comes from the pay method currently held by PaymentManager.
            currentPayMethodInfo = PaymentManager.Instance.CurrentPayMethodInfo;
            title.Text = currentPayMethodInfo.GetPurchasePageNewTitle();
            string userAccount = TVStatusGetter.Instance.GetSSOAccount();
            // The "{0}" placeholder in the text resource is replaced with the signed-in SSO
            // account.
            subtitle1.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_12",null).Replace("{0}", userAccount);

            // The icon is only shown when the current pay method string is "PP"; otherwise it
            // keeps the render's default state.
            if (PaymentManager.Instance.CurrentPayMethodStringDefine == "PP")
            {
                paypalIcon.Show();
            }

            couponDropdown.PrepareCouponData(viewModel);
            couponDropdown.ItemClickEvent += CouponDropdown_OnItemSelectedEvent;

            redeemButton.ClickedEvent += RedeemButton_OnClickEvent;

            itemTitle.Text = viewModel.ProductTitle;
            itemOriginal.Text = viewModel.V_OriginalPrice();

            // The change-method button is shown and wired only when the view model asks for it.
            // Otherwise it has no click handler.
            if (viewModel.IsNeedToDrawChangePaymethod)
            {
                chgMethodButton.Show();
                chgMethodButton.ClickedEvent += ChgMethodButton_OnClickEvent;
            }

            payButton.ClickedEvent += PayButton_OnClickEvent;
            paymentInfoButton.ClickedEvent += PaymentInfoButton_OnClickEvent;
            termButton.ClickedEvent += TermButton_OnClickEvent;

            mainLayout.Add(render);
            mainLayout.UpdateLayout();

            // Pay button is the default focus target. UpdateUIBasedOnResultOfCalculation restores
            // focus to lastFocusObj after each calculation.
            lastFocusObj = payButton;

            couponDropdown.SetCouponIndexViaMarkingCoupon(viewModel);
            SetFocusRule();
        }

        /// <summary>
        /// The null check skips the update when the screen has not been built yet. PreSelectedIndex
        /// is looked up from preSelectedCouponId, the id saved by UpdatePreselectedBenefit, so the
        /// previously applied coupon keeps its mark in the refreshed list.
        /// </summary>
        private void UpdateCouponDropdownList()
        {
            BillingLogger.Info();
            if (couponDropdown != null)
            {
                couponDropdown.UpdateCouponListData(viewModel);
                couponDropdown.PreSelectedIndex = viewModel.GetCouponIndex(preSelectedCouponId);
            }
        }

        private void UpdateIndexOfBenefitViaMarkingBenefitId()
        {
            BillingLogger.Info();
            couponDropdown.SetCouponIndexViaMarkingCoupon(viewModel);
            UpdateBenefitDropdownUI();
        }

        /// <summary>
        /// Rules are set only when the pay button is visible. Pressing Down from the coupon
        /// dropdown or the redeem button then lands on the pay button.
        /// </summary>
        private void SetFocusRule()
        {
            if (payButton.Visibility)
            {
                FocusController.SetNextFocusRule(couponDropdown, View.FocusDirection.Down, payButton);
                FocusController.SetNextFocusRule(redeemButton, View.FocusDirection.Down, payButton, false);
            }
        }

        /// <summary>
        /// Back sets field-populated to false and the first button sets it to true. Any other back
        /// type leaves it as it was. COUPON_ENTERED is sent in every case.
        /// </summary>
        private void RegisterBenefitFailedPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            if (e.BackType == PopupBackEventType.Back)
            {
                BillingKPILog.Instance.SetFieldPopulated(false);
            }
            else if (e.BackType == PopupBackEventType.Button1Click)
            {
                BillingKPILog.Instance.SetFieldPopulated(true);
            }

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.COUPON_ENTERED);
            HidePopup(true);
        }

        /// <summary>
        /// The current pay method ID is emptied before returning to the payment method view, so a
        /// method is chosen again there.
        /// </summary>
        private void InvalidZipCodeWithPP_PopupBackEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            HidePopup(true);
            PaymentManager.Instance.CurrentPayMethodID = "";
            var naviInfo = new NavigateInfo()
            {
                ClearLevel = 1,
                FromViewID = ".BillingPreLaunchView",
                ToViewID = ".BillingPaymentMethodView"
            };
            Router.Instance.Navigate(naviInfo);
        }

        /// <summary>
        /// Works like OnPurchaseInitDataReadyFail but has no zip code branch and does not set
        /// paymentInitFail. It also disables the pay, change-method, payment info and terms
        /// buttons, so nothing can be started from a failed calculation.
        /// </summary>
        private void CalculateDataInitialFail()
        {
            BillingLogger.Info();
            StopLoading(false);
            
            if (UIUtil.IsPaySubscriptionWithQuavilorPaySecondJourney(viewModel.Status))
            {
                var naviInfo = new NavigateInfo();
                naviInfo.ClearLevel = 1;
                naviInfo.FromViewID = ".BillingPreLaunchView";
                naviInfo.ToViewID = ".BillingPaymentMethodView";
                Router.Instance.Navigate(naviInfo);
            }
            else if (UIUtil.IsPaySubscriptionWithQuavilorPay(viewModel.Status))
            {
                ShowPopup(
                    viewModel.ResultTitle,
                    viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                    1,
                    true,
                    viewModel.PopUpTitleYN);
                popup.PopupBackEvent += PaySubscriptionWithQuavilorPay_PopupBackEvent;
            }
            else
            {
                ShowPopup(
                    viewModel.ResultTitle,
                    viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                    viewModel.FeedbackReturnMode,
                    true,
                    viewModel.PopUpTitleYN);
                popup.PopupBackEvent += PaymentInitFailed_PopupBackEvent;
            }

            payButton.Disabled = true;
            chgMethodButton.Disabled = true;
            paymentInfoButton.Disabled = true;
            termButton.Disabled = true;
        }

        /// <summary>
        /// AddMinPriceTextIfNeeded runs after UpdateProductDynamicPrice on purpose, since it may
        /// overwrite the final price label set by UpdateTaxAndFinal. On the first show only, the
        /// main layout appears and either a notice popup or the first-enter TTS text follows.
        /// </summary>
        private void UpdateUIBasedOnResultOfCalculation()
        {
            BillingLogger.Start();
            StopLoading(false);
            CheckIfBenefitNotUsed();
            UpdateProductDynamicPrice();
            AddMinPriceTextIfNeeded();
            ShowBestBenefitToastIfNeeded();
            UpdatePreselectedBenefit();
            if (firstShow)
            {
                firstShow = false;
                ShowMainLayout();
                // When PopYN is "Y" the notice popup is shown and the method returns early. Focus
                // is then left with the popup instead of being restored to lastFocusObj.
                if (viewModel.PopYN == "Y")
                {
                    ShowPopup(
                        CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP", null),
                        viewModel.PopMesg,
                        CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                        1,
                        false,
                        "N");
                    popup.PopupBackEvent += EUNotice_PopupBackEvent;
                    return;
                }
                else
                {
                    var ttsText = TtsPrepareFirstEnterText();
                    TtsSetFirstEnterText(ttsText);
                }
            }

            // lastFocusObj is the pay button by default. It becomes the dropdown after a coupon is
            // registered and the redeem button after a failed registration.
            if (lastFocusObj != null)
            {
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// Same steps as InvalidZipCodeWithPP_PopupBackEvent: hide the popup, clear the pay method,
        /// go back to payment method selection.
        /// </summary>
        private void PaySubscriptionWithQuavilorPay_PopupBackEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            HidePopup(true);
            PaymentManager.Instance.CurrentPayMethodID = "";
            var naviInfo = new NavigateInfo()
            {
                ClearLevel = 1,
                FromViewID = ".BillingPreLaunchView",
                ToViewID = ".BillingPaymentMethodView"
            };
            Router.Instance.Navigate(naviInfo);
        }

        private void EUNotice_PopupBackEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info();
            HidePopup(true);
        }

        /// <summary>
        /// A rule violation here shows an explanatory popup instead of restoring and recalculating
        /// as the initial handler does. The buttons are not touched, so they keep the state set by
        /// the initial result.
        /// </summary>
        private void OnCalculateDataReady(object obj)
        {
            BillingLogger.Start();
            if (viewModel.IsAPIResponseSuccess)
            {
                if (viewModel.IsViolateMinimumPriceRule())
                {
                    ShowViolateMinimumPriceRulePopup();
                }
                else
                {
                    UpdateUIBasedOnResultOfCalculation();
                }

                ClearUserInputBenefitType();
            }
            else
            {
                ShowCalculateAPIFail();
            }
        }

        private void ClearUserInputBenefitType()
        {
            BillingLogger.Start();
            userInputBenefitId = "";
            viewModel.BenefitType = "";
        }

        /// <summary>
        /// An empty dictionary is passed, so the ecommerce event carries only what supportGA itself
        /// adds for the PURCHASE step.
        /// </summary>
        private void TrackPurchasePageLoadGAEvent()
        {
            supportGA.TrackPageView();
            var eventData = new Dictionary<string, string>();
            supportGA.TrackEcommerce(eventData);
        }

        /// <summary>
        /// Toast appears only for coupons, and only when the coupon id at the dropdown's applied
        /// index differs ordinally from the id the user entered. For example, if the user entered
        /// "A" but the calculation applied "B", the toast says the best benefit was applied.
        /// </summary>
        private void ShowBestBenefitToastIfNeeded()
        {
            BillingLogger.Start();
            if (viewModel.BenefitType == "C")
            {
                BillingLogger.Info("couponDropdown.RealListIndex = " + couponDropdown.RealListIndex + ", userInputBenefitId = " + userInputBenefitId);
                if (string.CompareOrdinal(viewModel.GetCouponId(couponDropdown.RealListIndex), userInputBenefitId) != 0)
                {
                    BillingToastPopup.Instance.ShowView(CommonReosurce.GetTextResource("TV_SID_BILLING_BEST_BENEFIT_BEEN_APPLIED", null), true, "P_PopupToast_01");
                }
            }
        }

        /// <summary>
        /// Closing this popup ends the whole billing process, not just this page.
        /// </summary>
        private void PaymentInitFailed_PopupBackEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Info();
            HidePopup(true);
            BillingProcessManager.Instance.BillingExit();
        }

        /// <summary>
        /// Redraws only the coupon state and prices, with no best-benefit toast, preselection
        /// update or focus restore. It then sets showMinpriceLimitedPopup and shows the minimum
        /// price in place of "{0}". Closing the popup calls MinPriceLimited.
        /// </summary>
        private void ShowViolateMinimumPriceRulePopup()
        {
            BillingLogger.Start();
            CheckIfBenefitNotUsed();
            UpdateProductDynamicPrice();
            AddMinPriceTextIfNeeded();

            StopLoading(false);
            showMinpriceLimitedPopup = true;

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ERROR_COULD_NOT_ENTER_GV_OR_COUPON_AMOUNT_GREATER_THAN_MIN_PAYMENT);

            string detailText = CommonReosurce.GetTextResource("TV_SID_BILLING_MIX_COUPON_NOT_APPLIED_PURCHASE", null).Replace("{0}", viewModel.MinPrice());
            ShowPopup(
                CommonReosurce.GetTextResource("COM_SID_INFORMATION_KR_AENNAE", null),
                detailText,
                CommonReosurce.GetTextResource("COM_TV_SID_OK", null),
                1,
                true,
                "Y");
            popup.PopupBackEvent += InputCodeNotUsePopup_OnBackEvent;
        }

        /// <summary>
        /// A coupon counts as unused when the display amount is empty or the parsed raw saving
        /// amount is 0. RealListIndex -1 then marks that no coupon is applied. If any coupons
        /// exist, the visible selection moves to item 0.
        /// </summary>
        private void CheckIfBenefitNotUsed()
        {
            BillingLogger.Info(" ");
            var couponPrice = Utils.JsonParser.DoubleTryParse(viewModel.CouponSavingAmount);
            var bIsNoCouponPrice = viewModel.V_CouponSavingAmount == "" || couponPrice == 0;

            BillingLogger.Info("bIsNoCouponPrice =  " + bIsNoCouponPrice);
            if (bIsNoCouponPrice)
            {
                couponDropdown.RealListIndex = -1;
                if (viewModel.CouponCount != 0)
                {
                    couponDropdown.SelectedListItemIndex = 0;
                }
            }
        }

        /// <summary>
        /// Any kind of popup close leads to MinPriceLimited; the back type is not checked.
        /// </summary>
        private void InputCodeNotUsePopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info();
            MinPriceLimited();
        }

        /// <summary>
        /// The applied index and its coupon id are saved so that UpdateCouponDropdownList can find
        /// the same coupon after the list data is refreshed.
        /// </summary>
        private void UpdatePreselectedBenefit()
        {
            couponDropdown.PreSelectedIndex = couponDropdown.RealListIndex;
            preSelectedCouponId = viewModel.GetCouponId(couponDropdown.PreSelectedIndex);
        }

        /// <summary>
        /// Runs only when gift card balance remains and the final amount is nonzero. For example,
        /// with 5.00 left on the card and 0.99 to pay, the savings label is replaced by the minimum
        /// purchase text. With 0 to pay, the label set by UpdateTaxAndFinal stays.
        /// </summary>
        private void AddMinPriceTextIfNeeded()
        {
            BillingLogger.Start();
            double giftCardRemainingAmount = viewModel.DblGiftCardRemainingAmount;
            double finalAmount = viewModel.DblFinalAmount;
            if (giftCardRemainingAmount > 0 && finalAmount != 0)
            {
                itemFinalLabel.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_MINUM_PURCHASE_AMOUNT", null);
                itemFinal.Text = viewModel.FinalPriceCalculate();
            }
        }

        /// <summary>
        /// Every optional price row is hidden first so each recalculation shows only the rows that
        /// apply now. The values are read from the view model once at the start and used below.
        /// </summary>
        private void UpdateProductDynamicPrice()
        {
            BillingLogger.Info($"couponDropdown RealListIndex= {couponDropdown.RealListIndex}");
            HideDynamicContent();

            bool taxIncludedYN = viewModel.IsTaxIncluded;
            bool isFreeTrialProduct = viewModel.IsFreeTrialProduct;
            bool isNeedToDrawWspDisclaimer = viewModel.IsNeedToDrawWSPDisclaimer;
            bool isNeedToDrawFinalPrice = viewModel.IsNeedToDrawFinalPrice;
            double priceToPay = viewModel.DblFinalAmount;
            double couponAmount = viewModel.DblCouponSavingAmount;
            double priceSaved = viewModel.DblFinalSavingAmount;
            string cycle = viewModel.PaymentCycle;
            string productType = viewModel.ProductType;
            string payment_dt = viewModel.NextPaymentDate;
            string wspDisclaimerText = viewModel.WSPDisclaimerText;

            // RealListIndex is -1 when no coupon is applied. The coupon row is shown only for a
            // nonzero saving on a product that is not a free trial.
            if (couponDropdown.RealListIndex >= 0)
            {
                // Coupon/GV amount show
                if (viewModel.CouponSavingAmount != "" && couponAmount != 0 && isFreeTrialProduct == false)
                {
                    itemCouponLabel.Text = CommonReosurce.GetTextResource("TV_SID_COUPON_COLON", null);
                    itemCoupon.Text = viewModel.CouponBenefit();
                    productPriceV1H2Layout.Show();
                }

                // use Coupon payment date
                payment_dt = viewModel.CouponList?[couponDropdown.RealListIndex].ActualPaymentDate;
            }

            if (isFreeTrialProduct)
            {
                itemFreeTrial.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_FREE_TRIAL", null);
                freeTrialLayout.Show();
            }

            if (isNeedToDrawFinalPrice)
            {
                UpdateTaxAndFinal(taxIncludedYN, priceSaved);
            }

            // The next payment date is drawn only for product type "4".
            if ("4" == productType)
            {
                UpdateNextPaymentDate(payment_dt, cycle);
            }

            if (isNeedToDrawWspDisclaimer)
            {
                wspDisclaimerLabel.Text = wspDisclaimerText;
            }

            productPriceLayout.UpdateLayout();

            // The "no need to pay" text is used only when nothing is due and the product type is
            // not "4". A type "4" product with a zero price still gets the normal pay text.
            bool isPayBtnNoNeedToPay = priceToPay == 0 && viewModel.ProductType != "4";
            payButton.Text = viewModel.GetPayBtnText(isPayBtnNoNeedToPay);
            disclaimerText.Text = viewModel.GetPayDisclaimerText();
        }

        private void HideDynamicContent()
        {
            BillingLogger.Info();
            freeTrialLayout.Hide();
            productPriceV1H2Layout.Hide();
            productPriceV1H3Layout.Hide();
            midlineImage.Hide();
            productPriceV2H1Layout.Hide();
        }

        /// <summary>
        /// The tax row appears only when tax is included. The base tax amount is used when neither
        /// a coupon nor a gift card is applied (both indexes -1); otherwise the final tax amount is
        /// used. The savings label is empty unless priceSaved is above 0. The final price row and
        /// divider are always shown.
        /// </summary>
        private void UpdateTaxAndFinal(bool taxIncludeYN, double priceSaved)
        {
            BillingLogger.Info();
            if (taxIncludeYN)
            {
                itemTaxLabel.Text = CommonReosurce.GetTextResource("COM_SID_TAX", null);
                productPriceV1H3Layout.Show();
                if (couponDropdown.RealListIndex == -1 && GiftCradIndex == -1)
                {
                    itemTax.Text = viewModel.TaxCalculate(viewModel.V_TaxAmount);
                }
                else
                {
                    itemTax.Text = viewModel.TaxCalculate(viewModel.V_FinalTaxAmount);
                }
            }

            BillingLogger.Info("priceSaved =  " + priceSaved);
            itemFinalLabel.Text = priceSaved > 0 ? CommonReosurce.GetTextResource("COM_SID_MIX_SAVINGS_KR_17", null).Replace("{0}", viewModel.FinalSavingsCalculate()) : "";
            itemFinal.Text = viewModel.FinalPriceCalculate();
            midlineImage.Show();
            productPriceV2H1Layout.Show();
        }

        /// <summary>
        /// Formatting of the date and billing cycle is left to UIUtil.GetPaymentDateText.
        /// </summary>
        private void UpdateNextPaymentDate(string paymentDate, string paymentCycle)
        {
            nextPaymentDate.Text = UIUtil.GetPaymentDateText(paymentDate, paymentCycle);
        }
    }
}
