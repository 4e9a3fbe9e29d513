// Stand-in for the TV application utility's locale conversion: "en_US" or "en-US.UTF-8" becomes
// "en-US"; an empty locale becomes the invariant culture.
using System.Globalization;

namespace Tizen.TV.Application.Utility
{
    public static class LanguageUtil
    {
        public static string ConvertTizenLocaleToDotnetLocale(string locale)
        {
            if (string.IsNullOrEmpty(locale)) return "";
            int dot = locale.IndexOf('.');
            if (dot >= 0) locale = locale.Substring(0, dot);
            return locale.Replace('_', '-');
        }

        public static CultureInfo ConvertTizenLocaleToCultureInfo(string locale)
        {
            try
            {
                return new CultureInfo(ConvertTizenLocaleToDotnetLocale(locale));
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
