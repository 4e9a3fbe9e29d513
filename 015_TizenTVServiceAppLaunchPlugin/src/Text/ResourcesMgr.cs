using System.Resources;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The plug-in's texts, looked up by id in Resources.resx; an id without a text gives the id.
    /// </summary>
    static class ResourcesMgr
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Tizen.TV.Service.AppLaunchPlugin.Text.Resources", typeof(ResourcesMgr).Assembly);

        public static string GetText(string id)
        {
            return resourceManager.GetString(id) ?? id;
        }
    }
}
