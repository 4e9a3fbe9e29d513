/*
 * Sends a dummy payment request for the product held by PaymentManager and reports the result to
 * the view through EventMediator. The constructor copies the pay item's title, price and currency
 * code into a ProDetail and subscribes OnRequestDummyPaymentCB to a callback event scoped by
 * viewID. RequestDummyPay passes that same event name to RequestManager, so the reply returns to
 * this instance. The callback parses the reply, records the invoice id on success and fires the
 * READY event, and Dispose unsubscribes the handler.
 */
using System.Text.Json.Nodes;
using System;
using static com.quavilor.tv.CSBilling.Core.Utils;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingDummyPurchaseViewModel : BillingBaseViewModel
    {
        private string viewID = "";
        private ProDetail model;

        public string ProductTitle { get { return model.ProductTitle; } }
        public String V_OriginalPrice()
        {
            return ReverseOSD.MakePriceWithSymbol(model.ProductPrice, model.CurrSmbl, model.CurrSmblPst);
        }

        public BillingDummyPurchaseViewModel(string viewID)
        {
            this.viewID = viewID;

            // Both fields refer to one ProDetail, so values set through baseModel are read back
            // through model.Status.
            baseModel = model = new ProDetail();
            model.ProductTitle = PaymentManager.Instance.PayItem.ProductTitle;
            model.ProductPrice = PaymentManager.Instance.PayItem.ProductPrice;
            model.CurrSmbl = PaymentManager.Instance.PayItem.ProductCurrencyCode;


            // This name must match the one given to RequestManager in RequestDummyPay and to
            // Remove in Dispose, or the reply is not delivered and the handler is not
            // unsubscribed.
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REQUEST_DUMMY_PAYMENT_DATA_CB", viewID), OnRequestDummyPaymentCB);

        }

        public void Dispose()
        {
            BillingLogger.Info(" ");
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REQUEST_DUMMY_PAYMENT_DATA_CB", viewID), OnRequestDummyPaymentCB);
        }


        public void RequestDummyPay()
        {
            BillingLogger.Info(" ");
            RequestManager.Instance.RequestDummyPay(BillingEvent.GetUniqueEventName("EVENT_REQUEST_DUMMY_PAYMENT_DATA_CB", viewID));
        }

        private void OnRequestDummyPaymentCB(object obj)
        {
            BillingLogger.Info("");
            //Example
            //{"Status":"100000","Result":"Success","invoiceId": 1234,"payMethodId":"BG-WF-00378868-480B-415C-BEBA-B3A9AF9E60A9","redirectURL":"billing://pg?asdf","impUid":"imp_16067469342629","products":{"basicPrice":"10.0","runDate":"2017-01-01","vatPrice":"0.0","id":"11111","name":"Slim UKText","qty":"1","redirectURL":"billing://pg","remainVatPrice":"200.0","subsPeriod":"regular","totalBasePrice":"10.0","totalVatPrice":"0.0"},"orderType":"C2C"}
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            this.ParseBase(jRsp);
            BillingLogger.Info("status = " + model.Status);
            // The invoice id is added only when Status is exactly "100000"; for any other status
            // it is skipped, but the READY event below still fires.
            if (model.Status == "100000")
            {
                String invoiceId = Utils.JsonParser.ParsingString(jRsp, "invoiceId", "");
                BillingReturnDataManager.Instance.AddInvoiceIdToReturnData(invoiceId);
            }
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_REQUEST_DUMMY_PAYMENT_DATA_READY", viewID));
        }
    }
}
