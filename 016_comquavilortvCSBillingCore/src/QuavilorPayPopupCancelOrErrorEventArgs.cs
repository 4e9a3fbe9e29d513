/*
 * Carries the result code, message, notice title, title flag and exit flag of a pay popup that was
 * cancelled or failed, for event handlers.
 */
using System;

namespace com.quavilor.tv.CSBilling.Core
{

    public class QuavilorPayPopupCancelOrErrorEventArgs : EventArgs
    {
        public string ResultCode;
        public string ResultMsg;
        public string NoticeTitle;
        public string PopUpTitleYN;
        public bool IsNeedToExitClient;

        /// <summary>
        /// Defaults to no client exit and a title flag of Y. Every value, including the message, is
        /// written to the info log.
        /// </summary>
        public QuavilorPayPopupCancelOrErrorEventArgs(string resultCode, string resultMsg, string noticeTitle, bool isNeedToExitClient = false, string popUpTitleYN = "Y")
        {
            BillingLogger.Info($"resultCode: {resultCode}, resultMsg: {resultMsg}, noticeTitle: {noticeTitle}, isNeedToExitClient: {isNeedToExitClient}, popUpTitleYN: {popUpTitleYN}");

            this.ResultCode = resultCode;
            this.ResultMsg = resultMsg;
            this.NoticeTitle = noticeTitle;
            this.PopUpTitleYN = popUpTitleYN;
            this.IsNeedToExitClient = isNeedToExitClient;
        }
    }
}
