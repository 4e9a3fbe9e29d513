/*
 * Holds a snapshot of a KPI page transition: the previous page, the current page and when the
 * snapshot was taken. The time is stored both as a formatted string and as a numeric time of day.
 * Every field is set only in a constructor and exposed read-only.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class StBLState
    {
        private BLKPIPageCategory ePP;
        private BLKPIPageCategory eCP;
        private string formatTime = "";
        private long sectime;

        public BLKPIPageCategory PrePage
        {
            get
            {
                return ePP;
            }
        }

        public BLKPIPageCategory CurPage
        {
            get
            {
                return eCP;
            }
        }

        public string FormatTime
        {
            get
            {
                return formatTime;
            }
        }

        public long Sectime
        {
            get
            {
                return sectime;
            }
        }


        /// <summary>
        /// Both pages default to BL_KPI_PG_MAX when omitted. The timestamps are captured here, at
        /// construction.
        /// </summary>
        public StBLState(BLKPIPageCategory prePage = BLKPIPageCategory.BL_KPI_PG_MAX, BLKPIPageCategory curPage = BLKPIPageCategory.BL_KPI_PG_MAX)
        {
            ePP = prePage;
            eCP = curPage;
            formatTime = KPIUtil.GetKPIFormatTime();
            sectime = Utils.Time.GetTimeOfDay();
        }

        /// <summary>
        /// Copies the source's timestamps instead of taking new ones, so the copy records the same
        /// moment as the original.
        /// </summary>
        public StBLState(StBLState obj)
        {
            this.ePP = obj.ePP;
            this.eCP = obj.eCP;
            this.formatTime = obj.formatTime;
            this.sectime = obj.sectime;
        }
    }
}
