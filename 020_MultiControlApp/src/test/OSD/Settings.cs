/*
 * Test helpers with no state; each method shows one fixed network-related toast message through
 * the shared ToastPopup instance.
 */
using MultiControlApp.MCF;

namespace MultiControlApp.test.OSD
{
    /// <summary>
    /// OSD for Settings
    /// </summary>
    class Settings
    {
        public Settings()
        {
        }

        public void ProposeConnect5GhzToast()
        {
            Popups.ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.COM_SID_MC_CEMAY_CONNECT_TO_A_5GHZ_WI_FI_NETWORK_FOR_SMOOTHER_CONTROL);
        }

        public void WarningNetworkSpeedSlowToast()
        {
            Popups.ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.TV_SID_MC_CEJUN_A_SLOW_WI_FI_CONNECTION_CAN_AFFECT_DEVICE_CONTROL_SPEED);
        }
    }
}
