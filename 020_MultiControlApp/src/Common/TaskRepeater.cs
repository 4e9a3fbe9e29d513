/*
 * Runs a callback repeatedly on a System.Timers.Timer, passing the task ID each time, at an
 * interval of the given number of seconds. The constructor validates arguments and prepares the
 * timer, Run starts it, and Done stops and disposes it; the timer is not recreated afterwards.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MultiControlApp.Common
{
    internal class TaskRepeater
    {
        private readonly Action<string> doRepeatTask;
        private readonly int timeoutMilisec;
        public string title { get; private set; } = string.Empty;
        public string taskId { get; private set; } = string.Empty;
        public bool isRunning { get; private set; } = false;

        private Timer repeatTimer = null;
        private readonly object extra = null;

        public TaskRepeater(string title, string taskId, int timeoutSec, object extra, Action<string> doRepeatTask)
        {
            this.taskId = taskId ?? throw new ArgumentNullException();
            this.doRepeatTask = doRepeatTask ?? throw new ArgumentNullException();
            this.title = title;
            this.extra = extra;

            // Accepts 1 to 60 seconds; e.g. 5 gives a 5000 ms interval.
            if (timeoutSec <= 0 || timeoutSec > 60)
            {
                throw new ArgumentOutOfRangeException();
            }

            timeoutMilisec = timeoutSec * 1000;
            repeatTimer = new Timer(timeoutMilisec);
            repeatTimer.Elapsed += RepeatTimer_Elapsed;
        }

        public void Done()
        {
            Logger.Debug($" [{title}] Retire. {taskId}");
            repeatTimer.Stop();
            repeatTimer.Dispose();
            isRunning = false;
        }

        private void RepeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Debug($"[{title}] Expired. {taskId}");
            // The timer repeats by default, so this fires every interval until Done, on a
            // thread-pool thread rather than the caller's thread.
            doRepeatTask.Invoke(taskId);
        }

        public void Run()
        {
            Logger.Info($"[{title}] Start. {taskId}");
            isRunning = true;
            repeatTimer.Start();
        }
    }
}
