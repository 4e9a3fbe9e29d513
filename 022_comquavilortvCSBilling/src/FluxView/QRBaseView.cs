/*
 * Abstract base view for billing screens that show a QR code and an authentication code to be used
 * on another device, in card registration, payment verification, QR payment and PIN setup flows,
 * with fromViewID selecting the flow. The constructor creates a QRTimer and subscribes to mediator
 * events keyed by viewID, and a subclass then calls QRRenderView to bind the render's widgets.
 * ShowView requests a code from the view model. OnRequestAuthCodeReady fills in the code, website,
 * QR image and countdown and starts the timer. Each timer tick counts the code down and, in the
 * two QR flows, may call PollingStatus. The back key and timer share the polling flags,
 * checkStatusType and lastFocusObj.
 */
using System;
using System.Globalization;
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Subclasses supply the render and override the empty virtual hooks below to react to button
    /// clicks and to status and polling results.
    /// </summary>
    public abstract class QRBaseView : FluxBaseView
    {
        /// <summary>
        /// Records which user action started the status check now in progress. IsNeedPolling
        /// requires eNone, so polling pauses while a check is pending. ResumeView and
        /// OnRequestAuthCodeReady reset it to eNone.
        /// </summary>
        protected enum CheckStatusType
        {
            eNone = 0,
            ePressContinue,
            ePressGetNewCode,
            eCancelPayment,
            ePayMethod,
            eManagement,
            eXF86Back
        };

        /// <summary>
        /// Actions the user took while a poll was in flight, held in userInputWhenPolling; in this
        /// class only the back key stores a value (eXF86Back).
        /// </summary>
        protected enum CachedUserInputType
        {
            eNone = 0,
            ePressContinue,
            ePressGetNewCode,
            ePressPaymethod,
            ePressManagement,
            eXF86Back
        };

        /// <summary>
        /// Created only in QRRenderView, for the card-registration flows (.BillingPaypalLoginView
        /// and .BillingAddCardOnWebsiteView).
        /// </summary>
        protected BillingGASupportPage supportGA = null;

        protected QRTimer qrTimer;
        /// <summary>
        /// Number of timer ticks to wait after a new code arrives before polling may start;
        /// SetQRCodeRemainingTime copies it into pollingDelayTime.
        /// </summary>
        private const int DELAY_TIME = 10;
        /// <summary>
        /// True only if all of these hold: the code has not expired, no poll is running, HideView
        /// has not stopped polling, no status check is pending, no popup is open, and pollingCount
        /// is a multiple of POLLING_INTERVAL. With an interval of 3, counts 0, 3 and 6 pass and
        /// counts 1, 2 and 4 fail, so at most every third eligible tick polls.
        /// </summary>
        protected bool IsNeedPolling
        {
            get
            {
                return qrCodeRemainingTime > 0 && !isPolling && !isPollingStop 
                    && checkStatusType == CheckStatusType.eNone && popup == null && pollingCount % POLLING_INTERVAL == 0;
            }
        }

        /// <summary>
        /// True when the bottom buttons must be hidden: a management view is on the stack, the
        /// session came from a deep link, the flow is payment verification, or the flow is QR
        /// payment without TV pay or without any live pay method.
        /// </summary>
        private bool IsHideChangePaymentAndPaymentInfoButtons => Router.Instance.IsManagementViewInStack() || BillingReturnDataManager.Instance.IsDeepLink ||
                    (fromViewID == ".BillingPaymentVerificationView") || (fromViewID == ".BillingQRForPaymentView" && (!isTvPay || PaymentManager.Instance.NumberOfAlivePayMethod == 0));

        protected string payMethod = "";
        protected string fromViewID = ""; // previous view ID
        protected const string viewIDModifier = "."; // view IDs start with it
        protected string lastAuthCode = "";
        /// <summary>
        /// Set to -1 once expiry has been handled or after ResetDataAfterCancelPayment.
        /// OnTimeChangedEvent runs its expiry step only at exactly 0, so that step runs once per
        /// code.
        /// </summary>
        protected long qrCodeRemainingTime = 0;  // second, if time is over, new authenticationcode should be given.
        /// <summary>
        /// Incremented on every tick after the polling delay has run out, whether or not a poll was
        /// sent; IsNeedPolling reads its remainder.
        /// </summary>
        protected long pollingCount = 0;
        protected bool isPolling = false;
        /// <summary>
        /// Set to true by HideView and to false by ShowView, so no polling happens while the view
        /// is hidden.
        /// </summary>
        protected bool isPollingStop = false;
        protected CachedUserInputType userInputWhenPolling = CachedUserInputType.eNone;
        /// <summary>
        /// Counts down once per tick in the QR flows and is reset to DELAY_TIME whenever a new
        /// code's countdown starts.
        /// </summary>
        protected long pollingDelayTime = DELAY_TIME;
        private const int POLLING_INTERVAL = 3;

        private QRBaseRender render;

        protected BillingLayout bottomLineLayout;

        protected BillingTextBox title;
        protected BillingTextBox subtitle1;
        protected BillingTextBox subtitle2;
        protected BillingImageBox qrCode;
        protected BillingTextBox websiteText;
        protected BillingTextBox website;
        protected BillingTextBox authenticationText;
        protected BillingTextBox authenticationCode;
        protected BillingTextBox noticeText;
        protected BillingButtonText continueButton;
        protected BillingButtonText getNewCodeButton;
        protected BillingButtonIcon changePaymentMethodButton;
        protected BillingButtonIcon paymentInfoButton;

        protected CheckStatusType checkStatusType = CheckStatusType.eNone;

        protected BillingQRBaseViewModel viewModel;
        /// <summary>
        /// Cleared by ResetGetNewCodeRetryCount whenever the QR payment view is shown again.
        /// </summary>
        protected int getNewCodeRetryCount = 0;
        protected int maxRetryCount = 3;

        /// <summary>
        /// Read only by IsHideChangePaymentAndPaymentInfoButtons in this class.
        /// </summary>
        protected bool isTvPay = false;

        /// <summary>
        /// The empty virtual handlers below are the defaults. SetEventMediator and RenderMainLayout
        /// attach them, so a subclass override is what actually runs.
        /// </summary>
        protected virtual void OnCheckIfTokenCreateReady(object obj) { }
        protected virtual void ContinueButton_OnClickEvent(object sender, EventArgs e) { }

        protected virtual void GetNewCodeButton_OnClickEvent(object sender, EventArgs e) { }

        protected virtual void ChangePaymentMethod_OnClickEvent(object sender, EventArgs e) { }

        protected virtual void PaymentInfoButton_OnClickEvent(object sender, EventArgs e) { }

        protected virtual void OnCheckPayStatusReady(object obj) { }

        protected virtual void OnPollingStatusReady(object obj) { }

        protected virtual void OnInvokeCancelOrErrorEventHandler(object obj) { }

        protected virtual void PollingStatus() { }

        protected virtual void OnCancelQRPaymentReady(object obj) { }

        /// <summary>
        /// Subscribes in the constructor, so responses tagged with this viewID are received even
        /// before the view is first shown.
        /// </summary>
        protected QRBaseView()
        {
            BillingLogger.Info("ID:" + viewID);

            SetQRTimer();
            SetEventMediator();
        }

        private void SetQRTimer()
        {
            qrTimer = new QRTimer();
            qrTimer.TimeChangedEvent += OnTimeChangedEvent;
        }

        /// <summary>
        /// Runs on each timer tick and does nothing until the first code has been rendered, because
        /// the widgets it writes are bound only then. While time remains, it shows the current
        /// value and then decrements it, so a value of 3 displays 3, 2 and 1 on successive ticks.
        /// The tick that sees 0 moves focus to Get New Code, and the value then drops to -1.
        /// </summary>
        private void OnTimeChangedEvent(object sender, EventArgs e)
        {
            if (renderComplete == false)
            {
                return;
            }

            if (qrCodeRemainingTime > 0)
            {
                subtitle2.Text = CommonReosurce.GetTextResource("COM_SID_MIX_AUTHENTICATION_CODE_EXPIRES_IN").Replace("{0}", UIUtil.ExpireTimeToString(qrCodeRemainingTime));
                --qrCodeRemainingTime;
            }
            else if (qrCodeRemainingTime == 0)
            {
                SetFocusToGetNewCodeButton(sender, e);
                --qrCodeRemainingTime;
            }

            // Polling applies only to the QR payment and PIN setup flows. With DELAY_TIME 10,
            // ticks 1 to 10 only count the delay down. Tick 11 checks IsNeedPolling with
            // pollingCount 0 and polls, tick 14 polls at count 3, and so on.
            if (fromViewID == ".BillingQRForPaymentView" || fromViewID == ".BillingQRForSetupPINView")
            {
                if (pollingDelayTime > 0)
                {
                    pollingDelayTime--;
                    return;
                }
                else if (pollingDelayTime == 0)
                {
                    if (IsNeedPolling)
                        PollingStatus();
                    ++pollingCount;
                }
            }
        }

        private void SetAuthCodeText()
        {
            BillingLogger.Start("");
            // The code is also kept in lastAuthCode, because the QR payment and PIN setup code
            // requests in ShowView send the previous code.
            authenticationCode.Text = lastAuthCode = viewModel.AuthCode;
        }

        /// <summary>
        /// The web address shown depends on the flow: the pay URL, the PIN URL, or the checkout
        /// domain for every other flow.
        /// </summary>
        private void SetWebsiteText()
        {
            BillingLogger.Info("fromViewID: " + fromViewID);

            if (fromViewID == ".BillingQRForPaymentView")
            {
                website.Text = viewModel.WebBillingClientPayUrl;
            }
            else if (fromViewID == ".BillingQRForSetupPINView")
            {
                website.Text = viewModel.WebBillingClientPinUrl;
            }
            else
            {
                website.Text = viewModel.CheckoutDomain;
            }
        }

        /// <summary>
        /// Builds an RGB888 buffer of the source size from DeeplinkUrl, then scales it with
        /// nearest-neighbour interpolation so the QR modules keep hard edges instead of being
        /// blurred.
        /// </summary>
        private void SetQRCodeImage()
        {
            BillingLogger.Start("");
            byte[] originQR = QRCodeUtil.CreateQRCodeImageBuffer(viewModel.DeeplinkUrl);
            var reScaleQR = new ImageBuffer(originQR, (uint)originQR.Length, OSDDefines.QR_CODE_SOURCE_W, OSDDefines.QR_CODE_SOURCE_H, PixelFormat.RGB888);
            reScaleQR.Scale(OSDDefines.ADD_CARD_ON_WEB_QR_CODE_PIXEL_W, OSDDefines.ADD_CARD_ON_WEB_QR_CODE_PIXEL_H, Interpolation.Nearest);
            qrCode.ImageBuffer = reScaleQR;
        }

        /// <summary>
        /// Remaining time is the timeout minus the time elapsed since the response was received.
        /// With a timeout of 300, an elapsed time of 20 gives 280, and an elapsed time of 400 gives
        /// 0, which the next tick treats as expired. long.Parse throws a FormatException if Timeout
        /// is not numeric.
        /// </summary>
        private void SetQRCodeRemainingTime()
        {
            BillingLogger.Start("");

            long diffTime = Utils.Time.GetTimeOfDay() - RequestManager.Instance.RequestCBReceiveTime;
            BillingLogger.Info($"authcode: {authenticationCode.Text}, escapeTime: {diffTime}");

            long timeout = long.Parse(viewModel.Timeout, CultureInfo.InvariantCulture);
            qrCodeRemainingTime = (diffTime < timeout) ? (timeout - diffTime) : 0;

            // A new code restarts the polling delay, so polling never starts right away on a new
            // code.
            pollingDelayTime = DELAY_TIME;
            subtitle2.Text = CommonReosurce.GetTextResource("COM_SID_MIX_AUTHENTICATION_CODE_EXPIRES_IN").Replace("{0}", UIUtil.ExpireTimeToString(qrCodeRemainingTime));
            qrTimer.StartTimer();
        }

        /// <summary>
        /// Shared handler for the four code-ready events. On success it starts the countdown and
        /// timer, then fills in the code, the website and the QR image. On failure it shows the
        /// server's error popup with Get New Code as the focus target.
        /// </summary>
        protected void OnRequestAuthCodeReady(object obj)
        {
            BillingLogger.Info($"renderComplete: {renderComplete}");

            StopLoading(false);

            if (viewModel.Status == BillingResponseCodes.CODE_SUCCESS)
            {
                lastFocusObj = continueButton;
                SetQRCodeRemainingTime();
                SetAuthCodeText();
                SetWebsiteText();
                SetQRCodeImage();
                // Only the first successful response counts as the first render; later new codes
                // skip the PIN popup and the first-entry TTS prompt.
                if (renderComplete == false)
                {
                    renderComplete = true;

                    BillingLogger.Info($"fromViewID: {fromViewID}, IsPinExist: {viewModel.IsPinExist}");

                    // In the QR payment flow without a PIN, a notice popup is shown and the method
                    // returns before TTS and focus are set. While that popup is open,
                    // IsNeedPolling stays false.
                    if (fromViewID == ".BillingQRForPaymentView" && !viewModel.IsPinExist)
                    {
                        string popupMsg = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_YOU_LL_NEED_A_NEW_PIN_CODE_TO_MAKE_A_PAYMENT_ON_YOUR_MOBILE_OR_PC_YOUR_EXISTING_PIN_IS_NO_LONGER");
                        BillingKPILog.Instance.SetQRPopupMsg(popupMsg);
                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BLQRContinuePopup);
                        ShowPopup(popupMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK"));
                        popup.PopupBackEvent += PINRequired_PopupBackEvent;
                        return;
                    }

                    string firstPrompt = TtsPrepareFirstEnterText();
                    TtsSetFirstEnterText(firstPrompt);
                }
                SetFocus();
            }
            else
            {
                BillingLogger.Err("status is not ok !");
                lastFocusObj = getNewCodeButton;
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                // If this popup is closed before any code was ever shown, the handler navigates
                // back.
                popup.PopupBackEvent += RequestAuthCodeFailed_OnButtonClickEvent;
            }

            // Clears the pending status check, which lets polling resume.
            checkStatusType = CheckStatusType.eNone;
        }

        /// <summary>
        /// The PIN notice only needs to be closed; no navigation follows.
        /// </summary>
        private void PINRequired_PopupBackEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            HidePopup(true);
        }

        /// <summary>
        /// Must run before ShowView, because ShowView and the tick handler use widgets that
        /// RenderMainLayout binds here.
        /// </summary>
        protected void QRRenderView(QRBaseRender render)
        {
            this.render = render;
            RenderMainLayout();
            lastFocusObj = continueButton;

            if (fromViewID == ".BillingPaypalLoginView" || fromViewID == ".BillingAddCardOnWebsiteView")
            {
                supportGA = new BillingGASupportPage("USCARDREGISTER_Billing", "USCARDREGISTER_Billing", "USCARDREGISTER", "USCARDREG", BillingGAManager.GAEcommerceStep.Init);
                supportGA.TrackPageView();
            }
        }

        /// <summary>
        /// On first show, it requests a code by flow and aims focus at Get New Code until a code
        /// arrives; a flow outside the four listed requests nothing. On a later show of the QR
        /// payment flow, it clears the old code and always requests a new one. Any other later show
        /// only restores the TTS prompt and focus.
        /// </summary>
        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            isActive = true;
            isPollingStop = false;
            // Read once, since the property queries several singletons.
            bool isHideChangePaymentAndPaymentInfoButton = IsHideChangePaymentAndPaymentInfoButtons;

            BillingLogger.Info($"renderComplete: {renderComplete}, isHideChangePaymentAndPaymentInfoButton: {isHideChangePaymentAndPaymentInfoButton}");

            if (isHideChangePaymentAndPaymentInfoButton == true)
            {
                bottomLineLayout.Hide();
                changePaymentMethodButton.Hide();
                paymentInfoButton.Hide();
            }
            else
            {
                bottomLineLayout.Show();
                paymentInfoButton.Show();
                UpdateVisiblityOfChangePaymentMethodButton();
                // Called after the buttons are shown, because UpdateView repositions only visible
                // buttons.
                UpdateView();
            }

            ShowMainLayout();

            if (renderComplete == false)
            {
                lastFocusObj = getNewCodeButton;
                PlayLoading();
                if (fromViewID == ".BillingPaypalLoginView" || fromViewID == ".BillingAddCardOnWebsiteView")
                {
                    viewModel.GetAuthCode(payMethod);
                }
                else if (fromViewID == ".BillingPaymentVerificationView")
                {
                    viewModel.GetPayAuthCode();
                }
                else if (fromViewID == ".BillingQRForPaymentView")
                {
                    viewModel.GetQRPayAuthCode(lastAuthCode);
                }
                else if (fromViewID == ".BillingQRForSetupPINView")
                {
                    viewModel.GetQRForSetupPINAuthCode(lastAuthCode);
                }
            }
            else
            {
                if (fromViewID == ".BillingQRForPaymentView")
                {
                    ResetGetNewCodeRetryCount();
                    // Clearing first keeps a stale code off screen. The remaining time of -1 stops
                    // the countdown and polling until the new code's response arrives.
                    ResetDataAfterCancelPayment();
                    PlayLoading();
                    viewModel.GetQRPayAuthCode(lastAuthCode);
                    return;
                }
                // Falls back to Continue if the remembered focus target is now hidden.
                if (lastFocusObj.Visibility == false)
                {
                    lastFocusObj = continueButton;
                }
                string firstPrompt = TtsPrepareFirstEnterText();
                TtsSetFirstEnterText(firstPrompt);
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        private void ResetGetNewCodeRetryCount()
        {
            BillingLogger.Start("");
            getNewCodeRetryCount = 0;
        }

        /// <summary>
        /// Uses -1 rather than 0, so the next tick does not run the expiry step that moves focus
        /// and shows the expired message.
        /// </summary>
        protected void ResetDataAfterCancelPayment()
        {
            BillingLogger.Start("");
            qrCodeRemainingTime = -1;
            subtitle2.Text = "";//SetQRCodeRemainingTime will reset it when request new code and receive authcode
            qrCode.ImageBuffer = null;
            website.Text = "";
            authenticationCode.Text = "";
        }

        /// <summary>
        /// Stops polling but not the timer, so the code's countdown keeps running while the view is
        /// hidden.
        /// </summary>
        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start("");
            isActive = false;
            isPollingStop = true;
            HideMainLayout();
        }

        /// <summary>
        /// Unsubscribes first, so no mediator response reaches widgets or a view model that is
        /// being torn down. The timer handler is detached before the timer is destroyed for the
        /// same reason.
        /// </summary>
        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start("");

            UnSetEventMediator();

            DestroyMainLayout();

            if (qrTimer != null)
            {
                qrTimer.TimeChangedEvent -= OnTimeChangedEvent;
                qrTimer.DestroyTimer();
                qrTimer = null;
            }

            viewModel.Dispose();
            viewModel = null;
        }

        /// <summary>
        /// Clearing checkStatusType lets IsNeedPolling pass again after the view resumes.
        /// </summary>
        public override void ResumeView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start("");
            checkStatusType = CheckStatusType.eNone;
            base.ResumeView();
        }

        protected virtual void NoticePopup_OnButtonClickEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            HidePopup(true);
        }

        /// <summary>
        /// The card-registration exit KPI is sent only when the first button is pressed in the
        /// add-card-on-website flow. The handler detaches itself before hiding the popup, so it
        /// cannot fire again for a reused popup.
        /// </summary>
        protected virtual void ContinuePopup_OnButtonClickEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            if (e.BackType == PopupBackEventType.Button1Click && fromViewID == ".BillingAddCardOnWebsiteView")
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BLCardRegExit);
            }
            popup.PopupBackEvent -= ContinuePopup_OnButtonClickEvent;
            HidePopup(true);
        }

        /// <summary>
        /// Each event name is combined with viewID, so this instance only gets responses tagged for
        /// it. The same handler serves the matching event of each flow, for example
        /// OnRequestAuthCodeReady for all four code-ready events.
        /// </summary>
        private void SetEventMediator()
        {
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_REQUEST_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReady);

            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_CHECK_PAY_STATUS_READY, viewID), OnCheckPayStatusReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.PAY_BY_AUTH_CANCEL_OR_ERROR, viewID), OnInvokeCancelOrErrorEventHandler);

            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_STATUS_READY, viewID), OnCheckPayStatusReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_POLLING_STATUS_READY, viewID), OnPollingStatusReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_PAYMENT_READY, viewID), OnCancelQRPaymentReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_OR_ERROR, viewID), OnInvokeCancelOrErrorEventHandler);

            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_READY, viewID), OnCheckPayStatusReady);
            EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_POLLING_STATUS_READY, viewID), OnPollingStatusReady);
        }

        /// <summary>
        /// The list must match SetEventMediator's entry for entry, so every subscription made there
        /// is removed.
        /// </summary>
        private void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_REQUEST_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReady);

            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.PAYMENT_AUTH_CHECK_PAY_STATUS_READY, viewID), OnCheckPayStatusReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.PAY_BY_AUTH_CANCEL_OR_ERROR, viewID), OnInvokeCancelOrErrorEventHandler);

            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_AUTH_STATUS_READY, viewID), OnCheckPayStatusReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_POLLING_STATUS_READY, viewID), OnPollingStatusReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_PAYMENT_READY, viewID), OnCancelQRPaymentReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_PAYMENT_CANCEL_OR_ERROR, viewID), OnInvokeCancelOrErrorEventHandler);

            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_READY, viewID), OnRequestAuthCodeReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_AUTH_CODE_STATUS_READY, viewID), OnCheckPayStatusReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.QR_FOR_SETUP_PIN_POLLING_STATUS_READY, viewID), OnPollingStatusReady);
        }

        /// <summary>
        /// Navigates back only if no code was ever displayed; otherwise the user stays on the last
        /// valid code.
        /// </summary>
        protected void RequestAuthCodeFailed_OnButtonClickEvent(object obj, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            HidePopup(true);
            if (renderComplete == false)
            {
                Router.Instance.Back(true);
            }
        }

        /// <summary>
        /// Replaces OnCheckIfTokenCreateReady after the back key is pressed on a deep-linked card
        /// flow. It maps the token status to a payment state and ends billing. On success, a token
        /// status other than the three checked leaves PayState unchanged.
        /// </summary>
        protected void OnCheckIfTokenCreateReadyOnDeepLinkExit(object obj)
        {
            BillingLogger.Start("");
            StopLoading(false);

            BillingLogger.Info("tokenStatus: " + viewModel.TokenStatus);

            if (viewModel.Status == BillingResponseCodes.CODE_SUCCESS)
            {
                if (BLTokenStatus.TOKEN_EXIST == viewModel.TokenStatus)
                {
                    PaymentManager.Instance.PayState = PaymentState.eSuccess;
                }
                else if (BLTokenStatus.TOKEN_ADDING == viewModel.TokenStatus || BLTokenStatus.TOKEN_NEED_ADDITIONAL_INFO == viewModel.TokenStatus)
                {
                    PaymentManager.Instance.PayState = PaymentState.eFailVerifyLater;
                }
            }
            else
            {
                PaymentManager.Instance.PayState = PaymentState.eCancel;
            }

            BillingProcessManager.Instance.BillingExit();
        }

        /// <summary>
        /// Visibility comes entirely from UIUtil.IsNeedToShowChangePaymentMethodButton.
        /// </summary>
        private void UpdateVisiblityOfChangePaymentMethodButton()
        {
            // WherePayedWithAccount user does not need to see 'Change payment button'
            if (UIUtil.IsNeedToShowChangePaymentMethodButton)
            {
                changePaymentMethodButton.Show();
            }
            else
            {
                changePaymentMethodButton.Hide();
            }
        }

        // during this method is used directly, before calling this, lastFocusObj value should be set correctly.
        private void SetFocus()
        {
            BillingLogger.Start("");

            // Does nothing if no focus target has been set.
            if (null != lastFocusObj)
            {
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// Called once when the code expires. It replaces the countdown text, closes any open popup
        /// and aims focus at Get New Code. Focus moves only while the view is active; otherwise
        /// lastFocusObj remembers the target for ShowView.
        /// </summary>
        private void SetFocusToGetNewCodeButton(object sender, EventArgs e)
        {
            subtitle2.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CBJUL_AUTHENICATION_CODE_EXPIRED_MSG");
            if (null != popup)
            {
                HidePopup(true);
            }

            lastFocusObj = getNewCodeButton;
            if (isActive)
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        /// <summary>
        /// Only a key-down of the back key is handled here; all other keys go to the base class.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                BillingLogger.Info("key press name: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals(BillingDefines.Key.XF86Back))
                {
                    return XF86Back_OnKeyEvent(source, e);
                }
            }

            return base.OnKeyEvent(source, e);
        }

        /// <summary>
        /// If a poll is in flight, the back press is cached and a loading indicator is shown.
        /// Otherwise checkStatusType becomes eXF86Back, which blocks polling, and the flow decides
        /// the follow-up: a token check, a pay status check, or a direct back for PIN setup. The
        /// method always returns true, which consumes the key.
        /// </summary>
        protected bool XF86Back_OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (isPolling)
            {
                BillingLogger.Info("Cached user input when polling");
                userInputWhenPolling = CachedUserInputType.eXF86Back;
                PlayLoading();
            }
            else
            {
                checkStatusType = CheckStatusType.eXF86Back;
                if (fromViewID == ".BillingPaypalLoginView" || fromViewID == ".BillingAddCardOnWebsiteView")
                {
                    // When a deep-linked session has only this view on the stack, the token result
                    // handler is swapped so that the result ends billing instead of navigating.
                    if (BillingReturnDataManager.Instance.IsDeepLink && Router.Instance.GetStackCount() == 1)
                    {
                        EventMediator.Remove(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReady);
                        EventMediator.On(BillingEvent.GetUniqueEventName(BillingEvent.EVENT_CHECK_IF_ADDED_CARD_READY, viewID), OnCheckIfTokenCreateReadyOnDeepLinkExit);

                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BLCardReg);
                    }
                    PlayLoading();
                    viewModel.CheckIfTokenCreate(authenticationCode.Text);
                }
                else if (fromViewID == ".BillingPaymentVerificationView")
                {
                    PlayLoading();
                    viewModel.GetPayAuthStatus(authenticationCode.Text);
                }
                else if (fromViewID == ".BillingQRForPaymentView")
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BLPayViaQRDone);
                    PlayLoading();
                    viewModel.GetPayAuthStatus(authenticationCode.Text);
                }
                else if (fromViewID == ".BillingQRForSetupPINView")
                {
                    Router.Instance.Back(networkErrBack: false);
                }
            }

            return true;
        }

        /// <summary>
        /// Binds the render's widgets to this view's fields and sets static texts. The Continue
        /// button's label depends on the flow. The bottom line and its buttons start hidden, and
        /// ShowView decides whether to show them.
        /// </summary>
        protected override void RenderMainLayout()
        {
            BillingLogger.Start("");

            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            title = render.title;
            subtitle1 = render.subtitle1;
            subtitle2 = render.subtitle2;
            qrCode = render.QRCode;
            websiteText = render.websiteText;
            website = render.website;
            authenticationText = render.authenticationText;
            authenticationCode = render.authenticationCode;
            continueButton = render.continueButton;
            getNewCodeButton = render.getNewCodeButton;
            KnoxLayout = render.KnoxLayout;

            subtitle1.Text = UIUtil.GetScanQRCodeSubTitleText();
            websiteText.Text = CommonReosurce.GetTextResource("TV_SID_PROMOTION_CAFEB_OR_GOTO_WEBSITE");
            website.Text = "";
            authenticationText.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CAOCT_AND_ENTER_AUTHENTICATION");
            authenticationCode.Text = "";
            if (fromViewID == ".BillingQRForSetupPINView") // for set pin
            {
                continueButton.Text = CommonReosurce.GetTextResource("COM_SID_CANCEL");
            }
            else if (fromViewID == ".BillingQRForPaymentView")
            {
                continueButton.Text = CommonReosurce.GetTextResource("COM_SID_DONE");
            }
            else
            {
                // For any other flow, the label is Done when the router reports a circle and
                // Continue otherwise.
                continueButton.Text = Router.Instance.IsInCircle() ? CommonReosurce.GetTextResource("COM_SID_DONE") : CommonReosurce.GetTextResource("COM_MIS_BUTTON_CONTINUE_P");
            }
            continueButton.ClickedEvent += ContinueButton_OnClickEvent;
            getNewCodeButton.ClickedEvent += GetNewCodeButton_OnClickEvent;

            noticeText = render.noticeText;
            bottomLineLayout = render.bottomLineLayout;
            changePaymentMethodButton = render.changePaymentMethodButton;
            changePaymentMethodButton.ClickedEvent += ChangePaymentMethod_OnClickEvent;
            paymentInfoButton = render.paymentInfoButton;
            paymentInfoButton.ClickedEvent += PaymentInfoButton_OnClickEvent;

            // The linked-account notice is set for every flow except payment verification;
            // TtsPrepareFirstEnterText skips it under the same condition.
            if (fromViewID != ".BillingPaymentVerificationView") // when payment by authenticationcode
            {
                string ssoAccount = TVStatusGetter.Instance.GetSSOAccount();
                noticeText.Text = Utils.ReverseOSD.ConvertBracketIfReverseOSD(
                    CommonReosurce.GetTextResource("TV_SID_PAYMENT_MIX_METHOD_LINKED_QUAVILOR_ACCOUNT").Replace("{0}", ssoAccount));
            }

            bottomLineLayout.Hide();
            changePaymentMethodButton.Hide();
            paymentInfoButton.Hide();

            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        /// <summary>
        /// Each null check covers a call made before RenderMainLayout bound the widgets. The render
        /// is removed from mainLayout before it is disposed.
        /// </summary>
        protected override void DestroyMainLayout()
        {
            BillingLogger.Start("");
            if (null != continueButton)
            {
                continueButton.ClickedEvent -= ContinueButton_OnClickEvent;
            }

            if (null != getNewCodeButton)
            {
                getNewCodeButton.ClickedEvent -= GetNewCodeButton_OnClickEvent;
            }

            if (null != changePaymentMethodButton)
            {
                changePaymentMethodButton.ClickedEvent -= ChangePaymentMethod_OnClickEvent;
            }

            if (null != paymentInfoButton)
            {
                paymentInfoButton.ClickedEvent -= PaymentInfoButton_OnClickEvent;
            }

            if (render != null)
            {
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        /// <summary>
        /// Joins the visible texts in a fixed order into one spoken prompt, starting from an empty
        /// string.
        /// </summary>
        private string TtsPrepareFirstEnterText()
        {
            BillingLogger.Info("fromViewID: " + fromViewID);

            string firstPrompt = "";

            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, title.Text);
            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, subtitle1.Text);
            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, subtitle2.Text);
            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, websiteText.Text);
            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, website.Text);
            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, authenticationText.Text);
            firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, authenticationCode.Text);
            if (fromViewID != ".BillingPaymentVerificationView") // when payment by authenticationcode
            {
                firstPrompt = TtsUtil.ConcatTtsText(firstPrompt, noticeText.Text);
            }

            return firstPrompt;
        }

        /// <summary>
        /// Moves the tooltip arrows for the new orientation before the base class handles the
        /// rotation.
        /// </summary>
        public override void OnRotationChanged()
        {
            BillingLogger.Start("");
            UpdateView();
            base.OnRotationChanged();
        }

        /// <summary>
        /// Only visible buttons have their tooltip arrows repositioned.
        /// </summary>
        public override void UpdateView()
        {
            BillingLogger.Start("");
            if (changePaymentMethodButton.Visibility)
            {
                changePaymentMethodButton.UpdateToolTipArrowImagePosition();
            }

            if (paymentInfoButton.Visibility)
            {
                paymentInfoButton.UpdateToolTipArrowImagePosition();
            }
        }

        /// <summary>
        /// After reconnecting, a view with no code yet requests one through GetAuthCode with
        /// payMethod whatever the flow; a view that already has a code leaves recovery to the base
        /// class.
        /// </summary>
        public override void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start("");
            if (renderComplete == false)
            {
                PlayLoading();
                viewModel.GetAuthCode(payMethod);
            }
            else
            {
                base.OnNetworkTryConnectSuccess();
            }
        }

        /// <summary>
        /// Opens the payment method view and passes this view's fromViewID on. Parameter1 is set to
        /// true only in the QR payment flow.
        /// </summary>
        protected void NavigateToPaymethodPage()
        {
            BillingLogger.Start("");

            NavigateInfo navigateInfo = new NavigateInfo();

            navigateInfo.FromViewID = fromViewID;
            navigateInfo.ToViewID = ".BillingPaymentMethodView";

            if (fromViewID == ".BillingQRForPaymentView")
            {
                navigateInfo.Parameter1 = true;
            }
            Router.Instance.Navigate(navigateInfo);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BLPaymentChangeMethod);
        }

        /// <summary>
        /// Opens the management view with this view's fromViewID and logs the manage-account KPI
        /// event.
        /// </summary>
        protected void NavigateToManagementPage()
        {
            BillingLogger.Start("");

            NavigateInfo navigateInfo = new NavigateInfo();

            navigateInfo.FromViewID = fromViewID;
            navigateInfo.ToViewID = ".BillingManagementView";

            Router.Instance.Navigate(navigateInfo);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BLManageAccount);
        }
    }
}
