/*
 * End-to-end tests of the multi-control service. Each test starts the service's Main with
 * settings, launch arguments and scripted input, then asserts on the lines it logs to standard
 * error. The first class runs the service as a separate dotnet process, either through
 * ProgramRun.Start or through RunUntil, which keeps standard input open until a chosen log line
 * appears; settings reach that process as key=value lines in a temporary file named by
 * STUB_SETTINGS. The second class runs Main on a thread in the test process, so a test can change
 * device values mid-run through Vconf and DeviceStore and poll the captured log. Those tests
 * replace Console.Error, DeviceStore.SettingsFile and MainLoop.Input, which are process-wide, so
 * the "Host" collection keeps them from running concurrently.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.EventManager;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Xunit;
using MCEnableStatusManager = MultiControlService.Common.MCEnableStatusManager;
using Service = Com.Quavilor.TV.MultiControlService.MultiControlService;

namespace Program.Tests
{
    /// <summary>MultiControlService's jobs, each from the service's start (Main, then Run with a launch request).</summary>
    public class MultiControlServiceTests
    {
        /// <summary>
        /// Passed with the program name to both ProgramRun.Start and ProgramRun.Output, so both
        /// ways of running start the same built service.
        /// </summary>
        internal const string Part = "010_MultiControlServiceCommon";
        /// <summary>
        /// Feature flag setting: when it is unset, the service exits at start (first test), so
        /// every other run sets it to true, and HostRun always writes it first.
        /// </summary>
        internal const string Supported = "systeminfo/com.quavilor/featureconf/multi_control.support";
        /// <summary>
        /// Decides how the app answers a launch: "ReplyKey=MCAppLaunchSuccess" produces the success
        /// log, and leaving it out gives no reply at all. The host retry test starts with it empty
        /// and changes it mid-run.
        /// </summary>
        internal const string AppReply = "appcontrol/com.quavilor.tv.MultiControlApp/reply";

        [Fact]
        public void FeatureFlagOffExitsOnStartsWatchersAndHeartbeat()
        {
            // No settings at all, so the feature flag is unset.
            var off = ProgramRun.Start(Part, "MultiControlService", new string[0]);
            Assert.Contains("Not Support MultiControl. ExitWithoutRestarting", off.Err);
            // Shows that the exit happens before the enable-status manager is ever created.
            Assert.DoesNotContain("MCEnableStatusManager object created", off.Err);

            // The heartbeat ticks on a real 30 s timer: keep the run going until it has logged.
            string err = RunUntil("[running]", 45, new Dictionary<string, string> { [Supported] = "true" });
            Assert.Contains("MCEnableStatusManager object created", err);
            // RunUntil allows 45 s, which leaves 15 s past the first 30 s tick. If the line never
            // appears, RunUntil still returns at 45 s and this assertion fails.
            Assert.Contains("D/MULTI_CONTROL_SERVICE: MC Servcie [1.0.0.0] [running] /", err);
        }

        [Fact]
        public void AccountSignInLaunchesTheAppWithReply()
        {
            // Launch arguments are key=value pairs. The wakeup operation with event_type=SIGN_IN,
            // with enable at 1, makes the service launch the app with empty extras.
            var run = ProgramRun.Start(Part, "MultiControlService",
                new[] { "operation=http://developer.quavilor.com/tizen/metadata/support-account-wakeup", "event_type=SIGN_IN" }, "",
                new Dictionary<string, string> { [Supported] = "true", ["db/multicontrol/enable"] = "1", [AppReply] = "ReplyKey=MCAppLaunchSuccess" });
            Assert.Contains("SSO Event : SIGN_IN", run.Err);
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.MultiControlApp operation= extra={}", run.Err);
            Assert.Contains("Recevied success Msg from MC App", run.Err);

            // The app does not answer (no reply set): no reply comes, and the service does not end.
            var silent = ProgramRun.Start(Part, "MultiControlService",
                new[] { "operation=http://developer.quavilor.com/tizen/metadata/support-account-wakeup", "event_type=SIGN_IN" }, "wait 1\n",
                new Dictionary<string, string> { [Supported] = "true", ["db/multicontrol/enable"] = "1" });
            // The trailing "wait 1" keeps the run alive a second longer, so a late reply or a
            // failure would still reach the log.
            Assert.Contains("I/APPCONTROL: launch app=com.quavilor.tv.MultiControlApp operation= extra={}", silent.Err);
            Assert.DoesNotContain("reply from com.quavilor.tv.MultiControlApp", silent.Err);
            // The missing reply is not treated as a failed launch.
            Assert.DoesNotContain("Fail to Run", silent.Err);
        }

        [Fact]
        public void UpdateCompleteOrFailLaunchesSesUpdated()
        {
            // Prefix of an input line that raises this event with one key=value; the trailing
            // space separates the value appended to it.
            const string Update = "event event.com.quavilor.tizen.quavilor-service-manager.update_status ";
            // Three events in order (Install, Complete, Fail), then a wait so the last one is
            // handled before input ends.
            var run = ProgramRun.Start(Part, "MultiControlService", new string[0], Update + "Install=1\n" + Update + "Complete=1\n" + Update + "Fail=1\nwait 1\n",
                new Dictionary<string, string> { [Supported] = "true", ["db/multicontrol/enable"] = "1" });
            Assert.Contains("==== [Install] ====", run.Err);
            Assert.Contains("==== [Complete] ====", run.Err);
            Assert.Contains("==== [Fail] ====", run.Err);
            // Exactly two SES_UPDATED launches: Complete and Fail each launch one, while Install
            // only logs its banner. Regex.Escape makes the braces and dots literal.
            Assert.Equal(2, Regex.Matches(run.Err, Regex.Escape("launch app=com.quavilor.tv.MultiControlApp operation= extra={mode=SES_UPDATED}")).Count);
        }

        [Fact]
        public void DeviceNameChangeLaunchesTheCloudAppWhenNotRunning()
        {
            // The first name change launches the cloud app. Marking the app running then makes the
            // second change log "Already Launched" instead, which gives exactly one launch.
            var run = ProgramRun.Start(Part, "MultiControlService", new string[0],
                "set systemsettings/DeviceName=Living Room TV\nwait 1\nset app/com.quavilor.tizen.quavilor-cloud/running=true\nset systemsettings/DeviceName=Kitchen TV\nwait 1\n",
                new Dictionary<string, string> { [Supported] = "true" });
            Assert.Contains("Quavilor Cloud App -- Already Launched", run.Err);
            Assert.Equal(1, Regex.Matches(run.Err, Regex.Escape("launch app=com.quavilor.tizen.quavilor-cloud")).Count);
        }

        [Fact]
        public void LaunchesWaitUntilMultiControlIsEnabled()
        {
            // The enable setting is absent, so the SIGN_IN request must not launch anything.
            var run = ProgramRun.Start(Part, "MultiControlService",
                new[] { "operation=http://developer.quavilor.com/tizen/metadata/support-account-wakeup", "event_type=SIGN_IN" }, "",
                new Dictionary<string, string> { [Supported] = "true" });
            Assert.Contains("Do Not Disturb MultiControl App", run.Err);
            // "launch app=" matches a launch of any app, so this rules out every launch.
            Assert.DoesNotContain("launch app=", run.Err);
        }

        /// <summary>Starts the service with standard input held open until its log shows the text or the time is up.</summary>
        private static string RunUntil(string text, int seconds, IDictionary<string, string> settings)
        {
            // Settings file for the child process; it is deleted once the process has been waited
            // for.
            string file = Path.GetTempFileName();
            var lines = new List<string>();
            // One key=value per line, the same format HostRun writes.
            foreach (var pair in settings) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(file, lines);
            // Input is redirected so it can be held open and closed on demand. Output is also read
            // asynchronously and discarded, so a full pipe cannot block the child.
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardError = true, RedirectStandardOutput = true, UseShellExecute = false };
            // ProgramRun.Output gives the built program's path, which dotnet runs.
            info.ArgumentList.Add(ProgramRun.Output(Part, "MultiControlService"));
            // The child finds its settings through this variable.
            info.Environment["STUB_SETTINGS"] = file;
            var err = new System.Text.StringBuilder();
            // Set from the reader thread when the wanted text arrives; the test thread waits on
            // it.
            using (var seen = new ManualResetEventSlim())
            using (var process = Process.Start(info))
            {
                // Runs on a background thread as each line arrives. The builder is locked because
                // the test thread reads it at the end.
                process.ErrorDataReceived += (s, e) =>
                {
                    // Null Data marks the end of the error stream.
                    if (e.Data == null) return;
                    lock (err) err.AppendLine(e.Data);
                    // The match is checked per line, so the text must fit within a single log
                    // line.
                    if (e.Data.Contains(text)) seen.Set();
                };
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                // Returns when the text has appeared or when the given seconds run out, whichever
                // comes first. The result is ignored: callers assert on the returned log instead.
                seen.Wait(TimeSpan.FromSeconds(seconds));
                // Closing standard input is what ends the service's run.
                process.StandardInput.Close();
                // Waits up to 30 s for the exit so the returned log includes the final lines.
                process.WaitForExit(30000);
            }
            File.Delete(file);
            // Locked because error lines may still be arriving from the reader thread.
            lock (err) return err.ToString();
        }
    }

    /// <summary>Jobs that need device values or events raised during the run: the service runs in this
    /// process on the stand-in host, and the test raises them through the stand-ins' own calls.</summary>
    [Collection("Host")]
    public class MultiControlServiceHostTests
    {
        /// <summary>
        /// Setting toggled mid-run through Vconf.SetInt.
        /// </summary>
        private const string Enable = "db/multicontrol/enable";

        [Fact]
        public void EnableToggleLaunchesWithReplyRetriedUntilTheReply()
        {
            // The reply setting starts empty, so the first launch gets no success reply and is
            // sent again.
            using (var run = new HostRun(new Dictionary<string, string> { [MultiControlServiceTests.AppReply] = "" }))
            {
                // Changing the enable value while the service runs is what triggers the launch.
                Vconf.SetInt(Enable, 1);
                Assert.True(run.WaitFor("launch app=com.quavilor.tv.MultiControlApp operation= extra={}"));
                // No reply yet: the request goes again after 30 s.
                Assert.True(run.WaitFor("launch app=com.quavilor.tv.MultiControlApp operation= extra={}", 2, 40));
                // Changing the reply through DeviceStore mid-run makes a later launch receive the
                // success reply.
                DeviceStore.Set(MultiControlServiceTests.AppReply, "ReplyKey=MCAppLaunchSuccess");
                Assert.True(run.WaitFor("Recevied success Msg from MC App"));
            }
        }

        [Fact]
        public void PcSourceLaunchesSourceChangedAndLeavingRestoresEnable()
        {
            // Two sources, HDMI1 with type 5 and PC with type 6; the app is also marked as
            // running.
            var settings = new Dictionary<string, string>
            {
                [Enable] = "1",
                ["app/com.quavilor.tv.MultiControlApp/running"] = "true",
                ["sourcelist/count"] = "2",
                ["sourcelist/0/sourceType"] = "5", ["sourcelist/0/editName"] = "HDMI1",
                ["sourcelist/1/sourceType"] = "6", ["sourcelist/1/editName"] = "PC",
            };
            using (var run = new HostRun(settings))
            {
                // Switching to source type 6, the PC entry, launches the app with
                // SOURCE_CHANGED_PC.
                Vconf.SetInt("memory/system/source_type", 6);
                Assert.True(run.WaitFor("launch app=com.quavilor.tv.MultiControlApp operation= extra={mode=SOURCE_CHANGED_PC}"));
                // Disabled first, so that leaving the PC can be seen to set enable back to 1.
                Vconf.SetInt(Enable, 0);
                // A new full-screen app while the TV service's source is not the PC counts as leaving it.
                Vconf.SetString("memory/appfw/current_fullscreen_appid", "org.tizen.browser");
                Assert.True(run.WaitFor("MC Is Set 1By Service"));
                Assert.Contains("FUll Screen App : org.tizen.browser", run.Log);
                // Read through MCEnableStatusManager as well as the log, to confirm the stored
                // value really is 1.
                Assert.Equal(1, MCEnableStatusManager.GetMCEnableStatus());

                // Returning to HDMI1 while enable is 1 only logs the ignore line.
                Vconf.SetInt("memory/system/source_type", 5);
                Assert.True(run.WaitFor("Multi Control is Enabled - Ignore this event"));
                // Still one PC launch: the return to HDMI1 added none.
                Assert.Equal(1, run.Count("SOURCE_CHANGED_PC"));
            }
        }

        /// <summary>The service's Main on a thread of its own, with Multi Control supported, the log captured
        /// and standard input held open until the run is disposed.</summary>
        private sealed class HostRun : IDisposable
        {
            /// <summary>
            /// Backs Main's standard input through QueueReader. Nothing is ever added, so Main's
            /// reads block until Dispose completes the collection.
            /// </summary>
            private readonly BlockingCollection<string> input = new BlockingCollection<string>();
            private readonly StringWriter log = new StringWriter();
            /// <summary>
            /// Synchronized wrapper, because Main's thread writes while tests read; Log reads the
            /// buffer under a lock on this wrapper.
            /// </summary>
            private readonly TextWriter syncLog;
            /// <summary>
            /// Saved so Dispose can restore the real error stream.
            /// </summary>
            private readonly TextWriter stderr = Console.Error;
            private readonly string file = Path.GetTempFileName();
            private readonly Thread thread;

            public HostRun(Dictionary<string, string> settings)
            {
                // The feature flag line always comes first, followed by the caller's settings.
                var lines = new List<string> { MultiControlServiceTests.Supported + "=true" };
                foreach (var pair in settings) lines.Add(pair.Key + "=" + pair.Value);
                File.WriteAllLines(file, lines);
                // Static settings path that DeviceStore reads; Dispose sets it back to null.
                DeviceStore.SettingsFile = file;
                MainLoop.Input = new QueueReader(input);
                syncLog = TextWriter.Synchronized(log);
                // Process-wide, so all standard-error output goes into this run's log until
                // Dispose.
                Console.SetError(syncLog);
                // Main is private and static, so it is found by reflection and invoked with empty
                // arguments.
                MethodInfo main = typeof(Service).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                // Invoke blocks this thread until Main returns, which happens only after input
                // ends.
                thread = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
                thread.Start();
                // Waits for the service to report the launch request, so tests change values only
                // once it is running.
                Assert.True(WaitFor("OnAppControlRecevied is called"));
            }

            public string Log
            {
                get { lock (syncLog) return log.ToString(); }
            }

            /// <summary>
            /// Counts literal, non-overlapping occurrences in the whole log so far.
            /// </summary>
            public int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;

            /// <summary>
            /// Polls every 20 ms until the text has appeared at least count times, and returns
            /// false once the seconds pass. For example, count 2 with 40 s waits for the 30 s
            /// retry.
            /// </summary>
            public bool WaitFor(string text, int count = 1, int seconds = 5)
            {
                var clock = Stopwatch.StartNew();
                while (Count(text) < count)
                {
                    if (clock.Elapsed.TotalSeconds > seconds) return false;
                    Thread.Sleep(20);
                }
                return true;
            }

            public void Dispose()
            {
                // Completing the collection makes the pending TryTake fail, so ReadLine returns
                // null and Main sees the end of input.
                input.CompleteAdding();
                // Waits at most 10 s for Main; the static state is restored whether or not it
                // returned.
                thread.Join(10000);
                Console.SetError(stderr);
                MainLoop.Input = null;
                DeviceStore.SettingsFile = null;
                File.Delete(file);
            }
        }

        /// <summary>
        /// Turns the queue into a TextReader whose ReadLine blocks until a line or the end of
        /// input.
        /// </summary>
        private sealed class QueueReader : TextReader
        {
            private readonly BlockingCollection<string> lines;

            public QueueReader(BlockingCollection<string> lines)
            {
                this.lines = lines;
            }

            /// <summary>
            /// An infinite timeout blocks until a line is added or adding completes; null then
            /// signals the end of input.
            /// </summary>
            public override string ReadLine() => lines.TryTake(out string line, Timeout.Infinite) ? line : null;
        }
    }
}
