/*
 * Adapts a System.Timers.Timer to the CSTimer base. CbStart and CbStop take the instance from an
 * FSEventManager.Object's userdata and toggle played. On each one-shot Elapsed, CbTimerElapsed
 * drops the tick if played is false; otherwise it hands CbTimerElapsedMain to FSEventManager.Send,
 * which calls the ITimer from SetHandler and restarts while OnTimer returns true. Logs carry the
 * creator's location from Caller().
 */
using System;
using System.Timers;
using System.Runtime.CompilerServices;

using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

using CSharpTimer = System.Timers.Timer;
using System.Diagnostics;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class CSTimerImpl : CSTimer
    {
        /// <summary>
        /// The Caller* attribute values are only a fallback; the creator's location is first read
        /// from the runtime stack.
        /// </summary>
        public CSTimerImpl(uint ms, [CallerMemberName] string memberName = "",
                [CallerFilePath] string sourceFilePath = "",
                [CallerLineNumber] int sourceLineNumber = 0) : base()
        {
            this.ms = ms;
            try
            {
                //singining된 dll같은 경우는 sourcefile은 받아도 getfilelinenumber를 가져올 수 없어서 .net자체 stacktrace필요
                StackFrame[] callstack = (new StackTrace()).GetFrames();
                // Frame 0 is this constructor and frame 1 its direct caller, so index 2 is one
                // level further up. A stack under three frames, or a method with no ReflectedType,
                // throws into the catch.
                this.sourceFilePath = callstack[2].GetFileName();
                this.memberName = callstack[2].GetMethod().ReflectedType.Name + "." + callstack[2].GetMethod().Name;
                this.sourceLineNumber = callstack[2].GetFileLineNumber();
            }
            catch (Exception e)
            {
                // All three fields are overwritten, so values set before the throw do not survive.
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;

                FSLogger.ErrorC("%s1" , e.Message);
            }

            timer = new CSharpTimer(ms);
            timer.Elapsed += CbTimerElapsed;
            // With AutoReset off each Start yields one Elapsed; repetition comes only from
            // CbTimerElapsedMain calling Start again.
            timer.AutoReset = false;
            exist = true;
            FSLogger.DebugC("[CSTimerImpl Debug] Constructor: Interval (%d1) / Caller (%s1)", ms, Caller());
        }

        ~CSTimerImpl()
        {
            played = false;
            exist = false;
            FSLogger.DebugC("[CSTimerImpl Debug] Destructor: Interval (%d1) / Caller (%s1)", ms, Caller());
        }

        /// <summary>
        /// Only detaches the handler, so Elapsed events raised afterwards no longer reach
        /// CbTimerElapsed and OnTimer is not called.
        /// </summary>
        public override void Delete()
        {
            timer.Elapsed -= CbTimerElapsed;
            FSLogger.DebugC("[CSTimerImpl Debug] timer.Elapsed is unregistered: Interval (%d1) / Caller (%s1)", ms, Caller());
        }

        /// <summary>
        /// Read at each tick in CbTimerElapsed, so it must be set before the first tick; a null
        /// listener ends the tick without a restart.
        /// </summary>
        public override void SetHandler(ITimer timer)
        {
            timerListener = timer;
            FSLogger.DebugC("[CSTimerImpl Debug] timerListener is set: Interval (%d1) / Caller (%s1)", ms, Caller());
        }

        private static void CbStart(FSEventManager.Object o)
        {
            var csTimer = o?.userdata as CSTimerImpl;

            if (csTimer == null || csTimer.timer == null)
            {
                FSLogger.Exception(new Exception("[CSTimerImpl Exception] CbStart: CSTimerImpl is null"));
                return;
            }

            // Set before Start so the first Elapsed is not discarded by the check in
            // CbTimerElapsed.
            csTimer.played = true;
            csTimer.timer.Start();
            FSLogger.DebugC("[CSTimerImpl Debug] Callback CbStart: Timer is started / Interval (%d1) / Caller (%s1)", csTimer.ms, csTimer.Caller());
        }

        private static void CbStop(FSEventManager.Object o)
        {

            var csTimer = o?.userdata as CSTimerImpl;

            if (csTimer == null || csTimer.timer == null)
            {
                FSLogger.Exception(new Exception("[CSTimerImpl Exception] CbStop: CSTimerImpl is null"));
                return;
            }

            // Clearing played also covers an Elapsed raised before Stop took effect:
            // CbTimerElapsed logs it instead of forwarding it.
            csTimer.played = false;
            csTimer.timer.Stop();
            FSLogger.DebugC("[CSTimerImpl Debug] Callback CbStop: Timer is stopped / Interval (%d1) / Caller (%s1)", csTimer.ms, csTimer.Caller());
        }

        private void CbTimerElapsedMain(FSEventManager.Object o)
        {
            var paramLength = 0;
            if (o?.param != null)
            {
                paramLength = o.param.Length;
            }

            FSLogger.InfoC("[CSTimer Info] [Event Object (%s1)] [Params Length (%d1)] Timer Main Thread: Interval (%d2) / Caller (%s2)", paramLength, ms, o?.userdata?.GetType()?.FullName, Caller());

            // Here userdata is the System.Timers.Timer sent by CbTimerElapsed, not this
            // CSTimerImpl as in CbStart and CbStop.
            var timer = o?.userdata as global::System.Timers.Timer;
            if (timer == null)
            {
                FSLogger.Exception(new Exception("[CSTimerImpl Exception] CbTimerElapsedMain: Timer Object is null"));
                return;
            }

            ITimer timerListener = null;
            if (o?.param?.Length > 0)
            {
                foreach (var item in o.param)
                {
                    FSLogger.DebugC("[CSTimerImpl Debug] FSEventManager Object Params: (%s1)", item.GetType()?.FullName);
                }
                // Only the first param serves as the listener; any others are just logged.
                timerListener = o.param[0] as ITimer;
            }

            // The using block disposes the CheckTime on every exit, including the early return.
            using (var cs = new CheckTime($"OnTimer[{ms}]/Caller[{Caller()}]", needLogging: true))
            {
                if (timerListener == null)
                {
                    FSLogger.Exception(new Exception("[CSTimerImpl Exception] CbTimerElapsedMain: timerListener is null"));
                    return;
                }

                FSLogger.InfoC("[CSTimer Info] Invoke OnTimer(): Interval (%d1) / Caller (%s1)", ms, Caller());
                // Example, ms = 500: OnTimer returning true, true, false gives ticks about 500 ms
                // after each previous OnTimer finished, and the third stops the timer.
                if (!timerListener.OnTimer())
                {
                    FSLogger.InfoC("[CSTimerImpl Info] timerListener.OnTimer() returns false. Timer Stop!!!: Interval (%d1) / Caller (%s1)", ms, Caller());
                    timer.Stop();
                }
                else
                {
                    FSLogger.InfoC("[CSTimerImpl Info] timerListener.OnTimer() returns true. Timer Working!!!: Interval (%d1) / Caller (%s1)", ms, Caller());
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// System.Timers.Timer with no SynchronizingObject raises Elapsed on a ThreadPool thread,
        /// so OnTimer is deferred through FSEventManager.Send.
        /// </summary>
        private void CbTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            FSLogger.InfoC("[CSTimer Info] [Sender (%s1)] The Elapsed event was raised at (%s2). Send event to main thread: Interval (%d1) / Caller (%s3)", sender?.GetType()?.FullName, e.SignalTime.ToString(), ms, Caller());

            var timer = sender as CSharpTimer;
            if (timer == null)
            {
                FSLogger.Exception(new Exception("[CSTimerImpl Exception] CbTimerElapsed: Sender is null"));
                return;
            }

            if (played == false)
            {
                FSLogger.ErrorC("[CSTimerImpl Error] OnTimer is called After Timer Stop: Interval (%d1) / Caller (%s1)", ms, Caller());
            }
            else
            {
                FSEventManager.Send(CbTimerElapsedMain, new FSEventManager.Object(timer, timerListener));
            }
        }

        /// <summary>
        /// Gives member/path(line), e.g. Foo.Bar/Foo.cs(42).
        /// </summary>
        private string Caller()
        {
            return $"{memberName}/{sourceFilePath}({sourceLineNumber})";
        }

        //for determine caller
        private string memberName;
        private string sourceFilePath;
        private int sourceLineNumber;

        private ITimer timerListener = null;
        private CSharpTimer timer;
        private bool played = false;
        private bool exist = false;
        private uint ms;
    }
}
