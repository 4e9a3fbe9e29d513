/*
 * Drives the CNCapsule program through Run. Run first puts the predictor library at its device
 * path and merges the test's settings over a default assistant of org.tizen.voice-app. Tests then
 * check standard output, where the window and views report what is shown, and standard error,
 * where launches, port messages, KPI records and completion lines appear. Input lines stand for
 * voice-service replies (send), port messages, Bixby requests, remote keys and waits. Tests that
 * need network data start a local server from stubs/ with StartServer, point a setting at its URL
 * and kill the server in finally; tests that need hints write the hint file and delete it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Program.Tests
{
    /// <summary>CNCapsule's jobs, each from the program's start: launch request, then messages from the
    /// voice service ("send", "port", "bixby" lines), remote keys and waits on standard input.</summary>
    public class CNCapsuleTests
    {
        /// <summary>
        /// A plain chat message of type 65535. Several tests send it first so that the window is
        /// already shown.
        /// </summary>
        private const string MessageReply = "send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"message\",\"message\":\"你好，我在\",\"domain\":\"chat\"}}\n";
        /// <summary>
        /// finishTTS 1 reports the end of speech; the timer tests count the close delay from this
        /// line.
        /// </summary>
        private const string TtsFinished = "send vivResponse={\"type\":\"0\",\"finishTTS\":1}\n";

        /// <summary>
        /// Builds one LLM_RESPONSE port line for a fixed question, with a chunk of the answer and
        /// the given status. For example, chunks "故宫" with status 0 and "、长城。" with status 1 show
        /// up joined as "故宫、长城。...".
        /// </summary>
        private static string Llm(string response, int status) =>
            "port BIXBY_VIEWER_API LLM_RESPONSE={\"asr\":\"北京有什么好玩的\",\"response\":\"" + response + "\",\"status\":" + status + "}\n";

        /// <summary>Starts a local replacement server of stubs/ on a free port of 127.0.0.1; returns its base URL.</summary>
        private static Process StartServer(string name, string dataFile, out string url)
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so the server process can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Standard output is redirected so the server's first line can be read; redirection
            // requires UseShellExecute to be false.
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            // The server gets three arguments: its built program path, the port, and, when given,
            // the data file it serves.
            info.ArgumentList.Add(ProgramRun.Output("stubs/" + name, name));
            info.ArgumentList.Add(port.ToString());
            if (dataFile != null) info.ArgumentList.Add(dataFile);
            var server = Process.Start(info);
            // Blocks until the server prints its first line, so the program under test never sends
            // a request before the server listens.
            Assert.StartsWith("listening", server.StandardOutput.ReadLine());
            url = "http://127.0.0.1:" + port;
            return server;
        }

        /// <summary>A JSON string holding the given JSON text, as the capsule nests its parts.</summary>
        private static string Quote(string json) => "\"" + json.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        /// <summary>The device path the program loads the hints predictor from.</summary>
        private const string Predictor = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/lib/libhints-recommender-api.so";

        /// <summary>Installs the native predictor stand-in built into the program's folder at its device path
        /// (a copy renamed into place, so that a run that has it loaded keeps its file).</summary>
        private static void InstallPredictor()
        {
            // The built library sits next to the program's output file.
            string built = Path.Combine(Path.GetDirectoryName(ProgramRun.Output("031_TizenTVServiceCNCapsule", "Tizen.TV.Service.CNCapsule")), "libhints-recommender-api.so");
            Directory.CreateDirectory(Path.GetDirectoryName(Predictor));
            // The "N" format gives 32 hex digits without hyphens, so every copy gets its own name,
            // and File.Move with overwrite then puts it in place in one step.
            string copy = Predictor + "." + Guid.NewGuid().ToString("N");
            File.Copy(built, copy);
            File.Move(copy, Predictor, true);
        }

        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            // Every run reinstalls the predictor before the program starts.
            InstallPredictor();
            // The test's settings are copied over this default, so a test can replace the default
            // assistant, as StartWithAnotherDefaultAssistantExits does.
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
            // The first line of standard output must report the window as hidden at start.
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
        public void LaunchRequestShowsTheToastOrHidesThePanel()
        {
            // A NoWakeUp toast shows both the window and the toast text.
            var run = Run("wait 1\n", null, "Toast=NoWakeUp");
            Assert.Contains("NoWakeUp Toast Show", run.Err);
            Assert.StartsWith("Window shown", run.Out);
            Assert.Contains("PopupToast name=\"PopupToast\" text=\" | TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE\" shown", run.Out);
            // wake_up ends the reading of the request: a Toast after it is not looked at.
            var hide = Run("", null, "wake_up=0", "Toast=NoWakeUp");
            Assert.Contains("FarField VoiceApp Hide", hide.Err);
            Assert.DoesNotContain("NoWakeUp Toast Show", hide.Err);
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
        public void AMessageWhoseParamsCarryNoIflytekIsShown()
        {
            // params is a JSON string that holds an empty object, nested with Quote.
            var run = Run("send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"message\",\"message\":\"你好，我在\",\"params\":" + Quote("{}") + "}}\n");
            Assert.Contains("TextBox text=\"你好，我在\" shown", run.Out);
        }

        [Fact]
        public void CapsuleChooserShowsTheResetList()
        {
            // vivdata is escaped twice in the source text, so in the reply it is a JSON string
            // holding the item list, one level deeper than the reply.
            string vivdata = "{\\\"items\\\":[{\\\"text\\\":\\\"恢复出厂设置\\\",\\\"index\\\":\\\"0\\\"},{\\\"text\\\":\\\"取消\\\",\\\"index\\\":\\\"1\\\"}]}";
            string reply = "send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"chooser\",\"message\":\"请选择\",\"actionid\":\"a1\",\"domain\":\"reset\",\"vivdata\":\"" + vivdata + "\"}}\n";
            // Down moves to the second item and Return picks it, so index "1" is answered and the
            // window ends hidden.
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
            // With a message on screen, the channel-up key is forwarded to the voice client as
            // ChangeLLM=RaiseChannel. Back then triggers the exit event and hides the window.
            Assert.Contains("port=VOICE_CLIENT_HMP_API {ChangeLLM=RaiseChannel}", run.Err);
            Assert.Contains("Trigger event: EVENT_EXIT_PROGRAM", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
            Assert.DoesNotContain("你好，我在", run.Out);
        }

        [Fact]
        public void TimersCloseFiveSecondsAfterTheSpeechEnds()
        {
            // The wait of 6 after the end of speech covers the five-second close delay, so the
            // timeout fires and the window ends hidden.
            var run = Run(MessageReply + "wait 11\n" + TtsFinished + "wait 6\n");
            Assert.Contains("TTS finished, time out", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void VoiceAppStatusChangeStopsThePendingExit()
        {
            // A voice-app status change between the end of speech and the wait resets the timer,
            // so the window is still shown at the end.
            var run = Run(MessageReply + "wait 11\n" + TtsFinished + "set db/voice-app/voice_app_status=1\nwait 6\n");
            Assert.Contains("reset timer", run.Err);
            Assert.StartsWith("Window shown", run.Out);
        }

        [Fact]
        public void LlmResponseShowsTheQaViewAndInitStateIsAnswered()
        {
            // Two chunks of one answer, then an init state of 1. The program must log that value.
            var run = Run(Llm("故宫", 0) + Llm("、长城。", 1) + "port BIXBY_VIEWER_API INIT_LLM_VIEW_STATE=1\n");
            Assert.Contains("QuestionItemView shown", run.Out);
            Assert.Contains("TextBox text=\"北京有什么好玩的\" shown", run.Out);
            Assert.Contains("TextBox text=\"故宫、长城。...\" shown", run.Out);
            Assert.Contains("[initLLMViewState] 1", run.Err);
            // Splitting on the message yields n+1 parts for n occurrences, so 3 means the half
            // view state was sent exactly twice.
            Assert.Equal(3, run.Err.Split("port=VOICE_CLIENT_HMP_API {ViewState=half}").Length);
        }

        [Fact]
        public void QaStopButtonStopsTheSpeech()
        {
            // With VoiceResponse on, Return on the first focused item presses stopTTSButton. That
            // sends play_tts false and shows the button disabled.
            var settings = new Dictionary<string, string> { ["db/mybixby/bixby_setting_config"] = "{\"VoiceResponse\":\"True\"}" };
            var run = Run(Llm("故宫", 0) + "Return\n", settings);
            Assert.Contains("selected_item={\"item\":\"stopTTSButton\",\"time\":1}", run.Err);
            Assert.Contains("{viewerRequest={\"intent_request\":\"\",\"play_tts\":false}}", run.Err);
            Assert.Contains("ButtonBasicIcon name=\"stopTTSButton\" text=\"(disabled)\"", run.Out);
        }

        [Fact]
        public void QaRegenerateAsksForANewAnswerOnce()
        {
            // The answer ends with status 2. Return is pressed twice after two moves right, yet
            // Assert.Single allows only one RegenerateQA line, and the not-available notice must
            // be shown.
            var run = Run(Llm("故宫", 0) + Llm("", 2) + "Right\nRight\nReturn\nReturn\n");
            Assert.Contains("port=VOICE_CLIENT_HMP_API {RegenerateQA=北京有什么好玩的}", run.Err);
            Assert.Single(run.Err.Split('\n'), line => line.Contains("{RegenerateQA="));
            Assert.Contains("TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_REGENERATION_IS_NOT_CURRENTLY_AVAILABLE", run.Out);
        }

        [Fact]
        public void QaShareShowsTheLinkAsAQrCode()
        {
            var server = StartServer("HomeContentServer", null, out string url);
            try
            {
                // The homeui setting points the share request at the local server; one move right
                // and Return select share.
                var run = Run(Llm("故宫", 0) + Llm("", 2) + "Right\nReturn\n", new Dictionary<string, string> { ["rtc/db/comss/gpmurl/homeui"] = url });
                Assert.Contains("get LLMShare data SUCCESS", run.Err);
                // The QR code encodes the server URL with the content path for id 1.
                Assert.Contains("I/BARCODE: qr " + url + "/homescreen/service/v1/content/1 ->", run.Err);
                Assert.Contains("PopupBottom name=\"QRPopup\"", run.Out);
                Assert.Contains("ImageBox url=\"/opt/usr/home/owner/apps_rw/com.quavilor.tv.cnvoice-assistant/data/test-barcode-generate-new.png\" shown", run.Out);
            }
            finally
            {
                // The server is killed even when an assertion fails, so no process is left
                // running.
                server.Kill();
            }
        }

        /// <summary>The device path the program reads its app hints from; the test installs the file there.</summary>
        private const string HintFile = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/json/cnvoice_hint.json";

        /// <summary>Installs the hint file that ships in the program's folder, or the given text.</summary>
        private static void InstallHints(string text = null)
        {
            // The shipped file sits under res/json next to the program output; when text is null,
            // its contents are copied.
            string shipped = Path.Combine(Path.GetDirectoryName(ProgramRun.Output("031_TizenTVServiceCNCapsule", "Tizen.TV.Service.CNCapsule")), "res/json/cnvoice_hint.json");
            Directory.CreateDirectory(Path.GetDirectoryName(HintFile));
            File.WriteAllText(HintFile, text ?? File.ReadAllText(shipped));
        }

        [Fact]
        public void QaAppTabLaunchesTheAppOrElseItsStorePage()
        {
            InstallHints();
            try
            {
                // The answer has category video and slot 星际, and Return takes the app tab.
                string answer = "port BIXBY_VIEWER_API LLM_RESPONSE={\"asr\":\"看电影\",\"response\":\"好的\",\"status\":0,\"category\":\"video\",\"slotValue\":\"星际\"}\nReturn\n";
                // Without a version setting, the store page is opened with the app's Android id.
                var store = Run(answer);
                Assert.Contains("selected_item={\"item\":\"appTabButton\",\"time\":1}", store.Err);
                Assert.Contains("launch app=com.quavilor.dangbeimarket operation=com.quavilor.dangbeimarket.ACTION_ACTIVITY uri=dangbeistore://appdetail?appID=com.example.video", store.Err);
                // With a package version set, the app itself is launched with the slot as keyword,
                // and the program then exits.
                var app = Run(answer, new Dictionary<string, string> { ["package/com.example.tv.video/version"] = "1" });
                Assert.Contains("launch app=com.example.tv.video operation= uri=example://video/search?keyword=星际", app.Err);
                Assert.Contains("Trigger event: EVENT_EXIT_PROGRAM", app.Err);
            }
            finally
            {
                File.Delete(HintFile);
            }
        }

        [Fact]
        public void QaTemporaryTabServesACategoryNotInTheList()
        {
            // An empty app list with TemporaryTab.isNeed true means the music category is served
            // by the temporary tab's androidID.
            InstallHints("{\"AppDetailList\":[],\"TemporaryTab\":{\"isNeed\":true,\"description\":\"临时\",\"appid\":\"com.example.tv.temp\",\"androidID\":\"com.example.temp\"}}");
            try
            {
                var run = Run("port BIXBY_VIEWER_API LLM_RESPONSE={\"asr\":\"听音乐\",\"response\":\"好的\",\"status\":0,\"category\":\"music\"}\nReturn\n");
                Assert.Contains("uri=dangbeistore://appdetail?appID=com.example.temp", run.Err);
            }
            finally
            {
                File.Delete(HintFile);
            }
        }

        [Fact]
        public void VoiceTouchMatchesTheHomeItemsByPinyin()
        {
            // Home tab data with two titles. The first check names the second title, so it
            // succeeds with id 2; 优酷 is not in the list and fails.
            string items = "port CNVOICE_ASSISTANT_API CNMedia_Data={\"tabData\":[{\"id\":1,\"title\":\"爱奇艺\"},{\"id\":2,\"title\":\"腾讯视频\"}]}\n";
            var run = Run(items + "bixby homeVoiceTouch.CNVoiceCheck asr=腾讯视频 sid=s1\nbixby homeVoiceTouch.CNVoiceCheck asr=优酷 sid=s2\nbixby state\n");
            Assert.Contains("port=VOICE_CLIENT_HMP_API {CNMedia_Data={\"tabData\"", run.Err);
            Assert.Contains("complete 1 {\"sid\":\"s1\",\"result_code\":\"SUCCESS\",\"titleInfo\":\"{\\\"id\\\":2,", run.Err);
            Assert.Contains("\"dataType\":\"Home\"}", run.Err);
            // The number after complete counts the Bixby requests in order.
            Assert.Contains("complete 2 {\"sid\":\"s2\",\"result_code\":\"FAILED\"}", run.Err);
            Assert.Contains("I/BIXBY: state Running", run.Err);
        }

        [Fact]
        public void VoiceTouchWithoutAsrIsAnsweredFailed()
        {
            // With no asr at all, the check is answered FAILED.
            var run = Run("bixby homeVoiceTouch.CNVoiceCheck sid=s1\n");
            Assert.Contains("complete 1 {\"sid\":\"s1\",\"result_code\":\"FAILED\"}", run.Err);
        }

        [Fact]
        public void NoResultIsClassifiedByThePredictor()
        {
            // The prediction is keyed by the spoken text, so only 我想听音乐 is classified. s3 gets
            // RedirectToSearch and a KPI record with its session, while s4 gets NoneSearch.
            var settings = new Dictionary<string, string>
            {
                ["hints/prediction/我想听音乐"] = "{\"Domain\":\"Music\",\"Goal\":\"Play\",\"Hint1\":\"播放\",\"Hint2\":\"下一首\",\"Hint3\":\"暂停\"}",
            };
            var run = Run("bixby nluNoResult.CNVoiceCheck asr=我想听音乐 session_id=s3\nbixby nluNoResult.CNVoiceCheck asr=打开设置 session_id=s4\n", settings);
            Assert.Contains("complete 1 {\"result_code\":\"SUCCESS\",\"description\":\"RedirectToSearch\"}", run.Err);
            Assert.Contains("I/KPI: 24_localservice VC_VOICE_HINTS EV006_VC {session_id=\"s3\"", run.Err);
            Assert.Contains("complete 2 {\"result_code\":\"SUCCESS\",\"description\":\"NoneSearch\"}", run.Err);
        }

        [Fact]
        public void HintsAreLoggedAndTheEndPausesAndReleases()
        {
            // params holds two JSON strings, each nested with Quote, and the whole params object
            // is nested once more inside the reply.
            string iflytek = "{\"domain\":\"VoiceChat\",\"text\":\"你好\",\"params\":{\"text\":\"你好\"}}";
            string recommend = "{\"list\":[\"打开设置\",\"看电影\",\"今天天气\"]}";
            string parameters = "{\"iflytek\":" + Quote(iflytek) + ",\"recommend\":" + Quote(recommend) + "}";
            var run = Run("send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"message\",\"message\":\"你好\",\"session_id\":\"k1\",\"params\":" + Quote(parameters) + "}}\n");
            Assert.Contains("I/KPI: 24_localservice VC_VOICE_HINTS", run.Err);
            Assert.Contains("session_id=\"k1\"", run.Err);
            // The items of the recommend list are shown as text boxes.
            Assert.Contains("TextBox text=\"看电影\" shown", run.Out);
            // The release must come after the last hide message, so the hints are released only
            // once the view has been paused.
            int pause = run.Err.LastIndexOf("{ViewState=hide}");
            Assert.True(pause > 0 && run.Err.IndexOf("I/HINTS: release", pause) > pause);
            Assert.Contains("Finish...", run.Err);
        }

        [Fact]
        public void WeatherTodayIsRequestedAndShown()
        {
            // The server answers from this file, whose entries are keyed by location; the ciel
            // setting points the program at the server.
            string data = Path.GetTempFileName();
            File.WriteAllText(data, "{\"北京\":{\"weather\":{\"location\":\"北京\",\"date\":\"05/01\",\"weekday\":\"周三\",\"response\":\"北京今天晴\","
                + "\"now\":{\"image\":\"sunny.png\",\"temperature\":\"25\",\"temperature_max\":\"28\",\"temperature_min\":\"15\"},"
                + "\"pm25\":{\"title\":\"空气质量\",\"value\":\"35\",\"desc\":\"优\",\"icon\":\"good.png\"},\"index\":[],\"hours\":[{\"time\":\"14:00\",\"image\":\"sunny.png\",\"temperature\":\"26\"}]}}}");
            var server = StartServer("WeatherServer", data, out string url);
            try
            {
                string iflytek = "{\"domain\":\"Weather\",\"Action\":\"Weather_1\",\"params\":{\"location\":\"北京\"}}";
                string reply = "send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"weather\",\"params\":" + Quote("{\"iflytek\":" + Quote(iflytek) + "}") + "}}\n";
                var run = Run(reply, new Dictionary<string, string> { ["rtc/db/comss/gpmurl/ciel"] = url });
                Assert.Contains("weather response: SUCCESS", run.Err);
                Assert.Contains("view_type=\"weather_today_half_view\"", run.Err);
                Assert.Contains("TextBox text=\"北京\" shown", run.Out);
                Assert.Contains("TextBox text=\"25°\" shown", run.Out);
                // The maximum and minimum temperatures are shown together as max°/min°.
                Assert.Contains("TextBox text=\"28°/15°\" shown", run.Out);
                Assert.Contains("TextBox text=\"14:00\" shown", run.Out);
                Assert.Contains("TextBox text=\"北京今天晴\" shown", run.Out);
            }
            finally
            {
                server.Kill();
                File.Delete(data);
            }
        }

        [Fact]
        public void WeatherOfAnUnknownPlaceFallsBackToTheTvsOwnPlace()
        {
            string data = Path.GetTempFileName();
            File.WriteAllText(data, "{\"\":{\"weather\":{\"location\":\"上海\",\"date\":\"05/01\",\"weekday\":\"周三\",\"response\":\"上海今天多云\","
                + "\"now\":{\"image\":\"cloudy.png\",\"temperature\":\"22\",\"temperature_max\":\"24\",\"temperature_min\":\"18\"},\"index\":[],\"hours\":[]}}}");
            var server = StartServer("WeatherServer", data, out string url);
            try
            {
                // 火星 is not in the served data. The server answers BAD_REQUEST, and the view shows
                // the TV's own place, 上海, instead.
                string iflytek = "{\"domain\":\"Weather\",\"Action\":\"Weather_1\",\"params\":{\"location\":\"火星\"}}";
                string reply = "send vivResponse={\"type\":\"65535\",\"viv\":{\"uitype\":\"weather\",\"params\":" + Quote("{\"iflytek\":" + Quote(iflytek) + "}") + "}}\n";
                var run = Run(reply, new Dictionary<string, string> { ["rtc/db/comss/gpmurl/ciel"] = url });
                Assert.Contains("weather response: BAD_REQUEST", run.Err);
                Assert.Contains("TextBox text=\"上海\" shown", run.Out);
                Assert.Contains("TextBox text=\"22°\" shown", run.Out);
            }
            finally
            {
                // The server is killed and the temporary data file deleted whether or not the
                // assertions pass.
                server.Kill();
                File.Delete(data);
            }
        }
    }
}
