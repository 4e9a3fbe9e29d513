/*
 * Drives the payment step of a purchase. Show stores the coupon and gift card indexes in a
 * BillingPayWithGatewayViewModel and opens either PayWithQuavilorPayView or PayWithPinCheckView,
 * chosen by IsNeedToPayByQuavilorPay. On the PIN path, success either raises the verification-page
 * event or starts a loading animation and calls RequestPay. The result of RequestPay returns as
 * EventMediator messages that the constructor subscribes to. Success and failure are re-raised as
 * this class's own events, and a failure first shows a popup. Dispose is needed to unsubscribe
 * those messages and release the child views.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class PaymentGatewayView
    {
        /// <summary>
        /// Created lazily by Show, and null before that and after Dispose.
        /// </summary>
        PayWithQuavilorPayView payWithQuavilorPayView = null;
        private PayWithPinCheckView payWithPinCheckView = null;
        /// <summary>
        /// At most one popup exists at a time. ShowPopup does nothing while this is set, and
        /// HidePopup clears it.
        /// </summary>
        BillingPopup popup = null;
        /// <summary>
        /// At most one loading animation exists. It is started only on the PIN payment path and
        /// stopped by the purchase-result handlers.
        /// </summary>
        BillingLoading loading = null;
        /// <summary>
        /// Raised on a failure or cancel from either child view, or after the error popup is
        /// dismissed.
        /// </summary>
        public event EventHandler CancelOrFailEvent;
        public event EventHandler SuccessEvent;
        public event EventHandler ZipCodeInvalid;
        public event EventHandler NavigateToQRForSetupPINPageEvent;
        public event EventHandler NavigateToPaymentVerificationPageEvent;
        BillingPayWithGatewayViewModel viewModel = null;

        /// <summary>
        /// These mediator subscriptions stay registered until Dispose removes them.
        /// </summary>
        public PaymentGatewayView()
        {
            viewModel = new BillingPayWithGatewayViewModel();
            EventMediator.On("PAY_BY_GATEWAY_PURCHASE_DONE", OnRequestPurchaseDone);
            EventMediator.On("PAY_BY_GATEWAY_CANCEL_OR_ERROR", OnRequestPurchaseError);
            EventMediator.On("PAYMENT_ZIPCODE_INVALID", InvokeZipCodeInvalid);
        }

        /// <summary>
        /// A child view is created and shown only when none exists yet. A repeat call while one
        /// exists just updates the view model fields. Only the Quavilor Pay view receives the
        /// indexes, because the PIN view is shown without arguments.
        /// </summary>
        public void Show(int couponIndex, int giftcardIndex, BillingPurchaseViewModel purchaseViewModel)
        {
            BillingLogger.Info();
            viewModel.CouponSeq = couponIndex;
            viewModel.GiftCardSeq = giftcardIndex;
            viewModel.PurchaseViewModel = purchaseViewModel;

            if (purchaseViewModel.IsNeedToPayByQuavilorPay)
            {
                if (payWithQuavilorPayView == null)
                {
                    payWithQuavilorPayView = new PayWithQuavilorPayView();
                    payWithQuavilorPayView.QuavilorPayCancelOrFailEvent += QuavilorPayCancelOrFailEvent;
                    payWithQuavilorPayView.QuavilorPaySuccessEvent += QuavilorPaySuccessEvent;
                    payWithQuavilorPayView.Show(couponIndex, giftcardIndex, purchaseViewModel);
                }
            }
            else
            {
                if (payWithPinCheckView == null)
                {
                    payWithPinCheckView = new PayWithPinCheckView();
                    payWithPinCheckView.CancelOrFailEvent += PINCancelOrFailEvent;
                    payWithPinCheckView.SuccessEvent += PINSuccessEvent;
                    payWithPinCheckView.NavigateToQRSetupPINPageEvent += PINNavigateEvent;
                    payWithPinCheckView.Show();
                }
            }

        }

        /// <summary>
        /// When verification is needed, the method returns before loading or payment starts.
        /// Otherwise the loading animation is started before RequestPay, so it stays visible until
        /// the done, error or zip-code handler stops it.
        /// </summary>
        private void PINSuccessEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");
            bool IsNeedMoveToPaymentVerificationPage()
            {
                return viewModel.PurchaseViewModel.IsNeedShowPayAuthPopup;
            }

            if (IsNeedMoveToPaymentVerificationPage())
            {
                NavigateToPaymentVerificationPageEvent.Invoke(this, null);
                return;
            }

            PlayLoading();
            string text = "";
            text = TtsUtil.ConcatTtsText(text, CommonReosurce.GetTextResource("COM_SID_PIN_ACCEPTED", null));
            TtsWrapper.Instance.Play(text, true);
            viewModel.RequestPay();
        }

        private void PINNavigateEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");
            NavigateToQRForSetupPINPageEvent?.Invoke(this, null);
        }

        private void PINCancelOrFailEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");
            CancelOrFailEvent?.Invoke(this, null);
        }

        /// <summary>
        /// An open popup is always hidden here, and the method returns without clearing focus.
        /// Focus is cleared only when no popup is shown.
        /// </summary>
        public void PauseView()
        {
            BillingLogger.Info($"payWithQuavilorPayView= {payWithQuavilorPayView}, popup: {popup}");
            payWithQuavilorPayView?.PauseView();

            if (null != popup)
            {
                if (popup.FeedbackCode == 0 || popup.FeedbackCode == 9) // Cancel, suhub invalid
                {
                    // This count has to be read before HidePopup, because HidePopup sets popup to
                    // null.
                    var isShowButtonOne = popup.BillingPopupButtonCount == 1;

                    HidePopup();
                    if (isShowButtonOne)
                    {
                        // A single-button popup with one of these two codes ends the whole billing
                        // flow on pause.
                        BillingProcessManager.Instance.BillingExit();
                    }
                    return;
                }
                else
                {
                    HidePopup();
                    return;
                }
            }

            Tizen.NUI.FocusManager.Instance.ClearFocus();
        }

        public void ResumeView()
        {
            BillingLogger.Info($"payWithQuavilorPayView= {payWithQuavilorPayView}");
            payWithQuavilorPayView?.ResumeView();
        }


        /// <summary>
        /// The event fields are cleared so that this object stops holding its subscribers. The
        /// child views are released after the mediator subscriptions are removed.
        /// </summary>
        public void Dispose()
        {
            BillingLogger.Start();
            viewModel.Dispose();
            viewModel = null;

            EventMediator.Remove("PAY_BY_GATEWAY_PURCHASE_DONE", OnRequestPurchaseDone);
            EventMediator.Remove("PAY_BY_GATEWAY_CANCEL_OR_ERROR", OnRequestPurchaseError);
            EventMediator.Remove("PAYMENT_ZIPCODE_INVALID", InvokeZipCodeInvalid);

            CancelOrFailEvent = null;
            SuccessEvent = null;
            ZipCodeInvalid = null;
            NavigateToQRForSetupPINPageEvent = null;
            NavigateToPaymentVerificationPageEvent = null;

            DisposePayWithQuavilorPayView();
            DisposePayWithPinCheckView();
            HidePopup();
        }

        private void DisposePayWithQuavilorPayView()
        {
            if (payWithQuavilorPayView != null)
            {
                payWithQuavilorPayView.QuavilorPayCancelOrFailEvent -= QuavilorPayCancelOrFailEvent;
                payWithQuavilorPayView.QuavilorPaySuccessEvent -= QuavilorPaySuccessEvent;
                payWithQuavilorPayView.Dispose();
                payWithQuavilorPayView = null;
            }
        }

        private void DisposePayWithPinCheckView()
        {
            if (payWithPinCheckView != null)
            {
                payWithPinCheckView.CancelOrFailEvent -= PINCancelOrFailEvent;
                payWithPinCheckView.SuccessEvent -= PINSuccessEvent;
                payWithPinCheckView.NavigateToQRSetupPINPageEvent -= PINNavigateEvent;
                payWithPinCheckView.Dispose();
                payWithPinCheckView = null;
            }
        }

        /// <summary>
        /// Calling this again while an animation exists does nothing until StopLoading clears it.
        /// </summary>
        protected void PlayLoading()
        {
            if (null == loading)
            {
                loading = new BillingLoading("C_Loading_01");
                loading.PlayLoading();
            }
        }

        /// <summary>
        /// Does nothing when no animation is running, so every result handler can call it.
        /// </summary>
        protected void StopLoading()
        {
            if (null != loading)
            {
                loading.StopLoading();
                loading = null;
            }
        }

        /// <summary>
        /// There is no StopLoading here, because this class starts loading only on the PIN path.
        /// </summary>
        void QuavilorPaySuccessEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("Request Payment Success");
            InvokePurchaseSuccess();
        }

        void QuavilorPayCancelOrFailEvent(object sender, EventArgs e)
        {
            BillingLogger.Info(" ");
            CancelOrFailEvent?.Invoke(this, null);
        }

        /// <summary>
        /// The loading animation is stopped before subscribers are told about the zip code, so it
        /// does not stay on screen behind them.
        /// </summary>
        void InvokeZipCodeInvalid(object obj)
        {
            BillingLogger.Start();
            StopLoading();
            ZipCodeInvalid?.Invoke(this, null);
        }


        void OnRequestPurchaseDone(object obj)
        {
            BillingLogger.Info("Request Payment Success");
            StopLoading();
            InvokePurchaseSuccess();
        }

        /// <summary>
        /// The return data is updated before SuccessEvent is raised, so subscribers already see the
        /// invoice and coupon ids.
        /// </summary>
        void InvokePurchaseSuccess()
        {
            BillingLogger.Start();
            viewModel.AddInvoiceIdAndCouponIdToReturnData();
            SuccessEvent?.Invoke(this, null);
        }

        /// <summary>
        /// A message whose payload is not PayWithGatewayCancelOrErrorEventArgs is ignored, and the
        /// loading animation keeps running.
        /// </summary>
        void OnRequestPurchaseError(object obj)
        {
            BillingLogger.Start();
            var data = obj as PayWithGatewayCancelOrErrorEventArgs;
            if (data != null)
            {
                BillingLogger.Info("Request Payment Error");
                StopLoading();
                // The result code is mapped to the popup's feedback return mode. PauseView later
                // reads it back as FeedbackCode.
                int mode = FeedbackReturnModeManager.GetFeedbackReturnCode(data.ResultCode);
                ShowPopup(data.NoticeTitle, data.ResultMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK", null), mode, true, data.PopUpTitleYN);
                // Removing the handler before adding it keeps it from being attached twice,
                // because ShowPopup keeps an existing popup instead of creating a new one.
                popup.PopupBackEvent -= FeedPopup_OnButtonClickEvent;
                popup.PopupBackEvent += FeedPopup_OnButtonClickEvent;
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.CBKP_TMPAYERROR_VID);
            }
        }

        /// <summary>
        /// The handler unsubscribes before hiding the popup, and the failure is reported only after
        /// the popup is gone.
        /// </summary>
        void FeedPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            popup.PopupBackEvent -= FeedPopup_OnButtonClickEvent;
            HidePopup();
            CancelOrFailEvent?.Invoke(this, null);
        }

        /// <summary>
        /// The popup is built only when none is open. "Y" gives the titled basic layout. Any other
        /// value gives the small layout with an empty title.
        /// </summary>
        void ShowPopup(string title, string description, string btnText, int feedbackReturnMode = 1, bool needAutoHideTimer = true, string popUpTitleYN = "Y")
        {
            BillingLogger.Info();
            if (null == popup)
            {
                if (popUpTitleYN == "Y") 
                {
                    popup = new BillingPopup("P_PopupBasicBottom_01");
                    popup.ShowPopup(title, description, btnText, feedbackReturnMode, needAutoHideTimer);
                }
                else
                {
                    popup = new BillingPopup("P_PopupSmallBottom_01");
                    popup.ShowPopup("", description, btnText, feedbackReturnMode, needAutoHideTimer);
                }
            }
        }

        void HidePopup()
        {
            if (null != popup)
            {
                popup.HidePopup();
                popup = null;
            }
        }
    }
}
