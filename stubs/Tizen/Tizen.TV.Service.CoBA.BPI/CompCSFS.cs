// Stand-in for the CoBA home's component entity: an entity made from the presentation data of a view
// database row, whose elements it takes on each update. Chosen on the home, it sends the selection to its
// process (the one whose view database it was read from) on that process's stub port DGB_STUB, as do a menu
// item chosen, a child moved and the focus coming or leaving (component events); one connection a process
// keeps the calls in the order sent.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class CompCSFS : Entity
    {
        public int UID { get; set; }
        public string BPID { get; set; }
        public bool NeedToUpdate { get; set; } = true;

        public CompCSFS(Entity parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            ID = string.IsNullOrEmpty(instanceId) ? classId : classId + "@" + instanceId;
            // The view database being read: /home/owner/apps_rw/<process>/shared/trusted/sqlite.db.
            string[] path = Common.CCDB.PATH.Split('/');
            int at = Array.IndexOf(path, "apps_rw");
            BPID = at >= 0 && at + 1 < path.Length ? path[at + 1] : null;
        }

        /// <summary>The selection goes to the entity's process: its UID, class, element index, the remote and its parent.</summary>
        public override void OnSelected(Element element) => Send("OnSelected", bundle =>
        {
            bundle.AddItem(CommonKey.KEY_FIRST_PARAM, UID.ToString());
            bundle.AddItem(CommonKey.KEY_SECOND_PARAM, ClassID);
            bundle.AddItem(CommonKey.KEY_THIRD_PARAM, Math.Max(0, Array.IndexOf(Elements, element)).ToString());
            bundle.AddItem("RemoteType", ((int)RemoteType.Remote).ToString());
            bundle.AddItem("ParentID", (Parent as CompCSFS)?.ClassID ?? "");
        });

        /// <summary>A menu item of the current element chosen: the entity's UID, the item's index and its class.</summary>
        public override void OnMenuSelected(int menuIndex) => Send("OnMenuSelected", bundle =>
        {
            bundle.AddItem(CommonKey.KEY_FIRST_PARAM, UID.ToString());
            bundle.AddItem("menuIndex", menuIndex.ToString());
            bundle.AddItem(CommonKey.KEY_SECOND_PARAM, ClassID);
        });

        /// <summary>A child of this entity moved from one place to another.</summary>
        public override void OnMove(int from, int to) => Send("OnMove", bundle =>
        {
            bundle.AddItem(CommonKey.KEY_FIRST_PARAM, from.ToString());
            bundle.AddItem(CommonKey.KEY_SECOND_PARAM, to.ToString());
            bundle.AddItem("UID", UID.ToString());
        });

        /// <summary>The view focused the entity, or the focus left it: a component event of its UID (the view reports no position).</summary>
        public override void OnFocused() => Send("OnCompEvents", bundle => bundle.AddItem(CommonKey.KEY_FIRST_PARAM, CompEvent("OnFocused")));
        public override void OnUnfocused() => Send("OnCompEvents", bundle => bundle.AddItem(CommonKey.KEY_FIRST_PARAM, CompEvent("OnUnfocused")));
        private string CompEvent(string type) => "[{\"type\":\"" + type + "\",\"UID\":\"" + UID + "\",\"layerIndex\":\"-1\",\"ItemIndex\":\"-1\"}]";

        /// <summary>Each process's connection, and the calls made before it connected.</summary>
        private static readonly Dictionary<string, (Proxy proxy, List<(string, Bundle)> waiting)> connections = new Dictionary<string, (Proxy, List<(string, Bundle)>)>();

        /// <summary>Sends the call to the entity's process on its stub port DGB_STUB, after the calls sent before it.</summary>
        private void Send(string function, Action<Bundle> fill)
        {
            if (string.IsNullOrEmpty(BPID))
            {
                return;
            }
            var bundle = new Bundle();
            fill(bundle);
            string process = BPID;
            lock (connections)
            {
                if (!connections.TryGetValue(process, out var connection))
                {
                    connections[process] = connection = (new Proxy(process, "DGB_STUB"), new List<(string, Bundle)>());
                    connection.proxy.Connected += (s, e) => { lock (connections) { connection.waiting.ForEach(call => connection.proxy.SendAsync(call.Item1, call.Item2)); connection.waiting = null; connections[process] = connection; } };
                    connection.proxy.Disconnected += (s, e) => { lock (connections) connections.Remove(process); };
                    connection.proxy.Connect();
                }
                if (connection.waiting != null) connection.waiting.Add((function, bundle));
                else connection.proxy.SendAsync(function, bundle);
            }
        }

        /// <summary>The component leaves the page: nothing to release here.</summary>
        public virtual void OnExit()
        {
        }

        /// <summary>Takes the data's visibility and elements; the current element is the one marked so.</summary>
        public void Update(PresentationDataBase data)
        {
            if (data == null)
            {
                return;
            }
            UID = data.UID;
            Visible = data.Visible;
            var elements = new List<Element>();
            int index = 0;
            foreach (var element in data.Elements ?? new List<PresentationElement>())
            {
                if (element.IsCurrentElement)
                {
                    index = elements.Count;
                }
                elements.Add(new Element { UIJson = element.UIJson, Menu = element.Menu?.ConvertAll(m => new MenuItem { ID = m.ID }) });
            }
            Elements = elements.ToArray();
            ElementIndex = index;
            CurrentElement = null;
        }
    }
}
