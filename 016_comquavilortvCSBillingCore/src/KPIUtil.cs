/*
 * Helpers for analytics logging: UTC timestamps in sortable form, an SDBM string hash, and a
 * mapping from a target view id and the current page to a page category.
 */
using BillingTextResources;
using System;

namespace com.quavilor.tv.CSBilling.Core
{
    public class KPIUtil
    {
        public static string GetKPITimeStamp()
        {
            // 's' is the sortable pattern yyyy-MM-ddTHH:mm:ss with no zone; the first returned
            // format is used.
            return DateTime.UtcNow.GetDateTimeFormats('s')[0].ToString();
        }

        public static string GetKPIFormatTime()
        {
            // Appends the local offset with its colon removed, so +09:00 becomes +0900, to a UTC
            // time; the time itself is not shifted, so the offset describes the device zone, not
            // the printed value.
            return DateTime.UtcNow.GetDateTimeFormats('s')[0].ToString() + DateTime.Now.ToString("zzz").Replace(":", "");
        }

        public static ulong SDBMHash(string str)
        {
            ulong hash = 0;
            foreach (char c in str)
            {
                // Equals hash*65599 plus the char code, since (h<<6)+(h<<16)-h is h*65599; ulong
                // arithmetic wraps silently. For "ab": 97, then 98+97*65599 = 6363201. An empty
                // string returns 0.
                hash = ((ulong)c) + (hash << 6) + (hash << 16) - hash;
            }
            return hash;
        }

        public static BLKPIPageCategory GetCurPage(string toViewID, bool isRepalced, object navigateParameter1, BLKPIPageCategory prePage, BLKPIPageCategory currentPage)
        {
            // View ids are compared exactly, leading dot included; an unknown id falls through to
            // BL_KPI_PG_NULL.
            if (toViewID == ".BillingPaymentMethodView")
            {
                return BLKPIPageCategory.BL_KPI_PG001;
            }
            if (toViewID == ".BillingPaypalLoginView")
            {
                return BLKPIPageCategory.BL_KPI_PG023;
            }
            // From PG013 the add-card view maps to PG017 when replaced and PG016 otherwise; these
            // checks run before the general add-card rule below.
            if (currentPage == BLKPIPageCategory.BL_KPI_PG013 && toViewID == ".BillingAddCardKoreaView")
            {
                if (isRepalced)
                {
                    return BLKPIPageCategory.BL_KPI_PG017;
                }
            }
            if (currentPage == BLKPIPageCategory.BL_KPI_PG013 && toViewID == ".BillingAddCardKoreaView" && !isRepalced)
            {
                return BLKPIPageCategory.BL_KPI_PG016;
            }
            // From PG005, every target other than the two views checked first yields PG004, unless
            // it is the add-card view and the previous page was PG016 or PG017, which is then
            // kept.
            if (currentPage == BLKPIPageCategory.BL_KPI_PG005)
            {
                if (toViewID == ".BillingAddCardKoreaView")
                {
                    if (prePage == BLKPIPageCategory.BL_KPI_PG016 || prePage == BLKPIPageCategory.BL_KPI_PG017)
                    {
                        return prePage;
                    }
                }
                return BLKPIPageCategory.BL_KPI_PG004;
            }
            if (toViewID == ".BillingAddCardKoreaView")
            {
                return BLKPIPageCategory.BL_KPI_PG004;
            }
            else if (toViewID == ".BillingAddCardKoreaAuthView")
            {
                return BLKPIPageCategory.BL_KPI_PG005;
            }
            else if (toViewID == ".BillingAddCardOnWebsiteView")
            {
                return BLKPIPageCategory.BL_KPI_PG006;
            }
            else if (toViewID == ".BillingAddCardOnTVView")
            {
                return BLKPIPageCategory.BL_KPI_PG007;
            }
            else if (toViewID == ".BillingPurchaseView")
            {
                return BLKPIPageCategory.BL_KPI_PG008;
            }
            else if (toViewID == ".BillingPurchaseCompleteView")
            {
                return BLKPIPageCategory.BL_KPI_PG011;
            }
            else if (toViewID == ".BillingManagementView")
            {
                return BLKPIPageCategory.BL_KPI_PG013;
            }
            else if (toViewID == ".BillingHistoryView")
            {
                // Only a parameter equal to the string "1" selects PG021; null or any other value
                // gives PG014.
                if (navigateParameter1 != null && navigateParameter1.Equals("1"))
                {
                    return BLKPIPageCategory.BL_KPI_PG021;
                }
                return BLKPIPageCategory.BL_KPI_PG014;
            }
            else if (toViewID == ".BillingPromotionCodesView")
            {
                return BLKPIPageCategory.BL_KPI_PG020;
            }
            else if (toViewID == ".BillingPaymentVerificationView")
            {
                return BLKPIPageCategory.BL_KPI_PG024;
            }
            else if (toViewID == ".BillingQRForPaymentView")
            {
                return BLKPIPageCategory.BL_KPI_PG025;
            }
            else if (toViewID == ".BillingQRForSetupPINView")
            {
                return BLKPIPageCategory.BL_KPI_PG026;
            }
            return BLKPIPageCategory.BL_KPI_PG_NULL;
        }
    }
}
