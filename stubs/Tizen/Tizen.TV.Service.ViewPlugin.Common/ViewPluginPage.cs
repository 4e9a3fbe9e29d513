// Stand-in for the view-plug-in host's loader of view-plug-in pages: the page library in the program's folder
// (Tizen.TV.Service.ViewPlugin.Page.dll) is loaded and its Factory adds its pages to the page registry.
using System.Collections.Generic;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public static class ViewPluginPage
    {
        /// <summary>The pages the page library added.</summary>
        public static ViewPluginPageVersionManager VersionManager { get; } = new ViewPluginPageVersionManager();

        public static void Initialize(string appId, List<string> blocklist, bool preload)
        {
            object factory = Tizen.TV.Service.SAFSdk.PlugInLoader.Create("Tizen.TV.Service.ViewPlugin.Page.dll", "Tizen.TV.Service.ViewPlugin.Page.Factory", typeof(IViewPluginFactory));
            factory?.GetType().GetMethod("GetViewPlugin")?.Invoke(factory, new object[] { VersionManager });
            Log.Write("I", "VIEWPLUGIN", "loaded pages for " + appId);
        }
    }
}
