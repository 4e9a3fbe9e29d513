// Stand-in for the CoBA service library's debug value board: custom keys and their last values (each set is logged).
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public class Vdb : Singleton<Vdb>
    {
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public void SetCustomKey(string key, string value)
        {
            lock (keys) keys[key] = value;
            Log.Write("I", "VDB", "set " + key + "=" + value);
        }
    }
}
