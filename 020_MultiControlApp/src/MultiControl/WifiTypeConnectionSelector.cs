/*
 * Asks the user how to connect to a target device and relays the answer through McfProxy.
 * SetTargetDevice must be called first to record the target ID and both device names. It returns
 * the selector for chaining, and on failure it logs and keeps whatever it had already set.
 * ShowPopup offers only the switch popup (accept or cancel) when this device is already connected
 * over an access point or screen mirroring is running. Otherwise it shows the select popup, which
 * adds a choice that replies keep-AP and adds a P2P ticket. Friend shows either popup with no-op
 * buttons.
 */
using MultiControlApp.Common;
using MultiControlApp.ExternEvent;
using MultiControlApp.MCF;
using MultiControlApp.Popups;
using Tizen.NUI;
using static System.FormattableString;

namespace MultiControlApp.MultiControl
{
    class WifiTypeConnectionSelector
    {
        private WifiTypeSelectPopup wifiSelectPopup;
        private WifiSwitchPopup wifiSwitchPopup;

        private string deviceId;
        private string myName;
        private string targetName;

        private readonly McfProxy mcfProxy;

        public class Friend
        {
            /// <summary>
            /// These members are protected, so only a subclass of Friend can reach them; they write
            /// the selector's private fields directly.
            /// </summary>
            protected void TestSetMyDeivceName(WifiTypeConnectionSelector wtcSelector, string name) => wtcSelector.myName = name;
            protected void TestSetTargetName(WifiTypeConnectionSelector wtcSelector, string name) => wtcSelector.targetName = name;

            protected void TestShowWifiSwitchPopup(WifiTypeConnectionSelector wtcSelector)
            {
                wtcSelector.wifiSwitchPopup = new WifiSwitchPopup(FocusManager.Instance.GetCurrentFocusView());

                wtcSelector.wifiSwitchPopup.SetDevicesName(wtcSelector.targetName, wtcSelector.myName);

                wtcSelector.wifiSwitchPopup.SetButtonAction(() => { return; }, () => { return; });

                wtcSelector.wifiSwitchPopup.ActivateWifiSwitchPopup();
            }

            protected void TestShowWifiSelectPopup(WifiTypeConnectionSelector wtcSelector)
            {
                wtcSelector.wifiSelectPopup = new WifiTypeSelectPopup(FocusManager.Instance.GetCurrentFocusView());

                wtcSelector.wifiSelectPopup.SetDevicesName(wtcSelector.targetName, wtcSelector.myName);

                wtcSelector.wifiSelectPopup.SetButtonAction(() => { return; }, () => { return; }, () => { return; });

                wtcSelector.wifiSelectPopup.ActivateWifiTypeSelectPopup();
            }
        }

        public WifiTypeConnectionSelector()
        {
            // The names start empty, so a popup shown before SetTargetDevice shows blank names and
            // acts on an empty ID.
            deviceId = string.Empty;
            myName = string.Empty;
            targetName = string.Empty;

            mcfProxy = McfProxy.Instance;
        }

        public void ShowPopup()
        {
            if (IsOnlyApCase())
            {
                ShowWifiSwitchPopup();
            }
            else
            {
                ShowWifiSelectPopup();
            }
        }

        // 오직 ap 연결 방식이여만 하는 케이스가 존재
        private bool IsOnlyApCase()
        {
            Logger.Info("");
            // 1. 이미 AP 연결이 되어 있는 경우
            if (mcfProxy.IsAlreadyMcConnectedAsAp())
            {
                Logger.Info("Because Already AP connection");
                return true;
            }
            // 2. 스크린 미러링이 연결되어 있는 경우
            else if (EventNotifier.Instance.Proxy.IsScreenMirrorRunning())
            {
                Logger.Info("Because ScreenMirroring running");
                return true;
            }
            else
                return false;
        }

        private void ShowWifiSelectPopup()
        {
            wifiSelectPopup = new WifiTypeSelectPopup(FocusManager.Instance.GetCurrentFocusView());

            wifiSelectPopup.SetDevicesName(targetName, myName);

            // The button order is accept switching, keep the AP with a P2P ticket, then cancel.
            wifiSelectPopup.SetButtonAction(AcceptApSwitching, RejectApSwitching, CancelConnecting);

            wifiSelectPopup.ActivateWifiTypeSelectPopup();
        }

        private void ShowWifiSwitchPopup()
        {
            wifiSwitchPopup = new WifiSwitchPopup(FocusManager.Instance.GetCurrentFocusView());

            wifiSwitchPopup.SetDevicesName(targetName, myName);

            // This popup has no keep-AP choice, so no P2P ticket can come from this path.
            wifiSwitchPopup.SetButtonAction(AcceptApSwitching, CancelConnecting);

            wifiSwitchPopup.ActivateWifiSwitchPopup();
        }

        public WifiTypeConnectionSelector SetTargetDevice(string deviceId)
        {
            try
            {
                // The ID is stored before the name lookups, so it stays set even if one of them
                // throws.
                this.deviceId = deviceId;
                myName = DeviceProfile.Instance.GetLocalDeviceName();
                targetName = mcfProxy.GetDeviceName(deviceId);
            }
            catch (System.Exception e)
            {
                Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
            }

            return this;
        }

        private void AcceptApSwitching()
        {
            Logger.Info("");
            // Replies to the peer first, then records the switching ticket for the same device ID.
            mcfProxy.ReplyAskSwitchAP(deviceId);
            mcfProxy.AddApSwitchingTicket(deviceId);
        }

        private void RejectApSwitching()
        {
            Logger.Info("");
            // p2p link local 연결(기본은 AP 연결)
            mcfProxy.ReplyAskKeepAP(deviceId);
            mcfProxy.AddP2pTicket(deviceId);
        }

        private void CancelConnecting()
        {
            Logger.Info("");
            // MC 연결 끊기
            mcfProxy.DisconnectById(deviceId);
        }

        public void AskSwitching()
        {
            Logger.Info("");
            // Uses the ID stored by SetTargetDevice; the other overload addresses the peer by MAC
            // and ignores that ID.
            mcfProxy.AskAPSwitching(deviceId);
        }

        public void AskSwitching(string peerMac)
        {
            Logger.Info("");
            mcfProxy.AskAPSwitchingViaPeerMac(peerMac);
        }
    }
}
