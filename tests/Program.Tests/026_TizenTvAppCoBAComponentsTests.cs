using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The setting components (026, with 033's texts and cards), loaded by Home Sidebar (011) from its
    /// folder as the package "com.quavilor.tv.coba.setting" of its loading order; the presentation's
    /// selections are the CoBA host's input lines ("coba select ID", "coba menu ID N").
    /// </summary>
    public class CoBAComponentsTests
    {
        private const string Id = "s/setting.layer.multicontrol";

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

        private static ProgramRun Run(string input, Dictionary<string, string> settings) =>
            ProgramRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", new string[0], input, settings);

        [Fact]
        public void SidebarAddsMultiControlOnlyWhenSupported()
        {
            var run = Run("", Ready());
            Assert.Contains("I/COBA: package com.quavilor.tv.coba.setting loaded: " + Id, run.Err);
            Assert.Contains("TextLabel name=\"" + Id + "\"", run.Out);

            run = Run("", Ready(("systeminfo/com.quavilor/featureconf/multi_control.support", "false")));
            Assert.Contains("I/COBA: package com.quavilor.tv.coba.setting loaded: \n", run.Err);
            Assert.DoesNotContain(Id, run.Out);
        }

        [Fact]
        public void CardShowsTheStoredState()
        {
            var run = Run("", Ready(("db/multicontrol/enable", "1")));
            Assert.Contains("\"title\":\"COM_SID_MC_CDNOV_MULTI_CONTROL\",\"subtitle\":\"COM_SID_SECURITY_ON\"", run.Out);
        }

        [Fact]
        public void SelectingWhenReadyTurnsMultiControlOn()
        {
            var run = Run("coba select " + Id + "\nwait 1\n", Ready());
            Assert.Contains("I/DEVICE: set db/multicontrol/enable=1", run.Err);
            Assert.Contains("I/KPI: select " + Id, run.Err);
            Assert.Contains("\"subtitle\":\"COM_SID_SECURITY_ON\"", run.Out);
        }

        [Fact]
        public void SelectingWithAFailedCheckShowsItsNoticeAndKeepsTheState()
        {
            var cases = new Dictionary<string, (string key, string value)>
            {
                ["COM_SID_MC_CDNOV_THIS_FEATURE_IS_NOT_AVAILABLE_ON_MULTI_VIEW"] = ("memory/multiscreen/info", "{\"mode\":\"on\"}"),
                ["COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_TO_BE_REGISTERED_WITH_YOUR_QUAVILOR_ACCOUNT"] = ("sso/login_status", "0"),
                ["COM_SID_MC_CDNOV_TO_SET_UP_THIS_FEATURE_TURN_ON_WI_FI"] = ("db/wifi/enabled", "0"),
            };
            foreach (var check in cases)
            {
                var run = Run("coba select " + Id + "\nwait 1\n", Ready(check.Value));
                Assert.Contains("I/TOAST: " + check.Key, run.Err);
                Assert.DoesNotContain("set db/multicontrol/enable=1", run.Err);
            }
            var wired = Run("coba select " + Id + "\nwait 1\n", Ready(("network/connection_type", "Ethernet"), ("network/connection_state", "Connected")));
            Assert.Contains("I/TOAST: COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION", wired.Err);
            Assert.DoesNotContain("set db/multicontrol/enable=1", wired.Err);
        }

        [Fact]
        public void LanguageChangeRebuildsTheCard()
        {
            var run = Run("set systemsettings/LocaleLanguage=ko_KR\nwait 1\n", Ready());
            string after = run.Err.Substring(run.Err.IndexOf("LANGUAGE_CHANGED"));
            Assert.Contains("MultiControl GenerateElements Function", after);
            Assert.Contains("TextLabel name=\"" + Id + "\"", run.Out);
        }

        [Fact]
        public void SettingsMenuItemOpensMultiControlSetUp()
        {
            var run = Run("coba menu " + Id + " 0\n", Ready());
            Assert.Contains("I/MENU: selected COM_SID_MC_CDNOV_MULTI_CONTROL_SETTINGS", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.MultiControlApp operation=http://tizen.org/appcontrol/operation/default extra={mode=CONFIGURATION, __K_EX_ENABLE_HOME_RETURN=true}", run.Err);
        }
    }
}
