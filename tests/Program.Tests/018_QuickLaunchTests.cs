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

        [Fact]
        public void PreloadRequestHidesAndLeavesTheRestToResume()
        {
            var run = Run("", null, "launch_type=preload");

            Assert.Contains("IsQLPreloading : True", run.Err);
            Assert.Contains("E/QuickLaunchApp: Preloading\n", run.Err);
            Assert.DoesNotContain("OnAppControlReceived --", run.Err);
        }

        [Fact]
        public void BixbyResultOutsideTheVoiceWindowOnlyHides()
        {
            var run = Run("", null, "bixbyresult={}");

            Assert.Contains(" not hint data", run.Err);
            Assert.Contains("E/QuickLaunchApp: BixbyResult\n", run.Err);
            Assert.DoesNotContain("SELECT_HINT EV004", run.Err);
        }

        [Fact]
        public void LaunchFocusAppOpensOnItsGadget()
        {
            var run = Run("", null, "launch_focus_app=ControlUI");

            Assert.Contains("ShowGadget ControlUI, True", run.Err);
            Assert.Contains("Focus to gadget org.tizen.appfw.gadget.VirtualRemoteControlNUIGadget", run.Err);
            Assert.Contains("View name=\"VirtualRemoteControlNUIGadget.VirtualRemoteControlNUIGadget\" shown", run.Out);
        }

        [Fact]
        public void GadgetUnloadRequestUnloadsTheGadget()
        {
            var run = Run("", null, "gadget_unload=org.tizen.appfw.gadget.SmartThingsNUIGadget");

            Assert.Contains("UnLoad  -> remove & unload org.tizen.appfw.gadget.SmartThingsNUIGadget", run.Err);
            Assert.Contains("I/GADGET: unload org.tizen.appfw.gadget.SmartThingsNUIGadget", run.Err);
            Assert.DoesNotContain("OnAppControlReceived --", run.Err);
        }

        [Fact]
        public void BackKeyHidesTheOverlay()
        {
            var run = Run("XF86Back\nwait 1\n");

            Assert.Contains("HideApp, exit reason : RemoteKey, exit app : True", run.Err);
            Assert.Contains("[mainLayout] Hide Window", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void MoreKeyCyclesTheAppsAndTheirGadgets()
        {
            var run = Run("XF86More\n");

            Assert.Contains("UpdateIndex", run.Err);
            Assert.Contains("Focus to gadget org.tizen.appfw.gadget.VirtualRemoteControlNUIGadget", run.Err);
            Assert.Contains("View name=\"VirtualRemoteControlNUIGadget.VirtualRemoteControlNUIGadget\" shown", run.Out);
            Assert.StartsWith("Window shown", run.Out);
        }

        [Fact]
        public void ChannelKeyHidesOnlyOverLiveTv()
        {
            var overApp = Run("XF86RaiseChannel\nwait 1\n");
            var overTv = Run("XF86RaiseChannel\nwait 1\n", new Dictionary<string, string> { ["memory/appfw/current_fullscreen_appid"] = "org.tizen.tv-viewer" });

            Assert.StartsWith("Window shown", overApp.Out);
            Assert.Contains("HideApp, exit reason : ChannelKey", overTv.Err);
            Assert.StartsWith("Window hidden", overTv.Out);
        }

        [Fact]
        public void FocusMovesFromGadgetToAppsAndTheFocusedAppShowsItsGadget()
        {
            var run = Run("Down\nLeft\n");

            Assert.Contains("OnKeyEvent Down currentFocus : Gadget", run.Err);
            Assert.Contains("ShowGadget ControlUI, False", run.Err);
            Assert.Contains("View name=\"VirtualRemoteControlNUIGadget.VirtualRemoteControlNUIGadget\" shown", run.Out);
            Assert.DoesNotContain("QuickSettingsNUIGadget.QuickSettingsNUIGadget", run.Out);
            Assert.Contains("quicklaunch_button_123_focused.svg", run.Out);
        }

        [Fact]
        public void ColorClickLaunchesTheFunctionOsd()
        {
            var settings = new Dictionary<string, string>
            {
                ["systeminfo/com.quavilor/featureconf/sc_type"] = "3",
                ["db/system/country"] = "23",
            };
            var run = Run("Down\nLeft\nLeft\nReturn\n", settings);

            Assert.Contains("I/APPCONTROL: launch app=org.tizen.function-osd operation=http://tizen.org/appcontrol/operation/default extra={type=color", run.Err);
            Assert.Contains("SELECT_2DEPTH_APP EV002 {session_id=", run.Err);
            Assert.Contains(";2depth_app=Color}", run.Err);
        }

        [Fact]
        public void GadgetAppClickFocusesItsGadget()
        {
            var run = Run("Down\nReturn\n");

            Assert.Contains("currentFocus : Gadget", run.Err.Substring(run.Err.IndexOf("OnKeyEvent Down")));
            Assert.Contains(";2depth_app=QuickSettings}", run.Err);
        }

        [Fact]
        public void ExitTimerHidesTheOverlayAfterTenSeconds()
        {
            var early = Run("Down\nwait 9\n");
            var late = Run("Down\nwait 11\n");

            Assert.StartsWith("Window shown", early.Out);
            Assert.Contains("HideApp, exit reason : ExitTimer", late.Err);
            Assert.StartsWith("Window hidden", late.Out);
        }

        [Fact]
        public void ExitTimerStaysStoppedWhileTheGadgetHasFocus()
        {
            var run = Run("wait 30\n");

            Assert.DoesNotContain("OnExitTImerTick", run.Err);
            Assert.StartsWith("Window shown", run.Out);
        }
    }
}
