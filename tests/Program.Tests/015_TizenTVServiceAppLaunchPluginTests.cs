/*
 * Runs the store program on the detail page of one app, with scripted remote keys on standard
 * input and a settings dictionary. It then checks the app launch plug-in's log lines on standard
 * error and the view tree on standard output. OpenFromTheStore builds the shared settings, lets
 * each test add or override flags of the app, and builds the key script. That script waits for the
 * page, runs optional set-up steps, presses Open with Return, and then runs the test's own keys.
 */
using System.Collections.Generic;
using SearchServer;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The app launch plug-in, loaded by the store (023 with 032) from its folder: the store's Open on
    /// an installed app's detail page launches it through the plug-in.
    /// </summary>
    public class AppLaunchPluginTests
    {
        /// <summary>
        /// before runs between the initial wait and the Open press, so settings changed there are
        /// already in place when the page handles Open; input runs only after the plug-in has had a
        /// second to react.
        /// </summary>
        private static ProgramRun OpenFromTheStore(string input, Dictionary<string, string> app, string before = "")
        {
            // The using declaration keeps the search server running until this method returns,
            // which covers the whole program run started below.
            using var server = SearchServerHost.Start();
            var settings = new Dictionary<string, string>
            {
                ["db/eden/category/list"] = "{\"categories\":[]}",
                ["rtc/db/comss/gpmurl/apps"] = server.Url,
                ["network/default_gateway"] = "true",
                ["package/org.example.game/version"] = "1.2",
                ["package/org.example.game/title"] = "Space Game",
                ["systemsettings/ChannelLockPinNumber"] = "1234",
            };
            // Written after the defaults, so an entry with the same key as a default replaces it
            // rather than being dropped.
            foreach (var pair in app)
            {
                settings[pair.Key] = pair.Value;
            }
            // The two launch arguments open the detail page of org.example.game. "wait 2" lets the
            // page load before any scripted step.
            return ProgramRun.Start("023_TizenTVServiceCommonStore", "com.quavilor.tv.store", new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\n" + before + "Return\nwait 1\n" + input, settings);
        }

        [Fact]
        public void LockedAppAsksForThePinAndStartsOnlyOnTheRightOne()
        {
            // The stored PIN is 1234, so entering 0000 must show the incorrect-PIN popup and must
            // not launch the app.
            var run = OpenFromTheStore("0\n0\n0\n0\nwait 1\n", new Dictionary<string, string> { ["package/org.example.game/is_lock"] = "true" });
            Assert.Contains("I/SAF: CreateUtilityPlugIn AppLaunchPlugin Tizen.TV.Service.AppLaunchPlugin.dll", run.Err);
            Assert.Contains("PopupBottom text=\"COM_SID_UNLOCK_M_UNLOCK | COM_TV_SID_INCORRECT_PIN_TRY_MSG [COM_SID_CANCEL]\" shown", run.Out);
            Assert.DoesNotContain("launch app=org.example.game", run.Err);

            // The correct PIN 1234 unlocks and launches the app, and no PIN entry line is left in
            // the final view tree.
            run = OpenFromTheStore("1\n2\n3\n4\nwait 1\n", new Dictionary<string, string> { ["package/org.example.game/is_lock"] = "true" });
            Assert.Contains("action=unlock", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.example.game", run.Err);
            Assert.DoesNotContain("Pin1Line", run.Out);
        }

        [Fact]
        public void LockedAppTakesThePinChangedAfterAnEarlierPopup()
        {
            // Back closes the first PIN popup, the PIN changes to 5678 and Open is pressed again.
            // The launch shows the second popup checks the new value, not one kept from the first
            // popup.
            var run = OpenFromTheStore("XF86Back\nwait 1\nset systemsettings/ChannelLockPinNumber=5678\nReturn\nwait 1\n5\n6\n7\n8\nwait 1\n",
                new Dictionary<string, string> { ["package/org.example.game/is_lock"] = "true" });
            Assert.Contains("I/APPCONTROL: launch app=org.example.game", run.Err);
        }

        [Fact]
        public void AppThatNeedsAnAccountAsksForSignInFirstExceptInHotelMode()
        {
            var app = new Dictionary<string, string> { ["package/org.example.game/is_need_login"] = "true" };
            var run = OpenFromTheStore("", app);
            Assert.Contains("I/APPCONTROL: launch sign-in account view caller=org.example.game", run.Err);
            Assert.DoesNotContain("launch app=org.example.game", run.Err);

            // The same dictionary is reused, so hotel mode is the only difference from the first
            // run; with it on, the sign-in step is skipped and the app launches directly.
            app["systeminfo/HotelModeOn"] = "1";
            run = OpenFromTheStore("", app);
            Assert.DoesNotContain("sign-in account view", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.example.game", run.Err);
        }

        [Fact]
        public void AppThatNeedsAnUpdateOffersItAndUpdatesOnTheFirstButton()
        {
            // The update comes while the detail page is open (the page itself offers an update it knows of).
            var run = OpenFromTheStore("Return\nwait 1\n", new Dictionary<string, string>
            {
                ["db/apps/update_notification"] = "1",
            }, "set package/org.example.game/is_need_update=true\n");
            // The update flag is set through the before steps while the page is open, with update
            // notifications on. The trailing Return presses the first button of the plug-in's
            // update popup, which requests the update instead of launching; the store's own
            // message box never appears.
            Assert.Contains("D/APPLAUNCHPLUGIN: LaunchPluginPopupController.cs: ShowCSFNeedUpdatePopup", run.Err);
            Assert.Contains("WAS: update org.example.game", run.Err);
            Assert.DoesNotContain("launch app=org.example.game", run.Err);
            Assert.DoesNotContain("MessageBoxPopup", run.Out);
        }
    }
}
