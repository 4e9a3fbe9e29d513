// Stand-in for the SAF utility plug-in base: CallAPI calls the plug-in's public method of that name.
namespace Tizen.TV.Service.SAFSdk
{
    public class UtilityPlugIn : IUtilityPlugInBase
    {
        public virtual object CallAPI(string apiName, params object[] args)
        {
            return PlugInLoader.Call(this, apiName, args);
        }
    }
}
