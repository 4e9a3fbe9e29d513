using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.AppsTab.Widget;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 013: the Apps tab widget in the home shell (014), whose widget loader loads it from the home's folder at
    /// start; its commands come as "service …" input lines, their replies are logged (I/SERVICE: reply …), the
    /// popups are driven with remote keys. 025 runs first for the home's media database (collection "Home").
    /// </summary>
    [Collection("Home")]
    public class AppsTabWidgetTests
    {
        private static ProgramRun Home(string input, Dictionary<string, string> settings)
        {
            HomeRun.Start("011_ComQuavilorTVHomeSidebar", "Com.Quavilor.TV.Home.Sidebar", "com.quavilor.tv.home.sidebar", "wait 1\n", null);
            HomeRun.Start("025_ComQuavilorTVHomeMedia", "Com.Quavilor.TV.Home.Media", "com.quavilor.tv.home.media", "wait 1\n", null);
            File.WriteAllText("/run/.wm_ready", "");
            // The widget reads the country once, when it is first used.
            var all = new Dictionary<string, string> { ["db/home/firstscreen_mode"] = "1", ["db/comss/countrycode"] = "BR", ["package/com.quavilor.tv.store/version"] = "1.0" };
            foreach (var pair in settings) all[pair.Key] = pair.Value;
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            var run = ProgramRun.Start("014_TV", "com.quavilor.tv.csfs", new[] { "entry_point=smarthub_key" }, "wait 2\n" + input, all, environment: new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc });
            Assert.Contains("I/FSLOG: InitWidgetLoader loaded Tizen.TV.Service.AppsTab.Widget.AppsTabWidget", run.Err);
            return run;
        }

        private static string Type(ATWidgetCommonDefine.MsgBoxType type) => ((int)type).ToString();

        [Fact]
        public void PinPopup_TheRightPinAnswersAcceptedAndCloses()
        {
            // Only test of a locked installed app's PIN (isLocked true: the Unlock title); 009's lock test locks an unlocked one.
            var run = Home("service AppsTabPinPopupInfo title=Maps appId=maps.app listType=Downloaded isLocked=true\nwait 1\n4\n3\n2\n1\nwait 1\n",
                new Dictionary<string, string> { ["db/menu/system/change_pin"] = "4321" });

            Assert.Contains("I/SAFCommonPlugin: SetParams: popupType = 20 ,title = COM_SID_UNLOCK_M_UNLOCK , message = COM_ENTER_YOUR_PIN_KR_PIN, buttonText = COM_SID_CLOSE", run.Err);
            Assert.Contains("I/SERVICE: reply {PIN_ACCEPTED=1, KeepCB=false}", run.Err);
            Assert.Contains("I/BPI: UnregisterWidget AppsTabPinPopup", run.Err);
            Assert.DoesNotContain("PinPopup", run.Out);
        }

        [Fact]
        public void BrazilPinPopup_AWrongPinAsksAgainAndBackClosesWithoutAnswer()
        {
            // Only test of the AppsTabBRPinPopupInfo command, which no 009 code sends.
            var run = Home("service AppsTabBRPinPopupInfo title=Maps appId=maps.app\nwait 1\n1\n1\n1\n1\nwait 1\nXF86Back\nwait 1\n",
                new Dictionary<string, string> { ["db/menu/system/change_pin"] = "1234", ["db/appstore/age_lock"] = "16+" });

            // An age limit is set in Brazil: the popup asks to unlock the app.
            Assert.Contains("E/APPS#: AppsTabWidget Command : AppsTabBRPinPopupInfo", run.Err);
            Assert.Contains("I/BPI: RegisterWidget AppsTabPinPopup", run.Err);
            Assert.Contains("COM_TV_SID_INCORRECT_PIN_TRY_MSG", run.Err);
            Assert.DoesNotContain("I/SERVICE: reply", run.Err);
            Assert.DoesNotContain("PinPopup", run.Out);
        }

        [Fact]
        public void MessageBox_UpdateNeededAnswersTheClickedButton()
        {
            // Only test of the update box's second button (Update later, button_clicked=1); 009's update test takes the first.
            var run = Home("service AppsTabMessageBoxPopupInfo type=" + Type(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate) + "\nwait 1\nRight\nReturn\nwait 1\n",
                new Dictionary<string, string>());

            Assert.Contains("I/BPI: RegisterWidget AppsTabMessageBoxPopup", run.Err);
            Assert.Contains("I/SERVICE: reply {button_clicked=1, KeepCB=false}", run.Err);
            Assert.DoesNotContain("MessageBoxPopup", run.Out);
        }

        [Fact]
        public void ANewCommandHidesThePopupShownBefore()
        {
            // Only test of a command coming while another popup is shown (009's runs ask for one popup each).
            var run = Home("service AppsTabMessageBoxPopupInfo type=" + Type(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate) + "\nwait 1\nservice AppsTabPinPopupInfo appId=maps.app\nwait 1\nXF86Back\nwait 1\n",
                new Dictionary<string, string>());

            // The message box goes without an answer before the PIN popup comes.
            int boxHidden = run.Err.IndexOf("I/BPI: UnregisterWidget AppsTabMessageBoxPopup");
            Assert.True(boxHidden >= 0);
            Assert.True(boxHidden < run.Err.IndexOf("I/BPI: RegisterWidget AppsTabPinPopup"));
            Assert.DoesNotContain("I/SERVICE: reply", run.Err);
        }

        [Fact]
        public void SetLockAge_LeftAMinuteWithoutAKeyClosesWithoutAnswer()
        {
            // Only test of the age-lock popup's one-minute timer, which closes it.
            var run = Home("service AppsTabBRSetLockAgePopupInfo\nwait 1\nReturn\nwait 30\nwait 31\n",
                new Dictionary<string, string> { ["db/appstore/age_lock"] = "OFF" });
            Assert.Contains("TimerTick !!!", run.Err);
            Assert.Contains("I/BPI: UnregisterWidget AppsTabBRSetLockAgePopup", run.Err);
            Assert.DoesNotContain("I/SERVICE: reply", run.Err);
            Assert.DoesNotContain("ageLockDropdownBt", run.Out);
        }
    }
}
