using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>A recommended (UG) or recently viewed content item; the view type comes from the row it is in.</summary>
    public class UgModel : BaseModel
    {
        public string contentID = "";
        public int group_index;
        public CommonDefine.ProgramAvailableType availableType = CommonDefine.ProgramAvailableType.NONE;
        public string programCpAppId = "";
        public string programDeeplinkUrl = "";

        /// <summary>
        /// Reads the content's id, title and poster; one provider makes it open in that app at
        /// its deep link, more providers open the content's detail page.
        /// </summary>
        public UgModel(SafeJsonElement model, int viewType, string groupTag) : base(model)
        {
            itemViewType = viewType;
            group_tag = groupTag ?? "";
            contentID = (string)model["content_id"] ?? (string)model["id"] ?? "";
            title = (string)model["title"] ?? "";
            imagePath = (string)model["poster"]["images"]["url"] ?? (string)model["thumbnail"] ?? "";
            SafeJsonElement providers = model["providers"];
            if (providers != null && providers.IsArray && providers.Count == 1)
            {
                availableType = CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION;
                programCpAppId = (string)providers[0]["app_id"] ?? "";
                programDeeplinkUrl = (string)providers[0]["deeplink"] ?? "";
            }
            else if (providers != null && providers.Count > 1)
            {
                availableType = CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
            }
        }
    }

    /// <summary>A video (VOD) result: opened in its provider's app at the target link.</summary>
    public class VideoModel : BaseModel
    {
        public string contentID = "";
        public string targetLink = "";

        public VideoModel(SafeJsonElement model) : base(model)
        {
            title = (string)model?["title"] ?? "";
            contentID = (string)model?["content_id"] ?? (string)model?["id"] ?? "";
            targetLink = (string)model?["target_link"] ?? (string)model?["deeplink"] ?? "";
            itemViewType = (int)ItemViewTypes.VOD;
        }
    }

    /// <summary>
    /// A channel of the TV Plus virtual channels (vc_channel): tuned or opened by deep link. As
    /// for broadcast channels, the programme on it (umd_program) gives the title and the ratings.
    /// </summary>
    public class VCChannelModel : BaseModel
    {
        public VCChannelModel(SafeJsonElement model) : base(model)
        {
            channeNo = (string)model["vc_channel"]["number"] ?? "";
            title = (string)model["umd_program"]["title"] ?? (string)model["vc_channel"]["name"] ?? "";
            originalRatingValue = (string)model["umd_program"]["rating"] ?? "";
            if (model["umd_program"]["parental_rating_multi"].IsObject)
            {
                originalMultiRatingJsonString = model["umd_program"]["parental_rating_multi"].ToPrettyJsonString();
            }
            imagePath = (string)model["vc_channel"]["logo"] ?? "";
            itemViewType = (int)ItemViewTypes.VC_CHANNEL;
        }
    }

    /// <summary>A web result: opened in the browser at its URL.</summary>
    public class WebModel : BaseModel
    {
        public string url = "";

        public WebModel(SafeJsonElement model) : base(model)
        {
            url = (string)model?["url"] ?? "";
            itemViewType = (int)ItemViewTypes.WEB;
        }
    }

    /// <summary>A USB content item found by the content service; rawData holds it under "CSFData".</summary>
    public class MyContentModel : BaseModel
    {
        public CSFModel csfModel;
        public string fileName;
        public string contentpath;

        public MyContentModel(CSFModel model, SafeJsonElement data) : base(data)
        {
            csfModel = model;
            title = model?.title ?? "";
            fileName = model?.title;
            contentpath = model?.filePath;
            itemViewType = 12;
        }
    }

    /// <summary>
    /// A search result category: its items in server order, how many the server has in all, and
    /// the paging state of its requests.
    /// </summary>
    public class CategoryCollection : DataCollectionBase
    {
        public int originalItemCount;
        public bool isLastPage;
        public string requestedPageNum = "1";
        public int curIndexForReq;

        public void ClearAllInfo()
        {
            ClearAll();
            originalItemCount = 0;
            isLastPage = false;
            requestedPageNum = "1";
            curIndexForReq = 0;
        }
    }

    /// <summary>
    /// The result categories, one a domain of the domain collection, in its order (best_match
    /// first); a category is found by index or by domain name.
    /// </summary>
    public class CategoryCollections
    {
        private readonly DomainCollection domains;
        private readonly CategoryCollection[] collections = new CategoryCollection[CommonDefine.CATEGORY_COUNT_MAX];

        public CategoryCollections(DomainCollection domains)
        {
            this.domains = domains;
            for (int i = 0; i < collections.Length; i++)
            {
                collections[i] = new CategoryCollection();
            }
        }

        public CategoryCollection this[int index] => index >= 0 && index < collections.Length ? collections[index] : null;

        public CategoryCollection this[string domain] => this[domains.Index(domain)];

        public CategoryCollection[] getCollectionArray() => collections;

        public void ClearAllInfo()
        {
            foreach (var collection in collections)
            {
                collection.ClearAllInfo();
            }
        }

        /// <summary>Adds the model to the category of each of its domains that is listed.</summary>
        public void AddItemModelToProperCollections(BaseModel model)
        {
            foreach (string domain in model.domains)
            {
                CategoryCollection collection = this[domain];
                if (collection != null && collection != collections[0])
                {
                    collection.AddModel(model);
                    collection.originalItemCount++;
                }
            }
        }
    }

    /// <summary>
    /// The result domains in the order the server gives them ("categories" of a response), after
    /// best_match, then the USB categories. The last list is kept as the entry's hint text.
    /// </summary>
    public class DomainCollection
    {
        private static readonly string[] HighPriority = { "tv", "app", "live" };
        private static string cachedDomainHint = "";
        private readonly List<string> domains = new List<string> { "best_match" };

        public void Parse(SafeJsonElement categories)
        {
            domains.Clear();
            domains.Add("best_match");
            for (int i = 0; i < (categories?.Count ?? 0); i++)
            {
                SafeJsonElement c = categories[i];
                string name = c.IsObject ? (string)(c["name"] ?? c["category"] ?? c["id"]) : (string)c;
                if (!string.IsNullOrEmpty(name) && !domains.Contains(name) && domains.Count < CommonDefine.CATEGORY_COUNT_MAX)
                {
                    domains.Add(name);
                }
            }
        }

        /// <summary>Adds the USB categories and keeps the domain names as the hint text.</summary>
        public void Update()
        {
            foreach (string usb in new[] { "USB_VIDEO", "USB_PHOTO", "USB_MUSIC" })
            {
                if (!domains.Contains(usb) && domains.Count < CommonDefine.CATEGORY_COUNT_MAX)
                {
                    domains.Add(usb);
                }
            }
            cachedDomainHint = string.Join(", ", domains.GetRange(1, domains.Count - 1).ConvertAll(GetCategoryName));
        }

        public int DomainSize() => domains.Count;

        public string GetDomainByIndex(int index) => index >= 0 && index < domains.Count ? domains[index] : "";

        public int Index(string domain) => domains.IndexOf(domain);

        public bool IsHighPriorityDomain(string domain) => global::System.Array.IndexOf(HighPriority, domain) >= 0;

        public static string GetCachedDomainHintString() => cachedDomainHint;

        /// <summary>The title of a category row: the domain name with its first letter capitalized, USB ones as "USB …".</summary>
        public static string GetCategoryName(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return "";
            }
            if (domain.StartsWith("USB_", global::System.StringComparison.Ordinal))
            {
                return "USB " + char.ToUpperInvariant(domain[4]) + domain.Substring(5).ToLowerInvariant();
            }
            return char.ToUpperInvariant(domain[0]) + domain.Substring(1).Replace('_', ' ');
        }
    }
}
