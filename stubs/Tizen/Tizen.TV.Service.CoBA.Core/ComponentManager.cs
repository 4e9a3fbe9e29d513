// Stand-in for the CoBA core's component manager: the component classes a program adds (by class id
// and allocation function), the package black list and loading order (kept). Create makes a child by
// its id: the added class of that id (or, for "classId#instanceId", of that class with that instance
// id), else a plain component of that id.
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public delegate Component AllocFunc(Component parent, string instanceId);

    public class ComponentManager
    {
        private readonly Dictionary<string, AllocFunc> classes = new Dictionary<string, AllocFunc>();
        private readonly List<string> order = new List<string>();

        public List<string> BlackList { get; private set; } = new List<string>();
        public List<string> LoadingOrder { get; private set; } = new List<string>();

        /// <summary>The class ids added, in order.</summary>
        public IReadOnlyList<string> ClassIds => order;

        public void AddComponent(string classId, AllocFunc alloc, int allocTime = 0)
        {
            if (!classes.ContainsKey(classId)) order.Add(classId);
            classes[classId] = alloc;
        }

        public void SetBlackList(List<string> list) => BlackList = list;

        public void SetLoadingOrder(List<string> list) => LoadingOrder = list;

        public Component Create(Component parent, string id)
        {
            if (classes.TryGetValue(id, out AllocFunc alloc)) return alloc(parent, id);
            int at = id.IndexOf('#');
            if (at > 0 && classes.TryGetValue(id.Substring(0, at), out alloc)) return alloc(parent, id.Substring(at + 1));
            return new Component(parent, id, id);
        }
    }

    public class ComponentAgent
    {
        public AllocFunc Alloc { get; }
        public int AllocTime { get; }

        public ComponentAgent(AllocFunc alloc, int allocTime)
        {
            Alloc = alloc;
            AllocTime = allocTime;
        }
    }

    /// <summary>The component classes a component package's factory adds.</summary>
    public class ComponentVersionManager
    {
        private readonly Dictionary<string, ComponentAgent> agents = new Dictionary<string, ComponentAgent>();

        public IReadOnlyDictionary<string, ComponentAgent> Agents => agents;

        /// <summary>False when the class id is already added.</summary>
        public bool Add(string classId, ComponentAgent agent)
        {
            if (agents.ContainsKey(classId)) return false;
            agents[classId] = agent;
            Singleton<ComponentManager>.GetInstance().AddComponent(classId, agent.Alloc, agent.AllocTime);
            return true;
        }
    }

    public interface IComponentFactory
    {
        bool GetComponents(ref ComponentVersionManager cvm);
    }
}
