/*
 * Handles the purchase-complete step. On creation it saves the last pay method through the payment
 * manager. ChangeEmail sends an e-mail change for an invoice, and the reply fills the model with
 * e-mail, transaction and authentication fields. The reply is subscribed under the fixed name
 * CHANGE_EMAIL_CB, while the ready event it fires is combined with viewID.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPurchaseCompleteViewModel : BillingBaseViewModel
    {
        public string Email => model.EMail;
        private BillingPurchaseCompleteModel model;
        private IPaymentManager paymentManager;

        private string viewID = "";

        /// <summary>
        /// Both constructors set paymentManager before calling Init, because Init calls
        /// WriteLastPaymentMethod, which uses it.
        /// </summary>
        public BillingPurchaseCompleteViewModel(string viewID)
        {
            this.paymentManager = PaymentManager.Instance;
            Init(viewID);
        }

        public BillingPurchaseCompleteViewModel(string viewID, IRequestManager requestManager, IPaymentManager paymentManager)
            : base(requestManager)
        {
            this.paymentManager = paymentManager;
            Init(viewID);
        }

        public void Init(string viewID)
        {
            this.viewID = viewID;
            // A fresh model on each Init, shared with the base class through baseModel.
            baseModel = model = new BillingPurchaseCompleteModel();
            EventMediator.On("CHANGE_EMAIL_CB", OnChangeEmailCB);
            WriteLastPaymentMethod();
        }

        public void Dispose()
        {
            EventMediator.Remove("CHANGE_EMAIL_CB", OnChangeEmailCB);
        }

        public void ChangeEmail(string invoiceId, string email)
        {
            serverAPIRequestManager.ChangeEmail(invoiceId, email, "CHANGE_EMAIL_CB");
        }

        /// <summary>
        /// A non-string reply is logged and returns without firing CHANGE_EMAIL_READY.
        /// </summary>
        private void OnChangeEmailCB(object obj)
        {
            if ((obj == null) || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var jRsp = JsonNode.Parse((obj as string)!)!.AsObject();
            ParseBase(jRsp);

            BillingLogger.Info("status: " + model.Status);
            // Fields are copied only when the status equals Result100000; the ready event below
            // fires in either case.
            if (Result100000 == model.Status)
            {
                model.EMail = Utils.JsonParser.ParsingString(jRsp!, "eMail");
                model.BgwTid = Utils.JsonParser.ParsingString(jRsp!, "bgwTid");
                model.AuthCode = Utils.JsonParser.ParsingString(jRsp!, "authCode");
                model.AuthUrl = Utils.JsonParser.ParsingString(jRsp!, "authUrl");
                model.SuccessUrl = Utils.JsonParser.ParsingString(jRsp!, "successUrl");
                // processingStatus takes precedence over tokenStatus. When neither is present,
                // TokenStatus keeps its previous value.
                if (jRsp.ContainsKey("processingStatus") && jRsp!["processingStatus"] != null)
                {
                    model.TokenStatus = jRsp!["processingStatus"]!.ToString();
                }
                else if (jRsp.ContainsKey("tokenStatus") && jRsp!["tokenStatus"] != null)
                {
                    model.TokenStatus = jRsp!["tokenStatus"]!.ToString();
                }
            }

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("CHANGE_EMAIL_READY", viewID));
        }

        private void WriteLastPaymentMethod()
        {
            BillingLogger.Start("");
            paymentManager.SaveLastPayMethod();
        }
    }
}
