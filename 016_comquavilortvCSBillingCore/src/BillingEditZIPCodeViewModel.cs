/*
 * Verifies and updates a card's ZIP code through the server request manager and tells the view
 * when each reply has been parsed. Init stores viewID, shares one BillingEditZIPCodeModel with the
 * base class, and subscribes VerifyZIPCodeCB and UpdateZIPCodeCB to viewID-scoped callback events.
 * VerifyZIPCode and UpdateZIPCode pass those same event names with their requests. Each callback
 * parses the reply's base fields into the model and fires its own READY event, after which
 * IsZipcodeUnavailable reflects the new Status. Dispose, given the same viewID, drops both
 * handlers.
 */
using System.Text.Json.Nodes;
using System;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingEditZIPCodeViewModel : BillingBaseViewModel
    {
        private string viewID; //Do NOT remove this into Constructor function parameter. If you do do this, EventMediator.Trigger, EventMediator.On update are needed in ViewController side
        private BillingEditZIPCodeModel model;

        /// <summary>
        /// Derived from the last parsed Status, so it has meaning only after one of the callbacks
        /// has run.
        /// </summary>
        public bool IsZipcodeUnavailable { get { return FeedbackReturnModeManager.IsFailToUpdateZipCode(Status); } }


        public BillingEditZIPCodeViewModel(string viewID) { Init(viewID); }
        /// <summary>
        /// Lets a caller supply its own IRequestManager through the base constructor; both
        /// constructors end in the same Init.
        /// </summary>
        public BillingEditZIPCodeViewModel(string viewID, IRequestManager requestManager) : base(requestManager) { Init(viewID); }

        private void Init(string viewID)
        {
            this.viewID = viewID;

            // Both fields refer to the same model object, so values set through baseModel are
            // visible through model.Status.
            baseModel = model = new BillingEditZIPCodeModel();

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_VERIFY_ZIP_CODE_CB", viewID), VerifyZIPCodeCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_UPDATE_ZIP_CODE_CB", viewID), UpdateZIPCodeCB);

        }

        public void Dispose()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_VERIFY_ZIP_CODE_CB", viewID), VerifyZIPCodeCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_UPDATE_ZIP_CODE_CB", viewID), UpdateZIPCodeCB);
        }

        public void VerifyZIPCode(String zipCode)
        {
            // The reply reaches VerifyZIPCodeCB because this event name matches the one subscribed
            // in Init.
            serverAPIRequestManager.CheckZipCodeValidation(zipCode, "GCC", BillingEvent.GetUniqueEventName("EVENT_VERIFY_ZIP_CODE_CB", viewID));
        }

        public void UpdateZIPCode(String cardId, String zipCode) 
        {
            serverAPIRequestManager.UpdateZIPCode(cardId, zipCode , BillingEvent.GetUniqueEventName("EVENT_UPDATE_ZIP_CODE_CB", viewID));
        }

        private void VerifyZIPCodeCB(object obj)
        {
            BillingLogger.Start("");
            //Example
            //{"Status":"0","Result":"Success","billingProductPaymethodInfoVO":[]}
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // The finally block fires the READY event after both the normal return and a caught
            // exception, so the view is notified even when the JSON cannot be parsed; if parsing
            // fails before ParseBase, Status keeps its earlier value.
            try
            {
                JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();

                this.ParseBase(jRsp);
                BillingLogger.Info("status: " + model.Status);
                return;

            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
                return;
            }
            finally
            {
                EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_VERIFY_ZIP_CODE_READY", viewID), null);
            }
        }

        private void UpdateZIPCodeCB(object obj)
        {
            BillingLogger.Start("");
            //Example
            //{"status":"0","result":"Success"}
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // Same pattern as VerifyZIPCodeCB: READY fires from finally on success or a caught
            // exception, but not after the null check above.
            try
            {
                JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();

                this.ParseBase(jRsp);
                BillingLogger.Info("status: " + model.Status);
                return;

            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
                return;
            }
            finally
            {
                EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_UPDATE_ZIP_CODE_READY", viewID), null);
            }
        }
    }
}
