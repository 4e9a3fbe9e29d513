/*
 * Routes global popup requests to whatever view is currently on top. Init, called from
 * InitEnvironment, registers one callback per event name with EventMediator. When an event fires,
 * its callback asks Router for the current view and calls the matching Show...Popup method on it.
 * If no view is current, the null-conditional call does nothing and the request is dropped.
 */
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling
{
    public sealed class BillingAppGlobalEventListener
    {
        public static BillingAppGlobalEventListener Instance => instance;
        private static readonly BillingAppGlobalEventListener instance = new BillingAppGlobalEventListener();

        public void Init()
        {
            BillingLogger.Start();
            EventMediator.On("EVENT_SHOW_NETWORK_NOT_CONNECTED_ERROR_POPUP", ShowNetworkNotConnectedErrorPopupCB);
            EventMediator.On("EVENT_SHOW_NETWORK_UNAVAILABLE_POPUP", ShowNetworkUnavailablePopupCB);
            EventMediator.On("EVENT_SHOW_WIFI_TRY_CONNECTED_POPUP", ShowWifiTryConnectedPopupCB);
            EventMediator.On("EVENT_SHOW_SERVER_UNDER_MAINTENANCE_ERROR_POPUP", ShowServerUnderMaintenanceErrorPopupCB);
            EventMediator.On("EVENT_SHOW_UNDEFINED_NETWORK_ERROR_POPUP", ShowUndefinedNetworkErrorPopupCB);
            EventMediator.On("EVENT_SHOW_RECOVERABLE_TV_ERROR_POPUP", ShowRecoverableTVErrorPopupCB);
        }

        /// <summary>
        /// The event argument is ignored here and in the other callbacks that take no payload.
        /// </summary>
        private void ShowRecoverableTVErrorPopupCB(object o)
        {
            BillingLogger.Start();
            Router.Instance.GetCurrentView()?.ShowRecoverableTVErrorPopup();
        }

        private void ShowServerUnderMaintenanceErrorPopupCB(object o)
        {
            BillingLogger.Start();
            Router.Instance.GetCurrentView()?.ShowServerUnderMaintenancePopup();
        }

        private void ShowNetworkNotConnectedErrorPopupCB(object o)
        {
            BillingLogger.Start();
            Router.Instance.GetCurrentView()?.ShowNetworkNotConnectedPopup();
        }

        private void ShowNetworkUnavailablePopupCB(object o)
        {
            BillingLogger.Start();
            Router.Instance.GetCurrentView()?.ShowNetworkUnavailablePopup();
        }

        private void ShowWifiTryConnectedPopupCB(object o)
        {
            BillingLogger.Start();
            Router.Instance.GetCurrentView()?.ShowWifiTryConnectedPopup();
        }

        private void ShowUndefinedNetworkErrorPopupCB(object o)
        {
            BillingLogger.Start();
            // Only the undefined-error event carries a payload, the message text, and it must be a
            // string. Any other payload, including null, is logged and no popup is shown.
            if (o == null || !(o is string))
            {
                BillingLogger.Err("object is not string");
                return;
            }
            Router.Instance.GetCurrentView()?.ShowUndefinedNetworkErrorPopup(o as string);
        }
    }
}
