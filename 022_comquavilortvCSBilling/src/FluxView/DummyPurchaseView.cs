/*
 * Runs a dummy purchase page. Rendering builds a DummyPurchaseRender, copies its child widgets
 * into fields and fills them from text resources, the PaymentManager pay item and the view model.
 * Pressing pay starts loading and asks the view model for a dummy payment. The result comes back
 * through an EventMediator event whose name is built from this view's ID. Status "100000" switches
 * the same render to a done state; any other status shows a popup. The done button exits billing,
 * and destroying the view unhooks that button and removes and disposes the render.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core;


namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class DummyPurchaseView : FluxBaseView
    {
        /// <summary>
        /// Created in the constructor with this view's ID. It is disposed and set to null once a
        /// payment succeeds, so it only serves the purchase state.
        /// </summary>
        private BillingDummyPurchaseViewModel viewModel = null;
        /// <summary>
        /// Owns every widget the fields below point to. It is set in RenderMainLayout and cleared
        /// in DestroyMainLayout.
        /// </summary>
        private DummyPurchaseRender render = null;

        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingTextBox subtitle2;
        private BillingImageBox itemIconImage;
        private BillingTextBox itemTitle;
        private BillingTextBox itemOriginalLabel;
        private BillingTextBox itemOriginal;
        private BillingButtonText payButton;

        /// <summary>
        /// These done-state widgets stay null until MoveToPurchaseDonePage copies them from the
        /// render, which is why DestroyMainLayout null-checks doneButton.
        /// </summary>
        private BillingButtonText doneButton;
        private BillingTextBox completeText;
        private BillingImageBox completeIconImage;

      /// <summary>
      /// The event is registered here, before any render or pay click, so the data-ready callback
      /// is already listening when the first request can be sent.
      /// </summary>
      public DummyPurchaseView()
        {
            BillingLogger.Info("ID: " + this.viewID);
            this.viewModel = new BillingDummyPurchaseViewModel(this.viewID);
            this.SetEventMediator();
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();

            this.DestroyMainLayout();
        }

        private void SetEventMediator()
        {
            BillingLogger.Start();

            // The event name is built from viewID, the same ID handed to the view model, so the
            // callback is tied to this view instance.
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REQUEST_DUMMY_PAYMENT_DATA_READY", viewID), OnRequestDummyPaymentDataReady);
        }

        private void UnSetEventMediator()
        {
            BillingLogger.Start();

            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REQUEST_DUMMY_PAYMENT_DATA_READY", viewID), OnRequestDummyPaymentDataReady);
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Info("RenderView ");
            this.RenderMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Info("ShowView ");
            this.mainLayout.Show();
            this.mainLayout.UpdateLayout();
            TtsWrapper.Instance.Play("This is Dummy Purchase Page.", false);
            // Depends on _RenderView having run RenderMainLayout first; payButton is null until
            // then.
            FocusManager.Instance.SetCurrentFocusView(this.payButton);
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            this.HideMainLayout();
        }

        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            base.PauseView();
        }

        public override void ResumeView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            base.ResumeView();
        }

        private void RenderDoneTitle()
        {
            BillingLogger.Start();
            // The done page reuses subtitle1 from the purchase page and replaces its "Dummy Pay"
            // text with the completion title.
            this.subtitle1.Text = Utils.ReverseOSD.ConvertBracketIfReverseOSD(CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_13_ABBR_CUT"));
        }
        
        private void PayButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            this.lastFocusObj = this.payButton;
            // Loading starts before the request, and OnRequestDummyPaymentDataReady stops it on
            // both success and failure.
            this.PlayLoading();
            this.viewModel.RequestDummyPay();
        }
        private void OnRequestDummyPaymentDataReady(object obj)
        {
            BillingLogger.Start();
            // "100000" is the only status treated as success. Any other value, including null,
            // goes to the failure popup.
            if("100000" == this.viewModel.Status)
            {
                this.StopLoading(false);

                BillingLogger.Info("Request Dummy Payment Success!");
                // The pay state is set to Success before the page changes.
                PaymentManager.Instance.PayState = PaymentState.Success;
                this.MoveToPurchaseDonePage();
            }
            else
            {
                    // Stores the pay button as the last focused object before the popup is shown.
                    this.lastFocusObj = this.payButton;
                    this.StopLoading(false);
                    string title = this.viewModel.ResultTitle;
                    string message = this.viewModel.Result;
                    BillingLogger.Info("status is not ok, payment failed !!! title= " + title + ", message= " + message);

                    this.ShowPopup(title, message, CommonReosurce.GetTextResource("COM_TV_SID_OK"), this.viewModel.FeedbackReturnMode, true, this.viewModel.PopUpTitleYN);
                    this.popup.PopupBackEvent += this.PaymentFailedPopup_OnBackEvent;
            }
        }

        private void PaymentFailedPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            // Only hides the popup, leaving the purchase page and its pay button in place.
            this.HidePopup(true);
        }

        private void MoveToPurchaseDonePage()
        {
            BillingLogger.Start();

            // Unsubscribes before the view model is disposed and cleared, so no later data-ready
            // event reaches the null viewModel field.
            this.UnSetEventMediator();

            this.viewModel.Dispose();
            this.viewModel = null;
            
            // The render builds the done widgets in this call, so the fields can only be copied
            // from it afterwards.
            render.MoveToPurchaseDonePageRender();
            this.completeIconImage = this.render.completeIconImage;
            this.completeText = this.render.completeText;
            this.doneButton = this.render.doneButton;

            this.RenderDoneTitle();

            this.completeIconImage.ImageUrl("billing_icon_complete", "");
            this.completeText.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_14");
            this.doneButton.Text = CommonReosurce.GetTextResource("COM_SID_DONE");

            // This handler is removed again in DestroyMainLayout.
            doneButton.ClickedEvent += DoneButton_OnClickEvent;
            
            this.mainLayout.UpdateLayout();
            FocusManager.Instance.SetCurrentFocusView(this.doneButton);
        }

        private void DoneButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();

            BillingProcessManager.Instance.BillingExit();
        }

        protected override void RenderMainLayout()
        { 
            BillingLogger.Start();

            this.render = new DummyPurchaseRender(LayoutTypes.VERTICAL);
            this.render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            this.title = this.render.title;
            this.subtitle1 = this.render.subtitle1;
            this.subtitle2 = this.render.subtitle2;
            this.itemIconImage = this.render.itemIconImage;
            this.itemTitle = this.render.itemTitle;
            this.itemOriginalLabel = this.render.itemOriginalLabel;
            this.itemOriginal = this.render.itemOriginal;
            this.payButton = this.render.payButton;

            // Passes the render's KnoxLayout through to the base view's member of the same name.
            KnoxLayout = this.render.KnoxLayout;
            
            this.title.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_1");
            this.subtitle1.EnableMarkup = true;
            this.subtitle1.Text = "Dummy Pay";
            this.subtitle2.Text = "";

            // An empty OrderItemPath means the default icon is shown. Otherwise the path is used
            // directly as the image resource URL.
            if(0 == PaymentManager.Instance.PayItem.OrderItemPath.Length)
            {
                this.itemIconImage.ImageUrl("billing_icon_default", "billing_icon_default");
            }
            else
            {
                this.itemIconImage.ResourceUrl = PaymentManager.Instance.PayItem.OrderItemPath;
            }
            this.itemTitle.Text = viewModel.ProductTitle;
            this.itemOriginalLabel.Text = CommonReosurce.GetTextResource("COM_SID_ORIGINAL_PRICE");
            this.itemOriginal.Text = this.viewModel.V_OriginalPrice();
            this.payButton.Text = CommonReosurce.GetTextResource("TV_SID_PAY_NOW");

            this.payButton.ClickedEvent += PayButton_OnClickEvent;
            
            // The render is attached to mainLayout only after all of its widgets have been filled.
            this.mainLayout.Add(this.render);
        }

        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();

            // doneButton is non-null only if the done page was reached.
            if(null != this.doneButton)
            {
                this.doneButton.ClickedEvent -= this.DoneButton_OnClickEvent;
            }
            
            // This check lets the method run even when the render was never built or has already
            // been destroyed. Nulling the field afterwards prevents a second Dispose.
            if (this.render != null)
            {
                this.mainLayout.Remove(this.render);
                this.render.Dispose();
                this.render = null;
            }
        }
    }
}
