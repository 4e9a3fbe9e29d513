/*
 * Registers five view-plugin page types with the version manager, each with its allocator and one
 * shared version number, then loads two resource assemblies from the shared resource folder. A
 * failed registration is only logged, and the remaining pages are still added. GetViewPlugin
 * returns true in every case, including when resource loading fails.
 */
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Runtime.Loader;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A object has IViewPluginFactory pointer to make and delete ViewPluginPage object.
    /// </summary>
    public sealed class Factory : IViewPluginFactory
    {
        /// <summary>
        /// Version number given to every ViewPluginAgent created here.
        /// </summary>
        private static readonly int version = 21;

        public bool GetViewPlugin(ref ViewPluginPageVersionManager vvm)
        {
            FSLogger.DebugC("Add Edenview ViewPlugin Pages");
            AddViewPlugin(ref vvm, VPMediaPage.CLASS_ID, null, VPMediaPage.Alloc);
            AddViewPlugin(ref vvm, VPSettingPage.CLASS_ID, null, VPSettingPage.Alloc);
            AddViewPlugin(ref vvm, VPMenuPage.CLASS_ID, null, VPMenuPage.Alloc);
            AddViewPlugin(ref vvm, VPTabMediaPage.CLASS_ID, null, VPTabMediaPage.Alloc);
            AddViewPlugin(ref vvm, VPAccountPage.CLASS_ID, null, VPAccountPage.Alloc);
            LoadResource();
            return true;
        }

        /// <summary>
        /// Wraps the allocator in a ViewPluginAgent with the shared version. If Add returns false,
        /// the class ID is logged as failed and nothing else happens.
        /// </summary>
        private void AddViewPlugin(ref ViewPluginPageVersionManager vvm, string classID, string doxygen, DelegateFork function)
        {
            if (!vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                FSLogger.ErrorC("Add %s1 failed", classID);
            }
        }

        private static void LoadResource()
        {
            try
            {

                string basePath = Globals.BASE_PATH + "/shared/res/";
                FSLogger.DebugC("Load dll path : %s1", basePath);
                // Both assemblies load into the default load context from the same folder. The
                // text resource assembly is tried only after the first one has loaded.
                Assembly assembly =  AssemblyLoadContext.Default.LoadFromAssemblyPath(basePath + Globals.RESOURCE_LOCAL_DLL);
                if (assembly == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }

                Assembly textResourceAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(basePath + Globals.TEXT_RESOURCE_LOCAL_DLL);
                if (textResourceAssembly == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }
            }
            catch (Exception e)
            {
                // Any exception from loading is logged and not rethrown, so registration still
                // reports success.
                FSLogger.Error(e);
            }
        }

    }
}
