/*
 * Holds the KPI log name constant and two zoom-fill hooks that only write a log entry and change
 * nothing.
 */
using NudgeService.Common;

namespace NudgeService.Common
{
    class ConstDefinesSub
    {
	//KPI Log Define
        public static readonly string PG061KPIName = "PG_LOGIN_NUDGE";
    }
    public class UtilExtend
    {
        public static void DisableZoomFill()
        {
            Logger.Start("Nothing for DisableZoomFill");
            return;
        }
        public  static void EnableZoomFill()
        {
            Logger.Start("Nothing for EnableZoomFill");
            return;
        }

    }
}
