/*
 * Maps server error codes to feedback return codes and tests codes for specific zip code and card
 * removal failures. GetFeedbackReturnCode first tries the exit mode table lookup. That lookup
 * returns false, so the result comes from GetActionCodeFromErrorCode, which reads the code's first
 * character as a digit.
 */
using System.Collections.Generic;
using System.Globalization;

namespace com.quavilor.tv.CSBilling.Core
{
    public static class FeedbackReturnModeManager
    {
        #region constant
        private static readonly string ZIP_CODE_INVALID_ERROR_CODE = "SB_0009";
        private static readonly string REMOVE_CARD_FAIL_DUE_TO_SUBSCRIPTION = "SB_0010";
        private static readonly string UPDATE_ZIPCODE_FAIL_DUE_TO_WRONG_PARAMETER = "SB_0013";
        private static readonly string UPDATE_ZIPCODE_FAIL_DUE_TO_INVALID_ZIPCODE = "SB_0021";
        #endregion

        #region member
        private static Dictionary<string, int> exitModeList = new Dictionary<string, int>();

        #endregion

        static FeedbackReturnModeManager()
        {
            BillingLogger.Start();
            InitExitModeTable();
        }

        private static void InitExitModeTable()
        {
            BillingLogger.Start();
        }

        public static int GetFeedbackReturnCode(string serverResponseCode)
        {
            BillingLogger.Start(serverResponseCode);

            int fbRetCode = -1;
            if (!TryGetActionCodeFromExitModeList(serverResponseCode, ref fbRetCode))
            {
                return GetActionCodeFromErrorCode(serverResponseCode);
            }

            return fbRetCode;
        }

        public static bool IsZIPCodeInvalidError(string errorCode)
        {
            BillingLogger.Start();

            // Matching is by substring, so any code containing SB_0009 anywhere counts as a match.
            return errorCode.Contains(ZIP_CODE_INVALID_ERROR_CODE);
        }

        public static bool IsFailToRemoveSubscribedCard(string errorCode)
        {
            BillingLogger.Start();

            return errorCode.Contains(REMOVE_CARD_FAIL_DUE_TO_SUBSCRIPTION);
        }

        public static bool IsFailToUpdateZipCode(string errorCode)
        {
            BillingLogger.Start();

            // Either of two zip code update failure codes matches, again by substring.
            return errorCode.Contains(UPDATE_ZIPCODE_FAIL_DUE_TO_WRONG_PARAMETER) || errorCode.Contains(UPDATE_ZIPCODE_FAIL_DUE_TO_INVALID_ZIPCODE);
        }

        private static bool TryGetActionCodeFromExitModeList(string errorCode, ref int actionCode)
        {
            BillingLogger.Start();

            return false;
        }

        private static int GetActionCodeFromErrorCode(string errCode)
        {
            // Null or empty codes map to 0 before Substring, which needs at least one character.
            if (errCode == null || errCode == "")
            {
                return 0;
            }

            BillingLogger.Info(errCode);

            // Only the first character decides. For example, "3X12" gives 3, while "SB_0009" gives
            // "S", which fails to parse and leaves 0.
            string actCode = errCode.Substring(0, 1);

            int actionCode = 0;
            // The parse result is ignored; a failed parse sets actionCode to 0, and that 0 is
            // returned.
            int.TryParse(actCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out actionCode);

            return actionCode;
        }
    }
}
