using System.Resources;

namespace Tizen.Tv.App.CoBA.Text.Setting
{
    /// <summary>
    /// The setting component's texts, looked up by id in Resources.resx (a language's
    /// TextResourceSettingMultiControl.resources.dll holds that language's values).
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
                    resourceManager = new ResourceManager("Tizen.Tv.App.CoBA.Text.Setting.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }
    }
}
