/*
 * Keeps retrying Bluetooth advertising after a power resume until it is reported on.
 * CheckBTChipStatusOnPowerResume resets the shared McfAgentStatus.IsAdvertisementOn flag and
 * starts a repeating 3-second System.Timers timer. While the flag is false, each tick calls
 * McfAgent.Instance.AdvertisementON again. Once a tick sees the flag true, the timer is stopped,
 * unhooked and disposed, and the field is cleared so the next resume can start a fresh loop.
 */
using System;
using MultiControlApp.MCF;
using MultiControlApp.Common;
using System.Timers;
using Tizen.Network.Bluetooth;

namespace MultiControlApp.SYSTEM
{
    public class BluetoothManager
    {
        /// <summary>
        /// Retry interval in seconds; it is multiplied by 1000 because Timer takes milliseconds, so
        /// 3 becomes 3000.0.
        /// </summary>
        private const int btChipRetryTime = 3;
        private static BluetoothManager _instance;
        public static BluetoothManager Instance
        {
            get
            {
                if (_instance == null) _instance = new BluetoothManager();
                return _instance;
            }
        }
        public static bool IsEnabled { get => BluetoothAdapter.IsBluetoothEnabled; }
        private Timer BtChipReadyTimer = null;

        public void CheckBTChipStatusOnPowerResume()
        {
            try
            {
                // A non-null field means a retry loop is still running; starting another would add
                // a second timer calling AdvertisementON in parallel.
                if (BtChipReadyTimer != null)
                {
                    Logger.Info("Timer Already Initialised - Multiple Timer Will be created otherwise");
                    return;
                }

                // Cleared first so that a true value left from before suspend cannot end the loop
                // on the first tick without any retry.
                McfAgentStatus.IsAdvertisementOn = false; //for checking BT chip status

                BtChipReadyTimer = new Timer(btChipRetryTime * 1000.0); // 3 second
                BtChipReadyTimer.Elapsed += BtChipReadyTimer_Elapsed;
                BtChipReadyTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in AdvertisementON " + ex.Message + " " + ex.StackTrace);
            }
        }
        private void BtChipReadyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Logger.Start("START");
                if (McfAgentStatus.IsAdvertisementOn)
                {
                    Logger.Info("Stop BT Chip Retry Timer.");
                    Timer stoppedTimer = (Timer)sender;
                    stoppedTimer.Stop();
                    stoppedTimer.Elapsed -= BtChipReadyTimer_Elapsed;
                    stoppedTimer.Dispose();
                    if (BtChipReadyTimer == stoppedTimer) BtChipReadyTimer = null;
                }
                else
                {
                    McfAgent.Instance.AdvertisementON();
                    Logger.Info("Calling AdvertisementON for retry..!!");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message);
            }
        }
    }

}
