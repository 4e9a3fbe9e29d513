/*
 * Drives MultiControlApp from its start with a launch mode given as arguments, settings built by
 * Ready, and a script of input lines. Beside keys and waits, the script uses "mcf peer ..." lines
 * that make another device connect, wait to be found, send JSON messages, raw input packets in hex
 * or files, plus "set" lines that change settings during the run. Checks read Err, where each
 * "I/MCF: peer received ..." line shows what the app sent to that device, and Out, the view trace.
 * The class shares the MultiControlShare collection, so its tests never overlap the program's
 * clearing of the shared folders. StartupHook, loaded into the program through
 * DOTNET_STARTUP_HOOKS, adds the "idle" and "sleep" commands the timing tests need.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MultiControlApp.MCF;
using Tizen.Applications;
using Xunit;

namespace Program.Tests
{
    /// <summary>MultiControlApp's jobs, each from the program's start (a launch request and keys). The program
    /// empties its shared folders (share/MultiControl/*) at each start, so these run one at a time.</summary>
    [Collection("MultiControlShare")]
    public class MultiControlAppTests
    {
        /// <summary>Removes a file the test made, if it is there (the folder may be gone).</summary>
        private static void Remove(string file)
        {
            // Exists is false when the file or its folder is gone, and the delete is then skipped.
            if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
        }

        private static ProgramRun Run(string input, Dictionary<string, string> settings, params string[] args)
        {
            // Unlike the search tests, settings must always be given here; Ready supplies them.
            return ProgramRun.Start("020_MultiControlApp", "MultiControlApp", args, input, settings);
        }

        /// <summary>Wi-Fi on and connected, signed in, a device that may be host.</summary>
        private static Dictionary<string, string> Ready(params string[] more)
        {
            // These base values pass the app's preconditions. The tests turn single keys off
            // through the extra pairs, for example "db/wifi/enabled=0".
            var settings = new Dictionary<string, string>
            {
                ["db/wifi/enabled"] = "1",
                ["wifi/activated"] = "true",
                ["wifi/connection_state"] = "Connected",
                ["sso/login_status"] = "1",
                ["bluetooth/enabled"] = "true",
                ["systeminfo/com.quavilor/featureconf/multi_control.support_hostmode"] = "true",
            };
            // Each pair is split at its first '=': "tvservice/source=HDMI1" gives the key
            // tvservice/source and the value HDMI1, and any later '=' stays in the value. A pair
            // without '=' gives an index of -1, and Substring then throws.
            foreach (string pair in more)
            {
                int eq = pair.IndexOf('=');
                // Assigning by key overrides a base value rather than adding a second one.
                settings[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            return settings;
        }

        [Fact]
        public void ConfigurationLaunchShowsTheHostScreenAndReplies()
        {
            // Empty input, so the run only shows the host screen, replies to the launch and goes
            // to the background.
            var run = Run("", Ready(), "mode=CONFIGURATION", "caller=com.example.tv.mcservice");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("Launch Type : CONFIGURATION", run.Err);
            Assert.Contains("TextTileSingleLine name=\"FirstSwitch\" text=\"COM_SID_MC_CDNOV_MULTI_CONTROL [ ]\" shown", run.Out);
            Assert.Contains("Layout name=\"skincontainer\" shown", run.Out);
            Assert.Contains("I/APPCONTROL: reply Succeeded extra={ReplyKey=MCAppLaunchSuccess}", run.Err);
        }

        [Fact]
        public void ConfigurationLaunchWithWifiOffShowsAToastOnly()
        {
            // With Wi-Fi off the preconditions fail: only the toast is shown, and the switch tile
            // never appears.
            var run = Run("", Ready("db/wifi/enabled=0"), "mode=CONFIGURATION");
            Assert.Contains("PopupToast name=\"EdenToast\" text=\" | COM_SID_MC_CDNOV_TO_SET_UP_THIS_FEATURE_TURN_ON_WI_FI\" shown", run.Out);
            Assert.Contains("MultiControl PreConditions FAIL", run.Err);
            Assert.DoesNotContain("FirstSwitch", run.Out);
        }

        [Fact]
        public void ConfigurationLaunchWhileAPcIsTheSourceShowsAToastOnly()
        {
            // The current source is HDMI1, and the single source-list entry is named PC.
            // Configuration is then refused with a toast.
            var run = Run("", Ready("tvservice/source=HDMI1", "sourcelist/count=1", "sourcelist/0/sourceType=3", "sourcelist/0/editName=PC"), "mode=CONFIGURATION");
            Assert.Contains("text=\" | TV_SID_MC_CEJUL_MULTI_CONTROL_CAN_T_BE_SET_UP_WHEN_A_PC_IS_THE_CURRENT_SCREEN\" shown", run.Out);
            Assert.DoesNotContain("FirstSwitch", run.Out);
        }

        [Fact]
        public void SourceChangedToPcTurnsMultiControlOff()
        {
            // This launch only writes the enable key as 0 and never shows the window, so Out
            // begins with the hide.
            var run = Run("", Ready("db/multicontrol/enable=1"), "mode=SOURCE_CHANGED_PC");
            Assert.Contains("Source Changed [PC] - Setting MC Disable", run.Err);
            Assert.Contains("I/DEVICE: set db/multicontrol/enable=0", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void EndOfTheRunRemovesTheScreensAndShutsTheFrameworkDown()
        {
            var run = Run("", Ready(), "mode=CONFIGURATION");
            // Everything checked below must happen after the app goes to the background.
            string afterPause = run.Err.Substring(run.Err.IndexOf("Application is going into Background"));
            Assert.Contains("RemoveAllLayers", afterPause);
            // Multi Control is off, so the pause exits the app.
            Assert.Contains("I/APPLICATION: Exit", afterPause);
            // The state key is reset to 0 and the framework is shut down during that same exit.
            Assert.Contains("I/DEVICE: set memory/mcf/multicontrol_state=0", afterPause);
            Assert.Contains("I/MCF: deinitialize", afterPause);
        }

        [Fact]
        public void SwitchingMultiControlOnBringsTheFrameworkUpAndScans()
        {
            // Return toggles the focused FirstSwitch on, and the wait leaves time for the
            // framework to come up.
            var run = Run("Return\nwait 2\n", Ready(), "mode=CONFIGURATION");
            Assert.Contains("============= 1. Initialize MCF [PASS] =============", run.Err);
            Assert.Contains("============= 2. Register the service [PASS] =============", run.Err);
            // Discovery and advertising are searched for only after the enable key is written as
            // 1.
            string afterSwitch = run.Err.Substring(run.Err.IndexOf("I/DEVICE: set db/multicontrol/enable=1"));
            Assert.Contains("I/MCF: start discovery", afterSwitch);
            Assert.Contains("Advertisement is switched ON", afterSwitch);
            Assert.Contains("Switch text=\"on\" shown", run.Out);
        }

        [Fact]
        public void GuestScreenSwitchWritesTheEnableKey()
        {
            // On the guest screen, Up reaches the switch and Return turns it on. The key write and
            // the spoken "on" both follow.
            var run = Run("Up\nReturn\n", Ready(), "mode=GUESTVIEW", "caller=com.example.tv.mcservice");
            Assert.Contains("TextTileSingleLine name=\"SwitchGuest\"", run.Out);
            Assert.Contains("Switch text=\"on\" shown", run.Out);
            Assert.Contains("I/DEVICE: set db/multicontrol/enable=1", run.Err);
            Assert.Contains("I/TTS: COM_SID_MC_CDNOV_MULTI_CONTROL, SID_ON_KR_VOICE", run.Err);
        }

        [Fact]
        public void GuestScreenProfileButtonOpensTheAccountViewAndComesBack()
        {
            // Two Ups reach the profile button, whose focus is read out as the login id. That
            // spoken line is where the search below starts.
            var run = Run("Up\nUp\nReturn\nwait 1\n", Ready("sso/login_id=me@example.com"), "mode=GUESTVIEW");
            string afterPress = run.Err.Substring(run.Err.IndexOf("I/TTS: me@example.com"));
            Assert.Contains("I/APPCONTROL: launch sign-in account view caller=com.example.tv.MultiControlApp", afterPress);
            Assert.Contains("Return back to guest", afterPress);
            Assert.Contains("Create Guest View", afterPress);
            Assert.Contains("Tooltip text=\"me@example.com\" shown", run.Out);
            Assert.Contains("TextTileSingleLine name=\"SwitchGuest\"", run.Out);
        }

        /// <summary>Another device (the framework stand-in's peer) connects to the TV and, once connected,
        /// sends the given lines ("send JSON" or "input HEX").</summary>
        private static ProgramRun RunWithPeer(Dictionary<string, string> settings, params string[] peerLines)
        {
            // Wait, connect, then let the connection settle before the device's lines are sent.
            // Each line is prefixed, so "send {...}" becomes "mcf peer send {...}", and a last
            // wait lets the app handle them.
            string script = "wait 1\nmcf peer connect\nwait 2\n";
            foreach (string line in peerLines) script += "mcf peer " + line + "\n";
            return Run(script + "wait 2\n", settings);
        }

        [Fact]
        public void APeerConnectionRequestIsAcceptedAndTheTvBecomesGuest()
        {
            // With Multi Control enabled the request is accepted, the state key becomes 2, and the
            // app sends its device information to the peer.
            var run = RunWithPeer(Ready("db/multicontrol/enable=1"));
            Assert.Contains(" Session connection request from  :02:00:00:00:00:02", run.Err);
            Assert.Contains("I/MCF: accept connection 02:00:00:00:00:01 <- 02:00:00:00:00:02", run.Err);
            Assert.Contains("I/MCF: peer status 02:00:00:00:00:01 connected", run.Err);
            Assert.Contains("I/DEVICE: set memory/mcf/multicontrol_state=2", run.Err);
            Assert.Contains("I/MCF: peer received {\"MSG\":\"DEVICE_INFORMATION\"", run.Err);
        }

        [Fact]
        public void AConnectionRequestWhileMultiControlIsOffGetsNoAnswer()
        {
            // With the enable key 0 the request is logged and refused, and no accept is ever sent.
            var run = RunWithPeer(Ready("db/multicontrol/enable=0"));
            Assert.Contains(" Session connection request from  :02:00:00:00:00:02", run.Err);
            Assert.Contains("E/MULTI_CONTROL.App: MC disable", run.Err);
            Assert.DoesNotContain("I/MCF: accept connection", run.Err);
        }

        [Fact]
        public void SessionMessagesAreRoutedAndInputPacketsReachTheVirtualMouseAndKeyboard()
        {
            // A focus change to device 1 makes this TV the guest. The first hex packet is checked
            // through the virtual mouse log, and the second through the key log.
            var run = RunWithPeer(Ready("db/multicontrol/enable=1"),
                "send {\"MSG\":\"FOCUS_DEVICE_CHANGED\",\"PARAM\":{\"TARGET\":\"1\",\"X\":100,\"Y\":200,\"SEQ\":1},\"FROM\":\"2\"}",
                "input 4D000AFFEC05",
                "input 4B00001E");
            Assert.Contains("I am GUEST, msg : FOCUS_DEVICE_CHANGED, from : 2", run.Err);
            // A move of (10, -20) is scaled by 1.5 on the receiving side.
            Assert.Contains("I/VIRTUALMOUSE: move 15 -30", run.Err);
            Assert.Contains("K : key = 30, type = KeyDown", run.Err);
            Assert.Contains("I/VIRTUALKEY: key", run.Err);
        }

        [Fact]
        public void AClipboardFromThePeerIsSetOnTheTv()
        {
            // A text clipboard from the peer is set as text on the TV.
            var run = RunWithPeer(Ready("db/multicontrol/enable=1"),
                "send {\"MSG\":\"CLIPBOARD_SYNC\",\"PARAM\":{\"TYPE\":\"Text\",\"CLIP\":\"hello from the peer\"},\"FROM\":\"2\"}");
            Assert.Contains("I am GUEST, msg : CLIPBOARD_SYNC, from : 2", run.Err);
            Assert.Contains("I/CLIPBOARD: set Text hello from the peer", run.Err);
        }

        [Fact]
        public void AClipboardWithTwoFilesRequestsEachFileOnce()
        {
            // Two files in one image clipboard, each of which must be requested from the peer
            // exactly once.
            var run = RunWithPeer(Ready("db/multicontrol/enable=1"),
                "send {\"MSG\":\"CLIPBOARD_SYNC\",\"PARAM\":{\"TYPE\":\"Image\",\"CLIP\":\"<img>\",\"FILES\":[{\"NAME\":\"a\",\"PATH\":\"/x/a.png\",\"SIZE\":10},{\"NAME\":\"b\",\"PATH\":\"/x/b.png\",\"SIZE\":10}]},\"FROM\":\"2\"}");
            // The prefix stops just before the NAME value, so adding a" or b" matches the request
            // for one file only.
            string request = "I/MCF: peer received {\"MSG\":\"REQUEST_FILE\",\"PARAM\":{\"FILES\":[{\"IsCompleted\":false,\"IsFailed\":false,\"NAME\":\"";
            // Split returns one part more than the number of matches, so 2 parts means exactly one
            // request for that file.
            Assert.Equal(2, run.Err.Split(request + "a\"").Length);
            Assert.Equal(2, run.Err.Split(request + "b\"").Length);
        }

        [Fact]
        public void AnAliveCheckFromThePeerIsAcknowledged()
        {
            // The acknowledgement goes back with FROM set to 1, this TV's id.
            var run = RunWithPeer(Ready("db/multicontrol/enable=1"), "send {\"MSG\":\"MSG_ALIVE_CHECK\",\"PARAM\":{},\"FROM\":\"2\"}");
            Assert.Contains("I am GUEST, msg : MSG_ALIVE_CHECK, from : 2", run.Err);
            Assert.Contains("I/MCF: peer received {\"MSG\":\"MSG_ACK_ALIVE_CHECK\",\"PARAM\":{},\"FROM\":\"1\"}", run.Err);
        }

        [Fact]
        public void APcOnAnotherAccessPointAsksTheTvToSwitchAndTheSwitchButtonAgrees()
        {
            // "mcf peer wait" makes the device wait to be found, and "simple" sends the ask
            // message by that path. Return presses the focused popup button, index 0, and the
            // reply goes back the same way.
            var run = Run("wait 1\nmcf peer wait\nwait 2\nmcf peer simple {\"MSG\":\"AP_SWITCHING_ASK\",\"PARAM\":{\"AP_SWITCHING\":{\"DEVICETYPE\":4,\"SWITCH\":1}},\"FROM\":\"2\"}\nwait 1\nReturn\nwait 1\n",
                Ready("db/multicontrol/enable=1"));
            Assert.Contains("AP_SWITCHING_ASK received: 4 1", run.Err);
            Assert.Contains("WifiTypeSelectPopup IsShowing : False", run.Err);
            Assert.Contains("Clicked index : 0", run.Err);
            Assert.Contains("I/MCF: peer received simple {\"MSG\":\"AP_SWITCHING_REPLY\",\"PARAM\":{\"AP_SWITCHING\":{\"DEVICETYPE\":1,\"SWITCH\":1}},\"FROM\":\"1\"}", run.Err);
        }

        [Fact]
        public void AGuestWhoseHostDoesNotAcknowledgeTheAliveCheckDisconnectsWhileTheHeartbeatTicks()
        {
            // Points the runtime at this test assembly, so StartupHook.Initialize runs inside the
            // program and the script gains its "idle" and "sleep" commands.
            var hook = new Dictionary<string, string> { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location };
            // The host's last message starts the idle count (shortened to 1 s); then it falls silent.
            var run = ProgramRun.Start("020_MultiControlApp", "MultiControlApp", new string[0],
                "wait 1\nmcf peer connect\nwait 2\nidle 1000\nmcf peer send {\"MSG\":\"FOCUS_DEVICE_CHANGED\",\"PARAM\":{\"TARGET\":\"1\",\"X\":100,\"Y\":200,\"SEQ\":1},\"FROM\":\"2\"}\nsleep 9\nwait 1\n",
                Ready("db/multicontrol/enable=1"), environment: hook);
            // "interval : 1000" is logged when the idle command takes effect, and the alive check
            // and disconnect are searched for only after it.
            string afterIdle = run.Err.Substring(run.Err.IndexOf("interval : 1000"));
            Assert.Contains("I/MCF: peer received {\"MSG\":\"MSG_ALIVE_CHECK\",\"PARAM\":{},\"FROM\":\"1\"}", afterIdle);
            // No ACK within 5 s: the TV ends the connection.
            Assert.Contains("McfAgent try to disconnect 2", afterIdle);
            Assert.Contains("I/MCF: disconnect 02:00:00:00:00:01 - 02:00:00:00:00:02", afterIdle);
            // This line must appear somewhere in the run's log.
            Assert.Contains("[running] 1.0.0.0", run.Err);
        }

        [Fact]
        public void AFrameworkNotRunningAtStartIsInitializedByTheRetry()
        {
            // mcf/up_after=1 keeps the framework down for the run's first second, and the hook's
            // "sleep 4" lets the 3-second retry happen.
            var hook = new Dictionary<string, string> { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location };
            // The framework runs from a second into the run: the start's init fails, the retry 3 s later passes.
            var run = ProgramRun.Start("020_MultiControlApp", "MultiControlApp", new string[0], "wait 2\nsleep 4\nwait 1\n",
                Ready("db/multicontrol/enable=1", "mcf/up_after=1"), environment: hook);
            // The whole log is the failure message, so a failed run shows what happened.
            int failed = run.Err.IndexOf("ex = IOError");
            Assert.True(failed > 0, run.Err);
            // The passing init must be logged after the failed one.
            Assert.Contains("============= 1. Initialize MCF [PASS] =============", run.Err.Substring(failed));
        }

        [Fact]
        public void AnAcknowledgedAliveCheckKeepsTheConnection()
        {
            var hook = new Dictionary<string, string> { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location };
            // The acknowledgement comes 1.5 s after the peer's last message, within the 5 s the
            // app waits, so the connection stays.
            var run = ProgramRun.Start("020_MultiControlApp", "MultiControlApp", new string[0],
                "wait 1\nmcf peer connect\nwait 2\nidle 1000\nmcf peer send {\"MSG\":\"FOCUS_DEVICE_CHANGED\",\"PARAM\":{\"TARGET\":\"1\",\"X\":100,\"Y\":200,\"SEQ\":1},\"FROM\":\"2\"}\nsleep 1.5\n"
                + "mcf peer send {\"MSG\":\"MSG_ACK_ALIVE_CHECK\",\"PARAM\":{},\"FROM\":\"2\"}\nwait 1\n",
                Ready("db/multicontrol/enable=1"), environment: hook);
            Assert.Contains("I/MCF: peer received {\"MSG\":\"MSG_ALIVE_CHECK\"", run.Err);
            // The app treats the acknowledgement as its own, and no disconnect is attempted.
            Assert.Contains("ACK is mine. 2", run.Err);
            Assert.DoesNotContain("McfAgent try to disconnect", run.Err);
        }

        /// <summary>The host screen with a tablet (the framework stand-in's peer) waiting to be connected to.</summary>
        private static Dictionary<string, string> HostWithTablet() =>
            Ready("db/multicontrol/enable=1", "mcf/device1/type=2", "mcf/device1/name=Galaxy Tab");

        /// <summary>
        /// The tablet's device information: one 2560 x 1600 display with protocol 1.7 and its
        /// feature flags. It is sent only after the host has connected to the tablet.
        /// </summary>
        private const string TabletInformation = "send {\"MSG\":\"DEVICE_INFORMATION\",\"PARAM\":{\"DEVICE_LIST\":[{\"DEVICE_ID\":\"2\",\"DEVICE_TYPE\":3,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":2560,\"BOTTOM\":1600,\"ROTATION\":\"0\"}],\"MC_VERSION_LIST\":[{\"DEVICE_ID\":\"2\",\"PROTOCOL_VERSION\":\"1.7\",\"FEATURES\":{\"FEATURE_INPUT\":1,\"FEATURE_FOCUS_SEQ\":1,\"FEATURE_MULTI_CONNECTION\":1,\"FEATURE_ALIVE_CHECK\":1}}],\"STATUS_LIST\":null},\"FROM\":\"2\"}";

        [Fact]
        public void AFoundDeviceIsListedAndReturnOnItConnectsAsHost()
        {
            // Wait for discovery, then Down to the first listed device and Return to connect. The
            // state key becomes 1, and the tile shows the device as connected.
            var run = Run("wait 1\nmcf peer wait\nwait 3\nDown\nReturn\nwait 2\n", HostWithTablet(), "mode=CONFIGURATION");
            Assert.Contains("I/MCF: request connection 02:00:00:00:00:01 -> 02:00:00:00:00:02", run.Err);
            Assert.Contains("prv TryToBeHost -> cur BecameHost", run.Err);
            Assert.Contains("I/DEVICE: set memory/mcf/multicontrol_state=1", run.Err);
            Assert.Contains("TextTileSingleLine name=\"Item0-0\" text=\"Galaxy Tab [ ]\" shown", run.Out);
            Assert.Contains("TextBox name=\"SubText1\" text=\"COM_SID_CONNECTED\" shown", run.Out);
        }

        [Fact]
        public void TheHostArrangesAGuestAndSendsItTheLayout()
        {
            // Sending TabletInformation after the connection makes the host place the tablet and
            // send the layout back.
            var run = Run("wait 1\nmcf peer wait\nwait 3\nDown\nReturn\nwait 2\nmcf peer " + TabletInformation + "\nwait 3\n", HostWithTablet(), "mode=CONFIGURATION");
            Assert.Contains("I am HOST, msg : DEVICE_INFORMATION, from : 2", run.Err);
            // The tablet goes to the right of the TV (4224 wide).
            Assert.Contains("I/MCF: peer received {\"MSG\":\"DEVICE_LAYOUT_CHANGED\"", run.Err);
            Assert.Contains("{\"DEVICE_ID\":\"2\",\"DEVICE_TYPE\":3,\"DISPLAY_NUMBER\":1,\"LEFT\":4224", run.Err);
        }

        [Fact]
        public void AWallpaperChangeWithNoImageOfTheGuestUpdatesTheOtherDevices()
        {
            // An empty wallpaper list from the guest must not cause an error: the host keeps its
            // own image and shows the tablet with its default image.
            var run = Run("wait 1\nmcf peer wait\nwait 3\nDown\nReturn\nwait 2\nmcf peer " + TabletInformation + "\nwait 3\n"
                + "mcf peer send {\"MSG\":\"WALLPAPER_INFORMATION\",\"PARAM\":{\"WALLPAPER_LIST\":[]},\"FROM\":\"2\"}\nwait 1\n", HostWithTablet(), "mode=CONFIGURATION");
            Assert.Contains("res/images/SM_Wallpaper.jpg AFTER updating", run.Err);
            Assert.DoesNotContain("Error in updateWallpapers", run.Err);
            Assert.Contains("res/images/Tab_Wallpaper.png\" shown", run.Out);
        }

        [Fact]
        public void ADeviceDraggedOnTheHostScreenIsSentOnApplyAndItsLayoutIsReadBackOnTheNextConnection()
        {
            // A tablet id of its own, so the layout file (the device id's) is this test's alone.
            var settings = HostWithTablet();
            // Replace changes every quoted "2", so both the DEVICE_ID and the FROM of the
            // information become "61".
            settings["mcf/device1/id"] = "61";
            string connect = "wait 1\nmcf peer wait\nwait 3\nDown\nReturn\nwait 2\nmcf peer " + TabletInformation.Replace("\"2\"", "\"61\"") + "\nwait 3\n";
            const string tabletOnTheLeft = "\"DEVICE_ID\":\"61\",\"DEVICE_TYPE\":3,\"DISPLAY_NUMBER\":1,\"LEFT\":-2560";
            string layoutFile = "/opt/usr/home/owner/apps_rw/com.example.tv.MultiControlApp/shared/data/DeviceLayout/61.json";
            try
            {
                // Dragging the tablet's image 700 to the left and clicking apply places it at LEFT
                // -2560, on the TV's left. That layout is sent to the tablet and stored in its
                // file.
                var run = Run(connect + "pan Tab_Wallpaper.png -700 0\npointer click I_icon_apply.svg\nwait 1\n", settings, "mode=CONFIGURATION");
                string afterApply = run.Err.Substring(run.Err.IndexOf("Send to : 61"));
                Assert.Contains("I/MCF: peer received {\"MSG\":\"DEVICE_LAYOUT_CHANGED\"", afterApply);
                Assert.Contains(tabletOnTheLeft, afterApply);
                Assert.Contains(tabletOnTheLeft, System.IO.File.ReadAllText(layoutFile));

                // A second run with the same device id reads the stored layout, so the tablet
                // stays on the left instead of taking the default LEFT 4224.
                var next = Run(connect, settings, "mode=CONFIGURATION");
                Assert.Contains(tabletOnTheLeft, next.Err);
                Assert.DoesNotContain("\"DEVICE_ID\":\"61\",\"DEVICE_TYPE\":3,\"DISPLAY_NUMBER\":1,\"LEFT\":4224", next.Err);
            }
            finally
            {
                // Removed in finally, so a later run never starts from this layout.
                Remove(layoutFile);
            }
        }

        [Fact]
        public void TheCursorCrossingIntoTheRightEdgeWindowDrivesTheTabletWithMouseAndKeyboard()
        {
            // Locking the pointer in the right edge window hands the focus to the tablet. The
            // move, key 38 and button press are then sent to it as packets.
            var run = Run("wait 1\nmcf peer wait\nwait 3\nDown\nReturn\nwait 2\nmcf peer " + TabletInformation + "\nwait 3\n"
                + "pointer lock EdgeWin_Right 5 500\npointer move EdgeWin_Right 10 -20\nkeyboard 38\npointer button EdgeWin_Right down\nwait 1\n", HostWithTablet(), "mode=CONFIGURATION");
            Assert.Contains("EdgeWin_Right:LOCK!!!! Pos(5, 500) of View", run.Err);
            // The TV's 1080 lines map onto the tablet's edge from y 776 to 2376.
            Assert.Contains("I/MCF: peer received {\"MSG\":\"FOCUS_DEVICE_CHANGED\",\"PARAM\":{\"TARGET\":\"2\",\"X\":4224,\"Y\":1100,", run.Err);
            Assert.Contains("I/MCF: peer received 4D000DFFE600", run.Err);
            // Key code 38 goes as scan code 30, pressed then released.
            Assert.Contains("I/MCF: peer received 4B00001E", run.Err);
            Assert.Contains("I/MCF: peer received 4B01001E", run.Err);
            // The button press goes as its own packet after the key packets.
            Assert.Contains("I/MCF: peer received 430001", run.Err);
        }

        [Fact]
        public void AFileFromThePeerIsReceivedAndPutOnTheClipboard()
        {
            // A temp file with known content is sent as the peer's file. The assertions give the
            // name the app stores it under.
            string source = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(source, "picture");
            const string received = "/opt/usr/home/owner/share/MultiControl/Clipboard/photo1.jpeg";
            try
            {
                var run = RunWithPeer(Ready("db/multicontrol/enable=1"), "file " + source + " {\"NAME\":\"photo\",\"MIMETYPE\":\"image/jpeg\"}");
                Assert.Contains("File info received: {\"NAME\":\"photo\",\"MIMETYPE\":\"image/jpeg\"}", run.Err);
                Assert.Contains("File status updated: status - Downloading  progress - 0", run.Err);
                Assert.Contains("File status updated: status - Downloaded  progress - 100", run.Err);
                // The received file is put on the clipboard as an image tag that points at its
                // local path.
                Assert.Contains("I/CLIPBOARD: set application/xhtml+xml <img src=\"file://" + received + "\">", run.Err);
                Assert.Equal("picture", System.IO.File.ReadAllText(received));
            }
            finally
            {
                // Both files go in finally. The received one sits in a shared folder that later
                // runs also use.
                Remove(source);
                Remove(received);
            }
        }

        [Fact]
        public void AFileDraggedFromThePeerAndDroppedOnTheTvIsReceivedAndOpenedByThePhotoPlayer()
        {
            string source = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(source, "picture");
            const string received = "/opt/usr/home/owner/share/MultiControl/DragAndDrop/photo1.jpeg";
            try
            {
                // The PC on the TV's left holds the focus on the TV, drags a photo in and releases the button.
                var run = RunWithPeer(Ready("db/multicontrol/enable=1"),
                    "send {\"MSG\":\"DEVICE_LAYOUT_CHANGED\",\"PARAM\":{\"DEVICE_LIST\":[{\"DEVICE_ID\":\"2\",\"DEVICE_TYPE\":4,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":1920,\"BOTTOM\":1080,\"ROTATION\":\"0\"},{\"DEVICE_ID\":\"1\",\"DEVICE_TYPE\":1,\"DISPLAY_NUMBER\":1,\"LEFT\":1920,\"TOP\":0,\"RIGHT\":5760,\"BOTTOM\":2160,\"ROTATION\":\"0\"}],\"MC_VERSION_LIST\":null,\"STATUS_LIST\":null},\"FROM\":\"2\"}",
                    "send {\"MSG\":\"FOCUS_DEVICE_CHANGED\",\"PARAM\":{\"TARGET\":\"1\",\"X\":100,\"Y\":200,\"SEQ\":1},\"FROM\":\"2\"}",
                    "send {\"MSG\":\"DRAG_DROP\",\"PARAM\":{\"TYPE\":\"FILE\",\"DATA\":\"\",\"THUMBNAIL\":\"\",\"FILES\":[{\"NAME\":\"photo\",\"PATH\":\"C:/Users/me/photo.jpg\",\"SIZE\":7,\"MIMETYPE\":\"image/jpeg\"}]},\"FROM\":\"2\"}",
                    "input 430101",
                    "file " + source + " {\"NAME\":\"photo\",\"MIMETYPE\":\"image/jpeg\"}");
                Assert.Contains("I/DND: start drag text/filepath C:/Users/me/photo.jpg", run.Err);
                Assert.Contains("I/MCF: peer received {\"MSG\":\"REQUEST_FILE\",\"PARAM\":{\"FILES\":[{\"IsCompleted\":false,\"IsFailed\":false,\"NAME\":\"photo\"", run.Err);
                Assert.Contains("File info received: {\"NAME\":\"photo\",\"MIMETYPE\":\"image/jpeg\"}", run.Err);
                Assert.Contains("File status updated: status - Downloaded  progress - 100", run.Err);
                // After the download, the photo player is launched with the received file's path
                // as its uri.
                Assert.Contains("I/APPCONTROL: launch app=org.tizen.photo-player-tv operation= uri=" + received, run.Err);
                Assert.Equal("picture", System.IO.File.ReadAllText(received));
            }
            finally
            {
                Remove(source);
                Remove(received);
            }
        }

        [Fact]
        public void AnHtmlDragOfTwoFilesGetsItsSecondFileAlsoWhenAClipboardFileComesBetween()
        {
            string source = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(source, "picture");
            try
            {
                // The first dragged file is requested, then the clipboard's; once both have come, the second dragged one.
                var run = RunWithPeer(Ready("db/multicontrol/enable=1"),
                    "send {\"MSG\":\"DEVICE_LAYOUT_CHANGED\",\"PARAM\":{\"DEVICE_LIST\":[{\"DEVICE_ID\":\"2\",\"DEVICE_TYPE\":4,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":1920,\"BOTTOM\":1080,\"ROTATION\":\"0\"},{\"DEVICE_ID\":\"1\",\"DEVICE_TYPE\":1,\"DISPLAY_NUMBER\":1,\"LEFT\":1920,\"TOP\":0,\"RIGHT\":5760,\"BOTTOM\":2160,\"ROTATION\":\"0\"}],\"MC_VERSION_LIST\":null,\"STATUS_LIST\":null},\"FROM\":\"2\"}",
                    "send {\"MSG\":\"FOCUS_DEVICE_CHANGED\",\"PARAM\":{\"TARGET\":\"1\",\"X\":100,\"Y\":200,\"SEQ\":1},\"FROM\":\"2\"}",
                    "send {\"MSG\":\"DRAG_DROP\",\"PARAM\":{\"TYPE\":\"HTML\",\"DATA\":\"<img src=\\\"file:///C:/me/a.gif\\\">\",\"THUMBNAIL\":\"\",\"FILES\":[{\"NAME\":\"a\",\"PATH\":\"C:/me/a.gif\",\"SIZE\":7},{\"NAME\":\"b\",\"PATH\":\"C:/me/b.gif\",\"SIZE\":7}]},\"FROM\":\"2\"}",
                    "send {\"MSG\":\"CLIPBOARD_SYNC\",\"PARAM\":{\"TYPE\":\"Image\",\"CLIP\":\"<img>\",\"FILES\":[{\"NAME\":\"c\",\"PATH\":\"/x/c.png\",\"SIZE\":10}]},\"FROM\":\"2\"}",
                    "file " + source + " {\"NAME\":\"a\",\"MIMETYPE\":\"image/jpeg\"}",
                    "file " + source + " {\"NAME\":\"c\",\"MIMETYPE\":\"image/png\"}");
                string request = "I/MCF: peer received {\"MSG\":\"REQUEST_FILE\",\"PARAM\":{\"FILES\":[{\"IsCompleted\":false,\"IsFailed\":false,\"NAME\":\"";
                // c is requested exactly once, since Split gives two parts for one match, even
                // though it arrived in the middle of the drag's requests.
                Assert.Equal(2, run.Err.Split(request + "c\"").Length);
                Assert.Contains(request + "b\"", run.Err);
            }
            finally
            {
                Remove(source);
            }
        }

        [Fact]
        public void ExternalEventsReachTheController()
        {
            // Each "set" line changes a setting while the program runs. The app reports each
            // change to its controller as a line with t: and i: fields.
            var run = Run("wait 1\nset memory/menu/network/screenmirroring/play_status=1\nset systeminfo/display_rotator_orientation=Portrait\n"
                + "set deviced/power_state=SUSPEND\nset deviced/power_state=WAKEUP\nset sso/login_status=0\nwait 1\n",
                Ready("db/multicontrol/enable=1", "systeminfo/display_rotator=true"));
            Assert.Contains("t:SCREENMIRRORINGSTATUS i:1 s:", run.Err);
            // Portrait is reported as 0.
            Assert.Contains("t:ORIENTATION i:0 s:", run.Err);
            // Only a wake-up from suspend is passed on, as 0.
            Assert.Contains("t:POWERSTATUS i:0 s:", run.Err);
            Assert.Contains("t:SSOLOGINSTATECHANGE i:0 s:", run.Err);
        }

        [Fact]
        public void AClipboardCopyIsLoggedAsAKpiEvent()
        {
            var run = RunWithPeer(Ready("db/multicontrol/enable=1"),
                "send {\"MSG\":\"CLIPBOARD_SYNC\",\"PARAM\":{\"TYPE\":\"Text\",\"CLIP\":\"hello\"},\"FROM\":\"2\"}");
            // The connection start is logged before the copy is logged as a KPI event with the
            // text type.
            Assert.Contains("DIVE : start connection", run.Err);
            Assert.Contains("I/KPI: 25_multicontrol USE_MC EV001 {copy=00_TEXT;appid=}", run.Err);
        }
    }
}

/// <summary>
/// Loaded into MultiControlApp's process by its liveness test (DOTNET_STARTUP_HOOKS): the input line
/// "idle MS" sets the idle time after which the app checks that its peers are alive (60 or 70 real
/// seconds on the device) to MS milliseconds; "sleep S" lets S real seconds pass.
/// </summary>
internal static class StartupHook
{
    /// <summary>
    /// The runtime calls the static Initialize of a global StartupHook class from each assembly
    /// named in DOTNET_STARTUP_HOOKS, before the program's Main runs.
    /// </summary>
    public static void Initialize()
    {
        // "idle 1000" sets the timer Interval to 1000. The test asserts this shows up in the log
        // as "interval : 1000".
        MainLoop.AddCommand("idle", ms => McfAgent.Instance.messageHandler.lastMCFMessageTimer.Interval = double.Parse(ms));
        // The number is read as seconds, so "sleep 1.5" blocks the thread that runs the command
        // for 1.5 real seconds.
        MainLoop.AddCommand("sleep", seconds => Thread.Sleep(TimeSpan.FromSeconds(double.Parse(seconds))));
        // This hook also runs AppsTabHook's setup in the same process.
        AppsTabHook.Initialize();
    }
}
