// Stand-in for the CoBA service library's view database of custom keys: a value set is kept and logged.
// Stand-in for the CoBA service library's debug value board: custom keys and their last values.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public class Vdb : Singleton<Vdb>
    {
        private readonly Dictionary<string, object> custom = new Dictionary<string, object>();

        public void SetCustomKey(string key, object value)
        {
            lock (custom) { custom[key] = value; }
            Log.Write("I", "VDB", "set " + key + "=" + value);
        }

        public object GetCustomKey(string key)
        {
            lock (custom) { return custom.TryGetValue(key, out object value) ? value : null; }
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public void SetCustomKey(string key, string value)
        {
            lock (keys) keys[key] = value;
        }
    }
}
