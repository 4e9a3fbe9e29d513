/*
 * Home icon view that behaves like the setting icon view, except that its background plate is not
 * round. The constructor clears bBGPlateRound just after the base constructor runs, so the flag is
 * already false by the time Create forwards to the base.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display RoundRectIconView in Home.
    /// </summary>
    /// @ingroup HomePage
    /// @ingroup EdenView
    internal class VPHomeRoundRectIconView : VPHomeSettingIconView
    {
        public static readonly string CLASS_ID = "RoundRectIconView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display RoundRectIconView in Home.";

        public VPHomeRoundRectIconView(ViewPluginBase parent, string classId, string instanceId) :
            base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
            // Cleared in the constructor, so the value holds before any Create call reads it.
            bBGPlateRound = false;
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);

            return new VPHomeRoundRectIconView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // Adds nothing of its own; the inherited creation uses the flag set in the
            // constructor.
            base.Create(myView, entity);
        }
    }
}
