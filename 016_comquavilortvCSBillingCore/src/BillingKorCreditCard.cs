/*
 * Holds one card, read from the creditCardInfo object of server JSON, for the pay method that
 * KorCreditCards registers as "KCC". It keeps only the last four digits, card type and card name.
 * There is no card id, so PaymethodID is built from those three values. Card type alone decides
 * IsAlive, the subtitle appears only when last four digits exist, and the main title, icons and
 * register view id are constant.
 */
using static com.quavilor.tv.CSBilling.Core.Utils;
using System;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingKorCreditCard : BillingPayMethodInfo
    {
        public static readonly string CC_KEY_NAME = "creditCardInfo";
        private string cc4Num = "";
        private string ccType = "";
        private string kccName = "";
        public BillingKorCreditCard(PayMethodPropertyModel propertyModel) : base(propertyModel)
        {
        }
        public string CC4Num { get { return cc4Num; } }
        public string CCType { get { return ccType; } }
        public string KCCName { get { return kccName; } }
        public override bool IsAlive()
        {
            return !String.IsNullOrEmpty(ccType);
        }

        public override string GetFocusedIcon()
        {
            return PaymethodReosurce.LOCAL_KCC_FOCUS_IMG;
        }

        public override string GetMainTitle()
        {
            return BillingTextResources.TextResources.Resources.COM_SID_DEBIT_CREDIT_CARD_VIA_MOBILE_PHONE;
        }

        public override string GetNormalIcon()
        {
            return PaymethodReosurce.LOCAL_KCC_FOCUS_IMG;
        }

        public override string GetPurchasePageMainTitle()
        {
            return ReverseOSD.ConvertBracketIfReverseOSD(
                string.Format(BillingTextResources.TextResources.Resources.TV_SID_BILLING_MIX_PAY_WITH_CARD_NUM,
                    kccName, cc4Num));
        }
        public override string GetPurchasePageNewTitle()
        {
            return ReverseOSD.ConvertBracketIfReverseOSD(
                string.Format(BillingTextResources.TextResources.Resources.TV_SID_BILLING_MIX_CCJUL_PAY_WITH_X,
                    kccName, cc4Num));
        }
        public override string GetRegisterPageViewID()
        {
            return ".BillingAddCardKoreaView";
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
            if (!String.IsNullOrEmpty(cc4Num))
            {
                // Both the name and the last four digits are passed in, so an empty name still
                // yields a subtitle when digits exist.
                return PaymentMethodUtil.FormatCCNameAndLast4CCDigitDisplay(kccName, cc4Num);
            }
            return NO_SUB_TITLE;
        }

        /// <summary>
        /// Joins the parts with no separators: digits "1234", type "V" and name "Card" give
        /// "KCC1234VCard", and with all fields empty the id is just "KCC".
        /// </summary>
        public override string PaymethodID => "KCC" + cc4Num + ccType + kccName;

        public override void DeletePayMethodDetailInfo()
        {
            cc4Num = "";
            ccType = "";
            kccName = "";
        }

        protected override void SetPayMethodDetailInfo(JsonObject serverData)
        {
            // Fields change only when a non-null creditCardInfo entry exists; cardId and zipCode
            // are not read.
            if (serverData.ContainsKey(CC_KEY_NAME) && serverData[CC_KEY_NAME] != null)
            {
                JsonObject result = serverData[CC_KEY_NAME].AsObject();
                cc4Num = Utils.JsonParser.ParsingString(result, "cardAccountLast4Number", "");
                ccType = Utils.JsonParser.ParsingString(result, "cardType", "");
                kccName = Utils.JsonParser.ParsingString(result, "cardName", "");
            }
        }
    }
}
