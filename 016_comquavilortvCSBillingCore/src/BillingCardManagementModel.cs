/*
 * Models a card management screen: a list of card rows, each with display fields, a selection flag
 * and an item type, plus a list of subscription names, on top of the shared status fields.
 */
using System.Collections.Generic;
using System;
namespace com.quavilor.tv.CSBilling.Core
{
    public class CardManagementItemModel
    {
        public CardManagementItemModel()
        {
            // A fresh GUID per instance gives each row an identity independent of CardId, which
            // starts empty.
            UniqueId = Guid.NewGuid().ToString();
            CardId = "";
            CardAccountLast4Number = "";
            CardType = "";
            CardName = "";
            ZipCode = "";
            Selected = false;
            ItemType = CARD_LIST_ITEM_TYPE.CARD_LIST_ITEM;
        }

        /// <summary>
        /// Get-only, so the identity set in the constructor cannot change afterward.
        /// </summary>
        public string UniqueId { get; }

        public string CardId { get; set; }

        public string CardAccountLast4Number { get; set; }

        public string CardType { get; set; }

        public string CardName { get; set; }

        public string ZipCode { get; set; }

        public bool Selected { get; set; }

        public CARD_LIST_ITEM_TYPE ItemType { get; set; }
    }
    public class CardManagementModel : BillingBaseModel
    {
        public CardManagementModel()
        {
            CardList = new List<CardManagementItemModel>();
            SubscriptionNameList = new List<string>();
        }

        public List<CardManagementItemModel> CardList { get; set; }

        public List<string> SubscriptionNameList { get; set; }
    }
}
