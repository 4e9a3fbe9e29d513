// Stand-in for the SAF utility plug-in base: CallAPI calls the plug-in's public method of that name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    public class UtilityPlugIn : IUtilityPlugInBase
    {
        public virtual object CallAPI(string apiName, object[] args)
        public virtual object CallAPI(string apiName, params object[] args)
        {
            return PlugInLoader.Call(this, apiName, args);
        }
    }
}
