/*
 * Turns billing history records from server JSON into view models, and sends cancel requests for
 * payments and subscriptions. ParseSubDetailItem reads one JSON object into a HistoryItemModel,
 * filling any missing key with a fallback. CnvtModel2ViewModel then maps that model's product-type
 * and pay-method codes to enums and copies the display fields. CancelPayment and
 * CancelSubscription subscribe a callback on EventMediator under a fixed event name and pass that
 * same name to RequestManager. The callback unsubscribes itself, parses the response into the
 * status and result fields, marks the item cancelled on success, and announces the updated item
 * through a data-ready event.
 */
using System;
using System.Collections.Generic;
using TextResources = BillingTextResources.TextResources;
using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// View-model state for one billing history row. Until a cancel callback overwrites them, the
    /// status and result fields hold network-error defaults.
    /// </summary>
    public class BillingHistoryItemViewModel
    {
        /// <summary>
        /// Set once in the constructor from a new GUID, so two rows built from the same record
        /// still get different ids.
        /// </summary>
        public string UniqueId { get; }

        public ITEM_TYPE ItemType { get; set; } = ITEM_TYPE.SURSCRIPTION_ITEM;
        public int CountShowInTitle { get; set; }
        /// <summary>
        /// Filled from the record's "seq" value by CnvtModel2ViewModel; the 0 default stays only
        /// for items built by other means.
        /// </summary>
        public int ItemIndex { get; set; } = 0;
        public BILLING_PURCHASES_STATUS PurchasesStatus { get; set; } = BILLING_PURCHASES_STATUS.BILLING_PURCHASES_STATUS_PURCHASES;
        public string Date { get; set; } = "";
        public string AppTitle { get; set; } = "";
        public string Price { get; set; } = "";
        public PaymethodType PaymethodType { get; set; } = PaymethodType.eNull;

        public string PayMethod { get; set; } = "";
        public string CreditCardNumber { get; set; } = "";
        /// <summary>
        /// CreditCardType and CreditCardName have no default, so they stay null unless the GCC or
        /// KCC branch of CnvtModel2ViewModel sets them.
        /// </summary>
        public string CreditCardType { get; set; }
        public string CreditCardName { get; set; }

        public bool IsCancelled { get; set; } = false;
        /// <summary>
        /// The converter overwrites both flags from the model; the cancel callbacks set
        /// IsCancellable false and IsCancelled true on a "100000" status.
        /// </summary>
        public bool IsCancellable { get; set; } = true;
        public string CanceledDate { get; set; } = "";

        public string ProductCurrencyCode { get; set; } = "";
        public string CurrSmbl { get; set; } = "";
        public string CurrSmblPst { get; set; } = "";

        public string NextPaymentPrice { get; set; } = "";
        public string NextPaymentTime { get; set; } = "";

        public string AppId { get; set; } = "";
        public string InvoiceId { get; set; } = "";
        public bool Selected { get; set; } = false;

        /// <summary>
        /// "1160003" is also the fallback the cancel callbacks use when a response has no "status"
        /// key. Only "100000" is treated as success.
        /// </summary>
        public string status { get; set; } = "1160003";
        public string strResultInfo { get; set; } = TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN;
        public string strResultTitle { get; set; } = TextResources.Resources.COM_SID_ERROR_KR_ERROR;
        public string strPopUpTitleYN { get; set; } = "Y";

        public string CardId { get; set; } = "";
        public string SubscriptionId { get; set; } = "";

        /// <summary>
        /// No default, so this is null unless set from the model.
        /// </summary>
        public string ProductId { get; set; }

        public BillingHistoryItemViewModel()
        {
            this.UniqueId = Guid.NewGuid().ToString();
        }
        /// <summary>
        /// Subscribes CancelPaymentCB first, so it is already listening under the name that
        /// RequestManager is told to raise for this invoice.
        /// </summary>
        public void CancelPayment()
        {
            EventMediator.OnlyOn("EVENT_HISTORY_CANCEL_CB", CancelPaymentCB);

            RequestManager.Instance.CancelPayment(InvoiceId, "EVENT_HISTORY_CANCEL_CB");
        }

        /// <summary>
        /// Uses SubscriptionId, which the converter fills only for subscription items; for other
        /// items an empty id is sent.
        /// </summary>
        public void CancelSubscription()
        {
            EventMediator.OnlyOn("EVENT_HISTORY_UNSURBSCRIPTION_CB", CancelSubscriptionCB);

            RequestManager.Instance.CancelSubscription(SubscriptionId, "EVENT_HISTORY_UNSURBSCRIPTION_CB");
        }

        /// <summary>
        /// Handles the cancel-payment response. Unsubscribing comes first, so the handler is
        /// detached even when the input is rejected or parsing throws. JsonNode.Parse throws on
        /// malformed text, and AsObject throws if the root is not an object.
        /// </summary>
        void CancelPaymentCB(Object obj)
        {
            EventMediator.Remove("EVENT_HISTORY_CANCEL_CB", CancelPaymentCB);

            // A null or non-string payload returns early, so EVENT_HISTORY_CANCEL_DATA_READY is
            // not raised and listeners get no notice of this response.
            if (obj == null || (obj is string) == false)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var RespVal = JsonNode.Parse(obj as string).AsObject();
            // The third argument to each ParsingString call matches the field's initial default. A
            // response missing "status" therefore leaves "1160003" and counts as a failure.
            this.status = Utils.JsonParser.ParsingString(RespVal, "status", "1160003");
            this.strResultInfo = Utils.JsonParser.ParsingString(RespVal, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
            this.strResultTitle = Utils.JsonParser.ParsingString(RespVal, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
            this.strPopUpTitleYN = Utils.JsonParser.ParsingString(RespVal, "popUpTitleYN", "Y");

            BillingLogger.Info(this.status + ":" + this.strResultInfo + ":" + this.strResultTitle);

            // For example, status "100000" copies "cancelTime" into CanceledDate and flips the two
            // flags. Any other status leaves them as they were, but the event below still fires so
            // the result text can be shown.
            if (this.status == "100000")
            {
                this.CanceledDate = Utils.JsonParser.ParsingString(RespVal, "cancelTime", "");
                this.IsCancellable = false;
                this.IsCancelled = true;
            }

            // Passes this instance, so listeners read the status, result text and updated flags
            // straight from the row.
            EventMediator.Trigger("EVENT_HISTORY_CANCEL_DATA_READY", this);
        }

        /// <summary>
        /// Same flow as CancelPaymentCB, with its own event names; it differs only in where the
        /// cancellation date comes from.
        /// </summary>
        void CancelSubscriptionCB(Object obj)
        {
            EventMediator.Remove("EVENT_HISTORY_UNSURBSCRIPTION_CB", CancelSubscriptionCB);

            if (obj == null || (obj is string) == false)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var RespVal = JsonNode.Parse(obj as string).AsObject();
            this.status = Utils.JsonParser.ParsingString(RespVal, "status", "1160003");
            this.strResultInfo = Utils.JsonParser.ParsingString(RespVal, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
            this.strResultTitle = Utils.JsonParser.ParsingString(RespVal, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
            this.strPopUpTitleYN = Utils.JsonParser.ParsingString(RespVal, "popUpTitleYN", "Y");
            BillingLogger.Info($"status: {this.status}, strResultInfo: {this.strResultInfo}, strResultTitle: {this.strResultTitle}");

            if (this.status == "100000")
            {
                // For subscriptions the stored date is the response's "joinEndTime", not
                // "cancelTime".
                this.CanceledDate = Utils.JsonParser.ParsingString(RespVal, "joinEndTime", "");
                this.IsCancellable = false;
                this.IsCancelled = true;
            }

            // Fired on both success and failure once a string payload has been parsed, carrying
            // this row.
            EventMediator.Trigger("EVENT_HISTORY_UNSURBSCRIPTION_DATA_READY", this);
        }
    }
    /// <summary>
    /// Static helpers: ParseSubDetailItem builds the model from JSON, and CnvtModel2ViewModel
    /// builds the row from that model.
    /// </summary>
    public class HistoryItemViewModelParse
    {
        /// <summary>
        /// Throws ArgumentNullException when model is null, and otherwise returns a new row with a
        /// fresh UniqueId.
        /// </summary>
        public static BillingHistoryItemViewModel CnvtModel2ViewModel(HistoryItemModel model, ITEM_TYPE itemType)
        {
            if (model == null)
            {
                throw new ArgumentNullException("CnvtModel2ViewModel : model is null");
            }

            BillingHistoryItemViewModel viewModel = new BillingHistoryItemViewModel();

            viewModel.ItemType = itemType;
            viewModel.ItemIndex = model.Seq;
            viewModel.PayMethod = model.PayMethod;

            // Product type codes: "5" gives paid app, "4" subscription, "7" dync product; anything
            // else, including "", falls to purchases.
            if (model.ProductType.CompareTo("5") == 0)
            {
                viewModel.PurchasesStatus = BILLING_PURCHASES_STATUS.BILLING_PURCHASES_STATUS_PAID_APP;
            }
            else if (model.ProductType.CompareTo("4") == 0)
            {
                viewModel.PurchasesStatus = BILLING_PURCHASES_STATUS.BILLING_PURCHASES_STATUS_SUBSCRIPTION;
            }
            else if (model.ProductType.CompareTo("7") == 0)
            {
                viewModel.PurchasesStatus = BILLING_PURCHASES_STATUS.BILLING_PURCHASES_STATUS_DYNC_PRODUCT;
            }
            else
            {
                viewModel.PurchasesStatus = BILLING_PURCHASES_STATUS.BILLING_PURCHASES_STATUS_PURCHASES;
            }

            // Pay method codes are matched exactly. A code that matches no branch leaves
            // PaymethodType at its eNull default, the same as the explicit "" branch.
            if (model.PayMethod.CompareTo("GCC") == 0)
            {
                viewModel.PaymethodType = PaymethodType.eGCC;
                // Only GCC copies CardId; for every other method CardId stays "".
                viewModel.CreditCardNumber = model.PayMethodItem.CC4num;
                viewModel.CreditCardType = model.PayMethodItem.CCType;
                viewModel.CardId = model.PayMethodItem.CCardId;
                viewModel.CreditCardName = model.PayMethodItem.CCName;
            }
            else if (model.PayMethod.CompareTo("KCC") == 0)
            {
                viewModel.CreditCardNumber = model.PayMethodItem.CC4num;
                viewModel.CreditCardType = model.PayMethodItem.CCType;
                viewModel.CreditCardName = model.PayMethodItem.CCName;

                // A KCC record counts as eKPI when the card name is "INICIS" or the card type is
                // empty. For example, name "INICIS" gives eKPI, and name "X" with type "VISA"
                // gives eKCC. A record parsed without creditCardInfo has an empty type only if
                // PaymentMethodInfos starts it as "".
                if (viewModel.CreditCardName.CompareTo("INICIS") == 0 || model.PayMethodItem.CCType == "")
                {
                    viewModel.PaymethodType = PaymethodType.eKPI;
                }
                else
                {
                    viewModel.PaymethodType = PaymethodType.eKCC;
                }
            }
            else if (model.PayMethod.CompareTo("PP") == 0)
            {
                viewModel.PaymethodType = PaymethodType.ePP;
            }
            else if (model.PayMethod.CompareTo("KPI") == 0)
            {
                viewModel.PaymethodType = PaymethodType.eKPI;
            }
            else if (model.PayMethod.CompareTo("") == 0)
            {
                viewModel.PaymethodType = PaymethodType.eNull;
            }
            else if (model.PayMethod.CompareTo("KSP") == 0)
            {
                viewModel.PaymethodType = PaymethodType.eKSP;
            }
            else if (model.PayMethod.CompareTo("WSP") == 0)
            {
                viewModel.PaymethodType = PaymethodType.eWSP;
            }

            viewModel.Date = model.OrderTime;
            viewModel.AppTitle = model.ProductTitle;
            // Takes V_ProductPrice rather than ProductPrice.
            viewModel.Price = model.V_ProductPrice;

            viewModel.IsCancelled = model.IsCancelStatus;

            viewModel.ProductCurrencyCode = model.ProductCurrencyCode;
            viewModel.CurrSmbl = model.CurrSmbl;
            viewModel.CurrSmblPst = model.CurrSmblPst;

            viewModel.AppId = model.AppId;
            viewModel.InvoiceId = model.InvoiceId;

            viewModel.ProductId = model.ProductId;


            // Next-payment data and SubscriptionId are copied only for subscription items (product
            // type "4"); other rows keep "".
            if (viewModel.PurchasesStatus == BILLING_PURCHASES_STATUS.BILLING_PURCHASES_STATUS_SUBSCRIPTION)
            {
                viewModel.NextPaymentPrice = model.V_NextPaymentPrice;
                viewModel.NextPaymentTime = model.NextPaymentTime;
                viewModel.SubscriptionId = model.SubscriptionId;
            }

            viewModel.CanceledDate = model.CancelTime;
            // True only for an exact "Y"; "", "N" or "y" all give false, overriding the property's
            // true default.
            viewModel.IsCancellable = model.CancellableYN.CompareTo("Y") == 0;

            return viewModel;
        }

        /// <summary>
        /// Returns null for null input; otherwise every key is optional and falls back to the value
        /// given beside it.
        /// </summary>
        public static HistoryItemModel ParseSubDetailItem(JsonObject DetailInfo)
        {
            if (DetailInfo == null)
            {
                return null;
            }

            HistoryItemModel item = new HistoryItemModel();

            item.Seq = Utils.JsonParser.ParsingInt(DetailInfo, "seq", 0);
            item.InvoiceId = Utils.JsonParser.ParsingString(DetailInfo, "invoiceId", "");
            item.SubscriptionId = Utils.JsonParser.ParsingString(DetailInfo, "subscriptionId", "");
            item.AppId = Utils.JsonParser.ParsingString(DetailInfo, "appId", "");
            item.ProductId = Utils.JsonParser.ParsingString(DetailInfo, "productId", "");
            item.ProductTitle = Utils.JsonParser.ParsingString(DetailInfo, "productTitle", "");
            item.ProductType = Utils.JsonParser.ParsingString(DetailInfo, "productType", "");
            item.OrderTime = Utils.JsonParser.ParsingString(DetailInfo, "orderTime", "");
            item.ProductPeriod = Utils.JsonParser.ParsingString(DetailInfo, "productPeriod", "");
            item.ProductPrice = Utils.JsonParser.ParsingString(DetailInfo, "productPrice", "");
            item.V_ProductPrice = Utils.JsonParser.ParsingString(DetailInfo, "v_productPrice", "");
            item.ProductCurrencyCode = Utils.JsonParser.ParsingString(DetailInfo, "productCurrencyCode", "");
            item.CurrSmbl = Utils.JsonParser.ParsingString(DetailInfo, "currSmbl", "");
            item.CurrSmblPst = Utils.JsonParser.ParsingString(DetailInfo, "currSmblPst", "");

            item.NextPaymentTime = Utils.JsonParser.ParsingString(DetailInfo, "nextPaymentTime", "");
            item.NextPaymentPrice = Utils.JsonParser.ParsingString(DetailInfo, "nextPaymentPrice", "");
            item.V_NextPaymentPrice = Utils.JsonParser.ParsingString(DetailInfo, "v_nextPaymentPrice", "");

            // A missing "cancelStatus" becomes "true", so the item is treated as cancelled.
            // Boolean.Parse accepts "true" or "false" in any case and throws FormatException for
            // other text.
            item.IsCancelStatus = Boolean.Parse(Utils.JsonParser.ParsingString(DetailInfo, "cancelStatus", "true"));
            item.CancelTime = Utils.JsonParser.ParsingString(DetailInfo, "cancelTime", "");
            item.CancellableYN = Utils.JsonParser.ParsingString(DetailInfo, "cancellableYN", "");

            // Unlike cancelStatus, a missing "appliedStatus" defaults to false.
            item.IsAppliedStatus = Boolean.Parse(Utils.JsonParser.ParsingString(DetailInfo, "appliedStatus", "false"));
            item.AppliedTime = Utils.JsonParser.ParsingString(DetailInfo, "appliedTime", "");
            item.LimitEndTime = Utils.JsonParser.ParsingString(DetailInfo, "limitEndTime", "");
            item.RemainTime = Utils.JsonParser.ParsingString(DetailInfo, "remainTime", "");

            item.PayMethod = Utils.JsonParser.ParsingString(DetailInfo, "payMethod", "");

            // Always created, so CnvtModel2ViewModel can read card fields even when the JSON has
            // no payment details.
            item.PayMethodItem = new PaymentMethodInfos();
            // Card fields are filled only when a "creditCardInfo" key is present. Without it they
            // keep the initial values of PaymentMethodInfos.
            JsonObject CCInfo = DetailInfo.ContainsKey("creditCardInfo") ? DetailInfo["creditCardInfo"].AsObject() : null;
            if (CCInfo != null)
            {
                item.PayMethodItem.CC4num = Utils.JsonParser.ParsingString(CCInfo, "cardAccountLast4Number", "");
                item.PayMethodItem.CCType = Utils.JsonParser.ParsingString(CCInfo, "cardType", "");
                item.PayMethodItem.CCName = Utils.JsonParser.ParsingString(CCInfo, "cardName", "");
                item.PayMethodItem.CCardId = Utils.JsonParser.ParsingString(CCInfo, "cardId", "");
            }

            // Only the PayPal id is read from "paypalInfo"; the converter's PP branch does not
            // copy it into the row.
            JsonObject PAYPALInfo = DetailInfo.ContainsKey("paypalInfo") ? DetailInfo["paypalInfo"].AsObject() : null;
            if (PAYPALInfo != null)
            {
                item.PayMethodItem.PPID = Utils.JsonParser.ParsingString(PAYPALInfo, "paypalId", "");
            }

            // log print
            {
                // Logs the parsed fields on one line. SubscriptionId, LimitEndTime, RemainTime and
                // CCardId are not included.
                BillingLogger.Info("parse result:\n" +
                "\titem.Seq\t:" + item.Seq.ToString() +
                "\titem.InvoiceId\t:" + item.InvoiceId +
                "\titem.AppId\t:" + item.AppId +
                "\titem.ProductId\t:" + item.ProductId +
                "\titem.ProductTitle\t:" + item.ProductTitle +
                "\titem.ProductType\t:" + item.ProductType +
                "\titem.OrderTime\t:" + item.OrderTime +
                "\titem.ProductPeriod\t:" + item.ProductPeriod +
                "\titem.ProductPrice\t:" + item.ProductPrice +
                "\titem.V_ProductPrice\t:" + item.V_ProductPrice +
                "\titem.ProductCurrencyCode\t:" + item.ProductCurrencyCode +
                "\titem.CurrSmbl\t:" + item.CurrSmbl +
                "\titem.CurrSmblPst\t:" + item.CurrSmblPst +
                "\titem.NextPaymentTime\t:" + item.NextPaymentTime +
                "\titem.NextPaymentPrice\t:" + item.NextPaymentPrice +
                "\titem.V_NextPaymentPrice\t:" + item.V_NextPaymentPrice +
                "\titem.IsCancelStatus\t:" + item.IsCancelStatus.ToString() +
                "\titem.CancelTime\t:" + item.CancelTime +
                "\titem.CancellableYN\t:" + item.CancellableYN +
                "\titem.IsAppliedStatus\t:" + item.IsAppliedStatus.ToString() +
                "\titem.AppliedTime\t:" + item.AppliedTime +
                "\titem.PayMethodModel\t:" + item.PayMethod +

                "\titem.creditCardInfo.CC4num\t:" + item.PayMethodItem.CC4num +
                "\titem.creditCardInfo.CCType\t:" + item.PayMethodItem.CCType +
                "\titem.creditCardInfo.CCName\t:" + item.PayMethodItem.CCName +
                "\titem.creditCardInfo.PPID\t:" + item.PayMethodItem.PPID);
            }

            // The returned model feeds CnvtModel2ViewModel together with the caller's item type.
            return item;
        }


    }
}
