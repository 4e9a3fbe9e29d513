using System;
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Icon preview: the icon tile with a bottom title that the setting and source previews share.
    /// It adds the state those previews read: whether the background plate has round corners,
    /// whether a pointer hovers the tile, whether the icon shows as off, and whether the subtitle
    /// changed since the last focused update.
    /// </summary>
    internal class VPHomeIconPreviewBase : VPHomeImageTileBottom06
    {
        /// <summary>
        /// Set by a subclass in its constructor. The setting preview keeps round corners; the
        /// source and round-rect previews turn them off.
        /// </summary>
        protected bool bBGPlateRound = true;

        /// <summary>
        /// Set by a subclass's hover handler while a pointer is over the tile.
        /// </summary>
        protected bool bHovered = false;

        /// <summary>
        /// Set when UpdateTitle changes the subtitle. The subclass clears it once it has used it.
        /// </summary>
        protected bool isSubtitleUpdated = false;

        public VPHomeIconPreviewBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        /// <summary>
        /// A dimmed icon shows as off.
        /// </summary>
        protected bool isOff => isDim;

        protected UnitSize IconSize => iconSize;

        protected override void UpdateTitle(string titleText, string subtitleText, bool supportMarker)
        {
            string previousSubtitle = imageTile?.SubText1;
            base.UpdateTitle(titleText, subtitleText, supportMarker);
            if (previousSubtitle != imageTile?.SubText1)
            {
                isSubtitleUpdated = true;
            }
        }
    }
}
