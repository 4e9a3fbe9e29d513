/*
 * Measures elapsed time in whole seconds from the Unix epoch and returns it as text.
 */
using System;

namespace com.quavilor.tv.CSBilling.Core
{
    public class TimeUtil
    {
        public long GetTimeOfDay()
        {
            // Convert.ToInt64 rounds fractional seconds to the nearest whole number, taking the
            // even one on ties.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
        }

        public string GetDuringTime(long startTime)
        {
            long endTime = GetTimeOfDay();
            if(endTime == -1)
                return "";
            string duringTime = "";
            // A zero gap is reported as "1": with start 100, a now of 100 gives "1" and a now of
            // 105 gives "5".
            if(endTime - startTime == 0)
            {
                duringTime = "1";
            }
            else {
                duringTime = (endTime - startTime).ToString();
            }
            BillingLogger.Info("duringTime = " + duringTime);
            return duringTime;
        }
    }
}
