// Stand-in for the view-plug-in host's plug-in registry: the view plug-in agents a factory adds, by class id.
using System.Collections.Generic;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginVersionManager
    {
        private readonly Dictionary<string, ViewPluginAgent> agents = new Dictionary<string, ViewPluginAgent>();

        /// <summary>False when the class id is already added.</summary>
        public bool Add(string classID, ViewPluginAgent agent, string doxygen)
        {
            return classID != null && agent != null && agents.TryAdd(classID, agent);
        }

        public bool Contains(string classID) => classID != null && agents.ContainsKey(classID);

        /// <summary>A new plug-in of the class, or null when none is added.</summary>
        public ViewPluginBase Create(string classID, ViewPluginBase parent, string instanceId)
        {
            return classID != null && agents.TryGetValue(classID, out var agent) ? agent.Alloc(parent, instanceId) : null;
        }
    }
}
