using BillingTextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    public delegate void BillingRequestAPICallbackEventHandler(object sender, BillingRequestAPICallbackEventArgs e);

    public enum EncryptionType : int
    {
        eEncryptPP = 0,             /* Encrypt Personal Password */
        eEncryptCCNumber = 1,       /* Encrypt Credit Card Number */
        eEncryptCCSecurityCode = 2, /* Encrypt Credit Card Security Code */
        eEncryptCCCPFCode = 3,
        eEncryptPassword = eEncryptPP,
    }

    public enum CARD_LIST_ITEM_TYPE : int
    {
        /// <summary>
        /// Starts at 1, so CARD_LIST_ITEM is 2 and 0 is not a named value.
        /// </summary>
        CARD_LIST_NO_ITEM = 1, // Directly create a card wrapper
        CARD_LIST_ITEM,
        CARD_NO_ADD = CARD_LIST_NO_ITEM,
        NORESULT = CARD_LIST_NO_ITEM,
    }

    public enum BillingRequestServerType
    {
        /// <summary>
        /// Values are explicit, so reordering these lines does not change them.
        /// </summary>
        Prd = 10005,                 /* Production */
        Dev = 10006,
        Working = 10007,
        Dummy = 10008,              /* developer account */
        Live = Prd,
        Internal = Dev,
        Stage = Working,
        StageES = Dummy,
    }
}
