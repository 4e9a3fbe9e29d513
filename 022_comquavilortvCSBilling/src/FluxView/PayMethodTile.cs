/*
 * A payment-method tile that also builds the selection check icon. The base tile's binding
 * attaches that icon only for selected items.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class PayMethodTile : PayMethodBaseTile
    {
        /// <summary>
        /// The base constructor runs first, so checkIcon is still null while the inner tile is
        /// built. It is set here, before any bind can use it.
        /// </summary>
        public PayMethodTile()
        {
            BillingLogger.Info("PayMethodTile");
            RenderCheckIcon();
        }


        /// <summary>
        /// The icon is sized to the checkbox constants and pinned by its top-right corner to the
        /// top-right of whichever view it joins, here the AdditionalInfo2 element.
        /// </summary>
        void RenderCheckIcon()
        {
            checkIcon = new BillingImageBox();
            checkIcon.ImageUrl("i_icon_thumbnailinfo_check", "");
            checkIcon.UnitSize = new UnitSize(OSDDefines.PAYMENT_INFO_GRIDV_CHECKBOX_W, OSDDefines.PAYMENT_INFO_GRIDV_CHECKBOX_H);
            checkIcon.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
            checkIcon.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
            checkIcon.PositionUsesPivotPoint = true;
        }
    }
}
