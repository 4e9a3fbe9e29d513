/*
 * A payment-method tile that only adds a log line to the base tile and never creates a check icon,
 * so selected items show no mark.
 */
using Tizen.TV.FLUX;
using com.quavilor.tv.CSBilling.Core;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class ManagementTile : PayMethodBaseTile
    {
        public ManagementTile()
        {
            BillingLogger.Info("ManagementTile");
        }
    }
}
