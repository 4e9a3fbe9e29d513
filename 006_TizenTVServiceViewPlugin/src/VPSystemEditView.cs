using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Adds only its own class id and doc text. All behaviour comes from VPHomeImageView.
    /// </summary>
    internal class VPSystemEditView : VPHomeImageView
    {
        public static new readonly string CLASS_ID = "SystemEditView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display the system tile in the edit mode of EdenView.\n" +
            "@Required Item : focused_icon";

        public VPSystemEditView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Factory that pairs instances with the "SystemEditView" class id.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPSystemEditView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
