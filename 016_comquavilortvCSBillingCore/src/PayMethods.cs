/*
 * Base for each payment-method group; it owns the list of entries and the property model that
 * describes the group. The constructor calls InitPropertyModel, so each subclass sets
 * propertyModel before its own constructor body runs, and that model is passed to each entry the
 * subclass creates. Subclasses fill the list in SetPayMethodInfo and decide how At and By pick
 * entries. Lookup by id, the alive filter and the process-type read work on the list directly.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public abstract class PayMethods
    {
        protected static readonly string NO_GA_EVENT_LABEL = "";

        protected List<BillingPayMethodInfo> extendedInfoList = new List<BillingPayMethodInfo>();
        protected PayMethodPropertyModel propertyModel = null;
        protected abstract bool IsSupportMulti { get; }

        public PayMethods()
        {
            BillingLogger.Info("");
            InitPropertyModel();
        }

        public abstract BillingPayMethodInfo At(int index);

        public abstract BillingPayMethodInfo By(string id);

        public bool TryByID(string id, out BillingPayMethodInfo paymethodInfo)
        {
            BillingLogger.Info("");
            paymethodInfo = extendedInfoList.Find(x => x.PaymethodID == id);
            return paymethodInfo != null;
        }

        public List<BillingPayMethodInfo> GetAliveList()
        {
            List<BillingPayMethodInfo> liveList = new List<BillingPayMethodInfo>(extendedInfoList.Count);
            foreach (BillingPayMethodInfo info in extendedInfoList)
            {
                if (info.IsAlive())
                {
                    liveList.Add(info);
                }
            }
            return liveList;
        }

        public List<BillingPayMethodInfo> GetExtendedList()
        {
            // Returns the internal list itself, so any change the caller makes also changes this
            // object.
            return extendedInfoList;
        }

        public PaymethodType GetPayMethodType()
        {
            BillingLogger.Info("");
            return propertyModel.EnumDefine;
        }

        public string GetPayProcessType()
        {
            BillingLogger.Info("");
            // Reads the first entry, so the list must not be empty.
            return extendedInfoList[0].PayProcessType;
        }

        public virtual bool AddAliveInfo(string id)
        {
            return false;
        }

        public virtual bool DelAliveInfo(string id)
        {
            return false;
        }

        public abstract void SetPayMethodInfo(JsonObject serverData);

        public abstract void InitPropertyModel();
    }
}
