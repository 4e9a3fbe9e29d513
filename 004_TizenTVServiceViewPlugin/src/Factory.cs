/*
 * Registers the apps tab's view plugins with the host's version manager and routes their commands
 * back to itself. GetViewPlugin first loads the language resources and a shared assembly. It then
 * adds each tile type by class ID, doc string, version and allocator delegate. Every successful
 * add also registers that class ID as a command with ServiceManager, with this factory as handler.
 * OnCommand only logs the commands that arrive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory:IViewPluginFactory, IHandleService
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            VPATLogger.Info("This is Apps ViewPlugin process, AppsVersion = " + VPATCommonDefine.AppsVersion);
            VPATLogger.Info("[AppsTab] Add Full Apps Tab ViewPlugins");

            // Runs before any plugin is added, so the language resources are loaded before the
            // tiles can be allocated.
            LoadDependencies();

            // Every plugin below is added at this same version.
            int version = 3;
            AddViewPlugin(ref vvm, VPATTileView.CLASS_ID,             VPATTileView.DOXYGEN,             version, VPATTileView.Alloc);
            AddViewPlugin(ref vvm, VPATAppContentTile.CLASS_ID,       VPATAppContentTile.DOXYGEN  ,     version, VPATAppContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATDownloadaedAppTile.CLASS_ID,   VPATDownloadaedAppTile.DOXYGEN,   version, VPATDownloadaedAppTile.Alloc);
            AddViewPlugin(ref vvm, VPATGroupContentTile.CLASS_ID,     VPATGroupContentTile.DOXYGEN,     version, VPATGroupContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATGenreContentTile.CLASS_ID,     VPATGenreContentTile.DOXYGEN,     version, VPATGenreContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATSettingOptionTile.CLASS_ID,    VPATSettingOptionTile.DOXYGEN,    version, VPATSettingOptionTile.Alloc);
            AddViewPlugin(ref vvm, VPATPreviewGuide.CLASS_ID,         VPATPreviewGuide.DOXYGEN,         version, VPATPreviewGuide.Alloc);
            AddViewPlugin(ref vvm, VPATPromotionTile.CLASS_ID,        VPATPromotionTile.DOXYGEN,        version, VPATPromotionTile.Alloc);
            // Returns true even when some adds failed; failures show up only in the log.
            return true;
        }

        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            // A command is registered only for a plugin the manager accepted, so OnCommand never
            // sees class IDs that were rejected.
            if (vvm.Add(classID, new ViewPluginAgent(function, version), doxygen) == true)
            {
                VPATLogger.Error("[AppsTab] Add :" + classID + ", version :" + version + " Pass");
                // Register command for the ViewPlugin
                Singleton<ServiceManager>.GetInstance().RegisterCommand(classID, doxygen, this);
            }
            else
            {
                VPATLogger.Error("[AppsTab] Add " + classID + " failed");
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ReplyCallback callback)
        {
            VPATLogger.Error("Command :" + command);
        }


        /// <summary>
        /// Both loads share one try block. If the language resources throw, the assembly is not
        /// loaded either, but the error is only logged and plugin registration goes on.
        /// </summary>
        void LoadDependencies()
        {
            VPATLogger.Error("[AppsTab] LoadDependencies");

            try
            {
                AppsLanguageResources.LoadAppsLanguageResource();
                // Loads AppsCommon.dll from the shared/res folder under the install path that
                // PackageManagerAgent returns, into the default load context.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/AppsCommon.dll");
            }
            catch (Exception e)
            {
                VPATLogger.Error(e.Message);
            }
        }

    }
}
