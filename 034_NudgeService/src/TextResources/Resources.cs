/*
 * Gives typed access to the page's localized strings. The ResourceManager is created on first use
 * over this assembly's "TextResources.TextResources.Resources" resources, and each property looks
 * up its id for Culture. When Culture is null, ResourceManager uses the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace TextResources.TextResources
{
    /// <summary>
    /// The page's texts, looked up by id in Resources.resx for the Culture that Util.InitMenuLanguage sets.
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
                    // The base name has to match the namespace plus the resx name, or every lookup
                    // fails.
                    resourceManager = new ResourceManager("TextResources.TextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string TV_SID_CHECKBOX_ACC => ResourceManager.GetString("TV_SID_CHECKBOX_ACC", Culture);

        public static string TV_SID_CHECKED => ResourceManager.GetString("TV_SID_CHECKED", Culture);

        public static string TV_SID_UNCHECKED_KR_UN => ResourceManager.GetString("TV_SID_UNCHECKED_KR_UN", Culture);
    }
}
