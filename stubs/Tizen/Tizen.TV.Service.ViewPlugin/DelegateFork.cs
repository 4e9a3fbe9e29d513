// Stand-in for the view-plug-in host's page allocator: makes a page for an instance id.
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    public delegate ViewPluginPageBase DelegateFork(string instanceId);
}
