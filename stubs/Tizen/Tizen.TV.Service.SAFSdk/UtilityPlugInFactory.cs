// Stand-in for the SAF utility plug-in factory: creates a plug-in by its name (the DLL of that name)
// or by DLL name and full type name, from the program's own folder.
namespace Tizen.TV.Service.SAFSdk
{
    public class UtilityPlugInFactory
    {
        public static UtilityPlugInFactory Instance { get; } = new UtilityPlugInFactory();

        public IUtilityPlugInBase CreateUtilityPlugIn(string pluginName)
        {
            Log.Write("I", "SAF", "CreateUtilityPlugIn " + pluginName);
            return PlugInLoader.Create(pluginName, null, typeof(UtilityPlugIn)) as IUtilityPlugInBase;
        }

        public IUtilityPlugInBase CreateUtilityPlugIn(string pluginName, string appID, string path, string dllName, string typeName)
        {
            Log.Write("I", "SAF", "CreateUtilityPlugIn " + pluginName + " " + dllName + " " + typeName);
            return PlugInLoader.Create(dllName, typeName, typeof(UtilityPlugIn)) as IUtilityPlugInBase;
        }
    }
}
