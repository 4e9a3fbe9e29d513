/*
 * Shows a source launcher tile with exactly the behavior of VPLauncherIconTitleView. Only the
 * class id used by Alloc and the text returned by Doxygen differ.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using FSEntity = Tizen.TV.Service.CoBA.BPI.Entity;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPLauncherIconView: VPLauncherIconTitleView
    {
        /// <summary>
        /// Hides the base field. This Alloc creates a VPLauncherIconView tagged
        /// "SourceLauncherIcon", while the base Alloc still uses its own id.
        /// </summary>
        public static new readonly string CLASS_ID = "SourceLauncherIcon";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display preview for source Launcher Icon."
                + "\n@Required Item : focused_icon, Unfosuced_icon, title";

        public VPLauncherIconView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherIconView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen() => DOXYGEN;
    }
}
