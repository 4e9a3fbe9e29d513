using com.quavilor.tv.CSBilling.Core;
using System;
using Tizen.NUI;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Holds at most one payment popup and one feedback popup at a time. Each field is set to null
    /// when its popup is hidden, and the null checks elsewhere rely on that.
    /// </summary>
    internal class PayWithQuavilorPayView
    {
        /// <summary>
        /// Billing QuavilorPay Popup.
        /// </summary>
        private PayWithQuavilorPayPopup quavilorPayPopup;

        /// <summary>
        /// Recent billing popup.
        /// </summary>
        private BillingPopup popup;

        /// <summary>
        /// Records of coupon list index.
        /// </summary>
        private int savedCouponIndex;

        /// <summary>
        /// Records the index of gift card list.
        /// </summary>
        private int savedGiftcardIndex;

        /// <summary>
        /// Records viewmodel.
        /// </summary>
        private BillingPurchaseViewModel savedPurchaseViewModel;

        /// <summary>
        /// Raised when the QuavilorPay purchase succeeded.
        /// </summary>
        public event EventHandler QuavilorPaySuccessEvent;

        /// <summary>
        /// Raised when the QuavilorPay purchase was cancelled or failed.
        /// </summary>
        public event EventHandler QuavilorPayCancelOrFailEvent;

        /// <summary>
        /// Dispose QuavilorPay View.
        /// </summary>
        public void Dispose()
        {
            BillingLogger.Start();
            // Subscribers are dropped first, so popup callbacks that arrive during or after
            // disposal reach no one.
            this.QuavilorPaySuccessEvent = null;
            this.QuavilorPayCancelOrFailEvent = null;
            this.HideQuavilorPayPoup();
            this.HidePopup();
        }

        ///  <summary>
        ///  QuavilorPay Billing View Operation Function.
        ///  Publish a request to the server.
        /// </summary>
        /// <param name="couponIndex">Index of coupon.</param>
        /// <param name="giftcardIndex">Index of GiftCard.</param>
        /// <param name="purchaseViewModel">Purchase viewmodel.</param>
        public void Show(int couponIndex, int giftcardIndex, BillingPurchaseViewModel purchaseViewModel)
        {
            BillingLogger.Start();
            // A call made while a payment popup already exists does nothing. Its arguments are
            // ignored, and the parameters saved by the first call stay in place.
            if (this.quavilorPayPopup == null)
            {
                this.quavilorPayPopup = new PayWithQuavilorPayPopup(couponIndex, giftcardIndex, purchaseViewModel);
                this.quavilorPayPopup.CancelOrErrorEvent += this.QuavilorPayPopup_CancelOrErrorEvent;
                this.quavilorPayPopup.PurchaseDoneEvent += this.QuavilorPayPopup_PurchaseDoneEvent;
                this.quavilorPayPopup.TimeoutEvent += this.QuavilorPayPopup_TimeoutEvent;
                this.quavilorPayPopup.AccessTokenErrorEvent += this.QuavilorPayPopup_AccessTokenError;

                // Save the purchase parameters.
                this.savedCouponIndex = couponIndex;
                this.savedGiftcardIndex = giftcardIndex;
                this.savedPurchaseViewModel = purchaseViewModel;

                this.quavilorPayPopup.ShowPopup();
            }
        }

        /// <summary>
        /// Delete the popup when minimizing the view.
        /// Because recreate the popup when recreate the view.
        /// </summary>
        public void PauseView()
        {
            BillingLogger.Info($"popup= {this.popup}");
            if (this.popup != null)
            {
                // For feedback codes 0 and 9, a one-button popup also ends the billing process.
                // For any other code the popup is only hidden.
                if (this.popup.FeedbackCode == 0 || this.popup.FeedbackCode == 9)
                {
                    // The button count is read before HidePopup, because HidePopup sets this.popup
                    // to null.
                    var exit = (this.popup.BillingPopupButtonCount == 1 ? true : false);
                    this.HidePopup();
                    if (exit)
                    {
                        BillingProcessManager.Instance.BillingExit();
                    }
                }
                else
                {
                    this.HidePopup();
                }
            }
            else
            {
                // With no feedback popup showing, only the focus is cleared. The payment popup is
                // kept so ResumeView can refocus it.
                FocusManager.Instance.ClearFocus();
            }
        }

        /// <summary>
        /// Restore the Popup when re-creating the view.
        /// If there is a saved popup.
        /// </summary>
        public void ResumeView()
        {
            BillingLogger.Start();
            // Every completion handler nulls the payment popup. If none is left on resume, the
            // purchase is reported as cancelled or failed.
            if (this.quavilorPayPopup != null)
            {
                // Refresh Quavilor Pay Popup.
                this.quavilorPayPopup.SetFocusCurrentButton();
            }
            else
            {
                // No popup is saved, cancel the purchase.
                this.InvokeCancelOrFailEvent();
            }
        }

        /// <summary>
        /// Handles the event when the purchase is made through QuavilorPayPopup.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void QuavilorPayPopup_PurchaseDoneEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            // The popup is hidden before subscribers run, so the field is already null if a
            // subscriber calls Show.
            this.HideQuavilorPayPoup();

            // invoke event, send notification to plugin for normal process.
            this.InvokeSuccessEvent();
        }

        /// <summary>
        /// Handles the event of Error happened in QuavilorPayPopup.
        /// Error or cancel button click happened in the Popup.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void QuavilorPayPopup_CancelOrErrorEvent(object sender, QuavilorPayPopupCancelOrErrorEventArgs e)
        {
            BillingLogger.Start();
            this.HideQuavilorPayPoup();

            // Show error popup.
            var feedbackReturnMode = e.IsNeedToExitClient ?
                (int)FeedbackReturnMode.Cancel :
                FeedbackReturnModeManager.GetFeedbackReturnCode(e.ResultCode);

            this.ShowPopup(e.NoticeTitle, e.ResultMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK"), feedbackReturnMode, true, e.PopUpTitleYN);
            // ShowPopup assigns a new this.popup, so the handler must be attached after it
            // returns.
            this.popup.PopupBackEvent += this.QuavilorPayFeedPopup_OnButtonClickEvent;
        }

        /// <summary>
        /// Called when the button in the "Error Occurred" Popup is Clicked.
        /// </summary>
        /// <param name="o">The object that fires the event.</param>
        /// <param name="e">The button clicked event arg.</param>
        private void QuavilorPayFeedPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            // The handler is detached before HidePopup, because HidePopup sets this.popup to null.
            this.popup.PopupBackEvent -= this.QuavilorPayFeedPopup_OnButtonClickEvent;

            // hide the popup firstly
            this.HidePopup();

            this.InvokeCancelOrFailEvent();
        }

        /// <summary>
        /// Hide the QuavilorPay Popup view.
        /// </summary>
        private void HideQuavilorPayPoup()
        {
            BillingLogger.Start();
            // Calling this repeatedly is harmless. It does nothing when no payment popup is open.
            if (this.quavilorPayPopup != null)
            {
                this.quavilorPayPopup.HidePopup();
                this.quavilorPayPopup = null;
            }
        }

        /// <summary>
        /// Handles accessToken error.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void QuavilorPayPopup_AccessTokenError(object sender, QuavilorPayPopupCancelOrErrorEventArgs e)
        {
            BillingLogger.Start();
            this.HideQuavilorPayPoup();
            this.quavilorPayPopup = null;

            // This overload has two buttons: Retry is button 1 and Cancel is button 2.
            this.ShowPopup(
                e.NoticeTitle,
                e.ResultMsg,
                CommonReosurce.GetTextResource("COM_SID_RETRY_KR_BLANK"),
                CommonReosurce.GetTextResource("COM_SID_CANCEL"),
                e.PopUpTitleYN);
            this.popup.PopupBackEvent += this.AccessTokenErrorFeedPopup_OnButtonClickEvent;
        }

        /// <summary>
        /// Callback of accessToken error popup button.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="e">The button click event arg.</param>
        private void AccessTokenErrorFeedPopup_OnButtonClickEvent(object sender, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            this.popup.PopupBackEvent -= this.AccessTokenErrorFeedPopup_OnButtonClickEvent;

            // hide the popup.
            this.HidePopup();
            // Only Button1Click (Retry) reopens the payment popup. Every other back type ends as
            // cancel or fail.
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                // Show creates a new popup here only because the error handler already set
                // quavilorPayPopup to null.
                this.Show(this.savedCouponIndex, this.savedGiftcardIndex, this.savedPurchaseViewModel);
            }
            else
            {
                this.InvokeCancelOrFailEvent();
            }
        }

        /// <summary>
        /// Handles the Timeout Event of Conversation.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void QuavilorPayPopup_TimeoutEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            this.HideQuavilorPayPoup();

            // A timeout always uses the titled layout with a single OK button, whatever the server
            // sent.
            this.ShowPopup(
                CommonReosurce.GetTextResource("TV_SID_PAYMENT_PAY_WITH_QUAVILOR_PAY"),
                CommonReosurce.GetTextResource("TV_SID_PAYMENT_REQUEST_TIMED_OUT_AGAIN"),
                CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                (int)FeedbackReturnMode.Ok,
                true,
                "Y");
            this.popup.PopupBackEvent += this.QuavilorPayTimeoutFeedPopup_OnButtonClickEvent;
        }

        /// <summary>
        /// Called when the button in the "Request Timed Out" Popup is Clicked.
        /// </summary>
        /// <param name="o">The object that fires the event.</param>
        /// <param name="e">The button clicked event arg.</param>
        private void QuavilorPayTimeoutFeedPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            // BackType is compared as an integer with the Cancel return mode. Cancel records false
            // and button 1 records true. Any other back type leaves the field value untouched.
            if ((int)e.BackType == (int)FeedbackReturnMode.Cancel)
            {
                // KPI log
                BillingKPILog.Instance.SetFieldPopulated(false);
            }
            else if (e.BackType == PopupBackEventType.Button1Click)
            {
                // KPI log
                BillingKPILog.Instance.SetFieldPopulated(true);
            }

            // KPI log
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.KpiEventPaymentRequestTimedOut);
            this.popup.PopupBackEvent -= this.QuavilorPayTimeoutFeedPopup_OnButtonClickEvent;

            // hide the popup firstly
            this.HidePopup();

            // A timeout always ends as cancel or fail, whichever button was pressed.
            this.InvokeCancelOrFailEvent();
        }

        /// <summary>
        /// Invoke QuavilorPay Success Event.
        /// </summary>
        private void InvokeSuccessEvent()
        {
            BillingLogger.Start();
            // Subscribers receive null event args and must not read them.
            this.QuavilorPaySuccessEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Invoke QuavilorPay Cancel or Fail Event.
        /// </summary>
        private void InvokeCancelOrFailEvent()
        {
            BillingLogger.Start();
            this.QuavilorPayCancelOrFailEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Show the Billing Feedback Popup.
        /// </summary>
        /// <param name="title">Title text.</param>
        /// <param name="description">Description text.</param>
        /// <param name="btn1Text">First button text.</param>
        /// <param name="btn2Text">Second button text.</param>
        /// <param name="popUpTitleYN">POP_UP_TITLE_YN.</param>
        private void ShowPopup(string title, string description, string btn1Text, string btn2Text, string popUpTitleYN = "Y")
        {
            BillingLogger.Info("popUpTitleYN: " + popUpTitleYN);
            // Any value other than "Y", including null, selects the small layout and drops the
            // title.
            if (popUpTitleYN == "Y")
            {
                this.popup = new BillingPopup("P_PopupBasicBottom_01");
                this.popup.ShowPopup(title, description, btn1Text, btn2Text);
            }
            else
            {
                this.popup = new BillingPopup("P_PopupSmallBottom_01");
                this.popup.ShowPopup(string.Empty, description, btn1Text, btn2Text);
            }
        }

        /// <summary>
        /// Show the Billing Feedback Popup.
        /// </summary>
        /// <param name="title">Title text.</param>
        /// <param name="description">Description text.</param>
        /// <param name="btnText">Button text.</param>
        /// <param name="feedbackReturnMode">Feedback return mode of the popup.</param>
        /// <param name="needAutoHideTimer">Flag of Showing the button and Hiding it after a while.</param>
        /// <param name="popUpTitleYN">POP_UP_TITLE_YN.</param>
        private void ShowPopup(string title, string description, string btnText, int feedbackReturnMode = (int)FeedbackReturnMode.Ok, bool needAutoHideTimer = true, string popUpTitleYN = "Y")
        {
            BillingLogger.Info("popUpTitleYN: " + popUpTitleYN);
            if (popUpTitleYN == "Y")
            {
                this.popup = new BillingPopup("P_PopupBasicBottom_01");
                this.popup.ShowPopup(title, description, btnText, feedbackReturnMode, needAutoHideTimer);
            }
            else
            {
                this.popup = new BillingPopup("P_PopupSmallBottom_01");
                this.popup.ShowPopup(string.Empty, description, btnText, feedbackReturnMode, needAutoHideTimer);
            }
        }

        /// <summary>
        /// Hide the Billing Popup.
        /// </summary>
        private void HidePopup()
        {
            BillingLogger.Start();
            // Calling this repeatedly is harmless. It does nothing when no feedback popup is
            // showing.
            if (this.popup != null)
            {
                this.popup.HidePopup();
                this.popup = null;
            }
        }
    }
}
