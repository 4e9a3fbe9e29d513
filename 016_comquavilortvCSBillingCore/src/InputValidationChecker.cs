/*
 * Checks user input by pattern: email and password text against regular expressions, and a key
 * name for being a single decimal digit, each answering true or false with no state kept.
 */
using System.Text.RegularExpressions;

namespace com.quavilor.tv.CSBilling.Core
{
    public class InputValidationChecker
    {
        public bool ValidateEmail(string text)
        {
            BillingLogger.Info("Email text: " + text);
            Regex mailFormat = new Regex(@"[A-Z0-9a-z._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,4}");
            if(mailFormat.Match(text).Success)
                return true;
            else
                return false;
        }

        public bool ValidateQuavilorPassword(string text)
        {
            BillingLogger.Info("Password text length: " + (text == null ? 0 : text.Length));
            Regex passwordFormat = new Regex(@"^.{6,}$");
            if(passwordFormat.Match(text).Success)
                return true;
            else
                return false;
        }

        public bool IsDigitKey(string keyName)
        {
            // Only a one-character name from '0' to '9' passes, so "5" is true and "10" or "Num5"
            // is false.
            if((keyName.Length == 1) && (keyName[0] >= '0' && keyName[0] <= '9'))
                return true;
            else
                return false;
        }
    }
}
