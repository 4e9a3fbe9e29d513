/*
 * Holds three small enums, each with a zero-valued null or back entry: the title and subtitle line
 * layouts, and the results passed back by the subscription list popup.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public enum TitleType
    {
        TITLE_TYPE_NULL = 0,
        TITLE_TYPE_ONE_LINE,
        TITLE_TYPE_TWO_LINE
    }
    public enum SubTitleType
    {
        SUB_TITLE_TYPE_NULL = 0,
        SUB_TITLE_TYPE_SINGLE_LINE,
        SUB_TITLE_TYPE_MULTI_LINE
    }
    public enum SubscriptionListPopupBackEventType
    {
        XF86Back = 0,
        GotoSubscriptions,
        Ok
    }
}
