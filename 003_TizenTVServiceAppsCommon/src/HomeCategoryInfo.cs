/*
 * Plain data record for one home category, filled from vconf JSON by ATHomeCategoryManager and
 * keyed there by CategoryName.
 */
namespace Tizen.TV.Service.AppsCommon
{
    public class HomeCategoryInfo
    {
        public string CategoryKey { get; set; }
        public string CategoryName { get; set; }
        public string ProcessName { get; set; }
        public string MenuSID { get; set; }
        public string LauncherVconf { get; set; }
        public string TranslatedStr { get; set; }
    }
}
