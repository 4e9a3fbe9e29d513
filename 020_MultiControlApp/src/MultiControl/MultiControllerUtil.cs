/*
 * Static helpers for multi-control events: resuming after power-on, rebuilding the saved layout
 * when the host display changes, warning the user about a peer's Wi-Fi link, and running an action
 * after a delay. The class keeps no state of its own and works only through other singletons.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using MultiControlApp.Mediator;
using MultiControlApp.SYSTEM;
using MultiControlApp.Util;
using MultiControlAppResources.TextResources;
using Tizen.Network.Connection;
using Tizen.NUI;
using System;
using System.Collections.Generic;

namespace MultiControlApp.MultiControl
{
    static class MultiControllerUtil
    {
        public static void HandleMCAppForPowerOnRestart()
        {
            // Clears the stand-by flag first, then asks Bluetooth to re-check its chip after the
            // power resume.
            McfAgentStatus.PowerStateStandBy = false;
            Logger.Info("HandleMCAppForPowerOnRestart >> CheckBTChipStatusOnPowerResume");
            BluetoothManager.Instance.CheckBTChipStatusOnPowerResume();
        }

        public static DeviceInformationList HandleHostDisplayChanged(DeviceInformationList deviceinformation)
        {
            // The incoming list is rebuilt from its JSON so that the rearrangement works on a
            // separate object.
            DeviceInformationList tempDeviceInfomraitonList = new DeviceInformationList(deviceinformation.ToJson());
            DeviceInformationList readLayoutJson = AppDataSerializer.ReadLayoutJsonFile(true, "");

            List<DeviceInformation> list = new List<DeviceInformation>();
            DeviceInformationList noHostLayoutJson;

            if (readLayoutJson != null)
            {
                foreach (DeviceInformation deviceInformation in readLayoutJson.DEVICE_LIST)
                {
                    if (!deviceInformation.DEVICE_ID.Equals(MultiController.Instance.MyDeviceID))
                    {
                        list.Add(deviceInformation);
                    }
                }
            }
            // noHostLayoutJson serves only as a flag. When the saved layout is missing or lists
            // only this device, the saved layout is returned as read, possibly null. Otherwise it
            // is rearranged against the new display information.
            noHostLayoutJson = new DeviceInformationList(list, null, null);
            if (list.Count == 0)
            {
                noHostLayoutJson = null;
            }

            if (noHostLayoutJson != null)
            {
                if (readLayoutJson != null)
                {
                    readLayoutJson = LayoutManager.Instance.RearrangeSMLayout(readLayoutJson, tempDeviceInfomraitonList);
                }
            }
            return readLayoutJson;
        }

        public static void HandleNetworkPerformance(NetworkPerformance networkPerformance)
        {
            // The checks and toasts run through the main-thread invoker instead of on the caller's
            // thread.
            MainthreadInvoker.Instance.Invoke(() =>
            {
                string freq = networkPerformance.NETWORK_PERFORM.FREQUENCY;
                // Only a Wi-Fi type of "1" or "4" shows a toast. Type "1" with a frequency
                // starting with "2" shows one message. Type "1" starting with "5" and type "4"
                // share a second message. Anything else shows nothing.
                if (networkPerformance.NETWORK_PERFORM.TYPE == "1" && freq.StartsWith("2"))
                {
                    Logger.Info("Wifi Frequency on other device 2.5GHz ");
                    Popups.ToastPopup.Instance.Show(Resources.COM_SID_MC_CEMAY_CONNECT_TO_A_5GHZ_WI_FI_NETWORK_FOR_SMOOTHER_CONTROL);
                }
                else if (networkPerformance.NETWORK_PERFORM.TYPE == "1" && freq.StartsWith("5"))
                {
                    Logger.Info("Wifi Frequency on other device 5GHz ");
                    Popups.ToastPopup.Instance.Show(Resources.TV_SID_MC_CEJUN_A_SLOW_WI_FI_CONNECTION_CAN_AFFECT_DEVICE_CONTROL_SPEED);
                }
                else if(networkPerformance.NETWORK_PERFORM.TYPE == "4")
                {
                    Logger.Info("Wifi Direct Case --");
                    Popups.ToastPopup.Instance.Show(Resources.TV_SID_MC_CEJUN_A_SLOW_WI_FI_CONNECTION_CAN_AFFECT_DEVICE_CONTROL_SPEED);
                }
            });
        }

        /// <summary>
        /// Because this is async void, the call returns at the first await and callers cannot wait
        /// for doIt or catch its errors; the default delay is 1000 ms.
        /// </summary>
        public async static void DoDelay(Action doIt, int delayMs = 1000)
        {
            Logger.Info("Delay");
            await System.Threading.Tasks.Task.Delay(delayMs); //wait delayMs time.
            doIt.Invoke();
        }
    }
}
