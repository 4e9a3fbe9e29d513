/*
 * Holds the data every payment method shares. Display and logging properties come from the
 * PayMethodPropertyModel given at construction. The payMethod, status, result and payProcessType
 * strings are parsed from a server JSON reply. Subclasses supply titles, icons, the ID and
 * liveness. SetPayMethodInfo handles each reply: it fills the common fields first, then passes the
 * same object to the subclass's SetPayMethodDetailInfo.
 */
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.Core
{
    public abstract class BillingPayMethodInfo
    {
        /// <summary>
        /// These four fields start empty and are written only by SetPayMethodCommonInfo.
        /// </summary>
        protected string payMethod = "";
        protected string status = "";
        protected string result = "";
        protected string payProcessType = "";

        /// <summary>
        /// Subclasses return these when a method has no sub title, sub icon or company name; the
        /// sub title is an empty string while the icon and company name are null.
        /// </summary>
        protected static readonly string NO_SUB_TITLE = "";
        protected static readonly string NO_SUB_ICON = null;
        protected static readonly string NO_COMPANY_NAME = null;

        /// <summary>
        /// The getters for KPI ID, event label, type and sorting priority all read from this model,
        /// so it must be non-null before any of them is called.
        /// </summary>
        private PayMethodPropertyModel propertyModel;

        public BillingPayMethodInfo(PayMethodPropertyModel propertyModel)
        {
            this.propertyModel = propertyModel;
        }

        public BLKPIEventCategory GetKPILogID()
        {
            return this.propertyModel.KPILogID;
        }

        public string GetGAEventLabel()
        {
            return this.propertyModel.GAEventLabel;
        }

        public PaymethodType GetPayMethodType()
        {
            return this.propertyModel.EnumDefine;
        }

        public string GetPaymethodTypeString()
        {
            return this.propertyModel.StringDefine;
        }
        public abstract string GetRegisterPageViewID();
        public abstract string GetPurchasePageMainTitle();
        public abstract string GetPurchasePageNewTitle();
        public abstract string GetMainTitle();
        public abstract string GetSubTitle();
        public abstract string GetSubIcon();
        public abstract string GetCompanyName();
        public abstract string GetNormalIcon();
        public abstract string GetFocusedIcon();

        public string PayProcessType
        {
            get { return this.payProcessType; }
        }

        public CommonDefines.SortingPriority PriorityOfSorting
        {
            get
            {
                return this.propertyModel.PriorityOfSorting;
            }
        }

        public abstract string PaymethodID { get; }

        public abstract bool IsAlive();
        public abstract void DeletePayMethodDetailInfo();
        protected abstract void SetPayMethodDetailInfo(JsonObject ServerData);

        private void SetPayMethodCommonInfo(JsonObject serverData)
        {
            BillingLogger.Start();

            // Each key's fallback is the field's current value, so a key missing from a later
            // reply leaves the earlier value in place.
            this.payMethod = Utils.JsonParser.ParsingString(serverData, "payMethod", this.payMethod);
            this.status = Utils.JsonParser.ParsingString(serverData, "status", this.status);
            this.result = Utils.JsonParser.ParsingString(serverData, "result", this.result);
            this.payProcessType = Utils.JsonParser.ParsingString(serverData, "payProcessType", this.payProcessType);
        }

        /*****************************
                PayMethod Data
        *****************************/
        public virtual void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Start();
            SetPayMethodCommonInfo(serverData);

            SetPayMethodDetailInfo(serverData);
        }
    }
}
