/*
 * Represents a PayPal payment method whose only detail is the PayPal ID read from the paypalInfo
 * object of a server reply; that ID drives liveness, the sub title, both purchase-page titles and
 * the payment method ID.
 */
using System.Text.Json.Nodes;
using TextResources = BillingTextResources.TextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPayPal : BillingPayMethodInfo
    {
        public static readonly string PP_KEY_NAME = "paypalInfo";
        public const string PAYMETHOD_ID_PREFIX = "PP";

        /// <summary>
        /// Empty until a reply carries paypalInfo, and reset to empty by DeletePayMethodDetailInfo.
        /// </summary>
        private string ppid = "";

        public BillingPayPal(PayMethodPropertyModel propertyModel) : base(propertyModel) { }

        public string PPID
        {
            get { return this.ppid; }
        }

        public override bool IsAlive()
        {
            // The method counts as alive only while a PayPal ID is held.
            return !string.IsNullOrEmpty(this.ppid);
        }

        public override string GetFocusedIcon()
        {
            return PaymethodReosurce.LOCAL_PP_FOCUS_IMG;
        }

        public override string GetMainTitle()
        {
            return TextResources.Resources.TV_SID_WEBSITE_PAYPAL;
        }

        public override string GetNormalIcon()
        {
            return PaymethodReosurce.LOCAL_PP_NORMAL_IMG;
        }

        public override string GetRegisterPageViewID()
        {
            return ".BillingPaypalLoginView";
        }

        public override string GetSubIcon()
        {
            return NO_SUB_ICON;
        }

        public override string GetCompanyName()
        {
            return NO_COMPANY_NAME;
        }

        public override string GetSubTitle()
        {
            return this.ppid;
        }

        public override string GetPurchasePageMainTitle()
        {
            // The {0} placeholder in the localized message is replaced with the PayPal ID, and the
            // result is then passed through ConvertBracketIfReverseOSD.
            return Utils.ReverseOSD.ConvertBracketIfReverseOSD(CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_11", null).Replace("{0}", this.ppid));
        }

        public override string GetPurchasePageNewTitle()
        {
            return Utils.ReverseOSD.ConvertBracketIfReverseOSD(CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_11", null).Replace("{0}", this.ppid));
        }

        public override string PaymethodID
        {
            // For example, a PayPal ID of abc gives PPabc; after DeletePayMethodDetailInfo the ID
            // is just PP.
            get { return PAYMETHOD_ID_PREFIX + ppid; }
        }

        public override void DeletePayMethodDetailInfo()
        {
            this.ppid = "";
        }


        protected override void SetPayMethodDetailInfo(JsonObject ServerData)
        {
            // When the reply has no paypalInfo, or it is null, the previous PayPal ID is kept; a
            // missing paypalId inside it gives an empty ID.
            if (ServerData.ContainsKey(PP_KEY_NAME) && ServerData[PP_KEY_NAME] != null)
            {
                JsonObject Paypal = ServerData[PP_KEY_NAME].AsObject();
                this.ppid = Utils.JsonParser.ParsingString(Paypal, "paypalId", "");
            }
        }
    }
}
