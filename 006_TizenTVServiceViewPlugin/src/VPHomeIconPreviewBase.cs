using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Icon preview: the icon tile with a bottom title that the setting and source previews share.
    /// </summary>
    internal class VPHomeIconPreviewBase : VPHomeImageTileBottom06
    {
        public VPHomeIconPreviewBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }
    }
}
