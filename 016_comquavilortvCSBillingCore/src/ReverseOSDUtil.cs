/*
 * Adjusts text and key handling for right-to-left menu languages. The language comes from the TV
 * setting and is read on every call, with no caching. Bracket markup, the meaning of the left and
 * right keys, and currency placement all build on that check.
 */
using Tizen.TV.System;
using System;
using System.Globalization;

namespace com.quavilor.tv.CSBilling.Core
{
    public class ReverseOSDUtil
    {
        /**
         * Method for making bracket be not mirrored in RTL mode. It applies only if the text (numbers, symbols and so on) is import from web.
         */
        public string ConvertBracketIfReverseOSD(string text)
        {
            BillingLogger.Info("ConvertBracketIfReverseOSD, src: " + text);
            string result = text;
            if (IsReverseOSD())
            {
                // Each opening bracket gets the left-to-right mark entity before it and each
                // closing bracket gets it after, so "(5)" becomes "&#x200e;(5)&#x200e;". The
                // inserted entity holds no brackets, so later replacements leave it alone.
                result = result.Replace("(", "&#x200e;(");
                result = result.Replace(")", ")&#x200e;");
                result = result.Replace("[", "&#x200e;[");
                result = result.Replace("]", "]&#x200e;");
                BillingLogger.Info("ConvertBracketIfReverseOSD, dst: " + result);
            }

            return result;
        }
        private bool IsReverseOSD(string language)
        {
            // Matching is case-sensitive and needs the underscore: "ar_AE" counts, while "AR_AE"
            // or a bare "ar" do not.
            if(language.StartsWith("ur_", false, CultureInfo.InvariantCulture) ||      //UrduPK
               language.StartsWith("fa_", false, CultureInfo.InvariantCulture) ||      //Persian
               language.StartsWith("ar_", false, CultureInfo.InvariantCulture) ||      //Arabic
               language.StartsWith("he_", false, CultureInfo.InvariantCulture) ||      //Hebrew
               language.StartsWith("ckb_", false, CultureInfo.InvariantCulture))     //Kurdish
                return true;
            return false;
        }

        public bool IsReverseOSD()
        {
            bool result = false;
            string language = Vconf.GetString("db/menu_widget/language");

            // A null language setting is treated as left-to-right.
            if(language != null)
            {
                result = this.IsReverseOSD(language);
            }

            return result;
        }

        public bool IsRightKey(string key)
        {
            // In right-to-left mode the physical Left key counts as right, and IsLeftKey mirrors
            // this; in left-to-right mode each key keeps its own name.
            if(IsReverseOSD())
            {
                if(key == "Left")
                    return true;
            } else
            {
                if(key == "Right")
                    return true;
            }
            return false;
        }

        public bool IsLeftKey(string key)
        {
            if(IsReverseOSD())
            {
                if(key == "Right")
                    return true;
            } else
            {
                if(key == "Left")
                    return true;
            }
            return false;
        }

        public string MakePriceWithSymbol(string priceInfo, string currencySymbol, string symbolPosition, string RTLMarker= "")
        {
            string priceWithSymbol;
            // Only "back", in any case, puts the symbol after the price. Any other position puts
            // it first, so ("9.99", "$", "front") gives "$9.99" with the marker leading.
            if(symbolPosition.ToLowerInvariant() == "back")
            {
                priceWithSymbol = priceInfo + currencySymbol + RTLMarker;
            } else
            {
                priceWithSymbol = RTLMarker + currencySymbol + priceInfo;
            }
            return priceWithSymbol;
        }
    }
}
