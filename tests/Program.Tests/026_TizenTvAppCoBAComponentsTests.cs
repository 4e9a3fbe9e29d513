/*
 * Starts Home Sidebar, which loads the setting components as the package
 * com.quavilor.tv.coba.setting, and follows the multi-control card Id. The tests check whether the
 * card is loaded, which subtitle it shows for the stored state, what selecting it or its menu item
 * does, and that a language change rebuilds it. Ready builds settings under which every check for
 * turning multi-control on passes; each test overrides one or two keys to steer another path.
 * Selections go in as coba input lines, and the results are read from standard error and from the
 * view database.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The setting components (026, with 033's texts and cards), loaded by Home Sidebar (011) from its
    /// folder as the package "com.quavilor.tv.coba.setting" of its loading order; the presentation's
    /// selections are the CoBA host's input lines ("coba select ID", "coba menu ID N"); its cards are read
    /// back from the view database.
    /// </summary>
    [Collection("Home")]
    public class CoBAComponentsTests
    {
        /// <summary>
        /// Entity id of the card, used in the loaded log line, in the coba input lines and in the
        /// database lookups.
        /// </summary>
        private const string Id = "s/setting.layer.multicontrol";

        /// <summary>
        /// The base state is: feature supported, stored state off, account logged in, Wi-Fi enabled
        /// and connected. Changes are applied in order afterwards, so they replace base keys or add
        /// new ones such as network/connection_type.
        /// </summary>
        private static Dictionary<string, string> Ready(params (string key, string value)[] changes)
        {
            var settings = new Dictionary<string, string>
            {
                ["systeminfo/com.quavilor/featureconf/multi_control.support"] = "true", ["db/multicontrol/enable"] = "0",
                ["sso/login_status"] = "1", ["db/wifi/enabled"] = "1", ["wifi/connection_state"] = "Connected",
            };
            foreach (var (key, value) in changes) settings[key] = value;
            return settings;
        }

        private static HomeRun Start(string input, Dictionary<string, string> settings) =>
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", input, settings);

        private static ProgramRun Run(string input, Dictionary<string, string> settings) => Start(input, settings).Run;

        [Fact]
        public void SidebarAddsMultiControlOnlyWhenSupported()
        {
            var home = Start("wait 1\nwait 1\n", Ready());
            Assert.Contains("I/COBA: package com.quavilor.tv.coba.setting loaded: " + Id, home.Run.Err);
            Assert.Contains(home.Elements(Id), e => e.Contains("\"title\":\"COM_SID_MC_CDNOV_MULTI_CONTROL\""));

            home = Start("wait 1\nwait 1\n", Ready(("systeminfo/com.quavilor/featureconf/multi_control.support", "false")));
            // When the feature is unsupported, the loaded line ends right after the colon: no id
            // was loaded and no entity row exists.
            Assert.Contains("I/COBA: package com.quavilor.tv.coba.setting loaded: \n", home.Run.Err);
            Assert.DoesNotContain(home.Entities(), e => e.entityID == Id);
        }

        [Fact]
        public void CardShowsTheStoredState()
        {
            // Stored value 1 maps to ON and 0 to OFF; the same word appears in the log line and in
            // the subtitle key.
            foreach (var (value, state) in new[] { ("1", "ON"), ("0", "OFF") })
            {
                var home = Start("wait 1\n", Ready(("db/multicontrol/enable", value)));
                Assert.Contains("E/HOME_SIDEBAR: IsMultiControlEnable " + state, home.Run.Err);
                // The home shell shows the element at the row's index; it reads the first from the entity row itself.
                var card = home.Entities().First(e => e.entityID == Id);
                string current = card.elementIndex == 0 ? card.UIJson : home.Elements(Id)[card.elementIndex];
                Assert.Contains("\"subtitle\":\"COM_SID_SECURITY_" + state + "\"", current);
            }
        }

        [Fact]
        public void SelectingWhenReadyTurnsMultiControlOn()
        {
            // Under Ready the stored value goes from 0 to 1, the selection is counted as KPI, and
            // the card reports ON.
            var run = Run("coba select " + Id + "\nwait 1\n", Ready());
            Assert.Contains("I/DEVICE: set db/multicontrol/enable=1", run.Err);
            Assert.Contains("I/KPI: select " + Id, run.Err);
            Assert.Contains("E/HOME_SIDEBAR: IsMultiControlEnable ON", run.Err);
        }

        [Fact]
        public void SelectingWithAFailedCheckShowsItsNoticeAndKeepsTheState()
        {
            // Each key is the notice expected when its one setting alone breaks Ready, so exactly
            // one check fails per run.
            var cases = new Dictionary<string, (string key, string value)>
            {
                ["COM_SID_MC_CDNOV_THIS_FEATURE_IS_NOT_AVAILABLE_ON_MULTI_VIEW"] = ("memory/multiscreen/info", "{\"mode\":\"on\"}"),
                ["COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_TO_BE_REGISTERED_WITH_YOUR_QUAVILOR_ACCOUNT"] = ("sso/login_status", "0"),
                ["COM_SID_MC_CDNOV_TO_SET_UP_THIS_FEATURE_TURN_ON_WI_FI"] = ("db/wifi/enabled", "0"),
            };
            foreach (var check in cases)
            {
                // In every case the stored value must stay as it was, so no write of 1 may be
                // logged.
                var run = Run("coba select " + Id + "\nwait 1\n", Ready(check.Value));
                Assert.Contains("I/TOAST: " + check.Key, run.Err);
                Assert.DoesNotContain("set db/multicontrol/enable=1", run.Err);
            }
            // Wi-Fi is still enabled here, but the connection is Ethernet. That yields a separate
            // notice asking for a Wi-Fi connection.
            var wired = Run("coba select " + Id + "\nwait 1\n", Ready(("network/connection_type", "Ethernet"), ("network/connection_state", "Connected")));
            Assert.Contains("I/TOAST: COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION", wired.Err);
            Assert.DoesNotContain("set db/multicontrol/enable=1", wired.Err);
        }

        [Fact]
        public void LanguageChangeRebuildsTheCard()
        {
            // The home shell tells the program's view database of the language change.
            var run = Run("wait 1\nipc DGB_STUB OnBPIEvent KEY_FIRST_PARAM=LANGUAGE_CHANGED\nwait 1\n", Ready());
            // Only the log after the IPC call is searched, so element generation during start-up
            // cannot satisfy the assertion.
            string after = run.Err.Substring(run.Err.IndexOf("I/IPC: call DGB_STUB OnBPIEvent"));
            Assert.Contains("MultiControl GenerateElements Function", after);
        }

        [Fact]
        public void SettingsMenuItemOpensMultiControlSetUp()
        {
            // Menu index 0 is the settings item. It opens MultiControlApp in CONFIGURATION mode
            // with home return enabled.
            var run = Run("coba menu " + Id + " 0\n", Ready());
            Assert.Contains("I/MENU: selected COM_SID_MC_CDNOV_MULTI_CONTROL_SETTINGS", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.MultiControlApp operation=http://tizen.org/appcontrol/operation/default extra={mode=CONFIGURATION, __K_EX_ENABLE_HOME_RETURN=true}", run.Err);
        }
    }
}
