using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 018 QuickLaunch: the quick-launch overlay, run from its start (launch request as key=value
    /// arguments, remote keys on standard input).
    /// </summary>
    public class QuickLaunchTests
    {
        private const string Part = "018_QuickLaunch";
        private const string Assembly = "QuickLaunch";

        private static ProgramRun Run(string input = "", IDictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start(Part, Assembly, args, input, settings);
        }

        [Fact]
        public void StartBuildsTheOverlayWithAppsGadgetAndHints()
        {
            var run = Run();

            Assert.Contains("Window shown", run.Out);
            Assert.Contains("QuickLaunchLayout shown", run.Out);
            Assert.Contains("AIHintListView shown", run.Out);
            Assert.Contains("View name=\"QuickSettingsNUIGadget.QuickSettingsNUIGadget\" shown", run.Out);
            Assert.Contains("AppsDescriptionView text=\"TV_SID_CONTROL_CBSEP_NUMBER_PAD\"", run.Out);
            Assert.Contains("AppsDescriptionView text=\"COM_SID_SETTINGS\"", run.Out);
            Assert.Contains("I/GADGET: add org.tizen.appfw.gadget.VirtualRemoteControlNUIGadget", run.Err);
            Assert.Contains("CreateExitTimer", run.Err);
            Assert.Contains("APP_LAUNCH EV001 {session_id=", run.Err);
            Assert.Contains(";show=1;", run.Err);
        }
    }
}
