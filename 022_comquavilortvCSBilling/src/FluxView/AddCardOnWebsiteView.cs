/*
 * Drives the screen for adding a payment card through a website, with payment method "GCC" and a
 * view model built from the view's ID. The Continue and Get New Code buttons each record which
 * button was pressed in checkStatusType, show loading and ask the view model to check whether a
 * token was created for the code shown in authenticationCode. OnCheckIfTokenCreateReady then reads
 * the view model's Status and TokenStatus together with checkStatusType to pick the next step:
 * navigate on, show a popup, request a new code or go back. It resets checkStatusType to eNone
 * afterwards.
 */
using System;
using Tizen.TV.FLUX;
using com.quavilor.tv.CSBilling.Core;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using static com.quavilor.tv.CSBilling.Core.Utils;
using Tizen.Applications;
namespace com.quavilor.tv.CSBilling.FluxView
{
    class AddCardOnWebsiteView : QRBaseView
    {
        /// <summary>
        /// Both viewModel and the log line use viewID, so the view model is created for the same ID
        /// that is logged.
        /// </summary>
        public AddCardOnWebsiteView() : base()
        {
            BillingLogger.Info("ID:"+viewID);
            fromViewID = ".BillingAddCardOnWebsiteView";
            payMethod = "GCC";
            viewModel = new BillingAddCardOnWebsiteViewModel(viewID);
        }

        /// <summary>
        /// Branches on viewModel.Status, then on viewModel.TokenStatus, then on which button
        /// started the check, as recorded in checkStatusType.
        /// </summary>
        protected override void OnCheckIfTokenCreateReady(object obj)
        {
            BillingLogger.Info($"tokenStatus:{viewModel.TokenStatus}, checkStatusType: {checkStatusType}");
            // Any Status other than "100000" skips both token branches and goes to the error popup
            // at the end.
            if("100000" == viewModel.Status)
            {
                if("003" == viewModel.TokenStatus)
                {
                    StopLoading(false);
                    // The toast is shown only when Get New Code started the check, because
                    // pressing that button can also end in a finished registration.
                    if (this.checkStatusType == CheckStatusType.ePressGetNewCode)
                    {
                        BillingToastPopup.Instance.ShowView(CommonReosurce.GetTextResource("TV_SID_BILLING_CBAPR_PAYMENT_CARD_REGISTERED"), true, "P_PopupToast_01");
                    }
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.COMPLTETE_ADD_CREDIT_CARD_VIA_WEBSITE);
                    // Both routes pass viewModel.CardId as Parameter1. Inside a circle the clear
                    // level is the current stack level and the target is the circle end view.
                    // Otherwise the clear level is 1 and the target is the purchase view.
                    if (Router.Instance.IsInCircle())
                    {
                        var ninfo = new NavigateInfo();
                        ninfo.ClearLevel = Router.Instance.GetCurrentStackLevel();
                        ninfo.FromViewID = ".BillingAddCardOnWebsiteView";
                        ninfo.ToViewID = ".BillingCircleEndView";
                        ninfo.Parameter1 = viewModel.CardId;
                        Router.Instance.Navigate(ninfo);
                    }
                    else
                    {
                        var ninfo = new NavigateInfo();
                        ninfo.ClearLevel = 1;
                        ninfo.FromViewID = ".BillingAddCardOnWebsiteView";
                        ninfo.ToViewID = ".BillingPurchaseView";
                        ninfo.Parameter1 = viewModel.CardId;
                        Router.Instance.Navigate(ninfo);
                    }
                }
                else if ("001" == viewModel.TokenStatus || "002" == viewModel.TokenStatus)
                {
                    if (this.checkStatusType == CheckStatusType.ePressContinue)
                    {
                        StopLoading(false);
                        string title = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
                        var msg = "";
                        // Only the message text depends on whether the view is in a circle; the
                        // title and button are the same.
                        if (Router.Instance.IsInCircle())
                        {
                            msg = CommonReosurce.GetTextResource("TV_SID_PAYMENT_DONE_AFTER_FINISH_ADDING_NEW_CARD");
                        }
                        else
                        {
                            msg = CommonReosurce.GetTextResource("TV_SID_BILLING_CBJUL_ADD_PAYMENT_METHOD_VISITING_MSG");
                        }
                        string btnText = CommonReosurce.GetTextResource("COM_TV_SID_OK");
                        ShowPopup(title, msg, btnText, 1, true, "N");
                        popup.PopupBackEvent += ContinuePopup_OnButtonClickEvent;
                    }
                    else if (this.checkStatusType == CheckStatusType.ePressGetNewCode)
                    {
                        viewModel.GetAuthCode("GCC");
                    }
                    else if (this.checkStatusType == CheckStatusType.eXF86Back)
                    {
                        StopLoading(false);
                        Router.Instance.Back(false);
                    }
                }
            }
            else
            {
                StopLoading(false);
                // Focus is returned to the continue button once the error popup built from the
                // view model's result fields is dismissed.
                lastFocusObj = continueButton;
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += NoticePopup_OnButtonClickEvent;
            }

            // Reset runs on every path so that a later result is not read as the reply to this
            // press.
            this.checkStatusType = CheckStatusType.eNone;
        }

        /// <summary>
        /// The KPI start time is recorded before the layout is built. The title text is assigned
        /// after QRRenderView.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Info("");
            BillingKPILog.Instance.SetStartTime(Time.GetTimeOfDay());
            AddCardOnWebsiteRender render = new AddCardOnWebsiteRender();
            this.QRRenderView(render);
            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CCJUL_ADD_CREDIT_DEBIT_CARD");
        }

        /// <summary>
        /// Stores the pressed button before starting the check, because OnCheckIfTokenCreateReady
        /// reads checkStatusType when the result comes back.
        /// </summary>
        protected override void ContinueButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            supportGA.TrackEvent("CONTINUE");
            lastFocusObj = continueButton;
            this.checkStatusType = CheckStatusType.ePressContinue;
            PlayLoading();
            viewModel.CheckIfTokenCreate(authenticationCode.Text);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.SUCCESS_ADD_CREDIT_CARD);
        }

        /// <summary>
        /// Runs the same token check as Continue first. A new code is requested only when the
        /// result is "001" or "002".
        /// </summary>
        protected override void GetNewCodeButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            supportGA.TrackEvent("GET_NEW_CODE");
            lastFocusObj = getNewCodeButton;
            this.checkStatusType = CheckStatusType.ePressGetNewCode;
            PlayLoading();
            viewModel.CheckIfTokenCreate(authenticationCode.Text);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.SELECT_NEW_TEM_CODE_AT_ADD_NEW_CARD);
        }

        /// <summary>
        /// Records the focused button before leaving for the payment-method page.
        /// </summary>
        protected override void ChangePaymentMethod_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            supportGA.TrackEvent("CHANGE_PAY_METHOD");
            lastFocusObj = changePaymentMethodButton;
            NavigateToPaymethodPage();
        }
        
        /// <summary>
        /// Records the focused button before leaving for the management page.
        /// </summary>
        protected override void PaymentInfoButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Info("");
            lastFocusObj = paymentInfoButton;
            NavigateToManagementPage();
        }
    }
}
