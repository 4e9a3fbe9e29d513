/*
 * Builds a comma-joined phrase for text-to-speech and plays it through TtsWrapper. The phrase is
 * the optional lead text, the button label, the button word and, when disabled, the disabled word.
 */
using BillingTextResources.TextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    public class TtsUtil
    {
        public static void TtsForButtonText(string btnText, bool disabled, string playText = "")
        {
            BillingLogger.Info(" ");
            string ttsString = "";
            ttsString = TtsUtil.ConcatTtsText(ttsString, playText);
            ttsString = TtsUtil.ConcatTtsText(ttsString, btnText);
            ttsString = TtsUtil.ConcatTtsText(ttsString, Resources.COM_SID_ACCESSIBILITY_CAAPR_BTN);
            if (disabled)
            {
                ttsString = TtsUtil.ConcatTtsText(ttsString, Resources.COM_TV_SID_DISABLED);
            }
            TtsWrapper.Instance.Play(ttsString, false);
        }

        private static bool IsNotPauseSymbol(string s)
        {
            // These four resource strings are attached with a bare ",", while all other text gets
            // ", ".
            if (s == Resources.COM_TV_SID_TEXT_BOX // Text box
                || s == Resources.COM_SID_ACCESSIBILITY_CAAPR_ITEMS // items
                || s == Resources.COM_SID_ACCESSIBILITY_CAAPR_BTN // button
                || s == Resources.COM_TV_SID_DISABLED) // disabled
                return true;
            else
                return false;
        }

        public static string ConcatTtsText(string s1, string s2)
        {
            BillingLogger.Info(" ");
            // An empty s1 returns s2 as it is, so an empty playText adds nothing: with btnText
            // "OK" the phrase becomes "OK," followed by the button word.
            if (s1 == "")
            {
                return s2;
            }
            else
            {
                // check whether we need to pause before string
                if (IsNotPauseSymbol(s2))
                    return s1+ ","  + s2;
                else
                    return s1 + ", " + s2;
            }
        }
    }
}
