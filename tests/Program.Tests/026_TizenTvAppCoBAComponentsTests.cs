using System;
using System.Collections.Generic;
using System.IO;
using Tizen;
using Tizen.Tv.App.CoBA.Components;
using Tizen.Tv.App.CoBA.Components.Setting;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The setting components (026, with 033's texts and cards): made as the component host makes
    /// them, from the package's Factory, in this process.
    /// </summary>
    [Collection("Host")]
    public class CoBAComponentsTests
    {
        private const string Support = "systeminfo/com.quavilor/featureconf/multi_control.support";
        private const string Enable = "db/multicontrol/enable";

        private static string Capture(Dictionary<string, string> settings, Action act)
        {
            var log = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(TextWriter.Synchronized(log));
            try
            {
                foreach (var pair in settings) DeviceStore.Set(pair.Key, pair.Value);
                act();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        private static Component Create()
        {
            var cvm = new ComponentVersionManager();
            Assert.True(new Factory().GetComponents(ref cvm));
            return cvm.Agents[CompSettingMultiControl.CLASS_ID].Alloc(null, CompSettingMultiControl.CLASS_ID);
        }

        private static readonly Dictionary<string, string> Ready = new Dictionary<string, string>
        {
            [Support] = "true", [Enable] = "0", ["sso/login_status"] = "1", ["db/wifi/enabled"] = "1",
            ["wifi/connection_state"] = "Connected", ["memory/multiscreen/info"] = "",
        };

        [Fact]
        public void FactoryAddsMultiControlOnlyWhenSupported()
        {
            var cvm = new ComponentVersionManager();
            Capture(new Dictionary<string, string> { [Support] = "false" }, () => new Factory().GetComponents(ref cvm));
            Assert.False(cvm.Agents.ContainsKey(CompSettingMultiControl.CLASS_ID));
            Capture(new Dictionary<string, string> { [Support] = "true" }, () => new Factory().GetComponents(ref cvm));
            Assert.True(cvm.Agents.ContainsKey(CompSettingMultiControl.CLASS_ID));
        }

        [Fact]
        public void CardShowsTheStoredState()
        {
            Component component = null;
            Capture(Ready, () => component = Create());
            Assert.Contains("\"title\":\"COM_SID_MC_CDNOV_MULTI_CONTROL\"", component.CurrentElement.UIJson);
            Assert.Contains("\"subtitle\":\"COM_SID_SECURITY_OFF\"", component.CurrentElement.UIJson);
            Assert.Same(component.Elements[0], component.CurrentElement);
        }

        [Fact]
        public void SelectingWhenReadyTurnsMultiControlOn()
        {
            Component component = null;
            string log = Capture(Ready, () =>
            {
                component = Create();
                component.OnSelected(component.CurrentElement);
            });
            Assert.Contains("I/DEVICE: set db/multicontrol/enable=1", log);
            Assert.Contains("I/KPI: select " + CompSettingMultiControl.CLASS_ID, log);
            Assert.Contains("\"subtitle\":\"COM_SID_SECURITY_ON\"", component.CurrentElement.UIJson);
        }

        [Fact]
        public void SelectingSignedOutAsksForTheAccountAndKeepsTheState()
        {
            var settings = new Dictionary<string, string>(Ready) { ["sso/login_status"] = "0" };
            string log = Capture(settings, () =>
            {
                Component component = Create();
                component.OnSelected(component.CurrentElement);
            });
            Assert.Contains("I/TOAST: COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_TO_BE_REGISTERED_WITH_YOUR_QUAVILOR_ACCOUNT", log);
            Assert.DoesNotContain("set db/multicontrol/enable=1", log);
        }

        [Fact]
        public void SelectingOnAWiredNetworkAsksForWiFi()
        {
            var settings = new Dictionary<string, string>(Ready) { ["network/connection_type"] = "Ethernet", ["network/connection_state"] = "Connected" };
            string log = Capture(settings, () =>
            {
                Component component = Create();
                component.OnSelected(component.CurrentElement);
            });
            DeviceStore.Set("network/connection_type", "");
            Assert.Contains("I/TOAST: COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION", log);
            Assert.DoesNotContain("set db/multicontrol/enable=1", log);
        }
    }
}
