/*
 * Carries the new status of the pay popup, as a
 * BillingPayWithQuavilorPayPopupModel.PopupStatusType, to event listeners through a public field
 * set once in the constructor.
 */
using System;
using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    public class QuavilorPayStatusChangedEventArgs : EventArgs
    {
        public BillingPayWithQuavilorPayPopupModel.PopupStatusType statusType;

        public QuavilorPayStatusChangedEventArgs(BillingPayWithQuavilorPayPopupModel.PopupStatusType statusType)
        {
            this.statusType = statusType;
        }
    } 
}
