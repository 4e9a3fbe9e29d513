/*
 * Groups static helpers used by views. The orientation and right-to-left checks query the window
 * or the language vconf key on every call, and hold no cached state. ReverseKey builds on
 * IsReverseOSD to swap Left and Right in right-to-left languages. CreateTextBox turns a
 * TextBoxInfor into a FLUX TextBox. The remaining members are small text, path and sizing
 * utilities.
 */
using System.Globalization;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider.Common
{
    internal class UIUtil
    {
        public static int PIXPERUNIT
        {
            get
            {
                // Computed on every access and not cached. The value is the number of pixels one
                // layout unit takes under the current DisplayMetrics, so 10 units span 10 *
                // PIXPERUNIT pixels.
                int pixPerUnit = DisplayMetrics.Instance.UnitToPixel(1);
                SPLog.Info($"PIXPERUNIT: {pixPerUnit}");
                return pixPerUnit;
            }
        }


        /**
        * get deviceRotation
         */
        public static bool IsLandScapeViewMode()
        {
            SPLog.Start();

            bool isIndeed = true;

            Window.WindowOrientation nowOrientation = Window.Instance.GetCurrentOrientation();
            SPLog.Err(nowOrientation.ToString());

            // Only Landscape and LandscapeInverse count as landscape; both portrait orientations
            // return false.
            bool isLand = ((nowOrientation == Window.WindowOrientation.Landscape || nowOrientation == Window.WindowOrientation.LandscapeInverse));
            isIndeed = isLand;

            SPLog.End($"IsLandScape: {isLand}");
            return isIndeed;
        }

        //Whether the current language is written right to left (Urdu, Farsi, Arabic, Hebrew or Kurdish)
        public static bool IsReverseOSD(string inputLanguage = "")
        {
            try
            {
                var language = inputLanguage;
                // A null or empty argument falls back to the language stored in the
                // db/menu_widget/language vconf key.
                if (string.IsNullOrEmpty(language))
                {
                    //get current language from vconf vlaue
                    language = VconfUtil.GetString("db/menu_widget/language");
                }
                // Matches the prefix together with its underscore, and the match is
                // case-sensitive. For example "ar_AE" counts as right-to-left, but a bare "ar" or
                // "AR_AE" does not.
                if (language != null && (language.StartsWith("ur_", false, CultureInfo.InvariantCulture)
                    || language.StartsWith("fa_", false, CultureInfo.InvariantCulture)
                    || language.StartsWith("ar_", false, CultureInfo.InvariantCulture)
                    || language.StartsWith("he_", false, CultureInfo.InvariantCulture)
                    || language.StartsWith("ckb_", false, CultureInfo.InvariantCulture))) // if language for support reverse
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());

            }
            return false;
        }

        //keyName changed in reverse mode
        public static string ReverseKey(string keyName)
        {
            SPLog.Err("KeyName : " + keyName);
            // Each branch reads the language again through IsReverseOSD. In a right-to-left
            // language "Left" becomes "Right" and "Right" becomes "Left", and every other key name
            // passes through unchanged.
            if (keyName == "Left" && IsReverseOSD())
            {
                return "Right";
            }
            else if (keyName == "Right" && IsReverseOSD())
            {
                return "Left";
            }
            return keyName;
        }

        public static TextBox CreateTextBox(TextBoxInfor textBoxInfor, string preset = "C_TextBoxSingleLine_01")
        {
            // The preset sets the base style. Every TextBoxInfor field is then copied over it, so
            // those values take precedence over the preset's.
            TextBox textBox = new TextBox(preset);

            textBox.UnitSize = textBoxInfor.UnitSize;
            textBox.MinimumUnitSize = textBoxInfor.MinimumUnitSize;
            textBox.MaximumUnitSize = textBoxInfor.MaximumUnitSize;
            textBox.TextWeight = textBoxInfor.TextWeight;
            textBox.ThemeTextColorChip = textBoxInfor.ThemeTextColorChip;
            textBox.PointSize = textBoxInfor.PointSize;
            textBox.Text = textBoxInfor.Text;
            textBox.LayoutParam.WidthResizePolicy = textBoxInfor.WidthResizePolicy;
            textBox.LayoutParam.HeightResizePolicy = textBoxInfor.HeightResizePolicy;

            return textBox;
        }

        public static void SetButtonText(ref ButtonBasicText btn, string text)
        {
            SPLog.Err("text: " + text);
            // A null button is skipped without an error, and the ref argument is not reassigned.
            if (btn != null)
            {
                btn.Text = text;
            }
        }

        public static void SetTextBoxText(ref TextBox textBox, string text)
        {
            SPLog.Err("text: " + text);
            if (textBox != null)
            {
                textBox.Text = text;
            }
        }

        //get image resource from "<package path>/shared/res/<filename>"
        public static string GetImageResourceURL(string filename)
        {
            // Joins the parts with literal "/" separators, so filename is a path relative to
            // shared/res. For example "icon.png" gives PKG_PATH/shared/res/icon.png.
            string fullPath = CommonData.PKG_PATH + "/shared/res/" + filename;
            SPLog.Info("fullPath：" + fullPath);
            return fullPath;
        }

        //judge whether the string contain number
        public static bool IsContainDigitalText(string curText)
        {
            SPLog.Err("curText: " + curText);
            // Only the ASCII digits 0 to 9 count, and null or empty text returns false.
            if (!string.IsNullOrEmpty(curText))
            {
                string NumStr = "0123456789";
                foreach (char c in curText)
                {
                    if (NumStr.Contains(c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //add "," in text after every character, 123 -> 1,2,3,
        public static string GetTtsTextForZipcode(string srcText)
        {
            string ttsText = string.Empty;
            // Example: "12345" becomes "1,2,3,4,5," with a trailing comma, and an empty string
            // stays empty.
            foreach (char c in srcText)
            {
                ttsText += c.ToString();
                ttsText += ",";
            }
            SPLog.Err("ttsText: " + ttsText);
            return ttsText;
        }

        public static void SetDimSize(ref Layout dimLayout, int winWidth)
        {
            Window.WindowOrientation nowOrientation = Window.Instance.GetCurrentOrientation();
            SPLog.Err($"nowOrientation: {nowOrientation},winWidth: {winWidth}");
                                      
            // Only exact Landscape takes the 240x135 size; LandscapeInverse and both portrait
            // orientations use the 135x240 branch. Below the width threshold the layout keeps its
            // size. For example, winWidth 200 in Landscape changes nothing, while in portrait it
            // sets 135x240.
            if (nowOrientation == Window.WindowOrientation.Landscape)
            {

                if (winWidth >= 240)
                {
                    dimLayout.UnitSize = new UnitSize(240, 135);
                }
            }
            else
            {
                if (winWidth >= 135)
                {
                    dimLayout.UnitSize = new UnitSize(135, 240);
                }

            }
        }
    }
}
