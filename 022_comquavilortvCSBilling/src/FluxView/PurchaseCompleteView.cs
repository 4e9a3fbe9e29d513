/*
 * Shows the purchase-complete screen and lets the user change the confirmation e-mail address.
 * RenderMainLayout builds a PurchaseCompleteRender, fills its texts from resources, the SSO
 * account and the stored user e-mail, and wires the Done and Change Email buttons. Done calls
 * BillingExit. Change Email opens a BillingEntryView and passes the entered address and the
 * invoice id to the view model. The CHANGE_EMAIL_READY subscription made in the constructor then
 * updates the guide text or shows a failure popup. _DestroyView removes that subscription and
 * disposes the view model, the entry view and the layout.
 */
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class PurchaseCompleteView : FluxBaseView
    {
        /// <summary>
        /// Created in the constructor and nulled in _DestroyView, so OnChangeEmailReady must not
        /// run after destruction.
        /// </summary>
        private BillingPurchaseCompleteViewModel viewModel = null;
        /// <summary>
        /// Overwritten in _RenderView with an `as string` cast, so it becomes null when Parameter1
        /// is missing or not a string.
        /// </summary>
        private string invoiceId = "";
        private readonly BillingGASupportPage supportGA;
        private PurchaseCompleteRender render;
        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingTextBox subtitle2;
        private BillingImageBox paypalIcon;
        private BillingImageBox completeIconImage;
        private BillingTextBox guideText;
        private BillingButtonText doneButton;
        private BillingButtonText chgEmailButton;
        /// <summary>
        /// Non-null only while the e-mail entry view is open; PauseView and _DestroyView test this
        /// to decide whether to dispose it.
        /// </summary>
        private BillingEntryView imeView;
        /// <summary>
        /// Comes from Parameter2 of the navigation info; when it is null, no Google Analytics hits
        /// are sent for this page.
        /// </summary>
        BillingGAEcommerce3RdStepModel supportGAData;

        public PurchaseCompleteView()
        {
            BillingLogger.Info("ID: " + viewID);
            // The view model must exist before SetEventMediator, because the subscribed handler
            // reads its Status, Email and popup fields.
            viewModel = new BillingPurchaseCompleteViewModel(viewID);

            this.supportGA = new BillingGASupportPage("COMPLETPAYMENT_Billing", "COMPLETPAYMENT_Billing",
                "COMPLETPAYMENT", "CMPLTPAY",
                BillingGAManager.GAEcommerceStep.THIRD_STEP);

            SetEventMediator();
        }

        #region Mediator
        private void SetEventMediator()
        {
            // The event name is built with this view's viewID, and the same name is used in
            // UnSetEventMediator so the handler can be removed.
            EventMediator.On(BillingEvent.GetUniqueEventName("CHANGE_EMAIL_READY", viewID), OnChangeEmailReady);
        }

        private void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("CHANGE_EMAIL_READY", viewID), OnChangeEmailReady);
        }

        private void OnChangeEmailReady(object obj)
        {
            BillingLogger.Start();
            lastFocusObj = chgEmailButton;
            // Ends the loading indicator that SelectDone started before calling ChangeEmail.
            StopLoading(false);
            // Only the exact status "100000" counts as success; any other value, including null,
            // shows the failure popup.
            if (viewModel.Status == "100000")
            {
                BillingLogger.Info("Change Email Success!");
                PaymentManager.Instance.UserInfo.Email = viewModel.Email;
                guideText.Text = CommonReosurce.GetTextResource("COM_SID_MIX_PAY_CONFIRMATION_MAIL_SENT").Replace("{0}", PaymentManager.Instance.UserInfo.Email);
                FocusManager.Instance.SetCurrentFocusView(chgEmailButton);
            }
            else
            {
                BillingLogger.Info("Change Email Failed!");

                this.ShowPopup(viewModel.ResultTitle, viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += PaymentFailedPopup_OnBackEvent;
            }
        }

        private void PaymentFailedPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info("Button back: " + e.BackType);
            HidePopup(true);
        }
        #endregion

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // With a null navigateInfo, both casts yield null: the view still renders, but
            // invoiceId is null and tracking is skipped.
            this.invoiceId = navigateInfo?.Parameter1 as string;
            supportGAData = navigateInfo?.Parameter2 as BillingGAEcommerce3RdStepModel;
            RenderMainLayout();

            // Sets the Done button as the first focus target for ShowView; a later e-mail change
            // moves it to the change-email button.
            lastFocusObj = doneButton;
            renderComplete = true;

            if(supportGAData != null)
                this.TrackPurchaseDonePageLoadGAEvent();
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            UnSetEventMediator();
            // The subscription is removed before the view model is nulled, because a late
            // CHANGE_EMAIL_READY would otherwise dereference null.
            viewModel.Dispose();
            viewModel = null;
            if (null != imeView)
            {
                imeView.Dispose();
                imeView = null;
            }
            DestroyMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            ShowMainLayout();
            // Focus is cleared before the text-to-speech text is set and lastFocusObj is focused;
            // when lastFocusObj is null, neither step runs.
            FocusManager.Instance.ClearFocus();

            if (lastFocusObj != null)
            {
                string helpText = TtsPrepareFirstEnterText();
                TtsSetFirstEnterText(helpText);
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            // If the entry view is open, pausing only closes it and skips base.PauseView;
            // otherwise the base pause runs.
            if (null != imeView)
            {
                imeView.Dispose();
                imeView = null;
            }
            else
            {
                base.PauseView();
            }
        }

        #region UI Util Function
        private void DoneButton_OnClickEvent(object sender, System.EventArgs e)
        {
            BillingLogger.Start();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_ED_E_CP_DONE_CL);
            // One KPI event is logged before BillingExit and another after it.
            BillingProcessManager.Instance.BillingExit();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_PTN_E_BL_DONE);
        }

        private void ChgEmailButton_OnClickEvent(object sender, System.EventArgs e)
        {
            BillingLogger.Start();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_ED_E_CP_CHG_EMAIL_CL);
            // Records this button so that SelectCancel can return focus to it.
            lastFocusObj = chgEmailButton;

            // Each click creates a new entry view and subscribes to its done and cancel events,
            // which both dispose it.
            imeView = new BillingEntryView(BillingImeType.eImeNormalEmail);
            imeView.SelectCancelAndPressReturnKeyEvent += SelectCancel;
            imeView.SelectDoneBtnEvent += SelectDone;
            imeView.RenderView(CommonReosurce.GetTextResource("TV_SID_ENTER_NEW_EMAIL_ADDRESS"), 50);
        }

        //IME select done button
        private void SelectDone(object obj, SelectDoneBtnEventArgs e)
        {
            BillingLogger.Info("Select done: " + e.InputString);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_PTN_E_EM_IME_DONE);
            // The entry view is disposed before loading starts; the reply arrives later through
            // OnChangeEmailReady.
            imeView.Dispose();
            imeView = null;

            PlayLoading();
            viewModel.ChangeEmail(this.invoiceId, e.InputString);
        }

        //IME select cancel button
        private void SelectCancel(object obj, SelectCancelAndPressReturnKeyEventArgs e)
        {
            BillingLogger.Start();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_PTN_E_EM_IME_CANCEL);
            imeView.Dispose();
            imeView = null;
            // Returns focus to the button recorded when the entry view was opened.
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        #endregion

        #region GoogleAnalyticsData
        private void TrackPurchaseDonePageLoadGAEvent()
        {
            BillingLogger.Start();
            // The page view is sent before the ecommerce hit.
            supportGA.TrackPageView();

            // The four base fields are always sent, with the values as stored in supportGAData.
            var parameters = new Dictionary<string, string>() {
                    {"ti", supportGAData.InvoiceId},
                    {"tr", supportGAData.FinalAmount},
                    {"tt", supportGAData.FinalTaxAmount},
                    {"ts", supportGAData.PriceSaved}
                };
            BillingLogger.Start();

            // Coupon and gift-card ids are added only when non-blank; for example, a coupon id of
            // "  " leaves out the "tcc" key.
            if(!string.IsNullOrWhiteSpace(supportGAData.SelectCouponId))
                parameters["tcc"] = supportGAData.SelectCouponId;

            BillingLogger.Start();
            if(!string.IsNullOrWhiteSpace(supportGAData.SelectGiftcardId))
                parameters["ta"] = supportGAData.SelectGiftcardId;

            BillingLogger.Start();
            supportGA.TrackEcommerce(parameters);
        }
        #endregion

        #region FluxMainLayoutMethod
        protected override void RenderMainLayout()
        {
            BillingLogger.Start();
            // The render is sized to fit its children.
            render = new PurchaseCompleteRender(Tizen.TV.FLUX.Component.LayoutTypes.TYPE_NONE);
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;

            // Control references are copied from the render so that handlers, text-to-speech and
            // DestroyMainLayout can reach them.
            title = render.title;
            subtitle1 = render.subtitle1;
            subtitle2 = render.subtitle2;
            paypalIcon = render.paypalIcon;
            completeIconImage = render.completeIconImage;
            guideText = render.guideText;
            doneButton = render.doneButton;
            chgEmailButton = render.chgEmailButton;
            KnoxLayout = render.KnoxLayout;

            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_14");
            subtitle1.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_13_ABBR_CUT");
            string SSOAccount = TVStatusGetter.Instance.GetSSOAccount();
            // The SSO account replaces {0} in the subtitle text.
            subtitle2.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_12").Replace("{0}", SSOAccount);

            paypalIcon.ImageUrl("billing_logo_paypal_full");
            completeIconImage.ImageUrl("billing_icon_complete");
            // The e-mail read here is the stored value at render time; OnChangeEmailReady rewrites
            // this text after a successful change.
            guideText.Text = CommonReosurce.GetTextResource("COM_SID_MIX_PAY_CONFIRMATION_MAIL_SENT")
                                    .Replace("{0}", PaymentManager.Instance.UserInfo.Email);
            doneButton.Text = CommonReosurce.GetTextResource("COM_SID_DONE");
            doneButton.ClickedEvent += DoneButton_OnClickEvent;
            chgEmailButton.Text = CommonReosurce.GetTextResource("COM_SID_CHANGE_E_MAIL_ADDRESS");
            chgEmailButton.ClickedEvent += ChgEmailButton_OnClickEvent;

            // The PayPal logo is shown only when the current payment method string equals "PP".
            if (PaymentManager.Instance.CurrentPayMethodStringDefine == "PP")
                paypalIcon.Show();

            // The render is added to mainLayout and the layout is refreshed so that the
            // fit-to-children sizing applies.
            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();
            // Null checks allow this to run even if RenderMainLayout never assigned the buttons.
            if (null != doneButton)
            {
                doneButton.ClickedEvent -= DoneButton_OnClickEvent;
            }

            if (null != chgEmailButton)
            {
                chgEmailButton.ClickedEvent -= ChgEmailButton_OnClickEvent;
            }

            if (render != null)
            {
                // The render is removed from mainLayout before it is disposed, and then nulled so
                // a second call does nothing.
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }
        #endregion
        #region tts

        string TtsPrepareFirstEnterText()
        {
            // Joins the title, both subtitles and the guide text, in that order, starting from an
            // empty string; the guide text includes any changed e-mail because it is read at call
            // time.
            string helpText = "";
            helpText = TtsUtil.ConcatTtsText(helpText, title.Text);
            helpText = TtsUtil.ConcatTtsText(helpText, subtitle1.Text);
            helpText = TtsUtil.ConcatTtsText(helpText, subtitle2.Text);
            helpText = TtsUtil.ConcatTtsText(helpText, guideText.Text);

            return helpText;
        }

        #endregion
    }
}
