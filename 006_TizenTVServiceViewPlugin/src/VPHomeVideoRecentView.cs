using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using static Tizen.TV.Service.ViewPlugin.Common.ViewPluginUtil;

namespace Tizen.TV.Service.ViewPlugin
{
    /// This ViewPlugin is used to display current broadcast with detail information.
    internal class VPHomeVideoRecentView : VPHomeVideoView
    {
        public static readonly string CLASS_ID = "HomeVideoRecentPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display current broadcast with detail information.";

        /// Constructor function of VPHomeVideoRecentView.
        public VPHomeVideoRecentView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            // Prefixes the label the base constructor set, so this view's log lines carry a Home
            // prefix.
            label = "Home" + label;
            FSLogger.Debug("["+label+"]");
        }

        /// This function is used to alloc video view plugin and set ClassID.
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
			ViewPluginUtil.DETAIL_CHECK_LOG("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPHomeVideoRecentView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
