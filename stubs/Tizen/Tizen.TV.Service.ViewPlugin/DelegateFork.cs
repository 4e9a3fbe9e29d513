// Stand-in for the view-plug-in host's allocators: a view plug-in for a parent and instance id, and a page for
// an instance id.
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public delegate ViewPluginBase DelegateFork(ViewPluginBase parent, string instanceId);
}

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public delegate ViewPluginPageBase DelegateFork(string instanceId);
}
