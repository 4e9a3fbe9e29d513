/*
 * Runs one OSD popup or toast test chosen by a command string. Each known command maps to a method
 * that builds the test view and shows it. The command is fixed at construction, and Run invokes
 * its entry.
 */
using MultiControlApp.Common;
using MultiControlApp.test.OSD;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace MultiControlApp.Util
{
    internal class OSDTester
    {
        private System.Collections.Generic.Dictionary<string, System.Action> testSet;
        private string command;
        public OSDTester(string cmd)
        {
            command = cmd;
            // Keys match exactly and case-sensitively under the default dictionary comparer.
            testSet = new System.Collections.Generic.Dictionary<string, System.Action>
            {
                { "_2_1_1_CONNECTION_PRINCIPLE_2", WifiTypeSelectPopup },
                { "_2_1_1_CONNECTION_PRINCIPLE_2_3", WifiTypeFailedPopup },
                { "_2_1_1_CONNECTION_PRINCIPLE_3_EC1", WfdDisconnectedPopup },
                { "_2_1_1_CONNECTION_PRINCIPLE_3_EC2", WifiTypeSwitchPopup },
                { "_3_6_SETTING_GUIDEMESSAGE_7_1", Wifi5GhzToast },
                { "_3_6_SETTING_GUIDEMESSAGE_7_2", NeworkSlowToast }
            };
        }
        public void Run()
        {
            // An unknown command throws KeyNotFoundException, which is not caught here.
            testSet[command]();
        }

        private void WifiTypeSelectPopup()
        {
            ConnectionPrinciple principle = new ConnectionPrinciple();
            // Shows the three-button variant, then calls FinishTest on the same instance; the
            // static helpers used below need no instance.
            principle.Show3Button();
            principle.FinishTest();
        }

        private void WifiTypeFailedPopup()
        {
            ConnectionPrinciple.ShowFailed();
        }

        private void WfdDisconnectedPopup()
        {
            ConnectionPrinciple.ShowWfdDisconnectedForMirroring();
        }

        private void WifiTypeSwitchPopup()
        {
            ConnectionPrinciple principle = new ConnectionPrinciple();
            principle.Show2Button();
            principle.FinishTest();
        }

        private void Wifi5GhzToast()
        {
            // A new Settings object is created for each toast test.
            MultiControlApp.test.OSD.Settings settings = new test.OSD.Settings();
            settings.ProposeConnect5GhzToast();
        }

        private void NeworkSlowToast()
        {
            MultiControlApp.test.OSD.Settings settings = new test.OSD.Settings();
            settings.WarningNetworkSpeedSlowToast();
        }
    }
}
