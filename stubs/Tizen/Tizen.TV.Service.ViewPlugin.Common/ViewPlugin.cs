// Stand-in for the view-plug-in host's loader of view plug-ins: each view plug-in DLL in the program's folder
// (Tizen.TV.Service.ViewPlugin*.dll, not the page library) is loaded and its Factory adds its plug-ins to the
// plug-in manager's registry; a DLL whose name holds a blocked package id is skipped.
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public static class ViewPlugin
    {
        public static void Initialize(string appId, List<string> blocklist, bool preload)
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "Tizen.TV.Service.ViewPlugin*.dll"))
            {
                string name = Path.GetFileName(file);
                if (name == "Tizen.TV.Service.ViewPlugin.Page.dll" || (blocklist?.Exists(id => name.Contains(id)) ?? false))
                {
                    continue;
                }
                object factory = Tizen.TV.Service.SAFSdk.PlugInLoader.Create(name, "Tizen.TV.Service.ViewPlugin.Factory", typeof(IViewPluginFactory));
                var vvm = ViewPluginManager.GetInstance().VersionManager;
                factory?.GetType().GetMethod("GetViewPlugin")?.Invoke(factory, new object[] { vvm });
                Log.Write("I", "VIEWPLUGIN", "loaded " + name + " for " + appId);
            }
        }
    }
}
