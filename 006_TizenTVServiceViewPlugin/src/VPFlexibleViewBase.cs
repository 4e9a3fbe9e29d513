/*
 * Base class for view plugins whose size follows an image. CalculateImageSize reads the image's
 * stored pixel size and scales it to the parent height, or to the default 26 unit height. It snaps
 * the width to a multiple of PPU, keeps the result in viewSize, and writes the scaled size back to
 * SizeManager.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Base with Image
    /// </summary>
    /// <since_tizen> 4 until 7 </since_tizen>
    internal class VPFlexibleViewBase : VPViewBase
    {
        protected UnitSize viewSize = new UnitSize(26, 26);

        public VPFlexibleViewBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }
        ///<since_tizen> 6 </since_tizen>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        ///<since_tizen> 6 </since_tizen>
        public virtual UnitSize CalculateImageSize(string imagePath)
        {
            int width, height;
            SizeManager.GetInstance().GetImageSize(imagePath, out width, out height);
            if (height > 0)
            {
                float ratio = (float)width / height;
                int hp = DisplayMetrics.Instance.UnitToPixel(ParentHeight > 0 ? ParentHeight : viewSize.Height);
                // Example: a 1920 by 1080 image with hp 624 and PPU 24 gives a ratio of about
                // 1.778. Then 624 × 1.778 / 24 is about 46.2, which rounds to 46, so wp is 1104.
                // An image whose height already equals hp keeps its width.
                int wp = height == hp ? width : (int)Math.Round(hp * ratio / VPGUIDef.PPU, MidpointRounding.AwayFromZero) * VPGUIDef.PPU;

                viewSize.Height = DisplayMetrics.Instance.PixelToUnit(hp);
                viewSize.Width = DisplayMetrics.Instance.PixelToUnit(wp);
                // The stored size is rewritten only when the scaled size differs from it.
                if (height != hp || width != wp)
                {
                    SizeManager.GetInstance().SetImageSize(imagePath, wp, hp);
                }
            }
            else
            {
                // When the image height is unknown, a 16:9 box at the parent height is used; for
                // example, ParentHeight 27 gives 48 by 27. If ParentHeight is not positive either,
                // viewSize is returned unchanged.
                if (ParentHeight > 0)
                {
                    viewSize.Width = 16 * ParentHeight / 9;
                    viewSize.Height = ParentHeight;
                }
            }
            return viewSize;
        }

        ///<summary>
        ///[Method] IsVisible
        ///</summary>
        ///<since_tizen> 4 </since_tizen>
        internal bool IsVisible()
        {
            return isVisible;
        }

        ///<since_tizen> 6 </since_tizen>
        internal bool IsAutoPlayTabTile(Tile tile)
        {
            // A null tile, entity or extension yields false.
            return GetHomeExtension(tile?.ViewPluginEntity)?.auto_play_tab ?? false;
        }

        /// <summary>
        /// Base
        /// </summary>
        ///<since_tizen> 4 </since_tizen>
        public static readonly string CLASS_ID = "VPFlexibleViewBase";
        ///<since_tizen> 4 </since_tizen>
        public static readonly string DOXYGEN = "Base";
    }
}
