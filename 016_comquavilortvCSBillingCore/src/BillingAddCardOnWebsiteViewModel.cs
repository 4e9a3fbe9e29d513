
/*
 * Reuses the QR base view model's flow for adding a card on a website, but sends a GCC token check
 * instead. On the reply it parses cardId and tokenStatus into the model, passes the card id to
 * PaymentManager and triggers the view's ready event.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingAddCardOnWebsiteViewModel : BillingQRBaseViewModel
    {
        public BillingAddCardOnWebsiteViewModel(string viewID) : base(viewID)
        {
            BillingLogger.Info("");
        }
        public BillingAddCardOnWebsiteViewModel(string viewID, Interfaces.IRequestManager requestManager, Interfaces.IPaymentManager testPaymentManager) : base(viewID, requestManager, testPaymentManager)
        {
            BillingLogger.Info("");
        }

        public override void CheckIfTokenCreate(string code)
        {
            serverAPIRequestManager.CheckIfGCCTokenCreate(code
                , BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_TOKEN_CREATE_CB", viewID)
            );
        }

        /// <summary>
        /// Parsing runs first so that CardId comes from this reply when status is "100000".
        /// AddCreditCard and the ready event run after it even when parsing returned early.
        /// </summary>
        protected override void OnCheckIfTokenCreateCB(object obj)
        {
            ParsingTokenCreateResult(obj);
            PaymentManager.Instance.AddCreditCard(model.CardId);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_ADDED_CARD_READY", viewID), null);
        }

        private void ParsingTokenCreateResult(object obj)
        {
            if (obj == null || (obj is string) == false)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            // Parse throws on malformed JSON and AsObject throws on a non-object root.
            var jRsp = System.Text.Json.Nodes.JsonNode.Parse(obj as string).AsObject();
            ParseBase(jRsp);

            BillingLogger.Info($"status: {model.Status}");
            if ("100000" == model.Status)
            {
                model.CardId = Utils.JsonParser.ParsingString(jRsp, "cardId", "");
                model.TokenStatus = Utils.JsonParser.ParsingString(jRsp, "tokenStatus", "");
            }
        }
    }
}
