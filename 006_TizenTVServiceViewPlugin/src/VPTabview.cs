using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Adds only its own class id and doc text. All behaviour comes from VPButtonView.
    /// </summary>
    internal class VPTabview : VPButtonView
    {
        public static new readonly string CLASS_ID = "Tabview";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display the tab button in EdenView.\n" +
            "@Required Item : title";

        public VPTabview(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Factory that pairs instances with the "Tabview" class id.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTabview(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
