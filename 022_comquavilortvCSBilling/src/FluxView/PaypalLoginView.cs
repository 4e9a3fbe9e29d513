/*
 * Runs the PayPal sign-in screen, where the user signs in on another device using a QR code and
 * authentication code. The constructor fixes the pay method to PayPal and creates the view model.
 * Continue and Get New Code both ask whether a token has been created, setting the shared
 * checkStatusType beforehand. OnCheckIfTokenCreateReady uses that flag and the token status to
 * navigate, show a notice, request a new code or go back, then resets the flag. Where a finished
 * sign-in leads depends on whether the router reports a circle flow.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class PaypalLoginView : QRBaseView
    {
        public PaypalLoginView() : base()
        {
            BillingLogger.Info("ID:" + viewID);
            fromViewID = $"{viewIDModifier}BillingPaypalLoginView";
            payMethod = AppDefine.PurchasePayMethod.PP;
            viewModel = new BillingPaypalLoginViewModel(viewID);
        }

        /// <summary>
        /// The request result is checked first; the token status only matters when the call itself
        /// succeeded.
        /// </summary>
        override protected void OnCheckIfTokenCreateReady(object obj)
        {
            BillingLogger.Info($"tokenStatus:{viewModel.TokenStatus}, checkStatusType: {checkStatusType}");
            if (viewModel.Status == AppDefine.ResultCode.Success)
            {
                if (AppDefine.TokenCheckStatus.COMPLETE == viewModel.TokenStatus)
                {
                    StopLoading();
                    // 설정 > 결제 에서 시작하였을 경우 결제관리 페이지로 이동
                    // PayPal Circle에서 시작하였으면 Circle 서명 완료 페이지로 이동
                    if (Router.Instance.IsInCircle())
                    {
                        // In a circle flow the clear level is taken from the current stack level
                        // before going to the circle end view.
                        NavigateInfo navi = new NavigateInfo();
                        navi.ClearLevel = Router.Instance.GetCurrentStackLevel();
                        navi.FromViewID = $"{viewIDModifier}BillingPaypalLoginView";
                        navi.ToViewID = $"{viewIDModifier}BillingCircleEndView";
                        Router.Instance.Navigate(navi);
                    }
                    else
                    {
                        NavigateInfo navi = new NavigateInfo();
                        navi.ClearLevel = 1;
                        navi.FromViewID = $"{viewIDModifier}BillingPaypalLoginView";
                        navi.ToViewID = $"{viewIDModifier}BillingPurchaseView";
                        // The null-conditional makes Parameter1 null when no PayPal payment method
                        // is held.
                        navi.Parameter1 = PaymentManager.Instance.PayPal?.PaymethodID;
                        Router.Instance.Navigate(navi);

                        // This KPI event is sent after navigating, and only on the path outside a
                        // circle.
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.SettingsCompleted);
                    }
                }
                else if (AppDefine.TokenCheckStatus.ONGOING == viewModel.TokenStatus || AppDefine.TokenCheckStatus.BEFORE == viewModel.TokenStatus)
                {
                    if (checkStatusType == CheckStatusType.ePressContinue)
                    {
                        StopLoading();
                        string popupTitle = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
                        string popupMsg = "";
                        // The notice text differs by flow, but the popup and its back handler are
                        // the same.
                        if (Router.Instance.IsInCircle())
                        {
                            popupMsg = CommonReosurce.GetTextResource("TV_SID_BILLING_CBMAR_SELELCT_DONE_AFTER_FINISHED_WEB");
                        }
                        else
                        {
                            popupMsg = CommonReosurce.GetTextResource("TV_SID_BILLING_CBMAR_SELECT_CONTINUE_SIGNING_PAYPAL");
                        }
                        ShowPopup(popupTitle, popupMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)ResultCloseMoveTo.ToPreviousPage, true, "N");
                        popup.PopupBackEvent += NoticePopup_OnButtonClickEvent;
                    }
                    else if (checkStatusType == CheckStatusType.ePressGetNewCode)
                    {
                        // Requests a new authentication code for PayPal; loading is left running
                        // because the new code arrives later.
                        viewModel.GetAuthCode(payMethod);
                    }
                    else if (checkStatusType == CheckStatusType.eXF86Back)
                    {
                        StopLoading();
                        // Pressing back while sign-in is unfinished returns to the previous view
                        // directly, with no confirmation popup.
                        Router.Instance.Back(false);
                    }
                }
            }
            else
            {
                StopLoading();
                // Focus returns to Continue, and the view model's FeedbackReturnMode decides where
                // closing the error popup leads.
                lastFocusObj = continueButton;
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += NoticePopup_OnButtonClickEvent;
            }
            // Reset so that the next result is not matched to this button press.
            checkStatusType = CheckStatusType.eNone;
        }

        override protected void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Info("");
            BillingKPILog.Instance.SetStartTime(Utils.Time.GetTimeOfDay());
            
            PaypalLoginRender layout = new PaypalLoginRender(LayoutTypes.None);
            
            QRRenderView(layout);
            // The {0} placeholder in the title is filled with the PayPal website text resource.
            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_MIX_CCJUL_SIGN_IN_TO").Replace("{0}", CommonReosurce.GetTextResource("TV_SID_WEBSITE_PAYPAL"));
        }

        override protected void ContinueButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            lastFocusObj = continueButton;
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.SettingsInProgress);
            checkStatusType = CheckStatusType.ePressContinue;
            PlayLoading();
            // Sets ePressContinue so that an unfinished token makes the next result show the
            // notice popup.
            viewModel.CheckIfTokenCreate(authenticationCode.Text);
        }

        override protected void GetNewCodeButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            lastFocusObj = getNewCodeButton;
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.GetNewCodeFromSettings);
            checkStatusType = CheckStatusType.ePressGetNewCode;
            PlayLoading();
            // Runs the same token check; ePressGetNewCode makes an unfinished token trigger a new
            // code request instead of a popup.
            viewModel.CheckIfTokenCreate(authenticationCode.Text);
        }

        override protected void ChangePaymentMethod_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            // The analytics event is sent before leaving for the payment method page.
            supportGA.TrackEvent("CHANGE_PAY_METHOD");
            lastFocusObj = changePaymentMethodButton;
            NavigateToPaymethodPage();
        }

        override protected void PaymentInfoButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            lastFocusObj = paymentInfoButton;
            // Goes to the management page after remembering this button as the last focused
            // object.
            NavigateToManagementPage();
        }
    }
}
