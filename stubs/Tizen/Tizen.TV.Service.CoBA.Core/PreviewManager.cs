// Stand-in for the CoBA core's preview store: each instance id's data (JSON) and child ids, and the
// listeners told when an id is notified. A group tag's field is the device store's
// "preview/<groupTag>/<field>".
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    public class PreviewManager
    {
        private static readonly PreviewManager instance = new PreviewManager();
        private static readonly Dictionary<string, string> data = new Dictionary<string, string>();
        private static readonly Dictionary<string, string[]> childs = new Dictionary<string, string[]>();
        private static readonly List<(IContentStatusListener listener, string id)> listeners = new List<(IContentStatusListener, string)>();

        public static PreviewManager GetInstance() => instance;

        public bool Get(string groupTag, string field, ref string value)
        {
            string key = "preview/" + groupTag + "/" + field;
            if (!DeviceStore.Contains(key)) return false;
            value = DeviceStore.GetString(key);
            return true;
        }

        public void Set(string id, string key, string value, bool save)
        {
            DeviceStore.Set("preview/" + id + "/" + key, value);
        }

        public void Set(string id, string values, bool save)
        {
            lock (data) { data[id ?? ""] = values; }
        }

        /// <summary>The id's data, null when none is set.</summary>
        public string Data(string id)
        {
            lock (data) { return data.TryGetValue(id ?? "", out string value) ? value : null; }
        }

        public void SetChilds(string id, List<string> list, bool save)
        {
            lock (data) { childs[id ?? ""] = list.ToArray(); }
        }

        /// <summary>The id's child ids, null when none are set.</summary>
        public string[] Childs(string id)
        {
            lock (data) { return childs.TryGetValue(id ?? "", out string[] list) ? (string[])list.Clone() : null; }
        }

        public void Remove(string id, bool save)
        {
            lock (data)
            {
                data.Remove(id ?? "");
                childs.Remove(id ?? "");
            }
        }

        /// <summary>Tells the listeners of the id that its content changed.</summary>
        public void Notify(string id)
        {
            List<(IContentStatusListener listener, string id)> targets;
            lock (listeners) { targets = listeners.FindAll(x => x.id == id); }
            foreach (var target in targets) target.listener.OnUpdate(id);
        }

        public void Update(string id) => Notify(id);

        public void RegisterContentStatusListener(IContentStatusListener listener, string id)
        {
            lock (listeners) { listeners.Add((listener, id)); }
        }

        public void UnregisterContentStatusListener(IContentStatusListener listener, string id)
        {
            lock (listeners) { listeners.RemoveAll(x => x.listener == listener && x.id == id); }
        }
    }
}
