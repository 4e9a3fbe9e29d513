/*
 * Lists the input method modes a billing text field can ask for, numbered from zero.
 */
namespace com.quavilor.tv.CSBilling.FluxView
{
    public enum BillingImeType
    {
        eImeNormal = 0,
        eImeNormalEmail,
        eImeNormalCoupon,
        eImeNumberPad
    }
}
