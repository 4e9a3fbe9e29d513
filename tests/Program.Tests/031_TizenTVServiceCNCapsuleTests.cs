using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>CNCapsule's jobs, each from the program's start: launch request, then messages from the
    /// voice service ("send", "port", "bixby" lines), remote keys and waits on standard input.</summary>
    public class CNCapsuleTests
    {
        private const string MessageReply = "send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"message\",\"message\":\"你好，我在\",\"domain\":\"chat\"}}\n";
        private const string TtsFinished = "send vivResponse={\"type\":\"0\",\"finishTTS\":1}\n";

        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            var all = new Dictionary<string, string> { ["db/multi-assistant/default_assistant_appid"] = "org.tizen.voice-app" };
            foreach (var pair in settings ?? new Dictionary<string, string>())
            {
                all[pair.Key] = pair.Value;
            }
            return ProgramRun.Start("031_TizenTVServiceCNCapsule", "Tizen.TV.Service.CNCapsule", args, input, all);
        }

        [Fact]
        public void StartSetsUpPortsManagersAndAHiddenWindow()
        {
            var run = Run("");
            Assert.Equal(0, run.ExitCode);
            Assert.DoesNotContain("current VA is not bixby", run.Err);
            Assert.Contains("MessageConnection...", run.Err);
            Assert.Contains("Register new event: EVENT_EXIT_PROGRAM", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
            Assert.Contains("RootLayout shown", run.Out);
        }

        [Fact]
        public void StartWithAnotherDefaultAssistantExits()
        {
            var run = Run("", new Dictionary<string, string> { ["db/multi-assistant/default_assistant_appid"] = "com.other.assistant" });
            Assert.Contains("current VA is not bixby. exit", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
        }

        [Fact]
        public void LaunchRequestNoWakeUpShowsTheToast()
        {
            var run = Run("wait 1\n", null, "Toast=NoWakeUp");
            Assert.Contains("NoWakeUp Toast Show", run.Err);
            Assert.StartsWith("Window shown", run.Out);
            Assert.Contains("PopupToast name=\"PopupToast\" text=\"TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE\" shown", run.Out);
        }

        [Fact]
        public void CapsuleMessageShowsItsView()
        {
            var run = Run(MessageReply);
            Assert.StartsWith("Window shown", run.Out);
            Assert.Contains("Layout name=\"response_bgView\" shown", run.Out);
            Assert.Contains("TextBox text=\"你好，我在\" shown", run.Out);
            Assert.Contains("launch app=org.tizen.voice-app operation= extra={status=show}", run.Err);
        }

        [Fact]
        public void CapsuleChooserShowsTheResetList()
        {
            string vivdata = "{\\\"items\\\":[{\\\"text\\\":\\\"恢复出厂设置\\\",\\\"index\\\":\\\"0\\\"},{\\\"text\\\":\\\"取消\\\",\\\"index\\\":\\\"1\\\"}]}";
            string reply = "send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"chooser\",\"message\":\"请选择\",\"actionid\":\"a1\",\"domain\":\"reset\",\"vivdata\":\"" + vivdata + "\"}}\n";
            var run = Run(reply + "Down\nReturn\n");
            Assert.Contains("\"play_tts\":true,\"text\":\"\\u8BF7\\u9009\\u62E9\"", run.Err);
            Assert.Contains("\"respond\":\"item_selected\",\"actionid\":\"a1\",\"domain\":\"reset\",\"index\":\"1\"", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
            Assert.DoesNotContain("Catch Exception", run.Err);
        }

        [Fact]
        public void KeysChannelUpGoesToTheVoiceClientAndBackCloses()
        {
            var run = Run(MessageReply + "XF86RaiseChannel\nXF86Back\n");
            Assert.Contains("port=VOICE_CLIENT_HMP_API {ChangeLLM=RaiseChannel}", run.Err);
            Assert.Contains("Trigger event: EVENT_EXIT_PROGRAM", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
            Assert.DoesNotContain("你好，我在", run.Out);
        }

        [Fact]
        public void TimersCloseFiveSecondsAfterTheSpeechEnds()
        {
            var run = Run(MessageReply + "wait 11\n" + TtsFinished + "wait 6\n");
            Assert.Contains("TTS finished, time out", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void VoiceAppStatusChangeStopsThePendingExit()
        {
            var run = Run(MessageReply + "wait 11\n" + TtsFinished + "set db/voice-app/voice_app_status=1\nwait 6\n");
            Assert.Contains("reset timer", run.Err);
            Assert.StartsWith("Window shown", run.Out);
        }
    }
}
