using System.Globalization;
using System.Resources;

namespace StoreTextResources.TVResources
{
    /// <summary>
    /// The store's texts, looked up by id in Resources.resx for the culture the apps tab sets from the menu language.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("StoreTextResources.TVResources.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static void SetCulture(CultureInfo culture)
        {
            Culture = culture;
        }

        /// <summary>The text of the id in the given culture (the one set when none), or null.</summary>
        public static string GetStringValueFromSID(string sid, CultureInfo culture)
        {
            return ResourceManager.GetString(sid, culture ?? Culture);
        }
    }
}
