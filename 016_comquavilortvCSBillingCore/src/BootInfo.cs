/*
 * Holds launch parameters as public string fields and derives flags from them: a deep-link type
 * code from 1 to 6 selects a boot screen, and related flags say whether optional data is needed
 * and whether the no-return flag is present.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BootInfo
    {
        public string strAppID = "";
        public string strPayDetail = "";
        public string strServerType = "";
        public string strAppObj = "";
        public string strBootInfo = "";
        public string strDeepLinkType = "";
        public string strDeepLinkOptionalData = "";
        public string strDeepLinkNoReturnFlag = "";

        /// <summary>
        /// HasBootInfo and IsNoReturn test only for null, so an empty string, the initial value,
        /// still counts as present.
        /// </summary>
        public bool HasBootInfo => strBootInfo != null;
        public bool IsDeepLinkTypeManagement => strDeepLinkType == "1";
        public bool IsDeepLinkTypeHistory => strDeepLinkType == "2";
        public bool IsDeepLinkTypeBenefit => strDeepLinkType == "3";
        public bool IsDeepLinkTypeAddCard => strDeepLinkType == "4";
        public bool IsDeepLinkTypeSubscriptions => strDeepLinkType == "5";
        public bool IsDeepLinkTypePurchaseHistoryWithoutSubscriptions => strDeepLinkType == "6";
        public bool IsNoReturn => strDeepLinkNoReturnFlag != null;
        /// <summary>
        /// Optional data is needed only for types 2, 5 and 6.
        /// </summary>
        public bool NeedOptionalData => IsDeepLinkTypeHistory || IsDeepLinkTypeSubscriptions || IsDeepLinkTypePurchaseHistoryWithoutSubscriptions;
        /// <summary>
        /// True for exactly the six codes GetDeepLinkType maps, so a true value guarantees a result
        /// other than eWinBootNone.
        /// </summary>
        public bool IsDeepLinkType => IsDeepLinkTypeManagement || IsDeepLinkTypeHistory
                           || IsDeepLinkTypeBenefit || IsDeepLinkTypeAddCard
                           || IsDeepLinkTypeSubscriptions || IsDeepLinkTypePurchaseHistoryWithoutSubscriptions;

        public string GetDeepLinkOptionalData => strDeepLinkOptionalData;

        /// <summary>
        /// Checks codes 1 to 6 in order and returns the first match; any other value, including
        /// empty, is logged as an error and yields eWinBootNone. For example, "4" returns
        /// eWinBootAddCreditCard.
        /// </summary>
        public CommonDefines.WinBootType GetDeepLinkType
        {
            get
            {
                if (IsDeepLinkTypeManagement) return CommonDefines.WinBootType.eWinBootManagement;
                if (IsDeepLinkTypeHistory) return CommonDefines.WinBootType.eWinBootHistory;
                if (IsDeepLinkTypeBenefit) return CommonDefines.WinBootType.eWinBootBenifit;
                if (IsDeepLinkTypeAddCard) return CommonDefines.WinBootType.eWinBootAddCreditCard;
                if (IsDeepLinkTypeSubscriptions) return CommonDefines.WinBootType.eWinBootSubscriptions;
                if (IsDeepLinkTypePurchaseHistoryWithoutSubscriptions) return CommonDefines.WinBootType.eWinBootPaymentHistoryWithoutSubscriptions;

                BillingLogger.Err("No match deep link type: " + strDeepLinkType);
                return CommonDefines.WinBootType.eWinBootNone;
            }
        }
    }
}
