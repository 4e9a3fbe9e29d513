// Stand-in for the SAF UI plug-in factory: creates a plug-in by its name (the DLL of that name) or
// by DLL name and full type name, from the program's own folder.
namespace Tizen.TV.Service.SAFSdk
{
    public class UIPlugInFactory
    {
        public static UIPlugInFactory Instance { get; } = new UIPlugInFactory();

        public UIPlugIn CreateUIPlugIn(string pluginName)
        {
            Log.Write("I", "SAF", "CreateUIPlugIn " + pluginName);
            return PlugInLoader.Create(pluginName, null, typeof(UIPlugIn)) as UIPlugIn;
        }

        public UIPlugIn CreateUIPlugIn(string pluginName, string appID, string path, string dllName, string typeName)
        {
            Log.Write("I", "SAF", "CreateUIPlugIn " + pluginName + " " + dllName + " " + typeName);
            return PlugInLoader.Create(dllName, typeName, typeof(UIPlugIn)) as UIPlugIn;
        }
    }
}
