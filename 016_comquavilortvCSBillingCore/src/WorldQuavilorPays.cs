using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Differs from KorQuavilorPays only in type and identifier; priority, button label and KPI
    /// event are shared.
    /// </summary>
    public class WorldQuavilorPays : QuavilorPays
    {
        protected override void InitQuavilorPayPropertyModel()
        {
            propertyModel = new PayMethodPropertyModel(
                CommonDefines.SortingPriority.QUAVILOR_PAY,
                PaymethodType.eWSP,
                "WSP",
                "QUAVILORPAY_BTN",
                BLKPIEventCategory.BL_KPI_EV138
            );
        }
    }
}
