/*
 * Registers the "InternetPreview" plugin kind as a VPHomeImageTextView subclass that adds only its
 * own class ID, description text and factory; all display behavior comes from the base class.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeInternetImageView : VPHomeImageTextView
    {
        public static readonly string CLASS_ID = "InternetPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display internet preivew in EdenView. InternetPreview is the Subclass of VPAdvancedImageView\n" +
            "@Required Item : focused_icon. Unfosuced_icon\n" +
            "@Extension : isLock, dim";

        /// <summary>
        /// Only logs; construction is left to the base class.
        /// </summary>
        public VPHomeInternetImageView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Factory that binds this class's CLASS_ID to every instance it creates.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeInternetImageView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}
