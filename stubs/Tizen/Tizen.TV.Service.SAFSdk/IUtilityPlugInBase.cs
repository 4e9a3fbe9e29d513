// Stand-in for the SAF utility plug-in interface: a plug-in called by method name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    public interface IUtilityPlugInBase
    {
        object CallAPI(string apiName, object[] args);
        object CallAPI(string apiName, params object[] args);
    }
}
