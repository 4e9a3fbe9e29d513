/*
 * Keeps the list of registered credit cards for the multi-card method registered as "GCC",
 * followed by one trailing add-card entry. SetPayMethodInfo clears the list and saves the
 * top-level payMethod and payProcessType into creditCardBasicInformation. It then adds one
 * BillingCreditCard for each element of the creditCardInfos array, and appends a default entry
 * built from an empty creditCardInfo object. Each card's JSON is rebuilt so that the saved
 * top-level values sit beside a creditCardInfo object holding that card's fields. AddAliveInfo and
 * DelAliveInfo later edit the list by card id, and AddAliveInfo relies on the default entry
 * staying last.
 */
using static com.quavilor.tv.CSBilling.Core.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class CreditCards : PayMethods
    {
        protected override bool IsSupportMulti => true;

        public static readonly string GCC_KEY_NAME = "creditCardInfos";
        /// <summary>
        /// Shared by SetPayMethodInfo and later AddAliveInfo calls; it holds only payMethod and
        /// payProcessType, and each SetPayMethodInfo call overwrites it.
        /// </summary>
        private JsonObject creditCardBasicInformation = new JsonObject();

        /// <summary>
        /// 1. array index for retrieve object.
        /// By sorting rule at <see cref="PaymethodsManager.SetPayMethodInfo(JsonObject)"/>,
        /// we don't sort paymethodlist in here.
        /// 2. array index registration is considering default CCObject(if exists).
        /// 3. After Set, Insert default object The last index will be always GCC type PaymethodInfo Object
        /// (exist or not),
        /// so return value is already considering default CCObject.
        /// </summary>
        /// <param name="index">array</param>
        /// <exception cref="IndexOutOfRangeException">when out of range</exception>
        public override BillingPayMethodInfo At(int index)
        {
            BillingLogger.Info("");
            // Valid indexes run from 0 to Count - 1: with two cards plus the default entry, 0 to 2
            // are accepted and 3 throws.
            if (index < 0 || index > extendedInfoList.Count - 1)
            {
                throw new IndexOutOfRangeException();
            }
            return extendedInfoList[index];
        }

        public override BillingPayMethodInfo By(string id)
        {
            BillingLogger.Info("");
            // Takes the first entry whose PaymethodID equals id; unlike TryByID, this throws when
            // nothing matches.
            BillingPayMethodInfo targetInfo = extendedInfoList.Find(x => x.PaymethodID == id);
            if (targetInfo == null)
            {
                throw new Exception("Can not Find ID: " + id);
            }
            return targetInfo;
        }

        public override bool AddAliveInfo(string id)
        {
            BillingLogger.Info("");
            if (!IsSupportMulti)
            {
                BillingLogger.Err("Not support multi");
                return false;
            }

            BillingPayMethodInfo targetInfo = extendedInfoList.Find(x => x.PaymethodID == id);
            if (targetInfo != null)
            {
                BillingLogger.Err("this card have already registered");
                return false;
            }

            // creditCardBasicInformation has no creditCardInfo key, so
            // BillingCreditCard.SetPayMethodDetailInfo assigns nothing and the id set on the line
            // above stays in place.
            BillingCreditCard targetCCInfo = new BillingCreditCard(propertyModel);
            targetCCInfo.CCID = id;
            targetCCInfo.SetPayMethodInfo(creditCardBasicInformation);
            // Inserts before the last entry so that the default add-card object stays at the end:
            // with [A, B, default], Count - 1 is 2 and the result is [A, B, new, default].
            // SetPayMethodInfo must have run first so that a default entry exists.
            extendedInfoList.Insert(extendedInfoList.Count - 1, targetCCInfo);

            return true;
        }

        public override bool DelAliveInfo(string id)
        {
            BillingLogger.Info("");
            if (!IsSupportMulti)
            {
                BillingLogger.Err("Not support multi");
                return false;
            }

            int index = extendedInfoList.FindIndex(x => x.PaymethodID == id);
            if (index < 0)
            {
                BillingLogger.Err("Id not found: " + id);
                return false;
            }
            // Removes only the first entry whose PaymethodID matches.
            extendedInfoList.RemoveAt(index);
            return true;
        }

        public override void InitPropertyModel()
        {
            BillingLogger.Info("");
            propertyModel = new PayMethodPropertyModel(
                CommonDefines.SortingPriority.GCC,
                PaymethodType.eGCC,
                "GCC",
                "CREDIT_CARD_BTN",
                BLKPIEventCategory.BL_KPI_EV136
            );
        }

        public override void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Info("");
            extendedInfoList.Clear();
            // Must run before the cards are built, because CreateFormatJObj and CreateDefaultJObj
            // both copy the values it stores.
            UpdateCreditCardBasicInformation(serverData);
            AddAliveCreditCards(serverData);
            // Added last so that it sits at the final index, which AddAliveInfo inserts in front
            // of.
            AddDefaultCreditCardObj();
        }

        private void AddAliveCreditCards(JsonObject serverData)
        {
            BillingLogger.Start();
            if (!serverData.ContainsKey(GCC_KEY_NAME) || serverData[GCC_KEY_NAME] == null)
            {
                return;
            }

            if (serverData[GCC_KEY_NAME].AsArray() == null)
            {
                return;
            }

            // The foreach casts each array element to JsonObject, so every element must be a JSON
            // object; cards keep the server's array order.
            foreach (JsonObject gccCard in serverData[GCC_KEY_NAME].AsArray())
            {
                JsonObject jObj = CreateFormatJObj(gccCard);
                BillingCreditCard gcc = new BillingCreditCard(propertyModel);
                gcc.SetPayMethodInfo(jObj);
                extendedInfoList.Add(gcc);
            }
        }

        private void AddDefaultCreditCardObj()
        {
            BillingLogger.Start();
            JsonObject jObj = CreateDefaultJObj();
            BillingCreditCard gcc = new BillingCreditCard(propertyModel);
            gcc.SetPayMethodInfo(jObj);
            extendedInfoList.Add(gcc);
        }

        private void UpdateCreditCardBasicInformation(JsonObject serverData)
        {
            BillingLogger.Start();
            string method = Utils.JsonParser.ParsingString(serverData, "payMethod", "");
            string processType = Utils.JsonParser.ParsingString(serverData, "payProcessType", "");
            creditCardBasicInformation["payMethod"] = method;
            creditCardBasicInformation["payProcessType"] = processType;
        }

        private JsonObject CreateDefaultJObj()
        {
            BillingLogger.Start();
            JsonObject newJObj = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> p in creditCardBasicInformation)
            {
                // Values are copied as new string nodes because a JsonNode can belong to only one
                // parent, and adding the stored nodes directly would throw.
                newJObj.Add(p.Key, p.Value.ToString());
            }
            newJObj.Add(BillingCreditCard.CC_KEY_NAME, new JsonObject());
            return newJObj;
        }

        private JsonObject CreateFormatJObj(JsonObject gccData)
        {
            BillingLogger.Start();
            JsonObject newGccJObj = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> p in gccData)
            {
                // Uses the same copy-by-text, so every card field, numbers included, reaches
                // BillingCreditCard as a string.
                newGccJObj.Add(p.Key, p.Value.ToString());
            }

            JsonObject jobj = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> p in creditCardBasicInformation)
            {
                jobj.Add(p.Key, p.Value.ToString());
            }
            // The result holds the top-level values beside creditCardInfo, which is the shape
            // BillingCreditCard.SetPayMethodDetailInfo reads.
            jobj.Add(BillingCreditCard.CC_KEY_NAME, newGccJObj);
            return jobj;
        }
    }
}
