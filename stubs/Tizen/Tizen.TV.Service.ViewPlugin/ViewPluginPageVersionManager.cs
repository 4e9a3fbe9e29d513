// Stand-in for the view-plug-in host's page registry: the page agents a page factory adds, by class id.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginPageVersionManager
    {
        private readonly Dictionary<string, ViewPluginAgent> agents = new Dictionary<string, ViewPluginAgent>();

        /// <summary>False when the class id is already added.</summary>
        public bool Add(string classID, ViewPluginAgent agent, string doxygen)
        {
            return classID != null && agent != null && agents.TryAdd(classID, agent);
        }

        public bool Contains(string classID) => classID != null && agents.ContainsKey(classID);

        /// <summary>A new page of the class, or null when none is added.</summary>
        public ViewPluginPageBase Create(string classID, string instanceId)
        {
            return classID != null && agents.TryGetValue(classID, out var agent) ? agent.AllocPage(instanceId) : null;
        }
    }
}
