// Stand-in for the CoBA core's preview store: each instance id's data (JSON) and child ids, and the
// listeners told when an id is notified. A group tag's field is the device store's
// "preview/<groupTag>/<field>". The data and child ids outlive the program's run, as the platform's
// preview service keeps them: they are kept in the program's data folder (preview.json; a Smart Hub
// reset empties that folder) and read back at the next run's first use. `save` (kept over a reboot) makes
// no difference here.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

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
            lock (data) { Load(); data[id ?? ""] = values; Store(); }
        }

        /// <summary>The id's data, null when none is set.</summary>
        public string Data(string id)
        {
            lock (data) { Load(); return data.TryGetValue(id ?? "", out string value) ? value : null; }
        }

        public void SetChilds(string id, List<string> list, bool save)
        {
            lock (data) { Load(); childs[id ?? ""] = list.ToArray(); Store(); }
        }

        /// <summary>The id's child ids, null when none are set.</summary>
        public string[] Childs(string id)
        {
            lock (data) { Load(); return childs.TryGetValue(id ?? "", out string[] list) ? (string[])list.Clone() : null; }
        }

        public void Remove(string id, bool save)
        {
            lock (data)
            {
                Load();
                data.Remove(id ?? "");
                childs.Remove(id ?? "");
                Store();
            }
        }

        private static bool loaded;

        private static string KeptFile => DB.PATH_DATA + "preview.json";

        /// <summary>Reads what an earlier run kept, once (under the store's lock).</summary>
        private static void Load()
        {
            if (loaded) return;
            loaded = true;
            try
            {
                var kept = JsonSerializer.Deserialize<Kept>(global::System.IO.File.ReadAllText(KeptFile));
                foreach (var pair in kept.Data) data[pair.Key] = pair.Value;
                foreach (var pair in kept.Childs) childs[pair.Key] = pair.Value;
            }
            catch (IOException) { }
            catch (JsonException) { }
        }

        private static void Store() => global::System.IO.File.WriteAllText(KeptFile, JsonSerializer.Serialize(new Kept { Data = data, Childs = childs }));

        private class Kept
        {
            public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, string[]> Childs { get; set; } = new Dictionary<string, string[]>();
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
