/*
 * Drives the NudgeService program end to end, with each test running it as a separate process. A
 * test sets up standard-input keys, device settings and key=value arguments, then checks the log
 * in Err and the printed view tree in Out. The tests cover what the page shows when the user is
 * not signed in and the early exit when they are. They also cover the KPI record each button sends
 * (EX, CL, SI, SU), writing the opt-out state, launching the sign-in app and speaking focused
 * items when TTS is on.
 */
using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>NudgeService's jobs, each from the program's start (Run with a launch request and keys).</summary>
    public class NudgeServiceTests
    {
        /// <summary>
        /// A null settings dictionary means no settings file and no STUB_SETTINGS variable for the
        /// run; args follow the program's path in the order given.
        /// </summary>
        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start("034_NudgeService", "NudgeService", args, input, settings);
        }

        /// <summary>
        /// Turns on speech so focus changes log I/TTS lines; ProgramRun only reads the pairs into a
        /// file, so the one dictionary is shared by several tests.
        /// </summary>
        private static readonly Dictionary<string, string> TtsOn = new Dictionary<string, string> { ["db/setting/accessibility/tts"] = "true" };

        [Fact]
        public void StartNotSignedInShowsTheNudgePage()
        {
            // Empty input closes standard input at once, so the page must be drawn and the program
            // must end with code 0 without any key; NUDGE_COUNT_FOR_BUNDLE=3 reappears as launch
            // count 3 in the log.
            var run = Run("", null, "NUDGE_COUNT_FOR_BUNDLE=3");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("I/TVWINDOW: grab XF86Exit SharedTopPosition", run.Err);
            Assert.Contains("launch count 3", run.Err);
            // With no wizard mode set the from type is SSO_ALONE_SETUP; WizardModeIsTheKpiFromType
            // covers a set mode.
            Assert.Contains("from type is [SSO_ALONE_SETUP]", run.Err);
            Assert.Contains("RootLayout name=\"MyAccount_RootLayout\" shown", run.Out);
            Assert.Contains("text=\"TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS\" shown", run.Out);
            Assert.Contains("text=\"TV_SID_ACCOUNT_CBAUG_KEEP_YOUR_SETTINGS_SMART\" shown", run.Out);
            Assert.Contains("text=\"TV_SID_ACCOUNT_CBAUG_SIMPLE_WARRANTY_SUPPORT\" shown", run.Out);
            Assert.Contains("ButtonText name=\"SignInButton\" text=\"COM_TV_SID_LOGIN_SIGN_IN\" shown", run.Out);
            Assert.Contains("ButtonText name=\"CloseButton\" text=\"COM_SID_CLOSE\" shown", run.Out);
            // Without IsHalfOfMaxDuration the opt-out checkbox is hidden; on a 25 TV the create button too.
            Assert.Contains("NudgeCheckBox name=\"checkbox\" text=\"TV_SID_DO_NOT_SHOW_THIS_AGAIN [ ]\" hidden", run.Out);
            Assert.Contains("ButtonText name=\"CreateButton\" text=\"SID_CREATE_ACCOUNT\" hidden", run.Out);
        }

        [Fact]
        public void WizardModeIsTheKpiFromType()
        {
            // Return presses the focused button, which sends a KPI record whose tail carries the
            // from type.
            var run = Run("Return\n", new Dictionary<string, string> { ["memory/wizard/wizard_mode"] = "PNP_SETUP" });
            Assert.Contains("from type is [PNP_SETUP]", run.Err);
            Assert.Contains("fromtype=PNP_SETUP}", run.Err);
        }

        [Fact]
        public void StartSignedInExitsWithoutAPage()
        {
            // Login status 1 counts as signed in, so the program logs and exits before any layout
            // is printed.
            var run = Run("", new Dictionary<string, string> { ["sso/login_status"] = "1" });
            Assert.Contains("have account login, exit", run.Err);
            Assert.DoesNotContain("MainLayout", run.Out);
        }

        [Theory]
        [InlineData("XF86Back")]
        [InlineData("XF86Exit")]
        public void BackOrExitSendsKpiEXAndExits(string key)
        {
            // The key goes first and Return after it; no SI record shows the Return never pressed
            // sign-in, because the program had already exited.
            var run = Run(key + "\nReturn\n");
            Assert.Contains("I/KPI: sso PG_LOGIN_NUDGE PG061 {do_not_show=N;button_name=EX;", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.DoesNotContain("button_name=SI", run.Err);
        }

        [Fact]
        public void CloseWithTheBoxTickedStoresTheOptOut()
        {
            // Up to the checkbox, tick it (focus moves to Close), Close.
            var run = Run("Up\nReturn\nReturn\n", null, "IsHalfOfMaxDuration=true");
            Assert.Contains("I/DEVICE: set db/login_nudge/state=2", run.Err);
            Assert.Contains("{do_not_show=Y;button_name=CL;", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
        }

        [Fact]
        public void CloseWithTheBoxUntickedLeavesTheState()
        {
            // With the create button hidden, Down from sign-in lands on Close, and the box is
            // never touched: do_not_show stays N and no state key is written.
            var run = Run("Down\nReturn\n", null, "IsHalfOfMaxDuration=true");
            Assert.Contains("{do_not_show=N;button_name=CL;", run.Err);
            Assert.DoesNotContain("db/login_nudge/state", run.Err);
        }

        [Fact]
        public void SignInLaunchesTheSignInAppAndExitsOnTheReply()
        {
            // The sign-in app's reply comes from a setting; the order check below needs the reply
            // callback logged after the exit line.
            var run = Run("Return\n", new Dictionary<string, string> { ["appcontrol/org.tizen.sso/reply"] = "result=0" });
            Assert.Contains("button_name=SI;", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.sso operation=http://tizen.org/appcontrol/operation/default extra={caller=com.quavilor.tv.AccountNudgeService, page=98, LAUNCH_TYPE=RemoteLoginQR_Signin}", run.Err);
            Assert.True(run.Err.IndexOf("Reply Callback") > run.Err.IndexOf("I/APPLICATION: Exit"));
        }

        [Fact]
        public void CreateAccountOnAnOlderTvLaunchesTheCreatePage()
        {
            // With this package version set, the create button is shown, so Down from sign-in
            // reaches it instead of Close.
            var settings = new Dictionary<string, string> { ["package/com.quavilor.tv.AccountNudgeService/version"] = "120.0.0" };
            var run = Run("Down\nReturn\n", settings);
            Assert.Contains("button_name=SU;", run.Err);
            Assert.Contains("LAUNCH_TYPE=RemoteLoginQR_Create}", run.Err);
        }

        [Fact]
        public void TickingTheBoxDisablesSignInAndFocusesClose()
        {
            // Tick, then Up from Close lands on the box again: sign-in can no longer take focus.
            var run = Run("Up\nReturn\nUp\nReturn\nReturn\n", TtsOn, "IsHalfOfMaxDuration=true");
            // Key trace: Up to the box, Return ticks it (spoken as checked) and moves focus to
            // Close, and Up lands on the box again. The next Return unticks it, which allows
            // sign-in again, and the last Return presses sign-in, hence do_not_show=N and no CL
            // record.
            Assert.Contains("I/TTS: speak  TV_SID_CHECKBOX_ACC TV_SID_CHECKED ", run.Err);
            Assert.Contains("{do_not_show=N;button_name=SI;", run.Err);
            Assert.DoesNotContain("button_name=CL", run.Err);
        }

        [Fact]
        public void FocusedItemsAreSpoken()
        {
            // The first Up puts focus on the unticked box, which is spoken only when TTS is on;
            // the same keys without TtsOn log no TTS line at all.
            var run = Run("Up\n", TtsOn, "IsHalfOfMaxDuration=true");
            Assert.Contains("I/TTS: speak  TV_SID_CHECKBOX_ACC TV_SID_UNCHECKED_KR_UN ", run.Err);
            var silent = Run("Up\n", null, "IsHalfOfMaxDuration=true");
            Assert.DoesNotContain("I/TTS:", silent.Err);
        }
    }
}
