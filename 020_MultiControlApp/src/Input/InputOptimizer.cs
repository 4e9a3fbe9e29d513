/*
 * Watches the timing of incoming mouse events to detect a slow network and report it once to the
 * host device. OptimizeInput is called for each event with the sender's own time gap. After a
 * start delay, CheckNetworkPerformance groups events into 10-second windows.
 * CalculateNetworkPerformance counts the events whose local arrival gap exceeds the sender gap by
 * more than the threshold. When a window closes with enough delayed events, a NetworkPerformance
 * control message is sent over the main channel, and the counters are reset for the next window.
 */
using System;
using MultiControlApp.Common;
using MultiControlApp.MCF;
using MultiControlApp.Data;

namespace MultiControlApp.Input
{
    internal class InputOptimizer
    {
        private const long MAXIMUM_INTERVAL = 5;
        /// <summary>
        /// Network checks run only once more than 15 s have passed since the instance was created.
        /// </summary>
        private const long START_DELAY = 15 * 1000;

        private const long DETECTION_TIME_STANDARD = 10 * 1000;			/* Standard(ms) to check network performance */
        private const long PERFORMANCE_COUNT = 10;							/* Check network performance count (if condition occurs 10 time in 10 seconds tring to recover performance) */
        /// <summary>
        /// Used as a threshold in ms: an event counts as delayed only when its arrival gap exceeds
        /// the sender gap by more than 100.
        /// </summary>
        private const long PERFORMANCE_TH = 100;							    /* Proportionality constant */

        private long receivedTime = 0;
        private long performancePacketCnt = 0;

        /* Performance variable */
        private long netTotalCnt = 0;
        private long netPerformCnt = 0;
        private long netPerfAvg = 0;
        private long netPerfTime = 0;

        private long netDiffMin = 0;
        private long netDiffMax = 0;
        private long netDiffSum = 0;
        private long netDiffAvg = 0;

        private bool isNetPerformanceChecked = false;
        private long mStartTime = 0;

        /// <summary>
        /// Starts at 0, so the first check after the start delay always finds the window over, and
        /// its reset sets up the first real window.
        /// </summary>
        private long mDetectionTime = 0;

        private McfAgent mcfAgent;

        /* Singleton instance */
        private static InputOptimizer _instance;

        private InputOptimizer(McfAgent mcfAgent)
        {
            this.mcfAgent = mcfAgent;
            mStartTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The agent argument is used only on the first call; later calls return the existing
        /// instance and ignore it.
        /// </summary>
        public static InputOptimizer GetInstance(McfAgent mcfAgent)
        {
            if (_instance == null)
                _instance = new InputOptimizer(mcfAgent);

            return _instance;
        }

         public void ResetNetworkPerformance(long currentTime)
        {
            netTotalCnt = 0;
            netPerformCnt = 0;
            netPerfAvg = 0;
            // Minimum and maximum use -1 as "no delayed sample yet in this window".
            netDiffMax = -1;
            netDiffMin = -1;
            netDiffAvg = 0;
            netDiffSum = 0;
            netPerfTime = currentTime;
            mDetectionTime = currentTime;
        }

        private bool IsNetworkPerformanceLow()
        {
            return (netPerformCnt >= PERFORMANCE_COUNT);
        }

        private static bool IsDetectionTimeOver(long detectionTime)
        {
            return (detectionTime > DETECTION_TIME_STANDARD);
        }
        private void CheckNetworkPerformance(long currentTime, long timeDiff)
        {
            long detectionTime = currentTime - mDetectionTime;

            if (IsDetectionTimeOver(detectionTime))
            {
                Logger.Info($"Performance delay cnt : {netPerformCnt}, total : {netTotalCnt}, min : {netDiffMin}, max : {netDiffMax}, avg : {netDiffAvg}");

                // isNetPerformanceChecked is never cleared, so the report is sent at most once per
                // instance, however many later windows are slow.
                if (IsNetworkPerformanceLow() && !isNetPerformanceChecked)
                {
                    isNetPerformanceChecked = true;

                    string hostDeviceId = "";
                    int networkPerformRoutine = 1;
                    string option = "1";

                    hostDeviceId = mcfAgent.HostDevice.Id.ToString();
                    Logger.Info("hostDeviceId - " + hostDeviceId);
                    string apFrequency = mcfAgent.wifiAdapter.GetConnectedAPFrequency();
                    Logger.Info("Connected Wifi AP Frequency - " + apFrequency);
                    NetworkPerform networkPerform = new NetworkPerform(hostDeviceId, networkPerformRoutine, option, apFrequency);
                    NetworkPerformance networkPerformance = new NetworkPerformance(networkPerform);
                    McfMultiControlMessage.Instance.SendMainchannelControl(networkPerformance, hostDeviceId, null);
                }

                // Resets on every window end, reported or not, so each window's counts stand
                // alone.
                ResetNetworkPerformance(currentTime);
            }
            else
            {
                CalculateNetworkPerformance(currentTime, timeDiff);
            }
        }

        private void CalculateNetworkPerformance(long currentTime, long timeDiff)
        {
            // Example: the previous event at 1000 ms, this one at 1250 ms and timeDiff 100 give
            // netDiff 150, which is above 100 and so counted as delayed.
            long time = currentTime - netPerfTime;
            long netDiff = time - timeDiff;
            // netPerfTime is updated before the timeDiff check, so a skipped event still becomes
            // the base for the next gap.
            netPerfTime = currentTime;

            if (timeDiff <= 0)
                return;
            netTotalCnt += 1;
            if (netDiff <= PERFORMANCE_TH)
                return;

            netDiffMin = GetNetworkDiffMin(netDiff);
            netDiffMax = GetNetworkDiffMax(netDiff);
            UpdateNetworkPerformance(netDiff);
        }

        private void UpdateNetworkPerformance(long netDiff)
        {
            netPerformCnt += 1;
            netDiffSum += netDiff;
            // Integer division: sums of 250 and 151 over two samples give an average of 200.
            netDiffAvg = netDiffSum / netPerformCnt;
        }

        private long GetNetworkDiffMin(long netDiff)
        {
            if (netDiffMin == -1) {
                return netDiff;
            }
            else
            {
                if (netDiffMin > netDiff)
                    return netDiff;
                else
                    return netDiffMin;
            }
        }

        private long GetNetworkDiffMax(long netDiff)
        {
            if (netDiffMin == -1) {
                return netDiff;
            }
            else
            {
                if (netDiffMax < netDiff)
                    return netDiff;
                else
                    return netDiffMax;
            }
        }


        public void OptimizeInput(long mouseTimeDiff)
        {
            long currentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            if (currentTime - mStartTime > START_DELAY)
                CheckNetworkPerformance(currentTime, mouseTimeDiff);

            // receivedTime is zero only before the first call, so this comparison starts with the
            // second event.
            if (receivedTime > 0)
            {
                long myTimeDiff = currentTime - receivedTime;

                /* Check EventMessage's OS time diff */
                long timeDiff = mouseTimeDiff;
                if (timeDiff > myTimeDiff)
                {
                    long d = timeDiff - myTimeDiff;

                    if (d > MAXIMUM_INTERVAL)
                        d = MAXIMUM_INTERVAL;
                }
                else
                {
                    // A local gap over 3 s resets the packet counter; shorter gaps increment it.
                    if (myTimeDiff > 3000)
                    {
                        performancePacketCnt = 0;
                    }
                    else
                    {
                        performancePacketCnt += 1;
                    }
                }
            }

            // Stored after the checks so that the next call measures its gap from this event.
            receivedTime = currentTime;

        }
    }
}
