/*
 * Holds an app's store detail page data, mostly as strings, including sizes, ratings and version.
 * Privileges and RelatedApps hold a privilege's name and a related app's summary; IapItem holds
 * one in-app product's name, currency and price.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    public class DetailModel : BaseModel
    {
        public string accelerator { get; set; }
        public string category { get; set; }
        public string contact { get; set; }

        public string description { get; set; }
        public string fileDension { get; set; }


        public string fileDecompSize { get; set; }
        public string fileExtension { get; set; }
        public string fileSize { get; set; }
        public string gesture { get; set; }
        public string gradeAvg { get; set; }
        public string homepage { get; set; }
        public string icon_r { get; set; }
        public string icon { get; set; }
        public string id { get; set; }
        public string multiScreen { get; set; }
        public string pointer { get; set; }
        public string rated { get; set; }
        public string ratedIcon { get; set; }
        public string limitAge { get; set; }
        public string requiredVersion { get; set; }
        public string screenshot1 { get; set; }
        public string screenshot2 { get; set; }
        public string screenshot3 { get; set; }
        public string screenshot4 { get; set; }
        public string title { get; set; }
        public string titleLang { get; set; }
        public string titleLangDesc { get; set; }
        public string updated { get; set; }
        public string usbInstall { get; set; }
        public string nativePrivilege { get; set; }
        public string vendor { get; set; }
        public string version { get; set; }
        public string size { get; set; }

        public string installedSize { get; set; }
        public string uninstalledSize { get; set; }

        public string userRating { get; set; }
        public string updateDescription { get; set; }

        /// <summary>
        /// These lists have no initializer and stay null until they are assigned.
        /// </summary>
        public IList<Privileges> privileges { get; set; }
        public IList<RelatedApps> relatedApps { get; set; }

        public string AppWidgeCategory { get; set; }

        // IAP Related sub items.
        public string IapSupport { get; set; }
        public string IapTotalCount { get; set; }

        // Terms check
        public bool IsTermsChecked = false;

        /// <summary>
        /// Starts as an empty list, so items can be added without a null check.
        /// </summary>
        public List<IapItem> IapProductDetails = new List<IapItem>();
    }

    public class Privileges
    {
        public string name { get; set; }
    }

    public class RelatedApps
    {
        public string icon_r { get; set; }
        public string icon { get; set; }
        public string id { get; set; }
        public string title { get; set; }
        public string titleLang { get; set; }
        public string version { get; set; }
    }

    public class IapItem
    {
        public string productName { get; set; }
        public string productCurrencyCode { get; set; }
        public string productPrice { get; set; }
    }
}
