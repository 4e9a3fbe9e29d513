/*
 * Sends a KPI event log when a button on the pay-with popup is clicked. The event depends on the
 * popup status held by the model given at construction. Each of the three methods handles one
 * button: done, request-again or cancel. Each maps the item-not-available, connection-error and
 * unknown-error statuses to a matching event category. The status is read at click time, so the
 * handler follows later changes in the same model.
 */
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling
{
    internal class QuavilorPayPopupKPIHandler
    {
        /// <summary>
        /// Shared with the popup; only its PopupStatus is read here.
        /// </summary>
        readonly BillingPayWithQuavilorPayPopupModel model;

        public QuavilorPayPopupKPIHandler(BillingPayWithQuavilorPayPopupModel model)
        {
            this.model = model;
        }

        public void SendClickDoneBtnKPILog()
        {
            BillingLogger.Start();
            // Statuses other than the three listed match no case, so nothing is logged for them.
            switch (model.PopupStatus)
            {
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusItemNotAvailable:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayItemNotAvailableDone);
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusConnectionErr:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayConnectionErrorDone);
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusUnknownErr:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayUnknownErrorDone);
                    break;
            }
        }

        public void SendClickRequestAgainBtnKPILog()
        {
            BillingLogger.Start();
            // Same three-status mapping as the done button, but with the request-again event
            // categories; other statuses send nothing.
            switch (model.PopupStatus)
            {
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusItemNotAvailable:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayItemNotAvailableRequestAgain);
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusConnectionErr:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayConnectionErrorRequestAgain);
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusUnknownErr:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayUnknownErrorRequestAgain);
                    break;
            }
        }

        public void SendClickCancelBtnKPILog()
        {
            BillingLogger.Start();
            // Cancel clicks use the cancel categories; other statuses send nothing.
            switch (model.PopupStatus)
            {
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusItemNotAvailable:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayItemNotAvailableCancel);
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusConnectionErr:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayConnectionErrorCancel);
                    break;
                case BillingPayWithQuavilorPayPopupModel.PopupStatusType.eQuavilorPayStatusUnknownErr:
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.eEventQuavilorPayUnknownErrorCancel);
                    break;
            }
        }
    }
}
