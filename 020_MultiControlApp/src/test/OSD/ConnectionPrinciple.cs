/*
 * Test helpers that show connection-related popups and toasts. Each instance owns one
 * WifiTypeConnectionSelector; Show2Button and Show3Button set a device name and a target name on
 * it, then open the switch or select popup. The static methods show fixed toast messages through
 * the shared ToastPopup. FinishTest drops the selector reference.
 */
using MultiControlApp.MCF;
using System.Runtime.Loader;
using static MultiControlApp.MultiControl.WifiTypeConnectionSelector;

namespace MultiControlApp.test.OSD
{
    /// <summary>
    /// OSD for Connection
    /// </summary>
    class ConnectionPrinciple : Friend
    {
        private MultiControl.WifiTypeConnectionSelector wifiTypeConnectionSelector;

        public ConnectionPrinciple()
        {
            wifiTypeConnectionSelector = new MultiControl.WifiTypeConnectionSelector();
        }

        /// <summary>
        /// Names are set before the popup is shown, in the order device name, then target name.
        /// </summary>
        public void Show2Button()
        {
            TestSetMyDeivceName(wifiTypeConnectionSelector, "MyMy");
            TestSetTargetName(wifiTypeConnectionSelector, "Alpha");
            TestShowWifiSwitchPopup(wifiTypeConnectionSelector);
        }

        /// <summary>
        /// Same setup as Show2Button with a different target name, then the select popup instead of
        /// the switch popup.
        /// </summary>
        public void Show3Button()
        {
            TestSetMyDeivceName(wifiTypeConnectionSelector, "MyMy");
            TestSetTargetName(wifiTypeConnectionSelector, "Beta");
            TestShowWifiSelectPopup(wifiTypeConnectionSelector);
        }

        public static void ShowFailed()
        {
            Popups.ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.TV_SID_MC_CEAUG_MULTI_CONTROL_CONNECTION_FAILED);
        }

        public static void ShowWfdDisconnectedForMirroring()
        {
            Popups.ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.TV_SID_MC_CEJUL_MULTI_CONTROL_CONNECTION_USING_WI_FI_DIRECT_IS_DISCONNECTED_FOR_SCREEN_MIRRORING);
        }


        /// <summary>
        /// Clears the only reference this object holds to the selector.
        /// </summary>
        public void FinishTest()
        {
            wifiTypeConnectionSelector = null;
        }
    }
}
