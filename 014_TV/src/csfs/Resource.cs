using System.Globalization;
using System.Resources;

namespace csfs.ResourceCSFS
{
    /// <summary>
    /// The home's texts, looked up by id in Resource.resx for the Culture set.
    /// </summary>
    public class Resource
    {
        private static System.Resources.ResourceManager resourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new System.Resources.ResourceManager("csfs.ResourceCSFS.Resource", typeof(Resource).Assembly);
                }
                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }
    }
}
