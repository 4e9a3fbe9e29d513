/*
 * Holds image resource names for payment methods and turns a card-type code into a card icon path.
 * GetCardName maps a three-digit type code to a brand file prefix, using a white variant for
 * Discover and Diners when the item is not focused. GetCardIconByType builds the final path from
 * that prefix. Only codes 001 to 006 and 033 map to brands; any other value, including null, falls
 * to the default prefix and gets an SVG instead of a PNG.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public static class PaymethodReosurce
    {
        /// <summary>
        /// Each public pair has identical normal and focus names, so focus state does not change
        /// these images.
        /// </summary>
        public static readonly string LOCAL_PP_NORMAL_IMG = "billing_logo_paypal";
        public static readonly string LOCAL_PP_FOCUS_IMG = "billing_logo_paypal";
        public static readonly string LOCAL_CC_ADD_IMG = "billing_icon_card_edit";
        public static readonly string LOCAL_CC_ADD_FOCUS_IMG = "billing_icon_card_edit";
        public static readonly string LOCAL_CC_ALIVE_IMG = "billing_icon_card";
        public static readonly string LOCAL_CC_ALIVE_FOCUS_IMG = "billing_icon_card";
        public static readonly string LOCAL_KCC_NORMAL_IMG = "billing_icon_add_card_mobile_l";
        public static readonly string LOCAL_KCC_FOCUS_IMG = "billing_icon_add_card_mobile_l";
        public static readonly string LOCAL_QUAVILOR_PAY_NORMAL_IMG = "billing_logo_quavilorpay";
        public static readonly string LOCAL_QUAVILOR_PAY_FOCUS_IMG = "billing_logo_quavilorpay";
        public static readonly string LOCAL_ADD_METHOD_IMG = "billing_icon_add_method";
        public static readonly string LOCAL_ADD_METHOD_FOCUS_IMG = "billing_icon_add_method";
        /// <summary>
        /// Brand prefixes end in an underscore so that GetCardIconByType can append "24" and a file
        /// extension directly.
        /// </summary>
        private static readonly string CC_IMAGE_AMEX = "billing_amex_";
        private static readonly string CC_IMAGE_DINERS = "billing_diners_";
        private static readonly string CC_IMAGE_DINERS_WHITE = "billing_diners_white_";
        private static readonly string CC_IMAGE_ELV = "billing_elv_";
        private static readonly string CC_IMAGE_JCB = "billing_jcb_";
        private static readonly string CC_IMAGE_LASER = "billing_laser_";
        private static readonly string CC_IMAGE_MAESTRO = "billing_maestro_";
        private static readonly string CC_IMAGE_MASTERCARD = "billing_mastercard_";
        private static readonly string CC_IMAGE_MASTERPASS = "billing_masterpass_";
        private static readonly string CC_IMAGE_POWEREDBYWORLDPAY = "billing_poweredbyworldpay_";
        private static readonly string CC_IMAGE_VISA = "billing_visa_";
        private static readonly string CC_IMAGE_VISAELECTRON = "billing_visa_electron_";
        private static readonly string CC_IMAGE_VMEACCEPTANCEHOR = "billing_vme_acceptance_horizontal_";
        private static readonly string CC_IMAGE_VMEACCEPTANCEVER = "billing_vme_acceptance_vertical_";
        private static readonly string CC_IMAGE_CHECKOUTPA_NOW = "billing_vme_checkout_pay_now_";
        private static readonly string CC_IMAGE_CHECKOUTPAYNOWV2 = "billing_vme_checkout_pay_now_v2_";
        private static readonly string CC_IMAGE_DISCOVER = "billing_discover_";
        private static readonly string CC_IMAGE_DISCOVER_WHITE = "billing_discover_white_";
        private static readonly string CC_IMAGE_DEFAULT = "default_";

        /// <summary>
        /// Example: type "004" unfocused gives the prefix "billing_discover_white_" and the path
        /// "card/billing_discover_white_24.png". Type "999" gives "card/default_24.svg". The check
        /// compares against CC_IMAGE_DEFAULT, so the default branch depends on GetCardName
        /// returning exactly that string.
        /// </summary>
        public static string GetCardIconByType(string cardType, bool isFocused = false)
        {
            string cardName = GetCardName(cardType, isFocused);
            BillingLogger.Info($"cardType: {cardType}, isFocused: {isFocused}, cardName: {cardName}");
            if (cardName != CC_IMAGE_DEFAULT)
                return "card/" + cardName + "24.png";
            else
                return "card/default_24.svg";
        }

        private static string GetCardName(string cardType, bool isFocused = false)
        {
            string cardName;
            // A null cardType matches no case and takes the default branch rather than throwing.
            switch (cardType)
            {
                case "001":
                    cardName = CC_IMAGE_VISA;
                    break;
                case "003":
                    cardName = CC_IMAGE_AMEX;
                    break;
                case "002":
                    cardName = CC_IMAGE_MASTERCARD;
                    break;
                case "033":
                    cardName = CC_IMAGE_VISAELECTRON;
                    break;
                case "004":
                    // Focused items use the normal Discover and Diners art; unfocused ones use the
                    // white variants.
                    cardName = isFocused ? CC_IMAGE_DISCOVER : CC_IMAGE_DISCOVER_WHITE;
                    break;
                case "005":
                    cardName = CC_IMAGE_JCB;
                    break;
                case "006":
                    cardName = isFocused ? CC_IMAGE_DINERS : CC_IMAGE_DINERS_WHITE;
                    break;
                default:
                    cardName = CC_IMAGE_DEFAULT;
                    break;
            }
            return cardName;

        }
    }
}
