using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab.Widget;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 013: the Apps tab widget, created and loaded once as its host does, then sent its service
    /// commands (the PIN, Brazil PIN, message box, lock age and copyright popups) on the stand-in
    /// host in this process; the popups are driven with remote keys.
    /// </summary>
    [Collection("Host")]
    public class AppsTabWidgetTests
    {
        private sealed class Host : NUIApplication
        {
            private readonly Action created;

            public Host(Action created)
            {
                this.created = created;
            }

            protected override void OnCreate()
            {
                base.OnCreate();
                created();
            }
        }

        private static bool loaded;

        /// <summary>Runs the stand-in host: settings, then the command sent in OnCreate, then the keys.</summary>
        private static (string Tree, string Out, string Err) Run(Dictionary<string, string> settings, string command, Dictionary<string, string> values, List<object> replies, string input)
        {
            var output = new StringWriter();
            var error = new StringWriter();
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            Console.SetOut(TextWriter.Synchronized(output));
            Console.SetError(TextWriter.Synchronized(error));
            MainLoop.Input = new StringReader(input);
            string tree = null;
            try
            {
                new Host(() =>
                {
                    DeviceStore.Load();
                    // The widget reads the country once, when it is first used.
                    DeviceStore.Set("db/comss/countrycode", "BR");
                    foreach (var pair in settings) DeviceStore.Set(pair.Key, pair.Value);
                    if (!loaded)
                    {
                        Singleton<AppsTabWidget>.GetInstance().Load();
                        loaded = true;
                    }
                    values["command"] = command;
                    ServiceManager.GetInstance().InvokeService(command, values, reply => replies.Add(reply));
                    tree = Window.Instance.PrintTree();
                }).Run(new string[0]);
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
                MainLoop.Input = null;
            }
            return (tree, output.ToString(), error.ToString());
        }

        private static Dictionary<string, string> Reply(object reply) => Assert.IsType<Dictionary<string, string>>(reply);

        [Fact]
        public void PinPopup_TheRightPinAnswersAcceptedAndCloses()
        {
            var replies = new List<object>();
            var run = Run(new Dictionary<string, string> { ["db/menu/system/change_pin"] = "1234" }, "AppsTabPinPopupInfo",
                new Dictionary<string, string> { ["title"] = "Maps", ["appId"] = "maps.app", ["listType"] = "Downloaded", ["isLocked"] = "true" },
                replies, "1\n2\n3\n4\nwait 1\n");

            Assert.Contains("PopupBottom name=\"PinPopup\" text=\"COM_SID_UNLOCK_M_UNLOCK [COM_SID_CLOSE]\" shown", run.Tree);
            var reply = Reply(Assert.Single(replies));
            Assert.Equal("1", reply["PIN_ACCEPTED"]);
            Assert.Equal("false", reply["KeepCB"]);
            Assert.DoesNotContain("PinPopup", run.Out);
            Assert.Contains("I/BPI: UnregisterWidget AppsTabPinPopup", run.Err);
        }

        [Fact]
        public void BrazilPinPopup_AWrongPinAsksAgainAndBackClosesWithoutAnswer()
        {
            var replies = new List<object>();
            var run = Run(new Dictionary<string, string> { ["db/menu/system/change_pin"] = "1234", ["db/appstore/age_lock"] = "16+" }, "AppsTabBRPinPopupInfo",
                new Dictionary<string, string> { ["title"] = "Maps", ["appId"] = "maps.app" },
                replies, "1\n1\n1\n1\nwait 1\nXF86Back\n");

            // An age limit is set in Brazil: the popup asks to unlock the app.
            Assert.Contains("PopupBottom name=\"PinPopup\" text=\"COM_SID_UNLOCK_M_UNLOCK | TV_SID_APPS_MIX_CDMAY_OPEN_APP_ENTER_PIN_CODE [COM_SID_CLOSE]\" shown", run.Tree);
            Assert.Contains("COM_TV_SID_INCORRECT_PIN_TRY_MSG", run.Err);
            Assert.Empty(replies);
            Assert.DoesNotContain("PinPopup", run.Out);
        }

        [Fact]
        public void MessageBox_UpdateNeededAnswersTheClickedButton()
        {
            var replies = new List<object>();
            var run = Run(new Dictionary<string, string>(), "AppsTabMessageBoxPopupInfo",
                new Dictionary<string, string> { ["type"] = ((int)ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate).ToString() },
                replies, "Right\nReturn\nwait 1\n");

            Assert.Contains("name=\"MessageBoxPopup\"", run.Tree);
            Assert.Equal("1", Reply(Assert.Single(replies))["button_clicked"]);
            Assert.DoesNotContain("MessageBoxPopup", run.Out);
        }

        [Fact]
        public void ANewCommandHidesThePopupShownBefore()
        {
            var replies = new List<object>();
            var run = Run(new Dictionary<string, string>(), "AppsTabMessageBoxPopupInfo",
                new Dictionary<string, string> { ["type"] = ((int)ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate).ToString() },
                replies, "service AppsTabPinPopupInfo appId=maps.app\nwait 1\nXF86Back\n");

            // The message box goes without an answer before the PIN popup comes.
            int boxHidden = run.Err.IndexOf("I/BPI: UnregisterWidget AppsTabMessageBoxPopup");
            Assert.True(boxHidden >= 0);
            Assert.True(boxHidden < run.Err.IndexOf("I/BPI: RegisterWidget AppsTabPinPopup"));
            Assert.Empty(replies);
            Assert.DoesNotContain("I/SERVICE: reply", run.Err);
        }

        [Fact]
        public void SetLockAge_ThePickedAgeIsAnsweredWithTheLockButton()
        {
            var replies = new List<object>();
            var run = Run(new Dictionary<string, string> { ["db/appstore/age_lock"] = "OFF" }, "AppsTabBRSetLockAgePopupInfo",
                new Dictionary<string, string>(), replies, "Return\nDown\nDown\nReturn\nDown\nReturn\nwait 1\n");

            Assert.Contains("PopupBottom text=\"TV_SID_SETTINGS_CBJUL_APP_LOCK_SETTINGS | TV_SID_APPS_CDDEC_YOU_CAN_LOCK_APPS_THAT_REQUIRE_THE_GUIDANCE_OF_A_GUARDIAN [SID_LOCK_KR_HOTEL|COM_SID_CANCEL]\" shown", run.Tree);
            // The ages offered: OFF, 18+, 16+, 14+, 12+, 10+; the third is picked, then Lock.
            var clicked = JsonNode.Parse(Reply(Assert.Single(replies))["button_clicked"]);
            Assert.Equal(0, (int)clicked["buttonIdx"]);
            Assert.Equal(2, (int)clicked["defaultSelectedIndex"]);
            Assert.DoesNotContain("ageLockDropdownBt", run.Out);
        }

    }
}
