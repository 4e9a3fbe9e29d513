using System.Globalization;
using System.Resources;

namespace Tizen.Tv.App.CoBA.Text.Edenview
{
    /// <summary>
    /// The Eden view's texts, looked up by id in Resources.resx (a language's TextResourceEdenView.resources.dll
    /// holds that language's values).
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
                    resourceManager = new ResourceManager("Tizen.Tv.App.CoBA.Text.Edenview.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }
    }
}
