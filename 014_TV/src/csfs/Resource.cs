using System.Globalization;
using System.Resources;

namespace csfs.ResourceCSFS
{
    /// <summary>
    /// The home's texts, looked up by id in Resource.resx for the Culture set.
    /// </summary>
    public class Resource
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("csfs.ResourceCSFS.Resource", typeof(Resource).Assembly);
                }
                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }
    }
}
