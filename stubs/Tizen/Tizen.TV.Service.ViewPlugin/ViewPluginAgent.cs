// Stand-in for the view-plug-in host's agent: the allocator a factory registers for a class id, and its version.
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginAgent
    {
        private readonly DelegateFork function;
        private readonly Page.DelegateFork pageFunction;

        public ViewPluginAgent(DelegateFork function, int version)
        {
            this.function = function;
            Version = version;
        }

        public ViewPluginAgent(Page.DelegateFork function, int version)
        {
            pageFunction = function;
            Version = version;
        }

        public int Version { get; }

        public ViewPluginBase Alloc(ViewPluginBase parent, string instanceId) => function?.Invoke(parent, instanceId);

        public ViewPluginPageBase AllocPage(string instanceId) => pageFunction?.Invoke(instanceId);
    }
}
