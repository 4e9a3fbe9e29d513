/*
 * Represents one credit card read from the creditCardInfo object of server JSON, and turns its
 * fields into titles, icons and view ids for the billing screens. SetPayMethodDetailInfo fills
 * five string fields, and DeletePayMethodDetailInfo resets them to empty. Every getter reads those
 * fields, and ccType decides whether the card counts as alive. An alive card shows its name, last
 * four digits and card-type icon, while a card with no type shows the add-card text and icons.
 * CreditCards builds one of these for each registered card, plus a trailing add-card entry.
 */
using static com.quavilor.tv.CSBilling.Core.Utils;
using System;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingCreditCard : BillingPayMethodInfo
    {
        /// <summary>
        /// JSON key whose object holds the card fields; CreditCards also uses it when it wraps each
        /// card's data, so this class can find that data.
        /// </summary>
        public static readonly string CC_KEY_NAME = "creditCardInfo";
        private string ccId = "";
        private string cc4Num = "";
        private string ccType = "";
        private string ccName = "";
        private string ccZipCode = "";

        public BillingCreditCard(PayMethodPropertyModel propertyModel) : base(propertyModel)
        {
        }

        /// <summary>
        /// Method determines whether the current resource is alive or not.
        /// Assuming that the resource has a key value that can determine life.
        /// </summary>
        public override bool IsAlive()
        {
            // Card type is the only field checked, so a card with a name and last four digits but
            // an empty type still counts as not alive.
            return !string.IsNullOrEmpty(ccType);
        }

        /// <summary>
        /// Method determines whether the CC has registered from Web page only.
        /// </summary>
        public bool IsRegisterOnWebOnly
        {
            get
            {
                // Compares against the string "2" exactly; any other value, including empty, makes
                // GetRegisterPageViewID pick the on-TV registration view.
                return payProcessType == "2";
            }
        }

        public string CC4Num { get { return cc4Num; } }
        public string CCName { get { return ccName; } }
        public string CCType { get { return ccType; } }
        public string CCIcon { get { return PaymethodReosurce.GetCardIconByType(ccType, false); } }

        #region implement Pure vitual method of Base class

        public override string GetSubTitle()
        {
            if (!String.IsNullOrEmpty(cc4Num))
            {
                return PaymentMethodUtil.FormatLast4CCDigitDisplay(cc4Num);
            }
            return NO_SUB_TITLE;
        }
        public override string GetSubIcon()
        {
            if (!String.IsNullOrEmpty(ccType))
            {
                return PaymethodReosurce.GetCardIconByType(ccType, false);
            }
            return NO_SUB_ICON;
        }
        public override string GetCompanyName()
        {
            // The check is on ccType, not ccName, so an alive card with an empty name returns an
            // empty company name rather than NO_COMPANY_NAME.
            if (!String.IsNullOrEmpty(ccType))
            {
                return ccName;
            }
            return NO_COMPANY_NAME;
        }
        public override string GetNormalIcon()
        {
            if (!IsAlive())
            {
                return PaymethodReosurce.LOCAL_CC_ADD_IMG;
            }
            return PaymethodReosurce.LOCAL_CC_ALIVE_IMG;
        }
        public override string GetFocusedIcon()
        {
            if (!IsAlive())
            {
                return PaymethodReosurce.LOCAL_CC_ADD_FOCUS_IMG;
            }
            return PaymethodReosurce.LOCAL_CC_ALIVE_FOCUS_IMG;
        }
        public override string GetPurchasePageMainTitle()
        {
            // The card name fills format slot {0} and the last four digits fill slot {1} of the
            // resource string, before the bracket conversion is applied.
            return ReverseOSD.ConvertBracketIfReverseOSD(
                string.Format(BillingTextResources.TextResources.Resources.TV_SID_BILLING_MIX_PAY_WITH_CARD_NUM,
                    ccName, cc4Num));
        }

        public override string GetPurchasePageNewTitle()
        {
            return ReverseOSD.ConvertBracketIfReverseOSD(
                 string.Format(BillingTextResources.TextResources.Resources.TV_SID_BILLING_MIX_CCJUL_PAY_WITH_X,
                    ccName, cc4Num));
        }
        public override string GetRegisterPageViewID()
        {
            if (!IsRegisterOnWebOnly)
            {
                return ".BillingAddCardOnTVView";
            }
            return ".BillingAddCardOnWebsiteView";
        }
        public override string GetMainTitle()
        {
            if (!IsAlive())
            {
                return BillingTextResources.TextResources.Resources.COM_SID_ADD_CREDIT_DEBIT_CARD;
            }
            return GetCompanyName();
        }
        #endregion
        public string CCID { set { ccId = value; } }
        /// <summary>
        /// The id is whatever CCID or the cardId field set last; CreditCards matches on it in By,
        /// AddAliveInfo and DelAliveInfo, and PayMethods matches on it in TryByID.
        /// </summary>
        public override string PaymethodID => ccId;
        public string CCZipCode { get { return ccZipCode; } set { ccZipCode = value; } }

        protected override void SetPayMethodDetailInfo(JsonObject ServerData)
        {
            BillingLogger.Info(" ");
            // Without a non-null creditCardInfo entry nothing is assigned, so the fields keep
            // their previous values rather than being cleared.
            if (ServerData.ContainsKey(CC_KEY_NAME) && ServerData[CC_KEY_NAME] != null)
            {
                JsonObject result = ServerData[CC_KEY_NAME].AsObject();
                ccId = Utils.JsonParser.ParsingString(result, "cardId", "");
                cc4Num = Utils.JsonParser.ParsingString(result, "cardAccountLast4Number", "");
                ccType = Utils.JsonParser.ParsingString(result, "cardType", "");
                ccName = Utils.JsonParser.ParsingString(result, "cardName", "");
                ccZipCode = Utils.JsonParser.ParsingString(result, "zipCode", "");
            }
        }

        public override void DeletePayMethodDetailInfo()
        {
            ccId = "";
            cc4Num = "";
            ccType = "";
            ccName = "";
            ccZipCode = "";
        }
    }
}
