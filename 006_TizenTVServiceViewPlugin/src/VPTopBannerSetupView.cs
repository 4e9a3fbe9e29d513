using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Adds only its own class id and doc text. All behaviour comes from VPSetupPreview.
    /// </summary>
    internal class VPTopBannerSetupView : VPSetupPreview
    {
        public static new readonly string CLASS_ID = "TopBannerSetupView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display the setup preview in the top banner of EdenView.\n" +
            "@Required Item : unfocused_bg_icon, title, subtitle";

        public VPTopBannerSetupView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Factory that pairs instances with the "TopBannerSetupView" class id.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTopBannerSetupView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
