/*
 * Runs the screen where a payment is confirmed from a phone or PC through a QR code and
 * authentication code. _RenderView unpacks the navigation parameters and creates the view model.
 * The Continue and Get New Code buttons both query the payment status for the shown code, and they
 * differ only in the checkStatusType they set first. OnCheckPayStatusReady reads that shared flag
 * together with the returned status to pick a popup, a new code request or navigation, then resets
 * the flag to eNone. A success records the invoice and coupon ids as return data and moves to the
 * purchase complete view.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using System.Collections.Generic;
using System.Text.Json;
using com.quavilor.tv.CSBilling.Core;
using GoogleAnalytics = com.quavilor.tv.CSBilling.Core.GoogleAnalytics;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class PaymentVerificationView : QRBaseView
    {
        /// <summary>
        /// Set in _RenderView and passed on unchanged as Parameter2 to the purchase complete view.
        /// </summary>
        private GoogleAnalytics.BillingGAEcommerce3RdStepModel ecommerceData;
        /// <summary>
        /// Both ids stay empty unless _RenderView receives a list, and on success they are still
        /// written to the return data as they are.
        /// </summary>
        string invoiceId = "";
        string couponId = "";
        public PaymentVerificationView() : base()
        {
            BillingLogger.Info("ID: " + viewID);
            fromViewID = $"{viewIDModifier}BillingPaymentVerificationView";
        }

        /// <summary>
        /// Called with the status query result; branches first on the payment status, then on which
        /// action started the query.
        /// </summary>
        override protected void OnCheckPayStatusReady(object obj)
        {
            BillingLogger.Info($"PaymentStatus: {viewModel.PaymentStatus}, checkStatusType: {checkStatusType}");
            if (AppDefine.PaymentStatus.SUCCESS == viewModel.PaymentStatus)
            {
                StopLoading();

                //코드 재입력 버튼은 코드재생성 후 결제완료이므로
                if(checkStatusType == CheckStatusType.ePressGetNewCode)
                    BillingToastPopup.Instance.ShowView(CommonReosurce.GetTextResource("TV_SID_BILLING_CBAPR_PAYMENT_CARD_COMPLETED_WEBSITE"),true, "P_PopupToast_01");
                
                // The pay state is reset to idle before the return data is written and the view is
                // left.
                PaymentManager.Instance.PayState = PaymentState.eIdle;

                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BuyAfterAuthPopup);                  

                // The ids are stored before navigating, so they are already in the return data
                // when the complete view opens.
                AddInvoiceIdAndCouponIdToReturnData();
                MoveToPurchaseDonePage();
            }
            else if (AppDefine.PaymentStatus.ONGOING == viewModel.PaymentStatus)
            {
                // While the payment is still ongoing, each action is handled differently; with
                // eNone nothing is shown and loading keeps running.
                if (checkStatusType == CheckStatusType.ePressContinue)
                {
                    StopLoading();
                    string noticeText = CommonReosurce.GetTextResource("TV_SID_BILLING_CAOCT_PAYMENT_NOT_COMPLETED");
                    ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"), noticeText, CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)ResultCloseMoveTo.ToPreviousPage, true, "Y");
                    // The OK or back action on this popup is routed to
                    // ContinuePopup_OnButtonClickEvent.
                    popup.PopupBackEvent += ContinuePopup_OnButtonClickEvent;
                }
                else if(checkStatusType == CheckStatusType.ePressGetNewCode)
                {
                    // No popup appears here: a new code is requested at once, and loading is not
                    // stopped in this branch.
                    viewModel.GetPayAuthCode();
                }
                else if(checkStatusType == CheckStatusType.eXF86Back)
                {
                    StopLoading();
                    string popupMessage = CommonReosurce.GetTextResource("TV_SID_BILLING_CAOCT_PAYMENT_PROGRESS_EXIT_NOW") + " " + CommonReosurce.GetTextResource("TV_SID_BILLING_CAOCT_CHECK_MOBILE_PC_CANCEL");
                    // Both message parts are joined with a single space before the popup is shown.
                    PaymentFailOrCancel(popupMessage);
                }          
            }
            else if (AppDefine.PaymentStatus.FAIL_PAYMENT == viewModel.PaymentStatus)
            {
                StopLoading();
                PaymentFailOrCancel(CommonReosurce.GetTextResource("TV_SID_BILLING_CANOV_CHECKOUT_FAILED_TRY_AGAIN"));
            }
            else if (AppDefine.PaymentStatus.FAIL_TIMEOUT == viewModel.PaymentStatus)
            {
                StopLoading();
                // The {0} placeholder in the expiry text is filled with a fixed number.
                string noticeText = CommonReosurce.GetTextResource("COM_TV_SID_MIX_TIME_ALLWED_COMPLTE_EXPIRED").Replace("{0}", "410432");
                PaymentFailOrCancel(noticeText);   
            }
            // Resetting the flag keeps a later result from being treated as the answer to an
            // earlier button press.
            checkStatusType = CheckStatusType.eNone;
        }

        /// <summary>
        /// Every failure path uses NotMove, so after OK the user stays on this view and can try
        /// again.
        /// </summary>
        private void PaymentFailOrCancel(string msg)
        {
            BillingLogger.Info("msg: " + msg);
            ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"), msg, CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)ResultCloseMoveTo.NotMove, true, "Y");            
        }

        override protected void OnInvokeCancelOrErrorEventHandler(object obj)
        {
            BillingLogger.Info("");
            StopLoading();
            // Only this argument type produces a popup; any other payload is just logged, with
            // loading already stopped.
            if (obj is PayWithGatewayCancelOrErrorEventArgs args)
            {
                ShowPopup(args.NoticeTitle, args.ResultMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)ResultCloseMoveTo.NotMove, true, args.PopUpTitleYN);
            }
            else
            {
                BillingLogger.Err("passing data is not PayWithGatewayCancelOrErrorEventArgs");
            }          
        }

        override protected void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Info("");
            BillingKPILog.Instance.SetStartTime(Utils.Time.GetTimeOfDay());
            // Expects five items in this order: pay method (int), coupon id (string), ProDetail,
            // invoice id (string) and the ecommerce model. A wrong type for the int or string
            // casts throws, while the two as-casts give null.
            if (navigateInfo.Parameter1 is List<object> dataList)
            {
                int payMethod = (int)dataList[0];
                couponId = (string)dataList[1];
                ProDetail proDetail = dataList[2] as ProDetail;
                invoiceId = (string)dataList[3];
                ecommerceData =  dataList[4] as GoogleAnalytics.BillingGAEcommerce3RdStepModel;
                viewModel = new BillingPayAuthPopupViewModel(viewID, payMethod, proDetail);
            }
            PaymentVerificationRender layout = new PaymentVerificationRender(LayoutTypes.None);
            QRRenderView(layout);
            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CCJUL_PAY_WITH_MOBILE_DEVICE_PC");
        }

        /// <summary>
        /// Queries the status with the currently displayed code; ePressContinue makes an ongoing
        /// result show the not-completed notice.
        /// </summary>
        override protected void ContinueButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            lastFocusObj = continueButton;
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.CheckTransaction);
            checkStatusType = CheckStatusType.ePressContinue;
            PlayLoading();
            viewModel.GetPayAuthStatus(authenticationCode.Text);
        }

        /// <summary>
        /// Runs the same status query; ePressGetNewCode makes an ongoing result request a fresh
        /// code, and a success show a completion toast.
        /// </summary>
        override protected void GetNewCodeButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            lastFocusObj = getNewCodeButton;
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.GetNewCode);
            checkStatusType = CheckStatusType.ePressGetNewCode;
            PlayLoading();
            viewModel.GetPayAuthStatus(authenticationCode.Text);
        }

        private void AddInvoiceIdAndCouponIdToReturnData()
        {
            BillingLogger.Info($"invoiceId: {invoiceId}, couponId: {couponId}");
            BillingReturnDataManager.Instance.AddInvoiceIdToReturnData(invoiceId);
            //used to deliver coupon id when complete purchase callback return
            BillingReturnDataManager.Instance.AddUsedCouponIdToReturnData(couponId);
        }

        /// <summary>
        /// Carries the invoice id and ecommerce data into the purchase complete view.
        /// </summary>
        private void MoveToPurchaseDonePage()
        {
            NavigateInfo navi = new NavigateInfo();
            navi.ClearLevel = 1;
            navi.FromViewID = $"{viewIDModifier}BillingPaymentVerificationView";
            navi.ToViewID = $"{viewIDModifier}BillingPurchaseCompleteView";
            navi.Parameter1 = invoiceId;
            navi.Parameter2 = ecommerceData;
            Router.Instance.Navigate(navi);
        }
    }
}
