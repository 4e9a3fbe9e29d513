/*
 * Runs the billing pre-launch screen: it picks a payment flow from the navigation parameter, waits
 * for the view model's results, then routes to the matching billing view. _RenderView stores the
 * PreLaunchType, and ShowView uses it either to show an error popup or to start a view-model
 * request (a TV-pay check or a pay-method fetch). The view model reports completion through events
 * named with this view's ID, which OnGetTVPayYNReady and OnGetPayMethodDataReady handle before
 * navigating through Router. A back press on any popup shown here ends billing, and _DestroyView
 * removes the event handlers that the constructor registered.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using com.quavilor.tv.CSBilling.Core;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class PreLaunchView : FluxBaseView
    {
        /// <summary>
        /// Built with this view's viewID so that its completion events carry names unique to this
        /// view instance; it is disposed and set to null in _DestroyView.
        /// </summary>
        BillingPreLaunchViewModel viewModel = null;
        /// <summary>
        /// Set only in _RenderView from Parameter1, then read by ShowView to choose the first
        /// request and by OnGetPayMethodDataReady to choose where to navigate.
        /// </summary>
        private PreLaunchType preType;

        public PreLaunchView() : base()
        {
            BillingLogger.Info("ID: " + viewID);

            // viewID is already set by the base constructor at this point, so the view model and
            // the event names below use the same ID.
            viewModel = new BillingPreLaunchViewModel(this.viewID);
            this.SetEventMediator();
        }

        private void SetEventMediator()
        {
            // Each event name joins a base name with viewID, so a handler receives only this view
            // model's notifications; UnSetEventMediator must build identical names, or the Remove
            // calls will not match these registrations.
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_TV_PAY_YN_READY", this.viewID), this.OnGetTVPayYNReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_DATA_READY", this.viewID), this.OnGetPayMethodDataReady);
        }

        private void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_TV_PAY_YN_READY", this.viewID), this.OnGetTVPayYNReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_DATA_READY", this.viewID), this.OnGetPayMethodDataReady);
        }

        private void DeepLinkRegisterCard()
        {
            BillingLogger.Start();

            // hasVSS becomes true only when union card is supported and the Korean credit card's
            // pay method ID is alive; with a null KorCreditCard, IsAlive receives null. The value
            // goes to the Korean add-card view as Parameter1.
            bool hasVSS = false;
            if (PaymentManager.Instance.IsSupport(PaymethodType.UnionCard))
            {
                BillingKorCreditCard unionCC = PaymentManager.Instance.KorCreditCard;
                if (PaymentManager.Instance.IsAlive(unionCC?.PaymethodID))
                {
                    hasVSS = true;
                }
            }

            // Union card takes priority over credit card. For credit card, navigation happens only
            // when the process type is "2"; any other value, or support for neither, leaves the
            // user on this screen with no navigation.
            if (PaymentManager.Instance.IsSupport(PaymethodType.UnionCard))
            {
                NavigateInfo navInfo = new NavigateInfo();
                navInfo.ClearLevel = 1;
                navInfo.FromViewID = "";
                navInfo.ToViewID = ".BillingAddCardKoreaView";
                navInfo.Parameter1 = hasVSS;
                Router.Instance.Navigate(navInfo);
            }
            else if (PaymentManager.Instance.IsSupport(PaymethodType.CreditCard))
            {
                string payProcessType = PaymentManager.Instance.CreditCardProcessType;
                BillingLogger.Info("payProcessType: " + payProcessType);
                if (payProcessType == "2")
                {
                    NavigateInfo navInfo = new NavigateInfo();
                    navInfo.ClearLevel = 1;
                    navInfo.FromViewID = "";
                    navInfo.ToViewID = ".BillingAddCardOnWebsiteView";
                    Router.Instance.Navigate(navInfo);
                }
            }
        }

        private void DeepLinkSubScription()
        {
            BillingLogger.Start();

            // Opens the history view with "1" as Parameter1 and the current request's app ID as
            // Parameter2.
            NavigateInfo navInfo = new NavigateInfo();
            navInfo.ClearLevel = 1;
            navInfo.FromViewID = "";
            navInfo.ToViewID = ".BillingHistoryView";
            navInfo.Parameter1 = "1";
            navInfo.Parameter2 = RequestManager.Instance.AppID;

            Router.Instance.Navigate(navInfo);
        }

        private void PurchaseNavigate()
        {
            BillingLogger.Info($"NumberOfSelectablePaymentMethod: {PaymentManager.Instance.NumberOfSelectablePaymentMethod}");
            // Routing is checked in order: a supported, alive last-used method with a zip code
            // goes straight to purchase; otherwise exactly one selectable method goes to purchase
            // or to its register page; more than one goes to the method list or to QR payment;
            // zero or fewer shows an error popup. For example, 3 selectable and 0 alive methods
            // lead to the QR view.
            if (PaymentManager.Instance.IsLastPayMethodSupport && PaymentManager.Instance.IsLastPayMethodAlive && !PaymentManager.Instance.IsNotExistZipCode(PaymentManager.Instance.LastPayMethodID))
            {
                NavigateInfo navInfo = new NavigateInfo();
                navInfo.ClearLevel = 1;
                navInfo.FromViewID = ".BillingPreLaunchView";
                navInfo.ToViewID = ".BillingPurchaseView";
                navInfo.Parameter1 = PaymentManager.Instance.LastPayMethodID;
                Router.Instance.Navigate(navInfo);
            }
            else if (1 == PaymentManager.Instance.NumberOfSelectablePaymentMethod)
            {
                BillingPayMethodInfo onlySupportPayMethodInfo = PaymentManager.Instance.OnlySupportPayMethodInfo;
                // When exactly one method is counted but its info is null, none of these branches
                // navigates.
                if (null != onlySupportPayMethodInfo)
                {
                    if (onlySupportPayMethodInfo.IsAlive())
                    {
                        NavigateInfo navInfo = new NavigateInfo();
                        navInfo.ClearLevel = 1;
                        navInfo.FromViewID = ".BillingPreLaunchView";
                        navInfo.ToViewID = ".BillingPurchaseView";
                        navInfo.Parameter1 = onlySupportPayMethodInfo.PaymethodID;
                        Router.Instance.Navigate(navInfo);
                    }
                    else
                    {
                        NavigateInfo navInfo = new NavigateInfo();
                        navInfo.ClearLevel = 1;
                        navInfo.FromViewID = ".BillingPreLaunchView";
                        navInfo.ToViewID = onlySupportPayMethodInfo.GetRegisterPageViewID();
                        Router.Instance.Navigate(navInfo);
                    }
                }
            }
            else
            {
                if (1 < PaymentManager.Instance.NumberOfSelectablePaymentMethod)
                {
                    BillingLogger.Info($"NumberOfAlivePayMethod: {PaymentManager.Instance.NumberOfAlivePayMethod}");
                    // When no selectable method is alive, there is nothing to list, so QR payment
                    // is offered and receives the TV-pay flag.
                    if (0 < PaymentManager.Instance.NumberOfAlivePayMethod)
                    {
                        NavigateInfo navInfo = new NavigateInfo();
                        navInfo.ClearLevel = 1;
                        navInfo.FromViewID = ".BillingPreLaunchView";
                        navInfo.ToViewID = ".BillingPaymentMethodView";
                        Router.Instance.Navigate(navInfo);
                    }
                    else
                    {
                        NavigateInfo navInfo = new NavigateInfo();
                        navInfo.ClearLevel = 1;
                        navInfo.FromViewID = ".BillingPreLaunchView";
                        navInfo.ToViewID = ".BillingQRForPaymentView";
                        navInfo.Parameter1 = viewModel.IsTvPay;
                        Router.Instance.Navigate(navInfo);
                    }
                }
                else
                {
                    BillingLogger.Err("Get payment method failed: NumberOfSelectablePaymentMethod => " + PaymentManager.Instance.NumberOfSelectablePaymentMethod);

                    string popupTitle = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
                    string popupDescription = CommonReosurce.GetTextResource("TV_SID_UNALBE_CONNECT_QUAVILOR_SERVER_AGAIN");
                    string popupButtonCaption = CommonReosurce.GetTextResource("COM_TV_SID_OK");

                    ShowPopup(popupTitle, popupDescription, popupButtonCaption, 1, true, "Y");
                    // The handler is attached after ShowPopup, so a back press on this popup ends
                    // billing through Popup_OnBackEvent.
                    popup.PopupBackEvent += Popup_OnBackEvent;
                }
            }
        }

        private void UpdateLastPaymethod()
        {
            // Converts the view model's last-pay-method string to the enum value held by
            // PaymethodManager, which the last-pay-method checks in PurchaseNavigate consult.
            PaymentManager.Instance.PaymethodManager.LastPayMethodType = PaymentManager.Instance.PaymethodManager.ConvertLastPaymethod2PaymethodEnum(viewModel.LastPaymethod);
            BillingLogger.Info($"LastPayMethodType: {PaymentManager.Instance.PaymethodManager.LastPayMethodType}");
        }

        private void OnGetTVPayYNReady(object obj)
        {
            BillingLogger.Info("Status: " + viewModel.Status);
            // "100000" is the only status that continues the flow. Any other status stops the
            // loading indicator and shows the view model's result title and text in a popup.
            if (viewModel.Status == "100000")
            {
                BillingLogger.Info($"IsTvPay: {viewModel.IsTvPay}, LastPaymethod: {viewModel.LastPaymethod}");

                // The stored last pay method type is overwritten only when the server returned a
                // non-empty value.
                if (viewModel.LastPaymethod != "")
                {
                    this.UpdateLastPaymethod();
                }

                // For TV pay, the pay-method fetch continues in OnGetPayMethodDataReady. Otherwise
                // this handler goes straight to QR payment with IsTvPay false.
                if (viewModel.IsTvPay)
                {
                    viewModel.GetPayMethod();
                }
                else
                {
                    NavigateInfo navInfo = new NavigateInfo();
                    navInfo.ClearLevel = 1;
                    navInfo.FromViewID = ".BillingPreLaunchView";
                    navInfo.ToViewID = ".BillingQRForPaymentView";
                    navInfo.Parameter1 = viewModel.IsTvPay;
                    Router.Instance.Navigate(navInfo);
                }
            }
            else
            {
                BillingLogger.Info("Error code");
                StopLoading(false);
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), 0, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += Popup_OnBackEvent;
            }
        }

        private void OnGetPayMethodDataReady(object obj)
        {
            BillingLogger.Info($"Status: {viewModel.Status}, preType: {preType}, IsTvPay: {viewModel.IsTvPay}, LastPaymethod: {viewModel.LastPaymethod}");

            // Loading stops before the status check, so success and error paths both clear the
            // indicator.
            StopLoading(false);
            if (viewModel.Status == "100000")
            {
                // ePreAddCard and ePreSubScription reach here directly from ShowView. Any other
                // type, including the normal flow that comes through OnGetTVPayYNReady, goes to
                // purchase routing.
                if (preType == PreLaunchType.ePreAddCard)
                {
                    DeepLinkRegisterCard();
                }
                else if (preType == PreLaunchType.ePreSubScription)
                {
                    DeepLinkSubScription();
                }
                else
                {
                    PurchaseNavigate();
                }
            }
            else
            {
                BillingLogger.Info("Error code");
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), 0, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += Popup_OnBackEvent;
            }
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // Parameter1 must hold a PreLaunchType. Unboxing null to the enum, whether from a null
            // Parameter1 or a null navigateInfo, throws a NullReferenceException.
            preType = (PreLaunchType)(navigateInfo?.Parameter1);
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            // Handlers are removed before the view model is disposed and nulled, so later events
            // no longer reach methods that read viewModel.
            this.UnSetEventMediator();
            viewModel.Dispose();
            viewModel = null;
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Info("ShowView ");
            mainLayout.UpdateLayout();
            mainLayout.Show();

            // Only the normal type checks TV pay first. Add-card and subscription go straight to
            // the pay-method fetch. The error types show a popup that exits billing on back, and
            // any other value only shows the layout.
            if (preType == PreLaunchType.ePreNormal)
            {
                this.PlayLoading();
                viewModel.GetTVPayYN();
            }
            else if (preType == PreLaunchType.ePreHistoryParaErr)
            {
                ShowPopup(CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR"), "history type not support", CommonReosurce.GetTextResource("COM_TV_SID_OK"), 1, true, "Y");
                popup.PopupBackEvent += Popup_OnBackEvent;
            }
            else if (preType == PreLaunchType.ePreSSONotLogin)
            {
                ShowPopup(CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR"), CommonReosurce.GetTextResource("TV_SID_SIGN_IN_QUAVILOR_ACCOUNT_FEATURE"), CommonReosurce.GetTextResource("COM_TV_SID_OK"), 1, true, "N");
                popup.PopupBackEvent += Popup_OnBackEvent;
            }
            else if (preType == PreLaunchType.ePreAddCard)
            {
                this.PlayLoading();
                viewModel.GetPayMethod();
            }
            else if (preType == PreLaunchType.ePreSubScription)
            {
                this.PlayLoading();
                viewModel.GetPayMethod();
            }
            else if (preType == PreLaunchType.ePreProductDetailInvalidErr)
            {
                string title = CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP");
                string str = CommonReosurce.GetTextResource("TV_SID_MIX_ERROR_PROCESSING_PAYMENT_APP");
                // The resource text carries a "{0}" placeholder, which is filled with a fixed code
                // string before display.
                string message = str.Replace("{0}", "0999999");
                int type = 0;
                ShowPopup(title, message, CommonReosurce.GetTextResource("COM_TV_SID_OK"), type, true, "Y");
                popup.PopupBackEvent += Popup_OnBackEvent;
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        /// <summary>
        /// Nothing is saved or restored on resume or pause, so a pending request keeps running and
        /// reports through its event as usual.
        /// </summary>
        public override void ResumeView(NavigateInfo navigateInfo = null) { }

        public override void PauseView(NavigateInfo navigateInfo = null) { }

        void Popup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            // Every popup on this screen shares this handler, so any back press hides the popup
            // and ends the whole billing process.
            HidePopup(true);

            BillingProcessManager.Instance.BillingExit();
        }

        /// <summary>
        /// Only logs; this view builds no layout of its own beyond what the base class provides.
        /// </summary>
        protected override void RenderMainLayout()
        {
            BillingLogger.Start();
        }

        protected override void DestroyMainLayout() 
        {
            BillingLogger.Start();
        }

        public override void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start();

            // After a reconnect, the pay-method fetch restarts whatever preType is, and
            // OnGetPayMethodDataReady then routes by preType; for the normal type this skips the
            // TV-pay check.
            PlayLoading();
            viewModel.GetPayMethod();
        }
    }
}
