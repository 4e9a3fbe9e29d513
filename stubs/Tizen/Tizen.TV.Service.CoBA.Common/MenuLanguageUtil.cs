// Stand-in for the CoBA service library's menu language helper: the UI culture follows the device
// store's "db/menu_widget/language" (e.g. en_US).
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    public class MenuLanguageUtil
    {
        public void UpdateMenuLanguage()
        {
            string language = DeviceStore.GetString("db/menu_widget/language").Replace('_', '-');
            if (language.Length == 0) return;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
                Log.Write("W", "LANGUAGE", "unknown language " + language);
            }
        }
    }
}
