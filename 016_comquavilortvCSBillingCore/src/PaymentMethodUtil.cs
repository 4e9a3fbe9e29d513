/*
 * Formats card digits for display: "1234" gives "X-1234", and with the name "Card" gives "Card
 * X-1234".
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class PaymentMethodUtil
    {
        public static string FormatLast4CCDigitDisplay(string cc4Num)
        {
            return "X-" + cc4Num;
        }
        public static string FormatCCNameAndLast4CCDigitDisplay(string ccName,string cc4Num)
        {
            return ccName + " X-" + cc4Num;
        }


    }
}
