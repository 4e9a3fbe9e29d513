/*
 * Describes one order item: order, item and custom ids, dynamic product fields, an app id, a path,
 * and product id, price, currency, title and description.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class PaymentItem
    {
        public PaymentItem()
        {
            // Every field starts empty rather than null, so reads need no null check until
            // something assigns null.
            OrderID = "";
            OrderItemID = "";
            OrderCustomID = "";
            DynmcProductID = "";
            DynmcProductInfo = "";
            DynmcShareCategory = "";
            DynmcTaxCategory = "";
            StltAppId = "";
            OrderItemPath = "";
            ProductID = "";
            // Price is a string, so any arithmetic on it needs parsing by the caller.
            ProductPrice = "";
            ProductCurrencyCode = "";
            ProductTitle = "";
            ProductDesc = "";
        }

        public string OrderID { get; set; }

        public string OrderItemID { get; set; }

        public string OrderCustomID { get; set; }

        public string DynmcProductID { get; set; }

        public string DynmcProductInfo { get; set; }

        public string DynmcShareCategory { get; set; }

        public string DynmcTaxCategory { get; set; }

        public string StltAppId { get; set; }

        public string OrderItemPath { get; set; }

        public string ProductID { get; set; }

        public string ProductPrice { get; set; }

        public string ProductCurrencyCode { get; set; }

        public string ProductTitle { get; set; }

        public string ProductDesc { get; set; }
    };


}
