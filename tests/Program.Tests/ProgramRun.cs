/*
 * Runs one built program as a child dotnet process and captures what it printed. Output finds the
 * dll under Root, the folder that holds Program.slnx. Start passes the args, any environment
 * values and the settings, the settings as a temporary file named by STUB_SETTINGS. It reads
 * standard output and standard error at the same time, writes the whole input and closes standard
 * input, then waits at most 60 s for the exit. Out, Err and ExitCode are set once, inside Start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Program.Tests
{
    /// <summary>
    /// Starts a built program of the project as README says (dotnet Part/bin/.../Name.dll key=value ...),
    /// feeds standard input and returns what it printed: the view tree (Out) and the log (Err).
    /// </summary>
    public sealed class ProgramRun
    {
        public string Out { get; private set; }
        public string Err { get; private set; }
        public int ExitCode { get; private set; }

        /// <summary>
        /// Climbs from the test binaries' folder one level at a time until one holds Program.slnx;
        /// past the file system root GetDirectoryName gives null and the loop stops with null.
        /// </summary>
        public static string Root
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (dir != null && !File.Exists(Path.Combine(dir, "Program.slnx")))
                {
                    // BaseDirectory ends with a separator; without the trim GetDirectoryName would
                    // return the same folder on the first step instead of its parent.
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                }
                return dir;
            }
        }

        public static string Output(string part, string assembly)
        {
            // Programs are loaded from the same configuration the tests were built in; any path
            // without /Release/ means Debug.
            string config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
            // Example: part 034_NudgeService, assembly NudgeService, Debug gives
            // Root/034_NudgeService/bin/Debug/net10.0/NudgeService.dll.
            return Path.Combine(Root, part, "bin", config, "net10.0", assembly + ".dll");
        }

        /// <param name="inputAfter">When given, standard input is written only once the log has shown this text
        /// (work the program starts on other threads, such as registering a callback, is then done).</param>
        /// <param name="onLog">When given, called with each line of the log as it comes.</param>
        public static ProgramRun Start(string part, string assembly, string[] args, string input = "", IDictionary<string, string> settings = null, string inputAfter = null, IDictionary<string, string> environment = null, Action<string> onLog = null)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // The dll path goes first so dotnet runs it and every later entry becomes its own
            // argument, quoted separately by ArgumentList.
            info.ArgumentList.Add(Output(part, assembly));
            foreach (string a in args)
            {
                info.ArgumentList.Add(a);
            }
            foreach (var pair in environment ?? new Dictionary<string, string>())
            {
                info.Environment[pair.Key] = pair.Value;
            }
            string settingsFile = null;
            // Each pair becomes one key=value line; with null settings STUB_SETTINGS stays unset.
            if (settings != null)
            {
                settingsFile = Path.GetTempFileName();
                var lines = new List<string>();
                foreach (var pair in settings)
                {
                    lines.Add(pair.Key + "=" + pair.Value);
                }
                File.WriteAllLines(settingsFile, lines);
                info.Environment["STUB_SETTINGS"] = settingsFile;
            }
            using (var process = Process.Start(info))
            {
                var ready = new TaskCompletionSource();
                // When no one needs lines as they come, the log is read in one go. Otherwise a
                // task reads it line by line, passes each line to onLog and completes ready at the
                // first line containing inputAfter. It also completes ready at end of stream, so
                // the wait below cannot hang on a program that ends early.
                var err = inputAfter == null && onLog == null ? process.StandardError.ReadToEndAsync() : Task.Run(() =>
                {
                    var text = new StringBuilder();
                    string line;
                    while ((line = process.StandardError.ReadLine()) != null)
                    {
                        text.Append(line).Append('\n');
                        onLog?.Invoke(line);
                        if (inputAfter != null && line.Contains(inputAfter)) ready.TrySetResult();
                    }
                    ready.TrySetResult();
                    return text.ToString();
                });
                // Both pipes are drained before input is written, so a program that fills one pipe
                // does not block while the other is waited on.
                var output = process.StandardOutput.ReadToEndAsync();
                // Waits at most 60 s for the marker; after that the input is written anyway.
                if (inputAfter != null) ready.Task.Wait(60000);
                process.StandardInput.Write(input);
                // Closing standard input lets a program reading keys see end of input after the
                // last one.
                process.StandardInput.Close();
                // A program still running after 60 s is killed along with its child processes; the
                // plain WaitForExit then waits until it has really gone, so ExitCode can be read.
                if (!process.WaitForExit(60000))
                {
                    process.Kill(true);
                }
                process.WaitForExit();
                // Result blocks until each reader has reached the end of its pipe.
                var run = new ProgramRun { Out = output.Result, Err = err.Result, ExitCode = process.ExitCode };
                if (settingsFile != null)
                {
                    // The settings file is deleted only after the process has ended, since the
                    // program may read it at any point while running.
                    File.Delete(settingsFile);
                }
                return run;
            }
        }
    }
}
