// Stand-in for the SAF utility plug-in interface: a plug-in called by method name.
namespace Tizen.TV.Service.SAFSdk
{
    public interface IUtilityPlugInBase
    {
        object CallAPI(string apiName, params object[] args);
    }
}
