/*
 * Drives the Korean add-card flow for one view. RequestRegisterPhoneNum and CheckIfTokenCreate
 * send server requests, and each reply comes back as an event whose name is a fixed key plus
 * viewID. The matching handler parses that reply into the shared model. Each handler fills the
 * common status fields through ParseBase and copies the success fields only when status is
 * "100000". It then triggers a view-specific ready event. The constructor registers the handlers,
 * and Dispose must remove them with the same viewID, or the mediator keeps calling this instance.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingAddCardKoreaViewModel : BillingBaseViewModel
    {
        private BillingAddCardKoreaModel model;
        private string viewID;

        public string BgwTid
        {
            get { return model.BgwTid; }
        }

        public string AuthCode
        {
            get { return model.AuthCode; }
        }

        public string TokenStatus
        {
            get { return model.TokenStatus; }
        }

        public BillingAddCardKoreaViewModel(string viewID)
        {
            Init(viewID);
        }

        public BillingAddCardKoreaViewModel(string viewID, Interfaces.IRequestManager requestManager) : base(requestManager)
        {
            Init(viewID);
        }

        private void Init(string viewID)
        {
            this.viewID = viewID;
            // baseModel and model point to the same object, so the base class's Status, Result and
            // related properties read and write this model.
            baseModel = model = new BillingAddCardKoreaModel();

            EventMediator.On(
                BillingEvent.GetUniqueEventName("REGISTER_PHONE_NUM_CB", viewID)
                , OnRequestRegisterPhoneNumCB
            );
            EventMediator.On(
                BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_TOKEN_CREATE_CB", viewID)
                , OnCheckIfTokenCreateCB
            );
        }

        public void Dispose()
        {
            EventMediator.Remove(
                BillingEvent.GetUniqueEventName("REGISTER_PHONE_NUM_CB", viewID)
                , OnRequestRegisterPhoneNumCB
            );
            EventMediator.Remove(
                BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_TOKEN_CREATE_CB", viewID)
                , OnCheckIfTokenCreateCB
            );
        }

        /// <summary>
        /// The reply is routed to OnRequestRegisterPhoneNumCB because Init registered that handler
        /// under the same unique event name.
        /// </summary>
        public void RequestRegisterPhoneNum()
        {
            serverAPIRequestManager.RequestRegisterPhoneNumAuth(
                BillingEvent.GetUniqueEventName("REGISTER_PHONE_NUM_CB", viewID)
            );
        }



        public void CheckIfTokenCreate(string code)
        {
            serverAPIRequestManager.CheckIfKCCTokenCreate(code
                , BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_TOKEN_CREATE_CB", viewID)
            );
        }

        void OnRequestRegisterPhoneNumCB(object obj)
        {
            // A null or non-string reply returns before the ready event is triggered, so listeners
            // get no notice in that case.
            if(obj == null || (obj is string) == false)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // Parse throws on malformed JSON and AsObject throws if the root is not an object;
            // neither exception is caught here.
            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            ParseBase(jRsp);

            BillingLogger.Info($"status: {model.Status}");
            if (model.Status == "100000")
            {
                model.TokenId = Utils.JsonParser.ParsingString(jRsp, "tokenId", "");
                model.BgwTid = Utils.JsonParser.ParsingString(jRsp, "bgwTid", "");
                model.AuthCode = Utils.JsonParser.ParsingString(jRsp, "authCode", "");
            }

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("REGISTER_PHONE_NUM_READY", viewID), null);
        }

        void OnCheckIfTokenCreateCB(object obj)
        {
            if (obj == null || (obj is string) == false)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            ParseBase(jRsp);

            BillingLogger.Info($"status: {model.Status}");
            if ("100000" == model.Status)
            {
                model.BgwTid = Utils.JsonParser.ParsingString(jRsp, "bgwTid", "");
                model.AuthCode = Utils.JsonParser.ParsingString(jRsp, "authCode", "");
                // processingStatus wins when both keys are present; if neither is present,
                // TokenStatus keeps its previous value.
                if (jRsp.ContainsKey("processingStatus") && jRsp["processingStatus"] != null)
                {
                    model.TokenStatus = jRsp["processingStatus"].ToString();
                }
                else if (jRsp.ContainsKey("tokenStatus") && jRsp["tokenStatus"] != null)
                {
                    model.TokenStatus = jRsp["tokenStatus"].ToString();
                }
            }

            // This event has a different name from the callback key and carries a null payload, so
            // listeners read the results through the properties.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_ADDED_CARD_READY", viewID), null);
        }
    }
}
