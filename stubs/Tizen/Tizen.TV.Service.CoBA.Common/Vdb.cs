// Stand-in for the CoBA service library's debug value board: custom keys and their last values (each set is logged).
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public class Vdb : Singleton<Vdb>
    {
        public enum StringKey
        {
            SERVICE_CONNECTION_STATE,
        }

        public enum IntegerKey
        {
        }

        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        private readonly Dictionary<string, List<IChangeValue>> listeners = new Dictionary<string, List<IChangeValue>>();

        public void RegisterListener(string group, IChangeValue listener)
        {
            lock (listeners)
            {
                if (!listeners.ContainsKey(group)) listeners[group] = new List<IChangeValue>();
                listeners[group].Add(listener);
            }
        }

        public void RegisterListener(StringKey key, IChangeValue listener) => RegisterListener(key.ToString(), listener);

        public void UnregisterListener(string group, IChangeValue listener)
        {
            lock (listeners)
            {
                if (listeners.ContainsKey(group)) listeners[group].Remove(listener);
            }
        }

        private readonly List<string> dataKeys = new List<string>();

        /// <summary>The number of a named data key (the same name, the same number).</summary>
        public int DataCustomKey(string name)
        {
            lock (dataKeys)
            {
                int index = dataKeys.IndexOf(name);
                if (index < 0)
                {
                    dataKeys.Add(name);
                    index = dataKeys.Count - 1;
                }
                return index + 1;
            }
        }

        public void SetCustomKey(string key, Dictionary<string, string> value)
        {
            var parts = new List<string>();
            foreach (var pair in value ?? new Dictionary<string, string>()) parts.Add(pair.Key + ":" + pair.Value);
            SetCustomKey(key, string.Join(",", parts));
        }

        public void SetCustomKey(string key, bool value) => SetCustomKey(key, value ? "true" : "false");

        public void SetCustomKey(string key, string value)
        {
            lock (keys) keys[key] = value;
            Log.Write("I", "VDB", "set " + key + "=" + value);
        }
    }
}
