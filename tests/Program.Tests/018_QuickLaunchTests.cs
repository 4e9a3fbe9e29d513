/*
 * Tests of the quick-launch overlay program. The launch request is given as key=value arguments,
 * and the input script carries remote keys, waits, "set" changes, events, app control launches,
 * pause/resume and locale changes. Each run's log on standard error and final view tree on
 * standard output are checked. Runs that need AI hints first feed Settle so the hints read on a
 * worker thread can arrive, and SettingHint supplies one context-aware setting hint the settings
 * service can apply. The exit timer tests rely on the overlay hiding ten seconds after focus
 * leaves the gadget, unless a key restarts the count.
 */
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
        /// <summary>
        /// Folder name of the program under test; Assembly is its assembly name, passed on every
        /// start.
        /// </summary>
        private const string Part = "018_QuickLaunch";
        private const string Assembly = "QuickLaunch";

        /// <summary>
        /// Lets the hints that the program reads on a worker thread arrive: each short wait also gives
        /// the loop a moment of real time for the work to come back (up to about a second in all).
        /// </summary>
        internal static readonly string Settle = string.Concat(System.Linq.Enumerable.Repeat("wait 0.1\n", 50));

        /// <summary>
        /// With no arguments the run is a plain launch with default settings and an empty key
        /// script.
        /// </summary>
        private static ProgramRun Run(string input = "", IDictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start(Part, Assembly, args, input, settings);
        }

        [Fact]
        public void StartBuildsTheOverlayWithAppsGadgetAndHints()
        {
            // A default start builds the window, the layout, the hint list and the first gadget,
            // creates the exit timer and logs the launch event with show=1.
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
            // A preload request returns before the usual app control handling, so the
            // "OnAppControlReceived --" line never appears.
            var run = Run("", null, "launch_type=preload");

            Assert.Contains("IsQLPreloading : True", run.Err);
            Assert.Contains("E/QuickLaunchApp: Preloading\n", run.Err);
            Assert.DoesNotContain("OnAppControlReceived --", run.Err);
        }

        [Fact]
        public void BixbyResultOutsideTheVoiceWindowOnlyHides()
        {
            // An empty JSON result is not hint data, so the overlay only hides and no hint
            // selection event is logged.
            var run = Run("", null, "bixbyresult={}");

            Assert.Contains(" not hint data", run.Err);
            Assert.Contains("E/QuickLaunchApp: BixbyResult\n", run.Err);
            Assert.DoesNotContain("SELECT_HINT EV004", run.Err);
        }

        [Fact]
        public void LaunchFocusAppOpensOnItsGadget()
        {
            // The named app's gadget is shown with focus (True) and becomes the visible gadget.
            var run = Run("", null, "launch_focus_app=ControlUI");

            Assert.Contains("ShowGadget ControlUI, True", run.Err);
            Assert.Contains("Focus to gadget org.tizen.appfw.gadget.VirtualRemoteControlNUIGadget", run.Err);
            Assert.Contains("View name=\"VirtualRemoteControlNUIGadget.VirtualRemoteControlNUIGadget\" shown", run.Out);
        }

        [Fact]
        public void GadgetUnloadRequestUnloadsTheGadget()
        {
            // An unload request removes and unloads the named gadget, and it skips the usual app
            // control handling.
            var run = Run("", null, "gadget_unload=org.tizen.appfw.gadget.SmartThingsNUIGadget");

            Assert.Contains("UnLoad  -> remove & unload org.tizen.appfw.gadget.SmartThingsNUIGadget", run.Err);
            Assert.Contains("I/GADGET: unload org.tizen.appfw.gadget.SmartThingsNUIGadget", run.Err);
            Assert.DoesNotContain("OnAppControlReceived --", run.Err);
        }

        [Fact]
        public void BackKeyHidesTheOverlay()
        {
            // Back hides the window, both as an app exit and through the main layout.
            var run = Run("XF86Back\nwait 1\n");

            Assert.Contains("HideApp, exit reason : RemoteKey, exit app : True", run.Err);
            Assert.Contains("[mainLayout] Hide Window", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void MoreKeyCyclesTheAppsAndTheirGadgets()
        {
            // More moves the index to the next app and focuses its gadget; the window stays shown.
            var run = Run("XF86More\n");

            Assert.Contains("UpdateIndex", run.Err);
            Assert.Contains("Focus to gadget org.tizen.appfw.gadget.VirtualRemoteControlNUIGadget", run.Err);
            Assert.Contains("View name=\"VirtualRemoteControlNUIGadget.VirtualRemoteControlNUIGadget\" shown", run.Out);
            Assert.StartsWith("Window shown", run.Out);
        }

        [Fact]
        public void ChannelKeyHidesOnlyOverLiveTv()
        {
            // The two runs differ only in the full-screen app: the channel key hides the overlay
            // over the live TV viewer and does nothing over other apps.
            var overApp = Run("XF86RaiseChannel\nwait 1\n");
            var overTv = Run("XF86RaiseChannel\nwait 1\n", new Dictionary<string, string> { ["memory/appfw/current_fullscreen_appid"] = "org.tizen.tv-viewer" });

            Assert.StartsWith("Window shown", overApp.Out);
            Assert.Contains("HideApp, exit reason : ChannelKey", overTv.Err);
            Assert.StartsWith("Window hidden", overTv.Out);
        }

        [Fact]
        public void FocusMovesFromGadgetToAppsAndTheFocusedAppShowsItsGadget()
        {
            // Focus starts on the gadget. Down moves it to the apps row and Left to the number pad
            // app, whose gadget replaces the quick settings one without taking focus (False). The
            // focused button then uses its focused icon.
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
            // With these two settings, a second Left from the apps row reaches the Color entry.
            // Return then launches the function OSD with type=color and logs a 2-depth app event.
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
            // Down moves focus into the apps row. Return on the focused app sends focus back to
            // its gadget; the check searches only after the Down log line.
            var run = Run("Down\nReturn\n");

            Assert.Contains("currentFocus : Gadget", run.Err.Substring(run.Err.IndexOf("OnKeyEvent Down")));
            Assert.Contains(";2depth_app=QuickSettings}", run.Err);
        }

        [Fact]
        public void ExitTimerHidesTheOverlayAfterTenSeconds()
        {
            // The exit timer runs once Down moves focus off the gadget. After 9 seconds the window
            // is still shown and after 11 it is hidden, so the limit is between the two.
            var early = Run("Down\nwait 9\n");
            var late = Run("Down\nwait 11\n");

            Assert.StartsWith("Window shown", early.Out);
            Assert.Contains("HideApp, exit reason : ExitTimer", late.Err);
            Assert.StartsWith("Window hidden", late.Out);
        }

        [Fact]
        public void AnyOtherKeyRestartsTheExitTimer()
        {
            // The key "1" at 8 seconds restarts the timer; the second 8-second wait stays under
            // the limit, so no tick fires even though 16 seconds pass in all.
            var run = Run("Down\nwait 8\n1\nwait 8\n");

            Assert.Contains("OnRootKeyEvent 1", run.Err);
            Assert.DoesNotContain("OnExitTImerTick", run.Err);
            Assert.StartsWith("Window shown", run.Out);
        }

        [Fact]
        public void ExitTimerStaysStoppedWhileTheGadgetHasFocus()
        {
            // Without a key, focus stays on the gadget, so even 30 seconds produce no timer tick.
            var run = Run("wait 30\n");

            Assert.DoesNotContain("OnExitTImerTick", run.Err);
            Assert.StartsWith("Window shown", run.Out);
        }

        /// <summary>AI hints on, a context-aware setting hint "picture mode 1" that the settings service offers.</summary>
        private static Dictionary<string, string> SettingHint() => new Dictionary<string, string>
        {
            ["systeminfo/com.quavilor/featureconf/quicklaunch.aihint_support"] = "true",
            ["db/context-aware-service/setting_hintlist"] = "{\"settings\":{\"app\":[\"picturemode-1\"]}}",
            ["settings/picturemode"] = "0",
            ["settings/picture/enable"] = "true",
            ["settings/picturemode/enable"] = "true",
            ["settings/picturemode/visible"] = "true",
            ["settings/picturemode/1/enable"] = "true",
            ["settings/picturemode/1/visible"] = "true",
        };

        [Fact]
        public void HintsComeFromTheContextAwareServiceAndDefaults()
        {
            // Settle lets the hints arrive: the picture mode hint from the context-aware service
            // plus two default guide hints, in the mode with apps, gadget and hints, and a display
            // event is logged.
            var run = Run(Settle, SettingHint());

            Assert.Contains("TextBox text=\"TV_SID_PICTURE_MODE_DYNAMIC\" shown", run.Out);
            Assert.Contains("TextBox text=\"COM_SID_SETTINGS_CDAUG_USER_GUIDE\" shown", run.Out);
            Assert.Contains("TextBox text=\"COM_CONNECTION_GUIDE\" shown", run.Out);
            Assert.Contains("ShowingMode : Apps_Gadget_AIHint", run.Err);
            Assert.Contains("DISPLAY_HINT EV003", run.Err);
        }

        [Fact]
        public void SettingHintClickSetsTheValueAndShowsTheToast()
        {
            // Up moves from the gadget to the hint row and Return picks hint 0. That sets
            // picturemode to 1, records the selected item, shows a three-second toast and hides
            // the overlay.
            var run = Run(Settle + "Up\nReturn\nwait 1\n", SettingHint());

            Assert.Contains("SELECT_HINT EV004 {session_id=", run.Err);
            Assert.Contains(";selected_hint=picturemode-1;hint_position=0;", run.Err);
            Assert.Contains("I/DEVICE: set settings/picturemode=1", run.Err);
            Assert.Contains("I/DEVICE: set caf/selected_item={\"app\":\"QuickLaunch\",\"key\":\"picturemode\",\"value\":\"1\"}", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.alert-syspopup operation=http://tizen.org/appcontrol/operation/default extra={type=toast, text=TV_SID_QLAUNCH_CEJAN_SETTING_COMPLETE, timeout=3000", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void AppsOfTheAppListGetNoSourceHint()
        {
            var settings = SettingHint();
            // When the full-screen app is one the app list knows, the default hints are not
            // offered: the setting hint stays and the connection guide hint is gone.
            settings["memory/appfw/current_fullscreen_appid"] = "org.tizen.netflix-app";
            var run = Run(Settle, settings);

            Assert.Contains("Do not service default", run.Err);
            Assert.Contains("TextBox text=\"TV_SID_PICTURE_MODE_DYNAMIC\" shown", run.Out);
            Assert.DoesNotContain("COM_CONNECTION_GUIDE", run.Out);
        }

        [Fact]
        public void HighContrastUsesTheAccessiblePlates()
        {
            // High contrast swaps the plate images for the accessible SVG versions.
            var run = Run("", new Dictionary<string, string> { ["db/menu/system/accessibility/highcontrast"] = "1" });

            Assert.Contains("quicklaunch_button_plate_acc_unfocused.svg", run.Out);
            Assert.DoesNotContain("quicklaunch_button_plate_unfocused.png", run.Out);
        }

        [Fact]
        public void FocusedAppIsSpokenWhenTheScreenReaderIsOn()
        {
            // Same keys in both runs; only with TTS on is the focused button spoken, as its role
            // text followed by its label.
            var off = Run("Down\nLeft\n");
            var on = Run("Down\nLeft\n", new Dictionary<string, string> { ["db/setting/accessibility/tts"] = "true" });

            Assert.DoesNotContain("I/TTS: speak", off.Err);
            Assert.Contains("I/TTS: speak COM_SID_MIX_BUTTON TV_SID_CONTROL_CBSEP_NUMBER_PAD", on.Err);
        }

        [Fact]
        public void GadgetUiChangeEventHidesHintsAndAppsList()
        {
            // The event line carries the gadget's name and hide requests for the hints and the
            // apps. Settle comes first so the hints already exist when they are hidden.
            var run = Run(Settle + "event event.com.quavilor.tv.quicklaunch.UIChangeEvent gadget_name=QuickSettings aihint=hide apps=hide\nwait 1\n");

            Assert.Contains("caller gadget : QuickSettings, aihint : hide, apps : hide", run.Err);
            Assert.Contains("AppsListLayout name=\"AppsListLayout\" hidden", run.Out);
            Assert.Contains("BottomPaddingLayout hidden", run.Out);
            Assert.Contains("ShowingMode : Gadget,", run.Err);
        }

        [Fact]
        public void LocaleChangeExits()
        {
            // A locale change exits the app, so the 11-second wait that follows produces no exit
            // timer tick.
            var run = Run("locale ko_KR\nwait 11\n");

            Assert.Contains("OnLocaleChanged ko_KR", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.DoesNotContain("OnExitTImerTick", run.Err);
        }

        [Fact]
        public void PauseTearsDownAndResumeShowsAgain()
        {
            // IndexOf for resume starts at the pause position, so only a resume after the pause
            // counts. The pause logs show=0 between the two lines and the resume logs show=1 after
            // them.
            var run = Run("pause\nresume\n");

            int pause = run.Err.IndexOf("E/QuickLaunchApp: OnPause");
            int resume = run.Err.IndexOf("E/QuickLaunchApp: OnResume", pause);
            Assert.True(pause > 0 && resume > pause);
            Assert.Contains(";show=0;", run.Err.Substring(pause, resume - pause));
            Assert.Contains(";show=1;", run.Err.Substring(resume));
            Assert.StartsWith("Window shown", run.Out);
        }

        [Fact]
        public void PowerSuspendHidesTheOverlayAtOnce()
        {
            // Power suspend hides at once, without the main layout's own hide step.
            var run = Run("set deviced/power_state=SUSPEND\n");

            Assert.Contains("HideApp, exit reason : PowerOff, exit app : True", run.Err);
            Assert.DoesNotContain("[mainLayout] Hide Window", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void FullScreenAppChangePausesTheOverlay()
        {
            // A change of full-screen app pauses the overlay, which hides it with the SelfPause
            // reason.
            var run = Run("set memory/appfw/current_fullscreen_appid=org.tizen.tv-viewer\n");

            Assert.Contains("Full Screen App is changed. So pause QuickLaunch.", run.Err);
            Assert.Contains("HideApp, exit reason : SelfPause, exit app : True", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void RotationHidesTheOverlay()
        {
            // The rotation sensor flag is set and a pause/resume runs before the rotation change.
            // The log must report sensor support as True, and the rotation then hides the overlay.
            var run = Run("set systeminfo/auto_rotation_sensor=true\npause\nresume\nset sensor/rotation=Degree_90\nwait 1\n");

            Assert.Contains("sensorSupport True", run.Err);
            Assert.Contains("HideApp, exit reason : Rotation, exit app : True", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void NudgeButtonFromTheAlertPopupGoesToTheSmartThingsGadget()
        {
            // An app control from the alert popup with button=0 counts as a nudge button click and
            // is passed on to that gadget as button=nudge_popup.
            var run = Run("launch caller=org.tizen.alert-syspopup button=0\n");

            Assert.Contains("IsNudgePopupButtonClicked : True", run.Err);
            Assert.Contains("I/GADGET: appcontrol org.tizen.appfw.gadget.SmartThingsNUIGadget extra={button=nudge_popup}", run.Err);
        }

        [Fact]
        public void SmartThingsResultIsShownAsAToast()
        {
            // A result from the client service shows its ResultText as a three-second toast.
            var run = Run("launch caller=com.quavilor.tv.vd-sc-client-service ResultText=Lamp_on\n");

            Assert.Contains("IsSTResult : True", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.alert-syspopup operation=http://tizen.org/appcontrol/operation/default extra={type=toast, text=Lamp_on, timeout=3000", run.Err);
        }

        [Fact]
        public void ChannelHintClickTunesTheTvViewer()
        {
            // The channel hint names service 101 as channel 7. Clicking it launches the TV viewer
            // at major 7 and minor 0, and hides with the ClickHint reason.
            var settings = new Dictionary<string, string>
            {
                ["systeminfo/com.quavilor/featureconf/quicklaunch.aihint_support"] = "true",
                ["memory/appfw/current_fullscreen_appid"] = "org.tizen.tv-viewer",
                ["db/context-aware-service/channel_hintlist"] = "{\"channels\":{\"livetv\":[{\"service_id\":\"101\",\"ch_number\":\"7\",\"ch_name\":\"News\"}]}}",
                ["tvservice/service/101/name"] = "News 24",
            };
            var run = Run(Settle + "Up\nReturn\nwait 1\n", settings);

            Assert.Contains("I/APPCONTROL: launch app=org.tizen.tv-viewer operation=http://tizen.org/appcontrol/operation/default extra={major=7, minor=0}", run.Err);
            Assert.Contains("HideApp, exit reason : ClickHint", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void SmartThingsHintClickAsksTheClientServiceAndShowsLoading()
        {
            // All three feature flags are on, and the client service's hint list has one hint with
            // a display name. Down and Right focus that app, and Up twice reaches its hint. Return
            // sends ExecuteSTAIHint with the hint's key and shows a loading mark right under the
            // hint text.
            var settings = new Dictionary<string, string>
            {
                ["systeminfo/com.quavilor/featureconf/quicklaunch.aihint_support"] = "true",
                ["systeminfo/com.quavilor/featureconf/digitalbutler.support"] = "true",
                ["systeminfo/com.quavilor/featureconf/quicklaunch.smartthings_support"] = "true",
                ["memory/vdscclient/ai_hint"] = "{\"aiHintList\":[\"lamp-1\"],\"lamp-1\":{\"displayName\":\"Desk lamp\"}}",
            };
            var run = Run(Settle + "Down\nRight\nwait 1\nUp\nUp\nReturn\nwait 1\n", settings);

            Assert.Contains(";selected_hint=Desk lamp;hint_position=0;context=:app;focused_app=SmartThings;", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.vd-sc-client-service operation=http://tizen.org/appcontrol/operation/default extra={EventType=ExecuteSTAIHint, HintType=lamp-1}", run.Err);
            Assert.Contains("TextBox text=\"Desk lamp\" shown\n                    Loading shown", run.Out);
        }

        [Fact]
        public void DefaultHintClickLaunchesItsGuideApp()
        {
            // From the gadget, Up then two Rights reach hint position 2, the connection guide
            // default hint, and Return launches its guide app.
            var run = Run(Settle + "Up\nRight\nRight\nReturn\nwait 1\n", SettingHint());

            Assert.Contains(";selected_hint=org.tizen.connection-guide-app;hint_position=2;", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.connection-guide-app", run.Err);
        }
    }
}
