/*
 * Holds, in one shared instance, the launch data for a billing session: the boot type, a JSON
 * object string of optional boot data, and a deep-link return string. Payment steps append an
 * invoice ID and, when one is given, a coupon ID to the boot data. Each add parses the string,
 * adds one key and writes the object back as text, so BootOptionalData must already hold a JSON
 * object before either add method is called.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingReturnDataManager
    {

        #region singletone
        private static readonly BillingReturnDataManager instance = new BillingReturnDataManager();
        #endregion

        #region property
        public static BillingReturnDataManager Instance { get { return instance; } }
        private string bootOptionalData;
        public string BootOptionalData
        {
            get
            {
                return this.bootOptionalData;
            }
            set
            {
                this.bootOptionalData = value;
            }
        }

        private string deepLinkReturnData = " ";
        public string DeepLinkReturnData
        {
            get
            {
                return this.deepLinkReturnData;
            }
            set
            {
                this.deepLinkReturnData = value;
            }
        }

        private CommonDefines.WinBootType bootType;
        public CommonDefines.WinBootType BootType
        {
            get
            {
                return this.bootType;
            }
            set
            {
                this.bootType = value;
            }
        }

        /// <summary>
        /// Every boot type other than default, purchase and dummy counts as a deep link, so a newly
        /// added boot type value is treated as a deep link unless it is listed here.
        /// </summary>
        public bool IsDeepLink
        {
            get
            {
                if (bootType == CommonDefines.WinBootType.eWinBootDefault ||
                     bootType == CommonDefines.WinBootType.eWinBootPurchase ||
                     bootType == CommonDefines.WinBootType.eWinBootDummy)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Add method
        /// </summary>
        /// <param name="invoiceId"></param>
        public void AddInvoiceIdToReturnData(string invoiceId)
        {
            BillingLogger.Start();

            AddDataToReturnData("InvoiceID", invoiceId);
        }

        public void AddUsedCouponIdToReturnData(string couponId)
        {
            BillingLogger.Start();

            // Null, empty or whitespace-only coupon IDs are skipped, so the return data gets no
            // CouponId key rather than a blank one.
            if (string.IsNullOrWhiteSpace(couponId))
            {
                return;
            }

            AddDataToReturnData("CouponId", couponId);
        }

        /// <summary>
        /// 결제 데이터를 bootOptionalData에 추가한다.
        /// </summary>
        private void AddDataToReturnData(string key, string value)
        {
            BillingLogger.Start();

            // Parsing runs outside the try, so a null or non-object bootOptionalData throws to the
            // caller instead of being logged.
            var returnDataObj = JsonNode.Parse(bootOptionalData).AsObject();

            try
            {
                // Adding a key that is already present throws; the error is only logged and the
                // unchanged object is written back, so the first value stored for a key is kept.
                returnDataObj.Add(key, value);
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
            }

            bootOptionalData = returnDataObj.ToString();
        }
    }
}
