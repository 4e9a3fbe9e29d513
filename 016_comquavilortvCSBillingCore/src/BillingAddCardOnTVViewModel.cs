using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Adding a card typed on the TV: sends the registration and keeps the server's answer. Event
    /// names carry viewID so that several instances do not handle each other's replies.
    /// </summary>
    public class BillingAddCardOnTVViewModel : BillingBaseViewModel
    {
        private string viewID;

        /// <summary>
        /// The registered card's id, set from a successful answer.
        /// </summary>
        public string CardId { get; private set; } = "";

        public BillingAddCardOnTVViewModel(string viewID)
        {
            this.viewID = viewID;
            baseModel = new BillingBaseModel();
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REGISTER_PAYMETHOD_CB", viewID), OnRegisterPaymethodCB);
        }

        public void Dispose()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REGISTER_PAYMETHOD_CB", viewID), OnRegisterPaymethodCB);
        }

        public void RegisterPaymethod(string cardNumber, string expirationDate, string securityCode, string zipCode)
        {
            serverAPIRequestManager.RegisterPaymethod(cardNumber, expirationDate, securityCode, zipCode,
                BillingEvent.GetUniqueEventName("EVENT_REGISTER_PAYMETHOD_CB", viewID));
        }

        private void OnRegisterPaymethodCB(object obj)
        {
            if (obj == null || (obj is string) == false)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            ParseBase(jRsp);
            if (Result100000 == Status && jRsp["creditCardInfo"] is JsonObject card)
            {
                CardId = Utils.JsonParser.ParsingString(card, "cardId", "");
            }

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_REGISTER_PAYMETHOD_READY", viewID), null);
        }
    }
}
