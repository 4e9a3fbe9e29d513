using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.SearchAll
{
    /// <summary>
    /// The regional (CN) search plug-in shipped with SearchAll itself: the CN search assembly in
    /// the program's own folder, created once. Null when the program carries none.
    /// </summary>
    internal static class CNCommonSearchPlugin
    {
        private static UIPlugIn instance;
        private static bool tried;

        public static UIPlugIn GetInstance()
        {
            if (!tried)
            {
                tried = true;
                instance = UIPlugInFactory.Instance.CreateUIPlugIn("CNCommonSearchPlugin", "com.quavilor.tv.searchall",
                    "CNCommonSearch.dll", "CNCommonSearch.dll", "Tizen.TV.Service.CNCommonSearch.CommonSearch");
                SearchLogger.Log("built-in CN search plug-in: " + (instance == null ? "none" : "loaded"));
            }
            return instance;
        }
    }
}
