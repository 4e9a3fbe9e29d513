/*
 * Shows an icon preview tile that reuses VPHomeImageTileBottom06 and only fixes its size at 21x26
 * before the base view is created.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPHomeFunctionIconView : VPHomeImageTileBottom06
    {
        /// <summary>
        /// if this value is changed, CLASS_ID symbol should be updated
        /// </summary>
        public static readonly string CLASS_ID = "SourceLauncherPreview";
        /// <summary>
        /// if this value is changed, DOXYGEN symbol should be updated
        /// </summary>
        public static readonly string DOXYGEN
            = "This ViewPlugin is used to display Icon Preview in LiveTV.\n"
            + "@Required Item : focused_icon, unfocused_icon"
            + "\n@Optional Item : title, subtitle"
            + "\n@Extension : width ";

        /// <summary>
        /// Size applied as ViewSize in Create; the base view builds with these 21x26 units.
        /// </summary>
        private UnitSize fountionIconSize = new UnitSize(21, 26);

        public VPHomeFunctionIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }


        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, instanceId, CLASS_ID);
            return new VPHomeFunctionIconView(parent, CLASS_ID, instanceId);
        }


        public override void Create(FluxView myView, Entity entity)
        {
            // Set before base.Create so the base setup already sees the 21x26 size.
            ViewSize = fountionIconSize;
            base.Create(myView, entity);
        }

        /// <summary>
        /// Returns the description text, which lists the focused and unfocused icons as required
        /// items and title and subtitle as optional.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
