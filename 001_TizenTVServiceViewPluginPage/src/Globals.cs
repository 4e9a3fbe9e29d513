/*
 * Looks up the install path of the package the pages run in, once, keeps it for later reads, and
 * names the resource assemblies loaded from that package.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The package the pages run in and the resource assemblies they load from it.
    /// </summary>
    public static class Globals
    {
        private static string basePath = null;
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.edenview";
        public static string BASE_PATH
        {
            get
            {
                // If the lookup returns null, nothing is kept, so the next read of BASE_PATH asks
                // the package manager again.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", s1: PACKAGE_ID, s2: basePath);
                }
                return basePath;
            }
        }
        public static readonly string RESOURCE_LOCAL_DLL = "Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceEdenView.resources.dll";
    }
}
