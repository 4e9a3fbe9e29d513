// Stand-in host: the one-thread main loop that owns the UI. It runs posted work, idle callbacks,
// timers (on a clock that "wait N" moves) and await continuations, and reads remote keys from standard input
// (commands such as "set key=value" are lines too).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Tizen.Applications
{
    public static class MainLoop
    {
        private sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(new Action(() => d(state)));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == loopThread) d(state); else MainLoop.Post(new Action(() => d(state)));
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        private sealed class TimerEntry
        {
            public long Due;
            public long Order;
            public Action Fire;
        }

        private static readonly object sync = new object();
        private static readonly Queue<Action> work = new Queue<Action>();
        private static readonly Queue<Action> answers = new Queue<Action>();
        private static readonly Queue<string> input = new Queue<string>();
        private static readonly List<TimerEntry> timers = new List<TimerEntry>();
        private static readonly List<Func<bool>> idlers = new List<Func<bool>>();
        private static readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();
        private static bool inputEnded;
        private static int inFlight;
        private static bool quit;
        private static long order;
        private static Thread loopThread;
        private static int poolEndless;
        private static int poolLast;
        private static long poolDone;
        private static long poolChange;

        /// <summary>Milliseconds of the loop's clock since the run started; only "wait N" moves it.</summary>
        public static long Now { get; private set; }

        /// <summary>Where lines come from; standard input unless a test sets another reader.</summary>
        public static TextReader Input { get; set; }

        /// <summary>Called with each remote key name read from the input (press, then release).</summary>
        public static event Action<string> KeyReceived;

        public static bool IsLoopThread => Thread.CurrentThread == loopThread;

        /// <summary>Managed id of the loop's thread; -1 before the loop runs.</summary>
        public static int LoopThreadId => loopThread?.ManagedThreadId ?? -1;

        /// <summary>An input line "WORD rest" (or "WORD" alone) goes to the stand-in that added WORD (messages from other apps), not to the keys.</summary>
        public static void AddCommand(string word, Action<string> run)
        {
            lock (sync) { commands[word] = run; }
        }

        public static void Post(Action action)
        {
            lock (sync)
            {
                work.Enqueue(action);
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>
        /// A stand-in server's answer, run on the loop: answers run in the order they came, each only once the program's
        /// handling of the one before is done (the work it queued to the thread pool or the CoBA worker, and what that posted
        /// back; up to a second), as answers spread over a network come. "wait" waits for them.
        /// </summary>
        public static void PostAnswer(Action answer)
        {
            lock (sync)
            {
                answers.Enqueue(answer);
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>A stand-in's request on another thread whose answer is posted back (a server's answer): "wait" lets it come back.</summary>
        public static void BeginWork()
        {
            lock (sync) { inFlight++; }
        }

        public static void EndWork()
        {
            lock (sync) { inFlight--; Monitor.PulseAll(sync); }
        }

        /// <summary>Runs the callback while it returns true, whenever the loop has nothing else to do.</summary>
        public static void AddIdle(Func<bool> callback)
        {
            lock (sync) { idlers.Add(callback); Monitor.PulseAll(sync); }
        }

        public static object AddTimer(long milliseconds, Action fire)
        {
            var entry = new TimerEntry { Due = Now + Math.Max(0, milliseconds), Order = ++order, Fire = fire };
            lock (sync) { timers.Add(entry); }
            return entry;
        }

        public static void RemoveTimer(object handle)
        {
            lock (sync) { timers.Remove(handle as TimerEntry); }
        }

        public static void Quit()
        {
            lock (sync) { quit = true; Monitor.PulseAll(sync); }
        }

        /// <summary>Prepares a new run: clears what an earlier run left and makes this thread the loop's.</summary>
        internal static void Reset()
        {
            lock (sync)
            {
                work.Clear(); answers.Clear(); input.Clear(); timers.Clear(); idlers.Clear();
                inputEnded = false; quit = false; Now = 0; inFlight = 0; poolEndless = 0;
            }
            loopThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
            TextReader reader = Input ?? Console.In;
            var readerThread = new Thread(() =>
            {
                string line;
                while ((line = SafeRead(reader)) != null)
                {
                    lock (sync) { input.Enqueue(line); Monitor.PulseAll(sync); }
                }
                lock (sync) { inputEnded = true; Monitor.PulseAll(sync); }
            }) { IsBackground = true };
            readerThread.Start();
        }

        private static string SafeRead(TextReader reader)
        {
            try { return reader.ReadLine(); } catch (IOException) { return null; }
        }

        /// <summary>Runs the loop until Quit is called or the input has ended and nothing is left to do.</summary>
        internal static void Run()
        {
            while (true)
            {
                RunPending();
                if (quit) return;
                FireDueTimers(Now);
                if (quit) return;
                RunIdlers();
                string line = null;
                lock (sync)
                {
                    if (work.Count > 0 || answers.Count > 0 || quit) continue;
                    if (input.Count == 0 && !inputEnded)
                    {
                        Monitor.Wait(sync, 50);
                        continue;
                    }
                    if (input.Count > 0) line = input.Dequeue();
                }
                if (line == null)
                {
                    // Input ended: give work still in flight on other threads a moment to come back.
                    if (!Settle()) return;
                    continue;
                }
                HandleLine(line.Trim());
            }
        }

        private static bool Settle()
        {
            lock (sync)
            {
                if (work.Count == 0 && answers.Count == 0) Monitor.Wait(sync, 200);
                return work.Count > 0 || answers.Count > 0;
            }
        }

        private static void HandleLine(string line)
        {
            if (line.Length == 0) return;
            if (line.StartsWith("wait", StringComparison.Ordinal))
            {
                double seconds = 0;
                double.TryParse(line.Substring(4).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
                Wait((long)(seconds * 1000));
                return;
            }
            int space = line.IndexOf(' ');
            Action<string> command = null;
            lock (sync) { commands.TryGetValue(space > 0 ? line.Substring(0, space) : line, out command); }
            if (command != null) { command(space > 0 ? line.Substring(space + 1) : ""); return; }
            KeyReceived?.Invoke(line);
        }

        /// <summary>Lets the given milliseconds of timers run, with the posted work they cause.</summary>
        public static void Wait(long milliseconds)
        {
            long end = Now + milliseconds;
            while (!quit)
            {
                RunPending();
                long next;
                lock (sync)
                {
                    next = long.MaxValue;
                    foreach (var t in timers) next = Math.Min(next, t.Due);
                }
                if (next > end) break;
                Now = Math.Max(Now, next);
                FireDueTimers(Now);
            }
            if (!quit) Now = end;
            // Work in flight on other threads (a server's answer) gets up to half a second to come back;
            // the stand-ins' own requests (BeginWork) and work a program queued to the thread pool or runs there are waited for, up to 10 s.
            lock (sync) { if (work.Count == 0 && answers.Count == 0 && inFlight == 0) Monitor.Wait(sync, 500); }
            RunPending();
            long limit = Environment.TickCount64 + 10000;
            WatchPool();
            while (!quit && Environment.TickCount64 < limit)
            {
                bool settled = PoolSettled();
                lock (sync)
                {
                    if (work.Count == 0 && answers.Count == 0 && inFlight == 0 && settled) break;
                    if (work.Count == 0) Monitor.Wait(sync, 20);
                }
                RunPending();
            }
        }

        /// <summary>Starts watching the thread pool's running threads afresh (see PoolSettled).</summary>
        private static void WatchPool()
        {
            poolLast = PoolRunning();
            poolDone = ThreadPool.CompletedWorkItemCount;
            poolChange = Environment.TickCount64;
        }

        /// <summary>
        /// No work queued to the thread pool or the CoBA worker, and no more pool threads running than the program's endless
        /// ones: pool threads that run on for a second with no work item ending are its own endless work, and later waits no
        /// longer wait for that many running threads.
        /// </summary>
        private static bool PoolSettled()
        {
            int running = PoolRunning();
            long done = ThreadPool.CompletedWorkItemCount;
            long now = Environment.TickCount64;
            if (running != poolLast || done != poolDone) { poolLast = running; poolDone = done; poolChange = now; }
            if (running > poolEndless && now - poolChange > 1000) poolEndless = running;
            if (running < poolEndless) poolEndless = running;
            return !PoolBusy() && running <= poolEndless;
        }

        /// <summary>Work queued to the thread pool or the CoBA worker and not yet started, in a program that reads its input (not a test host's own pool).</summary>
        private static bool PoolBusy()
        {
            if (Input != null || loopThread == null) return false;
            return ThreadPool.PendingWorkItemCount > 0 || global::Tizen.TV.Service.CoBA.Common.FSParallelThread.Queued > 0;
        }

        /// <summary>Thread pool threads running work, in a program that reads its input (not a test host's own pool).</summary>
        private static int PoolRunning()
        {
            if (Input != null || loopThread == null) return 0;
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available;
        }

        private static void RunPending()
        {
            long answerWait = -1;
            while (!quit)
            {
                Action next;
                lock (sync)
                {
                    if (work.Count > 0) next = work.Dequeue();
                    else if (answers.Count == 0) return;
                    else
                    {
                        // The next answer waits for the program's handling of the last one (its pool work and what that posts back).
                        if (answerWait < 0) { answerWait = Environment.TickCount64; WatchPool(); }
                        if (!PoolSettled() && Environment.TickCount64 - answerWait < 1000)
                        {
                            Monitor.Wait(sync, 5);
                            continue;
                        }
                        answerWait = -1;
                        next = answers.Dequeue();
                    }
                }
                next();
            }
        }

        private static void FireDueTimers(long now)
        {
            while (!quit)
            {
                TimerEntry due = null;
                lock (sync)
                {
                    foreach (var t in timers)
                    {
                        if (t.Due <= now && (due == null || t.Due < due.Due || (t.Due == due.Due && t.Order < due.Order))) due = t;
                    }
                    if (due == null) return;
                    timers.Remove(due);
                }
                due.Fire();
                RunPending();
            }
        }

        private static bool RunIdlers()
        {
            List<Func<bool>> current;
            lock (sync)
            {
                if (idlers.Count == 0) return false;
                current = new List<Func<bool>>(idlers);
                idlers.Clear();
            }
            foreach (var idle in current)
            {
                if (idle()) lock (sync) { idlers.Add(idle); }
            }
            return true;
        }
    }
}
