/*
 * Each value equals its constant's name, so senders and receivers agree as long as both use these
 * constants. The values are copied into callers when compiled, so editing one needs every user
 * rebuilt. None of them repeats an event string from CommonDefines.
 */
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Names of the events the store's pages and controllers send each other.
    /// </summary>
    public static class EventDefines
    {
        public const string EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP = "EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP";
        public const string EVENT_APP_NUMBER_CHANGE = "EVENT_APP_NUMBER_CHANGE";
        public const string EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED = "EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED";
        public const string EVENT_DELETE_APP_POPUP_HIDE = "EVENT_DELETE_APP_POPUP_HIDE";
        public const string EVENT_ON_ACTIVE = "EVENT_ON_ACTIVE";
        public const string EVENT_ON_DEACTIVE = "EVENT_ON_DEACTIVE";
        public const string EVENT_PIN_ACCEPTED = "EVENT_PIN_ACCEPTED";
        public const string EVENT_SETTING_CHECK_DATA_COUNT = "EVENT_SETTING_CHECK_DATA_COUNT";
        public const string EVENT_SETTING_LIST_FOCUS = "EVENT_SETTING_LIST_FOCUS";
        public const string EVENT_SETTING_OPTION_LIST_REFRESH = "EVENT_SETTING_OPTION_LIST_REFRESH";
    }
}
