/*
 * Shows a screen for confirming an authentication code during card registration, with a countdown
 * for that code. The Continue button, the Get-a-new-code button and the Back key each record an
 * authCodeClickType, start the loading indicator and call viewModel.CheckIfTokenCreate(bgwTid).
 * The result comes back as an EventMediator event keyed by viewID, and OnCheckIfTokenCreateReady
 * uses Status, TokenStatus and the recorded click type to navigate on, show a notice, request a
 * new code or go back. A new-code result reaches OnRequestRegisterPhoneNumReady, which refreshes
 * the code, bgwTid and the timer. bgwTid, authCodeClickType and lastFocusObj are shared across
 * these handlers, and _DestroyView undoes what the constructor and RenderMainLayout set up.
 */
using System;
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core;
using GoogleAnalytics = com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class AddCardKoreaAuthView : FluxBaseView
    {
        /// <summary>
        /// Sends the requests and holds their results (Status, TokenStatus, AuthCode, BgwTid, popup
        /// texts). It is disposed and set to null in _DestroyView.
        /// </summary>
        private BillingAddCardKoreaViewModel viewModel;
        private readonly GoogleAnalytics.BillingGASupportPage supportGA;
        /// <summary>
        /// Counts down the code's lifetime. TimeChangedEvent drives UpdateText and TimeExpiredEvent
        /// drives SetFocusToGetNewCodeButton.
        /// </summary>
        private UITimer uiTimer;
        private AddCardKoreaAuthRender render;

        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingTextBox subtitle2;
        private BillingTextBox authenticationText;
        private BillingTextBox authenticationCode;
        private BillingTextBox expireText;
        private BillingButtonText continueButton;
        private BillingButtonText retryButton;
        /// <summary>
        /// Parsed from navigateInfo.Parameter1 in _RenderView. It only chooses which notice text is
        /// shown after Continue when a management view is in the stack.
        /// </summary>
        private bool isReplaceCard = false;
        /// <summary>
        /// Lifetime handed to ResetTimer each time a code is shown, both on first display and after
        /// a new code arrives.
        /// </summary>
        private const long EXPIRED_TIME_OF_CONFIRM_CODE = 600;
        /// <summary>
        /// Sent with every CheckIfTokenCreate call. It stays empty until it is filled from
        /// Parameter2 on first show or from viewModel.BgwTid after a new code.
        /// </summary>
        private string bgwTid = "";
        /// <summary>
        /// Remembers which action started the pending token check. OnCheckIfTokenCreateReady serves
        /// all three actions and branches on this value for TokenStatus "002" and "003".
        /// </summary>
        private CommonDefines.AuthCodeClickType authCodeClickType;

        public AddCardKoreaAuthView() : base()
        {
            BillingLogger.Info("ID: " + viewID);
            viewModel = new BillingAddCardKoreaViewModel(viewID);
            supportGA = new GoogleAnalytics.BillingGASupportPage("KORCARDREGISTER_Billing", "KORCARDREGISTER_Billing", "KORCARDREGISTER", "KORCARDREG", GoogleAnalytics.BillingGAManager.GAEcommerceStep.NONE);

            uiTimer = new UITimer();
            // Subscriptions made here are removed in _DestroyView before the timer is dropped.
            uiTimer.TimeExpiredEvent += SetFocusToGetNewCodeButton;
            uiTimer.TimeChangedEvent += UpdateText;

            // Registered in the constructor so that results of requests made later in the view's
            // life always find a handler.
            SetEventMediator();
        }

        private void SetEventMediator()
        {
            // Event names are suffixed with viewID, so only results raised for this view instance
            // reach these handlers.
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.REGISTER_PHONE_NUM_READY, viewID), OnRequestRegisterPhoneNumReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReady);
        }

        private void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.REGISTER_PHONE_NUM_READY, viewID), OnRequestRegisterPhoneNumReady);
            // Also removes the deep-link handler that OnKeyEvent may have swapped in, whichever of
            // the two is currently registered.
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReadyOnDeepLinkExit);
        }

        /// <summary>
        /// Used only after the Back key swaps it in for a deep link. It maps TokenStatus to
        /// PayState ("001" to CardAdded, "002" to Complete, "003" to CardAddFailed) and then exits
        /// billing. Any other TokenStatus under status "100000" leaves PayState unchanged, and any
        /// other Status sets CardAddFailed.
        /// </summary>
        private void OnCheckIfTokenCreateReadyOnDeepLinkExit(object obj)
        {
            BillingLogger.Start();
            StopLoading();
            BillingLogger.Info("tokenStatus = " + viewModel.TokenStatus);

            if (viewModel.Status == "100000")
            {
                if ("001" == viewModel.TokenStatus)
                {
                    PaymentManager.Instance.PayState = PaymentState.CardAdded;
                }
                else if ("002" == viewModel.TokenStatus)
                {
                    PaymentManager.Instance.PayState = PaymentState.Complete;
                }
                else if ("003" == viewModel.TokenStatus)
                {
                    PaymentManager.Instance.PayState = PaymentState.CardAddFailed;
                }
            }
            else
            {
                PaymentManager.Instance.PayState = PaymentState.CardAddFailed;
            }
            // Reached on every branch, so the Back key in the deep-link case always ends billing
            // once the check returns.
            BillingProcessManager.Instance.BillingExit();
        }

        private void OnCheckIfTokenCreateReady(object obj)
        {
            BillingLogger.Info($"tokenStatus= {viewModel.TokenStatus}, authCodeClickType= {this.authCodeClickType}");
            if (viewModel.Status == "100000")
            {
                if ("001" == viewModel.TokenStatus)
                {
                    StopLoading();
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.VIEW_BINDING_CREDIT);

                    // Inside a circle flow the stack is cleared to the current level and the
                    // circle end view opens. Otherwise the stack is cleared to level 1 and the
                    // purchase view opens with the card's PaymethodID, which is null when
                    // KorCreditCard is null.
                    if (Router.Instance.IsInCircle())
                    {
                        var navigateInfo = new NavigateInfo();
                        navigateInfo.ClearLevel = Router.Instance.GetCurrentStackLevel();
                        navigateInfo.FromViewID = ".BillingAddCardKoreaAuthView";
                        navigateInfo.ToViewID = ".BillingCircleEndView";
                        Router.Instance.Navigate(navigateInfo);
                    }
                    else
                    {
                        var navigateInfo = new NavigateInfo();
                        navigateInfo.ClearLevel = 1;
                        navigateInfo.FromViewID = ".BillingAddCardKoreaAuthView";
                        navigateInfo.ToViewID = ".BillingPurchaseView";
                        navigateInfo.Parameter1 = PaymentManager.Instance.KorCreditCard?.PaymethodID;

                        Router.Instance.Navigate(navigateInfo);
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.VIEW_BINDING_CREDIT);
                    }
                }
                else if ("002" == viewModel.TokenStatus
                        || "003" == viewModel.TokenStatus)
                {
                    // For TokenStatus "002" or "003" the outcome depends on the action: Continue
                    // shows a notice, Get-a-new-code requests a fresh code, and Back leaves the
                    // view.
                    if (this.authCodeClickType == CommonDefines.AuthCodeClickType.CONTINUE)
                    {
                        StopLoading();
                        var title = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
                        var content = "";
                        // With a management view in the stack the notice text depends on
                        // isReplaceCard; otherwise a single text is used.
                        if (Router.Instance.IsManagementViewInStack())
                        {
                            if (!isReplaceCard)
                            {
                                content = CommonReosurce.GetTextResource("TV_SID_PAYMENT_SELELCT_DONE_AFTER_FINISH_ADDING_PAYEMNT_CARD");
                            }
                            else
                            {
                                content = CommonReosurce.GetTextResource("TV_SID_PAYMENT_SELECT_CONE_FINSH_CHANGING_KR_17");
                            }
                        }
                        else
                        {
                            content = CommonReosurce.GetTextResource("TV_SID_PAYMENT_SELELCT_CONTINUE_COMPLETE_PAYMENT_MOBILE");
                        }
                        var btnTitle = CommonReosurce.GetTextResource("COM_TV_SID_OK");
                        int returnMode = 1;
                        ShowPopup(title, content, btnTitle, returnMode, true, "N");
                        // The handler is attached after ShowPopup, so it relies on ShowPopup
                        // having set the popup field.
                        popup.PopupBackEvent += NoticePopup_OnButtonClickEvent;
                    }
                    else if (this.authCodeClickType == CommonDefines.AuthCodeClickType.NEW_CODE)
                    {
                        // Loading is not stopped here; OnRequestRegisterPhoneNumReady stops it
                        // once the new-code request returns.
                        viewModel.RequestRegisterPhoneNum();
                    }
                    else if (this.authCodeClickType == CommonDefines.AuthCodeClickType.BACK)
                    {
                        StopLoading();
                        Router.Instance.Back(false);
                    }
                }
            }
            else
            {
                // Any Status other than "100000" ends in a contact notice, whatever the click
                // type, and focus is set to return to Continue.
                StopLoading();
                lastFocusObj = continueButton;
                var title = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
                string noticeContent = string.Format(CommonReosurce.GetTextResource("TV_SID_PAYMENT_MIX_UNABLE_REQUEST_COTACT"), "support@billing-help.example", "000000");
                var btnTitle = CommonReosurce.GetTextResource("COM_TV_SID_OK");
                ShowPopup(title, noticeContent, btnTitle, viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += NoticePopup_OnButtonClickEvent;
            }
        }

        /// <summary>
        /// Closes the notice for both the token-check popups and needs no extra state.
        /// </summary>
        private void NoticePopup_OnButtonClickEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            HidePopup();
        }
        /// <summary>
        /// Handles the result of RequestRegisterPhoneNum, which is issued only from the NEW_CODE
        /// branch of OnCheckIfTokenCreateReady.
        /// </summary>
        private void OnRequestRegisterPhoneNumReady(object obj)
        {
            BillingLogger.Start();
            StopLoading();

            if (viewModel.Status == "100000")
            {
                lastFocusObj = continueButton;
                authenticationCode.Text = viewModel.AuthCode;
                bgwTid = viewModel.BgwTid;

                // Time already spent since the response arrived is charged to the timer. For
                // example, if GetTimeOfDay returns 1005 and RequestCBReceiveTime is 1000,
                // EscapeTime is 5 before the countdown restarts.
                uiTimer.EscapeTime = Utils.Time.GetTimeOfDay() - RequestManager.Instance.RequestCBReceiveTime;
                BillingLogger.Info($"authcode= {authenticationCode.Text}, bgwtid= {bgwTid}, escapeTime= {uiTimer.EscapeTime}");
                uiTimer.ResetTimer(EXPIRED_TIME_OF_CONFIRM_CODE);

                SetFocus();
            }
            else
            {
                BillingLogger.Info("Error Status: " + viewModel.Status);

                // On failure focus goes to the retry button, so the user can ask for another code
                // once the popup closes.
                lastFocusObj = retryButton;
                ShowPopup(viewModel.ResultTitle, viewModel.Result,
                    CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                    viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += RegisterPhoneNumFailed_OnBackEvent;
            }
        }

        private void RegisterPhoneNumFailed_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info("Button back: " + e.BackType);

            HidePopup();
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();

            if (navigateInfo?.Parameter1 != null)
            {
                // Boolean.TryParse accepts "true" or "false" in any letter case. Any other text
                // leaves isReplaceCard false, because TryParse writes false on failure.
                Boolean.TryParse(navigateInfo?.Parameter1.ToString(), out isReplaceCard);
            }
            BillingLogger.Info($"isReplaceCard: {isReplaceCard}");
            RenderMainLayout();
            supportGA.TrackPageView();
        }

        /// <summary>
        /// Event handlers are removed before the view model is disposed and cleared. The state
        /// fields are then reset so that a later render starts from defaults.
        /// </summary>
        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            UnSetEventMediator();

            viewModel.Dispose();
            viewModel = null;

            uiTimer.StopTimer();
            uiTimer.TimeExpiredEvent -= SetFocusToGetNewCodeButton;
            uiTimer.TimeChangedEvent -= UpdateText;
            uiTimer = null;

            DestroyMainLayout();

            isReplaceCard = false;
            this.bgwTid = "";
            this.authCodeClickType = CommonDefines.AuthCodeClickType.NONE;
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            UpdateView();
            ShowMainLayout();

            if (!renderComplete)
            {
                // Parameter2 is read as a List of [code, bgwTid, escapeTime]. A list with fewer
                // than three entries throws on indexing, and a non-numeric third entry throws in
                // Convert.ToInt64.
                var param = (navigateInfo?.Parameter2 as List<string>);
                if (param != null)
                {
                    authenticationCode.Text = param[0];
                    bgwTid = param[1];
                    uiTimer.EscapeTime = Convert.ToInt64(param[2]);
                    BillingLogger.Info($"authcode = {authenticationCode.Text}, bgwtid = {bgwTid}, escapeTime = {uiTimer.EscapeTime}");
                }
                lastFocusObj = continueButton;
                // The timer is restarted even without Parameter2, keeping whatever EscapeTime it
                // already had.
                uiTimer.ResetTimer(EXPIRED_TIME_OF_CONFIRM_CODE);

                SetFocus();
            }
            else
            {
                // If the remembered focus target is hidden, focus falls back to Continue.
                if (lastFocusObj.Visibility == false)
                {
                    lastFocusObj = continueButton;
                }
                string ttsText = TtsPrepareFirstEnterText();
                TtsSetFirstEnterText(ttsText);
                // On later shows the screen text is spoken again but the timer is left running as
                // it was.
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        /// <summary>
        /// On expiry any open popup is closed and focus moves to the retry button.
        /// </summary>
        private void SetFocusToGetNewCodeButton(object sender, EventArgs e)
        {
            BillingLogger.Start();
            lastFocusObj = retryButton;
            if (this.popup != null) HidePopup();
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        private void UpdateText(object sender, long time)
        {
            // The resource text carries a "{0}" placeholder, which is replaced with the remaining
            // time as formatted by ExpireTimeToString.
            expireText.Text = CommonReosurce.GetTextResource("COM_SID_MIX_AUTHENTICATION_CODE_EXPIRES_IN").Replace("{0}", UIUtil.ExpireTimeToString(time));
        }

        /// <summary>
        /// Only the first call after render speaks the screen text and sets renderComplete;
        /// ShowView uses that flag to tell a first show from a return. Nothing happens when
        /// lastFocusObj is null.
        /// </summary>
        private void SetFocus()
        {
            BillingLogger.Start();
            if (null != lastFocusObj)
            {
                if (!renderComplete)
                {
                    string ttsText = TtsPrepareFirstEnterText();
                    TtsSetFirstEnterText(ttsText);
                    renderComplete = true;
                }
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// The token check runs first; its handler decides between navigating on and showing a
        /// notice.
        /// </summary>
        private void ContinueButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            lastFocusObj = continueButton;
            this.authCodeClickType = CommonDefines.AuthCodeClickType.CONTINUE;
            PlayLoading();
            viewModel.CheckIfTokenCreate(bgwTid);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BUTTON_CONTINUE);
        }

        /// <summary>
        /// A new code is not requested directly. If the check reports "001" the card is already
        /// registered and the handler navigates on, just as for Continue; only "002" or "003" leads
        /// to RequestRegisterPhoneNum.
        /// </summary>
        private void GetNewCodeButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            lastFocusObj = retryButton;
            this.authCodeClickType = CommonDefines.AuthCodeClickType.NEW_CODE;

            PlayLoading();
            viewModel.CheckIfTokenCreate(bgwTid);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BUTTON_GET_NEW_CODE);
        }
        /// <summary>
        /// Only key-down events are handled. XF86Back is consumed by returning true; every other
        /// key goes to the base class.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                BillingLogger.Info("key name: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // For a deep link with exactly two views on the stack, the result handler is
                    // swapped so that the check ends billing instead of navigating. The swap is
                    // not undone here; UnSetEventMediator removes it.
                    if (BillingReturnDataManager.Instance.IsDeepLink && Router.Instance.GetStackCount() == 2)
                    {
                        PlayLoading();
                        EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReady);
                        EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReadyOnDeepLinkExit);
                        viewModel.CheckIfTokenCreate(bgwTid);
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.VIEW_BINDING_EXIT);
                    }
                    else
                    {
                        // Otherwise Back still checks the token first. A "001" result navigates
                        // on, and "002" or "003" goes back.
                        this.authCodeClickType = CommonDefines.AuthCodeClickType.BACK;
                        PlayLoading();
                        viewModel.CheckIfTokenCreate(bgwTid);
                    }
                    return true;
                }
            }

            return base.OnKeyEvent(source, e);
        }

        /// <summary>
        /// The control fields are aliases of the render's children, so they refer to live controls
        /// only between this call and DestroyMainLayout.
        /// </summary>
        protected override void RenderMainLayout()
        {
            BillingLogger.Start();

            render = new AddCardKoreaAuthRender(LayoutTypes.LinearLayout);
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            title = render.title;
            subtitle1 = render.subtitle1;
            subtitle2 = render.subtitle2;
            authenticationText = render.authenticationText;
            authenticationCode = render.authenticationCode;
            expireText = render.expireText;
            continueButton = render.continueButton;
            retryButton = render.retryButton;
            KnoxLayout = render.KnoxLayout;

            title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CCJUL_CHECK_MOBILE_PHONE");
            subtitle1.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_ADD_SIMPLE_PAYMENT_TEXT_PHON");
            string ssoID = TVStatusGetter.Instance.GetSSOAccount();
            subtitle2.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_12").Replace("{0}", ssoID);
            authenticationText.Text = CommonReosurce.GetTextResource("COM_SID_AUTHENTICATION_CODE");
            // Before any request completes this shows whatever AuthCode the view model already
            // holds. ShowView or a new-code result overwrites it.
            authenticationCode.Text = viewModel.AuthCode;
            expireText.Text = "";

            // The label reads Done when a management view is in the stack and Continue otherwise.
            if (Router.Instance.IsManagementViewInStack())
            {
                continueButton.Text = CommonReosurce.GetTextResource("COM_SID_DONE");
            }
            else
            {
                continueButton.Text = CommonReosurce.GetTextResource("COM_MIS_BUTTON_CONTINUE_P");
            }
            continueButton.ClickedEvent += ContinueButton_OnClickEvent;

            retryButton.Text = CommonReosurce.GetTextResource("COM_SID_GET_A_NEW_CODE");
            retryButton.ClickedEvent += GetNewCodeButton_OnClickEvent;

            mainLayout.Add(render);
            mainLayout.UpdateLayout();

        }
        /// <summary>
        /// Click handlers are detached before the render is removed and disposed. Null checks allow
        /// this to run even if RenderMainLayout never ran.
        /// </summary>
        protected override void DestroyMainLayout()
        {
            BillingLogger.Info(" ");

            if (null != continueButton)
            {
                continueButton.ClickedEvent -= ContinueButton_OnClickEvent;
            }

            if (null != retryButton)
            {
                retryButton.ClickedEvent -= GetNewCodeButton_OnClickEvent;
            }

            if (render != null)
            {
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        /// <summary>
        /// Joins the visible texts in screen order, from the title down to the expiry line, into a
        /// single string that is spoken on entry.
        /// </summary>
        private string TtsPrepareFirstEnterText()
        {
            string ttsText = "";
            ttsText = TtsUtil.ConcatTtsText(ttsText, title.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, subtitle1.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, subtitle2.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, authenticationText.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, authenticationCode.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, expireText.Text);
            return ttsText;
        }
    }
}
