/*
 * Detects rapid left-right shaking of the cursor from a stream of X deltas. When enough large
 * swings occur in a short window, it fires a RECALL event through EventNotifier. Deltas are summed
 * while they push in one direction, and a delta that shrinks the sum ends the swing, which counts
 * only if the sum reached thresholdHorizontal. Reaching thresholdCount swings triggers recovery,
 * and a window older than thresholdTime milliseconds clears all state.
 */
using MultiControlApp.Common;
using MultiControlApp.ExternEvent;
using System;

namespace MultiControlApp.Input.Cursor
{
    internal class CursorWatcher
    {
        private readonly double thresholdTime;
        private readonly int thresholdHorizontal;
        private readonly int thresholdCount;

        private int accumulationX = 0;
        private int resetCount = 0;
        /// <summary>
        /// The default DateTime (MinValue) means no window is open; it is set on the first
        /// accumulating delta.
        /// </summary>
        private DateTime resetTime = new DateTime();
        
        public CursorWatcher(int thresholdHorizontal, int thresholdCount, double thresholdTime)
        {
            this.thresholdHorizontal = thresholdHorizontal;
            this.thresholdCount = thresholdCount;
            this.thresholdTime = thresholdTime;
        }

        public void PushDeltaX(int x)
        {
            int a = accumulationX + x;
            // A shrinking magnitude means the direction reversed. With a sum of 60 and a delta of
            // -10, the new sum 50 is smaller, so the 60-pixel swing counts (60 ≥ 50) and the sum
            // restarts at 0. A zero delta falls to the else branch.
            if (Math.Abs(a) < Math.Abs(accumulationX))
            {
                if (Math.Abs(accumulationX) < thresholdHorizontal) { }
                else
                {
                    resetCount++;
                    Logger.Debug($"accumulationX : {accumulationX}, cnt : {resetCount}");
                }
                accumulationX = 0;
            }
            else
            {
                accumulationX = a;
                if (resetTime == new DateTime()) resetTime = DateTime.UtcNow;
            }

            // Checked before the time window, so the swing that reaches the count triggers
            // recovery even if the window has just expired.
            if (resetCount >= thresholdCount)
            {
                Logger.Info($"{resetCount} {accumulationX} Invoke Recovery !!!");
                accumulationX = 0;
                resetTime = new DateTime();
                resetCount = 0;
                InvokeRecovery();
                return;
            }

            TimeSpan t = DateTime.UtcNow - resetTime;
            // With thresholdTime at 1000, swings whose window opened more than one second ago are
            // dropped along with the count.
            if (resetTime > DateTime.MinValue && t.TotalMilliseconds > thresholdTime)
            {
                accumulationX = 0;
                resetTime = new DateTime();
                resetCount = 0;
            }
        }

        /// <summary>
        /// Invode recovery to clear overlapped something(status) in layermanager.
        /// It didn't check whether there was state overlapping.
        /// </summary>
        private void InvokeRecovery()
        {
            EventNotifier.Instance.InjectEventManually(EventType.RECALL, 0, string.Empty);
        }
    }

}
